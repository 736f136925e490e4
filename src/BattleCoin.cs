using UnityEngine;

/// <summary>
/// A coin popped out of a defeated monster: it jumps up, falls under its rigid body and after a
/// moment hands itself to onActionEnd to go back to its pool.
/// </summary>
public class BattleCoin : MonoBehaviour
{
	public delegate void OnActionEndDelegate(GameObject obj);
	public OnActionEndDelegate onActionEnd;

	private const float SHOW_TIME = 1.5f;
	private const float JUMP_POWER = 5f;

	void OnEnable()
	{
		Invoke("StartJump", 0);
		Invoke("OnShowOver", SHOW_TIME);
	}

	void OnDisable()
	{
		CancelInvoke();
	}

	private void StartJump()
	{
		if(rigidbody != null)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f), JUMP_POWER, 0), ForceMode.Impulse);
		}
	}

	private void OnShowOver()
	{
		if(onActionEnd != null)
		{
			onActionEnd(gameObject);
		}
	}
}
