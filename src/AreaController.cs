/*
 * Builds and runs the scrolling world map. UpdateData shows a cover and creates, or reuses from
 * the cache, each open event area, each unlocked normal area and the area right after it. It then
 * lays them out one screen width apart, puts the hero group on a stage and jumps to that stage's
 * area. After that, CheckBattleHelper may open a friend request, then starts OnAreaAnimation: win
 * or lose and stage-unlock effects, tutorial dialogs and bonus checks. That ends in
 * OnSpecialBonusUpdate, which removes the cover. The events "weapon_selected" and "stage_tap"
 * rebuild or move the hero group.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AreaController : UIElement {
	
	public GameObject backgroundObject;
	public GameObject areaListObject;
	
	/// <summary>
	/// 覆盖物
	/// </summary>
	public GameObject uiCoverObject;
	
	/// <summary>
	/// Normal area objects shown by the latest UpdateAreas, in normalAreaIdList order; element 0 is
	/// the first parent the hero group gets in UpdateHeroGroup.
	/// </summary>
	List<GameObject> areaObjectList;
	List<GameObject> eventObjectList;

	/// <summary>
	/// Area id as a string mapped to its area GameObject; nothing here removes entries, so each
	/// later UpdateData reuses objects already created instead of instantiating again.
	/// </summary>
	Hashtable cacheAreaList;
	
	/// <summary>
	/// UpdateAreas depends on the order of normalAreaIdList to reveal the area after an unlocked
	/// one; OnAreaAnimation treats area ids below 200 as normal areas.
	/// </summary>
	public static int[] normalAreaIdList = new int[]{101, 102, 103, 104, 105};
	public static int[] eventAreaIdList = new int[]{201, 301, 302, 303, 304, 351};
	/// <summary>
	/// 宠物 与 英雄存在同一节点
	/// </summary>
	public GameObject roleObject;
	
	//英雄军团所在的地图位置
	public StageVO heroGroupStandStage;
	
	/// <summary>
	/// Starts at 101 and is overwritten by HeroToTargetStage; MoveToTargetArea uses it when asked
	/// for area 0.
	/// </summary>
	public int currentArea = normalAreaIdList[0];
	
	public UIScrollList scrollList;
	
	/// <summary>
	/// Area id to its page index in scrollList.itemList, rebuilt by UpdateAreaPosition;
	/// MoveToTargetArea does nothing while it is null or empty.
	/// </summary>
	Dictionary<int,int> areaIdToIndexDic;
	
	#region Init
	void Awake(){
		Init();
	}
	
	/// <summary>
	/// 初始化
	/// </summary>
	public override void Init() {
		// Listeners are registered before any object is built.
		base.Init();
		RegistEvents();
		backgroundObject = CreateGameObject("Area/AreaBackground");
		backgroundObject.transform.parent = transform;
		// A z of 200 pushes the background behind the area list.
		backgroundObject.transform.localPosition = Vector3.zero + new Vector3(0, 0, 200);
		backgroundObject.transform.localScale = Vector3.one;
		
		uiCoverObject = transform.FindChild("UICover").gameObject;
		areaListObject = transform.FindChild("AreaList").gameObject;
		areaListObject.transform.parent = transform;
		areaListObject.transform.localPosition = Vector3.zero;
		areaListObject.transform.localScale = Vector3.one;
		//设置动态裁剪面板（拖拽列表时会触发裁剪面板范围重绘问题）
		areaListObject.GetComponent<UIPanel>().clipRange = new Vector4(0, 0,iScreenWidth - 10, iScreenHeight - 10);
		
		cacheAreaList = new Hashtable();
		
		// During tutorial steps up to 7 the saved stage is cleared, so UpdateHeroGroup cannot
		// restore it and falls back to a fixed stage.
		if(Global.UserData.tutorial <= 7) {
			Global.UserData.local_data.lastStage = 0;
		}
		scrollList = areaListObject.GetComponent<UIScrollList>();
		// Polls the centered page once a second, starting after one second.
		InvokeRepeating("CheckCurrentAreaIndex",1,1);
	}
	#endregion
	
	/// <summary>
	/// Both area lists must be built before UpdateAreaPosition reads them, and UpdateHeroGroup
	/// needs areaObjectList[0]. The stand stage that UpdateHeroGroup sets is what MoveToTargetArea
	/// then jumps to, with time 0.
	/// </summary>
	public override void UpdateData() {
		base.UpdateData();
		GUIController.Instance.OnMainLoad();
		GUIController.Instance.mainObject.GetComponent<UIMainview>().ShowCover();
		ShowUICover();
		UpdateEvents();
		UpdateAreas();
		UpdateAreaPosition();
		// After a boat stage the stand stage is left as is here; UpdateHeroGroup uses
		// boatStayStage instead.
		if(Global.CurrentStageInfo != null && !Global.CurrentStageInfo.IsBoatStage) {
			heroGroupStandStage = Global.CurrentStageInfo.Stage;
		}
		areaListObject.transform.FindChild("Grid").GetComponent<UICenterOnChild>().enabled = true;
		scrollList.Run(false);
		
		UpdateHeroGroup();
		PreLoadUserWeapon2DTex();
		MoveToTargetArea(heroGroupStandStage.AreaId,0);
		CheckBattleHelper();
	}
	
	/// <summary>
	/// An area is shown if it is unlocked or if it directly follows an unlocked one. With
	/// unlockAreas {101, 102}: 101 sets loop to 102, 102 sets loop to 103, 103 is locked but equals
	/// loop and is shown, 104 is not. If 105 is unlocked, loop becomes 0 and nothing more is added.
	/// </summary>
	void UpdateAreas() {
		GameObject areaObject = null;
		bool isBeginCopy = false;
		areaObjectList = new List<GameObject>();
		int loop = 0;
		for(int i = 0; i < normalAreaIdList.Length; i++) {
			bool isUnlockArea = false;
			int areaId = normalAreaIdList[i];
			if(UTools.InArray(areaId, Global.UserData.unlockAreas)) {
				if(i < normalAreaIdList.Length - 1) {
					loop = normalAreaIdList[i + 1];
				} else {
					loop = 0;
				}
				isUnlockArea = true;
			} else if(loop == areaId) {
				isUnlockArea = true;
			}
			
			if(isUnlockArea) {
				if(UTools.InArray(areaId.ToString(), cacheAreaList)){//缓存地图
					areaObject = cacheAreaList[(areaId).ToString()] as GameObject;
					if(!isBeginCopy) {
						isBeginCopy = true;
					}
				} else {
					
					// Newly built areas are parented to the Grid and cached. They get a 1355x768
					// collider and UIDragPanelContents, so a drag on the area scrolls the list.
					areaObject = CreateGameObject("Area/Area" + areaId.ToString());
					areaObject.transform.parent = areaListObject.transform.FindChild("Grid");
					areaObject.transform.localScale = Vector3.one;
					cacheAreaList[areaId.ToString()] = areaObject;
					
					BoxCollider areaCollider = areaObject.AddComponent<BoxCollider>();
					areaCollider.size = new Vector3(1355,768,1);
					areaObject.AddComponent<UIDragPanelContents>();
					// The child is named from the last digit of the id, so area 103 looks up
					// "Area3".
					Transform ruin = areaObject.transform.FindChild("Area" + (areaId%10).ToString());
					ruin.localScale = new Vector3(90f,90f,1);
				}
				// Cached and new areas are both refreshed and listed.
				AreaView areaView = areaObject.GetComponent<AreaView>();
				areaView.areaId = (areaId );
				areaView.UpdateData();
				areaObjectList.Add(areaObject);
			}	
		}	
	}
	
		
	/// <summary>
	/// Same build-or-reuse scheme as UpdateAreas, for each event area IsEventAreaOpen allows, using
	/// prefab "Area/AreaEvent" plus the id; position is reset to zero and the "Envet" child
	/// rescaled on every refresh.
	/// </summary>
	void UpdateEvents() {
		GameObject areaObject = null;
		eventObjectList = new List<GameObject>();
		int index = 0;
		foreach(int id in eventAreaIdList) {
			if(Global.UserData.IsEventAreaOpen(id)) {
				if(UTools.InArray(id.ToString(), cacheAreaList)){//缓存地图
					areaObject = cacheAreaList[(id).ToString()] as GameObject;
				
				} else {
				
					areaObject = CreateGameObject("Area/AreaEvent" + id.ToString());
					areaObject.transform.parent = areaListObject.transform.FindChild("Grid");
					areaObject.transform.localScale = Vector3.one;
					cacheAreaList[id.ToString()] = areaObject;
					BoxCollider areaCollider = areaObject.AddComponent<BoxCollider>();
					areaCollider.size = new Vector3(1355,768,1);
					areaObject.AddComponent<UIDragPanelContents>();
				}
				AreaView areaView = areaObject.GetComponent<AreaView>();
				areaView.areaId = id;
				areaView.UpdateData();
				Transform ruin = areaObject.transform.FindChild("Envet");
				ruin.localScale = new Vector3(90f,90f,1);
				Transform grid = areaObject.transform.FindChild("Stages");
				areaObject.transform.localPosition = Vector3.zero;
				eventObjectList.Add(areaObject);
				index++;
			}
		}
	}
	
	/// <summary>
	/// Event areas go first in reverse order, then normal areas. With events [201, 301] and areas
	/// [101, 102], the pages are 301 at 0, 201 at 1, 101 at 2 and 102 at 3, each at x = page ×
	/// iScreenWidth. The two id lists share no ids, so the dictionary Add calls do not collide.
	/// </summary>
	void UpdateAreaPosition() {
		scrollList.itemList = new List<GameObject>();
		int max = eventObjectList.Count + areaObjectList.Count;
		int j = 0;
		areaIdToIndexDic = new Dictionary<int, int>();
		for(int i = eventObjectList.Count - 1; i >= 0; i--) {
			GameObject areaObject = eventObjectList[i];
			AreaView areaView = areaObject.GetComponent<AreaView>();
			areaView.localPosition = (float)j * new Vector3(iScreenWidth, 0, 0);
			scrollList.itemList.Add(areaObject);
			areaIdToIndexDic.Add(areaView.areaId, j);
			j++;
		}
		for(int i = 0; i < areaObjectList.Count; i++) {
			GameObject areaObject = areaObjectList[i];
			AreaView areaView = areaObject.GetComponent<AreaView>();
			areaView.localPosition = (float)j * new Vector3(iScreenWidth, 0, 0);
			scrollList.itemList.Add(areaObject);
			areaIdToIndexDic.Add(areaView.areaId, j);
			j++;
		}
	}

	/// <summary>
	/// Rebuilds the hero group from the equipped hero, weapon and princess. Its stand stage is
	/// chosen in this order: the boat stay stage, the stage already held, the saved lastStage if
	/// the user has it, else area 101 stage 1. Each branch then reparents the hero to that stage's
	/// area.
	/// </summary>
	void UpdateHeroGroup() {
		if(roleObject != null) {
			Destroy(roleObject);
		}
		roleObject = UFactory.CreateAreaHeroGroup(Global.UserData.hero_id, Global.UserData.user_equiped.weapon_id, Global.UserData.user_equiped.princess_id);
		// Temporary parent until HeroToTargetStage moves it to the right area.
		roleObject.transform.parent = areaObjectList[0].transform;
		roleObject.transform.localScale = Vector3.one * 150;
		if(Global.CurrentStageInfo != null && Global.CurrentStageInfo.IsBoatStage && Global.CurrentStageInfo.boatStayStage != null) {
			heroGroupStandStage = Global.CurrentStageInfo.boatStayStage;
			HeroToTargetStage(false);
		} else if(heroGroupStandStage != null) {
			HeroToTargetStage(false);
		} else if(Global.UserData.local_data.lastStage > 0 && Global.UserData.GetUserStage(Global.UserData.local_data.lastStage) != null) {
			heroGroupStandStage = GameConfig.GetStageById(Global.UserData.local_data.lastStage);
			HeroToTargetStage(false);
		} else {
			heroGroupStandStage = GameConfig.GetStageByAreaIdAndNumber(101, 1);
			HeroToTargetStage(false);
		}
		
		if(roleObject != null) {
			// Tap target on the hero: a box 0.8 units wide raised by 0.4, on the GUI camera layer,
			// that sends OnRoleTap.
			GameObject collider = new GameObject("Button");
			BoxCollider areaCollider = collider.AddComponent<BoxCollider>();
			areaCollider.size = Vector3.one  * 0.8f;
			areaCollider.center = new Vector3(0, 0.4f, 0);
			collider.transform.parent = roleObject.transform;
			collider.transform.localPosition = Vector3.zero;
			collider.transform.localScale = Vector3.one;
			collider.layer = Global.GUICamera.gameObject.layer;
			UIButton uibutton = collider.AddComponent<UIButton>();
			uibutton.enabled = true;
			AddButtonMessage(collider, "OnRoleTap");
		}
	}
	
	/// <summary>
	/// Queues the 2D atlas bundles of the equipped weapon, accessory and princess items.
	/// </summary>
	void PreLoadUserWeapon2DTex() {
		Bundle2DController.Instance.Add("bundle_ui_weapon_" + Global.UserData.user_equiped.weapon.Item.AtlasId.ToString());
		Bundle2DController.Instance.Add("bundle_ui_weapon_" + Global.UserData.user_equiped.acce.Item.AtlasId.ToString());
		Bundle2DController.Instance.Add("bundle_ui_weapon_" + Global.UserData.user_equiped.princess.Item.AtlasId.ToString());
	}
	
	/// <summary>
	/// If the last battle used a helper who is not yet a friend, OnAreaAnimation waits for the
	/// friend dialog to close via AddFriendOver; otherwise it starts at once.
	/// </summary>
	void CheckBattleHelper() {
		if(Global.CurrentStageInfo != null && 
			Global.CurrentStageInfo.helper.uid > 0 && 
			!Global.UserData.CheckFriendByUid(Global.CurrentStageInfo.helper.uid)) {
			TutorialController.Instance.OnDo("tutorial_check_friend");
			GUIController.Instance.OnApplyFriendOpen(Global.CurrentStageInfo.helper, new GUIController.OnOverDelegate(AddFriendOver));
			return;			
		} 
		StartCoroutine(OnAreaAnimation());
	}
	
	void AddFriendOver(object obj) {
		StartCoroutine(OnAreaAnimation());
	}
	
	/// <summary>
	/// Resetting got_daily_bonus to 0 stops THelpTask from opening the bonus again.
	/// </summary>
	void OnDailyBonus() {
		GameObject bonusObject = UIGameRoot.Add("UI/UIDailyBonus");
		UIDailyBonusView bonusView = bonusObject.GetComponent<UIDailyBonusView>();
		bonusView.Open();
		Global.UserData.got_daily_bonus = 0;
	}
	
	/// <summary>
	/// After the tutorial, and only with areas built, the cover is hidden in the server callback;
	/// otherwise it is hidden right away.
	/// </summary>
	public void OnSpecialBonusUpdate() {
		if(Global.UserData.tutorial > 7 && areaObjectList != null && areaObjectList.Count > 0) {
			GameAPI.SpecialBonusStage(new API.ReturnDelegate(OnSpecialBonusUpdate_CallBack));
			return;
		}
		HideUICover();
	}
	
	/// <summary>
	/// The cover is hidden whatever the result code; only a code of 0 clears the boat areas and
	/// broadcasts the stand stage.
	/// </summary>
	void OnSpecialBonusUpdate_CallBack(APIInfo info) {
		if(info.code == 0) {
			Global.UserData.user_boat_areas = new List<int>();
			SendEvent("bonus_stage_update", heroGroupStandStage);
		}
		HideUICover();
	}
	
	/// <summary>
	/// Forwards a tap on the hero to the stage view it stands on.
	/// </summary>
	void OnRoleTap() {
		if(heroGroupStandStage != null && heroGroupStandStage.Id > 0) {
			GetStageViewByStage(heroGroupStandStage).OnTap();
		}
	}
	
	/// <summary>
	/// Searches normal areas when the stage's area is in normalAreaIdList, else event areas,
	/// matching on stage id; returns null when no view matches.
	/// </summary>
	StageView GetStageViewByStage(StageVO stage) {
		if(UTools.InArray(stage.AreaId, normalAreaIdList)) {
			foreach(GameObject areaObject in areaObjectList) {
				AreaView areaView = areaObject.GetComponent<AreaView>();
				foreach(GameObject stageObject in areaView.stageList) {
					StageView stageView = stageObject.GetComponent<StageView>();
					if(stageView.vo.Id == stage.Id) {
						return stageView;
					}
				}
			}
		} else {
			foreach(GameObject areaObject in eventObjectList) {
				AreaView areaView = areaObject.GetComponent<AreaView>();
				foreach(GameObject stageObject in areaView.stageList) {
					StageView stageView = stageObject.GetComponent<StageView>();
					if(stageView != null && stage != null && stageView.vo != null && stageView.vo.Id == stage.Id) {
						return stageView;
					}
				}
			}
		}
		return null;
	}
	
	
	
	/// <summary>
	/// A non-null CurrentStageInfo means a return from battle, where battle_result 0 is a win;
	/// without it the map was entered otherwise and only the tutorial position is set.
	/// </summary>
	IEnumerator OnAreaAnimation() {
		if(Global.CurrentStageInfo != null) {
			if(Global.CurrentStageInfo.battle_result == 0) {
				roleObject.GetComponent<HeroGroup>().CurrentState = HeroGroupActFSM.States.Win;
			} else {
				roleObject.GetComponent<HeroGroup>().CurrentState = HeroGroupActFSM.States.Lose;
			}
			// The unlock animation plays only after a won, non-boat battle that unlocked a stage.
			if(!Global.CurrentStageInfo.IsBoatStage && Global.UserData.unlock_stage > 0 && !Global.CurrentStageInfo.IsBoatStage && Global.CurrentStageInfo.battle_result == 0) {
				//unlock stage animation
				StageVO unlockStage = GameConfig.GetStageById(Global.UserData.unlock_stage);
				if(unlockStage.AreaId < 200) {
					// The position in normalAreaIdList is used as the index into areaObjectList,
					// and stage Number is 1-based within stageList.
					int areaIndex = GetIndexInArray(normalAreaIdList, unlockStage.AreaId);
					GameObject targetObject = areaObjectList[areaIndex].GetComponent<AreaView>().stageList[unlockStage.Number - 1];
					
					targetObject.GetComponent<StageView>().stageId = Global.UserData.unlock_stage;
					heroGroupStandStage = unlockStage;
					// The unlocked stage is saved as lastStage so UpdateHeroGroup can restore it
					// later.
					Global.UserData.local_data.lastStage = heroGroupStandStage.Id;
					GameAPI.SaveLocalData();
					HeroToTargetStage(true);
		
					AudioController.Instance.AddSound("UI/12 Stage clear");
					// Plays the effect 80 units under the stage, scaled by 13.5, then shows the
					// stage after 1 second and restores its scale after another.
					ParticleEffect("NewStageOpen", (targetObject.transform.localPosition - new Vector3(0, 80, 0)) * 13.5f);
					yield return new WaitForSeconds(1);
					targetObject.GetComponent<StageView>().Show();
					yield return new WaitForSeconds(1);
					targetObject.GetComponent<StageView>().ReturnToScale();
					
				}
			}
			yield return new WaitForSeconds(0.5f);
		} else {//在关卡内显示新英雄
			CheckTutorialHeroPosition();
		}
		TutorialController.Instance.OnDo("tutorial_area_init_complete");
		
		if(Global.UserData.tutorial == 2) {
			GUIController.Instance.OnStoryDialogOpen(2, new GUIController.OnOverDelegate(OnDialog2Over));
		} else if(Global.UserData.tutorial == 3) {
			GUIController.Instance.OnStoryDialogOpen(3, null);
		}
		// THelpTask must run before CurrentStageInfo is cleared, since it branches on it; clearing
		// it makes the next UpdateData skip the battle result.
		THelpTask();
		//战斗结果已展示
		Global.CurrentStageInfo = null;
		AchievementController.Instance.CheckNewAchievement();
		OnSpecialBonusUpdate();
	}
	

	
	/// <summary>
	/// Builds a display-only weapon with item 3 and rarity 6, named after the follower of job 3,
	/// for the member-get popup.
	/// </summary>
	void OnDialog2Over(object obj) {
		UserWeaponVO vo = new UserWeaponVO();
		vo.item_id = 3;
		vo.Item.Name = GameConfig.GetCharacterById(GameConfig.GetJobById(vo.item_id).FollowerId).Name;
		vo.Item.Rarity = 6;
		GUIController.Instance.OnPopupAnimationOpen(vo, UIPopupAnimationView.TitleType.MemberGet);
	}
	
	/// <summary>
	/// Tutorial steps 1, 2 and 4 put the hero on stages 1, 2 and 3 of area 101; other steps leave
	/// the stand stage unchanged.
	/// </summary>
	void CheckTutorialHeroPosition() {
		switch(Global.UserData.tutorial) {
		case 1:
			heroGroupStandStage = GameConfig.GetStageByAreaIdAndNumber(101, 1);
			HeroToTargetStage(false);
			break;
		case 2:
			heroGroupStandStage = GameConfig.GetStageByAreaIdAndNumber(101, 2);
			HeroToTargetStage(false);
			break;
		case 4:
			heroGroupStandStage = GameConfig.GetStageByAreaIdAndNumber(101, 3);
			HeroToTargetStage(false);
			break;
		}
	}
	
	
	/// <summary>
	/// After a battle, the rating prompt opens when one of the listed stages was just unlocked and
	/// rating is 0; otherwise the daily bonus and news open once the tutorial is past step 7.
	/// </summary>
	void THelpTask() {
		if(Global.CurrentStageInfo != null) {
			if(UTools.InArray(Global.UserData.unlock_stage, new int[]{10201,10301,10401,10501}) 
				&& Global.UserData.rating == 0) {
				GUIController.Instance.OnRatingOpen();
			}
		} else {//登录时会调用
			if(Global.UserData.got_daily_bonus == 1 && Global.UserData.tutorial > 7){
				OnDailyBonus();	
				GUIController.Instance.OnNewsOpen();
			}			
		}
	}
	
	/// <summary>
	/// Stores the rank for EnterChooseHelper; with fewer than 4 available helpers it shows loading
	/// and fetches the helper list first.
	/// </summary>
	public void OnRankChoose(int rankId) {
		enterRankId = rankId;
		if(Global.UserData.GetAvailableRandomHelpers().Count < 4) {
			GUIController.Instance.OnLoadingOpen(string.Empty, true);
			GameAPI.HelperList(new API.ReturnDelegate(OnRankChoose_CallBack));
		} else {
			EnterChooseHelper();
		}
	}
	
	void OnRankChoose_CallBack(APIInfo info) {
		GUIController.Instance.OnLoadingClose();
		if(info.code == 0) {
			EnterChooseHelper();
				
		} else {
			Alert(AlertType.ServerError, info);
		}
	}
	/// <summary>
	/// 进入选助手
	/// </summary>
	void EnterChooseHelper() {
			// Ranks that cost coins open the event coin dialog; the others go straight to helper
			// choice.
			GUIController.Instance.mainObject.GetComponent<UIMainview>().OnRankClose();
			RankVO vo = GameConfig.GetRankById(enterRankId);
			if(vo.CostCoins > 0) {
				GUIController.Instance.OnEventCoinOpen(enterRankId);
			} else {
				GUIController.Instance.OnChooseHelperOpen(enterRankId);
			}
	}
	
	int enterRankId;
	
	/// <summary>
	/// Linear search for the first match; an id that is absent gives 0, the first slot.
	/// </summary>
	public int GetIndexInArray(int[] list, int id) {
		int rt = 0;
		for(int i = 0; i < list.Length; i++) {
			if(id == list[i]) {
				rt = i;
				break;
			}
		}
		return rt;
	}
	
	/// <summary>
	/// Same as above but matches AreaView.areaId, so each element needs an AreaView.
	/// </summary>
	public int GetIndexInArray(List<GameObject> list, int id) {
		int rt = 0;
		for(int i = 0; i < list.Count; i++) {
			if(id == list[i].GetComponent<AreaView>().areaId) {
				rt = i;
				break;
			}
		}
		return rt;
	}
	
	//-----ui
	public void ShowUICover() {
		// The cover is looked up again if the reference was lost.
		if(uiCoverObject == null) {
			uiCoverObject = transform.FindChild("UICover").gameObject;
		}
		uiCoverObject.SetActive(true);
		
	}
	
	public void HideUICover() {
		GUIController.Instance.OnLoadingClose();
		GUIController.Instance.mainObject.GetComponent<UIMainview>().HideCover();
		if(uiCoverObject == null) {
			uiCoverObject = transform.FindChild("UICover").gameObject;
		}
		// If deactivating the cover throws, a connection error alert is shown whose button quits
		// the game.
		try {
		uiCoverObject.SetActive(false);
		} catch(Exception) {
			Alert(L("alertConnectError2"), new GUIController.BtnCallBack(GameController.Instance.Quit));
		}
	}
	
	/// <summary>
	/// A null stand stage falls back to the first configured stage. The hero is parented to the
	/// page holding the stage's area (page 0 if absent) and placed at child "Stages/&lt;Number&gt;"
	/// offset by (100, -30, -300). With moveCamera and page 2, the list moves to x = -2 ×
	/// iScreenWidth and the clip x to 2 × iScreenWidth, so the visible region stays on that page.
	/// </summary>
	public void HeroToTargetStage(bool moveCamera = true) {
		StageVO stageVO = heroGroupStandStage;
		int index = 0;
		if(stageVO == null) {
			stageVO = GameConfig.stageList[0];
		}
		currentArea = stageVO.AreaId;
		if(scrollList != null) {
			index = GetIndexInArray(scrollList.itemList, stageVO.AreaId);
			roleObject.transform.parent = scrollList.itemList[index].transform;
			roleObject.transform.localPosition = scrollList
				.itemList[index].transform.FindChild("Stages/" + stageVO.Number.ToString())
				.localPosition + new Vector3(100f, -30f, -300f);
		
			if(moveCamera) {
				SetLocalX(areaListObject, -1 * index * this.iScreenWidth);
				UIPanel panel = areaListObject.GetComponent<UIPanel>();
				panel.clipRange = new Vector4(index * this.iScreenWidth, panel.clipRange.y, 
					panel.clipRange.z, panel.clipRange.w);
			}
		}		
	}
	
	/// <summary>
	/// Destroys the background and all shown area objects, then this component.
	/// </summary>
	public void Clear() {
		Destroy(backgroundObject);
		for(int i = areaObjectList.Count - 1; i >= 0; i--) {
			Destroy(areaObjectList[i]);
		}
		for(int i = eventObjectList.Count - 1; i >= 0; i--) {
			Destroy(eventObjectList[i]);
		}
		areaObjectList.Clear();
		eventObjectList.Clear();
		Destroy(this);
	}
	
	/// <summary>
	/// 移动至目标区域
	/// </summary>
	public void MoveToTargetArea(int areaId, float time = 0.2f) {
		if(scrollList == null) {
			return;
		}
		if(areaId == 0) areaId = currentArea;
		if(areaIdToIndexDic != null && areaIdToIndexDic.Count > 0) {
			if(areaIdToIndexDic.ContainsKey(areaId)){
				scrollList.MoveToTarget(areaIdToIndexDic[areaId],time);
			} else {
				scrollList.MoveToTarget(areaIdToIndexDic[101],time);
			}
		}
	}
	
	/// <summary>
	/// Closes the rank panel whenever the centered page changes.
	/// </summary>
	void CheckCurrentAreaIndex() {
		if(scrollList != null && scrollList.uiCenter != null && GUIController.Instance.mainObject != null){
			int index = scrollList.uiCenter.index;
			if(currentIndex != index) {
				GUIController.Instance.mainObject.GetComponent<UIMainview>().OnRankClose();
			}
			currentIndex = index;
		} 
	}
	
	int currentIndex;
	#region event
	void RegistEvents() {
		AddListener("weapon_selected", new eventCallback(_OnUpdateHeroGroup));
		AddListener("stage_tap", new eventCallback(_OnStageTap));
	}
	
	void _OnUpdateHeroGroup(object obj) {
		UserWeaponVO vo = (UserWeaponVO)obj;
		// Only item types 1 and 3 rebuild the hero group; the payload must be a UserWeaponVO.
		if(vo.Item.iType == 1 || vo.Item.iType == 3) {
			UpdateHeroGroup();
		}
		
	}
	
	void _OnStageTap(object obj) {
		// The payload is a stage id.
		heroGroupStandStage = GameConfig.GetStageById((int)obj);
		HeroToTargetStage(false);
	}
	#endregion
	
}
