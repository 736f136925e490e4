/*
 * Runs a battle sandbox. Start marks sandbox mode, shares both cameras, loads local and sandbox
 * boot data, and starts MainOffline with the boot URL from that data. When start-up completes, the
 * boot data's sound flags are applied and a battle starts. A retry_battle event starts the same
 * battle again.
 */
using UnityEngine;
using System.Collections;

public class SandBoxEntrance : UBehaviour {

	public Camera gameCamera;
	public Camera guiCamera;
	public SandBoxBootData bootData;
	
	public TextAsset fontAsset;
	// The test server's base URL ("http://host:port/"); when set, Config.ServerUrl takes it in place of the fixed hosts.
	public string serverUrl;

	private BattleItem item;
	
	private string LocalBootUrl = "http://203.0.113.10:9999/pp/bootConfig.txt";
	private string HomeBootUrl = "http://203.0.113.11:9999/pp/bootConfig.txt";
	private string LocalServerBootURL = "http://203.0.113.12/journey_ios_a/api/checkVersion.php";
	
	private string LocalBootUrl_IOS = "http://203.0.113.10:9999/pp/bootConfig2.txt";
	// Use this for initialization
	void Start () {
		Config.isSandBox = true;
		Config.ServerUrl = serverUrl;
		Global.GameCamera = gameCamera;
		Global.GUICamera = guiCamera;
		Global.ChannelId = string.Empty;
		GameAPI.LoadLocalData();
		Debug.Log ("========= SandBox Start ===========");
		// The inspector's bootData is replaced by the shared SandBoxBootData instance before
		// loading.
		bootData = SandBoxBootData.Instance;
		bootData.LoadData();
		MainOffline.Instance.BootURL = bootData.bootServerURL;
		MainOffline.Instance.Init( OnInitComplete );
		// The retry listener replays StartBattle with whatever the boot data holds at that moment.
		AddListener( "retry_battle", OnRetryBattle );
		AudioController.Instance.Init();
		TutorialController.Instance.Init();
		Lang.FontAsset = fontAsset;
	}

	private void OnInitComplete( bool success ){
		SetSound();
		StartBattle();
	}
	
	private void OnRetryBattle( object data ){
		StartBattle();
	}
	
	private void StartBattle(){
		// Custom stage info is rebuilt before every start, retries included.
		bootData.InitCustomStageInfo();
		// PlaySingleBattle is static on MainOffline. InitBattleScene reads it only outside the
		// editor.
		MainOffline.PlaySingleBattle = bootData.palySingleBattle;
		MainOffline.Instance.StartBattleScene( bootData.stageId, bootData.battleId );
	}
	
	private void SetSound(){
		// Both flags are first switched on, then turned off as the boot data says; music off also
		// calls CloseMusic. AudioController is initialised again after the flags are written.
		Global.UserData.local_data.openMainMusic = 1;
		Global.UserData.local_data.openSoundEffect = 1;
		if ( !bootData.openMusic ){
			Global.UserData.local_data.openMainMusic = 0;
			AudioController.Instance.CloseMusic();
		}
		if ( !bootData.openSound ){
			Global.UserData.local_data.openSoundEffect = 0;
		}
		AudioController.Instance.Init();
	}
	
	private void LoadNewBg(){
		string url = "http://203.0.113.10:9999/pp/1/bundle_battle_10501.gzip";
		StartCoroutine( "OnLoadingBG", url );
	}
	
	private IEnumerator OnLoadingBG( string url ){
		WWW www = new WWW( url );
		yield return www;
		
		if ( www.error == null ){
			AssetBundle ab = www.assetBundle;
			Object src = ab.Load( "110" );
			if ( src != null ){
				GameObject obj = Instantiate( src ) as GameObject;
				obj.name = "CloudStage";
			}
		}
	}
	
	private void TestBlockCloud(){
		CfgItemVO vo = new CfgItemVO();
		vo.ItemId = 305;
		vo.Id = 1;
		string prefabPath = "Prefab/BattleItem/305";
		GameObject obj = Instantiate( Resources.Load( prefabPath ) ) as GameObject;
		item = obj.AddComponent<BattleItem>();
		item.cfgItemVO = vo;
		item.itemId = vo.ItemId;
		Invoke( "SetCloudDim", 0.1f );
	}
	
	private void SetCloudDim(){
		BlockCloud cloud = (BlockCloud)item.itemModule;
		cloud.SetDimensionX( 500 );
	}
}
