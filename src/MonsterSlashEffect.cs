using UnityEngine;

/// <summary>
/// A monster's slash: shown for a moment, then hidden again.
/// </summary>
public class MonsterSlashEffect : ParticleEffectBase
{
	/// <summary>
	/// Shows the slash for seconds.
	/// </summary>
	public void StartEffect(float seconds)
	{
		CancelInvoke("OnSlashOver");
		Active = true;
		StartEffect();
		Invoke("OnSlashOver", seconds);
	}

	private void OnSlashOver()
	{
		StopEffect();
		Active = false;
	}
}
