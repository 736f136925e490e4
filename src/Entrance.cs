/*
 * Boots the game from a scene object. Awake copies inspector settings into Config and Global and
 * sets frame rate, sleep, orientation and language. Start runs the Init coroutine, after a run
 * mode picker when the mode is Manually. Init loads local data, opens the cover screen and sets up
 * Main and audio a frame apart. When Main reports back, the energy timer is created and the cover
 * finishes loading, and the cover's callback enters the area scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Entrance : UBehaviour 
{
	private static Entrance instance;

	public Config.Platform Platform = Config.Platform.Android;
	public string Version = "1.0.0"; // 全局版本号（参阅 src：Config.cs文件 变量：GameVersion）
	
	public Config.RunModel GameRunMode;
	public Config.OperatingEnvironment environment;
	public Config.VersionPath versionPath;

    public bool isKGFDebug = false;
    public Camera gameCamera;
	public Camera guiCamera;
	public Camera areaCamera;
	public Camera effectCamera;
	
	public GameObject uiAreaRoot;
	
	public Texture2D iconTex;
	public Texture2D iconLargeTex;
	
	public string channelId;
	public int assetServerCode = 4000;
	public int assignUserId;
	// The game server's base URL ("http://host:port/"); when set, Config.baseUrl puts it in place of the run mode's fixed host (Config.OnServer).
	public string serverUrl;
	
	private GameObject coverObject;
	
	private KGFDebugManager debugManager;
	
	public UIFont FontMain;
	public UIFont FontButton;
	public UIFont FontOuter;

	public TextAsset FontAsset;

	/// <summary>
	/// Looks up the object named Entrance once and caches its component; returns null while no such
	/// object exists.
	/// </summary>
	public static Entrance Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = GameObject.Find("Entrance");
				
				if(go != null)
				{
					instance = go.GetComponent<Entrance>();
				}
			}
			
			return instance;
		}
	}
	
	/// <summary>
	/// Config and Global are filled here, before Start's Init reads URLs and user data; ServerUrl
	/// must be set before any baseUrl read.
	/// </summary>
	void Awake()
	{
		Debug.Log ("Channel ID: " + this.channelId);
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (Application.platform == RuntimePlatform.Android)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		Application.runInBackground = true;
		Config.GameOperatingEnvironment = this.environment;
		Config.GameRunMode = this.GameRunMode;
		Config.GameVersion = this.Version;
		Config.RunningPlatform = this.Platform;
		Global.GameCamera = this.gameCamera;
		Global.GUICamera = this.guiCamera;
		Global.AreaCamera = this.areaCamera;
		Global.EffectCamera = this.effectCamera;
		Global.UserData = new UserDataVO();
		Global.BootData = new BootDataVO();
		Global.BattleCfgLib = new BattleConfigLib();
		Global.SlotData = new List<SlotDataVO>();
		Global.Ranking = new List<FriendVO>();
		Global.FriendRanking = new List<FriendVO>();
		Config.GameVersionPath = this.versionPath;
		Global.ChannelId = channelId;
		Config.GameAssetServerCode = assetServerCode.ToString();
		Config.ServerUrl = this.serverUrl;
		
		Global.matketEvent = new UserMarketEventVO();
		
		// channelId must be set in the inspector, since ToString on a null field throws.
		TrackingConst.TALKINGDATA_CHANNEL = channelId.ToString();
		
		#region UI Set-up for Languages.
		// VISA has no case, so it keeps whatever language Lang already holds.
		switch(this.environment)
		{
		case Config.OperatingEnvironment.Singapore: //EN
			Lang.CurrentLang = Lang.Language.EN;
			break;
		case Config.OperatingEnvironment.Taiwan: //ZH
			Lang.CurrentLang = Lang.Language.ZH;
			break;
		case Config.OperatingEnvironment.China: //CN
			Lang.CurrentLang = Lang.Language.CN;
			break;
		}
		
		Lang.FontAsset = this.FontAsset;

		#endregion
		
		API.version = Config.GameVersion;
		
		TrackingManager.Init();

        if (isKGFDebug && Config.GameRunMode != Config.RunModel.Release)
        {
            debugManager = KGFDebugManager.Instance;
            if (debugManager != null)
            {
                debugManager.Active = true;
            }
        }

		GAIState.Send("system","login");
	}
	
	void Start () 
	{
		this.uiAreaRoot.SetActive(true);
        if (Config.GameRunMode == Config.RunModel.Manually)
        {
            // Invoke finds the method by name, so renaming CheckRunMode stops the picker from
            // opening.
            this.Invoke("CheckRunMode", 1.0F);
        }
        else
        {
            StartCoroutine(Init());
        }
	}
	
	void CheckRunMode()
	{
		GameObject go = UIGameRoot.Add("UI/UIRunMode");
		UIRunModeView uiRunMode = go.GetComponent<UIRunModeView>();
		uiRunMode.onOver = this.CheckRunMode_CallBack;
		uiRunMode.Open();
	}
	
	void CheckRunMode_CallBack(object obj)
	{
		// obj must be a boxed RunModel, or the cast throws and Init never starts.
		Config.GameRunMode = (Config.RunModel)obj;
		StartCoroutine(Init());
	}
	
	/// <summary>
	/// Each yield null puts the next step in a later frame. Main.Instance.Init runs twice, first
	/// with no argument and then with InitComplete as its callback.
	/// </summary>
	IEnumerator Init()
	{
		yield return null;
		GameAPI.LoadLocalData();
		yield return null;
        // Shortcuts is a once-only flag: it is set to 1 and saved, so later launches skip this
        // block.
        if (Application.platform == RuntimePlatform.Android && Global.UserData.local_data.Shortcuts == 0)
        {
            ShortcutManager.Init();
            ShortcutManager.AddShortcut(Config.shortName);
            Global.UserData.local_data.Shortcuts = 1;
            GameAPI.SaveLocalData();
        }
		InitCover();
		yield return null;
		Main.Instance.Init();
		yield return null;
		AudioController.Instance.Init();
		yield return null;
		AudioController.Instance.OpenMusic(AudioController.MainMusicType.ALL);
		yield return null;
		Main.Instance.Init(this.InitComplete);
	}
	
	private void InitComplete(bool success)
	{
		InitEnergyTimer();
		UICoverView uiCover = this.coverObject.GetComponent<UICoverView>();
		uiCover.OnLoadComplete();
	}
	
	private void OnCover_CallBack(object obj)
	{
		Main.Instance.StartAreaScene();
	}
	
	private void InitEnergyTimer()
	{
		GameObject go = CreateGameObject("Tool/EnergyTimer");
		go.transform.parent = null;
		go.name = "EnergyTimer";
	}

	private void InitCover()
	{
		// The null check makes a second call reuse the existing cover; Progress, GetProgress and
		// InitComplete need this to have run.
		if(this.coverObject == null)
		{
			this.coverObject = UIGameRoot.Add("UI/UICover");
			UICoverView uiCover = this.coverObject.GetComponent<UICoverView>();
			uiCover.callBack = this.OnCover_CallBack;
			uiCover.Open();
		}
	}

	/// <summary>
	/// Starts a new progress phase: resets the slider to 0 and sets the label, target and auto
	/// speed.
	/// </summary>
	public void Progress(string info, float speed = 1, float progress = 0)
	{
		UICoverView cover = this.coverObject.GetComponent<UICoverView>();
		cover.progressName = info;
		cover.progressSlider.sliderValue = 0;
		cover.progress = progress;
		cover.autoLoadingSpeed = speed;
		cover.OnProgress();
	}
	
	/// <summary>
	/// Sets only the target; a speed of 0 or below keeps the current auto speed, so Progress(0.8f)
	/// keeps it and Progress(0.8f, 2) changes it.
	/// </summary>
	public void Progress(float progress, float speed = 0)
	{
		UICoverView cover = this.coverObject.GetComponent<UICoverView>();
		cover.progress = progress;
		if(speed > 0)
			cover.autoLoadingSpeed = speed;
		cover.OnProgress();
	}
	
	public float GetProgress()
	{
		return this.coverObject.GetComponent<UICoverView>().progressSlider.sliderValue;
	}
}
