using UnityEngine;

/// <summary>
/// Holds the charge: the princess is pulled back with Queen.chargeScale. A cancelled charge
/// (scale back to 0) returns to the battle pose.
/// </summary>
public class StateQueenActCharge : StateQueenBase
{
	void Update()
	{
		// A state replaced in this frame may still get this Update before it is removed.
		if(model.actFSM.currentState != QueenActFSM.States.Charge)
		{
			return;
		}

		SetChargePosition(model.chargeScale);

		if(model.chargeScale <= 0)
		{
			changeState((int)QueenActFSM.States.Avatar);
		}
	}
}
