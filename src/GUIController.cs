/*
 * Opens, closes and sequences the game's UI screens from one component, reached through a lazily
 * created singleton. Most screens follow one pattern: a public GameObject field is non-null while
 * the screen is shown, the open method adds the prefab through UIGameRoot only when that field is
 * null, sets the view's data and calls Open, and the close method destroys the object or returns
 * it to UIGameRoot's cache and clears the field. Many close paths call OnMainLoad to rebuild or
 * refresh the main screen, while the hero, help, other and battle result screens hide it first.
 * Server-backed actions show the loading screen, call GameAPI and finish in callbacks that close
 * loading or raise an alert. Popups requested while one of their kind is showing are queued and
 * replayed one by one as each closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KGFUtils.Settings;

/// <summary>
/// Instance adds this component to the GameObject named Main, and all screen state lives in
/// instance fields, so code that goes through Instance shares one set of screen references.
/// </summary>
public class GUIController : UIBase
{
	/// <summary>
	/// Callback types handed to views; each takes one untyped argument, and this class passes null
	/// whenever it invokes one itself.
	/// </summary>
	public delegate void BtnCallBack(object obj);
	public delegate bool ConfirmDelegate(object obj);
	public delegate void OnOverDelegate(object obj);
	
	/// <summary>
	/// Cached singleton, null until Instance is first read.
	/// </summary>
	private static GUIController instance = null;

	public GUIController()
    {
	}
	
	public static GUIController Instance
	{
	    get
        {  
			// Needs an active GameObject named Main on first access; later reads return the cached
			// component without searching again.
			if(instance == null) instance = GameObject.Find("Main").AddComponent<GUIController>();
	        return instance;
	    }
	}
	
	#region UIMain
	/// <summary>
	/// Non-null only while the main screen is shown; other methods test it to tell whether main is
	/// visible or hidden behind another screen.
	/// </summary>
	public GameObject mainObject;
	/// <summary>
	/// Builds the main screen on first call and refreshes it on later calls; only the first build
	/// hides the cover and shows the role object. Most close methods end here, so it has to stay
	/// correct when called repeatedly. The bundle branch at the end runs on every call, whether or
	/// not main was just built.
	/// </summary>
	public void OnMainLoad()
	{
		if(mainObject == null)
		{
			mainObject = UIGameRoot.Add("UI/UIMain");
			UIMainview vm = mainObject.GetComponent<UIMainview>();
			vm.UpdateData();
			vm.HideCover();
			
			if(GameController.Instance.areaController.roleObject != null) GameController.Instance.areaController.roleObject.SetActive(true);
		}
		else
		{
			UIMainview vm = mainObject.GetComponent<UIMainview>();
			vm.UpdateData();
		}
		
		// syncBundles is set by OnGachaOpen and cleared in OnBundleLoadOver, so one extended
		// preload starts per setting of the flag.
		if(Global.syncBundles)
		{
			BootManager.Instance.StartBundlePreload(OnBundleLoading, OnBundleLoadOver, BootManager.PreloadType.Extend);
			// A blocking loading screen is opened for the preload only in this environment on
			// Android; elsewhere none is opened here, and OnBundleLoading only updates one that
			// happens to be open.
			if(Config.GameOperatingEnvironment == Config.OperatingEnvironment.VISA && Config.RunningPlatform == Config.Platform.Android)
			{
				instance.OnLoadingOpen(L("labLoadingBundle"), false, false);
			}
		}
		else
		{
			// Without a pending preload, returning to main is the point where 2D bundles are
			// cleaned and assets no longer referenced are unloaded.
			Bundle2DController.Instance.Clean();
			Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// Caches the main screen instead of destroying it. Clearing mainObject makes the next
	/// OnMainLoad take its first-build path again, which is what shows the role object once more
	/// after this hides it.
	/// </summary>
	public void OnMainHide()
	{
		if(mainObject != null)
		{
			UIGameRoot.ToCache(mainObject);
			mainObject = null;
			
			if(GameController.Instance.areaController.roleObject != null) GameController.Instance.areaController.roleObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Unlike OnMainHide, destroys the main screen outright and leaves the role object as it is.
	/// </summary>
	public void OnMainClose()
	{
		if(mainObject != null)
		{
			Destroy(mainObject);
			mainObject = null;
		}
	}
	
	/// <summary>
	/// Progress is passed to LoadingProgress, which does nothing when no loading screen exists.
	/// </summary>
	private void OnBundleLoading(float percent)
	{
		instance.LoadingProgress(percent);
	}
	
	/// <summary>
	/// syncBundles is cleared before the result is checked, so neither a success nor a failure
	/// restarts the preload on the next OnMainLoad. Code 0 defers the finish by one second through
	/// Invoke; any other code reloads the game through GameController.
	/// </summary>
	private void OnBundleLoadOver(int code, string error)
	{
		Global.syncBundles = false;
		
		if(code == 0)
		{
			Invoke("InvokeBundleLoadOver", 1);
		}
		else
		{
			GameController.Instance.Reload(null);
		}
	}
	
	/// <summary>
	/// Invoke finds this method by its name string, so renaming it breaks both Invoke calls that
	/// target it.
	/// </summary>
	private void InvokeBundleLoadOver()
	{
		// While another screen hides the main screen, the preload's end waits for it to come back.
		if(mainObject == null)
		{
			Invoke("InvokeBundleLoadOver", 1);
			return;
		}
		// Closes any alert and the loading screen opened for the preload, then refreshes main so
		// it reflects the loaded bundles.
		AlertClose();
		instance.OnLoadingClose();
		
		UIMainview vm = mainObject.GetComponent<UIMainview>();
		vm.UpdateData();
		
		#region Help
		// Help step 1 starts only when the help state machine has no state yet, so a help flow
		// already running is left alone.
		if(TutorialController.Instance.helpFSM.state == null) TutorialController.Instance.OnHelp(1);
		#endregion
	}
	#endregion
	
	#region UILoading
	/// <summary>
	/// Non-null while the loading screen exists; the delayed close destroys it and clears the
	/// field.
	/// </summary>
	public GameObject loadingObject;
	/// <summary>
	/// The overloads fill in an empty title, autoProgress true and isBackground false in turn.
	/// </summary>
	public void OnLoadingOpen()
	{
		OnLoadingOpen(string.Empty);
	}
	
	public void OnLoadingOpen(string title)
	{
		OnLoadingOpen(title, true);
	}
	
	public void OnLoadingOpen(string title, bool autoProgress)
	{
		OnLoadingOpen(title, autoProgress, false);
	}
	
	/// <summary>
	/// Cancels any pending delayed close first, so an OnLoadingClose(delay) issued just before
	/// cannot destroy the screen opened now. A freshly created screen gets changeTips true and a
	/// reused one false, so tips change only when the screen is built. Progress restarts at 0 on
	/// every call, even when the screen is reused.
	/// </summary>
	public void OnLoadingOpen(string title, bool autoProgress, bool isBackground)
	{
		CancelInvoke("OnLoadingDelayClose");
		UILoading loading = null;
		if(loadingObject == null)
		{
			loadingObject = UIGameRoot.Add("UI/UILoading");
			loading = loadingObject.GetComponent<UILoading>();
			loading.changeTips = true;
		}
		else
		{
			loading = loadingObject.GetComponent<UILoading>();
			loading.changeTips = false;
		}
		
		loading.titleStr = title;
		loading.Progress = 0;
		loading.autoProgress = autoProgress;
		loading.isBackground = isBackground;
		loading.Open();
	}
	
	/// <summary>
	/// Sets the view's progress and asks it to redraw; a call with no loading screen open is
	/// ignored.
	/// </summary>
	public void LoadingProgress(float progress)
	{
		if(loadingObject != null)
		{
			UILoading loading = loadingObject.GetComponent<UILoading>();
			loading.Progress = progress;
			loading.Loading();
		}
	}
	
	public void OnLoadingClose()
	{
		OnLoadingClose(0);
	}
	
	/// <summary>
	/// Closing always goes through Invoke, even with a delay of 0, which is what lets OnLoadingOpen
	/// cancel it by name.
	/// </summary>
	public void OnLoadingClose(float delayTime)
	{
		Invoke("OnLoadingDelayClose", delayTime);
	}
	
	/// <summary>
	/// Calls Closed on the view before destroying it, then unloads assets that only the loading
	/// screen was holding.
	/// </summary>
	private void OnLoadingDelayClose()
	{
		if(loadingObject != null)
		{
			UILoading loading = loadingObject.GetComponent<UILoading>();
			loading.Closed();
			Destroy(loadingObject);
			loadingObject = null;
			Resources.UnloadUnusedAssets();
		}
	}
	#endregion
	
	#region UIHero
	/// <summary>
	/// Non-null while a hero screen is open; OnHeroClose destroys it.
	/// </summary>
	public GameObject heroObject;
	/// <summary>
	/// Hides main and at most one other screen group before adding the hero screen, and
	/// OnHeroCloseOver shows the same screens again afterwards. The else-if chain tries info
	/// confirm, then the add-friend pair, then the friend list, then mail; apply friend is hidden
	/// on its own check, apart from the chain.
	/// </summary>
	public void OnHeroOpen(UserInfoVO vo)
	{
		if(heroObject == null)
		{
			instance.OnMainHide();
			
			// 來朋友的話
			if(applyFriendObject != null) applyFriendObject.SetActive(false);
			if(infoConfrimObject != null)
			{
				infoConfrimObject.SetActive(false);
				// Info confirm and choose helper are treated as a pair here, both hidden now and
				// both shown again on close.
				chooseHelperObject.SetActive(false);
			}
			else if(addFriendIDObject != null && addFriendObject != null)
			{
				addFriendObject.SetActive(false);
				addFriendIDObject.SetActive(false);
			}
			else if(friendListObject != null)
			{
				friendListObject.GetComponent<UIFriendListView>().friendInfoObject.SetActive(false);
				friendListObject.SetActive(false);
			}
			else if(mailObject != null)
			{
				mailObject.GetComponent<UIMailView>().mailInfoObject.SetActive(false);
				mailObject.SetActive(false);
			}
			
			heroObject = UIGameRoot.Add("UI/UIHero");
			UIHeroView view = heroObject.GetComponent<UIHeroView>();
			view.vo = vo;
			view.Open();
		}
	}
	
	/// <summary>
	/// Only the player's own hero (uid equal to Global.UserData.uid) can send the weapon change,
	/// and the restore then waits for the server reply. Without a weapon change it runs after 0.1
	/// seconds through Invoke; another player's hero restores the previous screens at once.
	/// </summary>
	public void OnHeroClose(int uid, bool isChangeWeapon = false)
	{
		if(heroObject != null)
		{
			Destroy(heroObject);
			heroObject = null;
			
			if(uid == Global.UserData.uid)
			{
				if(isChangeWeapon)
				{
					GameAPI.ChangeWeapon(OnHeroCloseCommunicate_Complete);
					Instance.OnLoadingOpen();
				}
				else
				{
					Invoke("OnHeroCloseOver", 0.1f);
				}
			}
			else
			{
				OnHeroCloseOver();
			}
		}
	}
	
	/// <summary>
	/// Closes loading whatever the outcome; only code 0 restores the previous screens, and any
	/// other code shows a server error alert with the reply.
	/// </summary>
	public void OnHeroCloseCommunicate_Complete(APIInfo info)
	{
		instance.OnLoadingClose();
		
		if(info.code == 0)
		{
			OnHeroCloseOver();
		}
		else
		{
			Alert(UIElement.AlertType.ServerError, info);
		}
	}
	
	/// <summary>
	/// Restores what OnHeroOpen hid, testing info confirm, then apply friend, then ranking, then
	/// friend list or mail. Main is reloaded only where no such screen covers it, and in the last
	/// branch only when UIGameRoot reports no active screens.
	/// </summary>
	private void OnHeroCloseOver()
	{
		// 來朋友的話
		if(infoConfrimObject != null)
		{
			infoConfrimObject.SetActive(true);
			chooseHelperObject.SetActive(true);
			infoConfrimObject.GetComponent<UIInfoConfirmView>().UpdateData();
			OnMainLoad();
		}
		else if(applyFriendObject != null)
		{
			// The add-friend pair is shown only when both of its objects exist; otherwise main is
			// reloaded beneath the apply-friend screen.
			if(addFriendIDObject != null && addFriendObject != null)
			{
				addFriendObject.SetActive(true);
				addFriendIDObject.SetActive(true);
			}
			else
			{
				OnMainLoad();
			}
			applyFriendObject.SetActive(true);
		}
		else if(rankingObject != null)
		{
			rankingObject.SetActive(true);
		}
		else
		{
			if(friendListObject != null)
			{
				friendListObject.GetComponent<UIFriendListView>().friendInfoObject.SetActive(true);
				friendListObject.SetActive(true);
			}
			else if(mailObject != null)
			{
				mailObject.GetComponent<UIMailView>().mailInfoObject.SetActive(true);
				mailObject.SetActive(true);
			}
			else if(UIGameRoot.ActiveCount == 0)
			{
				OnMainLoad();
			}
			
			// The tutorial events fire only from this last branch, never after returning to info
			// confirm, apply friend or ranking.
			TutorialController.Instance.OnDo("tutorial_hero_close");
			TutorialController.Instance.OnDo("tutorial_area_init_complete");
		}
	}
	#endregion
	
	#region UIEquipment
	/// <summary>
	/// Set only after DelayEquipmentOpen's wait, so it stays null during the first 0.1 seconds
	/// after OnEquipmentOpen.
	/// </summary>
	public GameObject equipmentObject;
	public void OnEquipmentOpen(int index)
	{
		if(equipmentObject == null)
		{
			StartCoroutine("DelayEquipmentOpen", index);
		}
	}
	
	/// <summary>
	/// Shows loading, waits 0.1 seconds and then adds the equipment screen with the starting weapon
	/// index. This coroutine does not close the loading screen it opened.
	/// </summary>
	IEnumerator DelayEquipmentOpen(int index)
	{
		instance.OnLoadingOpen();
		yield return new WaitForSeconds(0.1f);
		equipmentObject = UIGameRoot.Add("UI/UIEquipment");
		UIEquipmentView view = equipmentObject.GetComponent<UIEquipmentView>();
		view.weaponInitIndex = index;
		view.Open();
	}
	
	/// <summary>
	/// Unloads unused assets after the destroy to release what the equipment screen had loaded.
	/// </summary>
	public void OnEquipmentClose()
	{
		if(equipmentObject != null)
		{
			Destroy(equipmentObject);
			equipmentObject = null;
			Resources.UnloadUnusedAssets();
		}
	}
	#endregion
	
	#region UIGacha
	public GameObject gachaObject;
	public void OnGachaOpen()
	{
		if(gachaObject == null)
		{
			// A tutorial value of 7 or less sets syncBundles, so the OnMainLoad reached through
			// OnGachaClose starts the extended bundle preload.
			if(Global.UserData.tutorial <= 7)
			{
				Global.syncBundles = true;
			}
			gachaObject = UIGameRoot.Add("UI/UIGacha");
			UIGachaView view = gachaObject.GetComponent<UIGachaView>();
			view.Open();
		}
	}
	
	/// <summary>
	/// Caches the gacha screen rather than destroying it, then returns to main.
	/// </summary>
	public void OnGachaClose()
	{
		if(gachaObject != null)
		{
			UIGameRoot.ToCache(gachaObject);
			gachaObject = null;
			OnMainLoad();
		}
	}
	#endregion
	
	#region UIEvolve
	public GameObject evolveObject;
	/// <summary>
	/// Below level 8, alerts with %level% replaced by 8 and returns false. It returns true both
	/// when it opens the screen and when the screen is already open, so callers can tell only a
	/// refused open apart.
	/// </summary>
	public bool OnEvolveOpen()
	{
		if(Global.UserData.level < 8)
		{
			Alert(L("alertLevelToUnlock").Replace("%level%", "8"));
			return false;
		}
		
		if(evolveObject == null)
		{
			evolveObject = UIGameRoot.Add("UI/UIEvolve");
			UIEvolveView view = evolveObject.GetComponent<UIEvolveView>();
			view.Open();
		}
		
		return true;
	}
	
	public void OnEvolveClose()
	{
		if(evolveObject != null)
		{
			Destroy(evolveObject);
			evolveObject = null;
			OnMainLoad();
		}
	}
	#endregion
	
	#region UIFollower
	public GameObject followerObject;
	/// <summary>
	/// Same level gate as OnEvolveOpen with 5 as the level, returning false when refused.
	/// </summary>
	public bool OnFollowerOpen()
	{
		if(Global.UserData.level < 5)
		{
			Alert(L("alertLevelToUnlock").Replace("%level%", "5"));
			return false;
		}
		
		if(followerObject == null)
		{
			followerObject = UIGameRoot.Add("UI/UIFollower");
			UIFollowerView view = followerObject.GetComponent<UIFollowerView>();
			view.Open();
		}
		
		return true;
	}
	
	/// <summary>
	/// With isChangePos set, sends the whole follower order from Global.UserData behind a loading
	/// screen, and OnChange_Complete returns to main. Otherwise it returns to main at once.
	/// </summary>
	public void OnFollowerClose(bool isChangePos)
	{
		if(followerObject != null)
		{
			Destroy(followerObject);
			followerObject = null;
			if(isChangePos)
			{
				Instance.OnLoadingOpen();
				GameAPI.ChangeFollower(GetAPIFollowerOrder(), OnChange_Complete);
			}
			else
			{
				OnMainLoad();
			}
		}
	}
	#endregion
	
	#region UIFollowerUpgrade
	public GameObject followerUpgradeObject;
	/// <summary>
	/// Uses the same level 5 gate as the follower screen.
	/// </summary>
	public bool OnFollowerUpgradeOpen()
	{
		if(Global.UserData.level < 5)
		{
			Alert(L("alertLevelToUnlock").Replace("%level%", "5"));
			return false;
		}
		
		if(followerUpgradeObject == null)
		{
			followerUpgradeObject = UIGameRoot.Add("UI/UIFollowerUpgrade");
			UIFollowerUpgradeView view = followerUpgradeObject.GetComponent<UIFollowerUpgradeView>();
			view.Open();
		}
		
		return true;
	}
	/// <summary>
	/// Holds an upgrade request so OnChange_Complete can send it after a follower change.
	/// OnFollowerUpgradeClose sets it and OnUpgrade_Complete clears it.
	/// </summary>
	List<APIVO.UpgradeFollowerChild> followerUpgradeList;
	/// <summary>
	/// list is read for Count, so it cannot be null. An empty list skips the server and just
	/// returns to main.
	/// </summary>
	public void OnFollowerUpgradeClose(List<APIVO.UpgradeFollowerChild> list)
	{
		if(followerUpgradeObject != null)
		{
			followerUpgradeList = list;
			Destroy(followerUpgradeObject);
			followerUpgradeObject = null;
			if(list.Count > 0)
			{
				Instance.OnLoadingOpen();
				GameAPI.UpgradeFollower(list, OnUpgrade_Complete);
			}
			else
			{
				OnMainLoad();
			}
		}
	}
	#endregion
	
	/// <summary>
	/// On success, refreshes whichever of the event follower or info confirm screens is open. It
	/// then either sends the stored upgrade list with loading still shown, leaving
	/// OnUpgrade_Complete to finish, or returns to main and closes loading. Any other code shows an
	/// alert whose callback is GameController's Reload.
	/// </summary>
	private void OnChange_Complete(APIInfo info)
	{
		if(info.code == 0)
		{
			if(eventFollowerObject != null)
			{
				eventFollowerObject.GetComponent<UIEventFollowerConfrimView>().UpdateData();
			}
			else if(infoConfrimObject != null)
			{
				infoConfrimObject.GetComponent<UIInfoConfirmView>().UpdateData();
			}
			
			if(followerUpgradeList != null && followerUpgradeList.Count > 0)
			{
				GameAPI.UpgradeFollower(followerUpgradeList, OnUpgrade_Complete);
			}
			else
			{
				OnMainLoad();
				instance.OnLoadingClose();
			}
		}
		else
		{
			// server error
			Alert("Error", GameController.Instance.Reload);
		}
	}
	
	/// <summary>
	/// Clears the stored list before checking the result, so it is never sent a second time after
	/// success or failure.
	/// </summary>
	private void OnUpgrade_Complete(APIInfo info)
	{
		followerUpgradeList = null;
		if(info.code == 0)
		{
			OnMainLoad();
			instance.OnLoadingClose();
		}
		else
		{
			// server error
			Alert("Error", GameController.Instance.Reload);
		}
	}
	
	#region UIAchievement
	public GameObject achievementObject;
	/// <summary>
	/// Opens once; a call while the screen is shown does nothing.
	/// </summary>
	public void OnAchievementOpen()
	{
		if(achievementObject == null)
		{
			achievementObject = UIGameRoot.Add("UI/UIAchievement");
			UIAchievementView view = achievementObject.GetComponent<UIAchievementView>();
			view.Open();
		}
	}
	
	public void OnAchievementClose()
	{
		if(achievementObject != null)
		{
			Destroy(achievementObject);
			achievementObject = null;
			OnMainLoad();
		}
	}
	#endregion
	
	#region UISellItem
	public GameObject sellItemObject;
	public void OnSellItemOpen()
	{
		if(sellItemObject == null)
		{
			sellItemObject = UIGameRoot.Add("UI/UISellItem");
			UISellItemView view = sellItemObject.GetComponent<UISellItemView>();
			view.Open();
		}
	}
	
	public void OnSellItemClose()
	{
		if(sellItemObject != null)
		{
			Destroy(sellItemObject);
			sellItemObject = null;
			OnMainLoad();
		}
	}
	#endregion
	
	#region UIFriendList
	public GameObject friendListObject;
	/// <summary>
	/// The screen is created only after the friend list request returns code 0. Loading closes in
	/// the callback either way, and on failure nothing opens.
	/// </summary>
	public void OnFriendListOpen()
	{
		if(friendListObject == null)
		{
			Instance.OnLoadingOpen();
			GameAPI.FriendList(OnFriendList_CallBack);
		}
	}
	
	private void OnFriendList_CallBack(APIInfo info)
	{
		instance.OnLoadingClose();
		if(info.code == 0)
		{
			friendListObject = UIGameRoot.Add("UI/UIFriendList");
			UIFriendListView view = friendListObject.GetComponent<UIFriendListView>();
			view.Open();
		}
	}
	
	public void OnFriendListClose()
	{
		if(friendListObject != null)
		{
			Destroy(friendListObject);
			friendListObject = null;
			OnMainLoad();
		}
	}
	#endregion
	
	#region AddFriendList
	/// <summary>
	/// OnHeroOpen and OnHeroCloseOver toggle this together with addFriendIDObject, and only when
	/// both are set.
	/// </summary>
	public GameObject addFriendObject;
	public GameObject addFriendIDObject;
	public void OnAddFriendOpen()
	{
		if(addFriendObject == null)
		{
			addFriendObject = UIGameRoot.Add("UI/UIAddFriendList");
			UIAddFriendListView view = addFriendObject.GetComponent<UIAddFriendListView>();
			view.Open();
		}
	}
	
	/// <summary>
	/// Closing only this list leaves addFriendIDObject as it is.
	/// </summary>
	public void OnAddFriendClose()
	{
		if(addFriendObject != null)
		{
			Destroy(addFriendObject);
			addFriendObject = null;
			OnMainLoad();
		}
	}
	#endregion
	
	#region MyInfo
	public GameObject myInfoObject;
	public void OnMyInfoOpen()
	{
		if(myInfoObject == null)
		{
			myInfoObject = UIGameRoot.Add("UI/UIMyInfo");
			UIMyInfoView view = myInfoObject.GetComponent<UIMyInfoView>();
			view.Open();
		}
	}
	
	public void OnMyInfoClose()
	{
		if(myInfoObject != null)
		{
			Destroy(myInfoObject);
			myInfoObject = null;
			OnMainLoad();
		}
	}
	#endregion
	
	#region ChangeName
	public GameObject changeNameObject;
	/// <summary>
	/// The view receives onOver to report when it finishes. Closing through OnChangeNameChose does
	/// not reload main, unlike most close methods.
	/// </summary>
	public void OnChangeNameOpen(OnOverDelegate onOver)
	{
		if(changeNameObject == null)
		{
			changeNameObject = UIGameRoot.Add("UI/UIChangeName");
			UIChangeName view = changeNameObject.GetComponent<UIChangeName>();
			view.onOver = onOver;
			view.Open();
		}
	}
	
	public void OnChangeNameChose()
	{
		if(changeNameObject != null)
		{
			Destroy(changeNameObject);
			changeNameObject = null;
		}
	}
	#endregion
	
	#region Demonstrate
	public GameObject demonstrateObject;
	/// <summary>
	/// Defaults to skill level 5, no callback and not a summon.
	/// </summary>
	public void OnDemonstrateOpen(int cid, int skillLevel = 5, OnOverDelegate callback = null, bool isSummon = false)
	{
		if(demonstrateObject == null)
		{
			demonstrateObject = UIGameRoot.Add("UI/UIDemonstrate");
			UIDemonstrate view = demonstrateObject.GetComponent<UIDemonstrate>();
			view.cid = cid;
			view.isSummon = isSummon;
			view.skillLevel = skillLevel;
			view.onOver = callback;
			view.Open();
		}
	}
	
	public void OnDemonstrateClose()
	{
		if(demonstrateObject != null)
		{
			Destroy(demonstrateObject);
			demonstrateObject = null;
		}
	}
	#endregion
	
	#region SkillUpgrade
	public GameObject skillUpgradeObject;
	/// <summary>
	/// Below level 7, alerts and returns. Unlike most open methods, a screen already shown gets
	/// Open called again.
	/// </summary>
	public void OnSkillUpgradeOpen()
	{
		if(Global.UserData.level < 7)
		{
			Alert(L("alertLevelToUnlock").Replace("%level%", "7"));
			return;
		}
		
		if(skillUpgradeObject == null)
		{
			skillUpgradeObject = UIGameRoot.Add("UI/UISkillUpgrade");
		}
		UISkillUpgradeView view = skillUpgradeObject.GetComponent<UISkillUpgradeView>();
		view.Open();
	}
	
	public void OnSkillUpgradeClose()
	{
		if(skillUpgradeObject != null)
		{
			Destroy(skillUpgradeObject);
			skillUpgradeObject = null;
		}
	}
	#endregion
	
	#region ChooseHelper
	public GameObject chooseHelperObject;
	/// <summary>
	/// Closes any existing choose helper first, so every call builds a fresh screen carrying the
	/// new rankId and boatStayStage.
	/// </summary>
	public void OnChooseHelperOpen(int rankId, int boatStayStage = 0)
	{
		OnChooseHelperClose();
		
		if(chooseHelperObject == null)
		{
			chooseHelperObject = UIGameRoot.Add("UI/UIChooseHelper");
			UIChooseHelperView view = chooseHelperObject.GetComponent<UIChooseHelperView>();
			view.rankId = rankId;
			view.boatStayStage = boatStayStage;
			view.Open();
		}
	}
	
	public void OnChooseHelperClose()
	{
		if(chooseHelperObject != null)
		{
			Destroy(chooseHelperObject);
			chooseHelperObject = null;
		}
	}
	#endregion
	
	#region ChooseHelper
	public GameObject infoConfrimObject;
	/// <summary>
	/// Passes the helper, rank and callback to the view. OnHeroOpen and OnHeroCloseOver toggle this
	/// screen together with choose helper.
	/// </summary>
	public void OninfoConfirmOpen(int rankId, UserInfoVO vo, OnOverDelegate callback)
	{
		if(infoConfrimObject == null)
		{
			infoConfrimObject = UIGameRoot.Add("UI/UIInfoConfirm");
			UIInfoConfirmView view = infoConfrimObject.GetComponent<UIInfoConfirmView>();
			view.onOver = callback;
			view.helperVO = vo;
			view.rankId = rankId;
			view.Open();
		}
	}
	
	public void OnInfoConfirmClose()
	{
		if(infoConfrimObject != null)
		{
			Destroy(infoConfrimObject);
			infoConfrimObject = null;
		}
	}
	#endregion
	
	#region MailBox
	public GameObject mailObject;
	public void OnMailOpen()
	{
		if(mailObject == null)
		{
			mailObject = UIGameRoot.Add("UI/UIMail");
			UIMailView view = mailObject.GetComponent<UIMailView>();
			view.Open();
		}
	}
	
	/// <summary>
	/// Saves local data through GameAPI before returning to main.
	/// </summary>
	public void OnMailClose()
	{
		if(mailObject != null)
		{
			Destroy(mailObject);
			mailObject = null;
			GameAPI.SaveLocalData();
			OnMainLoad();
		}
	}
	#endregion
	
	#region SendMail
	public GameObject sendMailObject;
	/// <summary>
	/// Sends a message to the given user; the optional del is handed to the view as onOver.
	/// </summary>
	public void OnSendMailOpen(UserInfoVO vo, OnOverDelegate del = null)
	{
		if(sendMailObject == null)
		{
			sendMailObject = UIGameRoot.Add("UI/UISendMessage");
			UISendMessage view = sendMailObject.GetComponent<UISendMessage>();
			view.vo = vo;
			view.onOver = del;
			view.Open();
		}
	}
	
	public void OnSendMailClose()
	{
		if(sendMailObject != null)
		{
			Destroy(sendMailObject);
			sendMailObject = null;
		}
	}
	#endregion
	
	#region UIRanking
	public GameObject rankingObject;
	public void OnRankingOpen()
	{
		if(rankingObject == null)
		{
			rankingObject = UIGameRoot.Add("UI/UIRanking");
			UIRankingView view = rankingObject.GetComponent<UIRankingView>();
			view.Open();
		}
	}
	
	public void OnRankingClose()
	{
		if(rankingObject != null)
		{
			Destroy(rankingObject);
			rankingObject = null;
			OnMainLoad();
		}
	}
	#endregion
	
	#region Alert
	public GameObject alertObject;
	/// <summary>
	/// Alert and AlertTip share alertObject, so only one of them can show at a time. A call made
	/// while either is shown is dropped along with its callback.
	/// </summary>
	public void Alert(string info, BtnCallBack callback)
	{
		if(alertObject == null)
		{
			alertObject = UIGameRoot.Add("UI/UIAlert");
			UIAlertView view = alertObject.GetComponent<UIAlertView>();
			view.info = info;
			view.lockTap = false;
			view.callBack = callback;
			view.Open();
		}
	}
	
	public void Alert(string info)
	{
		Alert(info, null);
	}
	
	/// <summary>
	/// Runs the given callback with null before caching the alert, and neither happens when no
	/// alert is shown.
	/// </summary>
	public void AlertClose(BtnCallBack callback = null)
	{
		if(alertObject != null)
		{
			if(callback != null) callback(null);
			UIGameRoot.ToCache(alertObject);
			alertObject = null;
		}
	}
	
	/// <summary>
	/// Uses the tip prefab with no callback; lockTap is passed to the view, and AlertClose closes
	/// it like any alert.
	/// </summary>
	public void AlertTip(string info, bool lockTap = false)
	{
		if(alertObject == null)
		{
			alertObject = UIGameRoot.Add("UI/UIAlertTip");
			UIAlertView view = alertObject.GetComponent<UIAlertView>();
			view.info = info;
			view.lockTap = lockTap;
			view.callBack = null;
			view.Open();
		}
	}
	#endregion
	
	#region Confirm
	public GameObject confirmObject;

	/// <summary>
	/// Empty button strings are passed to the view unchanged. Like Alert, a call made while a
	/// confirm is shown is dropped.
	/// </summary>
	public void Confirm(string info, ConfirmDelegate okCallBack=null, BtnCallBack cancelCallBack=null, string okBtnInfo="", string closeBtnInfo="")
	{
		if(confirmObject == null)
		{
			confirmObject = UIGameRoot.Add("UI/UIConfirm");
			UIConfirmView view = confirmObject.GetComponent<UIConfirmView>();
			view.info = info;
			view.okCallBack = okCallBack;
			view.cancelCallBack = cancelCallBack;
			view.okBtnStr = okBtnInfo;
			view.closeBtnStr = closeBtnInfo;
			view.Open();
		}
	}
	
	/// <summary>
	/// Caches the confirm object instead of destroying it.
	/// </summary>
	public void ConfirmClose()
	{
		if(confirmObject != null)
		{
			UIGameRoot.ToCache(confirmObject);
			confirmObject = null;
		}
	}
	#endregion
	
	#region ApplyFriend
	public GameObject applyFriendObject;
	public void OnApplyFriendOpen(UserInfoVO vo, OnOverDelegate callback)
	{
		if(applyFriendObject == null)
		{
			applyFriendObject = UIGameRoot.Add("UI/UIApplyFriend");
			UIApplyFriend view = applyFriendObject.GetComponent<UIApplyFriend>();
			view.vo = vo;
			view.onOver = callback;
			view.Open();
		}
	}
	
	/// <summary>
	/// Runs the callback with null only when the screen was actually open.
	/// </summary>
	public void OnApplyFriendClose(OnOverDelegate callback)
	{
		if(applyFriendObject != null)
		{
			Destroy(applyFriendObject);
			applyFriendObject = null;
			if(callback != null) callback(null);
		}
	}
	#endregion
	
	#region 商城
	public GameObject shopObject;
	
	public void OnShopOpen()
	{
		OnShopOpen(null);
	}
	
	/// <summary>
	/// The callback reaches the view as onOver; closing the shop does not reload main.
	/// </summary>
	public void OnShopOpen(OnOverDelegate callBack)
	{
		if(shopObject == null)
		{	
			shopObject = UIGameRoot.Add("UI/UIShop");
			UIShopView view = shopObject.GetComponent<UIShopView>();
			view.onOver = callBack;
			view.Open();
		}
	}
	
	public void OnShopClose()
	{
		if(shopObject != null)
		{
			Destroy(shopObject);
			shopObject = null;
		}
	}
	
	/// <summary>
	/// Asks the open shop to bind cash item prices; with no shop open it does nothing.
	/// </summary>
	public void BindShopCashItem()
	{
		if(shopObject != null)
		{
			shopObject.GetComponent<UIShopView>().BindCashItemPrice();
		}
	}
	#endregion
	
	#region 活動 - 怪物傭金
	public GameObject eventFollowerObject;
	/// <summary>
	/// Passes the stage id to the view. OnChange_Complete refreshes this screen after a follower
	/// change.
	/// </summary>
	public void OnEventFollowerOpen(int stageId)
	{
		if(eventFollowerObject == null)
		{
			eventFollowerObject = UIGameRoot.Add("UI/UIEventFollowerConfrim");
			UIEventFollowerConfrimView view = eventFollowerObject.GetComponent<UIEventFollowerConfrimView>();
			view.stage_id = stageId;
			view.Open();
		}
	}
	
	public void OnEventFollowerClose()
	{
		if(eventFollowerObject != null)
		{
			Destroy(eventFollowerObject);
			eventFollowerObject = null;
		}
	}
	#endregion
	
	#region 活動 - 復活幣
	public GameObject eventCoinObject;
	/// <summary>
	/// Passes the rank id to the view; a call while the screen is open does nothing.
	/// </summary>
	public void OnEventCoinOpen(int rankId)
	{
		if(eventCoinObject == null)
		{
			eventCoinObject = UIGameRoot.Add("UI/UIEventCoinConfrim");
			UIEventCoinConfrimView view = eventCoinObject.GetComponent<UIEventCoinConfrimView>();
			view.rankId  = rankId;
			view.Open();
		}
	}
	
	public void OnEventCoinClose()
	{
		if(eventCoinObject != null)
		{
			Destroy(eventCoinObject);
			eventCoinObject = null;
		}
	}
	#endregion
	
	#region UIOther
	public GameObject otherObject;
	/// <summary>
	/// Opens the screen before hiding main, and OnOtherClose reloads main.
	/// </summary>
	public void OnOtherOpen()
	{
		if(otherObject == null)
		{
			otherObject = UIGameRoot.Add("UI/UIOther");
			UIOtherView view = otherObject.GetComponent<UIOtherView>();
			view.Open();
			OnMainHide();
		}
	}
	
	public void OnOtherClose()
	{
		if(otherObject != null)
		{
			Destroy(otherObject);
			otherObject = null;
			OnMainLoad();
		}
	}
	#endregion
	
	#region UIHelp
	public GameObject helpObject;
	/// <summary>
	/// Hides main like OnOtherOpen, but OnHelpClose does not reload it.
	/// </summary>
	public void OnHelpOpen()
	{
		if(helpObject == null)
		{
			helpObject = UIGameRoot.Add("UI/UIHelp");
			UIHelpView view = helpObject.GetComponent<UIHelpView>();
			view.Open();
			OnMainHide();
		}
	}
	
	public void OnHelpClose()
	{
		if(helpObject != null)
		{
			Destroy(helpObject);
			helpObject = null;
		}
	}
	
	#region 一般提示框
	public GameObject popHelpObject;
	/// <summary>
	/// The short overloads default to a non-UI tip with no callback.
	/// </summary>
	public GameObject OnHelpChildOpen(int helpType)
	{
		return OnHelpChildOpen(helpType, false);
	}
	
	public GameObject OnHelpChildOpen(int helpType, bool isUIType)
	{
		return OnHelpChildOpen(helpType, isUIType, null);
	}
	
	/// <summary>
	/// A non-UI tip runs the callback at once, queues the tip with HelpController and returns this
	/// controller's own GameObject instead of a popup. A UI tip goes to the four-argument overload.
	/// </summary>
	public GameObject OnHelpChildOpen(int helpTaype, bool isUIType, BtnCallBack callback)
	{
		if(!isUIType)
		{
			if(callback != null) callback(null);
			HelpController.Instance.AddNewTips(helpTaype);
			return gameObject;
		}
		else
		{
			return OnHelpChildOpen(helpTaype, isUIType, callback, true);
		}
	}
	
	/// <summary>
	/// Reuses an existing popup and reassigns its type, callback and flag before calling Open
	/// again, so a second call replaces what the popup shows.
	/// </summary>
	public GameObject OnHelpChildOpen(int helpTaype, bool isUIType, BtnCallBack callback, bool open)
	{
		if(popHelpObject == null)
		{
			popHelpObject = UIGameRoot.Add("UI/UIHelpPop");
		}
		UIHelpPop view = popHelpObject.GetComponent<UIHelpPop>();
		view.typeId = helpTaype;
		view.callback = callback;
		view.isUIType = isUIType;
		view.Open();
		
		return popHelpObject;
	}
	
	public void OnHelpChildClose()
	{
		Destroy(popHelpObject);
	}
	#endregion
	#endregion
	
	public GameObject storyDialogObject;
	/// <summary>
	/// An index with no dialog steps opens nothing and calls the callback with null at once, so the
	/// caller carries on without a dialog.
	/// </summary>
	public void OnStoryDialogOpen(int index, OnOverDelegate callback = null)
	{
		if(storyDialogObject == null)
		{
			List<StoryDialogStepVO> list = StoryDialog.Get(index);
			if(list.Count > 0)
			{
				storyDialogObject = UIGameRoot.Add("UI/UIStoryDialog");
				UIStoryDialogView view = storyDialogObject.GetComponent<UIStoryDialogView>();
				view.Open(list, callback);
			}
			else
			{
				if(callback != null) callback(null);
			}
		}
	}
	
	public void OnStoryDialogClose()
	{
		if(storyDialogObject != null)
		{
			Destroy(storyDialogObject);
			storyDialogObject = null;
		}
	}
	
	#region UIEnergy
	public GameObject energyObject;
	/// <summary>
	/// The object parameter gives this the shape of BtnCallBack and OnOverDelegate, so it can be
	/// passed directly as one of those callbacks.
	/// </summary>
	public void OnEnergyOpen(object obj)
	{
		if(energyObject == null)
		{
			energyObject = UIGameRoot.Add("UI/UIEnergy");
			UIEnergyView view = energyObject.GetComponent<UIEnergyView>();
			view.Open();
		}
	}

	public void OnEnergyClose()
	{
		if(energyObject != null)
		{
			Destroy(energyObject);
			energyObject = null;
		}
	}
	#endregion
	
	#region Animation Open
	public GameObject animationObject;
	/// <summary>
	/// Carry the request's index and callback over to OnAnimationBundle once the bundle load
	/// reports back.
	/// </summary>
	private int currentAnimationId = 0;
	private OnOverDelegate animationCallBack = null;
	
	/// <summary>
	/// Loads the bundle first; for example index 3 loads bundle_ui_animation_3 and, once that
	/// succeeds, adds UI/UIAnimation3.
	/// </summary>
	public void OnAnimationOpen(int index, OnOverDelegate callback)
	{
		if(animationObject == null)
		{
			currentAnimationId = index;
			animationCallBack = callback;
			BundleManager.Instance.Load("bundle_ui_animation_" + index, OnAnimationBundle);
		}
	}
	
	private void OnAnimationBundle(int code, string msg, AssetBundle bundle)
	{
		// The && stops before bundle.name is read when code is not 0. A failed load, or a bundle
		// without the animation prefix, shows msg as an alert instead.
		if(code == 0 && bundle.name.Contains("bundle_ui_animation_"))
		{
			animationObject = UIGameRoot.Add("UI/UIAnimation" + currentAnimationId);
			UIAnimationView view = animationObject.GetComponent<UIAnimationView>();
			view.onOver = animationCallBack;
			view.bundle = bundle;
			view.Open();
		}
		else
		{
			Alert(msg);
		}
	}
	
	/// <summary>
	/// The index argument is not used to choose what to close; the single animation screen is
	/// destroyed.
	/// </summary>
	public void OnAnimationClose(int index)
	{
		if(animationObject != null)
		{
			Destroy(animationObject);
			animationObject = null;
		}
	}
	#endregion
	
	#region Rating Open
	public GameObject ratingObject;
	/// <summary>
	/// Opens only on the IPhone platform; elsewhere the call does nothing and the callback is not
	/// run.
	/// </summary>
	public void OnRatingOpen(OnOverDelegate callback = null)
	{
		if(ratingObject == null && Config.RunningPlatform == Config.Platform.IPhone)
		{
			ratingObject = UIGameRoot.Add("UI/UIRating");
			UIRatingView view = ratingObject.GetComponent<UIRatingView>();
			view.onOver = callback;
			view.Open();
		}
	}
	
	public void OnRatingClose()
	{
		if(ratingObject != null)
		{
			Destroy(ratingObject);
			ratingObject = null;
		}
	}
	#endregion
	
	#region News Open
	public GameObject newsObject;
	/// <summary>
	/// Opens only when system messages exist and no news screen is shown.
	/// </summary>
	public void OnNewsOpen()
	{
		if(GameConfig.sysMessageList != null && GameConfig.sysMessageList.Count > 0 && newsObject == null)
		{
			newsObject = UIGameRoot.Add("UI/UINews");
			UINewsView view = newsObject.GetComponent<UINewsView>();
			view.Open();
		}
	}

	public void OnNewsClose()
	{
		if(newsObject != null)
		{
			Destroy(newsObject);
			newsObject = null;
		}
	}
	#endregion
	
	#region 會員
	public GameObject memberObject;

	public void OnMemberOpen()
	{
		if(memberObject == null)
		{	
			memberObject = UIGameRoot.Add("UI/UIMember");
			UIMemberView view = memberObject.GetComponent<UIMemberView>();
			view.Open();
		}
	}
	
	/// <summary>
	/// Reloads main only when it is hidden, not every time.
	/// </summary>
	public void OnMemberClose()
	{
		if(memberObject != null)
		{
			Destroy(memberObject);
			memberObject = null;
			
			if(mainObject == null) Instance.OnMainLoad();
		}
	}
	#endregion
	
	#region 每日登入獎勵
	public GameObject bonusObject;
	public void OnBonusOpen()
	{
		if(bonusObject == null)
		{
			bonusObject = UIGameRoot.Add("UI/UIBonus");
			UIBonusView view = bonusObject.GetComponent<UIBonusView>();
			view.Open();
		}
	}

	public void OnBonusClose()
	{
		if(bonusObject != null)
		{
			Destroy(bonusObject);
			bonusObject = null;
		}
	}
	#endregion
	
	#region 分享
	public GameObject shareObject;
	
	/// <summary>
	/// Works only in the China environment with a non-null vo. forcedInsert destroys a share screen
	/// already shown so the new data replaces it. The new screen starts inactive until the
	/// coroutine finds no popup or exp screen in the way.
	/// </summary>
	public void OnShareOpen(ShareVO shareVO, OnOverDelegate onOver, bool forcedInsert = false, string shareInfo = "")
	{
		if(Config.GameOperatingEnvironment != Config.OperatingEnvironment.China) return;
		if(shareVO == null) return;
		
		if(forcedInsert)
		{
			OnShareClose();
		}
		
		if(shareObject == null)
		{
			shareObject = UIGameRoot.Add("UI/UIShare");
			shareObject.SetActive(false);
			UIShareView view = shareObject.GetComponent<UIShareView>();
			view.vo = shareVO;
			view.shareInfoStr = shareInfo;
			view.onOver = onOver;
			StartCoroutine(OnShareOpen());
		}
	}
	
	IEnumerator OnShareOpen()
	{
		// Polls every 2 seconds, so the share screen can appear up to 2 seconds after the last
		// blocking screen closes. If OnShareClose runs during the wait, the null check skips the
		// open.
		while(popupAnimationObject != null || popupAnimation2Object != null || battleOverExpObject != null)
		{
			yield return new WaitForSeconds(2);
		}
		if(shareObject != null)
		{
			shareObject.SetActive(true);
			shareObject.GetComponent<UIShareView>().Open();
		}
	}

	public void OnShareClose()
	{
		if(shareObject != null)
		{
			Destroy(shareObject);
			shareObject = null;
		}
	}
	#endregion
	
	#region 試玩
	public GameObject adWallObject;
	public void OnAdWallOpen()
	{
		if(adWallObject == null)
		{
			adWallObject = UIGameRoot.Add("UI/UIAdWall");
			UIAdWallView view = adWallObject.GetComponent<UIAdWallView>();
			view.Open();
		}
	}
	
	public void OnAdWallClose()
	{
		if(adWallObject != null)
		{
			Destroy(adWallObject);
			adWallObject = null;
		}
	}
	#endregion
	
	#region 召喚结果
	public GameObject summonObject;
	//召唤动画结束回调
	public void OnSummonOpen(UISummonView.SummonType type, List<UserGachaVO> list, OnOverDelegate callback=null,OnOverDelegate animationOver = null)
	{
		if(summonObject == null)
		{
			summonObject = UIGameRoot.Add("UI/UISummon");
			UISummonView view = summonObject.GetComponent<UISummonView>();
			view.summonType = type;
			view.summonVoList = list;
			view.onOver = callback;
			view.onSummonOver = animationOver;
			view.Open();
		}
	}
	
	/// <summary>
	/// Besides destroying the screen, cleans 2D bundles and unloads unused assets.
	/// </summary>
	public void OnSummonClose()
	{
		if(summonObject != null)
		{
			Destroy(summonObject);
			summonObject = null;
			Bundle2DController.Instance.Clean();
			Resources.UnloadUnusedAssets();
		}
	}
	#endregion
	
	#region Battle
	public GameObject stageBattleObject;
	/// <summary>
	/// Unlike the other open methods, adds a new stage screen on every call and returns its view to
	/// the caller.
	/// </summary>
	public UIStage OnStageBattleOpen()
	{
		stageBattleObject = UIGameRoot.Add("UI/UIStage");
		UIStage view = stageBattleObject.GetComponent<UIStage>();
		view.Open();
		return view;
	}
	
	public void OnStageBattleClose()
	{
		if(stageBattleObject != null)
		{
			Destroy(stageBattleObject);
			stageBattleObject = null;
		}
	}

	public GameObject battleOverObject;
	/// <summary>
	/// Hides main before showing the battle result.
	/// </summary>
	public void OnBattleOverOpen()
	{
		if(battleOverObject == null)
		{
			OnMainHide();
			battleOverObject = UIGameRoot.Add("UI/UIBattleOver");
			UIBattleOverView view = battleOverObject.GetComponent<UIBattleOverView>();
			view.Open();
		}
	}
	
	/// <summary>
	/// Closing the result screen is what sends the battle completion through
	/// OnBattleOverCommunicate.
	/// </summary>
	public void OnBattleOverClose()
	{
		if(battleOverObject != null)
		{
			Destroy(battleOverObject);
			battleOverObject = null;
			
			OnBattleOverCommunicate();
		}
	}

	public GameObject battleLoseObject;
	/// <summary>
	/// Hides main first; the view receives the callback as continueCallBack.
	/// </summary>
	public void OnBattleLoseOpen(ConfirmDelegate callback)
	{
		if(battleLoseObject == null)
		{
			OnMainHide();
			battleLoseObject = UIGameRoot.Add("UI/UIBattleLose");
			UIBattleLoseView view = battleLoseObject.GetComponent<UIBattleLoseView>();
			view.continueCallBack = callback;
			view.Open();
		}
	}

	public void OnBattleLoseClose()
	{
		if(battleLoseObject != null)
		{
			Destroy(battleLoseObject);
			battleLoseObject = null;
		}
	}
	
	/// <summary>
	/// Copies the battle results from Global.CurrentStageInfo into a completion request, sends it
	/// and shows a background loading screen until OnBattleOver_CallBack closes it. It also sends
	/// the analytics labels for the result.
	/// </summary>
	public void OnBattleOverCommunicate()
	{
		// close battle by manual. do not BattleController.Instance.Dispose();
		Instance.OnStageBattleClose();
		
		APIVO.BattleComplete cVO = new APIVO.BattleComplete();
		cVO.battle_id = Global.CurrentStageInfo.play_id;
		cVO.earn_coin = Global.CurrentStageInfo.earn_coin;
		cVO.earn_exp1 = Global.CurrentStageInfo.earn_exp1;
		cVO.earn_exp2 = Global.CurrentStageInfo.earn_exp2;
		cVO.earn_exp3 = Global.CurrentStageInfo.earn_exp3;
		cVO.kick_times = Global.CurrentStageInfo.kick_number;
		
		// Each character reports one mission as 1 or 0: a for a win (battle_result 0), b for kicks
		// at or below the rank's MissionKickNumber, c for crowns at or above MissionCrownNumber.
		// For example, a win with 4 kicks against a limit of 5 and 1 crown against a need of 3
		// gives 110; boat stages always send 000.
		if(Global.CurrentStageInfo.IsBoatStage)
		{
			cVO.mission = "000";
		}
		else
		{
			cVO.mission = "abc";
			
			if(Global.CurrentStageInfo.battle_result == 0)
			{
				cVO.mission = cVO.mission.Replace("a", "1");
			}
			else
			{
				cVO.mission = cVO.mission.Replace("a", "0");
			}
			
			if(Global.CurrentStageInfo.kick_number <= Global.CurrentStageInfo.Rank.MissionKickNumber)
			{
				cVO.mission = cVO.mission.Replace("b", "1");
			}
			else
			{
				cVO.mission = cVO.mission.Replace("b", "0");
			}
			
			if(Global.CurrentStageInfo.crown_number >= Global.CurrentStageInfo.Rank.MissionCrownNumber)
			{
				cVO.mission = cVO.mission.Replace("c", "1");
			}
			else
			{
				cVO.mission = cVO.mission.Replace("c", "0");
			}
		}
		
		cVO.cost_premium_ticket = Global.CurrentStageInfo.cost_premium_ticket;
		cVO.win_rnboss = Global.CurrentStageInfo.win_boss;
		cVO.battle_result = Global.CurrentStageInfo.battle_result;
		cVO.crown_number = Global.CurrentStageInfo.crown_number;
		GameAPI.BattleComplete(cVO, OnBattleOver_CallBack);
		Instance.OnLoadingOpen(string.Empty, true, true);
		
		// Sends one label per result, plus a copy with the NU_ prefix for new users; stage 201,
		// rank 2 and a loss give 201_2_lose. Results other than 0, 1 and 2 send nothing.
		switch(cVO.battle_result)
		{
			case 0:
				if(Global.isNewuser) GAIState.Send("battle", "NU_%stage%_%rank%_win".Replace("%stage%", Global.CurrentStageInfo.stage_id.ToString()).Replace("%rank%", Global.CurrentStageInfo.Rank.Number.ToString()));
				GAIState.Send("battle", "%stage%_%rank%_win".Replace("%stage%", Global.CurrentStageInfo.stage_id.ToString()).Replace("%rank%", Global.CurrentStageInfo.Rank.Number.ToString()));
				break;
			case 1:
				if(Global.isNewuser) GAIState.Send("battle", "NU_%stage%_%rank%_lose".Replace("%stage%", Global.CurrentStageInfo.stage_id.ToString()).Replace("%rank%", Global.CurrentStageInfo.Rank.Number.ToString()));
				GAIState.Send("battle", "%stage%_%rank%_lose".Replace("%stage%", Global.CurrentStageInfo.stage_id.ToString()).Replace("%rank%", Global.CurrentStageInfo.Rank.Number.ToString()));
				break;
			case 2:
				if(Global.isNewuser) GAIState.Send("battle", "NU_%stage%_%rank%_giveup".Replace("%stage%", Global.CurrentStageInfo.stage_id.ToString()).Replace("%rank%", Global.CurrentStageInfo.Rank.Number.ToString()));
				GAIState.Send("battle", "%stage%_%rank%_giveup".Replace("%stage%", Global.CurrentStageInfo.stage_id.ToString()).Replace("%rank%", Global.CurrentStageInfo.Rank.Number.ToString()));
				break;
		}
	}
	
	/// <summary>
	/// Disposes the battle before looking at the reply, so this happens on server errors too. A win
	/// opens the exp screen and closes loading. Any other result sends area_begin and closes
	/// loading after a delay.
	/// </summary>
	private void OnBattleOver_CallBack(APIInfo info)
	{
		BattleController.Instance.Dispose();
		
		if(info.code == 0)
		{
			if(Global.CurrentStageInfo.battle_result == 0)
			{
				OnBattleOverExpOpen();
				AudioController.Instance.OpenMusic(AudioController.MainMusicType.ALL);
				instance.OnLoadingClose();
			}
			else
			{
				// NOTE: Lose continue
				SendEvent("area_begin");
				// Stage 10101 waits 2 seconds before loading closes and every other stage waits 1;
				// OnBattleOverExpClose uses the same rule.
				if(Global.CurrentStageInfo.stage_id == 10101)
				{
					instance.OnLoadingClose(2);
				}
				else
				{
					instance.OnLoadingClose(1);
				}
			}
		}
		else
		{
			// server error
			Alert(L("alertServerError"), Reload);
		}
	}

	/// <summary>
	/// Also blocks the share screen coroutine while set, and OnPopupAnimation2Close checks it
	/// before sending play_animation.
	/// </summary>
	public GameObject battleOverExpObject;
	public void OnBattleOverExpOpen()
	{
		if(battleOverExpObject == null)
		{
			AudioController.Instance.OpenMusic(AudioController.MainMusicType.ALL);
			battleOverExpObject = UIGameRoot.Add("UI/UIBattleOverExp");
			UIBattleOverExpView view = battleOverExpObject.GetComponent<UIBattleOverExpView>();
			view.Open();
		}
	}

	/// <summary>
	/// Opens a background loading screen whether or not the exp screen was shown, then sends
	/// area_begin and closes loading after the same per-stage delay as a lost battle.
	/// </summary>
	public void OnBattleOverExpClose()
	{
		instance.OnLoadingOpen(string.Empty, true, true);
		if(battleOverExpObject != null)
		{
			Destroy(battleOverExpObject);
			battleOverExpObject = null;
		}
		
		SendEvent("area_begin");
		if(Global.CurrentStageInfo.stage_id == 10101)
		{
			instance.OnLoadingClose(2);
		}
		else
		{
			instance.OnLoadingClose(1);
		}
	}
	#endregion 关卡战斗

	#region UIPopupAnimation
	public GameObject popupAnimationObject;
	public void OnPopupAnimationOpen(UserWeaponVO vo, UIPopupAnimationView.TitleType titleName)
	{
		OnPopupAnimationOpen(vo, titleName, null);
	}
	/// <summary>
	/// While a popup is shown, later requests are stored as hashtables in animationList and
	/// replayed from OnPopupAnimationClose in arrival order, one per close.
	/// </summary>
	public void OnPopupAnimationOpen(UserWeaponVO vo, UIPopupAnimationView.TitleType titleName, OnOverDelegate callback)
	{
		if(animationList == null) animationList = new Queue();
		if(popupAnimationObject == null)
		{
			popupAnimationObject = UIGameRoot.Add("UI/UIPopupAnimation");
			UIPopupAnimationView view = popupAnimationObject.GetComponent<UIPopupAnimationView>();
			view.vo = vo;
			view.titleName = titleName;
			view.onOver = callback;
			view.Open();
		}
		else
		{
			Hashtable hash = new Hashtable();
			hash["vo"] = vo;
			hash["type"] = titleName;
			hash["callback"] = callback;
			animationList.Enqueue(hash);
		}
	}
	
	/// <summary>
	/// Opens the next queued popup straight after destroying the current one, so the queue drains
	/// one popup per close.
	/// </summary>
	public void OnPopupAnimationClose()
	{
		if(popupAnimationObject != null)
		{
			Destroy(popupAnimationObject);
			popupAnimationObject = null;
			
			if(animationList.Count > 0)
			{
				Hashtable hash = (Hashtable)animationList.Dequeue();
				UserWeaponVO vo = hash["vo"] as UserWeaponVO;
				UIPopupAnimationView.TitleType titleName = (UIPopupAnimationView.TitleType)((int)hash["type"]);
				OnOverDelegate callback = hash["callback"] as OnOverDelegate;
				OnPopupAnimationOpen(vo, titleName, callback);
			}
		}
	}
	#endregion
	
	#region UIPopupAnimation2
	public GameObject popupAnimation2Object;
	/// <summary>
	/// The Levelup type builds UILevelup in popupAnimation2Object instead, casting param to
	/// HeroLevelingVO, so level-ups share this queue and block other popups of this kind.
	/// </summary>
	public void OnPopupAnimation2Open(string type, int item_id, int ap, int hp, object param = null)
	{
		if(animation2List == null) animation2List = new Queue();
		if(popupAnimation2Object == null)
		{
			if(type == "Levelup")
			{
				OnLevelupOpen((HeroLevelingVO)param);
			}
			else
			{
				popupAnimation2Object = UIGameRoot.Add("UI/UIPopupAnimation2");
				UIPopupAnimation2View view = popupAnimation2Object.GetComponent<UIPopupAnimation2View>();
				view.ap = ap;
				view.hp = hp;
				view.type = type;
				view.item_id = item_id;
				view.Open();
			}
		}
		else
		{
			Hashtable hash = new Hashtable();
			hash["ap"] = ap;
			hash["hp"] = hp;
			hash["type"] = type;
			hash["item_id"] = item_id;
			hash["param"] = param;
			animation2List.Enqueue(hash);
		}
	}
	
	/// <summary>
	/// First sends play_animation when the exp screen is shown and nothing is queued, even if no
	/// popup is open. It then destroys the popup and opens the next queued request.
	/// </summary>
	public void OnPopupAnimation2Close()
	{
		// NOTE: 不知為何有悶住的狀況, 直接call吧
		if(Instance.battleOverExpObject != null && Instance.animation2List.Count == 0) SendEvent("play_animation");
		
		if(popupAnimation2Object != null)
		{
			Destroy(popupAnimation2Object);
			popupAnimation2Object = null;
			
			if(animation2List.Count > 0)
			{
				Hashtable hash = (Hashtable)animation2List.Dequeue();
				string type = hash["type"].ToString();
				// Values come back out of the hashtable as objects and are parsed through their
				// string form.
				int ap = int.Parse(hash["ap"].ToString());
				int hp = int.Parse(hash["hp"].ToString());
				int item_id = int.Parse(hash["item_id"].ToString());
				object param = hash["param"];
				OnPopupAnimation2Open(type, item_id, ap, hp, param);
			}
		}
	}
	
	/// <summary>
	/// Uses popupAnimation2Object too, so a level-up and a second-kind popup never show together.
	/// </summary>
	public void OnLevelupOpen(HeroLevelingVO vo)
	{
		if(popupAnimation2Object == null)
		{
			popupAnimation2Object = UIGameRoot.Add("UI/UILevelup");
			UILevelupView view = popupAnimation2Object.GetComponent<UILevelupView>();
			view.vo = vo;
			view.Open();
		}
	}
	#endregion
	
	#region 成就開啟
	/// <summary>
	/// Each queue is created by its open method, and the close methods read Count without creating
	/// one, so an open must come before its close.
	/// </summary>
	public Queue animationList;
	public Queue animation2List;
	public Queue newAchList;
	public GameObject newAchObject;
	/// <summary>
	/// The achievement is looked up by id through GameConfig; ids that arrive while one is shown
	/// wait in newAchList until OnNewAchievementClose.
	/// </summary>
	public void OnNewAchievementOpen(int achId)
	{
		if(newAchList == null) newAchList = new Queue();
		if(newAchObject == null)
		{
			newAchObject = UIGameRoot.Add("UI/UIAchievementInfo");
			UIAchievementInfoView view = newAchObject.GetComponent<UIAchievementInfoView>();
			view.vo = GameConfig.GetAchievementById(achId);
			view.Open();
		}
		else
		{
			newAchList.Enqueue(achId);
		}
	}
	
	public void OnNewAchievementClose()
	{
		if(newAchObject != null)
		{
			Destroy(newAchObject);
			newAchObject = null;
			
			if(newAchList.Count > 0)
			{
				int achId = (int)newAchList.Dequeue();
				OnNewAchievementOpen(achId);
			}
		}
	}
	#endregion

	#region UIArea
	/// <summary>
	/// Builds one request entry per follower in Global.UserData, carrying its id, used flag and
	/// order for the follower change call.
	/// </summary>
	private List<APIVO.ChangeFollowerChild> GetAPIFollowerOrder()
	{
		List<APIVO.ChangeFollowerChild> list = new List<APIVO.ChangeFollowerChild>();
		
		foreach(UserFollowerVO vo in Global.UserData.user_follower)
		{
			APIVO.ChangeFollowerChild child = new APIVO.ChangeFollowerChild();
			child.follower_id = vo.follower_id;
			child.follower_is_used = vo.is_used;
			child.follower_order = vo.order;
			list.Add(child);
		}
		
		return list;
	}
	#endregion
	
	#region Utils
	#region GAME PAUSE
	/// <summary>
	/// Sends game_pause only from GameStart state, and GameStart sends game_continue only from
	/// GamePause state, so repeated calls in the wrong state do nothing.
	/// </summary>
	public void GamePause()
	{
		if(Global.GameState == GameState.State.GameStart) SendEvent("game_pause");
	}
	
	public void GameStart()
	{
		if(Global.GameState == GameState.State.GamePause) SendEvent("game_continue");
	}
	#endregion
	
	#region 預載
	/// <summary>
	/// Warms UIGameRoot's cache for the hero, choose helper and info confirm prefabs used from the
	/// area.
	/// </summary>
	public void OnAreaPreload()
	{
		List<string> list = new List<string>();
		list.Add("UI/UIHero");
		list.Add("UI/UIChooseHelper");
		list.Add("UI/UIInfoConfirm");
		StartCoroutine(Preload(list));
	}
	
	/// <summary>
	/// Yields after each entry, so one prefab is cached per frame instead of all at once.
	/// </summary>
	IEnumerator Preload(List<string> list)
	{
		foreach(string name in list)
		{
			UIGameRoot.Cache(name);
			yield return null;
		}
	}
	#endregion
	#endregion
	
	#region Boat
	public GameObject boatObject;
	/// <summary>
	/// Loaded from the Boat subfolder; a call while it is shown does nothing.
	/// </summary>
	public void OnBoatOpen()
	{
		if(boatObject == null)
		{
			boatObject = UIGameRoot.Add("UI/Boat/UIBoat");
			UIBoatView view = boatObject.GetComponent<UIBoatView>();
			view.Open();
		}
	}
	
	public void OnBoatClose()
	{
		if(boatObject != null)
		{
			Destroy(boatObject);
			boatObject = null;
		}
	}
	#endregion
	
	#region Mission
	public GameObject missionObject;
	public void OnMissionOpen()
	{
		if(missionObject == null)
		{
			missionObject = UIGameRoot.Add("UI/UIMissionView");
			UIMissionView view = missionObject.GetComponent<UIMissionView>();
			view.Open();
		}
	}
	
	/// <summary>
	/// Closing sends the tutorial_mission_close event and does not reload main.
	/// </summary>
	public void OnMissionClose()
	{
		if(missionObject != null)
		{
			Destroy(missionObject);
			missionObject = null;
			
			TutorialController.Instance.OnDo("tutorial_mission_close");
		}
	}
	#endregion
}
