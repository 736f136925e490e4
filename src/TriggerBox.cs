using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A hit box: a trigger collider that records each object inside it while it is active and
/// reports each newcomer to onHitTarget. Callers size it through the transform's scale and filter
/// the targets by tag themselves.
/// </summary>
public class TriggerBox : UBehaviour
{
	public delegate void OnHitTargetDelegate(GameObject target, GameObject box);
	public OnHitTargetDelegate onHitTarget;

	/// <summary>
	/// The objects inside the box now; cleared whenever the box is switched off.
	/// </summary>
	public List<GameObject> hitTargetList = new List<GameObject>();

	/// <summary>
	/// When above 0, the box switches itself off this long after each time it is switched on.
	/// </summary>
	private float deactiveDelay = 0;

	void Awake()
	{
		if(collider == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
		collider.isTrigger = true;
	}

	void OnEnable()
	{
		if(deactiveDelay > 0)
		{
			Invoke("Deactive", deactiveDelay);
		}
	}

	void OnDisable()
	{
		CancelInvoke("Deactive");
		hitTargetList.Clear();
	}

	/// <summary>
	/// Sets the auto switch-off delay. On an active box it counts from now, otherwise from the next
	/// time the box is switched on.
	/// </summary>
	public void SetDeactiveDelay(float seconds)
	{
		deactiveDelay = seconds;
		if(gameObject.activeInHierarchy)
		{
			CancelInvoke("Deactive");
			Invoke("Deactive", seconds);
		}
	}

	private void Deactive()
	{
		Active = false;
	}

	void OnTriggerEnter(Collider other)
	{
		GameObject target = other.gameObject;
		if(hitTargetList.Contains(target))
		{
			return;
		}
		hitTargetList.Add(target);

		if(onHitTarget != null)
		{
			onHitTarget(target, gameObject);
		}
	}

	void OnTriggerExit(Collider other)
	{
		hitTargetList.Remove(other.gameObject);
	}
}
