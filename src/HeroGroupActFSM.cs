/*
 * Builds the hero group's act states. It maps an index onto Idle, Win or Lose and adds the
 * matching state component. The state's changeState is wired back to OnLoadState, so each state
 * can request the next one.
 */
using UnityEngine;

public class HeroGroupActFSM : FSMBase {
	public enum States{
		Idle = 0,
		Win,
		Lose
	}
	
	public States currentState;
	
	/// <summary>
	/// Indexes outside 0 to 2 add no state component.
	/// </summary>
	public override void OnLoadState(int index){
		base.OnLoadState(index);
		currentState = (States)index;
		
		switch(currentState){
		case States.Idle:		state = gameObject.AddComponent<StateHeroGroupActIdle>();		break;
		case States.Win:		state = gameObject.AddComponent<StateHeroGroupActWin>();		break;
		case States.Lose:		state = gameObject.AddComponent<StateHeroGroupActLose>();		break;
		}
		
		if(state != null){
			state.changeState += OnLoadState;
			state.OnStart();
		}
	}
}
