using UnityEngine;

/// <summary>
/// Wraps an effect object: shows it (and its particles) for a time, then destroys it when
/// isAutoDestroy is set, or hides it so it can be shown again.
/// </summary>
public class EffectShell : ParticleEffectBase
{
	public bool isAutoDestroy = true;

	/// <summary>
	/// Seconds an auto-destroyed effect lives when nothing else sets the time.
	/// </summary>
	public float stayTime = 1f;

	void Start()
	{
		if(isAutoDestroy && !IsInvoking("OnShowOver"))
		{
			Invoke("OnShowOver", stayTime);
		}
	}

	void OnEnable()
	{
		SetEmission(true);
	}

	public void Show()
	{
		Show(stayTime);
	}

	public void Show(float seconds)
	{
		Active = true;
		CancelInvoke("OnShowOver");
		Invoke("OnShowOver", seconds);
	}

	/// <summary>
	/// Shows the effect and plays its particles for seconds.
	/// </summary>
	public void ShowParticleEffect(float seconds)
	{
		Show(seconds);
		SetEmission(true);
	}

	/// <summary>
	/// Ends the effect at once: the particles stop and the object is hidden until shown again.
	/// </summary>
	public void StopParticleEffect()
	{
		CancelInvoke("OnShowOver");
		SetEmission(false);
		Active = false;
	}

	private void OnShowOver()
	{
		if(isAutoDestroy)
		{
			Destroy(gameObject);
		}
		else
		{
			StopParticleEffect();
		}
	}
}
