using UnityEngine;

/// <summary>
/// Moves a flying monster through the air: down (or anywhere) to attack, then back to where it
/// flew from.
/// </summary>
public class MonsterFlyingModule : MonoBehaviour
{
	public delegate void OnMoveOverDelegate();

	private const float MOVE_TIME = 0.5f;

	public Monster model;

	private Vector3 airPos;
	private bool hasAirPos = false;
	private OnMoveOverDelegate onMoveOver;

	/// <summary>
	/// Flies by (dx, dy) from here, remembering this spot to return to, then calls onArrive.
	/// </summary>
	public void StartAirMove(float dx, float dy, OnMoveOverDelegate onArrive)
	{
		airPos = model.transform.position;
		hasAirPos = true;
		StartMoveTo(airPos + new Vector3(dx, dy, 0), onArrive);
	}

	/// <summary>
	/// Flies back to the spot the last air move started from, then calls onBack.
	/// </summary>
	public void StartAirReturn(OnMoveOverDelegate onBack)
	{
		if(!hasAirPos)
		{
			airPos = model.transform.position;
		}
		StartMoveTo(airPos, onBack);
	}

	private void StartMoveTo(Vector3 to, OnMoveOverDelegate callback)
	{
		StopCoroutine("OnMoving");
		onMoveOver = callback;
		StartCoroutine("OnMoving", to);
	}

	private System.Collections.IEnumerator OnMoving(Vector3 to)
	{
		Vector3 from = model.transform.position;
		float t = 0;
		while(t < MOVE_TIME)
		{
			t += Time.deltaTime;
			model.transform.position = from + (to - from) * Mathf.Clamp01(t / MOVE_TIME);
			yield return null;
		}
		model.transform.position = to;

		OnMoveOverDelegate callback = onMoveOver;
		onMoveOver = null;
		if(callback != null)
		{
			callback();
		}
	}
}
