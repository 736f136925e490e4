/*
 * Opens a hitbox below the body 0.8 s into the attack animation and shows the attack effect. Both
 * close, and onActionEnd is raised, when the time returned by PlayAnimation has passed.
 * StartAttack starts both timers together, so AttackEnd's delay counts from the start, not from
 * when the box opens.
 */
using UnityEngine;

public class MonsterAM_Squid : MonsterAttackModule
{
	private GameObject			attackEffect;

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

		attackRange = 4.0f;
		attackRate = 1.0f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
	}

	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get(HITBOX_PATH);
		obj.name = "AttackBox";
		
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3(0.0f, -1.8f, 0.0f);
		// The box is attackRange wide and 60% of that tall, which gives 4 by 2.4, centred 1.8
		// below the body.
		obj.transform.localScale = new Vector3(attackRange, attackRange * 0.6f, 5.0f);
		
		TriggerBox box = obj.GetComponent<TriggerBox>();
		return box;

	}

	private void StartAttack()
	{
		float t = model.PlayAnimation("Attack");
		Invoke("ShowAttackBox", 0.8f);
		// AttackEnd uses the box and effect that ShowAttackBox sets up, so it relies on t being
		// longer than 0.8.
		Invoke("AttackEnd", t);

		PlaySFX("Monster/Squid ATK");
	}

	private void ShowAttackBox()
	{
		
		if (attackBox == null)
		{
			attackBox = CreateAttackBox();
		}
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnAttackHitTarget;

		if (attackEffect == null)
		{
			// The effect part is looked up on the first show and cached after that.
			attackEffect = model.specSetting.GetPartByName("AttackEffect");
		}

		attackEffect.SetActive(true);
	}
	
	private void AttackEnd()
	{
		attackBox.Active = false;

		attackEffect.SetActive(false);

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
