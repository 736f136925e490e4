using UnityEngine;

/// <summary>
/// The pose on the area map, beside the hero group.
/// </summary>
public class StateQueenActStandby : StateQueenBase
{
	public override void OnStart()
	{
		base.OnStart();
		model.SetBodyDirection(Role.Direction.Right);
		PlayAnimation("Idle");
	}
}
