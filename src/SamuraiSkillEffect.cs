using UnityEngine;

/// <summary>
/// The samurai's slash mark on a target: grows with the skill level, plays once and removes
/// itself.
/// </summary>
public class SamuraiSkillEffect : ParticleEffectBase
{
	private const float LEVEL_SCALE = 0.1f;
	private const float LIFE_TIME = 1f;

	public void StartEffect(int skillLevel)
	{
		transform.localScale = Vector3.one * (1f + skillLevel * LEVEL_SCALE);

		StartEffect();
		Destroy(gameObject, LIFE_TIME);
	}
}
