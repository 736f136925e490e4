using UnityEngine;

/// <summary>
/// A bee's sting: a bullet that flies for LIFE_TIME seconds at most; a hero it touches is reported
/// to onHitTarget and the sting vanishes, as it does on the ground or the bound.
/// </summary>
public class BeeSting : Bullet
{
	private const float LIFE_TIME = 5f;

	/// <summary>
	/// Flies along angle (degrees), power units a frame (at 60 fps).
	/// </summary>
	public new void StartMove(float power, float angle)
	{
		flyingDistance = power * 60f * LIFE_TIME;
		base.StartMove(power, angle);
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
			break;
		case "ground":
		case "bound":
			StopMove();
			break;
		}
	}
}
