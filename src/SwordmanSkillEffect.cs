using UnityEngine;

/// <summary>
/// The swordman's ground burst: grows with the skill level and for a giant, plays once and removes
/// itself.
/// </summary>
public class SwordmanSkillEffect : ParticleEffectBase
{
	private const float GAINT_SCALE = 1.4f;
	private const float LEVEL_SCALE = 0.1f;
	private const float LIFE_TIME = 1.5f;

	public bool isGaint = false;

	public void StartEffect(int skillLevel)
	{
		float scale = 1f + skillLevel * LEVEL_SCALE;
		if(isGaint)
		{
			scale *= GAINT_SCALE;
		}
		transform.localScale = Vector3.one * scale;

		StartEffect();
		Destroy(gameObject, LIFE_TIME);
	}
}
