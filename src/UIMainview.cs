/*
 * Drives the main HUD over the game field: buttons for the menu, shop, energy, missions, events,
 * boat and time bonus, plus an energy bar refreshed every second. UpdateData, also run on the
 * "update_user_data" event, sets button visibility from tutorial step and level. It also recounts
 * evolvable weapons, completed missions and boat stages, and restarts the time-bonus display. The
 * time bonus is a cycle. StartTimeBonus asks the server to start the next clock, and
 * UpdateTimeBonus shows its icon. TimeBonusTimer then ticks once a second until the countdown
 * ends, after which a tap claims it through GetTimeBonus and the next clock starts. A rank panel
 * slides in and out with position tweens, and the event button moves the camera through areas
 * listed by OnUpdateEventSoft.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMainview : UIElement {

	public GameObject mainObject;
	public GameObject shopObject;
	public GameObject energyObject;
	public GameObject rankObject;
	public GameObject evolveObject;
	public GameObject eventObject;
	public GameObject newsObject;
    public GameObject freeTicketObject;
	public GameObject timeBonusObject;
	public GameObject boatObject;
	
	public UILabel energyLab;
	public UILabel energyTimerLab;
	public UISlider energyProgress;

	public GameObject menuObject;
	
	public GameObject coverObject;
	
	public GameObject topLineObject;
	public GameObject bottomLineObject;
	
	public GameObject shopTipObject;
	public GameObject evolveTipObject;
	
	/// <summary>
	/// Area ids the event button visits in order, with eventAreaIndex marking the last one visited.
	/// </summary>
	List<int> eventAreaSort;
	int eventAreaIndex;
	
	int numEvolveWeapons;
	
	GameObject tbPopObject;
    public GameObject missionObject;
    public GameObject missionTipObject;

	
	void Awake() {
		Init();
	}
	
	public override void Init ()
	{
		base.Init ();
		
		RegistEvents();
		
		AddButtonMessage(mainObject, "OnMainTap");
		AddButtonMessage(energyObject, "OnEnergyTap");
		AddButtonMessage(shopObject, "OnShopTap");
		AddButtonMessage(evolveObject, "OnBonusTap");
		AddButtonMessage(eventObject, "OnEventTap");
		AddButtonMessage(newsObject, "OnNewsTap");
        AddButtonMessage(freeTicketObject, "OnAdWallTap");
		AddButtonMessage(timeBonusObject, "OnTimeBonusTap");
		AddButtonMessage(boatObject, "OnBoatTap");
        AddButtonMessage(missionObject, "OnMissionTap");
		
		rankObject.SetActive(false);
		
		eventAreaSort = new List<int>();
		
		// Both divider lines are 100 units narrower than the screen; for example, a width of 1136
		// gives 1036.
		topLineObject.transform.localScale = new Vector3(iScreenWidth - 100, 22, 1);
		bottomLineObject.transform.localScale = new Vector3(iScreenWidth - 100, 22, 1);
		
		// Energy is shown at once and then every second. UpdateData cancels only TimeBonusTimer,
		// so this repeat keeps running.
		InvokeRepeating("UpdateEnergy", 0, 1);
		
		evolveTipObject.SetActive(false);
		
		// The claim bubble is a child of the time-bonus button with its own tap handler,
		// OnTbGetTap.
		tbPopObject = timeBonusObject.transform.FindChild("Get").gameObject;
		AddButtonMessage(tbPopObject, "OnTbGetTap");
		
		freeTicketObject.transform.FindChild("Tip").gameObject.SetActive(false);
		
		boatObject.SetActive(false);
	}
	
	public override void UpdateData ()
	{
		base.UpdateData ();
		
		// TimeBonusTimer reschedules itself. Cancelling here before UpdateTimeBonus calls it again
		// keeps a single one-second chain instead of two.
		CancelInvoke("TimeBonusTimer");
		
		if (menuObject != null) {
			menuObject.GetComponent<UIMenuView>().UpdateData();
		}
		
		UpdateMainIconAppear();
		UpdateEvolveWeaponCount();
        UpdateMission();
		UpdateBoat();
	}
	
	void UpdateMainIconAppear() {
		
		// Past tutorial step 7, shop, energy and mission are shown. A running clock shows the
		// time-bonus button. Otherwise news is shown and StartTimeBonus is tried, which only calls
		// the server when no clock is running.
		if (Global.UserData.tutorial > 7) {
			shopObject.SetActive(true);
			energyObject.SetActive(true);
            missionObject.SetActive(true);
            
            if (Global.UserData.user_time_bonus.runTimeBonus > 0) {
				timeBonusObject.SetActive(true);
				newsObject.SetActive(false);
				
				UpdateTimeBonus();
			} else {
				newsObject.SetActive(true);
				timeBonusObject.SetActive(false);
				StartTimeBonus();
			}

            if (Global.BootData.AdWallIsOpen)
            {
                freeTicketObject.SetActive(true);
            }
            else
            {
			    freeTicketObject.SetActive(false);
            }
            

		} else {
			shopObject.SetActive(false);
			energyObject.SetActive(false);
			timeBonusObject.SetActive(false);
			newsObject.SetActive(false);
			freeTicketObject.SetActive(false);
            missionObject.SetActive(false);
		}

		// Event and evolve buttons appear from level 8. The evolve count badge is only
		// recalculated from level 10, and below that it keeps its last state, hidden after Init.
		if (Global.UserData.level >= 8) {
			eventObject.SetActive(true);
			evolveObject.SetActive(true);
		} else {
			eventObject.SetActive(false);
			evolveObject.SetActive(false);
		}
		
	}
	
	void UpdateEnergy() {
		
		energyLab.text = Global.UserData.energy.ToString() + "/" + Global.UserData.max_energy.ToString();
		// At or above maximum energy there is nothing to recover, so the timer shows dashes
		// instead of a countdown.
		if (Global.UserData.energy >= Global.UserData.max_energy) {
			energyTimerLab.text = "--:--";
		} else {
			energyTimerLab.text = UTime.ConvertSecondsToShortTime(Global.UserData.energy_recover_sec);
		}
		
		// Bar fill is energy over maximum; for example, 30 of 60 gives 0.5.
		energyProgress.sliderValue = (float)Global.UserData.energy / (float)Global.UserData.max_energy;
		
	}
	
	void UpdateEvolveWeaponCount() {
		if (Global.UserData.level >= 10) {
			// Counts weapons whose max_flg is 1. The badge shows that number and hides at zero.
			numEvolveWeapons = 0;
			
			foreach (UserWeaponVO uw in Global.UserData.user_weapon) {
				if (uw.max_flg == 1) {
					numEvolveWeapons ++;
				}
			}
			
			if (numEvolveWeapons > 0) {
				evolveTipObject.SetActive(true);
				evolveTipObject.GetComponentInChildren<UILabel>().text = numEvolveWeapons.ToString();
			} else {
				evolveTipObject.SetActive(false);
			}
		}
	}

    void UpdateBoat()
    {
        if (Global.UserData.bonus_stage.boat_all_stage.Count > 0)
        {
            boatObject.SetActive(true);
        }
        else
        {
            boatObject.SetActive(false);
        }
    }

	/// <summary>
	/// The tween end handlers pin the final height. The panel ends at -109 when shown, and at 109
	/// and deactivated when hidden.
	/// </summary>
	void OnRankMoveInFinish(UITweener tweener) {
		
		OnTweenerEnd(tweener);
		SetLocalY(rankObject, -109);
		
	}
	
	void OnRankMoveOutFinish(UITweener tweener) {
		
		OnTweenerEnd(tweener);
		
		rankObject.SetActive(false);
		SetLocalY(rankObject, 109);
		
	}
	
	public void OnMainTap() {
		// The menu is created on the first tap, parented here and reused later by reactivation. A
		// tap while it is already active returns before the game is paused or Open is called
		// again.
		if (menuObject == null) {
			menuObject = UIGameRoot.Add("UI/UIMenu");
			menuObject.transform.parent = transform;
			menuObject.transform.localScale = Vector3.one;
		} else {
			if (menuObject.activeSelf == false) {
				menuObject.SetActive(true);	
			} else {
				return;
			}
		}
		
		GUIController.Instance.GamePause();
		
		UIMenuView menuObj = menuObject.GetComponent<UIMenuView>();
		menuObj.Open();
	}

	public void OnEnergyTap() {
		GUIController.Instance.OnEnergyOpen(null);
	}

	public void OnBoatTap() {
		GUIController.Instance.OnBoatOpen();
	}

	public void OnShopTap() {
		shopTipObject.SetActive(false);
		GUIController.Instance.OnShopOpen();
	}

	public void OnMemberTap() {
		GUIController.Instance.OnMemberOpen();
	}

	public void OnNewsTap() {
		GUIController.Instance.OnNewsOpen();
	}


	public void OnRank() {
	}
	
	public void OnRankOpen(object obj) {
		// The rank panel only opens when no menu is showing. It starts at 109 and tweens to -109
		// over 0.2 s. obj must be a boxed int stage id, because the cast to int throws on anything
		// else.
		if (menuObject == null || menuObject.activeSelf == false) {
			rankObject.SetActive(true);
			SetLocalY(rankObject, 109);
			TweenPosition.Begin(rankObject, .2f, new Vector3(0, -109, rankObject.transform.localPosition.z)).onFinished = OnRankMoveInFinish;
			
			UIRank uiRank = rankObject.GetComponent<UIRank>();
			uiRank.stageId = (int) obj;
			uiRank.UpdateData();
		}
	}
	
	public void OnRankClose(object obj = null) {
		if (rankObject.activeSelf == true) {
			SetLocalY(rankObject, -109);
			TweenPosition.Begin(rankObject, .2f, new Vector3(0, 109, rankObject.transform.localPosition.z)).onFinished = OnRankMoveOutFinish;
		}
	}
	
	public void OnBonusTap() {
		GUIController.Instance.OnEvolveOpen();
	}
	
	/// <summary>
	/// Advances and wraps the index: with a list of [5, 12, 0], taps visit 5, 12, 0, 5 and so on.
	/// After OnUpdateEventSoft sets -1, the first tap goes to index 0.
	/// </summary>
	public void OnEventTap() {
		if (eventAreaSort != null && eventAreaSort.Count > 0) {
			if (eventAreaIndex >= eventAreaSort.Count - 1) {
				eventAreaIndex = 0;
			} else {
				eventAreaIndex++;
			}
			
			GameController.Instance.areaController.MoveToTargetArea(eventAreaSort[eventAreaIndex], .2f);
		}
	}
	
	public void OnUpdateEventSoft() {
		eventAreaIndex = -1;
		eventAreaSort = new List<int>();
		
		foreach (int i in Global.UserData.user_boat_areas) {
			eventAreaSort.Add(i);
		}
		
		foreach (int i in AreaController.eventAreaIdList) {
			if (Global.UserData.GetUserStageByAreaId(i).Count > 0) {
				eventAreaSort.Add(i);
			}
		}
		
		// Area 0 is always appended last, so after this call the list is never empty.
		eventAreaSort.Add(0);
	}
	
	/// <summary>
	/// Three cases. A finished countdown is claimed from the server. A current bonus id of 2 opens
	/// the reward popup once. Anything else shows the claim bubble with amount and icon, locked for
	/// 3 seconds so the timer tick does not hide it at once.
	/// </summary>
	public void OnTimeBonusTap() {
		if (Global.UserData.user_time_bonus.leftTIme == 0) {
			GUIController.Instance.OnLoadingOpen();
			GameAPI.GetTimeBonus(Global.UserData.user_time_bonus.runTimeBonus, TimeBonus_CallBack);
		} else if (Global.UserData.user_time_bonus.currentBonus.BonusId == 2) {
			if (popTbRewardObject == null) {
				popTbRewardObject = UIGameRoot.Add("UI/UITimeBonusReward");
			}
		} else {
			lockTbPop = true;
			TimeBonusVO tbvo = GameConfig.GetTimeBonusByClockId(Global.UserData.user_time_bonus.runTimeBonus);
			ItemVO itemvo = GameConfig.GetItemById(tbvo.BonusId);
			Transform labelObject = tbPopObject.transform.FindChild("Label");
			labelObject.GetComponent<UILabel>().text = " X " + tbvo.BonusAmount.ToString();
			SetLocalX(labelObject, 20);
			
			string iconString = string.Empty;
			
			// Only these three bonus ids have icons here; any other id leaves the sprite name
			// empty.
			if (tbvo.BonusId == 4011001) {
				iconString = "TimeBonus1";
			} else if (tbvo.BonusId == 4013002) {
				iconString = "TimeBonus2";
			} else if (tbvo.BonusId == 4011002) {
				iconString = "TimeBonus4";
			}
			
			tbPopObject.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = iconString;
			
			tbPopObject.SetActive(true);
			tbPopObject.transform.FindChild("Icon").gameObject.SetActive(true);
			
			// Cancelling first makes a repeated tap restart the full 3-second window.
			CancelInvoke("DelayUnlockTbPop");
			Invoke("DelayUnlockTbPop", 3);
		}
	}
	
	/// <summary>
	/// The bubble only claims once the countdown has reached zero; earlier taps do nothing.
	/// </summary>
	public void OnTbGetTap() {
		if (Global.UserData.user_time_bonus.leftTIme == 0) {
			GUIController.Instance.OnLoadingOpen();
			GameAPI.GetTimeBonus(Global.UserData.user_time_bonus.runTimeBonus, TimeBonus_CallBack);
		}
	}
	
	void DelayUnlockTbPop() {
		lockTbPop = false;
	}
	
	/// <summary>
	/// While true, TimeBonusTimer leaves the claim bubble visible instead of hiding it each tick.
	/// </summary>
	bool lockTbPop;
	
	public void ShowCover() {
		coverObject.SetActive(true);
	}
	
	public void HideCover() {
		coverObject.SetActive(false);
		// Removing the cover rebuilds the event area list, so the event button cycles over current
		// data.
		OnUpdateEventSoft();
	}
	
	public void OnAdWallTap() {
		GUIController.Instance.OnAdWallOpen();
	}

	/// <summary>
	/// Created at most once in OnTimeBonusTap and never cleared here, so later taps in that branch
	/// add no second popup.
	/// </summary>
	GameObject popTbRewardObject;

	void UpdateTimeBonus() {
		
		if (timeBonusObject.activeSelf == true) {
			// Unmatched bonus ids keep the TimeBonus1 default.
			string iconString = "TimeBonus1";
			
            int bonusId = Global.UserData.user_time_bonus.currentBonus.BonusId;

            if (bonusId == 4011001)
            {
                iconString = "TimeBonus1";
            }
            else if (bonusId == 4013002)
            {
                iconString = "TimeBonus2";
            }
            else if (bonusId == 4011002)
            {
                iconString = "TimeBonus4";
            }
            else if (bonusId == 2)
            {
                iconString = "TimeBonus3";
            }
			
			UISprite sprite = timeBonusObject.transform.FindChild("Pop/Icon").GetComponent<UISprite>();
			sprite.spriteName = iconString;
			
			TimeBonusTimer();
		}
		
	}
	
	/// <summary>
	/// While time remains, each tick hides the bubble unless locked, writes the countdown and
	/// schedules itself one second later. At zero it stops rescheduling and turns the bubble into
	/// an icon-less claim prompt, with the label moved back to x 0.
	/// </summary>
	void TimeBonusTimer() {
		
		UILabel lab = timeBonusObject.transform.FindChild("Time").GetComponent<UILabel>();
		
		if (Global.UserData.user_time_bonus.leftTIme > 0) {
			if (lockTbPop == false) {
				tbPopObject.SetActive(false);
			}
			
			lab.text = UTime.GetCountdown(Global.UserData.user_time_bonus.leftTIme);
			Invoke("TimeBonusTimer", 1);
		} else {
			lab.text = string.Empty;
			tbPopObject.SetActive(true);
			tbPopObject.transform.FindChild("Icon").gameObject.SetActive(false);
			
			Transform labelObject = tbPopObject.transform.FindChild("Label");
			SetLocalX(labelObject, 0);
			labelObject.GetComponent<UILabel>().text = L("labTimeBonusGet");
		}		
		
	}
	
	void TimeBonus_CallBack(APIInfo info) {
		if (info.code == 0) {
			
			// The server echoes which clock was claimed, and that id picks the reward shown.
			int clockId = (int) info.customParameters["bonus_id"];
			TimeBonusVO tbvo = GameConfig.GetTimeBonusByClockId(clockId);
			
			UserWeaponVO uwvo = new UserWeaponVO();
			
			if (tbvo != null)
				uwvo.item_count = tbvo.BonusAmount;

			// Item rewards get the item popup. Bonus id 2 instead builds a display from job 2's
			// follower character name with rarity 6, and opens story dialog 5 when the animation
			// ends.
			if (tbvo.BonusId != 2)
            {
                uwvo.item_id = tbvo.BonusId;
				GUIController.Instance.OnPopupAnimationOpen(uwvo, UIPopupAnimationView.TitleType.ItemGetNoInfo);
			}
            else
            {
                uwvo.item_id = 2;
                uwvo.Item.Name = GameConfig.GetCharacterById(GameConfig.GetJobById(uwvo.item_id).FollowerId).Name;
                uwvo.Item.Rarity = 6;
                GUIController.Instance.OnPopupAnimationOpen(uwvo, UIPopupAnimationView.TitleType.MemberGet, OnRoleAnimationOver);
            }

			// After a claim the button is hidden and the next clock is requested straight away.
			timeBonusObject.SetActive(false);
			
			StartTimeBonus();
			
		} else if (info.code == 1112) {
			UpdateData();
		}
		
		GUIController.Instance.OnLoadingClose();
		
	}

    void OnRoleAnimationOver(object obj) {
        GUIController.Instance.OnStoryDialogOpen(5, null);
    }
	
	/// <summary>
	/// The next clock id is the last entry of the comma-separated completeTimeBonus plus one, or 1
	/// if there is none; for example, "1,2" gives 3. Clock 3 is swapped for 4 when follower 2002 is
	/// owned, otherwise a local notification is scheduled 8 hours (28800 s) ahead.
	/// </summary>
	void StartTimeBonus() {
        if (Global.UserData.user_time_bonus == null)
        {
		    Global.UserData.user_time_bonus = new UserTimeBonus();
        }
        TimeBonusVO tbvo = null;
        try
        {
            int clockId = 1;
            if (!string.IsNullOrEmpty(Global.UserData.user_time_bonus.completeTimeBonus))
            {
                string[] completeArray = Global.UserData.user_time_bonus.completeTimeBonus.Split(',');
                if (completeArray.Length > 0)
                {
                    string lastComplete = completeArray[completeArray.Length - 1];
                    if (!string.IsNullOrEmpty(lastComplete))
                    {
                        clockId = int.Parse(lastComplete) + 1;
                    }
                }
            }

            tbvo = GameConfig.GetTimeBonusByClockId(clockId);
			
			if (tbvo.ClockId == 3) {
				if (Global.UserData.GetFollowerById(2002) != null) {
					tbvo = GameConfig.GetTimeBonusByClockId(4);
				} else {
					LocalNotificationManager.SendNotification((8 * 3600), L("notifGetMember"),  string.Empty);
				}
			}
        }
        catch
        {
        }


        // The server is asked only when no clock is running, and otherwise the loading overlay is
        // closed.
        if (tbvo != null && Global.UserData.user_time_bonus.runTimeBonus == 0)
        {
			GUIController.Instance.OnLoadingOpen();
			GameAPI.StartTimeBonus(tbvo.ClockId, StartTimeBonus_CallBack);
		}
        else
        {
            GUIController.Instance.OnLoadingClose();
        }
	}
	
	void StartTimeBonus_CallBack(APIInfo info) {
		GUIController.Instance.OnLoadingClose();
		
		if (info.code == 0) {
			// The button only appears if the updated user data now has a running clock.
			if (Global.UserData.user_time_bonus.runTimeBonus > 0) {
				timeBonusObject.SetActive(true);
				newsObject.SetActive(false);
				
				UpdateTimeBonus();
			}
		}
	}
	
	void UpdateMission() {
        List<UserMissionVO> completeMission = Global.UserData.GetUserMissionByStatus(MissionVO.MissionStatus.Complete);
        int count = 0;
        // A null list counts as zero, and any completed mission shows the badge.
        if (completeMission != null && completeMission.Count > 0)
        {
            count += completeMission.Count;
        }
        if (count > 0)
        {
            missionTipObject.SetActive(true);
        }
        else
        {
            missionTipObject.SetActive(false);
        }
	}

    public void OnMissionTap()
    {
        missionTipObject.SetActive(false);
        // If the user has no story mission, one is started on the server before the mission screen
        // opens. Otherwise it opens directly with null info.
        if (Global.UserData.GetUserMissionByType(MissionVO.MissionType.Story) == null)
        {
            GUIController.Instance.OnLoadingOpen();
            GameAPI.StartMission(MissionVO.MissionType.Story, OnMissionTap_Over);
        }
        else
        {
            OnMissionTap_Over(null);
        }
    }

	public void OnMissionTap_Over(APIInfo info) {
        GUIController.Instance.OnLoadingClose();
		GUIController.Instance.OnMissionOpen();
	}
	
	void RegistEvents() {
		// Event names must match their senders; for example, UIMailView broadcasts
		// "update_user_data" after a mail change.
		AddListener("update_user_data", _OnUpdateData);
		AddListener("evolve_weapon", _OnEvolveWeapon);
        AddListener("bonus_stage_update", _OnBonusStageUpdate);
	}
	
	void _OnUpdateData(object obj) {
		UpdateData();
	}
	
	void _OnEvolveWeapon(object obj) {
		UpdateEvolveWeaponCount();
	}

    void _OnBonusStageUpdate(object obj)
    {
		UpdateBoat();
    }
}
