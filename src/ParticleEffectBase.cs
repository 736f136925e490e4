using UnityEngine;

/// <summary>
/// An effect made of particle systems (on this object and its children) that can be started and
/// stopped.
/// </summary>
public class ParticleEffectBase : UBehaviour
{
	public virtual void StartEffect()
	{
		SetEmission(true);
	}

	public virtual void StopEffect()
	{
		SetEmission(false);
	}

	/// <summary>
	/// Turns emission on (and plays) or off for every particle system of the effect; particles
	/// already out fade on their own.
	/// </summary>
	protected void SetEmission(bool flag)
	{
		foreach(ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.enableEmission = flag;
			if(flag)
			{
				ps.Play(true);
			}
		}
	}
}
