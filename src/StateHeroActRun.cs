/*
 * Plays the run animation on entry.
 */
using UnityEngine;

public class StateHeroActRun : StateHeroBase {
	public override void OnStart(){
		base.OnStart();
		PlayAnimation("Run");
	}
}
