/*
 * Three-state turn machine: setting CurrentState or calling OnLoadState stores the state and, for
 * Start or End, notifies listeners with this GameObject.
 */
using UnityEngine;

/// <summary>
/// 單位回合狀態機
/// 動畫狀態機偵測到呼叫後，讓基礎腳色狀態能更精密的執行
/// </summary>
public class UnitTurnFSM : MonoBehaviour {
	public enum States{
		/// <summary>
		/// 即待機
		/// </summary>
		Standby,
		/// <summary>
		/// 開始、啟動
		/// </summary>
		Start,
		/// <summary>
		/// 結束
		/// </summary>
		End,
	}

	private States _currentState;

	public delegate void OnTurnStartDelegate(GameObject target);
	public OnTurnStartDelegate onTurnStart;

	public delegate void OnTurnEndDelegate(GameObject target);
	public OnTurnEndDelegate onTurnEnd;

	public States CurrentState{
		get{
			return _currentState;
		}
		set{
			OnLoadState(value);
		}
	}

	void Start () {
		_currentState = States.Standby;
	}

	public void OnLoadState(States state){
		_currentState = state;

		switch(state){
		// 待機中
		case States.Standby:
			break;
		// 開始
		case States.Start:
			if(onTurnStart != null){
				onTurnStart(gameObject);
			}
			break;

		// 結束
		case States.End:
			if(onTurnEnd != null){
				onTurnEnd(gameObject);
			}

			// End does not persist: once onTurnEnd returns the state is reset to Standby,
			// overriding any state a handler set during the callback.
			_currentState = States.Standby;
			break;
		}
	}
}
