/*
 * Drives the game's switch between the area map and battle stages, as a singleton attached to the
 * Main object. Init registers event listeners and, outside the editor and sandbox, starts the
 * other subsystems. The area_begin and stage_begin events lead to StartArea and StartStage.
 * Starting a stage runs a chain of callbacks and timed Invoke calls: an optional intro animation,
 * an energy check and server battle start, area teardown, battle asset preload and init, then
 * battle music. currentModel records which scene is active so the back key asks the right
 * question, and resume after a long absence reloads the game.
 */
using UnityEngine;
using System;
using KGFUtils.Settings;


public class GameController : UIElement
{
	private static GameController instance;
	public AreaController areaController;
	public BattleController battleController;	
	private AudioClip mainClip;
	private AudioSource audioSource;
	/// <summary>
	/// Set to Area at the end of StartArea and to Battle only once battle assets finish
	/// initializing, so during loading the back key still behaves as in the area.
	/// </summary>
	private SceneModel currentModel;
	
	public DateTime recordTime;
	public bool isPause;

	public static GameController Instance {
		get {
			// Lazily added to the GameObject named Main, which must exist in the scene when this
			// is first read.
			if (instance == null) {
				instance = GameObject.Find ("Main").AddComponent<GameController> ();
			}
			return instance;
		}
	}	
	
	public enum SceneModel{
		Area,
		Battle
	};

	public override void Init ()
	{
		base.Init();
		RegistEvents();
		// Event listeners are registered first so area and stage events still work in editor and
		// sandbox runs, which skip every subsystem below.
		if (Config.isEditor || Config.isSandBox) {
			return;
		}
		AchievementController.Instance.Init();
		HelpController.Instance.Init();
		TutorialController.Instance.Init();
		WebViewController.Instance.Init();
		ConvertTracker.StartAllTrackers();
		SocialManager.Instance.Init();
		// Debug runs point the payment callback key at a different server, and this has to happen
		// before the purchase module initializes.
		if (Config.GameRunMode == Config.RunModel.Debug) {
			AlipayKeys.SERVER  = "http://203.0.113.10/alipay/callback.php";
		}
		PurchaseAndroid.Instance.Init();
	}

	void Update(){
		//back key
		if(Input.GetKeyDown(KeyCode.Escape)){
			switch(currentModel){
				case SceneModel.Area:
					Confirm(L("confirmReturnToCover"),ReloadGame);
					break;
				case SceneModel.Battle:
					Confirm(L("confirmReturnToArea"),ReturnToArea);
					break;
			}
		}
	}

	/// <summary>
	/// Disposes any battle and frees bundles before the area UI is shown. The area object is built
	/// once under the area camera's Anchor and reused on later calls.
	/// </summary>
	public void StartArea(){
		if(battleController != null){
			battleController.Dispose();
			battleController = null;
		}
		CleanBundle();
		if (areaController == null) {
			GameObject obj = CreateGameObject ("Area/Area");
			obj.name = "Area";	
			obj.transform.parent = Global.AreaCamera.transform.FindChild ("Anchor");
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			areaController = obj.AddComponent<AreaController> ();
		}
		areaController.gameObject.SetActive (true);
		Global.AreaCamera.gameObject.SetActive (true);
		
		areaController.UpdateData ();
		mainClip = Resources.Load ("Audio/Area") as AudioClip;
		AudioController.Instance.OpenMusic (AudioController.MainMusicType.UI);
		Global.GameState = GameState.State.GameStart;
		currentModel = SceneModel.Area;
	}

	/// <summary>
	/// Full stage entry that starts with the intro animation check and server round trip. The
	/// overload below skips both and goes straight to asset loading with a given BattleVO.
	/// </summary>
	public void StartStage(StageVO stageVO){
		battleController = BattleController.Instance;
		battleController.transform.position = Vector3.zero;
		battleController.stageVO = stageVO;
		OnAnimationCheck();
	}


	public void StartStage(StageVO stageVO,BattleVO battleVO){
		battleController = BattleController.Instance;
		battleController.transform.position = Vector3.zero;
		battleController.stageVO = stageVO;
		battleController.battleVO = battleVO;
		OnBattleAssetsLoad();
	}

	/// <summary>
	/// On the animation check.
	/// </summary>
	void OnAnimationCheck(){
		Debug.Log("Animation Check");
		int animationIndex = 0;
		// Only the first rank of stage 1 in areas 101 to 105 plays an intro, with indexes 1, 3, 5,
		// 7 and 9; for example area 103 gives 5. Anything else stays 0 and skips the animation.
		if(Global.CurrentStageInfo.Stage.Number == 1 && Global.CurrentStageInfo.Rank.Number == 1){
			switch(Global.CurrentStageInfo.Rank.AreaId){
			case 101:
				animationIndex = 1;
				break;
			case 102:
				animationIndex = 3;
				break;
			case 103:
				animationIndex = 5;
				break;
			case 104:
				animationIndex = 7;
				break;
			case 105:
				animationIndex = 9;
				break;
			}
		}
		if(animationIndex > 0){
			Debug.Log("Play Animation");
			GUIController.Instance.OnMainHide();
			GUIController.Instance.OnChooseHelperClose();
			GUIController.Instance.OnInfoConfirmClose();
			GUIController.Instance.OnBoatClose();
			GUIController.Instance.OnAnimationOpen(animationIndex,OnAnimationEnd);
		}else{
			Debug.Log("No Animation");
			OnBattleCommunicate();
		}
	}

	void OnAnimationEnd(object obj){
		Debug.Log("On Animation Finish");
		OnBattleCommunicate();
	}


	void OnBattleCommunicate(){
		if(Global.UserData.tutorial == 1){
			GAIState.Send("tutorial","NU-05-startloadingbeforetutorial");
		}
		// The required energy is the rank's CostEnergy passed through the market event's
		// battleEnergy value. When the user lacks energy, the flow stops here and offers the
		// energy screen.
		if(Global.UserData.energy<Global.matketEvent.battleEnergy.GetValue(Global.CurrentStageInfo.Rank.CostEnergy)){
			Alert(L("alertNotEnoughEnergy"),GUIController.Instance.OnEnergyOpen);
			return;
		}
		GUIController.Instance.OnLoadingOpen(L("labLoadingData"),true,true);
		// Stages listed in the user's bonus coin_stage array take the bonus coin multiplier for
		// this battle.
		if(Global.UserData.bonus_stage.coin_stage!=null && UTools.InArray(Global.CurrentStageInfo.stage_id,Global.UserData.bonus_stage.coin_stage)){
			//coin multiplier
			Global.CurrentStageInfo.coin_multiplier = Global.UserData.bonus_stage.coin_multiplier;
		}
		Global.UserData.RemoveHelperByUid(Global.CurrentStageInfo.helper.uid);
		GameAPI.BattleStart(Global.CurrentStageInfo.stage_id,Global.CurrentStageInfo.Rank.Number,Global.CurrentStageInfo.helper.uid,OnBattleCommunicateEnd);
		//GoogleAnalytics
		if(Global.isNewuser){
			// Builds analytics names such as "12_3_start" for stage 12 rank 3. New users also send
			// "NU_12_3_start".
			GAIState.Send("battle","NU_%stage%_%rank%_start".Replace("%stage%",Global.CurrentStageInfo.stage_id.ToString()).Replace("%rank%",Global.CurrentStageInfo.Rank.Number.ToString()));
		}
		GAIState.Send("battle","%stage%_%rank%_start".Replace("%stage%",Global.CurrentStageInfo.stage_id.ToString()).Replace("%rank%",Global.CurrentStageInfo.Rank.Number.ToString()));
	}

	/// <summary>
	/// Raises the battle communicate end event.
	/// </summary>
	/// <param name="info">Info.</param>
	void OnBattleCommunicateEnd(APIInfo info){
		// 0 means the server accepted the battle and 1101 means not enough energy. Only the 1101
		// branch closes the loading screen here.
		if(info.code == 0){
			Invoke("CleanUIAssetAndLoadBattle",0.1f);
		}else if(info.code == 1101){
			Alert(L("alertNotEnoughEnergy"),GUIController.Instance.OnEnergyOpen);
			GUIController.Instance.OnLoadingClose();
		}else{
			Alert(AlertType.ServerError, info);
		}
	}

	void CleanUIAssetAndLoadBattle(){
		Debug.Log("Save User Local Data");
		// Boat stages are never saved as lastStage, and the save call runs only when the value
		// changes.
		if(!Global.CurrentStageInfo.IsBoatStage && Global.UserData.local_data.lastStage != Global.CurrentStageInfo.stage_id){
			Global.UserData.local_data.lastStage = Global.CurrentStageInfo.stage_id;
			GameAPI.SaveLocalData();
		}
		Debug.Log("Begin Clear Assets");
		ClearAreaData();
		Debug.Log("Wait for Load Battle Assets");
		// Battle asset loading starts half a second after the area is torn down and bundles are
		// unloaded.
		Invoke("OnBattleAssetsLoad",0.5f);
	}

	void ClearAreaData(){
		GUIController.Instance.OnMainClose();
		GUIController.Instance.OnChooseHelperClose();
		GUIController.Instance.OnInfoConfirmClose();
		GUIController.Instance.OnBoatClose();

		//clean area ui
		if(areaController != null){
			areaController.Clear();
			Destroy(areaController.gameObject);
		}
		if (Global.AreaCamera != null) {
			Global.AreaCamera.gameObject.SetActive (false);
		}
		CleanBundle();
	}

	void OnBattleAssetsLoad(){
		Debug.Log("Begin Load Battle Assets");
		GUIController.Instance.OnLoadingOpen(L("labLoadingAsset"),false,true);
		battleController.Init();
		// Callbacks are attached after Init and before StartPreloadAssets, so preload progress and
		// completion reach this controller.
		battleController.onAssetsLoading = OnBattleAssetsLoading;
		battleController.onAssetsLoadEnd = OnBattleAssetsLoadingEnd;
		battleController.onAssetsInitEnd = OnBattleAssetInitEnd;
		battleController.StartPreloadAssets();
	}
	public void OnBattleAssetsLoading(float per){
		GUIController.Instance.LoadingProgress (per);
	}
	void OnBattleAssetsLoadingEnd(BattlePreloadInfo loadInfo){
		// On success the end callback is cleared so later completions cannot start the stage
		// again. On failure the whole load step reruns, reinitializing battleController and
		// preloading again.
		if(loadInfo.code == 0){
			Invoke("InvokeToStageBegin",0.1f);
			battleController.onAssetsLoadEnd = null;
		}else{
			Invoke("OnBattleAssetsLoad",0.0f);
			Debug.Log("BattleController preload error: "+loadInfo.message);
		}
	}

	void InvokeToStageBegin(){
		// Together with the 0.1 second delay before this call, InitStage runs about 0.3 seconds
		// after preload ends.
		Invoke("InitStage",0.2f);
	}

	public void InitStage(){
		StartCamera();
		Global.GameCamera.transform.position = new Vector3 (0, 0, -100);
		battleController.StartBattleAssetsInit();		
		AchievementController.Instance.CancelCheckNewAchievement();
	}

	void OnBattleAssetInitEnd(){
		AudioController.MainMusicType amt = AudioController.MainMusicType.AREA1;
		// Maps areas 101 to 105 to AREA1 to AREA5; any other area id keeps the AREA1 default.
		switch(Global.CurrentStageInfo.Stage.AreaId){
			case 101:
				amt = AudioController.MainMusicType.AREA1;
			break;
			case 102:
				amt = AudioController.MainMusicType.AREA2;
			break;
			case 103:
				amt = AudioController.MainMusicType.AREA3;
			break;
			case 104:
				amt = AudioController.MainMusicType.AREA4;
			break;
			case 105:
				amt = AudioController.MainMusicType.AREA5;
			break;
		}
		AudioController.Instance.OpenMusic(amt);
		LoadingComplete();
		currentModel = SceneModel.Battle;
	}

	/// <summary>
	/// Subload other areas bundle
	/// </summary>
	void BattleStartSubloadOtherBundles(){
		int areaId = Global.CurrentStageInfo.Stage.AreaId;
		Main.Instance.SubloadByAreaId (areaId);
		// Besides the current area, areas below 104 whose stage number is above 4 also load the
		// next area. For example, area 102 stage 5 loads 102 and 103.
		if (areaId < 104 && Global.CurrentStageInfo.Stage.Number > 4) {			
			Main.Instance.SubloadByAreaId (areaId+1);
		}
	}

	public void CleanBundle ()
	{
		Bundle2DController.Instance.Clean(false);
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	private void StartCamera(){
		GameCamera.Instance.Stop(null);
		GameCamera.Instance.Init();
		Global.GameCamera.gameObject.SetActive(true);	
	}

	private void LoadingComplete(){
		GUIController.Instance.OnLoadingClose();
	}

	/// <summary>
	/// 返回区域地图.
	/// </summary>
	/// <param name="obj">Object.</param>
	private bool ReturnToArea(object obj){		
		GUIController.Instance.OnHelpChildClose ();
		SendEvent ("quit_battle");
		return true;
	}


	/// <summary>
	/// 重新加载应用.
	/// </summary>
	/// <param name="obj">Object.</param>
	public bool ReloadGame(object obj = null){
		Reload(obj);
		return true;
	}

	/// <summary>
	/// 重新加载应用。
	/// </summary>
	/// <param name="obj">Object.</param>
	public void Reload(object  obj = null){
		// Cancelling the pending asset load keeps a queued retry or delayed load from running
		// against destroyed controllers.
		CancelInvoke("OnBattleAssetsLoad");
		StopAllCoroutines();		
		//clean area ui
		if(areaController != null){			
			Destroy(areaController.gameObject);
		}
		if(battleController != null){			
			Destroy(battleController.gameObject);
		}
		UIGameRoot.RemoveAll();
		if(battleController != null){
			battleController.Dispose();
		}			
		// Scene 0 is loaded a moment later from Clean, after this component has been destroyed.
		Invoke("Clean",0.01f);
	}
		
	private void Clean(){
		Destroy(this);
		//clean application datas
		Application.LoadLevel(0);
	}

	/// <summary>
	/// 结束应用.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void Quit(object  obj = null){
		Application.Quit();
	}

	public bool ForceQuit(object obj = null ){
		Quit(null);
		return true;
	}


	/// <summary>
	/// 注册事件.
	/// </summary>
	private void RegistEvents(){
		AddListener("game_pause",_OnGamePause);
		AddListener("game_continue",_OnGameContinue);
		AddListener("area_begin",_OnAreaBegin);
		AddListener("stage_begin",_OnStageBegin);
	}
	
	/// <summary>
	/// Raises the game pause event.
	/// </summary>
	/// <param name="obj">Object.</param>
    private void _OnGamePause(object obj)
	{
		Global.GameState = GameState.State.GamePause;
   	}
   
	/// <summary>
	/// Raises the game continue event.
	/// </summary>
	/// <param name="obj">Object.</param>
    private void _OnGameContinue(object obj)
	{
		Global.GameState = GameState.State.GameStart;
    }

	/// <summary>
	/// Raises the area begin event.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void _OnAreaBegin(object obj)
	{
		StartArea();
	}

	/// <summary>
	/// Raises the stage begin event.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void _OnStageBegin(object obj)
	{
		StartStage(Global.CurrentStageInfo.Stage);
	}
	
	#region android back button process
	void OnEnable(){
		isPause = false;
	}
	
	/// <summary>
	/// Each call flips isPause, so calls are treated as alternating pause and resume. A resume more
	/// than 600 seconds after the recorded pause, for example after 660 seconds away, reloads the
	/// whole game.
	/// </summary>
	void OnApplicationPause(){
		Debug.Log("OnApplicationPause  "+isPause);
		if(isPause){
			//back
			DateTime time = DateTime.Now;
			double t = (time - recordTime).TotalSeconds;
			isPause = false;
			TrackingManager.OnAppResume();
			if(t > 600){
				Reload();
			}
		}else{
			//pause
			recordTime = DateTime.Now;
			TrackingManager.OnAppPause();
			//close loading
			GUIController.Instance.OnLoadingClose();
			isPause = true;
		}
	}	
	#endregion
}
