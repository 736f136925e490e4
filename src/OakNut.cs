/*
 * Thrown acorn that launches flat, rolls at speed 6 and stays for 3 seconds.
 */
using UnityEngine;

/// <summary>
/// Oak nut.
/// 
/// 		投掷武器：橡果
/// </summary>
public class OakNut : ThrownWeaponBase {

	float oakLifeTime = 3;
	
	float roteSpeed = 6;

	public override void FlatLaunch (float power, int dir)
	{
		base.FlatLaunch (power, dir);
		LifeTime = oakLifeTime;

		StartRolling(roteSpeed);
	}
}
