/*
 * Tracks the hero's physical state. ScanAllLandPos casts a downward ray through the hero and
 * stores ground, platform and bound hits in landVoList. GetLandPos reads that list, so a scan must
 * come first, and CheckGroundSink runs both to lift a sunken hero. Collision and trigger callbacks
 * notify the external delegates, pass bound hits and battle items to the Hero model, and damp fast
 * bounces off monsters. StartAreaGroundEffect gives a one-off impulse in ice or cloud areas and
 * schedules its own reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 主角狀態偵測器
/// </summary>
public class HeroStateWatcher : UBehaviour {
	public const int AREA_ICE_ID = 104;
	public const int AREA_CLOUD_ID = 105;
	private const float BOUND_BOTTOM_Y = -15;
	/// <summary>
	/// 落地處理器
	/// </summary>
	public delegate void OnLandingDelegate( Transform landTarget, Vector3 landingPoint, Vector3 groundSuface);
	public OnLandingDelegate onLanding;

	/// <summary>
	/// 碰撞事件處理器
	/// </summary>
	public delegate void OnCollisionEnterDelegate(Collision collision);
	public OnCollisionEnterDelegate onCollisionEnter;

	/// <summary>
	/// 大範圍觸碰事件處理器
	/// </summary>
	public delegate void OnTriggerEnterDelegate(Collider target);
	public OnTriggerEnterDelegate onTriggerEnter;

	/// <summary>
	/// 當前區域ID
	/// </summary>
	private int curAreaId = 101;
	/// <summary>
	/// 落地點
	/// </summary>
	public List<Vector3> landPosList;
	/// <summary>
	/// 落地資訊
	/// </summary>
	public List<LandingPointVO> landVoList;
	/// <summary>
	/// 觸碰到的戰鬥道具
	/// </summary>
	private GameObject getBattleItem;
	/// <summary>
	/// 守護角
	/// </summary>
	public Hero model;
	/// <summary>
	/// Power限制
	/// </summary>
	private float powerXMin = 0.002f;
	private float powerYMin = 0.002f;
	/// <summary>
	/// 搜尋落地點時的最下方界線
	/// </summary>
	public float bottomLine;
	// 落地處理時向上推移的值
	/// <summary>
	/// 落地處理時向上推移的值
	/// </summary>
	public float footInc = 0.03f;
	// 射線長
	/// <summary>
	/// The length of the ray.
	/// </summary>
	public float rayLength = 500f;
	
	/// <summary>
	/// 反彈的速度上限
	/// </summary>
	private float bounceSpeedLimit = 0.8f;
	/// <summary>
	/// 透過Tag來取得射線碰撞到的物件的碰撞資料
	/// </summary>
	public RaycastHit GetHitInfoByTag(Vector3 pos, Vector3 dir, string tag){
		return GetHitInfoByTagList(pos, dir, new List<string>(){tag});
	}

	/// <summary>
	/// 透過Tag來取得射線碰撞到的物件的碰撞資料
	/// </summary>
	public RaycastHit GetHitInfoByTagList(Vector3 pos, Vector3 dir, List<string> tagList){
		RaycastHit hit = new RaycastHit ();

		// Physics.RaycastAll does not guarantee any order, so the hit returned is the first
		// matching one in the array, not necessarily the nearest.
		RaycastHit[] hitInfoList = Physics.RaycastAll (pos, dir, rayLength);
		int len = hitInfoList.Length;
		for (int i = 0; i < len; i++) {
			RaycastHit target = hitInfoList[i];
			if(tagList.Contains( target.transform.tag)){
				return target;
			}
		}
		// With no matching hit the default RaycastHit comes back, whose transform is null and
		// point is zero, so callers must check before using it.
		return hit;
	}
	
	/// <summary>
	/// 掃瞄出所有可站立在上面的地方。
	/// </summary>
	public void ScanAllLandPos(){
		// Ray從守護角的腳底以下所射出的長度
		float inc = model.y + 100f;
	
		// bottomLine starts at the cast origin height and is lowered to the lowest ground hit; an
		// unchanged value later signals that no ground was recorded yet.
		bottomLine = inc;

		// 初始化各種資料
		if (landPosList != null) {
			landPosList.Clear ();
		}

		landPosList = new List<Vector3> ();
		landVoList = new List<LandingPointVO>();
		Vector3 pos = new Vector3(model.x, inc, model.z);
		// The ray starts 100 units above the hero and runs rayLength down, so with the default 500
		// it covers from model.y + 100 to model.y - 400.
		RaycastHit[] hitList = Physics.RaycastAll (pos, Vector3.down, rayLength);
		int len = hitList.Length;
		if(len > 0){
			LandingPointVO vo;
			for (int i = 0; i < len; i++) {
				RaycastHit target = hitList[i];
				// Hits on this watcher's own object are skipped so it never lands on itself.
				if(target.transform.gameObject != gameObject){
					// 找出碰撞點、tag為Ground（饅頭UI）
					if(target.transform.tag.Equals("ground")){
						landPosList.Add(target.point);
					
						// 整合讀入
						vo = new LandingPointVO(target);
						landVoList.Add(vo);
					
						// 取出最低位置
						if(target.point.y < bottomLine){
							bottomLine = target.point.y;
						}
					}

					// 找出碰撞點、tag為platform（雲跳台）
					else if(target.transform.tag.Equals("platform")){
						vo = new LandingPointVO(target);
						landVoList.Add(vo);
					}

					// 找出碰撞點、tag為bound
					else if(target.transform.tag.Equals("bound")){
						vo = new LandingPointVO(target);
						landVoList.Add(vo);

						// 被墊在上面的情況
						if( bottomLine == inc){
							Debug.Log(">>>>>>>>>>> Only Found Bound as Ground!!");
							bottomLine = vo.point.y + 0.1f;
						}
					}else{

					}
				}
				
			}
		}
	}

	#region 檢查主角是否插到地板裡，若是則往上修正，但考慮boss戰，若是boss戰時 就要往下修正
	/// <summary>
	/// Rescans, then compares the chosen landing height with the current position; true means the
	/// hero is below that height, and autoFix moves it there.
	/// </summary>
	public bool CheckGroundSink(bool autoFix){
		// 取得 Ray Cast資訊
		ScanAllLandPos();

		// 找出目前落地點
		Vector3 landPos = GetLandPos();
		// 回推落地後的位置
		if(landPos.y > this.transform.position.y){
			if(autoFix){
				this.transform.position = landPos;
			}
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// 檢查主角是否插到地板裡，若是則往上修正
	/// </summary>
	public bool CheckGroundSink(){
		return CheckGroundSink (true);
	}
	
	#endregion
	

	/// <summary>
	/// 取得最佳的下個落腳點資訊
	/// new 1.0 (2014.2.21)
	/// </summary>
	/// <returns>The land position.</returns>
	public Vector3 GetLandPos(){
		Vector3 outPos = Vector3.zero;
		int listLength = landVoList.Count;
		
		float curX = this.transform.position.x;
		float curY = this.transform.position.y;
		float curZ = this.transform.position.z;

		float bestDis = 1000;
		// Starts at 0, so only bounds below y = 0 lower it; with no such bound the fallback height
		// is 0.
		float boundMinY = 0;

		
		if(listLength > 0){
			for (int i = 0; i < listLength; i++) {
				LandingPointVO vo = landVoList[i];
				//	優先度：碰撞點、tag為Ground（饅頭UI）
				if(vo.tag == "ground"){
					// 若是陷入地板了，優先往上修正
					if(vo.point.y > curY){
						// Ground above the hero wins at once; e.g. a hero at y = 2 with ground at
						// 3 returns (x, 3.01, z) without checking later entries.
						outPos = new Vector3(curX, vo.point.y + 0.01f, curZ);
						Debug.Log(">>>>>>>>>>> Ground Sink : " + vo.targetName);
						return outPos;
					}

					// 取得最近的落腳點即可，超過的可以先不管
					float dis2 = Mathf.Abs(curY - vo.point.y);
					// Reached only for ground at or below the hero, so this keeps the closest
					// ground underneath, and nothing farther than 1000 units.
					if(dis2 < bestDis){
						bestDis = dis2; 
						outPos = new Vector3(curX, vo.point.y + 0.01f, curZ);	
					}
					
					// 找出碰撞點、tag為bound
				}else if(vo.tag == "bound"){
					if(boundMinY > vo.point.y){
						boundMinY = vo.point.y;
					}

					// 若是陷入邊界，往上回推
					if(vo.point.y > curY){
						outPos = new Vector3(curX, vo.point.y + 0.01f, curZ);	
						return outPos;
					}

				// 找出碰撞點、tag為platform（雲跳台）
				}else if(vo.tag == "platform"){
					// Platforms count only when strictly below the hero, so passing up through one
					// does not snap onto it.
					if(vo.point.y < curY){
						float dis2 = Mathf.Abs(curY - vo.point.y);
						if(dis2 < bestDis){
							bestDis = dis2; 
							outPos = new Vector3(curX, vo.point.y + 0.01f, curZ);
						}
					}
				}
			}
		}
		
		// 若沒有找到適合的落腳點回傳邊界的位置
		if(outPos == Vector3.zero){
			// When no candidate was set, outPos is still zero and the hero's x and z are paired
			// with boundMinY.
			outPos = new Vector3(this.transform.position.x, boundMinY, this.transform.position.z);
			Debug.Log(">>>>>>>>>>>>>>>>>> HeroStateWatcher Can't Find LandPos!!!!!");
		}
		return outPos;
	}
	
	/// <summary>
	/// 清除資料
	/// </summary>
	public void CleanData(){
		getBattleItem = null;
		// 清除掉位置資訊
		if(landPosList != null){
			landPosList.Clear();
		}
		
		// 清除掉LandVo
		if(landVoList != null){
			int len = landVoList.Count;
			for (int i = 0; i < len; i++) {
				LandingPointVO vo = landVoList[i];
				if(vo != null){
					vo.Dispose();
				}
			}
			landVoList.Clear();
		}
	}

	// 初始化
	void Start(){
		if(Global.CurrentStageInfo != null){
			curAreaId = Global.CurrentStageInfo.Stage.AreaId;
		}

		isOnAreaEffect = false;
	}

	#region Trigger Function
	/// <summary>
	/// 碰撞事件偵測
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		if (onCollisionEnter != null) {
			onCollisionEnter.Invoke(collision);
		}

		switch(collision.gameObject.tag){
			case "bound":
				// Stopping coroutines ends a running ClearForce before the model handles the bound
				// hit.
				StopAllCoroutines();
				model.OnHitBound();
				break;
		}
	}

	/// <summary>
	/// 觸發事件偵測
	/// 被觸碰的GameObject標籤需打勾IsStatic、IsTrigger
	/// </summary>
	void OnTriggerEnter(Collider target) {
		if (onTriggerEnter != null) {
			onTriggerEnter.Invoke(target);
		}

		switch(target.tag){
			// 道具區
			case "item":

				// 防呆
				BattleItem item = target.gameObject.GetComponent<BattleItem>();
				if(item != null){
					getBattleItem = target.gameObject;
					switch(item.type){
					// 皇冠道具
					case BattleItem.Type.Crown:
						model.OnHitItem(target.gameObject);
						break;
					// 愛心道具
					case BattleItem.Type.RedHeart:
						model.OnHitItem(target.gameObject);
						break;
					// 甜甜圈道具
					case BattleItem.Type.Dount:
						model.OnHitItem(target.gameObject);
						break;
					}
				}
				break;
		}
	}

	/// <summary>
	/// 角色脫離碰撞時的事件
	/// </summary>
	void OnCollisionExit(Collision collision){
		if (collision != null && collision.collider != null) {
			switch(collision.collider.tag){
			case "monster":
			case "weakpoint":
				// 修正反彈太遠的問題
				float speedX = Mathf.Abs(model.rigidbody.velocity.x);
				float speedY = Mathf.Abs(model.rigidbody.velocity.y);
				// e.g. a velocity of (1.2, 0.3) exceeds 0.8 on x, so drag rises to 10 and the
				// model's body sleeps until FixBounceFlyaway runs 0.05 s later.
				if(speedX > bounceSpeedLimit || speedY > bounceSpeedLimit){
					Debug.Log(">>>>>>>>>>> Out From Mosnter: " + model.rigidbody.velocity);
					// 增加阻力
					rigidbody.drag = 10;

					// 先讓物理不啟動反應一幀
					model.rigidbody.Sleep();
					
					// 修正阻力
					if(IsInvoking("FixBounceFlyaway")){
						// Cancelling first restarts the 0.05 s delay from the latest exit instead
						// of stacking calls.
						CancelInvoke("FixBounceFlyaway");
					}
					Invoke("FixBounceFlyaway", 0.05f);
				}
				break;
			}
		}
	}
	#endregion

	/// <summary>
	/// 掉到星星
	/// </summary>
	private void OnGetItem() {
		model.OnHitItem(getBattleItem);
	}

	/// <summary>
	/// 修正彈太遠的問題
	/// </summary>
 	private void FixBounceFlyaway(){
		model.rigidbody.WakeUp();
		rigidbody.drag = 0;
	}

	/// <summary>
	/// 場景區域硬體特效如：冰面或雲朵
	/// </summary>
	private bool isOnAreaEffect;
	private Vector3 tempForce;
	public float StartAreaGroundEffect(){
		float nextTime = 1f;
		rigidbody.drag = 2f;

		if(isOnAreaEffect == false){
			Vector3 power = Vector3.one;
			int mul = 1;
			switch(curAreaId){
				// 冰面
				case AREA_ICE_ID:
					Debug.Log(">>>>>>>>>>>> Hit ICE");
					// The ice impulse follows the current horizontal direction: 1 unit along x,
					// negative when moving left; cloud uses 15 on y, downward when falling.
					if(rigidbody.velocity.x < 0) mul = -1;
					rigidbody.drag = 1.5f;
					nextTime = 1.6f;
					power = new Vector3(mul * 1f, 0f, 0f);
					break;

				// 雲朵
				case AREA_CLOUD_ID:
					Debug.Log(">>>>>>>>>>>> Hit Cloud");
					if(rigidbody.velocity.y < 0) mul = -1;
					nextTime = 1.6f;
					power = new Vector3(0f, mul * 15f, 0f);
					break;
			}
			
			// power stays Vector3.one for other areas, so no impulse is applied, the flag stays
			// false and the return value is 1.
			if(power != Vector3.one){
				isOnAreaEffect = true;
				tempForce = power;
				rigidbody.AddForce(tempForce, ForceMode.Impulse);
				
				// isOnAreaEffect blocks new impulses until StopAreaEffect runs after nextTime
				// seconds.
				Invoke("StopAreaEffect", nextTime);
			}
		}
		return nextTime;
	}

	private IEnumerator ClearForce(){
		rigidbody.drag = 0;
		// Keeps the body asleep for one frame with drag back at 0, then wakes it.
		rigidbody.Sleep();
		yield return null;
		rigidbody.WakeUp();
	}

	private void StopAreaEffect(){
		isOnAreaEffect = false;
		StartCoroutine("ClearForce");
	}
}
