/*
 * Thrown feather. Its body is turned to point along the launch angle, and it stays for
 * featherLifeTiem seconds.
 */
using UnityEngine;

/// <summary>
/// 
/// 
/// 		投掷武器：中华秋沙鸭的秋沙羽毛
/// </summary>
public class SharpFeather : ThrownWeaponBase {

	/// <summary>
	/// 显示体GameObject
	/// </summary>
	public GameObject bodyObject;
	
	public float featherLifeTiem = 3;
	
	public override void Launch (float power, float angle)
	{
		base.Launch(power,angle);

		// 不需要旋转，只需要方向
		bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));

		LifeTime = featherLifeTiem;
	}
}
