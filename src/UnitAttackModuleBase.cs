using UnityEngine;

public class UnitAttackModuleBase : UBehaviour {
	public const string HITBOX_PATH = "Character/Base/HitBox";

	public delegate void OnActionStartDelegate();
	public OnActionStartDelegate onActionStart;

	public delegate void OnActionEndDelegate();
	public OnActionEndDelegate onActionEnd;

	/// <summary>
	/// 攻擊點
	/// </summary>
	public int attackPoint;

	/// <summary>
	/// 攻擊頻率
	/// </summary>
	public float attackRate;

	/// <summary>
	/// 水平擊退力道
	/// </summary>
	public float movePowerX;
	
	/// <summary>
	/// 垂直擊退力道
	/// </summary>
	public float movePowerY;

	/// <summary>
	/// 擊退時間
	/// </summary>
	public float moveTime;

	// 初始化標誌(因為有多種動作軌道，所以不知道會開始幾種動作...改成第一次開始動作時設定）
	private bool initFlag;

	/// <summary>
	/// Injury script.
	/// </summary>
	public GameObject hostObject;

	/// <summary>
	/// 開始攻擊動作，由UnitAnimFSM控制啟動點
	/// </summary>
	public virtual void StartAction(){
		// 初始化
		if(!initFlag){
			InitModule();
			initFlag = true;
		}
	}

	/// <summary>
	/// 停止攻擊動作，由UnitAnimFSM控制啟動點
	/// </summary>
	public virtual void StopAction(){
		// Called from OnDisable and OnDestroy so no coroutine or Invoke outlives the module.
		StopAllCoroutines();
		CancelInvoke ();
		Active = false;
	}

	/// <summary>
	/// 初始化模組
	/// </summary>
	protected virtual void InitModule(){
	}


	private void OnDisable(){
		StopAction();
	}

	public override void OnDestroy(){
		StopAction ();
		base.OnDestroy ();
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="name">Name.</param>
	protected void PlaySFX(string name){
		AudioController.Instance.AddSound (name);
	}
	
	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="name">Name.</param>
	protected void PlaySFX(string name, float delay){
		AudioController.Instance.AddSound (name, delay);
	}

	public virtual void Dispose(){
	}
}
