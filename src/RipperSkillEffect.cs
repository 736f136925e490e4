using UnityEngine;

/// <summary>
/// The ripper's hell gate: open for duration seconds, then it removes itself.
/// </summary>
public class RipperSkillEffect : ParticleEffectBase
{
	public float duration = 2f;

	public override void StartEffect()
	{
		base.StartEffect();
		Invoke("StopEffect", duration);
		Destroy(gameObject, duration + 0.5f);
	}
}
