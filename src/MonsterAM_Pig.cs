/*
 * Strikes with a hitbox placed ahead of the body and creates a new explosion effect at the box on
 * each attack. StartAttack schedules the box at 0.5 s and the effect at 0.6 s. The box stays open
 * until actTime after the start, when AttackEnd closes it and raises onActionEnd. The box is
 * created once and reused.
 */
using UnityEngine;

public class MonsterAM_Pig : MonsterAttackModule
{
	private TriggerBox attackBox;
	float actTime;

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
		obj.transform.localPosition = new Vector3(0.0f, 1.0f, 6.0f);
		obj.transform.localScale = new Vector3(6.0f, 3.0f, 4.0f);
		
		TriggerBox box = obj.GetComponent<TriggerBox>();
		return box;

	}

	private EffectShell CreateBombEffect()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect("BombHit");
		obj.name = "BombEffect";
		obj.transform.parent = model.effectsLayer.transform;
		// This reads attackBox, which relies on ShowAttackBox having run 0.1 s earlier to create
		// it on the first attack. The effect sits 2 units back on z from the box position.
		obj.transform.position = attackBox.transform.position + new Vector3(0.0f, 0.0f, -2.0f);

		EffectShell shell = obj.GetComponent<EffectShell>();
		shell.isAutoDestroy = true;

		return shell;
	}

	private void StartAttack()
	{
		actTime = model.PlayAnimation("Attack");
		Invoke("ShowAttackBox", 0.5f);
		Invoke("ShowAttackEffect", 0.6f);
		PlaySFX("Monster/Pig ATK");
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

		// The box opened 0.5 s into the action, so subtracting 0.5 makes AttackEnd land at
		// actTime. For an animation time of 1.5, it closes 1.0 s after opening.
		Invoke("AttackEnd", actTime - 0.5f);
	}

	private void ShowAttackEffect()
	{
		EffectShell shell = CreateBombEffect();
		shell.Show(1.2f);

		PlaySFX("Monster/Boom");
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
