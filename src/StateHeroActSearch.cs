/*
 * Looks for a target before the special attack. TargetScanner reports the nearest object tagged
 * monster to OnFindTarget, which stores it as scanTarget. If the target is on the other side, the
 * body turns over 0.3 s, and OnRoteEnd then moves to SPAttack. Heroes 1006 and 2006 skip the scan,
 * and a missing target still moves on to SPAttack.
 */
using UnityEngine;

/// <summary>
/// Picks the nearest monster, turns the body to face it if needed, then moves to SPAttack.
/// </summary>
public class StateHeroActSearch : StateHeroBase {
	public override void OnStart() {
		base.OnStart();

		model.isUsingGravity = true;
		PlayAnimation("Idle");
		
		if(IsUsingCustomScanner()){
			OnNext();
		}else{
			TargetScanner.Instance.ScanTargetByTag(
				gameObject, "monster",
				OnFindTarget,
				TargetScanner.PickMode.Nearest);
		}
	}

	public override void OnNext() {
		base.OnNext();
		changeState((int)HeroActFSM.States.SPAttack);
	}

	#region Rote Model
	private void OnFindTarget(GameObject target){
		if(target == null){
			Debug.Log(">>> "+gameObject.name+" Can't Find Target !!!!");
			OnNext();
		}else{
			float time = .3f; // for cd
			
			model.scanTarget = target;
			
			// rote model
			if(model.direction == Role.Direction.Left){
				// The target is to the right, so the body turns to y 270 and the direction becomes
				// Right. The completion message goes to model.gameObject, which carries this state
				// component, so OnRoteEnd receives it.
				if(target.transform.position.x > gameObject.transform.position.x){
					iTween.RotateTo(
						model.bodyObject,
						iTween.Hash(
						"y",270f,
						"time",time,
						"onComplete","OnRoteEnd"
						,"onCompleteTarget",model.gameObject
						)
						);
					model.direction = Role.Direction.Right;
					return;
				}
			}else if(model.direction == Role.Direction.Right){
				// This is the mirrored case: a target to the left turns the body to y 90.
				if(target.transform.position.x < gameObject.transform.position.x){
					model.direction = Role.Direction.Left;
					iTween.RotateTo(
						model.bodyObject,
						iTween.Hash(
						"y",90f,
						"time",time,
						"onComplete","OnRoteEnd"
						,"onCompleteTarget",model.gameObject)
						);
					return;
				}
			}

			OnNext();
		}
	}
	
	private void OnRoteEnd(){
		iTween.Stop(gameObject,true);
		iTween.Stop(model.bodyObject);
		// The transition is deferred by one frame's delta time after the tweens are stopped.
		Invoke("OnNext", Time.deltaTime);
	}
	#endregion
	
	private bool IsUsingCustomScanner(){
		switch(model.heroId){
		case 1006:
		case 2006:
			return true;
		}

		return false;
	}
}
