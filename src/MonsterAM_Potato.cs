/*
 * Opens a hitbox as wide as attackRange on the body 0.6 s into the attack animation, and plays the
 * attack effect alongside it. Both last 0.6 s, and then AttackEnd closes the box and raises
 * onActionEnd. The box is created on first use and reused. InitModule reads the AttackEffect part
 * without a null check, so the part must exist.
 */
using UnityEngine;

public class MonsterAM_Potato : MonsterAttackModule
{
	private MonsterSkillEffect 	attackEffect;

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
		base.InitModule();

		attackRange = 6.0f;
		attackRate = 1.0f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		GameObject em = model.specSetting.GetPartByName("AttackEffect");
		attackEffect = em.GetComponent<MonsterSkillEffect>();
	}

	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get(HITBOX_PATH);
		obj.name = "AttackBox";
		
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		// With attackRange 6 the box is 6 wide and 2 tall.
		obj.transform.localScale = new Vector3(attackRange, 2.0f, 5.0f);
		
		TriggerBox box = obj.GetComponent<TriggerBox>();
		return box;

	}

	private void StartAttack()
	{
		model.PlayAnimation("Attack");

		Invoke("ShowAttackBox", 0.6f);

		PlaySFX("Monster/Penguin ATK", 0.5f);
	}

	private void ShowAttackBox()
	{
		
		if (attackBox == null)
		{
			attackBox = CreateAttackBox();
		}
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnAttackHitTarget;

		attackEffect.Active = true;
		attackEffect.StartEffect(0.6f);

		// The box stays open as long as the effect, so the action ends 1.2 s after StartAttack.
		Invoke("AttackEnd", 0.6f);
	}
	
	private void AttackEnd()
	{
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
