using UnityEngine;

/// <summary>
/// Starts a charge: plays the wind-up clip and goes straight on to Charge, which holds it.
/// Queen.SetChargeScale enters this state on every call made outside Charge, so it must not wait.
/// </summary>
public class StateQueenActRockOut : StateQueenBase
{
	public override void OnStart()
	{
		base.OnStart();
		model.SetBodyDirection(Role.Direction.Right);
		PlayAnimation("RockOut");
		OnNext();
	}

	public override void OnNext()
	{
		base.OnNext();
		changeState((int)QueenActFSM.States.Charge);
	}
}
