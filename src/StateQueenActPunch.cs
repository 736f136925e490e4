using UnityEngine;

/// <summary>
/// The punch: the princess springs from her charged spot back to her start spot, hits the hero
/// there (Queen.onPunchHit launches it), then ends her turn and returns to the battle pose.
/// </summary>
public class StateQueenActPunch : StateQueenBase
{
	private const float PUNCH_TIME = 0.15f;

	private float startScale;
	private float punchTime;

	public override void OnStart()
	{
		base.OnStart();
		model.SetBodyDirection(Role.Direction.Right);
		startScale = model.chargeScale;
		model.chargeScale = 0;

		float time = PlayAnimation("Punch");
		Invoke("OnPunchHit", PUNCH_TIME);
		Invoke("OnPunchEnd", Mathf.Max(time, PUNCH_TIME) + 0.3f);
	}

	void Update()
	{
		if(model.actFSM.currentState != QueenActFSM.States.Punch)
		{
			return;
		}
		punchTime += Time.deltaTime;
		SetChargePosition(startScale * (1f - Mathf.Clamp01(punchTime / PUNCH_TIME)));
	}

	private void OnPunchHit()
	{
		if(model.onPunchHit != null)
		{
			model.onPunchHit();
		}
	}

	private void OnPunchEnd()
	{
		if(model.turnFSM.CurrentState == UnitTurnFSM.States.Start)
		{
			model.turnFSM.CurrentState = UnitTurnFSM.States.End;
		}
		changeState((int)QueenActFSM.States.Avatar);
	}
}
