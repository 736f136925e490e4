/*
 * Runs the ninja's special attack: a dart flies out a skill-dependent distance, may hover, then
 * returns to the ninja, damaging monsters along the way. A grounded ninja first dashes until
 * within 5 units, then scans for the nearest monster. If that monster stands more than 0.6 above,
 * the ninja hides, rises to the monster's height and reappears before throwing; otherwise it
 * throws at once. An airborne ninja throws immediately. The Dart reports hits through OnHitTarget
 * and its end through OnDartOver, and both paths reach OnLaunchOver, which restores the weapon and
 * calls AttackEnd a second later.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 忍者 - 攻击处理类
/// </summary>
public class HeroAM_Ninja : HeroAttackModule
{
	//================================================================================
	// Member
	//================================================================================

	//动作时间总共
	private float actTotalTime = 0;
	
	//骑在下落时候的空气阻力
	private float fallingAirdrag = 0;

	//根据技能所增加的命中范围参数
	private List<Vector2> hitRangeList = new List<Vector2> {
		Vector2.one, 
		Vector2.one * 0.4f * 10, 
		Vector2.one * 0.4f * 11, 
		Vector2.one * 0.4f * 12, 
		Vector2.one * 0.4f * 13, 
		Vector2.one * 0.4f * 15}; 

	//飞镖的发射力
	private float shootPower = 0;
	//穿透镖停留时间
	private List<float> dartStayTime = new List<float>{ 0, 1f, 1.2f, 1.4f, 1.6f, 1.8f};
	//飞镖的伤害
	private int bulletAp = 0;

	//记录最近的敌人对象.
	private GameObject nearestMonsterObject;
	//判断动作是飞空还是移动
	private bool actionIsSky = false;
	//忍者的镖
	private Dart dart;
	//忍者跳起时的坐标位置
	private Vector3 beforeJumpPosition;

	//用来记录一次动作中使用穿透镖,去打目标的时候被打到的目标.
	private List<GameObject> toHurtList;
	
	//用来记录一次动作中使用穿透镖,倒着飞回主角的时候被打到的目标
	private List<GameObject> backHurtList;

	//================================================================================
	// Common Method
	//================================================================================
	public override void StartAction()
	{
		base.StartAction();
		if (model.isLanding)
		{
			// StartMove runs one frame later, invoked by name.
			Invoke("StartMove", Time.deltaTime);
		}
		else
		{
			//修改物理睡眠方式,为了让忍者提前结束动作之后a键对话可以正常使用
			model.rigidbody.Sleep();
			StartAttack();
		}
	}

	public override void StopAction()
	{
		base.StopAction();
	}

	protected override void InitModule()
	{
		//移动动作的时间间隔
		moveTime = 0.04f;
		actTotalTime = 1f;
		//检测距离等于5的时候可以判定发动此技能
		attackRange = 5f;
		shootPower = 0.15f;
		fallingAirdrag = 0;

		movePowerX = 24;
		movePowerY = 4;
		// moveTime ends at 0.6, which StartMove hands to the force manager.
		moveTime = 0.6f;

		skillLevel = model.skillLevel;
		attackRate = model.skillAttackRate;
		// Example: a rate of 1.2 and an attack value of 15 give 18, which bulletAp carries as the
		// base for OnHitTarget's 80% and 20% scaling.
		attackPoint = Mathf.Max(1, Mathf.CeilToInt(attackRate * model.attackValue));
		bulletAp = attackPoint;
	}

	//================================================================================
	// Special Method
	//================================================================================

	//创建忍者跳的特效
	private void CreateNijiaJumpEffect()
	{
		//取得跳跃效果
		var jumpEffect = BattleResourceManager.Instance.CreateUnitSkillEffect("NinjaJump");
		jumpEffect.name = "JumpEffect";
		var jEffect = jumpEffect.AddComponent<EffectShell>();
		jEffect.transform.parent = gameObject.transform;
		jEffect.transform.position = model.transform.position + new Vector3(0, 0.3f, 0);
		jEffect.isAutoDestroy = true;
		// The effect is parented to this object and removes itself after 1 s.
		jEffect.stayTime = 1f;
	}
	
	//创建忍者隐身的特效
	private void CreateNijiaAppearEffect()
	{
		//取得隐身效果
		var appearEffect = BattleResourceManager.Instance.CreateUnitSkillEffect("NinjaAppear");
		appearEffect.name = "AppearEffect";
		var aEffect = appearEffect.AddComponent<EffectShell>();
		aEffect.transform.parent = gameObject.transform;
		aEffect.transform.position = model.transform.position;
		aEffect.isAutoDestroy = true;
		aEffect.stayTime = 1f;
	}
	
	//产生暗器
	private Dart CreateDart(UnityEngine.Object source)
	{
		var dartObj = BattleResourceManager.Instance.CreateUnitSkillEffect("Dart");
		//生成飞镖对象
		dartObj.name = "Dart";
		var dart = dartObj.GetComponent<Dart>();
		// Flight distance comes from the x entry, e.g. 0.4 × 10 = 4 at level 1 and 6 at level 5;
		// dartStayTime is 0 at level 0.
		dart.flyingDistance = hitRangeList[model.skillLevel].x;
		//放到特效层内部.
		dart.transform.parent = model.effectsLayer.transform;
		//记录飞镖来源的武器.
		dart.weaponSource = source;
		dart.dartStayTime = dartStayTime[model.skillLevel];
		//设置飞镖模型尺寸大小
		dart.isGaint = model.isGaint;
		return dart;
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


	//移动的方法
	private void StartMove()
	{
		//播放跑的动作
		model.PlayAnimation( "Roll");
		//移动力
		model.forceManager.movePowerX = movePowerX;
		model.forceManager.movePowerY = movePowerY;
		model.forceManager.moveTime = moveTime;
		//开始移动,并且指定方法结束移动后接受一个回调,
		model.forceManager.StartDashMoveRange(attackRange, this.StartAttack);
	}
	//开始攻击哦
	private void StartAttack()
	{
		// New lists per action, so the once-per-direction hit record starts empty each throw.
		toHurtList = new List<GameObject>();
		backHurtList = new List<GameObject>();
		if (model.isLanding)
		{
			// A grounded ninja scans 0.1 s later; an airborne one goes straight to the throw.
			Invoke("OnScanBegin", 0.1f);
		}
		else
		{
			MoveToPosition();
		}
	}
	//忍者隐身
	private void NinjaDisappear()
	{
		// Timeline from here: the jump effect plays now, the ninja moves at +0.1 s, the appear
		// effect plays at +0.9 s, the body shows at +1.1 s, the throw animation starts at +1.3 s
		// and the dart launches at +2.1 s.
		model.bodyObject.SetActive(false);
		//创建忍者的跳跃的特效
		CreateNijiaJumpEffect();
		Invoke("NinjaAppearEffect", 0.1f);
	}

	//忍者出现特效
	private void NinjaAppearEffect()
	{
		//如果扫描到了敌人
		if(nearestMonsterObject != null)
		{
			beforeJumpPosition = model.transform.position;
			//飞到怪脚部
			var pos = nearestMonsterObject.transform.position.y - 0.3f;
			// Only y changes, so the ninja rises straight up to 0.3 below the monster's position,
			// keeping x and z.
			model.gameObject.transform.position = new Vector3(
				model.transform.position.x, 
				pos, 
				model.transform.position.z);
			
			//如果有大怪挡着的话要回到原位置.
			if (model.stateWatcher.CheckGroundSink())
			{
				// If the new spot sinks into the ground, the ninja goes back to where it jumped
				// from.
				model.gameObject.transform.position = beforeJumpPosition;
			}
		}

		//修改物理睡眠方式,为了让忍者提前结束动作之后a键对话可以正常使用
		model.rigidbody.Sleep();
		//创建忍者出现的特效
		Invoke("CreateNijiaAppearEffect" , 0.8f);
		//忍者的身体出现
		Invoke("NinjaAppear" , 1);
	}
	//设置忍者的身体出现
	private void NinjaAppear()
	{
		//修改物理睡眠方式,为了让忍者提前结束动作之后a键对话可以正常使用
		model.rigidbody.Sleep();
		model.bodyObject.SetActive(true);
		Invoke("OnReadyToLaunch", 0.2f);
	}
	//移动动作
	private void MoveToPosition()
	{
		// Goes straight into the throw sequence.
		OnReadyToLaunch();
	}
	//忍者发射
	private void OnReadyToLaunch()
	{
		//播放发射镖的动作
		var time = model.PlayAnimation("SPAttack");
		//开始把镖扔出去,
		Invoke("OnLaunchDart", 0.8f);
	}
	//开始把镖扔出去
	private void OnLaunchDart()
	{
		//隐藏手中的武器
		model.weaponTransformList[0].gameObject.SetActive(false);
		//生成飞镖
		dart = CreateDart(model.weaponTransformList[0].gameObject);
		// The start offset is +0.2 on x whatever the facing.
		dart.transform.position = model.transform.position + new Vector3(0.2f, 0.3f, 0);
		//指定命中时的回调,镖投射结束后的回调
		dart.onHitTarget = this.OnHitTarget;
		dart.onDartOver = this.OnDartOver;
		dart.StartMove(shootPower, bodyDir);
	}
	//忍者投镖结束
	private void OnLaunchOver()
	{
		//重新显示手中的武器
		model.weaponTransformList[0].gameObject.SetActive(true);
		//修改物理睡眠方式,为了让忍者提前结束动作之后a键对话可以正常使用
		model.rigidbody.WakeUp();
		// AttackEnd follows 1 s after the weapon reappears.
		Invoke("AttackEnd", 1);
	}
	//攻击结束
	private void AttackEnd()
	{
		model.rigidbody.drag = 0;
		if (onActionEnd != null)
		{
			onActionEnd();
		}
	}
	/// <summary>
	/// 开始探测
	/// </summary>
	private void OnScanBegin()
	{
		// The result arrives in OnScanEnd, with the nearest monster or null.
		TargetScanner.Instance.ScanTargetByTag(model.gameObject, "monster", this.OnScanEnd, TargetScanner.PickMode.Nearest);
	}
	/// <summary>
	/// 探测结束
	/// </summary>
	/// <param name="target">扫描到的目标</param>
	private void OnScanEnd(GameObject target)
	{
		//当扫描到了目标
		if(target != null)
		{
			//先存储位置
			nearestMonsterObject = target;
			// Example: with a monster at y 2.0 and the ninja at 1.0, the gap of 1.0 exceeds 0.6,
			// so the sky path runs. A monster at 1.5 gives 0.5, so the ninja throws from where it
			// stands.
			var targetY = nearestMonsterObject.transform.position.y;
			var posY = model.transform.position.y;
			//如果目标在忍者上方
			if(targetY > posY
				&& Mathf.Abs(targetY - posY) > 0.6f)
			{
				actionIsSky = true;
				NinjaDisappear();
				return;
			}
		}

		// Reached when nothing was found or the target is not high enough.
		MoveToPosition();
		actionIsSky = false;
	}

	//检查为穿透而存的List
	private  bool InList(GameObject obj , bool to)
	{
		// A linear scan of the list for the current direction: outbound when to is true, returning
		// otherwise.
		bool ret = false;
		//去
		if (to)
		{
			foreach (var item in toHurtList)
			{
				if (item == obj)
				{
					ret = true;
					break;
				}
			}
		}
		//回
		else
		{
			foreach (var item in backHurtList)
			{
				if (item == obj)
				{
					ret = true;
					break;
				}
			}
		}
		return ret;
	}
	//为穿透存入List
	private void AddToList(GameObject obj , bool to)
	{
		//去
		if (to)
		{
			toHurtList.Add(obj);
		}
		//回
		else
		{
			backHurtList.Add(obj);
		}
	}

	//命中目标时的处理
	private void OnHitTarget(GameObject target,Vector3 pos)
	{
		// Example: with bulletAp 10, a hovering dart deals ceil(2) = 2 per report, and a moving
		// one ceil(8) = 8.
		int ap = bulletAp;
		if (dart.isStay)
		{
			ap = Mathf.CeilToInt(ap * 0.2f);
		}
		else
		{
			ap = Mathf.CeilToInt(ap * 0.8f);
		}

		switch(target.tag)
		{

		case "bound":
			Debug.Log("Bullet Hit Ground: " + pos);
			break;
		case "ground":
			Debug.Log("Bullet Hit Ground: " + pos);
			break;
		// While moving, a monster is hit at most once outbound and once on return, recorded by its
		// model object. While hovering, every report hits and nothing is recorded.
		case "monster":
			//dart.isBack为true是回去的过程,dart.isStay为true是穿透部分.
			if(!InList(model.GetMonsterModelObject(target),dart.isBack)
			   || dart.isStay)
			{
				model.OnHitMonster(ap, target, pos);
				CrateAttackEffect(target);
				if (!dart.isStay)
				{
					AddToList(model.GetMonsterModelObject(target),dart.isBack);
				}
			}
			break;
		// Weakpoints share the monster's record, so a weakpoint hit blocks a body hit in the same
		// direction, and the reverse.
		case "weakpoint":
			//dart.isBack为true是回去的过程,dart.isStay为true是穿透部分.
			if(!InList(model.GetMonsterModelObject(target),dart.isBack)
				|| dart.isStay)
			{
				model.OnHitMonster(ap, target, pos, true);
				CrateAttackEffect(target);
				if (!dart.isStay)
				{
					AddToList(model.GetMonsterModelObject(target),dart.isBack);
				}
			}
			break;
		case "item":
			model.OnHitItem(target);
			break;
		case "trap":
			model.OnHitItem(target);
			break;
		case "hero":
			// The dart touching its own thrower means it has returned, so the throw ends and the
			// dart stops.
			if (model.gameObject == target)
			{
				OnLaunchOver();
				dart.StopMove();
			}
			break;
		}

	}
	
	private void OnDartOver()
	{
		// Whichever way the dart ends, the same end sequence runs.
		OnLaunchOver();
	}
}
