/*
 * Opens a square hitbox sized by attackRange 0.6 s after the attack animation starts, and closes
 * it 1.2 s later. An optional particle effect plays during the attack. InitModule looks up the
 * effect part and leaves attackEffect null when the part is missing, and StartAttack and AttackEnd
 * then skip the effect. The box is created on first use and reused after that.
 */
using UnityEngine;

public class MonsterAM_Owl : MonsterAttackModule
{
	private ParticleEffectBase 	attackEffect;

	private TriggerBox			attackBox;

	public override void StartAction()
	{
		base.StartAction();
		StartAttack();
	}

	public override void StopAction()
	{
		base.StopAction();
	}

	protected override void InitModule()
	{
		attackRange = 5.0f;
		attackRate = 1.0f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		GameObject em = model.specSetting.GetPartByName("AttackEffect");
		// The AttackEffect part may be missing for this monster, so every use of attackEffect is
		// checked for null.
		if (em != null)
		{
			attackEffect = em.GetComponent<ParticleEffectBase>();
		}
	}

	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get(HITBOX_PATH);
		obj.name = "AttackBox";
		
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3(0.0f, 0.8f, 0.0f);
		// Width and height both follow attackRange, which makes the box 5 by 5 here.
		obj.transform.localScale = new Vector3(attackRange, attackRange, 5.0f);
		
		TriggerBox box = obj.GetComponent<TriggerBox>();
		return box;

	}

	private void StartAttack()
	{
		PlaySFX("Monster/Owl ATK");

		if (attackEffect != null)
		{
			attackEffect.gameObject.SetActive(true);
			attackEffect.StartEffect();
		}
	
		model.PlayAnimation("Attack");
		Invoke("ShowAttackBox", 0.6f);
	}

	private void ShowAttackBox()
	{
		
		Debug.Log("------> Mosnter ShowAttackBox");
		
		if (attackBox == null)
		{
			attackBox = CreateAttackBox();
		}
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnAttackHitTarget;

		float t = 1.2f;
		// AttackEnd runs 1.2 s after the box opens, which is 1.8 s after StartAttack.
		Invoke("AttackEnd", t);
	}
	
	private void AttackEnd()
	{
		if (attackEffect != null)
		{
			attackEffect.gameObject.SetActive(false);
			attackEffect.StopEffect();
		}
		
		Debug.Log("------> OWL AttackOver");
		
		attackBox.Active = false;
		
		if (onActionEnd != null)
		{
			onActionEnd.Invoke();
		}
	}

	private void OnAttackHitTarget(GameObject target, GameObject box)
	{	
		if (target.tag == "hero")
		{
			model.OnHitHero(attackPoint, target, box.transform.position);
		}
	}
}
