using UnityEngine;

/// <summary>
/// Destroys its object delayTIme seconds after it starts.
/// </summary>
public class DelayDestroy : MonoBehaviour
{
	public float delayTIme = 1f;

	void Start()
	{
		Destroy(gameObject, delayTIme);
	}
}
