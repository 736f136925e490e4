/*
 * Controls the hero from launch to landing or impact. OnStart lifts the body and, 0.05 s later,
 * StartLaunchBody applies the impulse in power. Once the launch animation is half done,
 * SetOnFlying starts the OnFlying tilt loop and listens for a finger press. Collisions and
 * weakpoint triggers decide the exit. Ground leads to Idle after the ground effect, a monster,
 * trap or weakpoint hit leads to Attack after hitProtectTime, and a press leads to SPAttack.
 * isFlying gates the loop and most collision cases, and model.isLanding stops any further
 * collision handling.
 */
using UnityEngine;
using System.Collections;

public class StateHeroActFly : StateHeroBase {
	public Vector3 power;
	public bool isFlying;

	private float landingDistanceMin = 0.001f;
	private float laningTimeout = 0.72f;
	private float hitDrag = 10f;
	private float flyingAngleMin = 5f;
	private float slidingSpeedXLimit = 0.1f;
	private Vector3 lastFlyingPos;
	private GameObject hitTarget;

	private int curAreaId;

	
	public override void OnStart(){
		model.isUsingGravity = false;
		model.isLanding = false;
		isFlying = false;
		hitTarget = null;

		curAreaId = Global.CurrentStageInfo.Stage.AreaId;

		// The launch waits 0.05 s after lifting the body, so the impulse is applied from the
		// raised position.
		model.y += 0.3f;    // modify for bound

		Invoke("StartLaunchBody", 0.05f);
	}
	
	private void StartLaunchBody(){
		model.rigidbody.drag = 0;
		model.isUsingGravity = true;
		model.stateUI.Show();
		float actTime = model.PlayAnimation("FlyBegin", 2) * 0.5f;

		rigidbody.AddForce(power, ForceMode.Impulse);

		lastFlyingPos = transform.position;

		Invoke("SetOnFlying", actTime);
	}

	/// <summary>
	/// CancelInvoke drops any pending OnHitTarget or OnLandingEnd so the state cannot transition
	/// twice.
	/// </summary>
	public override void OnNext() {
		base.CancelInvoke();
		StopFlying();
		model.isFlyingPause = false;

		model.rigidbody.drag = 0;
		RemoveEvent();

		model.turnFSM.CurrentState = UnitTurnFSM.States.Start;
		changeState((int)HeroActFSM.States.Idle);
	}

	private void AddEvent(){
		FingerGestures.OnFingerDown += OnPress;
	}

	private void RemoveEvent(){
		FingerGestures.OnFingerDown -= OnPress;
	}

	/// <summary>
	/// In the editor, any first collision lands the hero and moves to Idle after 1 s.
	/// </summary>
	private void OnCollisionEnter(Collision collision) {
		if(!model.isLanding){
			if(Config.isEditor){
				model.isLanding = true;
				model.PlayAnimation("FlyEnd");
				Invoke("OnNext", 1f);
				return;
			}

			GameObject target = collision.gameObject;
			switch(target.tag) {
				case "ground":
					// This only counts as landing when the contact is at or below y, so side
					// contacts with ground do not end the flight.
					if(!model.isLanding && collision.contacts[0].point.y <= y){
						model.isFlyingPause = true;
						model.isLanding = true;
						isFlying = false;
						StopFlying();

						model.stateWatcher.CheckGroundSink(true);
						Debug.Log("===> ["+model.name+"]  Hit Ground >>> Collison: "+collision.gameObject.name+"\nPoint: "+collision.contacts[0].point);
						Debug.Log("HeroPos: "+model.transform.localPosition);
						float actTime = model.PlayAnimation("FlyEnd");
						OnHitGround();
					}

					break;

				case "monster":
					if(isFlying){
						isFlying = false;
						model.isFlyingPause = true;
						// An earlier weakpoint hit is kept as the target, so a body collision
						// afterwards does not replace it.
						if(hitTarget != null && hitTarget.tag.Equals("weakpoint")){

						}else{
							hitTarget = target;
						}

						Debug.Log("-------------------> Hero Flying Hit Monster(Collision): "+collision.gameObject.name);
						
						model.rigidbody.drag = hitDrag;
						// Only one OnHitTarget is scheduled, however many contacts arrive.
						if(!IsInvoking("OnHitTarget")){
							Invoke("OnHitTarget",model.hitProtectTime);
						}
					}
					break;
				
				case "trap":
					isFlying = false;
					model.isFlyingPause = true;
					hitTarget = target;

					if(!IsInvoking("OnHitTarget")){
						Invoke("OnHitTarget",model.hitProtectTime);
					}

					break;

				// Hitting a bound stops the flight but schedules no transition.
				case "bound":
					isFlying = false;
					model.isFlyingPause = true;
					model.isLanding = true;
					break;
			}
		}
	}

	private void OnTriggerEnter(Collider target){
		
		if(isFlying){
			
			switch(target.tag){
				case "weakpoint":
					isFlying = false;
					hitTarget = target.gameObject;
					
					model.rigidbody.drag = hitDrag;
					Invoke("OnHitTarget",model.hitProtectTime);

					Debug.Log("-------------------> Hero Flying Hit Weakpoint(Trigger): "+target.gameObject.name);
					break;
			}
		}
	}
	
	/// <summary>
	/// Cancelling OnHitTarget keeps the special attack from being overridden by a pending Attack
	/// transition.
	/// </summary>
	private void OnPress(int fingerIndex, Vector2 fingerPos) {
		
		// 特攻角色無法設定技能

		if(!model.spAttackEnabled)return;

		CancelInvoke("OnHitTarget");
		RemoveEvent();
		
		StopFlying();
		StopAllCoroutines();
		
		if(model.onFirstSPAttack != null){
			model.onFirstSPAttack(model);
		}
		
		model.isFlyingPause = false;
		changeState((int)HeroActFSM.States.SPAttack);
	}
	
	
	private void SetOnFlying(){
		isFlying = true;
		// Removing before adding keeps OnPress subscribed once, even if SetOnFlying runs again.
		RemoveEvent();
		AddEvent();

		switch(model.heroId){
		case 1003:
		case 1008:
		case 2003:
		case 2008:
			float act = model.PlayAnimation("Rote");
			break;
		}

		StartCoroutine("OnFlying");
	}

	/// <summary>
	/// The body is pitched each frame to the velocity direction, clamped to at least 5 degrees. For
	/// example, a downward velocity giving -30 degrees is drawn at 5.
	/// </summary>
	private IEnumerator OnFlying(){
		while(isFlying){
			// rote model
			float angle = Mathf.Atan2(rigidbody.velocity.y, rigidbody.velocity.x) * Mathf.Rad2Deg;
			float oy = model.bodyObject.transform.localRotation.eulerAngles.y;
			
			if(angle < flyingAngleMin){
				angle = flyingAngleMin;
			}
			
			model.bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(angle, oy, 0));
			
			// trigger event for all module what need notice
			if(model.onFlying != null){
				model.onFlying();
			}
			
			yield return null;
		}

		StopFlying();
	}

	public void StopFlying(){
		// Unity treats a destroyed component as null, and this check skips the rotation reset in
		// that case.
		if(this != null){
			StopCoroutine("OnFlying");
			model.bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 270.0f, 0));
		}
	}

	private void OnHitTarget(){
		StopFlying();
		RemoveEvent();
		
		model.hitTarget = hitTarget;
		
		// reset drag
		model.rigidbody.drag = 0;
		model.isFlyingPause = false;
		
		if(model.onStopFlying != null){
			model.onStopFlying();
		}
		
		changeState((int)HeroActFSM.States.Attack);
	}
	
	/// <summary>
	/// Landing finishes 0.1 s after the area ground effect's returned duration.
	/// </summary>
	private void OnHitGround(){
		float time = model.stateWatcher.StartAreaGroundEffect();
		Invoke("OnLandingEnd", time + 0.1f);
	}

	private void OnLandingEnd(){
		if(model.onStopFlying != null){
			model.onStopFlying();
		}

		RemoveEvent();
		OnNext();
	}

	public override void OnDestroy(){
		base.OnDestroy();

		CancelInvoke();
		StopAllCoroutines();
		RemoveEvent();
	}
}
