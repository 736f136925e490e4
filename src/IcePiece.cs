/*
 * Thrown ice shard. It gets a random size and tilt at Start, and its Launch sends a single impulse
 * with gravity on.
 */
using UnityEngine;

/// <summary>
/// 
/// 
/// 		投掷武器：鹅毛雪冰块
/// </summary>
public class IcePiece : ThrownWeaponBase {
	
	/// <summary>
	/// 显示体GameObject
	/// </summary>
	public GameObject bodyObject;
	
	float raisePower = 0.5f;

	public override void Launch (float power, float angle)
	{
		UseGravity = true;
		
		float ag = angle * Mathf.PI/180; 	// 将角度转成弧度
		float sp_x = Mathf.Cos(ag) * power;	// 水平方向速率
		// raisePower adds lift to the vertical part only. Example: angle 0 with power 2 gives an
		// impulse of (2, 0.5).
		float sp_y = Mathf.Sin(ag) * power + raisePower; // 垂直方向速率
		
		rigidbody.AddForce(new Vector3(sp_x,sp_y,0),ForceMode.Impulse);
	}

	void Start(){

		// 随机碎冰块的大小
		if(bodyObject != null){
			// Scale is picked between 0.3 and 0.6 of the prefab size.
			float rate = Random.Range(0.3f,0.6f);
			bodyObject.transform.localScale = Vector3.one * rate;

			// 随机碎冰块的角度
			float angle = Random.Range(0f,360f);
			bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
		}
	}
}
