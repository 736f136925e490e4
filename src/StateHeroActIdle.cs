/*
 * Puts the hero in Idle. A turn that was in Start moves to End, while Standby is left unchanged.
 * isLanding is marked 0.2 s later.
 */
using UnityEngine;

public class StateHeroActIdle : StateHeroBase {
	public override void OnStart() {
		base.OnStart();

		PlayAnimation("Idle");
		
		model.isUsingGravity = true;

		// cause model can't find target because rigibody become sleep forever
		model.rigidbody.WakeUp();
		
		switch(model.turnFSM.CurrentState){
		case UnitTurnFSM.States.Standby:
			
			break;
			
		case UnitTurnFSM.States.Start:
			model.turnFSM.CurrentState = UnitTurnFSM.States.End;
			break;
		}

		Invoke("LandOver", .2f);
	}

	private void LandOver(){
		model.isLanding = true;
	}
}
