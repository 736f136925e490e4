using UnityEngine;

/// <summary>
/// A bee's sting: flies straight at a fixed step a frame; a hero it touches is reported to
/// onHitTarget and the sting vanishes, as it does on the ground or the bound.
/// </summary>
public class BeeSting : MotionBoxBase
{
	public delegate void OnHitTargetDelegate(GameObject target, Vector3 pos);
	public OnHitTargetDelegate onHitTarget;

	private const float LIFE_TIME = 5f;

	void Awake()
	{
		if(collider == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
		collider.isTrigger = true;
	}

	/// <summary>
	/// Flies along angle (degrees), power units a frame (at 60 fps).
	/// </summary>
	public void StartMove(float power, float angle)
	{
		float ag = angle * Mathf.Deg2Rad;
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
		StartMove(new Vector3(Mathf.Cos(ag) * power, Mathf.Sin(ag) * power, 0));
		Destroy(gameObject, LIFE_TIME);
	}

	void OnTriggerEnter(Collider other)
	{
		if(!isMoving)
		{
			return;
		}
		switch(other.tag)
		{
		case "hero":
			if(onHitTarget != null)
			{
				onHitTarget(other.gameObject, transform.position);
			}
			StopMove();
			Destroy(gameObject);
			break;
		case "ground":
		case "bound":
			StopMove();
			Destroy(gameObject);
			break;
		}
	}
}
