/*
 * Thrown bone weapon. Lanuch fires it through the base Launch, points the body sprite along the
 * launch angle turned 180 degrees, and sets a longer lifetime. On touching ground, bound or hero
 * it reports the hit, then sticks to what it hit.
 */
using UnityEngine;

/// <summary>
/// 
///		投掷武器：章鱼臭鱼骨
/// </summary>
public class FishBone : ThrownWeaponBase {

	/// <summary>
	/// 显示体GameObject
	/// </summary>
	public GameObject bodyObject;

	float boneLifeTime = 1;

	public void Lanuch(float power,float angle){

		Launch(power,angle);

		// 不需要旋转，只需要方向
		bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle-180));

		// 增加骨头生命周期的长度（否则骨头很快就消失了）
		LifeTime = boneLifeTime;

	}

	protected override void OnTriggerEnterHandler(Collider target){
		
		switch(target.tag){
		case "ground":
		case "bound":
		case"hero":
			
			// 执行子弹命中目标时的操作
			if(onHitTarget != null){
				onHitTarget(target.gameObject,gameObject.transform.position);
			}
			
			
			StopArrow(target.gameObject);

			break;
		default:
			break;
		}
	}

	private void StopArrow(GameObject target){

		UseGravity = false;
		gameObject.collider.enabled = false;
		
		// Parenting to the target makes the stopped bone move with it. Gravity and the collider
		// are switched off first, so it neither falls nor fires more trigger events.
		gameObject.transform.parent = target.transform;

		// 骨头的显示时间长一点
		LifeTime = boneLifeTime;
	}
}
