/*
 * Runs the lancer's special attack. A grounded lancer first dashes toward the scanned target if it
 * is out of reach, then raises the lance, swings, and deals several small hits spread over one
 * second. StartAction chooses between StartMove and StartAttack, and StartAttack invokes
 * StartSwing once the raise animation ends. StartSwing starts the OnSwingInterval coroutine, which
 * repeats the hit tick: each tick gathers what the shared TriggerBox touches into targetLib, then
 * CountTargetDamage applies the damage. The box and skill effect are created on first use and
 * reused across actions, and AttackEnd hides them and signals onActionEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 骑枪兵 - 攻击处理类
/// </summary>
public class HeroAM_Lancer : HeroAttackModule
{
	//================================================================================
	// Member
	//================================================================================

	//骑在下落时候的空气阻力
	private float fallingAirdrag = 4;
	//动作数值一览
	private float actInterval = 0;
	//动作数值一览
	private float actTotalTime = 0;
	//用来保存动作中被打的目标
	private List<GameObject> hitTargetList;
	//攻击范围
	private float attckRange;
	//攻击范围Box
	private TriggerBox attackBox;
	//技能特效
	private LancerSkillEffect skillEffect;
	//在一次动作中所造成的hit数
	private int hitNum;
	//根据技能取得的hit次数
	private int hitNumTotal;

	//根据技能所造成的hit次数
	private List<int> hitNumList = new List<int> {1, 4, 5, 6, 8, 12};
	//根据技能所增加的命中范围参数
	private List<Vector2> hitRangeList = new List<Vector2>{ Vector2.one, new Vector2(1, 2.6f), new Vector2(1.2f, 3f), new Vector2(1.4f, 3.2f), new Vector2(1.6f, 3.4f), new Vector2(1.8f, 3.8f) };

	//用来记录一次动作中使用抛物线打击出来的目标
	private Hashtable targetLib;

	//================================================================================
	// Common Method
	//================================================================================
	public override void StartAction()
	{
		base.StartAction();
		// On the ground the lancer may dash first, while in the air it strikes where it is.
		if (model.isLanding)
		{
			var mscale = model.bodyObject.transform.localScale.x;
			//攻击的范围等于X轴方向的命中范围加上模型的X轴长度(单位长度0.45)
			attackRange = hitRangeList[skillLevel].y * 0.45f * mscale;
			float posX = 0;
			// Without a scanned target posX stays 0, so the attack starts in place.
			if (model.scanTarget != null)
			{
				posX = Mathf.Abs(model.x - model.scanTarget.transform.position.x);
			}
			// Example: at skill level 2, y is 3, so with body scale 1 the reach is 3 × 0.45 =
			// 1.35. A target 1 unit away is attacked in place. A target 3 units away triggers a
			// dash, and because the 1.65 gap exceeds 1.2, Roll also plays.
			if (posX < attackRange)
			{
				StartAttack();
			}
			else
			{
				StartMove();
				if(posX - attackRange > 1.2f)
					model.PlayAnimation("Roll");

			}
		}
		else
		{
			//如果并不着地则不能移动
			StartAttack();
		}
	}

	public override void StopAction()
	{
		base.StopAction();
		// The skill effect exists only after the first swing, hence the null check.
		if (skillEffect != null)
			skillEffect.Active = false;
	}

	protected override void InitModule()
	{
		base.InitModule();

		moveTime = 0.6f;
		movePowerX = 24;
		movePowerY = 5;
		fallingAirdrag = 4;
		attackRange = 1;

		// skillLevel indexes hitNumList and hitRangeList, which have six entries each, so it must
		// be 0 to 5.
		skillLevel = model.skillLevel;
		attackRate = model.skillAttackRate;

		//总共的hit次数根据技能得到
		hitNumTotal = hitNumList[skillLevel]; 
		//每次Hit的伤害值
		attackPoint = Mathf.Max (1,Mathf.CeilToInt(attackRate * model.attackValue / hitNumTotal));
		//每次动作所消耗的时间,每一次出手1s.根据hit次数来区分每次hit所消耗的时间.
		actTotalTime = 1;
		// Damage is split evenly over the hits, rounded up, with a floor of 1. Example: rate ×
		// attack value of 30 at level 3 (6 hits) gives 5 per hit, and hits land every 1/6 ≈ 0.17
		// s.
		actInterval = actTotalTime / hitNumTotal;
	}

	//================================================================================
	// Specail Method
	//================================================================================

	private TriggerBox CreateAttackBox()
	{
		var hitRange = hitRangeList[skillLevel];
		float attackBoxX = hitRange.x;
		float attackBoxY = hitRange.y;
		//根据攻击范围设置判定区域的大小
		var attackBoxObj = ResourceLoader.Instance.Get(HITBOX_PATH);
		attackBoxObj.name = "AttackBox";
		// Parenting to the body makes the box follow its position, scale and facing. x and y come
		// from the hit range, so level 1 gives a 1 × 2.6 box.
		attackBoxObj.transform.parent = model.bodyObject.transform;
		attackBoxObj.transform.localRotation = Quaternion.Euler(new Vector3(0,90,30));
		attackBoxObj.transform.localPosition = new Vector3(0,0.84f,-0.08f);
		attackBoxObj.transform.localScale = new Vector3(attackBoxX, attackBoxY, 5);
		var box = attackBoxObj.GetComponent<TriggerBox>();
		return box;
	}
	
	//生成技能效果
	private LancerSkillEffect CreateSkillEffect()
	{
		var skillEffectObj = BattleResourceManager.Instance.CreateUnitSkillEffect("LancerSkill");
		skillEffectObj.name = "SkillEffect";
		skillEffectObj.transform.parent = model.gameObject.transform;
		// The z offset takes bodyDir at creation time, and since the effect is reused, it is not
		// recomputed on later actions.
		skillEffectObj.transform.localPosition = new Vector3(0, 0.8f, 0 - bodyDir * 2);
		var skillEffect = skillEffectObj.GetComponent<LancerSkillEffect>();
		skillEffect.Init(skillLevel);
		return skillEffect;
	}

	//开始移动
	private void StartMove()
	{
		model.isUsingGravity = true;
		model.forceManager.movePowerX = movePowerX;
		model.forceManager.movePowerY = movePowerY;
		model.forceManager.moveTime = moveTime;
		// StartAttack is passed as the callback that runs when the dash finishes.
		model.forceManager.StartDashMoveMelee(this.StartAttack);
	}

	//开始攻击动作
	private void StartAttack()
	{
		//播放举枪的动作
		var time = model.PlayAnimation("SPAttack");
		// Resetting hitNum lets OnSwingInterval run its full hitNumTotal ticks on every action.
		hitNum = 0;
		// Drag slows the fall during the attack and is reset to 0 after the last tick.
		model.rigidbody.drag = fallingAirdrag;
		//如果攻击判定区域没有被实例化，则先实例化
		if (attackBox == null)
		{
			attackBox = CreateAttackBox();
		}
		//显示攻击判定区域
		attackBox.Active = true;
		//举枪动作播放完后，进入挥舞动作
		Invoke("StartSwing", time);
	}
	//开始挥动枪
	private void StartSwing()
	{
		//如果技能效果没有被实例化，则先实例化
		if (skillEffect == null)
		{
			skillEffect = CreateSkillEffect();
		}
		//显示技能效果
		skillEffect.Active = true;
		//显示火焰
		skillEffect.ShowFireEffect(bodyDir,model.isGaint);
        //播放挥舞动作
		model.PlayAnimation("SPAttackSwing");
		//启动攻击间隔
		StartCoroutine("OnSwingInterval");
	}
	//命中后的效果
	private void ShowHitEffect()
	{
		if (skillEffect != null)
		{
			skillEffect.Active = true;
			skillEffect.ShowHitEffect();
		}
	}
	//对目标群体造成伤害
	private IEnumerator OnSwingInterval()
	{
		while (hitNum < hitNumTotal)
		{
			PlaySFX("Heroes/05 Spearman ATK");
			// A fresh targetLib per tick means each monster takes at most one hit per tick,
			// however many of its colliders are in the box.
			targetLib = new Hashtable();
			// Reads the box's current contact list, so targets entering or leaving between ticks
			// are picked up; null entries are skipped.
			foreach (var item in attackBox.hitTargetList)
			{
				if (item != null)
					RecordHitTarget(item);
			}
			CountTargetDamage();
			hitNum ++;
			yield return new WaitForSeconds(actInterval);
		}
		// The coroutine is started and stopped by its string name, so renaming OnSwingInterval
		// breaks both calls.
		StopCoroutine("OnSwingInterval");
		model.isUsingGravity = true;
		model.rigidbody.drag = 0;
		attackBox.Active = false;
		//技能效果的隐藏
		skillEffect.HideEffect();
		//播放结束的动作
		var time = model.PlayAnimation("SPAttackEnd");
		// AttackEnd follows the end animation by an extra 0.5 s.
		Invoke("AttackEnd",time + 0.5f);
	}
	//攻击结束
	private void AttackEnd()
	{
		// Null checks allow this to run even if the box or effect was never created.
		if (skillEffect != null)
		{
			skillEffect.Active = false;
		}
		if (attackBox != null)
		{
			attackBox.Active = false;
		}
		if (onActionEnd != null)
		{
			onActionEnd();
		}
	}


	private void RecordHitTarget(GameObject target)
	{
		GameObject mObj;
		// The recorded hit position is the lancer's own position, not the target's.
		Vector3 hitPos = model.transform.position;
		switch (target.tag)
		{
			case "weakpoint":
				mObj = model.GetMonsterModelObject(target);
				if (mObj != null)
				{
					// Entries are keyed by the monster model's name, so objects sharing a name are
					// merged into one entry.
					if (!targetLib.ContainsKey(mObj.name))
					{
						targetLib[mObj.name] = new Hashtable();
					}
					Hashtable monsterTable = targetLib[mObj.name] as Hashtable;
					// A weakpoint is added even when a body entry already exists, and only the
					// first weakpoint per monster is kept.
					if (!monsterTable.ContainsKey("wp"))
					{
						monsterTable["wp"] = target;
						monsterTable["wpPos"] = hitPos;
					}
				}
				ShowHitEffect();
				break;
			case "monster":
				mObj = model.GetMonsterModelObject(target);
				if (mObj != null)
				{
					// A body hit is stored only when the monster has no entry yet, so after a
					// weakpoint it is ignored.
					if (!targetLib.ContainsKey(mObj.name))
					{
						targetLib[mObj.name] = new Hashtable();
						Hashtable monsterTable = targetLib[mObj.name] as Hashtable;
						monsterTable["mo"] = target;
						monsterTable["moPos"] = hitPos;
					}
				}
				ShowHitEffect();
				break;
			case "trap":
				// Traps are keyed by their own name.
				mObj = target;
				if (!targetLib.ContainsKey(mObj.name))
				{
					targetLib[mObj.name] = new Hashtable();
					Hashtable trapTable = targetLib[mObj.name] as Hashtable;
					trapTable["to"] = target;
					trapTable["toPos"] = hitPos;
				}
				ShowHitEffect();
				break;
			case "item":
				// Items are hit immediately on every tick they are in the box, without going
				// through targetLib.
				model.OnHitItem(target);
				break;
		}
	}

	private void CountTargetDamage()
	{
		GameObject target;
		Vector3 pos;
		foreach (DictionaryEntry item in targetLib)
		{
			// Each entry deals one hit, with a weakpoint taking precedence over a body hit, and a
			// body hit over a trap.
			Hashtable templib = item.Value as Hashtable;
			//武器腰部
			if (templib.ContainsKey("wp") && templib["wp"] != null)
			{
				target = templib["wp"] as GameObject;
				pos = (Vector3)templib["wpPos"];
				// The true flag marks the hit as a weakpoint hit.
				model.OnHitMonster(attackPoint, target, pos, true);
			}
			//武器其他部位
			else if (templib.ContainsKey("mo") && templib["mo"] != null)
			{
				target = templib["mo"] as GameObject;
				pos = (Vector3)templib["moPos"];
				model.OnHitMonster(attackPoint, target, pos);
			}
			else if (templib.ContainsKey("to") && templib["to"] != null)
			{
				target = templib["to"] as GameObject;
				model.OnHitItem(target);
			}
		}
	}
}
