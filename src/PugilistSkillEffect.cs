using UnityEngine;

/// <summary>
/// The pugilist's kick flame, turned to the side the kick goes. The caller hides it.
/// </summary>
public class PugilistSkillEffect : ParticleEffectBase
{
	/// <summary>
	/// Starts the flame facing bodyDir (1 right, -1 left).
	/// </summary>
	public void StartEffect(int bodyDir)
	{
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(Mathf.Abs(s.x) * bodyDir, s.y, s.z);

		StartEffect();
	}
}
