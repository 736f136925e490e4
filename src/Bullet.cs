using UnityEngine;

/// <summary>
/// A gun bullet: flies straight at a fixed step a frame, reports everything it passes through to
/// onHitTarget, and after flyingDistance calls onOver and vanishes.
/// </summary>
public class Bullet : MotionBoxBase
{
	public delegate void OnHitTargetDelegate(GameObject target, Vector3 pos);
	public OnHitTargetDelegate onHitTarget;

	public delegate void OnOverDelegate();
	public OnOverDelegate onOver;

	/// <summary>
	/// Distance from the start of the flight after which the bullet ends.
	/// </summary>
	public float flyingDistance;

	private Vector3 startPos;

	void Awake()
	{
		if(collider == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
		collider.isTrigger = true;
	}

	/// <summary>
	/// Flies along angle (degrees) moving power units a frame (at 60 fps).
	/// </summary>
	public void StartMove(float power, float angle)
	{
		float ag = angle * Mathf.Deg2Rad;
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
		startPos = transform.position;
		StartMove(new Vector3(Mathf.Cos(ag) * power, Mathf.Sin(ag) * power, 0));
	}

	/// <summary>
	/// Flies straight toward where target is now.
	/// </summary>
	public void StartMove(float power, GameObject target)
	{
		Vector3 d = target.transform.position - transform.position;
		StartMove(power, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
	}

	/// <summary>
	/// Stops the bullet and removes it.
	/// </summary>
	public override void StopMove()
	{
		base.StopMove();
		Destroy(gameObject);
	}

	protected override void OnMovingUpdate()
	{
		base.OnMovingUpdate();

		Vector3 d = transform.position - startPos;
		if(new Vector2(d.x, d.y).magnitude >= flyingDistance)
		{
			if(onOver != null)
			{
				onOver();
			}
			if(isMoving)
			{
				StopMove();
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(isMoving && onHitTarget != null)
		{
			onHitTarget(other.gameObject, transform.position);
		}
	}
}
