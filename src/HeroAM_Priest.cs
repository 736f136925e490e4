/*
 * Runs the priest's special attack: a single cast heals deployed heroes inside a square area
 * around the priest and damages monsters in it shortly after. A grounded priest first dashes until
 * within range 1, while an airborne one casts where it is. StartAttack plays the cast animation,
 * spawns the cast and ring effects, and invokes OnCast when the animation ends. OnCast reads the
 * shared TriggerBox once, heals heroes immediately while filling targetLib with monsters;
 * CountTargetDamage applies damage 0.2 s later, and AttackEnd signals onActionEnd 1.5 s after the
 * cast. OnScanBegin and OnScanOver pick the deployed hero with the least remaining HP, face it,
 * and choose between casting and dashing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 神父 - 攻击处理类
/// </summary>
public class HeroAM_Priest : HeroAttackModule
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
	//攻击范围Box
	private TriggerBox attackBox;

	//用来记录一次动作中使用抛物线打击出来的目标
	private Hashtable targetLib;

	//对敌人造成的伤害
	private int currentAP = 0;
	//对英雄造成的恢复量
	private int currentHeal = 0;

	//根据技能所增加的命中范围参数
	private List<Vector2> hitRangeList = new List<Vector2> {
		Vector2.one, 
		Vector2.one * 0.4f * 5, 
		Vector2.one * 0.4f * 6, 
		Vector2.one * 0.4f * 7, 
		Vector2.one * 0.4f * 8, 
		Vector2.one * 0.4f * 9
	}; 

	//================================================================================
	// Common Method
	//================================================================================
	public override void StartAction()
	{
		base.StartAction();
		if (model.isLanding)
		{
			StartMove();
		}
		else
		{
			//修改物理睡眠方式,为了让忍者提前结束动作之后a键对话可以正常使用
			model.rigidbody.Sleep();
			// An airborne priest casts without moving.
			StartAttack();
		}
	}

	public override void StopAction()
	{
		base.StopAction();
	}

	protected override void InitModule() 
	{
		base.InitModule();

		moveTime = 0.6f;
		movePowerX = 24;
		movePowerY = 5;
		fallingAirdrag = 4;
		// This range is what StartMove dashes toward.
		attackRange = 1;

		skillLevel = model.skillLevel;
		attackRate = model.skillAttackRate;
		//每次动作所消耗的时间,每一次出手1s.
		actTotalTime = 1;
		actInterval = 1;

		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		currentAP = Mathf.CeilToInt(attackPoint * 0.4f);
		// Both values round up. Example: an attackPoint of 11 gives damage ceil(4.4) = 5 and
		// healing ceil(8.8) = 9.
		currentHeal = Mathf.CeilToInt(attackPoint * 0.8f);
	}

	//================================================================================
	// Specail Method
	//================================================================================

	private TriggerBox CreateAttackBox()
	{
		var hitRange = hitRangeList[skillLevel];
		//根据攻击范围设置判定区域的大小
		float attackBoxX = hitRange.x * 2;
		// The box is twice the table entry: 2 × 2 at level 0, 4 × 4 at level 1 and 7.2 × 7.2 at
		// level 5. It has no rotation, so it is a square centred 0.4 above the body.
		float attackBoxY = hitRange.y * 2;
		var attackBoxObj = ResourceLoader.Instance.Get(HITBOX_PATH);
		attackBoxObj.name = "AttackBox";
		attackBoxObj.transform.parent = model.bodyObject.transform;
		attackBoxObj.transform.localPosition = new Vector3(0, 0.4f, 0);
		attackBoxObj.transform.localScale = new Vector3(attackBoxX, attackBoxY, 5);
		var box = attackBoxObj.GetComponent<TriggerBox>();
		return box;
	}

	//施法特效
	private GameObject CreateCastEffect()
	{
		//释放的效果
		var caster = BattleResourceManager.Instance.CreateUnitSkillEffect("PriestCast");
		caster.name = "CastEffect";
		caster.transform.parent = model.gameObject.transform;
		// Sits 0.5 ahead in the facing direction, with the z offset opposite to bodyDir.
		caster.transform.localPosition = new Vector3(0.5f * bodyDir, 0.8f, 0 - bodyDir * 2);
		// A new cast effect object is created on every cast.
		return caster;
	}

	//生成技能效果
	private GameObject CreateSkillEffect()
	{
		//发动时候的效果
		var skillEffectObj = BattleResourceManager.Instance.CreateUnitSkillEffect("PriestRing");
		skillEffectObj.name = "SkillEffect";
		skillEffectObj.transform.parent = model.gameObject.transform;
		skillEffectObj.transform.localPosition = new Vector3(0, 0.4f, 0 - bodyDir * 2);
		//根据技能来增大效果
		var emitter = skillEffectObj.GetComponent<ParticleEmitter>();
		// Particle size grows 0.04 per level, so level 3 gives 0.28.
		emitter.maxSize = emitter.minSize = 0.16f + model.skillLevel * 0.04f;
		return skillEffectObj;
	}
	
	//攻击特效
	private GameObject CrateAttackEffect(GameObject target)
	{
		var obj = BattleResourceManager.Instance.CreateUnitSkillEffect("PriestAttack");
		obj.name = "AttackEffect";
		obj.transform.parent = gameObject.transform;
		obj.transform.position = target.transform.position + new Vector3(0, 0f, -2f);
		// The effect is destroyed after 1 s.
		Destroy(obj,1);
		return obj;
	}


	//开始移动
	private void StartMove()
	{
		model.isUsingGravity = true;
		//播放移动的动作
		model.PlayAnimation("Roll");
		//移动力.
		model.forceManager.movePowerX = movePowerX;
		model.forceManager.movePowerY = movePowerY;
		model.forceManager.moveTime = moveTime;
		//开始移动,并且指定方法结束移动后接受一个回调.
		model.forceManager.StartDashMoveRange(attackRange, this.StartAttack);
	}
	//开始攻击动作
	private void StartAttack()
	{
		//播放施法的动作
		var time = model.PlayAnimation("SPAttack");
		// Drag slows the fall while casting and is reset in OnCast.
		model.rigidbody.drag = fallingAirdrag;
		//如果攻击判定区域没有被实例化，则先实例化
		if (attackBox == null)
		{
			attackBox = CreateAttackBox();
		}
		//显示攻击判定区域
		attackBox.Active = true;
		CreateCastEffect();
		CreateSkillEffect();
		// The sound plays 60% of the way through the cast animation.
		PlaySFX("Heroes/11 Minister ATK", time * 0.6f);
		//施法动作播放完后，进入释放处理
		Invoke("OnCast", time);
	}
	//对目标群体造成伤害
	private void OnCast()
	{
		// A fresh targetLib per cast, so each monster is damaged once per cast.
		targetLib = new Hashtable();
		foreach (var item in attackBox.hitTargetList)
		{
			if (item != null)
				RecordHitTarget(item);
		}
		// Heals were already applied while recording; monster damage follows 0.2 s later from the
		// stored targetLib.
		Invoke("CountTargetDamage" , 0.2f);
		model.isUsingGravity = true;
		model.rigidbody.drag = 0;
		// Hiding the box here does not affect the damage, because targetLib already holds the
		// targets.
		attackBox.Active = false;
		//播放结束的动作
		model.PlayAnimation("SPAttackEnd");
		Invoke("AttackEnd",1.5f);
	}

	private void ShowHitEffect(GameObject target)
	{
	}
	//攻击结束
	private void AttackEnd()
	{
		//修改物理睡眠方式,为了让忍者提前结束动作之后a键对话可以正常使用
		model.rigidbody.WakeUp();
		if (onActionEnd != null)
		{
			onActionEnd();
		}
	}
	//禁用时关闭攻击判定框
	private void OnDisable()
	{
		// Unity calls this when the component is disabled, so the box does not stay active.
		if (attackBox != null)
			attackBox.Active = false;
	}


	/// <summary>
	/// 开始探测
	/// </summary>
	private void OnScanBegin()
	{
		// Nearest-hero scan; OnScanOver does the actual choice.
		TargetScanner.Instance.ScanTargetByTag(model.gameObject, "hero", this.OnScanOver, TargetScanner.PickMode.Nearest);
	}
	private void OnScanOver(GameObject target)
	{
		Debug.Log("On Scan Over");
		// The scanned target is not used; the whole hero list is searched instead.
		var heroList = TargetScanner.Instance.GetTargetListByTag("hero");
		//从英雄列表中筛选出最值得恢复HP的对象
		GameObject priorTarget = null;
		Hero heroData = null;
		foreach (var hero in heroList)
		{
			heroData = hero.GetComponent<Hero>();
			//固定为已经上场的英雄执行恢复
			if (heroData.isActionUnit)
			{
				if (priorTarget == null)
				{
					priorTarget = hero;
				}
				else
				{
					//比较HP数值的差
					var priorData = priorTarget.GetComponent<Hero>();
					//选出剩余HP最少的英雄
					if (priorData.remainingHp > heroData.remainingHp)
					{
						priorTarget = hero;
					}
				}
			}
		}
		float distance = 0;
		if (priorTarget != null)
		{
			heroData = priorTarget.GetComponent<Hero>();
			var posX = model.transform.position.x - priorTarget.transform.position.x;
			// A positive value means the chosen hero is to the left, so the priest turns left.
			if (posX > 0)
			{
				model.SetBodyDirection(Role.Direction.Left);
			}
			else
			{
				model.SetBodyDirection(Role.Direction.Right);
			}
			distance = Mathf.Abs(posX);
		}
		
		
		// With no deployed hero, distance stays 0 and the cast happens in place. The threshold is
		// hitRangeList[1].x = 2 at every skill level, so a hero 3 units away causes a dash with
		// Roll.
		if (distance < hitRangeList[1].x)
		{
			StartAttack();
		}
		else
		{
			StartMove();
			//当距离要大于大于检测距离的时候执行跑的动作.
			if(distance > 1.2f)
				model.PlayAnimation("Roll");
			
		}
	}


	private void RecordHitTarget(GameObject target)
	{
		GameObject mObj;
		// The recorded position is the priest's, but CountTargetDamage uses each target's own
		// position.
		Vector3 hitPos = model.transform.position;
		switch (target.tag)
		{
			case "weakpoint":
				mObj = model.GetMonsterModelObject(target);
				if (mObj != null)
				{
					if (!targetLib.ContainsKey(mObj.name))
					{
						targetLib[mObj.name] = new Hashtable();
					}
					Hashtable monsterTable = targetLib[mObj.name] as Hashtable;
					if (!monsterTable.ContainsKey("wp"))
					{
						monsterTable["wp"] = target;
						monsterTable["wpPos"] = hitPos;
					}
				}
				ShowHitEffect(target);
				break;
			case "monster":
				mObj = model.GetMonsterModelObject(target);
				if (mObj != null)
				{
					if (!targetLib.ContainsKey(mObj.name))
					{
						targetLib[mObj.name] = new Hashtable();
						Hashtable monsterTable = targetLib[mObj.name] as Hashtable;
						monsterTable["mo"] = target;
						monsterTable["moPos"] = hitPos;
					}
				}
				ShowHitEffect(target);
				break;
			case "hero":
				var heroModule = target.GetComponent<Hero>();
				//此时只对已经上场的英雄提供治愈力度
				if (heroModule.isActionUnit)
				{
					// Healing is applied right away, once per matching entry in the box's list.
					heroModule.Heal(currentHeal);
				}
				break;
		}
	}

	private void CountTargetDamage()
	{
		GameObject target;
		Vector3 pos;
		foreach (DictionaryEntry item in targetLib)
		{
			// One damage per entry: a weakpoint takes precedence over a body hit, and a body hit
			// over a trap.
			Hashtable templib = item.Value as Hashtable;
			//武器腰部
			if (templib.ContainsKey("wp") && templib["wp"] != null)
			{
				target = templib["wp"] as GameObject;
				//修改由于碰撞框为定义,命中位置经常会出现偏移的问题.
				pos = target.transform.position;
				// Weakpoint hits pass true and use the reduced cast damage currentAP.
				model.OnHitMonster(currentAP, target, pos, true);
				CrateAttackEffect(target);
			}
			//武器其他部位
			else if (templib.ContainsKey("mo") && templib["mo"] != null)
			{
				target = templib["mo"] as GameObject;
				//修改由于碰撞框为定义,命中位置经常会出现偏移的问题.
				pos = target.transform.position;
				model.OnHitMonster(currentAP, target, pos);
				CrateAttackEffect(target);
			}
			else if (templib.ContainsKey("to") && templib["to"] != null)
			{
				target = templib["to"] as GameObject;
				model.OnHitItem(target);
			}
		}
	}
}
