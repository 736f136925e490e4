/*
 * StartAction stores a completion callback; OnActionEnd fires it, stops coroutines and pending
 * invokes, and deactivates the object.
 */
using UnityEngine;

public class UnitDeathModuleBase : MonoBehaviour {
	public delegate void OnDeathActionOverDelegate();
	public OnDeathActionOverDelegate onDeathActionOver;
	
	/// <summary>
	/// 死亡動畫時間
	/// </summary>
	public float animTime;

	void Start () {
	}

	/// <summary>
	/// 用以設定死亡動作完結時的響應函式
	/// </summary>
	protected virtual void OnActionEnd(){
		if(onDeathActionOver != null){
			onDeathActionOver();
		}
		
		StopAllCoroutines();
		CancelInvoke ();

		gameObject.SetActive (false);
	}

	/// <summary>
	/// 開始死亡動作，由UnitAnimFSM控制啟動點
	/// </summary>
	public virtual void StartAction(OnDeathActionOverDelegate callback){
		onDeathActionOver = callback;
	}

	/// <summary>
	/// 開始死亡動作，由UnitAnimFSM控制啟動點
	/// </summary>
	public virtual void StartAction(){
		// Passing null clears any callback from an earlier call, so OnActionEnd then only stops
		// and deactivates.
		StartAction (null);
	}

}
