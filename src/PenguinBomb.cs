/*
 * Thrown penguin that launches flat, rolls with air drag, and explodes on touching bound, ground
 * or hero. The explosion hides the body and arms an area TriggerBox for 0.2 s. It also shows the
 * blast effect, sets a 1 s lifetime and plays a boom.
 */
using UnityEngine;

/// <summary>
/// Penguin bomb.
/// 
/// 		投掷武器：企鹅
/// </summary>
public class PenguinBomb : ThrownWeaponBase {
	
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
	
	public override void FlatLaunch (float power, int dir)
	{
		base.FlatLaunch(power,dir);

		// 空气摩擦力
		rigidbody.drag = 0.3f;
		
		// 碰撞范围默认无效化
		attackBox.Active = false;
		attackBox.onHitTarget = OnBlewHitTarget;

		StartRolling(bodyObject,roteSpeed);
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
	
	/// <summary>
	/// This collider stays enabled, so later trigger contacts can call ShowAttackBox again.
	/// </summary>
	private void ShowAttackBox(){
		
		UseGravity = false;
		bodyObject.SetActive(false);
		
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
	/// Area hits report the penguin's own position as their source.
	/// </summary>
	private void OnBlewHitTarget(GameObject target,GameObject box){
		
		if(onHitTarget != null){
			onHitTarget(target.gameObject,transform.position);
		}
	}
}
