/*
 * Restarts the Win animation. When it ends, plus 0.5 s, it plays Avatar, and falls back to Idle if
 * Avatar returns a zero length.
 */
using UnityEngine;

public class StateHeroActWin : StateHeroBase {
	public override void OnStart() {
		base.OnStart();
		model.StopAnimation("Win");
		float act = model.PlayAnimation ("Win");
		
		Invoke("OnActionOver" ,act + 0.5f);
	}
	
	private void OnActionOver(){
		float time = model.PlayAnimation("Avatar");

		if(time == 0){
			model.PlayAnimation("Idle");
		}
	}
}
