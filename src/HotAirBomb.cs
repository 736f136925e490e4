/*
 * Thrown bear ball that rolls in flight, with air drag, and explodes on touching bound, ground or
 * hero. The explosion hides the body, disables its own collider and turns on an area TriggerBox
 * for 0.2 s. It also shows the blast effect, sets a 1 s lifetime and plays a boom. Hits on the
 * area box are forwarded to onHitTarget.
 */
using UnityEngine;

/// <summary>
/// Hot air bomb.
/// 
/// 		投掷武器：熊发球
/// </summary>
public class HotAirBomb : ThrownWeaponBase {

	/// <summary>
	/// 显示体Object对象
	/// </summary>
	public GameObject bodyObject;

	/// <summary>
	/// 投掷球的攻击碰撞箱
	/// </summary>
	public TriggerBox attackBox;
	
	/// <summary>
	/// 投掷球碰撞爆炸效果
	/// </summary>
	public GameObject bombEffect;

	float roteSpeed = 6;

	public override void Launch (float power, float angle)
	{
		base.Launch (power, angle);

		// 空气摩擦力
		rigidbody.drag = 0.3f;
		

		// 碰撞范围默认无效化
		attackBox.Active = false;
		attackBox.onHitTarget = OnBlewHitTarget;

		StartRolling(bodyObject,roteSpeed);
	}

	public override void FlatLaunch (float power, int dir)
	{
		// dir 1 aims at 10 degrees and any other value at 170, a shallow throw to the right or
		// left.
		float ag = dir == 1 ? 10 : 170;
		Launch(power,ag);
	}

	protected override void OnTriggerEnterHandler(Collider target){
		
		switch(target.tag){
		case "bound":
		case "ground":
		case "hero":
			ShowAttackBox();
			
			break;
		default:
			break;
		}
	}
	
	private void ShowAttackBox(){

		UseGravity = false;
		bodyObject.SetActive(false);
		collider.enabled = false;

		// 激活范围攻击碰撞箱
		attackBox.Active = true;
		attackBox.onHitTarget = OnBlewHitTarget;
		
		attackBox.SetDeactiveDelay(0.2f);
		
		// 激活范围攻击的特效
		bombEffect.gameObject.SetActive(true);
		
		// 范围爆炸的结束时间
		LifeTime = 1f;

		AudioController.Instance.AddSound("Monster/Boom");
	}

	/// <summary>
	/// The bomb's own position is reported as the hit source; the box argument goes unused.
	/// </summary>
	private void OnBlewHitTarget(GameObject target,GameObject box){
		
		if(onHitTarget != null){
			onHitTarget(target.gameObject,transform.position);
		}
	}
}
