/*
 * On entering group Idle, it disables gravity for both hero and queen. It then loads the hero's
 * Idle state and the queen's Standby state.
 */
using UnityEngine;

public class StateHeroGroupActIdle : StateHeroGroupBase{
	public override void OnStart(){
		base.OnStart();

		model.hero.isUsingGravity = false;
		model.hero.actFSM.OnLoadState((int)HeroActFSM.States.Idle);
		
		model.queen.isUseGravity = false;
		model.queen.actFSM.OnLoadState((int)QueenActFSM.States.Standby);
	}
}
