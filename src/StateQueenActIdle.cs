/*
 * The princess's Idle state (QueenActFSM index 0) plays the Idle clip when entered.
 */
using UnityEngine;

public class StateQueenActIdle : StateQueenBase
{
	public override void OnStart()
	{
		base.OnStart();
		// Does nothing when there is no body, Animation or Idle clip.
		PlayAnimation("Idle");
	}
}
