using UnityEngine;

/// <summary>
/// Plays Win on hero and queen, then returns the group to Idle after 2 s.
/// </summary>
public class StateHeroGroupActWin : StateHeroGroupBase{
	public override void OnStart() {
		base.OnStart();
		
		model.hero.PlayAnimation("Win");
		model.queen.PlayAnimation("Win");

		Invoke("OnNext", 2f);
	}
	
	public override void OnNext() {
		base.OnNext();
		changeState((int)HeroGroupActFSM.States.Idle);
	}
}
