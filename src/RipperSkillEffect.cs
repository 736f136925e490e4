using UnityEngine;

/// <summary>
/// The ripper's hell gate: open for duration seconds, then it removes itself.
/// </summary>
public class RipperSkillEffect : ParticleEffectBase
{
	public float gateTime = 2f;
	public float duration
	{
		get { return gateTime; }
	}

	public override void StartEffect()
	{
		base.StartEffect();
		Invoke("StopEffect", duration);
		Destroy(gameObject, duration + 0.5f);
	}
}
