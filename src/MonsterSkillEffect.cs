using UnityEngine;

/// <summary>
/// A monster's attack effect part: started and stopped by the attack modules, or run for a time.
/// </summary>
public class MonsterSkillEffect : ParticleEffectBase
{
	public override void StartEffect()
	{
		CancelInvoke("StopEffect");
		base.StartEffect();
	}

	/// <summary>
	/// Runs the effect for seconds, then stops it.
	/// </summary>
	public void StartEffect(float seconds)
	{
		StartEffect();
		Invoke("StopEffect", seconds);
	}
}
