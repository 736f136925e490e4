/*
 * Thrown sting ball that launches through the base and rolls at speed 3.
 */
using UnityEngine;

/// <summary>
/// 
/// 
/// 		投掷武器：毒刺球
/// </summary>
public class StingBall : ThrownWeaponBase {

	public override void Launch (float power, float angle)
	{
		base.Launch(power,angle);
		
		StartRolling(3.0f);
	}
}
