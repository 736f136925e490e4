using UnityEngine;

/// <summary>
/// The battle pose: no physics, the Avatar clip, or Idle when there is none.
/// </summary>
public class StateQueenActAvatar : StateQueenBase
{
	public override void OnStart()
	{
		base.OnStart();
		model.isUseGravity = false;

		if(PlayAnimation("Avatar") == 0)
		{
			PlayAnimation("Idle");
		}
	}
}
