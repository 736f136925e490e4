using UnityEngine;
using System.Collections;

/// <summary>
/// The word popped over a weak point hit: it springs up in size, holds a moment, then hands itself
/// to onActionEnd to go back to its pool.
/// </summary>
public class CriticalWord : UBehaviour
{
	public delegate void OnActionEndDelegate(GameObject obj);
	public OnActionEndDelegate onActionEnd;

	private const float POP_TIME = 0.15f;
	private const float POP_SCALE = 1.4f;
	private const float HOLD_TIME = 0.6f;

	public void SetPosition(Vector3 pos)
	{
		transform.localPosition = pos;
	}

	public void ShowAnimation()
	{
		StopCoroutine("OnAnimation");
		StartCoroutine("OnAnimation");
	}

	private IEnumerator OnAnimation()
	{
		float t = 0;
		while(t < POP_TIME)
		{
			t += Time.deltaTime;
			transform.localScale = Vector3.one * (POP_SCALE * Mathf.Clamp01(t / POP_TIME));
			yield return null;
		}
		transform.localScale = Vector3.one;

		yield return new WaitForSeconds(HOLD_TIME);

		if(onActionEnd != null)
		{
			onActionEnd(gameObject);
		}
	}
}
