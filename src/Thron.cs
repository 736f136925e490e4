using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A cactus thorn: rises from startPosY to endPosY, stays up a moment and sinks back, so it can be
/// raised again. While it is out, each object it touches is reported once to onHitTarget.
/// </summary>
public class Thron : MonoBehaviour
{
	public delegate void OnHitTargetDelegate(GameObject target, GameObject box);
	public OnHitTargetDelegate onHitTarget;

	public float startPosY;
	public float endPosY;

	private const float RISE_TIME = 0.2f;
	private const float STAY_TIME = 0.6f;

	private bool isOut = false;
	private List<GameObject> hitList = new List<GameObject>();

	void Awake()
	{
		if(collider == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
		collider.isTrigger = true;
	}

	public void StartRising()
	{
		StopCoroutine("OnRising");
		hitList.Clear();
		isOut = true;
		StartCoroutine("OnRising");
	}

	private System.Collections.IEnumerator OnRising()
	{
		yield return StartCoroutine(MoveY(startPosY, endPosY));
		yield return new WaitForSeconds(STAY_TIME);
		isOut = false;
		yield return StartCoroutine(MoveY(endPosY, startPosY));
	}

	private System.Collections.IEnumerator MoveY(float from, float to)
	{
		float t = 0;
		while(t < RISE_TIME)
		{
			t += Time.deltaTime;
			SetY(from + (to - from) * Mathf.Clamp01(t / RISE_TIME));
			yield return null;
		}
		SetY(to);
	}

	private void SetY(float y)
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, y, p.z);
	}

	void OnTriggerEnter(Collider other)
	{
		if(!isOut || hitList.Contains(other.gameObject))
		{
			return;
		}
		hitList.Add(other.gameObject);
		if(onHitTarget != null)
		{
			onHitTarget(other.gameObject, gameObject);
		}
	}
}
