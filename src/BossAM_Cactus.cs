/*
 * Runs a cactus boss's three attacks, chosen by action id: a knock and a spinning range attack
 * that each switch on a named hit box for a timed window, and a row of thorns that rise one after
 * another. The attackBox field holds whichever box the last attack picked, so SetHitBox and
 * AttackEnd act on that box. Every attack ends in AttackEnd, which turns the box off and raises
 * onActionEnd.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BossAM_Cactus : BossAttackModule
{
	private TriggerBox attackBox;

	private TriggerBox HBKnock;

	private TriggerBox HBRange;

	private float actTime;

	private float hbActiveTime;

	private int actNum;

	private List<Thron> thronList;

	private MonsterSkillEffect attackEffect1;

	private MonsterSkillEffect attackEffect2;

	protected override void InitModule()
	{
		attackRate = 1f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		actionIndex = 0;
		actionIdList = model.specSetting.BossActionIdList;
		actNum = 4;
		HBKnock = model.specSetting.GetColliderByName("HB1").GetComponent<TriggerBox>();
		HBRange = model.specSetting.GetColliderByName("HB2").GetComponent<TriggerBox>();
		attackEffect1 = model.specSetting.GetPartByName("AttackEffect1").GetComponent<MonsterSkillEffect>();
		attackEffect2 = model.specSetting.GetPartByName("AttackEffect2").GetComponent<MonsterSkillEffect>();
		attackEffect1.Active = false;
		attackEffect2.Active = false;
	}

	private List<Thron> CreateThronList()
	{
		// firstOffset is the x offset of the first thorn and spacing the distance between them:
		// model.x-4, -6, -8, -10 for four thorns.
		float firstOffset = -4f;
		float spacing = -2f;
		List<Thron> thorns = new List<Thron>();
		for (int i = 0; i < actNum; i++)
		{
			GameObject thornObject = BattleResourceManager.Instance.CreateUnitSkillEffect("Thorn");
			thornObject.name = "Thron_" + i;
			thornObject.transform.parent = model.effectsLayer.transform;
			thornObject.transform.localPosition = new Vector3(model.x + i * spacing + firstOffset, model.y - 0.1f, -3f);
			Thron thorn = thornObject.GetComponent<Thron>();
			// Each thorn rises from just below the model up to 4 units above it.
			thorn.startPosY = model.y - 0.1f;
			thorn.endPosY = model.y + 4f;
			thorn.onHitTarget = OnHitTarget;
			thorns.Add(thorn);
		}
		return thorns;
	}

	public override void StartAction()
	{
		base.StartAction();
		// Both boxes start hidden; they are shown only through SetHitBox once an attack's timing
		// comes.
		HBKnock.gameObject.SetActive(false);
		HBRange.gameObject.SetActive(false);
		StartAttack();
	}

	public override void StopAction()
	{
		base.StopAction();
	}

	protected override void OnAttackAction(int actionId)
	{
		switch (actionId)
		{
		case 1:
			StartKnockAttack();
			PlaySFX("Monster/A3 Cactus ATK");
			break;
		case 2:
			StartThronAttack();
			PlaySFX("Monster/A3 Cactus kneel");
			break;
		case 3:
			StartRangeAttack();
			PlaySFX("Monster/A3 Cactus spins");
			break;
		}
	}

	private void StartKnockAttack()
	{
		attackBox = HBKnock;
		hbActiveTime = 1.2f;
		attackBox.SetDeactiveDelay(0.2f);
		actTime = model.PlayAnimation("Attack1");
		// The knock box turns on 1.2 seconds in, and AttackEnd turns it off 1 second later, at 2.2
		// seconds.
		Invoke("OnKnockAttack", hbActiveTime);
	}

	private void StartThronAttack()
	{
		if (thronList == null)
		{
			// The thorns are built once on first use and reused by later thorn attacks.
			thronList = CreateThronList();
		}
		actTime = model.PlayAnimation("Attack2");
		Invoke("OnRaseThrons", 1f);
	}

	private void StartRangeAttack()
	{
		attackBox = HBRange;
		actTime = model.PlayAnimation("Attack3");
		hbActiveTime = 0.4f;
		// The box opens 0.4 seconds in, and OnRangeAttack then waits actTime minus 0.4, so the
		// attack ends when the animation does; for example, actTime 2 ends at 2.0 seconds.
		Invoke("OnRangeAttack", hbActiveTime);
	}

	/// <summary>
	/// Turns the whole GameObject of the box on or off and hooks or clears the hit handler with it,
	/// so a hidden box reports nothing.
	/// </summary>
	private void SetHitBox(bool isActive)
	{
		if (isActive)
		{
			if (attackBox != null)
			{
				attackBox.onHitTarget = OnHitTarget;
				attackBox.gameObject.SetActive(true);
			}
		}
		else if (attackBox != null)
		{
			attackBox.gameObject.SetActive(false);
			attackBox.onHitTarget = null;
		}
	}

	private void OnKnockAttack()
	{
		attackEffect1.Active = true;
		attackEffect1.StartEffect();
		SetHitBox(true);
		Invoke("AttackEnd", 1f);
	}

	private void OnRangeAttack()
	{
		attackEffect2.Active = true;
		attackEffect2.StartEffect();
		SetHitBox(true);
		Invoke("AttackEnd", actTime - hbActiveTime);
	}

	private void AttackEnd()
	{
		SetHitBox(false);
		if (onActionEnd != null)
		{
			onActionEnd();
		}
	}

	private void OnRaseThrons()
	{
		StartCoroutine("ShowThrons");
	}

	private IEnumerator ShowThrons()
	{
		// The thorns rise 0.2 seconds apart, and the attack ends 1 second after the last one
		// starts.
		for (int i = 0; i < actNum; i++)
		{
			Thron t = thronList[i];
			t.StartRising();
			yield return new WaitForSeconds(0.2f);
		}
		StopCoroutine("ShowThrons");
		model.PlayAnimation("Idle");
		// AttackEnd also turns off whatever box attackBox last held from an earlier knock or range
		// attack.
		Invoke("AttackEnd", 1f);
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
}
