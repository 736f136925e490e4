using UnityEngine;

/// <summary>
/// The effect over a fallen hero.
/// </summary>
public class HeroDeathEffect : ParticleEffectBase
{
	/// <summary>
	/// Plays the effect for seconds; what is already out fades on its own.
	/// </summary>
	public void Show(float seconds)
	{
		CancelInvoke("StopEffect");
		StartEffect();
		Invoke("StopEffect", seconds);
	}
}
