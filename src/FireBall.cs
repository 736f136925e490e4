using UnityEngine;

/// <summary>
/// A wizard's fireball: falls slanting forward at a fixed step a frame. The first thing it strikes
/// (heroes excepted) is reported to onHitTarget and the ball bursts and vanishes.
/// </summary>
public class FireBall : MotionBoxBase
{
	public delegate void OnHitTargetDelegate(GameObject target, Vector3 hitPos);
	public OnHitTargetDelegate onHitTarget;

	/// <summary>
	/// Step a frame (at 60 fps) and the fall angle below the horizontal.
	/// </summary>
	private const float FALL_STEP = 0.2f;
	private const float FALL_ANGLE = 60f;
	private const float LIFE_TIME = 5f;

	void Awake()
	{
		if(collider == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
		collider.isTrigger = true;
		// A kinematic body, so that the ground, which has none, raises the trigger too.
		if(rigidbody == null)
		{
			gameObject.AddComponent<Rigidbody>();
		}
		rigidbody.isKinematic = true;
	}

	/// <summary>
	/// Starts falling forward in dir (1 right, -1 left).
	/// </summary>
	public void StartMove(int dir)
	{
		float ag = FALL_ANGLE * Mathf.Deg2Rad;
		StartMove(new Vector3(dir * Mathf.Cos(ag) * FALL_STEP, -Mathf.Sin(ag) * FALL_STEP, 0));
		Destroy(gameObject, LIFE_TIME);
	}

	void OnTriggerEnter(Collider other)
	{
		if(!isMoving || other.tag == "hero")
		{
			return;
		}

		StopMove();
		collider.enabled = false;
		if(onHitTarget != null)
		{
			onHitTarget(other.gameObject, transform.position);
		}
		Destroy(gameObject, 0.3f);
	}
}
