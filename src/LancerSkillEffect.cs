using UnityEngine;

/// <summary>
/// The lancer's spinning spear effect: a fire part shown while swinging (sized by the skill level,
/// bigger for a giant, turned to the body direction) and a hit part flashed on each hit.
/// </summary>
public class LancerSkillEffect : UBehaviour
{
	private const float GAINT_SCALE = 1.4f;
	private const float LEVEL_SCALE = 0.1f;
	private const float HIT_SHOW_TIME = 0.3f;

	public GameObject fireEffect;
	public GameObject hitEffect;

	private float levelScale = 1f;

	public void Init(int skillLevel)
	{
		levelScale = 1f + skillLevel * LEVEL_SCALE;
		HideEffect();
	}

	public void ShowFireEffect(int bodyDir, bool isGaint)
	{
		float scale = levelScale;
		if(isGaint)
		{
			scale *= GAINT_SCALE;
		}
		if(fireEffect != null)
		{
			fireEffect.transform.localScale = new Vector3(scale * bodyDir, scale, scale);
			fireEffect.SetActive(true);
		}
	}

	public void ShowHitEffect()
	{
		if(hitEffect != null)
		{
			// Switched off and on so the hit plays again from its start.
			hitEffect.SetActive(false);
			hitEffect.SetActive(true);
			CancelInvoke("HideHitEffect");
			Invoke("HideHitEffect", HIT_SHOW_TIME);
		}
	}

	public void HideEffect()
	{
		CancelInvoke("HideHitEffect");
		if(fireEffect != null)
		{
			fireEffect.SetActive(false);
		}
		HideHitEffect();
	}

	private void HideHitEffect()
	{
		if(hitEffect != null)
		{
			hitEffect.SetActive(false);
		}
	}
}
