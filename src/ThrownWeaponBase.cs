using UnityEngine;

/// <summary>
/// Base of the weapons monsters throw: a rigid body launched by an impulse (Launch) or slid flat
/// without gravity (FlatLaunch). It reports a hero it touches to onHitTarget and removes itself on
/// a hit, on the ground or the bound, or when its life time runs out.
/// </summary>
public class ThrownWeaponBase : MonoBehaviour
{
	public delegate void OnHitTargetDelegate(GameObject target, Vector3 pos);
	public OnHitTargetDelegate onHitTarget;

	/// <summary>
	/// Seconds a launched weapon lives when nothing stops it earlier.
	/// </summary>
	public const float DEFAULT_LIFE_TIME = 5f;

	private float flatSpeed = 0;

	private GameObject rollingBody;
	private float rollingSpeed = 0;

	/// <summary>
	/// Destroys the weapon this many seconds from now, replacing any earlier life time.
	/// </summary>
	public float LifeTime
	{
		set
		{
			CancelInvoke("OnLifeOver");
			Invoke("OnLifeOver", value);
		}
	}

	/// <summary>
	/// With gravity the physics moves the weapon; without it the body is kinematic, so it stops
	/// where it is (a flat launch then moves it by code).
	/// </summary>
	public bool UseGravity
	{
		set
		{
			rigidbody.useGravity = value;
			rigidbody.isKinematic = !value;
			flatSpeed = 0;
		}
	}

	void Awake()
	{
		if(rigidbody == null)
		{
			gameObject.AddComponent<Rigidbody>();
		}
		if(collider == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
		collider.isTrigger = true;
	}

	/// <summary>
	/// Throws along angle (degrees) with an impulse of power, under gravity.
	/// </summary>
	public virtual void Launch(float power, float angle)
	{
		UseGravity = true;

		float ag = angle * Mathf.PI / 180;
		rigidbody.AddForce(new Vector3(Mathf.Cos(ag) * power, Mathf.Sin(ag) * power, 0), ForceMode.Impulse);

		LifeTime = DEFAULT_LIFE_TIME;
	}

	/// <summary>
	/// Slides level in dir (1 right, -1 left) at power units a second, without gravity.
	/// </summary>
	public virtual void FlatLaunch(float power, int dir)
	{
		UseGravity = false;
		flatSpeed = power * dir;

		LifeTime = DEFAULT_LIFE_TIME;
	}

	/// <summary>
	/// Spins the weapon about z by speed degrees a frame (at 60 fps).
	/// </summary>
	public void StartRolling(float speed)
	{
		StartRolling(gameObject, speed);
	}

	public void StartRolling(GameObject body, float speed)
	{
		rollingBody = body;
		rollingSpeed = speed;
	}

	void Update()
	{
		if(flatSpeed != 0)
		{
			transform.position += new Vector3(flatSpeed * Time.deltaTime, 0, 0);
		}
		if(rollingBody != null && rollingSpeed != 0)
		{
			rollingBody.transform.Rotate(new Vector3(0, 0, -rollingSpeed * Time.deltaTime * 60f));
		}
	}

	void OnTriggerEnter(Collider other)
	{
		OnTriggerEnterHandler(other);
	}

	/// <summary>
	/// Reports a hero and vanishes; the ground or the bound only stops it.
	/// </summary>
	protected virtual void OnTriggerEnterHandler(Collider target)
	{
		switch(target.tag)
		{
		case "hero":
			if(onHitTarget != null)
			{
				onHitTarget(target.gameObject, transform.position);
			}
			Destroy(gameObject);
			break;
		case "ground":
		case "bound":
			Destroy(gameObject);
			break;
		}
	}

	private void OnLifeOver()
	{
		Destroy(gameObject);
	}
}
