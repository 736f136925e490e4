/*
 * Runs a horse boss's three attacks, choosing one by monsterId: a collide and a knock that each
 * open a hit box near the end of their animation, and a fly attack whose effect is moved sideways
 * by iTween. The attack's box and effect are stored in attackBox and attackEffect, then shown and
 * hidden by SetAttackSchedule. StartAttack resets attackHeros, so that when singleAttack is set
 * OnHitTarget damages each hero at most once per attack. The fly attack clears singleAttack, so a
 * hero can be hit more than once during it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossAM_Horse : BossAttackModule
{
	private TriggerBox attackBox;

	private MonsterSkillEffect attackEffect;

	private int actNum = 1;

	public bool isUnderGroud;

	private TriggerBox HBCollide;

	private TriggerBox HBFly;

	private TriggerBox HBKnock;

	private MonsterSkillEffect attackEffect1;

	private MonsterSkillEffect attackEffect2;

	private MonsterSkillEffect attackEffect3;

	private MonsterSkillEffect diveEffect;

	private List<GameObject> bodyColliderList;

	/// <summary>
	/// The heroes hit during the current attack; StartAttack empties it at the start of each
	/// attack.
	/// </summary>
	private List<GameObject> attackHeros;

	private bool singleAttack;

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
		attackRate = 1f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		isUnderGroud = false;
		HBCollide = model.specSetting.GetColliderByName("HB1").GetComponent<TriggerBox>();
		HBFly = model.specSetting.GetColliderByName("HB2").GetComponent<TriggerBox>();
		HBKnock = model.specSetting.GetColliderByName("HB3").GetComponent<TriggerBox>();
		HBCollide.Active = false;
		HBFly.Active = false;
		HBKnock.Active = false;
		// The field numbers do not match the part names: attackEffect1 takes AttackEffect0, and
		// attackEffect3 takes AttackEffect1.
		attackEffect1 = model.specSetting.GetPartByName("AttackEffect0").GetComponent<MonsterSkillEffect>();
		attackEffect2 = model.specSetting.GetPartByName("AttackEffect2").GetComponent<MonsterSkillEffect>();
		attackEffect3 = model.specSetting.GetPartByName("AttackEffect1").GetComponent<MonsterSkillEffect>();
		if (attackEffect1 != null)
		{
			attackEffect1.Active = false;
		}
		if (attackEffect2 != null)
		{
			attackEffect2.Active = false;
		}
		if (attackEffect3 != null)
		{
			attackEffect3.Active = false;
		}
		bodyColliderList = new List<GameObject>();
		bodyColliderList.Add(model.specSetting.GetColliderByName("CHead"));
		bodyColliderList.Add(model.specSetting.GetColliderByName("CBody"));
		bodyColliderList.Add(model.specSetting.GetColliderByName("CTail"));
		bodyColliderList.Add(model.specSetting.GetWeakpointByName("WPBody"));
	}

	protected override void StartAttack()
	{
		attackHeros = new List<GameObject>();
		model.specSetting.SetEyeXActive(false);
		switch (model.monsterId)
		{
		case 3148:
			StartCollideAttack();
			PlaySFX("Monster/E303 BOSS Rush", 1.3f);
			break;
		case 3149:
			StartFlyAttack();
			PlaySFX("Monster/E303 BOSS Wind", 1f);
			break;
		case 3150:
			StartKnockAttack();
			PlaySFX("Monster/E303 BOSS Jump", 0.9f);
			break;
		}
	}

	private void ShowAttackAssets()
	{
		SetHitBox(true);
		attackEffect.Active = true;
		attackEffect.StartEffect();
	}

	private void HideAttackAssets()
	{
		SetHitBox(false);
		attackEffect.StopEffect();
		attackEffect.Active = false;
	}

	private void SetAttackSchedule(float startDelay, float length)
	{
		Invoke("ShowAttackAssets", startDelay);
		Invoke("HideAttackAssets", length);
	}

	private void SetHitBox(bool isActive)
	{
		if (attackBox != null)
		{
			if (isActive)
			{
				attackBox.onHitTarget = OnHitTarget;
				attackBox.Active = true;
			}
			else
			{
				attackBox.Active = false;
				attackBox.onHitTarget = null;
			}
		}
	}

	private void StartCollideAttack()
	{
		singleAttack = true;
		attackBox = HBCollide;
		float animTime = model.PlayAnimation("Attack1");
		attackEffect = attackEffect1;
		// The box opens 0.8 seconds before the animation ends and closes at its end; for example,
		// animTime 2 gives a window from 1.2 to 2.0, with the attack ending at 4.0.
		SetAttackSchedule(animTime - 0.8f, animTime);
		Invoke("ShockScreen", animTime - 0.8f);
		Invoke("AttackEnd", animTime + 2f);
	}

	private void StartFlyAttack()
	{
		singleAttack = false;
		attackBox = HBFly;
		attackEffect = attackEffect2;
		// The effect is put back to the same local spot each time, because MoveFlyEffect moves it
		// away during the attack.
		attackEffect.transform.localPosition = new Vector3(-1f, 1f, 0f);
		model.PlayAnimation("Attack2");
		SetAttackSchedule(1f, 4f);
		// The move starts as the assets show at 1 second and runs 2.2 seconds, and the assets hide
		// at 4 seconds.
		Invoke("MoveFlyEffect", 1f);
		Invoke("AttackEnd", 5f);
	}

	private void MoveFlyEffect()
	{
		iTween.MoveTo(attackEffect.gameObject, iTween.Hash("time", 2.2f, "x", attackEffect.transform.position.x - 10f, "y", -0.5f, "isLocal", true, "easeType", iTween.EaseType.linear, "onCompleteTarget", base.gameObject, "onComplete", "OnAttackEffectFlyEnd"));
	}

	private void OnAttackEffectFlyEnd()
	{
		// Removes the iTween component that is left on the effect once the move completes.
		Object.Destroy(attackEffect.GetComponent<iTween>());
	}

	private void StartKnockAttack()
	{
		singleAttack = true;
		attackBox = HBCollide;
		float animTime = model.PlayAnimation("Attack3");
		attackEffect = attackEffect3;
		// The box opens 0.8 seconds before the animation ends and closes 1 second after it, at the
		// same moment AttackEnd runs.
		SetAttackSchedule(animTime - 0.8f, animTime + 1f);
		Invoke("ShockScreen", animTime - 0.8f);
		Invoke("AttackEnd", animTime + 1f);
	}

	private void ShockScreen()
	{
	}

	private void AttackEnd()
	{
		SetHitBox(false);
		if (onActionEnd != null)
		{
			onActionEnd();
		}
	}

	private void OnHitTarget(GameObject target, GameObject box)
	{
		switch (target.tag)
		{
		case "hero":
			// In a single attack, a hero already in attackHeros is skipped. Otherwise every hit is
			// recorded and deals attackPoint at the box's position.
			if (singleAttack && UTools.InArray(target, attackHeros))
			{
				break;
			}
			attackHeros.Add(target);
			model.OnHitHero(attackPoint, target, box.transform.position);
			break;
		}
	}
}
