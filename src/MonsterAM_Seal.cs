/*
 * Opens a hitbox stored on the monster itself 0.8 s into the attack animation, and shows the
 * attack effect with it. Both close when the time returned by PlayAnimation has passed. The box
 * and effect are always closed, but onActionEnd is raised only while the module is still Active.
 */
using UnityEngine;

public class MonsterAM_Seal : MonsterAttackModule
{
	float actTime;

	GameObject attackEffect;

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

		attackRange = 5.0f;
		attackRate = 1.0f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);

		attackEffect = model.specSetting.GetPartByName("AttackEffect");
		// The effect stays hidden until the box opens.
		attackEffect.SetActive(false);
	}

	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get(HITBOX_PATH);
		obj.name = "AttackBox";
		
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3(0.0f, 0.5f, 0.0f);
		obj.transform.localScale = new Vector3(attackRange, 2.0f, 5.0f);
		
		TriggerBox box = obj.GetComponent<TriggerBox>();
		return box;

	}

	private void StartAttack()
	{
		actTime = model.PlayAnimation("Attack");
		Invoke("ShowAttackBox", 0.8f);
		PlaySFX("Monster/Seal ATK");
	}

	private void ShowAttackBox()
	{
		Debug.Log("------> Seal[" + model.name + "] ShowAttackBox");
		
		// The box is held in model.attackBox rather than in this module, so it is created once per
		// monster and reused.
		if (model.attackBox == null)
		{
			model.attackBox = CreateAttackBox();
		}
		
		model.attackBox.Active = true;
		model.attackBox.onHitTarget = OnAttackHitTarget;

		attackEffect.SetActive(true);

		// The box opens at 0.8 s and closes at actTime, counted from the start.
		Invoke("AttackEnd", actTime - 0.8f);
	}
	
	private void AttackEnd()
	{
		model.attackBox.Active = false;

		attackEffect.SetActive(false);

		// If Active is false by the time the delayed AttackEnd runs, onActionEnd is not raised.
		if (Active && onActionEnd != null)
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
