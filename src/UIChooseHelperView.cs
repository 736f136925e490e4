/*
 * Pre-battle screen for picking a helper. Open loads the rank config and, if no helper is
 * available, starts the stage at once; otherwise it fills twelve reused slots and slides in.
 * Tapping a helper hides this view behind a confirm dialog. Cancelling slides it back, and
 * confirming starts the stage with that helper's uid. isHide keeps Closed from running its close
 * steps while the view is only hidden for the dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIChooseHelperView : UIContainer {

	public GameObject listObject;
	public UISprite star1Sprite;
	public UISprite star2Sprite;
	public UISprite star3Sprite;
	public UILabel nameLab;
	public UILabel battleInfoLab;
	public UnityEngine.GameObject[] filterObjects;
	/// <summary>
	/// Set before Open; used to look up the stage id, number, area and boat flag.
	/// </summary>
	public int rankId;
	/// <summary>
	/// Stage id stored on the stage info when the stage is a boat stage.
	/// </summary>
	public int boatStayStage;
	
	
	private RankVO rankVO;
	private int fid;
	private GameObject[] helperList;
	/// <summary>
	/// True while the confirm dialog covers this view.
	/// </summary>
	private bool isHide = false;
	
	private void Awake () {
		Init();
	}

	public override void Init () {
		AddTitle(L("TitleChooseFriend"),UITitle.TitleType.None);
		// Twelve slots are made once and reused, so helpers beyond the twelfth are not shown.
		helperList = new GameObject[12];
		for(int i = 0; i < helperList.Length; i ++) {
			GameObject goObj = CreateGameObject("UI/UIUserHelper");
			goObj.transform.parent = listObject.transform.FindChild("DragList");
			// Two columns 420 apart and rows 195 apart: slot 0 sits at (-210, 195) and slot 3 at
			// (210, 0).
			goObj.transform.localPosition = new Vector3(-210 + 420 * (i % 2), 195 - 195 * (i/2), -0.5f);
			goObj.transform.localScale = Vector3.one;
			helperList[i] = goObj;
		}
		base.Init();
		AddButtonMessage(filterObjects[0], "OnFilter1Tap");
		AddButtonMessage(filterObjects[1], "OnFilter2Tap");
		AddButtonMessage(filterObjects[2], "OnFilter3Tap");
	}
	
	public override void Open() {
		base.Open();
		rankVO = GameConfig.GetRankById(rankId);
		List<HelperVO> helpers = Global.UserData.GetAvailableHelpers();
		if(helpers.Count == 0) {
			// With no helpers the body stays hidden and the stage starts immediately with helper
			// uid 0.
			bodyObject.SetActive(false);
			OnStageBegin();
		} else {
			UpdateData();
			isHide = false;
			bodyObject.SetActive(false);
			// MoveIn runs 0.1 s after the body is hidden.
			Invoke("MoveIn", 0.1f);
		}
		
		//额外书挂哪些关卡加金币宝箱奖励
		if(UTools.InArray(rankVO.StageId, Global.UserData.bonus_stage.coin_stage)){
			battleInfoLab.text = L("labDoubleCoins");
		} else if(UTools.InArray(rankVO.StageId, Global.UserData.bonus_stage.chest_stage)){
			battleInfoLab.text = L("labDoubleChests");
		}
	}
	
	public override void Closed() {
		// Skips the close steps while the view is only hidden for the confirm dialog.
		if(!isHide) {
			base.Closed();
			TutorialController.Instance.OnDo("tutorial_area_init_complete");
			GUIController.Instance.OnChooseHelperClose();
		}
	}
	
	protected override void OnMoveInFinish(UITweener tweener) {
		base.OnMoveInFinish(tweener);
		TutorialController.Instance.OnDo("tutorial_choose_helper_open");
	}
	
	public override void UpdateData () {
		base.UpdateData ();
		UserStageVO userStageVO = Global.UserData.GetUserStage(rankVO.StageId);
		if(userStageVO != null) {
			// The mission entry for the 1-based rank number holds one character per star; "0" is
			// dark and anything else is lit, so "101" lights stars 1 and 3.
			string star = userStageVO.mission[rankVO.Number - 1];
			string star1 = star.Substring(0,1);
			string star2 = star.Substring(1,1);
			string star3 = star.Substring(2,1);
			if(star1 == "0") {
				star1Sprite.spriteName = "StarDark";
			} else {
				star1Sprite.spriteName = "StarLight";
			}
			
			if(star2 == "0") {
				star2Sprite.spriteName = "StarDark";
			} else {
				star2Sprite.spriteName = "StarLight";
			}
			
			if(star3 == "0") {
				star3Sprite.spriteName = "StarDark";
			} else {
				star3Sprite.spriteName = "StarLight";
			}
		}
		
		// A refresh always uses the unfiltered helper list, whichever filter was last chosen.
		InitHelperList(Global.UserData.GetAvailableHelpers());
		if(rankVO.isBoat) {
			nameLab.text = L("labBoat");
		} else {
			nameLab.text = rankVO.Area.Name + L("labBattleNumber").Replace("%num%",rankVO.Stage.Number.ToString());
		}
	}
	
	private void InitHelperList(List<HelperVO> list) {
		for(int i = 0; i < helperList.Length; i++){
			GameObject helper = helperList[i];
			// Slots past the end of the list are hidden.
			if(list.Count > i){
				helper.SetActive(true);
				UIUserHelper itemView = helper.GetComponent<UIUserHelper>();
				itemView.vo = list[i].user_info;
				itemView.isFriend = list[i].is_friend;
				itemView.ticketNumber = list[i].get_ticket;
				// Removing the handler before adding it keeps one OnFriendTap per slot
				// across refreshes and filters.
				itemView.onTap -= OnFriendTap;
				itemView.onTap += OnFriendTap;
				itemView.UpdateData();
			} else {
				helper.SetActive(false);
			}
		}
	}
	
	public void OnFriendTap(UserInfoVO vo) {
		GUIController.Instance.OninfoConfirmOpen(rankId, vo, OnInfoConfrimOver);
		
		isHide = true;
		MoveOut();
	}
	
	private void OnInfoConfrimOver(System.Object obj) {
		// null means the confirm dialog was cancelled; anything else is the chosen UserInfoVO.
		if(obj == null) {
			isHide = false;
			MoveIn();
		} else {
			// Starts only when no stage info is set, so a second confirm while a stage is set does
			// nothing.
			if(Global.CurrentStageInfo == null) {
				UserInfoVO vo = (UserInfoVO)obj;
				fid = vo.uid;
				OnStageBegin(fid);
			}
		}
	}
	
	private void OnFilter1Tap() {
		// Each filter fetches helpers for its own category and marks only its own tab as enabled.
		InitHelperList(Global.UserData.GetAvailableHelpers(1));
		filterObjects[0].GetComponentInChildren<UISprite>().spriteName = "MailCateEnable";
		filterObjects[1].GetComponentInChildren<UISprite>().spriteName = "MailCateDisable";
		filterObjects[2].GetComponentInChildren<UISprite>().spriteName = "MailCateDisable";
	}
	
	private void OnFilter2Tap() {
		InitHelperList(Global.UserData.GetAvailableHelpers(2));
		filterObjects[0].GetComponentInChildren<UISprite>().spriteName = "MailCateDisable";
		filterObjects[1].GetComponentInChildren<UISprite>().spriteName = "MailCateEnable";
		filterObjects[2].GetComponentInChildren<UISprite>().spriteName = "MailCateDisable";
	}
	
	private void OnFilter3Tap() {
		InitHelperList(Global.UserData.GetAvailableHelpers(3));
		filterObjects[0].GetComponentInChildren<UISprite>().spriteName = "MailCateDisable";
		filterObjects[1].GetComponentInChildren<UISprite>().spriteName = "MailCateDisable";
		filterObjects[2].GetComponentInChildren<UISprite>().spriteName = "MailCateEnable";
	}
	
	private void OnStageBegin(int helpUid = 0) {
		// Replaces any previous stage info.
		Global.CurrentStageInfo = new StageInfoVO();
		//rank_id
		Global.CurrentStageInfo.rank_id = this.rankId;
		Global.CurrentStageInfo.stage_id = rankVO.StageId;
		//helper
		Global.CurrentStageInfo.helper.uid = helpUid;
		//船上关卡
		if(Global.CurrentStageInfo.IsBoatStage) {
			Global.CurrentStageInfo.boatStayStage = GameConfig.GetStageById(boatStayStage);
		}
		
		// The stage start is signalled as an event; this view does not close itself here.
		SendEvent("stage_begin");
	}
}
