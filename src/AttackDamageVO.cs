using UnityEngine;

/// <summary>
/// 攻击伤害信息
/// 
/// 当攻击到目标的时候　，会返回此信息类
/// </summary>
public class AttackDamageVO{

	// 伤害值
	public int hitValue;
	
	// 攻击源
	public Vector3 hitSourcePos;

	// 攻击对象
	public GameObject hostObject;

	// 被击打的部位(怪物的某个身体部位)
	public GameObject weakpoint;
}
