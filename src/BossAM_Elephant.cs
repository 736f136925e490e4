/*
 * Runs an elephant boss's attacks, choosing one by monsterId instead of by action id list: a dash
 * and a knock that each show a hit box and effect for a window, and a nose shot that fires spiked
 * balls. InitModule gets the boxes and effects and sets up the shot count, interval and damage.
 * Dash and knock store their box and effect in attackBox and attackEffect, which ShowAttackAssets
 * and HideAttackAssets then use. Each attack schedules AttackEnd, which turns off the box and
 * raises onActionEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BossAM_Elephant : BossAttackModule
{
	private TriggerBox attackBox;

	private int actNum = 1;

	private MonsterSkillEffect attackEffect;

	private string attackSFXName;

	private TriggerBox HBDash;

	private TriggerBox HBKnock;

	private MonsterSkillEffect attackEffect1;

	private MonsterSkillEffect attackEffect2;

	private int shootNum;

	private float shootInterval;

	private int shootAp;

	private float shootPower;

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
		HBDash = model.specSetting.GetColliderByName("HB1").GetComponent<TriggerBox>();
		HBKnock = model.specSetting.GetColliderByName("HB2").GetComponent<TriggerBox>();
		HBDash.Active = false;
		HBKnock.Active = false;
		attackEffect1 = model.specSetting.GetPartByName("AttackEffect1").GetComponent<MonsterSkillEffect>();
		attackEffect2 = model.specSetting.GetPartByName("AttackEffect2").GetComponent<MonsterSkillEffect>();
		if (attackEffect1 != null)
		{
			attackEffect1.Active = false;
		}
		if (attackEffect2 != null)
		{
			attackEffect2.Active = false;
		}
		shootNum = 8;
		// All eight shots are spread over 1.6 seconds, 0.2 seconds apart.
		shootInterval = 1.6f / shootNum;
		shootAp = attackPoint;
		shootPower = 4f;
	}

	/// <summary>
	/// Picks the attack from monsterId, so each monster id always uses the same single attack.
	/// </summary>
	protected override void StartAttack()
	{
		model.specSetting.SetEyeXActive(false);
		switch (model.monsterId)
		{
		case 3115:
			Debug.Log("---------- Start Dash Attack");
			StartDashAttack();
			break;
		case 3116:
			Debug.Log("---------- Start Knock Attack");
			StartKnockAttack();
			break;
		case 3117:
			Debug.Log("---------- Start Shoot Attack");
			StartShootAttack();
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

	/// <summary>
	/// Both delays count from this call, so length is the time at which the assets hide, not how
	/// long they stay shown.
	/// </summary>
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

	private void StartDashAttack()
	{
		attackBox = HBDash;
		attackEffect = attackEffect1;
		float animTime = model.PlayAnimation("Attack1");
		Debug.Log("Dash Time: " + animTime);
		// With a 3 second animation, the dash box is live from 2.2 to 2.8 seconds, and the attack
		// ends at 3.6.
		SetAttackSchedule(2.2f, animTime - 0.2f);
		Invoke("AttackEnd", animTime + 0.6f);
		PlaySFX("Monster/E1 Elephant rush");
	}

	private void StartKnockAttack()
	{
		attackBox = HBKnock;
		attackEffect = attackEffect2;
		float animTime = model.PlayAnimation("Attack2");
		SetAttackSchedule(0.8f, animTime - 0.2f);
		Invoke("AttackEnd", animTime + 0.6f);
		PlaySFX("Monster/E1 Elephant squat");
	}

	private void StartShootAttack()
	{
		Debug.Log("--------------Shoot Attack-------------");
		float animTime = model.PlayAnimation("Attack3");
		Invoke("StartShootActino", 0.4f);
		Invoke("AttackEnd", animTime + 1f);
		PlaySFX("Monster/E1 Elephant Nose");
	}

	private void StartShootActino()
	{
		StartCoroutine("OnShooting");
	}

	private IEnumerator OnShooting()
	{
		List<float> angleList = new List<float>();
		// Builds 8 angles 7.5 degrees apart, from 120 to 172.5. Each shot draws one at random and
		// removes it, so every angle is used exactly once, in shuffled order.
		float aInc = 60f / shootNum;
		for (int j = 0; j < shootNum; j++)
		{
			angleList.Add(120f + j * aInc);
		}
		for (int i = 0; i < shootNum; i++)
		{
			int id = Random.Range(0, angleList.Count);
			float angle = angleList[id];
			angleList.Remove(angle);
			StingBall sb = CreateStingBall();
			sb.Launch(shootPower, angle);
			yield return new WaitForSeconds(shootInterval);
		}
		StopCoroutine("OnShooting");
	}

	private StingBall CreateStingBall()
	{
		string path = "Prefab/Effect/UnitSkill/StingBall";
		Object resourceObject = BattleResourceManager.Instance.GetResourceObject(path);
		if (resourceObject == null)
		{
			return null;
		}
		StingBall ball = (Object.Instantiate(resourceObject) as GameObject).GetComponent<StingBall>();
		ball.transform.parent = model.effectsLayer.transform;
		// Placed by world position with a fixed offset from the model, unlike the thorn and effect
		// positions, which are local.
		ball.transform.position = model.transform.position + new Vector3(-2.4f, 2.6f, -2f);
		ball.onHitTarget = OnRockHitTarget;
		return ball;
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
			model.OnHitHero(attackPoint, target, box.transform.position);
			break;
		}
	}

	/// <summary>
	/// There is no tag check here: every target a ball reports takes shootAp, which equals
	/// attackPoint.
	/// </summary>
	private void OnRockHitTarget(GameObject target, Vector3 hitPos)
	{
		model.OnHitHero(shootAp, target, hitPos);
	}
}
