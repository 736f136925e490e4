/*
 * Runs the boxer's skill: a punch combo followed by a dashing kick when landed, or the kick alone
 * when airborne. StartAttack enables a punch trigger box, and the OnPuching coroutine pulses it
 * actNum times across the punch animation before calling StartDash. StartDash scans for the
 * nearest monster on the facing side, and the kick plays its start animation, turns on the flame
 * effect and kick box, and tweens the model along a fixed-length vector from InitDashData.
 * OnKickOver then plays the end animation and AttackEnd raises onActionEnd. Both boxes report to
 * OnHitTarget, which picks punch or kick damage by the box's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hero拳擊手聖色攻擊模組
/// </summary>
public class HeroAM_Boxer : HeroAttackModule
{
	int punchAP;
	int kickAP;
	
	float dashRangeX = 0;			//衝刺移動距離(X)
	float dashRangeY = 0;		//衝刺移動距離(Y)
	
	int actNum;
	float actInterval = 0;		//間隔
	
	/// <summary>
	/// Not used in the code shown here.
	/// </summary>
	Hashtable targetLib = null;
	
	//-----
	float dashTime;
	float dashDistance;
	float defaultDashAngle;
	

	PugilistSkillEffect kickFlame = null;
	TriggerBox punchHitBox = null;
	TriggerBox kickHitBox = null;
	
	#region Module LifeCycle
	
	public override void StartAction()
	{
		base.StartAction();
		
		//model側的發動攻擊判斷
		if(model.isLanding)
		{
			// Landed heroes punch first, and the punch coroutine leads into the dash; airborne
			// heroes skip the punches.
			Invoke("StartAttack", 0.01f);
		}
		else
		{
			Invoke("StartDash", 0.01f);
		}
	
	}
	
	public override void StopAction()
	{
        iTween.Stop(this.gameObject);
		
		
		base.StopAction();
	}
	
	protected override void InitModule()
	{
		attackRange = 1;
		
		movePowerX = 30;
		movePowerY = 5;
		moveTime = 0.4f;
		
		skillLevel = model.skillLevel;
		attackRate = model.skillAttackRate;

        attackPoint = Mathf.CeilToInt(attackRate * model.attackValue);
        actNum = 4;
		
		// The kick takes 60% of the attack, rounded up and at least 1, and the punches get the
		// rest: attackPoint 10 gives kick 6 and punch 4; attackPoint 1 gives kick 1 and punch 0.
		kickAP = Mathf.Max(1, Mathf.CeilToInt(attackPoint * 0.6f));
		punchAP = attackPoint - kickAP;

        Debug.Log("Pugilist KickAP: " + kickAP + ", punchAP: " + punchAP);

        //-- Kick
        defaultDashAngle = 30;
        dashTime = 0.4f;
        dashDistance = 4;

		// The flame is created up front but kept inactive until ShowKickSkill turns it on.
		kickFlame = CreateKickFlame();
		kickFlame.Active = false;
	}
	
	#endregion
	
	#region 建立物件
	
	
	/// <summary>
	/// 建立拳打用物件
	/// </summary>
	/// <returns></returns>
	private TriggerBox CreatePuchBox()
	{
		GameObject obj = ResourceLoader.Instance.Get(HITBOX_PATH);				//建立觸發物件TriggerBox的GamaObject
		// OnHitTarget picks the punch damage by comparing against this exact name.
		obj.name = "PunchBox";
		obj.transform.parent = model.bodyObject.transform;								//隸屬於Monster於同Layer
		obj.transform.localPosition = new Vector3(0, 0.3f, -0.4f);
		obj.transform.localScale = new Vector3(0.6f, 1f, 5f);
		
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}
	
	
	
	/// <summary>
	/// 建立kick用物件
	/// </summary>
	/// <returns></returns>
	private TriggerBox CreateKickBox()
	{
		GameObject obj = ResourceLoader.Instance.Get(HITBOX_PATH);				//建立觸發物件TriggerBox的GamaObject
		// OnHitTarget picks the kick damage by comparing against this exact name.
		obj.name = "KickBox";
		obj.transform.localScale = new Vector3(1.4f, 1.4f, 5);
		// Unlike the punch box, this box is parented to the module's own GameObject and not to the
		// model's body object.
		obj.transform.parent = gameObject.transform;								//隸屬於Monster於同Layer
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}
	
	/// <summary>
	/// 建立punch效果
	/// </summary>
	/// <returns></returns>
	private EffectShell CreatePunchEffect()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect("PunchHit");
		obj.name = "PunchHit";
		obj.transform.parent = model.bodyObject.transform;
		// A random height and depth inside the body's local space keep successive punch sparks
		// from stacking on the same spot.
		obj.transform.localPosition = new Vector3(0, Random.Range(0.2f, 1f), Random.Range(-1f, -0.2f));
		
		EffectShell effect = obj.AddComponent<EffectShell>();
		effect.isAutoDestroy = true;
		effect.Show();
		
		return effect;
	}
	
	/// <summary>
	/// 建立kick效果
	/// </summary>
	/// <returns></returns>
	private PugilistSkillEffect CreateKickFlame()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect("KickFlame");
		obj.name = "EffectKickFlame";
		obj.transform.parent = gameObject.transform;
		obj.transform.localPosition = new Vector3(0, 0, -1);
		PugilistSkillEffect kickEffect = obj.GetComponent<PugilistSkillEffect>();
		
		return kickEffect;
	}
	
	
	#endregion
	
	#region StartAttack		//..
	

	//衝刺
	private void StartDash()
	{
		model.rigidbody.Sleep();
		
		if(bodyDir == -1)
		{
			// The pick mode follows facing, so only monsters on the side the boxer faces are
			// considered.
			TargetScanner.Instance.ScanTargetByTag(this.gameObject, "monster",  OnFindDashTarget
		                                                  , TargetScanner.PickMode.LeftNearest);
		}
		else
		{
			TargetScanner.Instance.ScanTargetByTag(this.gameObject, "monster",  OnFindDashTarget
		                                                  , TargetScanner.PickMode.RightNearest);
		}
	}

	private GameObject dashTarget;
	
	private void OnFindDashTarget(GameObject target)
	{
		dashTarget = target;
		
		float duration = model.PlayAnimation("KickBegin");
		// The kick itself starts only after the KickBegin animation's returned duration has
		// passed.
		Invoke("ShowKickSkill", duration);
	}
	
	/// <summary>
	/// 顯示Skill
	/// </summary>
	private void ShowKickSkill()
	{
		if(kickFlame == null)
		{
			kickFlame = CreateKickFlame();
		}
		
		//1.特效
		kickFlame.Active = true;
		kickFlame.StartEffect(bodyDir);
		
		//2.觸發物件
		if(kickHitBox == null)
		{
			kickHitBox = CreateKickBox();
			kickHitBox.onHitTarget = OnHitTarget;
		}
		
		kickHitBox.Active = true;
		kickHitBox.transform.localPosition = new Vector3(bodyDir * 0.2f, 0.2f, 0);
		
		//--
		InitDashData();
		
		float dx = this.x + dashRangeX;
		float dy = this.y + dashRangeY;
		
		// The tween moves the model and calls OnKickOver on this module's GameObject when dashTime
		// ends.
		iTween.MoveTo(this.model.gameObject, iTween.Hash("x", dx, "y", dy, "time", dashTime, "onComplete", "OnKickOver"
		                                                 , "onCompleteTarget", this.gameObject));
	}
	
	/// <summary>
	/// 初始化衝刺數據數據
	/// </summary>
	private void InitDashData()
	{
		float angle = 0;				//設定攻擊目標角度
		if (dashTarget != null)
		{
			Vector3 dir = dashTarget.transform.position - this.model.transform.position;
			// Atan2 returns radians, matching the radian value used in the fallback branch.
			angle = Mathf.Atan2(dir.y, dir.x);
		}
		else
		{
			//default
			float defDeg = defaultDashAngle;
			if (bodyDir == -1)
			{
				// Mirrors the default angle for left facing: 30 degrees becomes 150.
				defDeg = 180 - defDeg;
			}
			
			angle = defDeg * Mathf.PI/180;
		}
		
		// The dash length stays dashDistance whatever the target's distance: 150 degrees gives
		// about (-3.46, 2).
		dashRangeX = Mathf.Cos(angle) * dashDistance;			//衝刺移動範圍(x方向)
		dashRangeY = Mathf.Sin(angle) * dashDistance;
	}

	
	
	
	private void OnKickOver()
	{
		
		kickFlame.Active = false;
		kickHitBox.Active = false;
		model.rigidbody.Sleep();
		
		
		float duration = model.PlayAnimation("KickEnd");
		Invoke("AttackEnd", duration);
        // After the kick tween, the model's ground-sink state is checked at the landing spot.
        model.stateWatcher.CheckGroundSink();
		
	}

	
	
	private void StartAttack()
	{
		
		if (punchHitBox == null)
		{
			punchHitBox = CreatePuchBox();
		}
		punchHitBox.Active = true;
		punchHitBox.onHitTarget = OnHitTarget;
		
		//攻擊	
		float animationTime = model.PlayAnimation("Punch");
		// Spreads actNum punches evenly over the animation: a 1 s Punch animation gives 0.25 s
		// between punches.
		actInterval = animationTime / actNum;
		StartCoroutine("OnPuching");
		
		PlaySFX("Heroes/08 Boxer ATK");

	}
	
	
	//動畫內容
	private IEnumerator OnPuching()
	{
		for(int i= 0; i < actNum; i++)
		{
			// Reactivated on every pulse because OnHitTarget turns the punch box off after it
			// hits.
			punchHitBox.Active = true;
			CreatePunchEffect();
			
			yield return new WaitForSeconds(actInterval);
		}
		
		StopCoroutine("OnPuching");
		punchHitBox.Active = false;
		
		StartDash();
	}
	
	//檢查著陸點
	private void CheckLandingPoint()
	{
		if (model.stateWatcher.CheckGroundSink())
		{
			Debug.Log(">>>>>>>>>>>>Sink in Ground !!! Fix Position");
		}
		AttackEnd();
	}


	
	private void AttackEnd()
	{
		model.isUsingGravity = true;
		model.rigidbody.drag = 0;
        if (onActionEnd != null)
        {
            onActionEnd();
        }
	}
	
	private void OnHitEffect()
	{
		//animation
		
	}
	#endregion



	//一般攻擊-打到目標物取得目標，記下錄istarget(){打到了})
	private void OnHitTarget(GameObject target, GameObject box)
	{
		Vector3 pos = box.transform.position;
		int ap = 0;
		// Boxes with any other name leave ap at 0.
		if (box.name == "KickBox")
		{
			ap = kickAP;
		}
		if (box.name == "PunchBox")
		{
			ap = punchAP;
		}

		
		switch (target.tag)
		{
		case "weakpoint":
			model.OnHitMonster(ap, target, pos, true);
			break;
		case "monster":
			model.OnHitMonster(ap, target, pos);
			break;
		case "item":
		case "trap":
			model.OnHitItem(target.gameObject);
			break;
		}
		
		// Turning the punch box off after a hit lets each pulse hit at most once; the kick box
		// stays on, so it can hit several targets during one dash.
		if (box.name == "PunchBox")
		{
			punchHitBox.Active = false;
		}
	}
}
