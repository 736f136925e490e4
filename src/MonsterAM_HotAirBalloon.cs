/*
 * Drops a bomb from the monster one or more times per action, then reports that the action is
 * over. StartAction plays the attack animation, and DropBomb runs 0.7 s later to start the smoke
 * effect and launch a new bomb. 0.4 s after that, OnActionOver either schedules another attack or,
 * after the last drop, waits 2 s and raises onActionEnd. actNum counts drops within one action and
 * goes back to 0 after the last one, so the next action starts from zero.
 */
using UnityEngine;

public class MonsterAM_HotAirBalloon : MonsterAttackModule
{
	private float 		actTime;

	private int			actNum;

	private int			actNumTotal;

	private HotAirBomb	bomb;

	private float 		thrownPower = 3.0f;

	private MonsterSkillEffect smokeEffect;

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
		
		actNum = 0;
		// A boss drops two bombs per action and other monsters drop one. For a boss, the first
		// OnActionOver sees 1 < 2 and schedules another attack; the second sees 2 and ends the
		// action.
		actNumTotal = 1;
		if (model.isBoss)
		{
			actNumTotal = 2;
		}

		// The null check keeps a second MonsterSkillEffect from being added to the smoke part if
		// InitModule runs again.
		if (smokeEffect == null)
		{
			GameObject part = model.specSetting.GetPartByName("hot_air_smoke");
			smokeEffect = part.AddComponent<MonsterSkillEffect>();
		}
	}

	private HotAirBomb CreateThrownBomb()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect("HotAirBomb");
		obj.name = "Bomb";
		obj.transform.parent = model.transform;
		float scale = model.bodyObject.transform.localScale.x;
		obj.transform.localScale = new Vector3(scale, scale, 1.0f);
		// bodyDir puts the bomb on the side the monster faces: x is 0.7 facing right, -0.7 facing
		// left, and 0 for any other direction.
		obj.transform.localPosition = new Vector3(bodyDir * 0.7f, 1.6f, 0.0f);
		
		HotAirBomb item = obj.GetComponent<HotAirBomb>();

		return item;
	}

	private void StartAttack()
	{
		actTime = model.PlayAnimation("Attack");
		Invoke("DropBomb", 0.7f);
		Invoke("ReturnToIdle", actTime);
		PlaySFX("Monster/Hot Air Balloon ATK");
	}

	private void DropBomb()
	{
		smokeEffect.gameObject.SetActive(true);
		smokeEffect.StartEffect();
	
		bomb = CreateThrownBomb();
		bomb.onHitTarget = OnAttackHitTarget;
		bomb.FlatLaunch(thrownPower, bodyDir);

		Invoke("OnActionOver", 0.4f);
	}

	private void ReturnToIdle()
	{
		model.PlayAnimation("Idle");
	}


	private void OnActionOver()
	{
		actNum++;
		if (actNum < actNumTotal)
		{
			Invoke("StartAttack", 0.3f);
		}
		else
		{
			actNum = 0;
			Invoke("AttackEnd", 2.0f);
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
