/*
 * Drives the game's startup as a chain of steps, each mostly scheduled with Invoke shortly after
 * the previous step's callback: network check, boot request and version gate, config and game
 * config, slot data, then user data or new-user creation, bundle preload, and deferred background
 * fetches. Most failing steps retry by re-invoking themselves, while some failure codes show an
 * alert that ends the chain or quits. Two flags gate the last phase: the user step sets
 * extension1Complete, which starts the bundle preload, and its success sets extension2Complete.
 * Once both are set, the callback given to Init fires once, and later Init calls return at once.
 * StartBattleScene and StartAreaScene then hand control to GameController.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Main : UBehaviour {

	private static Main instance;
	/// <summary>
	/// Finds the GameObject named Main, or creates it, and attaches a new Main component; that
	/// component is cached in the static field and returned on later reads.
	/// </summary>
	public static Main Instance {
		get{
			if(instance == null)
			{
				GameObject obj = GameObject.Find("Main");
				if(obj == null)
				{
					obj = new GameObject("Main");
				}
				instance = obj.AddComponent<Main>();
			}
			return instance;
		}
	}

	public System.Version version;
	public LoadCompleteDelegate configLoadCallBack = null;
	
	private bool isLoadedSystem = false;
	private LoadCompleteDelegate systemLoadCallBack = null;
	
	private BootManager.PreloadType preloadType;
	private bool extension1Complete = false;
	private bool extension2Complete = false;
	
	/// <summary>
	/// Counts consecutive boot-load failures; CheckNetwork resets it to zero, so a retry from the
	/// dialog starts a fresh count.
	/// </summary>
	private int tryTimes;
	
	public override void Init ()
	{
		base.Init ();

	}
	
	/// <summary>
	/// If loading already finished, the callback runs at once with true. Otherwise it is stored,
	/// with a null callback keeping any earlier one, the 2D bundle controller is cleaned and the
	/// chain starts 0.1 s later.
	/// </summary>
	public void Init(LoadCompleteDelegate callback)
	{
		if(isLoadedSystem)
		{
			if(callback != null) callback(true);
			return;
		}
		
		if(callback != null)
		{
			systemLoadCallBack = callback;
		}
		
		Bundle2DController.Instance.Clean(true);

		Invoke("CheckNetwork", 0.1f);

	}

	public delegate void LoadCompleteDelegate(bool isCompleted);

	//åœºæ™¯åˆ‡æ¢
	public void StartBattleScene(int stageId,int battleId,bool isEditor)
	{
		Config.isEditor = isEditor;
		InitBattleScene(stageId, battleId);
	}
	
	public void StartAreaScene()
	{
		Config.isEditor = false;
		// Tutorial value 1 sends the player straight into the tutorial battle instead of the area
		// scene.
		if(Global.UserData.tutorial == 1)
		{
			InitTutorialBattle();
		}
		else
		{
			InitAreaScene();
		}
	}

	/// <summary>
	/// loading
	/// </summary>
	private void CheckNetwork()
	{
		tryTimes = 0;
		// Offline: the dialog's confirm re-runs this check after 0.5 s and its cancel quits the
		// application.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			GUIController.Instance.Confirm(L("alertConnectionTimeOut"), ReCheckNetwork, CancelCheckNetwork);
			
		}
		else
		{
			Invoke("LoadBootLoad", Time.deltaTime);

			
		}
		
	}
	
	private bool ReCheckNetwork(object obj)
	{
		Invoke("CheckNetwork", 0.5f);
		return true;
	}
	
	private bool sureTo3GNetwork(object obj)
	{
		Invoke("LoadBootLoad", Time.deltaTime);
		return true;
	}
	
	private void CancelCheckNetwork(object obj)
	{
		Application.Quit();
	}
	
	private void OnLanguageChoose(object obj)
	{
		Invoke("LoadBootLoad", Time.deltaTime);
	}
	
	private void LoadBootLoad()
	{
		Entrance.Instance.Progress(L("labWait"), 0.2f, Time.deltaTime);
		BootManager.Instance.StartBootLoad(Config.BootUrl, BootLoad_Complete);
	}

	public void BootLoad_Complete(int code, string error)
	{
		if(code == 0)
		{
			StartCoroutine(LoadBootLoad_WaitProgress());
		}
		else
		{
			// The sixth consecutive failure (tryTimes 6 > 5) stops automatic retries and asks the
			// user; the first five retry a frame later.
			tryTimes++;
			if(tryTimes > 5)
			{
				GUIController.Instance.Confirm(L("alertConnectionTimeOut"), ReCheckNetwork, CancelCheckNetwork);
			}
			else
			{
				Debug.Log("====> Get Boot Data Fail : " + error);
				Invoke("LoadBootLoad", Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Waits until the entrance progress bar reports 1 or 0.5 s have passed, whichever comes first,
	/// then moves on; the config and extension waits below work the same way.
	/// </summary>
	System.Collections.IEnumerator LoadBootLoad_WaitProgress()
	{
		float waitTime = 0;
		while(Entrance.Instance.GetProgress() < 1.0f && waitTime < 0.5f)
		{
			yield return null;
			waitTime += Time.deltaTime;
		}
		BootLoad_Over();
	}

	void BootLoad_Over()
	{
		// Code 0 with a matching main version continues to config loading. A mismatch never
		// continues: an older server version gives maintenance and quit, and a newer one opens the
		// store.
		if(Global.BootData.Code == 0)
		{
			if(Global.BootData.MainVserion == Config.GameVersion)
			{
				Invoke("LoadConfig", 0);
			}
			else
			{
				try{
					// Compares versions part by part as numbers, e.g. "1.2.10" is older than
					// "1.3.0". A non-numeric part, or a single part, throws and lands in the catch.
					if(new System.Version(Global.BootData.MainVserion) < new System.Version(Config.GameVersion))
					{
						GUIController.Instance.Alert(L("alertServerMaintainance"), OnQuit);
					}else{
						GUIController.Instance.Alert(L("alertUpdateVersion"), OnUpdateVersion);
					}
				}catch{
					GUIController.Instance.Alert(L("alertInitError") + ".", OnQuit);
				}
			}
			
		}
		else
		{
			// Code 800 lets the user choose: update opens the store, while continue loads config
			// as if versions matched. Codes 900, 901 and 902 map to maintenance or update alerts.
			// Any other code shows the server's message, or a generic error if it is empty, then
			// quits.
			if(Global.BootData.Code == 800)
			{
				GUIController.Instance.Confirm("游戏已有最新版本，是否需要立即更新？", SoftLaunchUpdateVersion, SoftLaunchLoadConfig, "更新", "进入游戏");
			}
			else if(Global.BootData.Code == 900)
			{
				GUIController.Instance.Alert(L("alertServerMaintainance"), OnQuit);	
			}
			else if(Global.BootData.Code == 901)
			{
				GUIController.Instance.Alert(L("alertUpdateVersion"), OnUpdateVersion);	
			}
			else if(Global.BootData.Code == 902)
			{
				GUIController.Instance.Alert(L("alertUpdateVersion"), OnUpdateVersion);
			}
			else
			{
				if(string.IsNullOrEmpty(Global.BootData.Message))
				{
					GUIController.Instance.Alert(L("alertInitError"), OnQuit);
				}
				else
				{
					GUIController.Instance.Alert(Global.BootData.Message, OnQuit);
				}

			}
		}
	}

	void OnQuit(object obj)
	{
		Application.Quit();
	}
	
	void OnReload(object obj)
	{
		Application.LoadLevel(0);
	}
	
	/// <summary>
	/// Opens the store URL from boot data; the application keeps running.
	/// </summary>
	void OnUpdateVersion(object obj)
	{
		Application.OpenURL(Global.BootData.StoreUrl);
	}
	
	bool SoftLaunchUpdateVersion(object obj)
	{
		Application.OpenURL(Global.BootData.StoreUrl);
		return true;
	}
	
	/// <summary>
	/// Config
	/// </summary>

	void LoadConfig()
	{
		Entrance.Instance.Progress(0.1f, 0);
		BootManager.Instance.StartConfigLoad(LoadConfig_Complete);
	}
	
	void SoftLaunchLoadConfig(object obj)
	{
		Invoke("LoadConfig", Time.deltaTime);
	}
	
	/// <summary>
	/// Config failures retry a frame later every time, with no counter like the one used for the
	/// boot load.
	/// </summary>
	void LoadConfig_Complete(int code, string error)
	{
		if(code == 0)
		{
			StartCoroutine(LoadConfig_WaitProgress());
		}
		else
		{
			Debug.Log("====> Get Config Data Fail : " + error);
			Invoke("LoadConfig", Time.deltaTime);
		}
	}

	System.Collections.IEnumerator LoadConfig_WaitProgress()
	{
		float waitTime = 0;
		while(Entrance.Instance.GetProgress() < 1.0f && waitTime < 0.5f)
		{
			yield return null;
			waitTime += Time.deltaTime;
		}
		LoadConfig_Over();
	}

	void LoadConfig_Over()
	{
		Invoke("LoadGameConfig", Time.deltaTime);
	}

	void LoadGameConfig()
	{
		Entrance.Instance.Progress(0.8f, 0);
		configLoadCallBack = LoadGameConfig_Complete;
		GameConfig.Instance.Init(configLoadCallBack ,true);
	}

	/// <summary>
	/// The completion flag is not checked: slot loading follows whether or not game config reported
	/// success.
	/// </summary>
	void LoadGameConfig_Complete(bool isComplete)
	{
		Invoke("LoadingSlotData", Time.deltaTime);
	}

	void LoadingSlotData()
	{	
		Entrance.Instance.Progress(0.85f, 0);
		GameAPI.GetSlotData(UTools.GetGuid(), LoadingSlotData_CallBack);	
	}

	void LoadingSlotData_CallBack(APIInfo info)
	{
		// Code 0 picks the next step. A manual run with an assigned user id replaces the slot list
		// with that single id. Otherwise a non-empty slot list leads to loading the first slot's
		// user, and an empty one to creating a new user. Code -1 retries; any other code alerts
		// and ends the chain.
		if(info.code == 0)
		{
			if(Entrance.Instance.GameRunMode == Config.RunModel.Manually && Entrance.Instance.assignUserId > 0)
			{
				Global.SlotData = new List<SlotDataVO>();
				SlotDataVO slotData = new SlotDataVO();
				slotData.uid = Entrance.Instance.assignUserId;
				Global.SlotData.Add(slotData);
				// LoadingUserData runs directly here, and the Count check below is skipped.
				LoadingUserData();
			}
			else if(Global.SlotData.Count > 0)
			{
				Invoke("LoadingUserData", Time.deltaTime);
			}
			else
			{
				Invoke("CrateNewUser", Time.deltaTime);
			}
			// Registers for push notifications unless Global.isNotificationToken is already set;
			// the token arrives in PushNotification.
			if(!Global.isNotificationToken)
			{
				PushNotificationManager.RegisterService(PushNotification);
			}
		}
		else if(info.code == -1)
		{
			Invoke("LoadingSlotData", Time.deltaTime);
		}
		else
		{
			GUIController.Instance.Alert("Get Slot Data Error : [code] " + info.code + " [msg] " + info.msg);
		}
	}

	void CrateNewUser()
	{
		Entrance.Instance.Progress(0.9f, 0);
		// A new user always gets the basic preload set and is flagged in Global.isNewuser.
		preloadType = BootManager.PreloadType.Basic;
		Global.isNewuser = true;
		GameAPI.CrateNew(UTools.GetGuid(), CreateNewUser_CallBack);
	}
	
	void CreateNewUser_CallBack(APIInfo info)
	{
		if(info.code == 0)
		{
			// Sets the first gate flag, so ExtensionComplete starts the bundle preload.
			extension1Complete = true;
			Invoke("ExtensionComplete", Time.deltaTime);
		}
		else if(info.code == -1)
		{
			Invoke("CrateNewUser", Time.deltaTime);
		}
		else
		{
			GUIController.Instance.Alert("Create User Data Error : [code] " + info.code + " [msg] " + info.msg);
		}
	}
	
	void LoadingUserData()
	{
		Entrance.Instance.Progress(0.9f, 0);
		// Always uses the first slot, which on the manual assigned-user path is the assigned id.
		GameAPI.uid = Global.SlotData[0].uid;
		GameAPI.GetAllInfo(LoadingUserData_CallBack);
	}

	void LoadingUserData_CallBack(APIInfo info)
	{
		if(info.code == 0)
		{
			// Tutorial progress picks the preload set: 7 or less, for example 3, gives Basic; 8 or
			// more gives All.
			if(Global.UserData.tutorial <=7)
			{
				preloadType = BootManager.PreloadType.Basic;
			}
			else
			{
				preloadType = BootManager.PreloadType.All;
			}
			extension1Complete = true;
			Invoke("ExtensionComplete", Time.deltaTime);
		}
		else if(info.code == -1)
		{
			Invoke("LoadingUserData", Time.deltaTime);
		}
		else
		{
			GUIController.Instance.Alert("Loading User Data Error : [code] " + info.code + " [msg] " + info.msg);
		}
	}
	
	void LoadingAssignUserData_CallBack(APIInfo info)
	{
		if(info.code == 0)
		{
			extension1Complete = true;
			Invoke("ExtensionComplete", Time.deltaTime);
		}
		else
		{
			// On failure the alert's handler reloads scene 0 through OnReload.
			GUIController.Instance.Alert("指定用户加载失败！原因可能是未找到该用户。", OnReload);
		}
	}

	void BundlePreload()
	{	
		// preloadType is read here, so the new-user or user-data step must have set it first.
		BootManager.Instance.StartBundlePreload(OnBundleLoading, OnBundleLoadOver, preloadType);
	}

	void BundleReload()
	{
		BootManager.Instance.ReloadBundles();
	}

	void OnBundleLoading(float percent)
	{
		// Maps bundle progress 0..1 onto the last tenth of the bar, so 0.5 shows as 0.95.
		Entrance.Instance.Progress(0.9f + 0.1f * percent, 0);
	}

	void OnBundleLoadOver(int code, string error)
	{
		if(code == 0)
		{
			Entrance.Instance.Progress(1, 0);
			extension2Complete = true;
			Invoke("ExtensionComplete", Time.deltaTime);
		}
		else if(code == 3)
		{
			GUIController.Instance.Alert(L("alertConnectError1"), OnQuit);
		}
		else
		{
			Debug.Log("Load Bundle Error Code: " + code + "Error: " + error);
			Invoke("BundleReload", Time.deltaTime);
		}

	}

	void ExtensionComplete()
	{
		// Runs after each gate flag is set. With only the first flag it starts the bundle preload;
		// with both it waits for the progress bar and finishes; with neither it does nothing.
		if(extension1Complete && extension2Complete)
		{
			StartCoroutine(Extension_WaitProgress());		
		}
		else if(extension1Complete && !extension2Complete)
		{
			Invoke("BundlePreload", Time.deltaTime);
		}		
	}

	System.Collections.IEnumerator Extension_WaitProgress()
	{
		float waitTime = 0;
		while(Entrance.Instance.GetProgress() < 1.0f && waitTime < 0.5f)
		{
			yield return null;
			waitTime += Time.deltaTime;
		}
		Extension_Over();
	}

	void Extension_Over()
	{
		Invoke("SyncLoadComplete", Time.deltaTime);
	}

	void SyncLoadComplete()
	{
		// Marks the system loaded, fires the stored Init callback once and clears it, then
		// staggers the background fetches at 0, 2, 4 and 6 s.
		isLoadedSystem = true;
		if(systemLoadCallBack != null)
		{
			systemLoadCallBack(isLoadedSystem);
			systemLoadCallBack = null;
		}
		Invoke("LoadingMarketEvent", 0);
		Invoke("LoadingFriendList", 2);
		Invoke("LoadingMail", 4);
		Invoke("Subload", 6);
		GAIState.Send("tutorial","NU-01-loading-end");
	}
	
	void LoadingMarketEvent()
	{
		// The event object is replaced before any fetch, and players at tutorial 7 or below get
		// only the empty object. A failed fetch retries every 5 s and replaces it again each time.
		Global.matketEvent = new UserMarketEventVO();
		if(Global.UserData.tutorial > 7)
		{
			GameAPI.MarketEvents(LoadingMarketEvent_CallBack);
		}
	}

	void LoadingMarketEvent_CallBack(APIInfo info)
	{
		if(info.code == 0)
		{
		}
		else{
			Invoke("LoadingMarketEvent", 5f);
			Debug.Log("Loading MarketEvent List Error : [code] " + info.code + " [msg] " + info.msg );
		}
	}
	
	void LoadingFriendList()
	{
		// Both ranking lists are reset to empty before the request; a failure is only logged.
		Global.FriendRanking = new List<FriendVO>();
		Global.Ranking = new List<FriendVO>();
		GameAPI.FriendList(LoadingFriendList_CallBack);
	}
	
	void LoadingFriendList_CallBack(APIInfo info)
	{
		if(info.code == 0)
		{
		}
		else{
			Debug.Log("Loading Friend List Error : [code] " + info.code + " [msg] " + info.msg );
		}
	}
	
	void LoadingMail()
	{
		// Mail failures are only logged, with no retry.
		GameAPI.MessageList(LodingMail_CallBack);
	}
	
	void LodingMail_CallBack(APIInfo info)
	{
		if(info.code == 0)
		{
		}
		else{
			Debug.Log("Loading Mail List Error : [code] " + info.code + " [msg] " + info.msg );
		}
	}

	//after boot subLoad
	void Subload()
	{
	}

	//subLoad
	void SubloadWeapon2D()
	{
		// Queues a fixed list of 2D weapon UI bundles for background loading.
		List<string> subLoadBundles = new List<string>();
		subLoadBundles.Add("bundle_ui_weapon_105");
		subLoadBundles.Add("bundle_ui_weapon_106");
		subLoadBundles.Add("bundle_ui_weapon_107");
		subLoadBundles.Add("bundle_ui_weapon_108");
		subLoadBundles.Add("bundle_ui_weapon_109");
		subLoadBundles.Add("bundle_ui_weapon_110");
		BundleManager.Instance.AddSubLoad(subLoadBundles.ToArray());
	}

	void SubloadWeapon3D()
	{
		List<string> subLoadBundles = new List<string>();
		subLoadBundles.Add("bundle_weapon_9_1");
		subLoadBundles.Add("bundle_weapon_9_2");
		subLoadBundles.Add("bundle_weapon_9_3");
		subLoadBundles.Add("bundle_weapon_9_4");
		subLoadBundles.Add("bundle_weapon_9_5");
		subLoadBundles.Add("bundle_weapon_10_1");
		subLoadBundles.Add("bundle_weapon_10_2");
		subLoadBundles.Add("bundle_weapon_10_3");
		subLoadBundles.Add("bundle_weapon_10_4");
		subLoadBundles.Add("bundle_weapon_10_5");
		BundleManager.Instance.AddSubLoad(subLoadBundles.ToArray());
	}

	void SubloadArea()
	{
		List<int> subLoadAreaIds = new List<int>();
		// Queues the area of the last played stage, or the fixed area 101 when lastStage is 0 or
		// less.
		if(Global.UserData.local_data.lastStage > 0)
		{
			StageVO stageVo = GameConfig.GetStageById(Global.UserData.local_data.lastStage);
			subLoadAreaIds.Add(stageVo.AreaId);
		}else{
			subLoadAreaIds.Add(101);
		}
		BundleManager.Instance.SubLoadAreaResource(subLoadAreaIds.ToArray());
	}

	public void SubloadByAreaId(int areaId)
	{
		BundleManager.Instance.SubLoadAreaResource(new int[]{areaId});
	}

	void PushNotification(string token)
	{
		// Skipped for a manual entrance run in a Release build; an empty or null token is logged
		// but not sent.
		if(Entrance.Instance.GameRunMode == Config.RunModel.Manually && Config.GameRunMode == Config.RunModel.Release)
		{
			return;
		}
		Debug.Log(">>>> Push Notification Token: " + token);
		if(!string.IsNullOrEmpty(token))
		{
			GameAPI.PushNotification(token);
		}
	}
	/// <summary>
	/// Start Scene
	/// </summary>
	
	void InitBattleScene(int stageId,int battleId)
	{
		// Reuses a GameController already on this object or adds one.
		GameController gameCtrl = gameObject.GetComponent<GameController>();
		if(gameCtrl == null)
		{
			gameCtrl = gameObject.AddComponent<GameController>();
		}
		
		StageVO stageVo = GameConfig.GetStageById(stageId);
		
		// battleId 0 starts the stage without a specific battle.
		if(battleId != 0)
		{
			BattleVO battleVo = GameConfig.GetBattleById(battleId);
			gameCtrl.StartStage(stageVo, battleVo);
		}
		else
		{
			gameCtrl.StartStage(stageVo);
		}
	}
	
	void InitAreaScene()
	{
		// Clears any stage info so the area starts without a current stage.
		Global.CurrentStageInfo = null;
		GameController.Instance.Init();
		GameController.Instance.StartArea();//goto StageArchive
	}

	void InitTutorialBattle()
	{
		// Starts a fixed stage and level as the tutorial, with helper uid 0 in the new stage info.
		RankVO rankVO = GameConfig.GetRankByStageAndLevel(10101,1);

		Global.CurrentStageInfo = new StageInfoVO();
		Global.CurrentStageInfo.rank_id = rankVO.Id;
		Global.CurrentStageInfo.stage_id = rankVO.StageId;
		Global.CurrentStageInfo.helper.uid = 0;

		GameController.Instance.Init();
		GameController.Instance.StartStage(rankVO.Stage);
	}

}
