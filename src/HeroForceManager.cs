/*
 * Drives the hero's short moves as impulses on its rigidbody: a melee dash, a range dash that
 * closes or opens distance to the scan target, and a knockback away from a hit. Each move starts
 * with an impulse and schedules OnMoveOver after moveTime. OnMoveOver then schedules CallHandler,
 * which takes the stored onMoveEnd, clears it and calls it once.
 */
using UnityEngine;

/// <summary>
/// 主角的运动控制脚本
/// </summary>
public class HeroForceManager : UBehaviour {

	public delegate void OnMoveEndDelegate();

	public OnMoveEndDelegate onMoveEnd;

	public Hero model;

	public float movePowerX;
	public float movePowerY;
	public float moveTime;
	
	bool isOnMoving;

	/// <summary>
	/// Left gives -1, Right gives 1, and any other direction gives 0, which removes the horizontal
	/// push.
	/// </summary>
	public int bodyDir{
		get{
			switch(model.direction){
			case Role.Direction.Left:
				return -1;
			case Role.Direction.Right:
				return 1;
			default:
				return 0;
			}
		}
	}
	
	public void StartDashMoveMelee(OnMoveEndDelegate callback){
		
		onMoveEnd = callback;

		Vector3 moveInc = new Vector3(bodyDir*movePowerX,movePowerY,0)*1f;
		model.gameObject.rigidbody.AddForce(moveInc,ForceMode.Impulse);

		// OnMoveOver runs moveTime seconds later, and the callback runs 0.1 s after that.
		Invoke("OnMoveOver",moveTime);
	}

	/// <summary>
	/// 冲刺，目的是为了跟随怪物，保证攻击距离
	/// 
	/// 如果是与目标怪物的距离超出攻击范围，那么将会继续靠近，直到可以攻击
	/// 如果是与目标怪物的距离进入攻击范围，那么攻击状态不变（此时不需要继续靠近）
	/// </summary>
	/// <param name="attackRange">Attack range.</param>
	/// <param name="callback">Callback.</param>
	public int StartDashMoveRange(float attackRange,OnMoveEndDelegate callback,bool useCloseFix){
		
		onMoveEnd = callback;
		
		if(model.scanTarget == null){
			OnMoveOver();
			return 0;
		}
		
		// Only the horizontal gap counts. Example with attackRange 2: distX 3 pushes forward and
		// returns 1; distX 0.8 with useCloseFix pushes back and returns -1; distX 1.5 does not
		// move the hero and returns 0.
		float distX = Mathf.Abs(model.scanTarget.transform.position.x-model.gameObject.transform.position.x);



		// 追踪运动
		if(distX > attackRange){
			
			Vector3 moveInc = new Vector3(bodyDir*movePowerX,movePowerY,0)*1f; 

			model.gameObject.rigidbody.AddForce(moveInc,ForceMode.Impulse);
			
			Invoke("OnMoveOver",moveTime);
			
			return 1;

		// 距离微调，保证攻击不会落空
		}else if(useCloseFix && distX < attackRange*0.5f){

			Vector3 moveInc = new Vector3(-bodyDir*movePowerX,movePowerY,0)*1f; 
			
			model.gameObject.rigidbody.AddForce(moveInc,ForceMode.Impulse);
			
			Invoke("OnMoveOver",moveTime);
			
			return -1;

		// 距离符合攻击距离，保持不动
		}else{
			
			OnMoveOver();
			
			return 0;
		}
	}

	public void StartDashMoveRange(float attackRange,OnMoveEndDelegate callback){
		StartDashMoveRange(attackRange,callback,false);
	}
	
	/// <summary>
	/// 开始后退
	/// </summary>
	public void StartKnockback(Vector3 hitPos,OnMoveEndDelegate callback){

		// While a knockback is playing, any new one is ignored until OnMoveOver clears isOnMoving.
		if(isOnMoving == false){
			isOnMoving = true;
			
			onMoveEnd = callback;

			// The hero is turned toward the hit, so -bodyDir pushes it away from the hit.
			if(hitPos.x < model.x){
				model.SetBodyDirection(Role.Direction.Left);
			}else{
				model.SetBodyDirection(Role.Direction.Right);
			}

			Vector3 moveInc = new Vector3(-bodyDir*movePowerX,movePowerY,0)*1f;
			model.gameObject.rigidbody.AddForce(moveInc,ForceMode.Impulse);
			
			Invoke("OnMoveOver",moveTime);
		}
	}

	private void OnDisable(){

		StopAllCoroutines();
		// Pending OnMoveOver and CallHandler invokes are cancelled, so a move cut short by
		// disabling never reaches its callback.
		CancelInvoke();
	}

	private void DestroyScript(){

		Destroy(this);
	}
	
	private void OnMoveOver(){
		
		isOnMoving = false;

		//间歇制造阻尼
		model.rigidbody.Sleep();
		model.rigidbody.WakeUp();

		// The callback is delayed 0.1 seconds and cleared as it fires so it fires once per move.
		Invoke("CallHandler",0.1f);
	}

	private void CallHandler(){

		OnMoveEndDelegate handler = onMoveEnd;
		onMoveEnd = null;

		if(handler != null){
			handler();
		}
	}
}
