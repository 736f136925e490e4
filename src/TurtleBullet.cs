using UnityEngine;

public class TurtleBullet : MotionBoxBase {

	/// <summary>
	/// 显示体GameObject
	/// </summary>
	public GameObject bodyObject;

	/// <summary>
	/// 爆炸效果
	/// </summary>
	public EffectShell exploreEffect;

	/// <summary>
	/// 攻击碰撞盒
	/// </summary>
	public TriggerBox bulletHB;

	/// <summary>
	/// 爆炸碰撞盒
	/// </summary>
	public TriggerBox bombHB;

	/// <summary>
	/// 循环时间1秒
	/// </summary>
	float exploseTime = 1f;

	// 水平方向速率
	float moveSpX;

	// 垂直方向速率
	float moveSpY;
	
	// 是否飞行中
	bool isFlying = false;

	/// <summary>
	/// 击中目标回调
	/// </summary>
	public delegate void OnHitTargetHandler(GameObject target,GameObject box);
	public OnHitTargetHandler onHitTarget;

	/// <summary>
	/// 开始飞行
	/// </summary>
	/// <param name="power">Power.</param>
	/// <param name="angle">Angle.</param>
	public void StartMove(float power,float angle){
		
		// 将角度转成弧度
		float ag = angle*Mathf.PI/180;
		
		// 分解力矩
		moveSpX = Mathf.Cos(ag) * power;
		moveSpY = Mathf.Sin(ag) * power;
		
		// 旋转回正常角度
		SetBulletRotation(180+angle);
		
		// Calls the base Vector3 overload, so the split velocity is applied as a per-frame step,
		// not a physics force.
		StartMove(new Vector3(moveSpX,moveSpY,0));

		// 激活碰撞盒
		bulletHB.Active = true;
		bombHB.Active = false;

		bulletHB.onHitTarget = OnBulletHitTarget;

	}

	/// <summary>
	/// 设置子弹旋转角度
	/// </summary>
	/// <param name="angle">Angle.</param>
	public void SetBulletRotation(float angle){
		bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
	}

	public void SetBulletSacle(float scale){
		bodyObject.transform.localScale = (Vector3.one*scale);
	}

	/// <summary>
	/// Pending Invoke calls and coroutines are cancelled first so nothing runs against the object
	/// after it is destroyed.
	/// </summary>
	public void Dispose(){

		CancelInvoke();
		StopAllCoroutines();

		Destroy(gameObject);
	}

	/// <summary>
	/// 碰撞箱击中触发器事件函数
	/// </summary>
	/// <param name="target">碰撞到的目标.</param>
	private void OnBulletHitTarget(GameObject target,GameObject box){

		switch(target.tag){
		case "hero":
		case "ground":
		case "platform":

			SetBombEffect();

			break;
		// Hitting a bound only reports to the listener; the bullet keeps flying and does not
		// explode.
		case "bound":

			if(onHitTarget != null){
				onHitTarget(target,gameObject);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 设置爆炸效果
	/// </summary>
	private void SetBombEffect(){

		// 子弹停止
		StopMove();
		
		// 激活碰撞盒
		bulletHB.Active = false;
		bombHB.Active = true;
		
		// The bullet box is cleared before the bomb box is armed so one contact cannot both
		// explode and deal bomb damage.
		bulletHB.onHitTarget = null;
		bombHB.onHitTarget = OnBombHitTarget;

		// 子弹本体消失，爆炸效果显示
		bodyObject.SetActive(false);
		exploreEffect.Active = true;
		exploreEffect.ShowParticleEffect(1);

		AudioController.Instance.AddSound("Monster/Boom");

		// The explosion box and effect stay live for exploseTime seconds, then the whole object is
		// destroyed.
		Invoke("Dispose",exploseTime);
	}

	/// <summary>
	/// 爆炸击中目标回调
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="box">Box.</param>
	private void OnBombHitTarget(GameObject target,GameObject box){

		if(onHitTarget != null){
			onHitTarget(target,gameObject);
		}
	}


}
