using UnityEngine;

/// <summary>
/// The princess's act state machine: maps the state index to a state component and wires each
/// new state's changeState back to OnLoadState.
/// </summary>
public class QueenActFSM : FSMBase
{
	/// <summary>
	/// Index 1 is Avatar: the avatar builders and the battle set initState = 1.
	/// </summary>
	public enum States
	{
		Idle = 0,
		Avatar,
		Charge,
		Punch,
		RockOut,
		Standby,
		WinningAction
	}

	public States currentState;

	public override void OnLoadState(int index)
	{
		base.OnLoadState(index);
		currentState = (States)index;

		switch(currentState)
		{
		case States.Idle:			state = gameObject.AddComponent<StateQueenActIdle>();			break;
		case States.Avatar:			state = gameObject.AddComponent<StateQueenActAvatar>();			break;
		case States.Charge:			state = gameObject.AddComponent<StateQueenActCharge>();			break;
		case States.Punch:			state = gameObject.AddComponent<StateQueenActPunch>();			break;
		case States.RockOut:		state = gameObject.AddComponent<StateQueenActRockOut>();		break;
		case States.Standby:		state = gameObject.AddComponent<StateQueenActStandby>();		break;
		case States.WinningAction:	state = gameObject.AddComponent<StateQueenActWinningAction>();	break;
		}

		if(state != null)
		{
			state.changeState += OnLoadState;
			state.OnStart();
		}
	}
}
