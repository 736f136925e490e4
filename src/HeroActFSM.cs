/*
 * Turns a States value into a new state component on the hero object, subscribes OnLoadState to
 * that state's changeState so each state can pick its successor by index, and starts it. OnLoadFly
 * does the same for the fly state but first hands it a launch power.
 */
using UnityEngine;

public class HeroActFSM : FSMBase 
{
	public HeroActFSM.States currentState;
	public enum States
	{
		/// <summary>
		/// The integer values passed to OnLoadState follow this declaration order, from 0 to 9.
		/// </summary>
		Idle = 0,
		Fly,
		Search,
		Attack,
		SPAttack,
		Hurt,
		Run,
		Die,
		Win,
		Avatar
	};

	// State Change Entrance
	public override void OnLoadState(int index)
	{
		base.OnLoadState(index);
		currentState = (States)index;

		switch(currentState)
		{
		case States.Idle:
			state = gameObject.AddComponent<StateHeroActIdle>();
			break;
		case States.Fly:
			state = gameObject.AddComponent<StateHeroActFly>();
			break;
		case States.Search:
			state = gameObject.AddComponent<StateHeroActSearch>();
			break;
		case States.Attack:
			state = gameObject.AddComponent<StateHeroActAttack>();
			break;
		case States.SPAttack:
			state = gameObject.AddComponent<StateHeroActSPAttack>();
			break;
		case States.Run:
			state = gameObject.AddComponent<StateHeroActRun>();
			break;
		case States.Hurt:
			state = gameObject.AddComponent<StateHeroActHurt>();
			break;
		case States.Die:
			state = gameObject.AddComponent<StateHeroActDie>();
			break;
		case States.Win:
			state = gameObject.AddComponent<StateHeroActWin>();
			break;
		case States.Avatar:
			state = gameObject.AddComponent<StateHeroActAvatar>();
			break;
		}
		
		if(state != null)
		{
			// The new state calls back into OnLoadState, which is how the machine moves from state
			// to state.
			state.changeState += new StateBase.OnChangeState(OnLoadState);
			state.OnStart();
		}	


	}

	public void OnLoadFly(Vector3 power)
	{
		currentState = States.Fly;
		base.OnLoadState((int)States.Fly);

		StateHeroActFly tmpModel = gameObject.AddComponent<StateHeroActFly>();
		// Set before OnStart so the state can use it when it starts.
		tmpModel.power =  power;
		state = tmpModel;
		
		state.changeState += new StateBase.OnChangeState(OnLoadState);
		state.OnStart();
		
		
	}

	public StateBase GetStateModel()
	{
		return state;
	}
}
