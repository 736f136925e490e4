/*
 * Runs the archer's skill: up to three timed volleys of arrows fanned out, with each volley's
 * arrow count, angle and power set by its index and the skill level. StartAction either dashes
 * toward a target first (when landed) or shoots at once. StartAttack sets gravity and drag, then
 * the OnShooting coroutine calls ShootArrow once per volley. Every arrow reports to OnHitTarget,
 * which applies damage and counts hits against the total worked out in InitModule. The action ends
 * through OnAttackEnd, either after a fixed wait or once enough hits are counted, depending on
 * whether the hero is the last unit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hero弓箭手射擊攻擊模組
/// </summary>
public class HeroAM_Archer : HeroAttackModule {
	
    private float moveToX = 0;
	
	/// <summary>
	/// Each row is one skill level and each column one volley, giving the number of arrows in that
	/// volley; skillLevel indexes the row, so it must stay within 0..5, and each row needs at least
	/// shootNum entries.
	/// </summary>
	List<List<int>> shootNumLeveling 		= new List<List<int>>{//技能等級發射箭數
			new List<int>{1,1,1},
			new List<int>{1,1,1},
			new List<int>{2,1,2},
			new List<int>{2,3,2},
			new List<int>{4,2,4},
			new List<int>{4,5,4}
	};
	/// <summary>
	/// Base launch angle in degrees for each volley, indexed by volley number; ShootArrow mirrors
	/// it for a left-facing hero.
	/// </summary>
	float[] shootAngleList = {
		82
		,68
		,46
	};			//射擊角度	//加Model初始角度
	
	/// <summary>
	/// Base launch power for each volley, indexed like shootAngleList; ShootArrow adds
	/// arrowPowerIncList to it for each later arrow in the same volley.
	/// </summary>
	float[] shootPowerList = {
		5.4f
		,5.6f
		,5.8f
	};			//射擊火力
	
	float shootPower = 6.4f;			//射擊火力
	
	float[] arrowPowerIncList = {
		0	//依序增加(x, x+inc, x+inc*2, ...)
		,0.1f
		,0.4f
	};
	
	float[] arrowAngleIncList = {
		4	//依序增加
		,8
		,10
	};							//間距增加	//y + arrDis, y + arrDis*2, y + arrDis*3, y + arrDis*2, y + arrDis, ...
	
	float layRange = 24;				//path掃描範圍
	int shootNum = 3;					//發射次數
	int arrowTotalNum = 0;				//箭枝總數
	int arrowHitNum = 0;				//命中的數量
	int arrowAP = 0;					//總攻擊力
	
	float actInterval = 0.2f;			//攻擊間隔
	
	
	float fallingAirdrag = 2.8f;			//Model下墜時的摩擦力
	//======  VFX   ======
	float arrowBiggerScale = 1.4f;		//箭矢放大倍率
	
	//--
	float actionWaitingTime = 2f;
	
	#region Module LifeCycle
	
	/// <summary>
	/// The 0.01 s Invoke defers the move or the attack to a later frame instead of running it
	/// inside this call.
	/// </summary>
	public override void StartAction()
	{
		base.StartAction();
		
		arrowHitNum = 0;
		model.rigidbody.Sleep();
		
		// A landed hero first dashes into range, and StartAttack runs as the dash-end callback; an
		// airborne hero shoots straight away.
		if (model.isLanding)
		{
			Invoke("StartMove", 0.01f);
			model.SetSceneEffect(BattleController.SceneEffect.FullView);
		}
		else
		{
			Invoke("StartAttack", 0.01f);
		}
		
	}
	
	public override void StopAction()
	{
        iTween.Stop(this.gameObject);
		
		base.StopAction();
	}
	
	protected override void InitModule()
	{
		base.InitModule();
		
		skillLevel = model.skillLevel;
		attackRate = model.skillAttackRate;
		
		attackRange = 3f;
		
		movePowerX = 24f;
		movePowerY = 5f;
		moveTime = 0.6f;
		
		arrowTotalNum = 0;
		actInterval = 0.4f;
		
		shootNum = 3;
		shootPower = 6.4f;
		
		// arrowTotalNum is the sum of the level's row, e.g. level 3 is 2+3+2 = 7; OnHitTarget
		// compares the hit count with it to detect that every arrow has hit.
		for (int i = 0, max = shootNumLeveling[skillLevel].Count; i < max; i++ )
		{
			arrowTotalNum += shootNumLeveling[skillLevel][i];
		}

        // Damage per arrow, rounded up: attackValue 10 with skill rate 1.5 gives 10 × 1.5 × 0.7 =
        // 10.5, so 11.
        arrowAP = Mathf.CeilToInt(model.attackValue * model.skillAttackRate * 0.7f);
	}
	
	#endregion
	
	#region CreateObject		//========================================================================		...
	
	//建立箭矢
	private BowArrow CreateArrow()
	{
		GameObject arrObj = BattleResourceManager.Instance.CreateUnitSkillEffect("Arrow");
		BowArrow arrow = arrObj.GetComponent<BowArrow>();
		return arrow;
	}
	
	private EffectShell CreateHitEffect(Vector3 pos)
	{
		GameObject effObj = BattleResourceManager.Instance.CreateUnitSkillEffect("ArrowHit");
		effObj.name = "ArrowHitEffect";
		effObj.transform.parent = model.effectsLayer.transform;
		effObj.transform.position = pos + new Vector3(0, 0, -5);
		EffectShell effect = effObj.AddComponent<EffectShell>();
		effect.isAutoDestroy = true;
		
		return effect;
	}
	
	
	#endregion
	
	#region StartAction			//=====================================================================	...
	
	//移動準備
	private void StartMove()
	{
        HeroForceManager mng = model.forceManager;
        mng.movePowerX = movePowerX;
        mng.movePowerY = movePowerY;
        mng.moveTime = moveTime;

        //根據知目標<Nearest>
        int moveState = mng.StartDashMoveRange(attackRange, new HeroForceManager.OnMoveEndDelegate(StartAttack), true);
		
        // The Roll animation plays only when the manager reports state 1.
        if (moveState == 1)
        {
            model.PlayAnimation("Roll");
        }

	}
	

	private void StartAttack()
	{
			model.rigidbody.Sleep();
			model.rigidbody.WakeUp();
			model.isUsingGravity = true;
			
			// While airborne, extra drag slows the fall during the volleys; OnShooting sets it
			// back to 0 when the volleys end.
			if(!model.isLanding)
			{
				model.gameObject.rigidbody.drag = fallingAirdrag;
			}
			else
			{
				model.gameObject.rigidbody.drag = 0;
			}
			
			StartCoroutine("OnShooting");
	}
		
	//射箭	//1-1-1	//1-1-2	//1-3-2	//2-3-2	//2-3-4	//4-5-4
	private IEnumerator OnShooting()
	{
			// Runs shootNum volleys with actInterval between them, so with the InitModule values
			// that is 3 volleys 0.4 s apart.
			for (int i = 0; i < shootNum; i++)
			{
				ShootArrow(i);
				
				yield return new WaitForSeconds(actInterval);
			}
			
			StopCoroutine("OnShooting");

        model.PlayAnimation("Idle");
		
		model.isUsingGravity = true;					//恢復地心引力
		// CheckIsLastUnit then decides whether the action ends on a timer or waits for all hits.
		model.rigidbody.drag = 0;			//復原空氣阻力
		
		//檢查是否啟動最後一隻出手死亡消除
		CheckIsLastUnit();
	}
	
	private void ShootArrow(int index)
	{
        model.PlayAnimation("SPAttack");
        PlaySFX("Heroes/04 Archer ATK");


        float angle = shootAngleList[index];									//射擊角度
        float power = shootPowerList[index];								//射擊火力

		int arrNum = shootNumLeveling[skillLevel][index];					//每組射擊箭枝數
		// Spacing between arrows in one volley, shrinking for later volleys and for larger
		// volleys: volley 0 with 2 arrows gives 4 × 3 / 2 + 1 = 7 degrees, and volley 1 with 3
		// arrows gives 4 × 2 / 3 + 2 ≈ 4.67.
		float arrDis = 4f * (shootNum - index) / arrNum + (index + 1);		//箭枝間隔(總和/每組數目)
		
		int dir = 1;
		float ani = 0;
        // Facing left negates the angle and adds 180, which mirrors it across the vertical axis.
        if (model.direction == Role.Direction.Left)
		{
			dir = -1;
			ani = 180;
		}
		
		float powerInc = arrowPowerIncList[index];
		for (int i = 0; i < arrNum; i++)
		{
			// Each further arrow is lowered by arrDis: facing right with angle 82 and arrDis 7
			// gives 82 and 75; facing left gives 98 and 105.
			float angInc = dir * (angle - i * arrDis) + ani;
			// Power rises per arrow: volley 2 has base 5.8 and increment 0.4, giving 5.8, 6.2, 6.6
			// and so on.
			float injury = power + i*(powerInc);									//依序增加(x, x+inc, x+inc*2, ...)
			
			BowArrow arrow = CreateArrow();										//建立箭矢
            arrow.name = "arrow_" + index + "_" + i;
            arrow.transform.parent = model.effectsLayer.transform;
            arrow.transform.position = this.model.transform.position + new Vector3(dir * 0.5f, 0.8f, 0);
			
			arrow.Launch(injury, angInc);
			// The hit callback is assigned after Launch, so it must be set before the arrow can
			// report a hit.
			arrow.onHitTarget = OnHitTarget;
			
			if( model.isGaint )
			{
				arrow.SetScale( arrowBiggerScale );
			}
			
		}
		
	}
	
	#endregion
	
	#region Play Effect			//===============================================================		...
	
	
	
	private void ShowHitEffect(Vector3 pos)
	{
		EffectShell effect = CreateHitEffect(pos);
		
		effect.Show();
	}
	
	#endregion
	
	#region OnAttack End Callback	//============================================================			...
	
	private void OnAttackEnd()
	{
		Debug.Log("----------" + model.name +  " Attack End--------------");
		model.gameObject.rigidbody.drag = 0;			//復原空氣阻力
		
		//ActionEnd
		if (onActionEnd != null)
		{
			onActionEnd();
		}
		else
		{
			Debug.Log("Hero [" + model.name + "] Can't find 'onActionEnd' Callback!!! ");
		}
		
	}
	
	private void CheckIsLastUnit()
	{
		// Non-last units end after actionWaitingTime no matter how many arrows hit; the last unit
		// ends only when OnAllHit fires.
		if(!model.isLastUnit)
		{
			Debug.Log("======= [" + model.name + "] Not Last Unit => Wait Time Over");
			Invoke("WaitingTimeover", actionWaitingTime);
		}
		else
		{
			Debug.Log("======= [" + model.name + "] Last Unit => Wait All Hit Over");
		}
	}
	
	
	private void WaitingTimeover()
	{
		OnAttackEnd();
	}
	#endregion
	
	#region Hit Target			//..
	
	private void OnAllHit()
	{
		
		if (Active)
		{
			// CancelInvoke with no arguments cancels every pending Invoke on this component, not
			// only WaitingTimeover.
			if (IsInvoking("WaitingTimeover"))
			{
				CancelInvoke();
			}
			// Runs only while the module is Active, so hits arriving after the action has stopped
			// do not end it again.
			Invoke("OnAttackEnd", 0.5f);
		}
		
	}
	
	private void OnHitTarget(GameObject target, Vector3 hitPos)
	{
		switch (target.tag)
		{
		case "monster":
			int damage = model.OnHitMonster(arrowAP, target, hitPos);
			ShowHitEffect(hitPos);
			break;
		case "weakpoint":
            damage = model.OnHitMonster(arrowAP, target, hitPos, true);
			ShowHitEffect(hitPos);
			break;
		case "trap":
		case "item":
			model.OnHitItem(target);
			break;
		}
		
		// Item hits do not count toward the total, while monster, weakpoint and trap hits, and any
		// other tag, do.
		if (!target.tag.Equals("item") )
		{
			arrowHitNum++;
		}
		
		//累加命中數並檢查是否全中標的
		if (arrowHitNum >= arrowTotalNum)
		{
			OnAllHit();
		}
		
	}
	
	#endregion
}
