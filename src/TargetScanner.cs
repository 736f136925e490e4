/*
 * Finds scene objects by tag or name with one shared trigger box. A scan clears earlier results,
 * parents the box to the host at its origin, sizes it to RangeX/Y/Z and activates it;
 * OnTriggerEnter groups every touched object by tag in targetDic. A name match reports at once;
 * otherwise CheckTargetByTag runs 0.01 s later and picks a tagged object by pickMode, or null.
 * TargetFound delivers the result once and parks the box far away, shrunk and inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 目標掃描器
/// 可依照Tag來掃描出目前場景上的目標物
/// </summary>
public class TargetScanner : MonoBehaviour {
	// 掃描器掃描範圍
	private static float RangeX = 200;
	private static float RangeY = 200;
	private static float RangeZ = 200;

	// 掃描器死亡位置(目前為遠方)
	private static Vector3 outPos = Vector3.one * 1000;

	// 掃描結果回傳處理器
	public delegate void OnFindTargetDelegate(GameObject target);
	public OnFindTargetDelegate onFindTargetCallback;

	// 掃描模式，依照掃描結果所回傳的目標物不同
	public enum PickMode{
		// 最接近自身的目標
		Nearest,
		// 最遠離自身的目標
		Farthest,
		// 持身左邊最接近的目標
		LeftNearest,
		// 持身右邊最接近的目標
		RightNearest
	}
	public PickMode pickMode = PickMode.Nearest;

	// 紀錄目標物的清單
	private Hashtable targetDic;

	// 以tag來選目標物
	private string targetTag;
	private string targetName;
	private static TargetScanner _instance;

	/// <summary>
	/// 目標掃描器
	/// </summary>
	public static TargetScanner Instance {
		get {
			if (_instance == null) {
				GameObject obj = new GameObject ();
				obj.name = "TargetScanner";
				obj.transform.localScale =  new Vector3(RangeX, RangeY, RangeZ);
				obj.transform.position = outPos;
				
				BoxCollider box = (BoxCollider) obj.AddComponent<BoxCollider>();
				box.isTrigger = true;
				
				// The kinematic, gravity-free rigidbody lets the trigger box receive trigger
				// events without being moved by physics.
				obj.AddComponent<Rigidbody>();
				obj.rigidbody.useGravity = false;
				obj.rigidbody.isKinematic = true;
				
				obj.gameObject.SetActive(false);
				_instance = obj.AddComponent<TargetScanner>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// 掃描以tag為基礎進行目標的的掃描
	/// </summary>
	public void ScanTargetByTag(GameObject host, string tag, OnFindTargetDelegate callback, PickMode mode = PickMode.Nearest){
		
		ClearData ();
		
		this.pickMode = mode;
		
		// 因為要固定相對位置...所以就這樣...
		transform.parent = host.transform;
		// Zero local position centres the box on the host, so distances are measured from the
		// host.
		transform.localPosition = Vector3.zero;
		
		targetTag = tag;
		targetName = null;
		onFindTargetCallback = callback;
		
		StartScan ();
	}
	
	/// <summary>
	/// 掃描以name為基礎進行目標的的掃描
	/// </summary>
	public void ScanTargetByName(GameObject host, string name, OnFindTargetDelegate callback){
		
		ClearData ();
		
		// 因為要固定相對位置...所以就這樣...
		transform.parent = host.transform;
		transform.localPosition = Vector3.zero;
		
		targetName = name;
		targetTag = null;
		onFindTargetCallback = callback;
		
		StartScan ();
	}

	/// <summary>
	/// 以Tag來取出目標物清單
	/// </summary>
	public List<GameObject> GetTargetListByTag(string tag){
		if (targetDic.ContainsKey (tag)) {
			return (List<GameObject>)targetDic[tag];
		}else{
			return null;
		}
	}

	/// <summary>
	/// 清除掉資料
	/// </summary>
	public void ClearData(){
		// 清除掉掃描到的假道具群
		if(targetDic != null){
			targetDic.Clear();
		}
	}
	
	/// <summary>
	/// 初始化變數
	/// </summary>
	private void InitScanner(){
	}

	/// <summary>
	/// 啟動掃描程序
	/// </summary>
	private void StartScan(){
		targetDic = new Hashtable ();
		
		gameObject.transform.localScale =  new Vector3(RangeX, RangeY, RangeZ);
		gameObject.SetActive (true);
		// The short delay gives trigger events a chance to fill targetDic before a pick is made.
		Invoke ("CheckTargetByTag", 0.01f);
	}

	/// <summary>
	/// 碰撞事件
	/// </summary>
	/// <param name="target">Target.</param>
	private void OnTriggerEnter(Collider target) {
		// 紀錄目標清單
		if (targetDic.ContainsKey (target.tag) == false || targetDic [target.tag] == null) {
			targetDic[target.tag] = new List<GameObject>();
		}
		
		List<GameObject> list = targetDic[target.tag] as List<GameObject>;
		if(list.Contains(target.gameObject) == false){
			// 尚未加到清單裡所以要加
			list.Add(target.gameObject);
		}

		// The name check runs after recording and only during a name scan, where targetName is
		// set.
		if (targetName != null && target.name == targetName) {
			TargetFound (target.gameObject);
			return;
		}
	}

	/// <summary>
	/// 檢查是否有以TAG搜尋到的目標物
	/// </summary>
	private void CheckTargetByTag() {
		GameObject target = null;
		// On a name scan targetTag is null, so a name that was not found first reports no
		// target.
		List<GameObject> list = targetTag == null ? null : targetDic [targetTag] as List<GameObject>;
		
		// 找不到目標物
		if (list == null) {
			// A missing tag key reads as null from the Hashtable, so an absent tag also reports
			// null.
			TargetFound (null);
		}else{
			// 找出最近的目標物
			float bestTargetValue = 1000f;

			// 若是要以最遠的目標
			if(pickMode == PickMode.Farthest){
				// Farthest starts at 0 so any distance beats it; the other modes start at 1000 and
				// ignore objects farther than that.
				bestTargetValue = 0;
			}

			foreach(GameObject go in list){
				// Distance uses only x and y; e.g. (0,0,5) to (3,4,-2) gives 5.
				float dis = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(go.transform.position.x, go.transform.position.y));
				switch(pickMode){
					// 取最接近的
					case PickMode.Nearest:
					if(dis < bestTargetValue){
						bestTargetValue = dis;
						target = go;
					}
					break;

					// 取最遠的
					case PickMode.Farthest:
					if(dis > bestTargetValue){
						bestTargetValue = dis;
						target = go;
					}
					break;
					
					// 自身左邊最近的
					case PickMode.LeftNearest:
					if(dis < bestTargetValue){
						// Left and right compare x only; an object with the same x as the scanner
						// is skipped in both modes.
						if(transform.position.x > go.transform.position.x){
							bestTargetValue = dis;
							target = go;
						}
					}
					break;

					// 自身右邊最近的
					case PickMode.RightNearest:
					if(dis < bestTargetValue){
						if(transform.position.x < go.transform.position.x){
							bestTargetValue = dis;
							target = go;
						}
					}
					break;
				}
			}
			
			// target stays null when no listed object qualified, e.g. LeftNearest with everything
			// to the right.
			TargetFound (target);
		}
	}
	
	/// <summary>
	/// 找到目標了
	/// </summary>
	/// <param name="target">Target.</param>
	private void TargetFound(GameObject target){
		// Cancelling here stops the pending tag check when a name match arrives first.
		CancelInvoke ("CheckTargetByTag");
		if (onFindTargetCallback != null) {
			onFindTargetCallback(target);
			// Cleanup happens only while a callback is set; a second call finds it null and leaves
			// the scanner in place.
			onFindTargetCallback = null;
			gameObject.transform.parent = null;
			gameObject.transform.localPosition = outPos;
			gameObject.transform.localScale = Vector3.zero;
			gameObject.SetActive(false);
		}
	}
}
