using UnityEngine;
using System.Collections;

/// <summary>
/// 通用物体运动脚本
/// </summary>
public class MotionBoxBase : UBehaviour{

	/// <summary>
	/// 运动标记（运动中或静止）
	/// </summary>
	public bool isMoving = false;
	
	public Vector3 currentMoveInc;		// 当前移动增量
	public Vector3 moveInc = Vector3.up;	// 需要移动的增量


	/// <summary>
	/// 开始移动
	/// </summary>
	public virtual void StartMove(Vector3 incValue){
		moveInc = incValue;
		isMoving = true;
		// The coroutine is started by name so StopMove can stop it by the same string; calling
		// StartMove twice runs two loops at once.
		StartCoroutine("OnMoving");
	}

	/// <summary>
	/// 停止运动
	/// </summary>
	public virtual void StopMove(){
		isMoving = false;
		StopCoroutine("OnMoving");
	}
		
	/// <summary>
	/// 在Update中实现移动是为了让轨迹可以在某个角度上停下来
	/// </summary>
	/// <returns>coroutine.</returns>
	protected virtual IEnumerator OnMoving(){
		while(isMoving){
			OnMovingUpdate();
			yield return null;
		}
		StopCoroutine("OnMoving");
	}
	
	/// <summary>
	/// 在Update中实现移动是为了让轨迹可以在某个角度上停下来
	/// </summary>
	protected virtual void OnMovingUpdate(){
		// moveInc is a per-frame step tuned for 60 fps; scaling by deltaTime*60 keeps the speed
		// frame-rate independent, e.g. a step of 0.1 at 30 fps moves 0.2 per frame.
		currentMoveInc = moveInc * Time.deltaTime * 60f;
		gameObject.transform.position += currentMoveInc;
	}
}
