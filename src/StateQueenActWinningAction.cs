using UnityEngine;

/// <summary>
/// Plays the Win clip, then holds the battle pose.
/// </summary>
public class StateQueenActWinningAction : StateQueenBase
{
	public override void OnStart()
	{
		base.OnStart();
		float time = PlayAnimation("Win");
		Invoke("OnActionOver", time + 0.5f);
	}

	private void OnActionOver()
	{
		if(PlayAnimation("Avatar") == 0)
		{
			PlayAnimation("Idle");
		}
	}
}
