using UnityEngine;

/// <summary>
/// Added to treasure box monsters: a box has no front to turn, so after any state change (a hit
/// turns monsters toward the hit) it is put back to facing left, as Monster.Init places it.
/// </summary>
public class StateWatcher_TreasureBox : MonoBehaviour
{
	private Monster model;
	private MonsterActFSM.States lastState;

	void Start()
	{
		model = GetComponent<Monster>();
	}

	void Update()
	{
		if(model == null || model.actFSM == null)
		{
			return;
		}

		MonsterActFSM.States state = model.GetState();
		if(state != lastState)
		{
			lastState = state;
			if(model.direction != Role.Direction.Left)
			{
				model.SetBodyDirection(Role.Direction.Left);
			}
		}
	}
}
