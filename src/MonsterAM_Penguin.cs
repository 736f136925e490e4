/*
 * Throws a bomb one or two times per action, hiding the penguin's held item while the bomb is out.
 * Each round plays the attack animation and launches a new bomb 0.3 s in. 0.4 s later,
 * OnActionOver shows the item again and returns to idle. It then either starts the next round at
 * once or, after the last round, waits 1.0 s and raises onActionEnd. Only hits on objects tagged
 * hero deal damage and play the explosion sound.
 */
using UnityEngine;

public class MonsterAM_Penguin : MonsterAttackModule
{
	private GameObject 		bombObj;

	private float 			actTime;

	private int				actNum;
	
	private int				actNumTotal;

	private float 			thrownPower = 3.6f;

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

		// The held item part may be absent, so every use of bombObj checks for null.
		bombObj = model.specSetting.GetPartByName("Peng_Item");

		actNum = 0;
		actNumTotal = 1;
		if (model.isBoss)
		{
			// A boss throws two bombs per action and other monsters throw one.
			actNumTotal = 2;
		}
	}

	private PenguinBomb CreateThrownBomb()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect("PengBomb");
		obj.name = "Bomb";
		
		obj.transform.parent = model.effectsLayer.transform;
		obj.transform.position = model.transform.position + new Vector3(0f, 0.8f, -1.0f);
		obj.transform.localScale = model.bodyObject.transform.localScale;

		float scale = model.bodyObject.transform.localScale.x;
		obj.transform.localScale = new Vector3(scale, scale, 1.0f);
		
		PenguinBomb item = obj.GetComponent<PenguinBomb>();
		
		return item;
	}

	private void StartAttack()
	{
		actTime = model.PlayAnimation("Attack");
		Invoke("DropBomb", 0.3f);
	}

	private void DropBomb()
	{
		if (bombObj != null)
		{
			bombObj.SetActive(false);
		}

		PenguinBomb bomb = CreateThrownBomb();
		bomb.onHitTarget = OnAttackHitTarget;
		bomb.FlatLaunch(thrownPower, bodyDir);

		PlaySFX("Monster/Penguin ATK");
		Invoke("OnActionOver", 0.4f);
	}

	private void OnActionOver()
	{
		if (bombObj != null)
		{
			bombObj.SetActive(true);
		}
		model.PlayAnimation("Idle");

		actNum++;
		if (actNum < actNumTotal)
		{
			// The next round starts within this call with no pause, so a boss's second bomb leaves
			// 0.7 s after the first.
			StartAttack();
		}
		else
		{
			actNum = 0;
			Invoke("AttackEnd", 1.0f);
		}
	}
	
	private void AttackEnd()
	{
		if (onActionEnd != null)
		{
			onActionEnd.Invoke();
		}
	}

	private void OnAttackHitTarget(GameObject target, Vector3 pos)
	{	
		if (target.tag == "hero")
		{
			model.OnHitHero(attackPoint, target, pos);
			PlaySFX("Monster/Boom");
		}
	}
}
