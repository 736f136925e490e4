using UnityEngine;

/// <summary>
/// An archer's arrow: launched by an impulse under gravity, it points along its flight. The first
/// thing it strikes (heroes excepted) is reported to onHitTarget and the arrow sticks there and
/// vanishes shortly after; items are reported and flown through.
/// </summary>
public class BowArrow : ThrownWeaponBase
{
	private const float STICK_TIME = 1f;

	private bool isFlying = false;

	/// <summary>
	/// Shoots along angle (degrees) with an impulse of power.
	/// </summary>
	public override void Launch(float power, float angle)
	{
		base.Launch(power, angle);
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
		isFlying = true;
	}

	public void SetScale(float scale)
	{
		transform.localScale = Vector3.one * scale;
	}

	void Update()
	{
		if(isFlying)
		{
			Vector3 v = rigidbody.velocity;
			if(v.x != 0 || v.y != 0)
			{
				transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg));
			}
		}
	}

	protected override void OnTriggerEnterHandler(Collider other)
	{
		if(!isFlying || other.tag == "hero")
		{
			return;
		}

		if(onHitTarget != null)
		{
			onHitTarget(other.gameObject, transform.position);
		}

		if(other.tag != "item")
		{
			// The arrow sticks in what it hit and rides along with it.
			isFlying = false;
			UseGravity = false;
			collider.enabled = false;
			transform.parent = other.transform;
			Destroy(gameObject, STICK_TIME);
		}
	}
}
