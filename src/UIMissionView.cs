/*
 * Drives the mission screen, which has a story tab with one panel, a daily tab with a stack of
 * reusable panels, and a sub tab that only hides content. Open starts a once-per-second counter,
 * splits the user's missions by type into three lists, then selects the story tab. When a daily
 * mission is finished or skipped, its entry leaves the working list, a coroutine slides its panel
 * out and shifts the lower panels up, and a delegate may supply a replacement that is appended.
 * The panels are then rebound from the working list. Finishing a story mission requests its reward
 * from the server and shows a reward popup; on success the mission data is rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMissionView : UIContainer
{
	public UIMissionTab tab1;
	public UIMissionTab tab2;
	public UIMissionTab tab3;
	
	public UILabel timerLabel;
	public UILabel countDownLabel;
	public Transform missionGroup;
	
	/// <summary>
	/// isOnTiming keeps the OnTiming loop running; timeStamp is the tick count shown in
	/// countDownLabel.
	/// </summary>
	private bool isOnTiming;
	private int timeStamp;
	
	/// <summary>
	/// Built lazily with four panels. Slots 0-2 show missions and slot 3 is a spare that receives a
	/// replacement mission while the stack is moving.
	/// </summary>
	private List<UIMissionContentPanel> panelList;
	private UIMissionStoryPanel storyPanel;
	
	public List<UserMissionVO> dailyMissionList;
	public List<UserMissionVO> storyMissionList;
	public List<UserMissionVO> subMissionList;
	/// <summary>
	/// Working copy of the daily missions on display, in slot order; completions remove from it and
	/// replacements append to it.
	/// </summary>
	private List<UserMissionVO> curMissionVOList;
	
	/// <summary>
	/// Both delegates receive the finished mission id and return the next mission to show, or null
	/// for none.
	/// </summary>
	public delegate UserMissionVO OnMissionCompleteHandler (int missionId);
    public delegate UserMissionVO OnMissionSkipHandler(int missionId);

    public OnMissionCompleteHandler onMissionComplete;
	public OnMissionSkipHandler onMissionSkip;

	/// <summary>
	/// Slot i sits at y = panelStartY + panelIncY * i, so slots 0-3 are at y 100, -60, -220 and
	/// -380; panelOutX is the x a finished panel slides to.
	/// </summary>
	private int panelOutX = 940;
	private int panelStartY = 100;
	private int panelIncY = -160;
	
	void Awake()
	{
		Init();
	}
	
	/// <summary>
	/// The title is added before base.Init. Only tab1 is wired to OnTabClicked here; tab2 and tab3
	/// are switched off.
	/// </summary>
	public override void Init()
	{
		var title = L("labMission");
		AddTitle(title, UITitle.TitleType.None, false);
		base.Init();
		
		tab2.Active = false;
		tab3.Active = false;

		isOnTiming = false;

		tab1.id = 1;
		tab1.onTabClicked = OnTabClicked;
		tab1.labelText = "Story";
		tab1.Init();
	}
	
	/// <summary>
	/// InitMissionData must run before OnTabClicked(1), because ShowStoryMission reads
	/// storyMissionList.
	/// </summary>
	public override void Open()
	{
		base.Open ();
		StartTimer();
		InitMissionData();
		OnTabClicked(1);
		MoveIn();

		GAIState.Send ("mission", "open");
	}
	
	public override void Closed()
	{
		base.Closed ();
		GUIController.Instance.OnMissionClose();
	}
	
	public override void OnCloseTap()
	{
		base.OnCloseTap ();
		// Hiding the panels and stopping the coroutine leaves nothing updating after the view
		// closes.
		HideAllMissionPanels();
		StopTimer();
	}
	
	/// <summary>
	/// Every tab is deselected first, so only one stays selected. An id other than 1-3 leaves all
	/// tabs deselected and the content unchanged.
	/// </summary>
	private void OnTabClicked(int id)
	{
		tab1.Selected = false;
		tab2.Selected = false;
		tab3.Selected = false;
		
		switch(id){
		case 1:
			Debug.Log(">>>>>>>>>>>>> Click Tab1");
			tab1.Selected = true;
			ShowStoryMission();
			break;
		case 2:
			Debug.Log(">>>>>>>>>>>>> Click Tab2");
			tab2.Selected = true;
			ShowDailyMission();
			break;
		case 3:
			Debug.Log(">>>>>>>>>>>>> Click Tab3");
			tab3.Selected = true;
			ShowSubMission();
			break;
		}
	}
	
	private void ShowDailyMission()
	{
		SetTimeAsset(true);
		
		// InitMissionContents reads curMissionVOList[0..2] directly, so the daily list must hold
		// at least three missions.
		if(panelList == null){
			CreateMissionPannelGroup();
		}
		
		SetCurMissionList(dailyMissionList);
		InitMissionContents();
	}
	
	private void ShowStoryMission()
	{
		SetTimeAsset(false);
		
		InitStoryMission();
	}
	
	/// <summary>
	/// Panels are created if needed and then hidden, together with the story panel, so this tab
	/// shows no mission content.
	/// </summary>
	private void ShowSubMission()
	{
		SetTimeAsset(false);
		
		if(panelList == null){
			CreateMissionPannelGroup();
		}
		
		HideAllMissionPanels();
	}
	
	private void HideAllMissionPanels()
	{
		if(storyPanel != null){storyPanel.Active = false;}
		if(panelList != null){
			// The fixed count of 4 must match the number built in CreateMissionPannelGroup.
			for(int i = 0, max = 4; i < max; i++){
				UIMissionContentPanel panel = panelList[i];
				panel.Active = false;
			}
		}
	}
	
	private void CreateMissionPannelGroup()
	{
		panelList = new List<UIMissionContentPanel>();
		
		// Each panel keeps its slot index and passes it back through onCompelet/onSkip, so the
		// daily handlers receive a slot, not a mission id.
		for(int i = 0, max = 4; i < max; i++){
			UIMissionContentPanel panel = UIMissionContentPanel.CreateInstance();
			panel.index = i;
			panel.Init();
			panel.onCompelet = OnDailyMissionComplete;
			panel.onSkip = OnDailyMissionSkip;
			
			panel.Parent = missionGroup;
			panel.TF.localScale = Vector3.one;
			panel.TF.localPosition = new Vector3(0, panelStartY + (panelIncY * i), -0.1f);
			panel.Active = false;
			
			panel.name = "MissionPanel_" + i;
			
			panelList.Add (panel);
		}
	}
	
//------------------------------------- Story mission

	private void OnStoryMissionComplete(int missionId)
	{
		// The reward popup opens straight away, without waiting for the server reply. An item
		// AtlasId below 400 selects ItemGet and anything else selects ItemGetNoInfo.
		Debug.Log("Story Mission Complete: " + missionId);
		UserMissionVO vo = Global.UserData.GetUserMissionById(missionId);
		
		GUIController.Instance.OnLoadingOpen();
		GameAPI.GetMissionReward(vo.Mission.type, vo.missionId, OnStoryMissionComplete_CallBack);

		UserWeaponVO userWeaponVO = new UserWeaponVO();
        userWeaponVO.item_id = vo.Mission.Reward.Id;
        userWeaponVO.item_count = vo.Mission.RewardAmount;
		
		if(userWeaponVO.Item.AtlasId < 400){
			GUIController.Instance.OnPopupAnimationOpen(userWeaponVO, UIPopupAnimationView.TitleType.ItemGet);
        }else{
        	GUIController.Instance.OnPopupAnimationOpen(userWeaponVO, UIPopupAnimationView.TitleType.ItemGetNoInfo);
        }
	}

	private void OnStoryMissionComplete_CallBack(APIInfo info)
	{
		GUIController.Instance.OnLoadingClose();
		// On code 0 the view broadcasts update_user_data and rebuilds the lists and the story
		// panel from Global.UserData. It then checks whether the new story mission should trigger
		// tutorial help.
		if(info.code == 0){
			SendEvent("update_user_data");
			InitMissionData();
			InitStoryMission();
			THelpTask (Global.UserData.GetUserStoryMission());
		}else{
			Alert ("Error! code:" + info.code);
		}
	}

	private void OnStoryMissionSkip(int missionId)
	{
	}
	
	
//------------------------------------- Daily mission
	
	private void OnDailyMissionComplete(int index)
	{
		// index is the panel slot, not the mission id.
		FinishDailyMission(index, false);
	}
	
	private void OnDailyMissionSkip(int index)
	{
		Debug.Log(">>>>>>>>> Skip Mission: " + index);

		FinishDailyMission(index, true);
	}
	
	private void FinishDailyMission(int index, bool skipped)
	{
		// The mission id is read from the panel before the entry is removed, because the removal
		// is done by id.
		int missionId = panelList[index].contentVo.missionId;
		RemoveCompleteMissionVO(missionId);
		// StartCoroutine runs the coroutine up to its first yield before returning, so the buttons
		// are disabled and the slide-out starts before the replacement is placed in slot 3.
		StartCoroutine("OnMissionPanelMoving", index);
		
		// Replacement missions come from onMissionSkip for skips and onMissionComplete otherwise.
		UserMissionVO vo = null;
		// With no delegate or a null result nothing is appended, so the working list shrinks by
		// one and refresh hides the now empty slot. Example: slot 1 finished with [A,B,C] gives
		// [A,C], plus D gives [A,C,D].
		if (skipped && onMissionSkip != null)
		{
			vo = onMissionSkip(missionId);
		}
		else if (!skipped && onMissionComplete != null)
		{
			vo = onMissionComplete(missionId);
		}
		if(vo != null){
			SetNewMissionPanel(vo);
		}
	}

	/// <summary>
	/// Slides the panel at outIndex out to the right, then moves each later panel, including the
	/// replacement in slot 3, up by one slot.
	/// </summary>
	IEnumerator OnMissionPanelMoving(int outIndex)
	{
		SetAllPanelButtonEnable(false);
		UIMissionContentPanel panel = panelList[outIndex];
		float moveTime = 0.2f;
		Vector3 movePos = new Vector3(panelOutX, panel.TF.localPosition.y, 0);
		TweenPosition.Begin(panel.gameObject, moveTime, movePos);
		
		yield return new WaitForSeconds(moveTime);
		
		moveTime = 0.3f;
		for(int i = outIndex + 1, max = 4; i < max; i++){
			panel = panelList[i];
			// Slot i moves to the y of slot i-1. For example, slot 3 at -380 moves to -220.
			movePos = new Vector3(0, panelStartY + (panelIncY * (i - 1)), 0);
			TweenPosition.Begin(panel.gameObject, moveTime, movePos);
		}
		
		// The extra 0.1 s lets the tweens finish before RefreshMissionPanels snaps the positions.
		yield return new WaitForSeconds(moveTime + 0.1f);
		
		Debug.Log(">>>>>>>>>>>>>> Tween Move Over");
		
		RefreshMissionPanels();
		// Buttons stay off for the whole move, so no second finish can use slot indexes while the
		// panels are shifting.
		SetAllPanelButtonEnable(true);
	}
	
	private void RefreshMissionPanels()
	{
		Debug.Log("==========Refresh Mission Panels");
		
		for(int i = 0, max = 4; i < max; i++){
			UIMissionContentPanel panel = panelList[i];
			// Every slot is snapped back to its home position with z 0, whatever the tweens left
			// behind.
			panel.TF.transform.localPosition = new Vector3(0, panelStartY + (panelIncY * i), 0);
			
			// Slot 3 only holds the incoming mission during the move; after the shift it is hidden
			// and slots 0-2 show curMissionVOList[0..2], hiding slots with no entry.
			if(i == 3 || i >= curMissionVOList.Count){
				panel.Active = false;
			}else{
				UserMissionVO vo = curMissionVOList[i];
				panel.SetView(vo);
			}
		}
	}
	
	private void SetAllPanelButtonEnable(bool flag)
	{
		Debug.Log("==========SetAllPanelButtonEnable : " + flag);
		
		for(int i = 0, max = 4; i < max; i++){
			UIMissionContentPanel panel = panelList[i];
			panel.SetButtonEnabled(flag);
		}
	}
	
	/// <summary>
	/// Copies the entries into a new list, so removals never touch the source list, such as
	/// dailyMissionList.
	/// </summary>
	private void SetCurMissionList(List<UserMissionVO> voList)
	{
		if(curMissionVOList != null){
			curMissionVOList.Clear();
		}
		curMissionVOList = new List<UserMissionVO>();
		for(int i = 0, max = voList.Count; i < max; i++){
			UserMissionVO vo = voList[i];
            curMissionVOList.Add(vo);
		}
	}
	
	/// <summary>
	/// Removes only the first entry with the id and stops there. The loop bound is fixed, so
	/// carrying on after Remove would index past the end. An unknown id leaves the list unchanged.
	/// </summary>
	private void RemoveCompleteMissionVO(int missionId)
	{
		for(int i = 0, max = curMissionVOList.Count; i < max; i++){
			UserMissionVO vo = curMissionVOList[i];
			if(vo.missionId == missionId){
				curMissionVOList.Remove(vo);
				break;
			}
		}
	}
	
	private void SetNewMissionPanel(UserMissionVO vo) 
	{
		// Slot 3 at y -380 matches panelStartY + 3 * panelIncY, which places the newcomer just
		// below the last visible slot.
		UIMissionContentPanel panel = panelList[3];
		panel.Active = true;
		panel.TF.localPosition = new Vector3(0, -380, 0);
		panel.SetView(vo);
		curMissionVOList.Add(vo);
	}
	
	public void InitMissionContents()
	{
		for(int i = 0, max = 3; i < max; i++){
			UserMissionVO vo = curMissionVOList[i];
			Debug.Log(">>>>>> Get Mission vo[" + i + "]: " + vo);
			UIMissionContentPanel panel = panelList[i];
			panel.SetView(vo);
			panel.Active = true;
		}
	}
	
	/// <summary>
	/// Rebuilds all three lists from Global.UserData.user_missions in their stored order. Types
	/// other than Story, Daily and Sub are dropped.
	/// </summary>
	private void InitMissionData()
	{
		dailyMissionList = new List<UserMissionVO>();
		storyMissionList = new List<UserMissionVO>();
		subMissionList = new List<UserMissionVO>();
		
        List<UserMissionVO> userMissionList = Global.UserData.user_missions;
		Debug.Log("userMissionList: " + userMissionList);
		Debug.Log("userMissionList Count: " + userMissionList.Count);
        for (int i = 0, max = userMissionList.Count; i < max; i++)
        {
            UserMissionVO vo = userMissionList[i];
            switch (vo.Mission.type)
            {
                case MissionVO.MissionType.Story:
				storyMissionList.Add(vo);
                    break;
                case MissionVO.MissionType.Daily:
				dailyMissionList.Add(vo);
                    break;
                case MissionVO.MissionType.Sub:
                    subMissionList.Add(vo);
                    break;
            }
        }
	}
	
	private void InitStoryMission()
	{
		// The story panel is created once and then reused on later calls.
		if(storyPanel == null){
			storyPanel = UIMissionStoryPanel.CreateInstance();
			storyPanel.Parent = missionGroup;
			storyPanel.transform.localPosition = new Vector3(0, -75, -2f);
			storyPanel.Init();
		}
		
		// Only the first story mission is shown. The completion callbacks are assigned only when a
		// mission exists.
		if(storyMissionList == null || storyMissionList.Count == 0){
			storyPanel.SetViewEmpty();
		}else{
            UserMissionVO vo = storyMissionList[0];
            storyPanel.SetView(vo);
			storyPanel.onCompelet = OnStoryMissionComplete;
			storyPanel.onSkip = OnStoryMissionSkip;
		}
	}
	
//------------------------------------------- Time
	
	private void StartTimer()
	{
		isOnTiming = true;
		// The coroutine is started by name so that StopCoroutine("OnTiming") can stop it.
		StartCoroutine("OnTiming");
	}
	
	private void StopTimer()
	{
		isOnTiming = false;
		StopCoroutine("OnTiming");
	}
	
	IEnumerator OnTiming()
	{
		// Ticks once a second while isOnTiming is true; clearing the flag ends the loop at the
		// next tick.
		while(isOnTiming){
			UpdateTimeDisplay ();
			yield return new WaitForSeconds (1);
		}
		StopTimer();
	}
	
	private void UpdateTimeDisplay()
	{
		// Each tick adds one, so after five ticks the label reads "00 : 5".
		timeStamp ++;
		countDownLabel.text = "00 : " + timeStamp;
	}
	
	private void SetTimeAsset(bool flag)
	{
		// Passed true only by the daily tab; the other tabs hide both labels.
		if(flag){
			timerLabel.text = "Remain Time: ";
			timerLabel.gameObject.SetActive(true);
			countDownLabel.gameObject.SetActive(true);
		}else{
			timerLabel.gameObject.SetActive(false);
			countDownLabel.gameObject.SetActive(false);
		}
	}

	private void THelpTask(UserMissionVO vo)
	{
		// Help is offered only past tutorial stage 7, when no help state is active and the mission
		// is unfinished. The mission id then selects the help step and, for most cases, a story
		// dialog.
		if(Global.UserData.tutorial > 7 && TutorialController.Instance.helpFSM.state == null && vo.currentProgress < vo.totalProgress){
			switch(vo.missionId){
			case -1:
				TutorialController.Instance.OnHelp(2);
				GUIController.Instance.OnStoryDialogOpen(10);
				break;
			case 102:
				TutorialController.Instance.OnHelp(3);
				GUIController.Instance.OnStoryDialogOpen(6);
				break;
			case 104:
				TutorialController.Instance.OnHelp(4);
				GUIController.Instance.OnStoryDialogOpen(7);
				break;
			case 105:
				TutorialController.Instance.OnHelp(6);
				break;
			case 107:
				TutorialController.Instance.OnHelp(5);
				GUIController.Instance.OnStoryDialogOpen(8);
				break;
			}
		}
	}
}
