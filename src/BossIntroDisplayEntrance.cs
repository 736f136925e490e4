/*
 * Drives a standalone boss intro preview. Start hands the chosen server to the boot loader, and a
 * successful boot runs InitSceneResource. That method picks the boss id for the chosen area and
 * slot, builds the current stage and a one-boss battle on the shared singletons, and preloads
 * battle bundles. When the bundles arrive, the intro scene is fetched and parented here. OnGUI
 * shows the Start and Reset buttons only while isSceneReady is true; StartScene clears that flag
 * and the scene's end callback sets it again.
 */
using UnityEngine;

public class BossIntroDisplayEntrance : MonoBehaviour {

	/// <summary>
	/// Values are area ids used directly; unnumbered members count up, so Area_102 is 102 and
	/// Area_302 is 302.
	/// </summary>
	public enum AreaEnum
	{
		Area_101 = 101,
		Area_102,
		Area_103,
		Area_104,
		Area_105,
		Area_201 = 201,
		Area_202,
		Area_301 = 301,
		Area_302,
		Area_303,
		Area_304,
		Area_351 = 351
	}

	public AreaEnum AreaNum = AreaEnum.Area_101;

	/// <summary>
	/// Used as an index into the chosen area's three-entry id list: Boss1 picks element 0 and Boss3
	/// picks element 2.
	/// </summary>
	public enum BossEnum
	{
		Boss1 = 0,
		Boss2,
		Boss3
	}

	public CustomBootLoader.ServerType Server;
	
	public CustomBootLoader bootLoader;
	// The test server's base URL ("http://host:port/"); when set, Config.ServerUrl takes it in place of the fixed hosts.
	public string serverUrl;

	public BossEnum BossIndex;

	// Boss Monster ID
	private int[] BossIdList_A101 = new int[]{3025,3026,3027};
	/// <summary>
	/// Each list holds three monster ids, one per BossEnum value. Areas 201 and 202 have no list,
	/// so no monster asset is added for them, but the stage is still built and preloaded.
	/// </summary>
	private int[] BossIdList_A102 = new int[]{3052,3053,3054};
	private int[] BossIdList_A103 = new int[]{3079,3080,3081};
	private int[] BossIdList_A104 = new int[]{3106,3107,3108};
	private int[] BossIdList_A105 = new int[]{3142,3143,3144};
	
	private int[] BossIdList_A301 = new int[]{3112,3113,3114};
	private int[] BossIdList_A302 = new int[]{3115,3116,3117};
	private int[] BossIdList_A303 = new int[]{3148,3149,3150};
	private int[] BossIdList_A304 = new int[]{3151,3152,3153};
	
	private int[] BossIdList_A351 = new int[]{3145,3146,3147};

	private int bossMonsterId;
	private int areaId;

	private AssetBundle monsterBundle;
	private AssetBundle bossIntroBundle;

	private BossIntroSceneBase bossIntroScene;
	private BattleResourceManager resManager;

	private bool isSceneReady;
	/// <summary>
	/// Only ResetBossIntro sets this, and nothing clears it, so every reload after a reset starts
	/// the intro as soon as the bundles arrive.
	/// </summary>
	private bool isAutoStart;

	private void Start()
	{
		// Set before the boot load begins, because the boot loader reads it when building its
		// request URL.
		Config.ServerUrl = serverUrl;
		isSceneReady = false;
		isAutoStart = false;

		bootLoader.BootServerType = Server;
		bootLoader.StartBootLoad( new CustomBootLoader.OnBootLoadOverHandle( OnBootLoaded ) );
	}

	private void OnBootLoaded(bool success)
	{
		Debug.Log(">>>>>> On BootLoad: " + success);
		if(success) {
			// On failure nothing more happens, and the label keeps showing Area[0]: 0 because
			// areaId is set only in InitSceneResource.
			InitSceneResource();
		}
	}

	private void InitSceneResource()
	{
		resManager = BattleResourceManager.Instance;

		// 获取所有怪物信息
		areaId = (int)AreaNum;
		int[] list = null;
		switch(AreaNum) {
		case AreaEnum.Area_101:
			list = BossIdList_A101;
			break;
		case AreaEnum.Area_102:
			list = BossIdList_A102;
			break;
		case AreaEnum.Area_103:
			list = BossIdList_A103;
			break;
		case AreaEnum.Area_104:
			list = BossIdList_A104;
			break;
		case AreaEnum.Area_105:
			list = BossIdList_A105;
			break;
		case AreaEnum.Area_301:
			list = BossIdList_A301;
			break;
		case AreaEnum.Area_302:
			list = BossIdList_A302;
			break;
		case AreaEnum.Area_303:
			list = BossIdList_A303;
			break;
		case AreaEnum.Area_304:
			list = BossIdList_A304;
			break;
		case AreaEnum.Area_351:
			list = BossIdList_A351;
			break;
		}
		if(list != null) {
			bossMonsterId = list[(int)BossIndex];
			resManager.AddAssetBuildInfo(bossMonsterId, BattleResourceManager.AssetType.Monster);
		}

		// 生成Stage信息
		int stageId = int.Parse(areaId + "01");
		StageVO stageVO = GameConfig.GetStageById(stageId);
		Global.CurrentStageInfo = new StageInfoVO();
		Global.CurrentStageInfo.stage_id = stageId;
		Global.CurrentStageInfo.hasAreaBoss = true;

		// The intro reads the stage and the battle's bosses from the battle controller
		// (BossIntroSceneBase.StartScene, BattleResourceManager.OnGetBossIntroBundle).
		BattleController battle = BattleController.Instance;
		battle.stageVO = stageVO;
		battle.battleInfoVO = new BattleInfoVO();
		battle.battleInfoVO.battleSettingList = new System.Collections.Generic.List<BattleSettingVO>();
		BattleSettingVO bossBattle = new BattleSettingVO();
		bossBattle.bossId = bossMonsterId;
		battle.battleInfoVO.battleSettingList.Add(bossBattle);
		resManager.battleController = battle;

		// 预加载资源
		resManager.PreloadBattleBundles(stageVO, OnBundlesLoadOver);
	}

	private void OnBundlesLoadOver (int code, string msg)
	{
		// The code and msg arguments are not read; the scene is fetched and wired up whatever they
		// hold.
		bossIntroScene = resManager.GetBossIntroScene();
		bossIntroScene.onSceneEnd = OnSceneEnd;
		bossIntroScene.transform.parent = this.transform;

		if(isAutoStart) {
			StartScene();
		} else {
			isSceneReady = true;
		}
	}

	public void StartScene()
	{
		// Clearing the flag hides both buttons until OnSceneEnd sets it again.
		isSceneReady = false;
		bossIntroScene.StartScene(bossMonsterId);
	}

	private void OnSceneEnd()
	{
		isSceneReady = true;
	}

	private void ResetBossIntro()
	{
		isSceneReady = false;
		isAutoStart = true;

		// The old scene object is destroyed first, then resManager.CleanAll runs. Only after that
		// does InitSceneResource rebuild the stage and reload the bundles, with auto start on.
		UnityEngine.Object.Destroy(this.bossIntroScene.gameObject);

		resManager.CleanAll();

		InitSceneResource();
	}

    private void OnGUI()
	{
		// Drawn every frame. areaId and bossMonsterId read 0 until InitSceneResource has run.
		GUILayout.Label("Area[" + areaId + "]: " + bossMonsterId);
		if(isSceneReady) {
			if(GUILayout.Button("Start Boss Intro", GUILayout.Width(120), GUILayout.Height(40))) {
				StartScene();
			}
			if(GUILayout.Button("Reset", GUILayout.Width(120), GUILayout.Height(40))) {
				ResetBossIntro();
			}
		}
	}
}
