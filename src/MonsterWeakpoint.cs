using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A boss's weak points: each one takes hpRate of the boss's total HP before it breaks.
/// </summary>
public class MonsterWeakpoint : MonoBehaviour
{
	/// <summary>
	/// Share of the boss's total HP that each weak point holds.
	/// </summary>
	public float hpRate = 0.2f;

	private int weakpointHp;
	private Dictionary<string, int> lostHpLib = new Dictionary<string, int>();

	public void Init(int totalHp)
	{
		weakpointHp = Mathf.Max(1, Mathf.CeilToInt(totalHp * hpRate));
		lostHpLib.Clear();
	}

	/// <summary>
	/// Counts a hit on the weak point; true only for the hit that breaks it.
	/// </summary>
	public bool OnHitWeakpoint(GameObject weakpoint, int hitValue)
	{
		int lost = 0;
		lostHpLib.TryGetValue(weakpoint.name, out lost);
		if(lost >= weakpointHp)
		{
			return false;
		}

		lost += hitValue;
		lostHpLib[weakpoint.name] = lost;
		return lost >= weakpointHp;
	}
}
