using UnityEngine;

/// <summary>
/// A ripper's dagger: flies straight from the hell gate at a fixed step a frame and passes through
/// what it meets, reporting each to onHitTarget with its size; it vanishes after its flight.
/// </summary>
public class HellDagger : MotionBoxBase
{
	public delegate void OnHitTargetDelegate(GameObject target, Vector3 hitPos, bool isBigDagger);
	public OnHitTargetDelegate onHitTarget;

	private const float BIG_SCALE = 1.5f;
	private const float LIFE_TIME = 2f;

	public bool isBigDagger = false;

	void Awake()
	{
		if(collider == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
		collider.isTrigger = true;
	}

	/// <summary>
	/// Flies along angle (degrees), power units a frame (at 60 fps), drawn at scale (bigger for a
	/// big dagger).
	/// </summary>
	public void StartMove(float power, float angle, float scale)
	{
		float ag = angle * Mathf.Deg2Rad;
		if(isBigDagger)
		{
			scale *= BIG_SCALE;
		}
		transform.localScale = Vector3.one * scale;
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
		StartMove(new Vector3(Mathf.Cos(ag) * power, Mathf.Sin(ag) * power, 0));
		Destroy(gameObject, LIFE_TIME);
	}

	void OnTriggerEnter(Collider other)
	{
		if(isMoving && onHitTarget != null)
		{
			onHitTarget(other.gameObject, transform.position, isBigDagger);
		}
	}
}
