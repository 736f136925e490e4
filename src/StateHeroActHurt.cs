/*
 * Plays the hurt animation and knocks the hero away from the damage source. KnockBackEnd then
 * returns the hero to Idle with its turn set to Standby after 0.5 s.
 */
using UnityEngine;

public class StateHeroActHurt : StateHeroBase {
	private float knockTime = .6f;
	
	public override void OnStart(){
		base.OnStart();
		
		PlayAnimation("Hurt");
		StartKnockBack();
		
		// sfx
		model.PlaySFX("Heroes/10 Hit");
	}
	
	private void StartKnockBack(){
		model.forceManager.movePowerX = 16;
		model.forceManager.movePowerY = 2;
		model.forceManager.moveTime = knockTime;
		model.rigidbody.drag = 10;
		
		// Without damage data there is no source to push from, so the knockback ends at once.
		if(model.damageVo!=null){
			model.forceManager.StartKnockback(model.damageVo.hitSourcePos,KnockBackEnd);
		}else{
			Debug.Log("Can't Find Damage VO");
			KnockBackEnd();
		}
		
	}
	
	private void KnockBackEnd(){
		if(this != null){
			model.rigidbody.drag = 0;
			Invoke("OnNext", 0.5f);
		}
	}
	
	public override void OnNext() {
		model.turnFSM.CurrentState = UnitTurnFSM.States.Standby;
		changeState((int)HeroActFSM.States.Idle);
	}
}
