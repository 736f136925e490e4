/*
 * Runs a boss's three attacks, chosen by action id through OnAttackAction: a typhoon effect that
 * sweeps left and right while dealing damage on a fixed tick, a fan of six fish bones, and eight
 * mirrored pairs of feathers. InitModule must run first, because it builds the shot-angle lists
 * and the per-hit damage values. Bones and feathers both report hits through OnTWHitTarget, which
 * reads the shared curAP field that each attack sets when it starts. Every attack ends by calling
 * AttackEnd, which raises onActionEnd so the base module can move on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossAM_BigMouth : BossAttackModule
{
	private const string FEATHER_PATH = "Prefab/Effect/UnitSkill/SharpFeather";

	private const string BONE_PATH = "Prefab/Effect/UnitSkill/FishBone";

	/// <summary>
	/// Typhoon sweep settings: the distance the effect travels to each side of its start, the time
	/// one side leg takes, and the seconds between damage ticks.
	/// </summary>
	private float tpMoveDis = 2f;

	private float tpMoveTime = 1f;

	private float tpInterval = 0.5f;

	private TriggerBox attackBox;

	private TriggerBox typhoonHB;

	private Vector3 tphoonStartPos;

	private int tpAP;

	private int fbNum = 6;

	private float fbInterval = 0.14f;

	private float fbAngleRange = 60f;

	private float fbPower = 9f;

	private int fbAp;

	/// <summary>
	/// Launch angles for the bones, one per bone, filled in by InitModule.
	/// </summary>
	private List<float> fbShootAngleList;

	private int ftNum = 16;

	private float ftInterval = 0.2f;

	private float ftAngleRange = 24f;

	private float ftPower = 15f;

	private int featherSideNum = 3;

	private int ftAp;

	private List<float> ftShootAngleList;

	private MonsterSkillEffect attackEffect1;

	private MonsterSkillEffect attackEffect3;

	/// <summary>
	/// Damage for a projectile hit, set when a bone or feather attack starts; a projectile that
	/// lands after a later attack has started uses that attack's value.
	/// </summary>
	private int curAP;

	protected override void InitModule()
	{
		attackRate = 1f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		typhoonHB = model.specSetting.GetColliderByName("HB1").GetComponent<TriggerBox>();
		typhoonHB.Active = false;
		// A quarter of attackPoint, rounded up, dealt on each typhoon tick; for example,
		// attackPoint 10 gives 3.
		tpAP = Mathf.CeilToInt(attackPoint * 0.25f);
		attackEffect1 = model.specSetting.GetPartByName("AttackEffect1").GetComponent<MonsterSkillEffect>();
		attackEffect3 = model.specSetting.GetPartByName("AttackEffect3").GetComponent<MonsterSkillEffect>();
		actionIndex = 0;
		actionIdList = model.specSetting.BossActionIdList;
		fbShootAngleList = new List<float>();
		// The 60 degree range split into 6 steps of 10 gives the angles 210, 220, ... 260.
		float angleStep = fbAngleRange / fbNum;
		for (int i = 0; i < fbNum; i++)
		{
			fbShootAngleList.Add(210f + angleStep * i);
		}
		// Each bone carries a sixth of attackPoint, rounded up, so attackPoint 10 gives 2 per
		// bone.
		fbAp = Mathf.CeilToInt((float)attackPoint / fbNum);
		ftShootAngleList = new List<float>();
		// Only half of ftNum angles are made, because each angle fires a left and right pair: 24 /
		// 8 = 3 gives 0, 3, ... 21.
		angleStep = ftAngleRange / (ftNum * 0.5f);
		for (int j = 0; j < ftNum * 0.5f; j++)
		{
			ftShootAngleList.Add(angleStep * j);
		}
		ftAp = Mathf.CeilToInt(attackPoint * 0.25f);
	}

	public override void StartAction()
	{
		base.StartAction();
		StartAttack();
	}

	public override void StopAction()
	{
		base.StopAction();
	}

	protected override void OnAttackAction(int actionId)
	{
		Debug.Log("--------action Id: " + actionId);
		switch (actionId)
		{
		case 1:
			StartBoneAttack();
			break;
		case 2:
			StartTyphoonAttack();
			break;
		case 3:
			StartFeatherAttack();
			break;
		}
	}

	private void StartTyphoonAttack()
	{
		// PlayAnimation returns a length that is used as the delay, so the boss returns to Idle
		// when Attack1 finishes.
		Invoke("SetIdleAction", model.PlayAnimation("Attack1"));
		Invoke("StartTyphoonMove", 1.5f);
		PlaySFX("Monster/A5 BigMouth fly", 1f);
	}

	private void SetIdleAction()
	{
		model.PlayAnimation("Idle");
	}

	private void StartTyphoonMove()
	{
		attackEffect1.Active = true;
		typhoonHB.Active = true;
		// The local start is stored so that every leg of the sweep is measured from it, not from
		// where the last leg stopped.
		tphoonStartPos = attackEffect1.transform.localPosition;
		// Started by name so that OnTPReturn can stop it with StopCoroutine(string).
		StartCoroutine("OnTyphoonAttacking");
		Debug.Log("Start Pos: " + tphoonStartPos);
		iTween.MoveTo(attackEffect1.gameObject, iTween.Hash("x", tphoonStartPos.x - tpMoveDis, "time", tpMoveTime, "oncomplete", "OnTPGetPointL", "oncompletetarget", base.gameObject, "easetype", iTween.EaseType.linear, "islocal", true));
	}

	private void OnTPGetPointL()
	{
		// This leg covers twice the distance, from start minus tpMoveDis to start plus tpMoveDis,
		// so it gets twice the time to keep the same speed.
		iTween.MoveTo(attackEffect1.gameObject, iTween.Hash("x", tphoonStartPos.x + tpMoveDis, "time", tpMoveTime * 2f, "oncomplete", "OnTPGetPointR", "oncompletetarget", base.gameObject, "easetype", iTween.EaseType.linear, "islocal", true));
	}

	private void OnTPGetPointR()
	{
		iTween.MoveTo(attackEffect1.gameObject, iTween.Hash("x", tphoonStartPos.x, "time", tpMoveTime, "oncomplete", "OnTPReturn", "oncompletetarget", base.gameObject, "easetype", iTween.EaseType.linear, "islocal", true));
	}

	private void OnTPReturn()
	{
		StopCoroutine("OnTyphoonAttacking");
		// Damage has stopped, but the effect stays visible for 1.6 more seconds before the attack
		// ends.
		Invoke("OnTyphoonMoveEnd", 1.6f);
	}

	private void OnTyphoonMoveEnd()
	{
		attackEffect1.Active = false;
		AttackEnd();
	}

	private IEnumerator OnTyphoonAttacking()
	{
		while (true)
		{
			// Each tick damages every hero currently inside the box, so a hero who stays in it is
			// hit again every tpInterval seconds.
			List<GameObject> targets = typhoonHB.hitTargetList;
			for (int i = 0; i < targets.Count; i++)
			{
				GameObject target = targets[i];
				if (target.tag == "hero")
				{
					model.OnHitHero(tpAP, target, typhoonHB.transform.position);
				}
			}
			yield return new WaitForSeconds(tpInterval);
		}
	}

	private void StartBoneAttack()
	{
		curAP = fbAp;
		Invoke("SetIdleAction", model.PlayAnimation("Attack2"));
		Invoke("StartShootBone", 0.5f);
		PlaySFX("Monster/A5 BigMouth roar");
	}

	private void StartShootBone()
	{
		StartCoroutine("OnShootingBone");
	}

	private IEnumerator OnShootingBone()
	{
		for (int i = 0; i < fbShootAngleList.Count; i++)
		{
			float angle = fbShootAngleList[i];
			FishBone bone = CreateFishBone(i);
			bone.name = "FishBone" + i;
			// Later bones fly harder: power runs from 9 for bone 0 to 19 for bone 5.
			float p = fbPower + i * 2f;
			bone.Lanuch(p, angle);
			yield return new WaitForSeconds(fbInterval);
		}
		Invoke("OnShootEnd", 1f);
	}

	private void OnShootEnd()
	{
		AttackEnd();
	}

	private FishBone CreateFishBone(int index)
	{
		Object resourceObject = BattleResourceManager.Instance.GetResourceObject(BONE_PATH);
		if (resourceObject != null)
		{
			FishBone bone = (Object.Instantiate(resourceObject) as GameObject).GetComponent<FishBone>();
			bone.transform.parent = model.effectsLayer.transform;
			// Each bone starts 0.4 lower than the one before: y offset 3.6 for bone 0, down to 1.6
			// for bone 5.
			bone.transform.localPosition = model.transform.localPosition + new Vector3(-2.7f, 3.6f - index * 0.4f, 0f);
			bone.onHitTarget = OnTWHitTarget;
			return bone;
		}
		Debug.Log("Can't Find Src: Prefab/Effect/UnitSkill/FishBone");
		return null;
	}

	private void StartFeatherAttack()
	{
		curAP = ftAp;
		Invoke("SetIdleAction", model.PlayAnimation("Attack3"));
		Invoke("StartShootingFeather", 1.5f);
		PlaySFX("Monster/A5 BigMouth ATK", 1f);
	}

	private void StartShootingFeather()
	{
		StartCoroutine("OnShootingFeather");
		attackEffect3.Active = true;
	}

	private IEnumerator OnShootingFeather()
	{
		for (int i = 0; i < ftShootAngleList.Count; i++)
		{
			// Power rises by 3 per pair, from 15 up to 36 for the eighth pair.
			float power = ftPower + 3f * i;
			float angle = ftShootAngleList[i];
			SharpFeather feather = CreateSharpFeather(1);
			feather.name = "Feather_L_" + i;
			// The two angles mirror around -90: pair 0 fires at -60 and -120, and pair 7 fires at
			// -39 and -141.
			feather.Launch(power, angle - 60f);
			feather = CreateSharpFeather(-1);
			feather.name = "Feather_R_" + i;
			feather.Launch(power, 0f - angle - 120f);
			yield return new WaitForSeconds(ftInterval);
		}
		attackEffect3.Active = false;
		Invoke("OnShootEnd", 1f);
	}

	private SharpFeather CreateSharpFeather(int dir)
	{
		Object resourceObject = BattleResourceManager.Instance.GetResourceObject(FEATHER_PATH);
		if (resourceObject != null)
		{
			SharpFeather feather = (Object.Instantiate(resourceObject) as GameObject).GetComponent<SharpFeather>();
			feather.transform.parent = model.effectsLayer.transform;
			feather.transform.localPosition = model.transform.localPosition + new Vector3(dir * 0.8f, 5.5f, 0f);
			feather.onHitTarget = OnTWHitTarget;
			return feather;
		}
		Debug.Log("Can't Find Feather SRC: Prefab/Effect/UnitSkill/SharpFeather");
		return null;
	}

	private void AttackEnd()
	{
		if (onActionEnd != null)
		{
			onActionEnd();
		}
	}

	private void OnTWHitTarget(GameObject target, Vector3 position)
	{
		switch (target.tag)
		{
		case "hero":
			model.OnHitHero(curAP, target, position);
			break;
		}
	}
}
