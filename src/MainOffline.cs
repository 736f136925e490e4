/*
 * Runs an offline start-up chain, then starts battles. Init stores the caller's callback, sets a
 * fresh battle config library and schedules the boot load. The chain goes boot data, config data,
 * a first GameConfig init, bundle preload, then a second GameConfig init. Each step's completion
 * handler moves on after success or reschedules itself after a short delay on failure. The second
 * init's result goes to the stored callback once. StartBattleScene then starts either a whole
 * stage or one battle, chosen from the editor flag, battleId and PlaySingleBattle.
 */
using UnityEngine;

public class MainOffline : UBehaviour {

	public static bool PlaySingleBattle = false;
	
	private Main.LoadCompleteDelegate systemLoadCallBack;
	public Main.LoadCompleteDelegate configLoadCallBack;
	private bool isLoadedSystem;
	
	public string GameVersion;
	public string BootURL;
	private static MainOffline _instance;
	
	public static MainOffline Instance{
		// On first access this creates a GameObject named Main carrying this component, so callers
		// can set BootURL and call Init without one in the scene.
		get {
			if( _instance == null ){
				GameObject go = new GameObject("Main");
				_instance = go.AddComponent<MainOffline>();
			}
			return _instance;
		}
	}

	public void Init( Main.LoadCompleteDelegate callback ){
		// A null callback keeps whatever callback was stored before rather than clearing it.
		if ( callback != null ){
			systemLoadCallBack = callback;
		}
		// As Entrance.Awake does for the game: the side scenes' battles read their layouts through it.
		Global.BattleCfgLib = new BattleConfigLib();
		// The boot load starts 0.1 seconds later, not inside Init.
		Invoke( "LoadBootLoad", 0.1f );
	}
	
	private void LoadBootLoad(){
		// GameVersion and BootURL are read when this runs, not when Init was called.
		Config.GameVersion = GameVersion;
		// Config.ServerUrl, when the scene's entrance sets it, takes the fixed test host's place.
		BootManager.Instance.StartBootLoad( Config.OnServer( BootURL ), BootLoad_Complete );
	}
	
	private void BootLoad_Complete( int code, string error ){
		if ( code == 0 ){
			Debug.Log (">>> Boot Load End!");
			LoadConfig();
		} else {
			Debug.Log ("====> Get Boot Data Fail : " + error );
			// There is no retry limit: a failing boot load is retried every 0.1 seconds until it
			// succeeds.
			Invoke( "LoadBootLoad", 0.1f );
		}
	}
	
	private void LoadConfig(){
		BootManager.Instance.StartConfigLoad( LoadConfig_Complete );
	}
	
	private void LoadConfig_Complete( int code, string error ){
		if ( code == 0 ){
			GameConfig.Instance.Init( OnConfigLoadComplete, false );
		} else {
			Debug.Log ("====> Get Config Data Fail : " + error );
			// Config loading retries the same way, every 0.1 seconds with no limit.
			Invoke( "LoadConfig", 0.1f );
		}
	}
	
	private void OnConfigLoadComplete( bool success ){
		Debug.Log ("------------ OnConfigLoadComplete: " + success );
		// configLoadCallBack is public, so another class may hook this first config pass.
		if ( configLoadCallBack != null ){
			configLoadCallBack( success );
		}
		// Bundle preloading follows half a second later whether or not the config load succeeded.
		Invoke( "BundlePreload", 0.5f );
	}
	
	private void BundlePreload(){
		BootManager.Instance.StartBundlePreload( OnBundleLoading, OnBundleLoadOver, BootManager.PreloadType.All );
	}
	
	private void BundleReload(){
		BootManager.Instance.ReloadBundles();
	}

	private void OnBundleLoading( float percent ){
		
	}
	
	private void OnBundleLoadOver( int code, string error ){
		if ( code == 0 ){
			Invoke( "LoadGameConfig", 0.1f );
		} else {
			Debug.Log ("Load Bundle Error Code: [" + code + "] \nError: " + error );
			// Failure goes to BundleReload, not back to BundlePreload.
			Invoke( "BundleReload", 0.1f );
		}		
	}
	
	private void LoadGameConfig(){
		// This overwrites the public configLoadCallBack, so the second GameConfig.Init reports
		// here. Any callback another class set is dropped from then on.
		configLoadCallBack = LoadGameConfig_Complete;
		GameConfig.Instance.Init( configLoadCallBack, false );
	}
	
	private void LoadGameConfig_Complete( bool isComplete ){
		if ( systemLoadCallBack != null ){
			systemLoadCallBack( isComplete );
			// Cleared after one call, so the stored callback fires at most once per Init.
			systemLoadCallBack = null;
		}
	}
	
	public void StartBattleScene( int stageId, int battleId ){
		InitBattleScene( stageId, battleId );
	}
	
	private void LoadingSlotData(){
		GameAPI.GetSlotData( UTools.GetGuid(), LoadingSlotData_CallBack );
	}
	
	private void LoadingSlotData_CallBack( APIInfo info ){
		if ( Global.SlotData.Count > 0 ){
			LoadingUserData();
		} else {
			CrateNewUser();
		}
	}
	
	private void CrateNewUser(){
		GameAPI.CrateNew( UTools.GetGuid(), CreateNewUser_CallBack );
	}
	
	private void CreateNewUser_CallBack( APIInfo info ){
		if ( info.code == 0 ){
			isLoadedSystem = true;
			if ( systemLoadCallBack != null ){
				systemLoadCallBack( isLoadedSystem );
				systemLoadCallBack = null;
			}
		} else {
			UFile.Log( "Create User Data Error : [code] " + info.code + " [msg] " + info.msg );
		}
	}

	private void LoadingUserData(){
		GameAPI.uid = Global.SlotData[0].uid;
		GameAPI.GetAllInfo( LoadingUserData_CallBack );
	}
	
	private void LoadingUserData_CallBack( APIInfo info ){
		if ( info.code == 0 ){
			isLoadedSystem = true;
			if ( systemLoadCallBack != null ){
				systemLoadCallBack( isLoadedSystem );
				systemLoadCallBack = null;
			}
		} else {
			UFile.Log( "Loading User Data Error : [code] " + info.code + " [msg] " + info.msg );
		}
	}
	
	private void InitBattleScene( int stageId, int battleId ){
		// GameController is initialised on every call, before the stage lookup.
		GameController.Instance.Init();
		StageVO stageVO = GameConfig.GetStageById( stageId );
		// In the editor the battle is always looked up and played with the stage. Elsewhere a
		// single battle plays only when battleId is positive and PlaySingleBattle is set. Example:
		// outside the editor, battleId 0, or PlaySingleBattle false, starts the whole stage.
		if ( Config.isEditor ){
			BattleVO battleVO = GameConfig.GetBattleById( battleId );
			GameController.Instance.StartStage( stageVO, battleVO );
		} else {
			if ( battleId > 0 ){
				if ( PlaySingleBattle ){
					BattleVO battleVO = GameConfig.GetBattleById( battleId );
					GameController.Instance.StartStage( stageVO, battleVO );
				} else {
					GameController.Instance.StartStage( stageVO );
				}
			} else {
				GameController.Instance.StartStage( stageVO );
			}
		}
	}
	
	private void InitAreaScene(){
		GameController con = base.gameObject.GetComponent<GameController>(); 
		if ( con == null ) con = base.gameObject.AddComponent<GameController>();
		con.StartArea();
	}
}
