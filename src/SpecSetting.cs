using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A monster prefab's own settings, set in the inspector: its colliders and weak points, its
/// named parts (effects, hit boxes), facing angles, boss action order and sounds.
/// </summary>
public class SpecSetting : MonoBehaviour
{
	public float LeftAngle = 270f;
	public float RightAngle = 90f;

	/// <summary>
	/// A monster with a locked direction never turns toward a hero or a hit.
	/// </summary>
	public bool lockDirection = false;

	public string hurtSFX = "";
	public string deathSFX = "";

	public List<GameObject> Colliders = new List<GameObject>();
	public List<GameObject> Weakpoints = new List<GameObject>();
	public List<GameObject> Parts = new List<GameObject>();

	/// <summary>
	/// The boss's attack ids, used in turn.
	/// </summary>
	public List<int> BossActionIdList = new List<int>();

	/// <summary>
	/// The dizzy eyes shown while a boss is hurt or dying.
	/// </summary>
	public GameObject eyeX;

	public GameObject GetColliderByName(string name)
	{
		return FindByName(Colliders, name);
	}

	public GameObject GetWeakpointByName(string name)
	{
		return FindByName(Weakpoints, name);
	}

	/// <summary>
	/// Null when the monster has no such part.
	/// </summary>
	public GameObject GetPartByName(string name)
	{
		return FindByName(Parts, name);
	}

	public void SetEyeXActive(bool flag)
	{
		if(eyeX != null)
		{
			eyeX.SetActive(flag);
		}
	}

	/// <summary>
	/// Looks in the given list first, then among the object's children and their descendants.
	/// </summary>
	private GameObject FindByName(List<GameObject> list, string name)
	{
		foreach(GameObject o in list)
		{
			if(o != null && o.name == name)
			{
				return o;
			}
		}
		Transform child = transform.Find(name);
		if(child != null)
		{
			return child.gameObject;
		}
		foreach(Transform t in GetComponentsInChildren<Transform>(true))
		{
			if(t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}
}
