/*
 * Runs one stage of a launch-and-bounce battle. It turns stage and rank data into per-battle drop,
 * crown and boss settings, preloads the bundles those settings need, and builds every battle
 * scene. It then steps through the battles until the stage is won, lost or quit. Control runs
 * StartPreloadAssets → InitBundlePreload → OnAssetsLoaded, then StartBattleAssetsInit →
 * InitAssetModels → InitScene, whose step coroutines end in InitBattleEnd; turn controller
 * callbacks lead to SetBattleOver, MoveToNextBattle and SubmitBattleResultData. Shared state lives
 * in battleInfoVO, curBattleSetting and currentBattleIndex, and input is gated by
 * touchManager.touchLock and launcher.Active; many steps are chained by method name through Invoke
 * or StartCoroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton component for the battle. Instance creates a GameObject named INSTANCE_NAME carrying
/// it on first access, and Dispose destroys that GameObject.
/// </summary>
public class BattleController : UBehaviour {
    #region Depth
    /// <summary>
    /// Local z depths used when placing objects: units at UnitDepth, the princess start at
    /// QueenDepth, items at ItemDepth, drops at DropItemDepth and coins a few units in front of
    /// EffectDepth. More negative values are nearer the camera, which InitBattleCamera puts at z
    /// -100.
    /// </summary>
    public const float QueenDepth = -5.5f;
    public const float UnitDepth = -5f;
    public const float ItemDepth = -6f;
    public const float DropItemDepth = -2.5f;
    public const float EffectDepth = -7f;
    public const float TextDepth = -16f;
    #endregion

    /// <summary>
    /// Item type strings matched in AddPrincessBonus; only the HP, AP and coin types change
    /// battleInfoVO there.
    /// </summary>
    public const string PRINCESS_BONUS_AP = "cloth_ap";
    public const string PRINCESS_BONUS_HP = "cloth_hp";
    public const string PRINCESS_BONUS_COIN = "cloth_coin";
    public const string PRINCESS_BONUS_GOLD = "cloth_gold";
    public const string MONSTER_ABILITY_AP = "ap";
    public const string MONSTER_ABILITY_HP = "hp";
    /// <summary>
    /// A stage whose Number equals this runs coin boat rules. InitStageInfoData gives it no rare
    /// monsters and splits the rare coin price among the three chest monsters, and InitBattleData
    /// sets turnController.isCoinBoatBattle.
    /// </summary>
    public const int CoinBoatStageNumber = 50;

    private const string INSTANCE_NAME = "[Battle Controller]";

    /// <summary>
    /// Callbacks raised during preload and init: loading progress, the load result, and the end of
    /// the first battle's init.
    /// </summary>
    public delegate void OnAssetsLoadingDelegate(float percent);
    public delegate void OnAssetsLoadEndDelegate(BattlePreloadInfo loadInfo);
    public delegate void OnAssetsInitEndDelegate();
    public delegate void OnHitBossWeakpointHandler();

    private static BattleController instance;

    #region GameObject
    /// <summary>
    /// Root of the current battle scene, taken from battleObjectsList in InitBattleObjects.
    /// </summary>
    public GameObject sceneObject;

    /// <summary>
    /// Children of the current scene root. InitBattleObjects looks them up again by name on every
    /// battle switch, so they point into the active scene. The three containers are created fresh
    /// by the init step coroutines.
    /// </summary>
    private GameObject FGObject;
    private GameObject BounderObject;
    private GameObject AssetsObject;
    private GameObject DropItemObject;
    private GameObject EffectsObject;
    private GameObject heroContainer;
    private GameObject monsterContainer;
    private GameObject itemContainer;

    /// <summary>
    /// Created lazily in RecordPoint on the first launch and then reused; CleanTrack is called when
    /// heroes reset and when the battle changes.
    /// </summary>
    private FlyingTracker flyingTracker;
    /// <summary>
    /// Holder placed 5000 units below the controller; SaveHeroTeam parks the heroes and the
    /// princess here between battles.
    /// </summary>
    private GameObject tempCache;
    private GameObject dragObject;

    /// <summary>
    /// Created once by InitLauncher and moved under each battle's Assets container.
    /// </summary>
    public Launcher launcher;
    /// <summary>
    /// Stored by OnLaunchConfirmed and read after the princess punch: the angle by
    /// StartQueenPunchAction, the force by OnHeroLaunchOut.
    /// </summary>
    public Vector3 launchForce;
    public float launchAngle;
    #endregion
    private GameCamera _gameCamera;
    #region [Camera]
    /// <summary>
    /// Resolves GameCamera.Instance on first use and caches it.
    /// </summary>
    public GameCamera gameCamera {
        get {
            if (_gameCamera == null) {
                _gameCamera = GameCamera.Instance;
            }
            return _gameCamera;
        }
    }
    /// <summary>
    /// Set while SetCameraAutoReturn tweens the camera. Further return requests are ignored until
    /// OnCameraGetFocusPos or OnRoleControllerReady clears it.
    /// </summary>
    private bool isOnAutoReturning = false;
    /// <summary>
    /// Bind point the camera settles on after a drag or swipe; reset to bindPosL at each battle's
    /// InitStartPos.
    /// </summary>
    private Vector3 focusPos;
    private Vector3 curGroundPos;
    /// <summary>
    /// Spacing of the hero line. The first hero stands at heroStartPos.x and hero i (i ≥ 1) at
    /// heroStartPos.x - (firstPosGap + heroPosGap * (i - 1)), so hero 3 stands 2.5 units behind the
    /// start.
    /// </summary>
    private float firstPosGap = 1.5f;
    private float heroPosGap = 0.5f;
    /// <summary>
    /// Local position of the Bounder object inside each battle's Assets container.
    /// </summary>
    private Vector3 bottomPos = new Vector3(-6f, -20f, -15f);
    /// <summary>
    /// Maps each hero's heroIndex to its GameObject. ResetLaunchList rebuilds it, and OnSelectHero
    /// uses it to find the hero picked in the UI.
    /// </summary>
    private Hashtable launchIndexLib;
    /// <summary>
    /// True from the start of a role UI drag until OnReleaseHeroUI. While it is set, DragMove
    /// gestures lock touch instead of leaving the camera free.
    /// </summary>
    private bool isSwitchingHero;
    #endregion

    #region [ Battle Info ]
    /// <summary>
    /// Built by InitStageInfoData. It holds the per-battle settings plus the loot, crown, kick and
    /// HP totals gathered across the whole stage.
    /// </summary>
    public BattleInfoVO battleInfoVO;
    public StageVO stageVO;
    public BattleVO battleVO;
    public int currentBattleIndex;
    public int currentRound;
    public int currentRankNum;
    public List<GameObject> heroList;
    public List<GameObject> monsterList;
    public List<GameObject> itemList;
    /// <summary>
    /// Monster ids given chest rules whatever their configured type. The matching fractions split
    /// rareMonsterCoinPrice on the coin boat stage; 1000 gives per-coin values 100, 200 and 700.
    /// </summary>
    private List<int> chestMonIdList = new List<int>() { 3109, 3110, 3111 };
    private float[] chestMonCoinDropPrecent = new float[] { .1f, .2f, .7f };
    /// <summary>
    /// One scene root per battle setting, in the same order as battleInfoVO.battleSettingList,
    /// filled by InitAssetModels.
    /// </summary>
    List<GameObject> battleObjectsList;
    private BattleHeroDataVO mainHeroVO;
    public List<BattleHeroDataVO> heroDataList;
    /// <summary>
    /// Hero data keyed by BattleHeroDataVO.index (slot + 1), the same value each Hero carries as
    /// heroIndex. Callbacks look data up here to write HP and giant state back.
    /// </summary>
    Hashtable heroDataTabel;
    private int battleHeroNum;
    public CfgBattleVO currentCfgBattleVO;
    private BattleSettingVO curBattleSetting;
    /// <summary>
    /// Reset to Battle in InitBattleEnd and ResetHeroes. OnBattleOver acts only while it is still
    /// Battle, so a second result for the same battle is ignored.
    /// </summary>
    private BattleResult battleResult = BattleResult.Battle;
    /// <summary>
    /// Cast to int into battle_result on submit. It is reset to Lose at each InitScene, set to Win
    /// or Lose by SetBattleOver, and set to Quit by OnQuitBattle.
    /// </summary>
    public StageOverType stageOverType = StageOverType.Lose;
    public UIStage uiStage;
    public static Hashtable areaBundleCache;
    #endregion

    #region [ Battle Init ]
    /// <summary>
    /// Names of the coroutines InitBattleByStep starts in order; each coroutine calls
    /// InitBattleByStep again when done. InitQueen must follow InitHero because it parents the
    /// princess to heroContainer, which InitHero creates.
    /// </summary>
    private int battleInitStepIndex;
    List<string> battleInitStepList = new List<string>() {
       "InitMonster", "InitHero", "InitQueen","InitItem"
    };
    #endregion

    #region [Battle Turn]
    /// <summary>
    /// Created once in InitBattleData and kept for the whole stage; its callbacks are reassigned
    /// each battle.
    /// </summary>
    public BattleTurnController turnController;
    #endregion

    #region [Hero]
    public GameObject selectedHero;
    public Vector3 heroStartPos;
    /// <summary>
    /// Hero components built once by InitHeroModels, parallel to heroDataList. GetHeroObject takes
    /// them by position, and they are reused for every battle.
    /// </summary>
    List<Hero> heroModelList;
    #endregion

    #region [Queen]
    public GameObject queenObject;
    /// <summary>
    /// Created by InitPrincessModel from princessId and reused across battles.
    /// </summary>
    Queen princess;
    /// <summary>
    /// Camera bind points of the current battle, read from its config. EditorAddMonster places new
    /// monsters at bindPosR, and the camera returns to bindPosL before each launch.
    /// </summary>
    public Vector3 bindPosL;
    public Vector3 bindPosR;
    int princessId;
    #endregion

    #region [Boss Intro]
    /// <summary>
    /// Fetched from resManager on the first boss opening and kept as a child of this controller.
    /// </summary>
    private BossIntroSceneBase bossIntroScene;

    /// <summary>
    /// Plays the boss intro for curBattleSetting.bossId with the game camera object disabled. When
    /// no intro scene exists, it logs and calls OnBossOpeningEnd at once so the battle still
    /// proceeds. onSceneEnd routes the end of the intro to the same method.
    /// </summary>
    private void ShowBossOpening() {
        gameCamera.gameObject.SetActive(false);
        int bossId = curBattleSetting.bossId;

        if (bossIntroScene == null) {
            bossIntroScene = resManager.GetBossIntroScene();

            if (bossIntroScene == null) {
                Debug.Log("Can't Find Boss Intro!! AreaId: " + this.stageVO.AreaId + "  bossId: " + bossId);
                OnBossOpeningEnd();
                return;
            }
            bossIntroScene.gameObject.transform.parent = this.gameObject.transform;
        }

        bossIntroScene.StartScene(bossId);
        bossIntroScene.onSceneEnd = OnBossOpeningEnd;
    }

    /// <summary>
    /// Restores the camera and shows the monsters InitMonster hid. For a normal boss, the first
    /// battle continues through OnFirstBattleStart's camera move and later battles go to
    /// OnGetMonsterPoint after 0.1 s. A random boss first asks the player through uiStage, whose
    /// answer reaches OnRnBossConfirm.
    /// </summary>
    void OnBossOpeningEnd() {
        Debug.Log("--------------------- On Boss Openning End---------------------");
        gameCamera.gameObject.SetActive(true);

        ShowAllMonster();
        if (curBattleSetting.bossIntroType == BossIntroType.Boss) {
            if (currentBattleIndex == 0) {
                OnFirstBattleStart();
            } else {
                Invoke("OnGetMonsterPoint", 0.1f);
            }
        } else if (curBattleSetting.bossIntroType == BossIntroType.RnBoss) {
            Debug.Log("--------Show Rn Boss Congfirm --------");
            Debug.Log("RnBossWin: " + battleInfoVO.rnBossWin);
            uiStage.OnRnBossConfirm(OnRnBossConfirm);
        }
    }
    #endregion

    #region [Monster]
    /// <summary>
    /// Every HP loss passed to OnMonsterLostHp; created on the first hit and read only by
    /// ShowAllMonsterDamage for logging.
    /// </summary>
    List<int> dmgRecorder;

    public BattleController() {
    }

    /// <summary>
    /// Lazily creates the controller's own GameObject rather than searching the scene for an
    /// existing component.
    /// </summary>
    public static BattleController Instance {
        get {
            if (instance == null) {
                GameObject obj = new GameObject();
                obj.name = INSTANCE_NAME;
                instance = obj.AddComponent<BattleController>();
            }
            return instance;
        }
    }
    #endregion

    #region Asset & Resource init

    /// <summary>
    /// Shared resource manager, set in Init. Asset build info, prefab creation and pooling all go
    /// through it.
    /// </summary>
    private BattleResourceManager resManager;

    private SandBoxBootData _sbBootData;
    /// <summary>
    /// Loads sandbox boot data once on first access; read only on editor or sandbox paths.
    /// </summary>
    private SandBoxBootData sbBootData {
        get {
            if (_sbBootData == null) {
                _sbBootData = SandBoxBootData.Instance;
                _sbBootData.LoadData();
            }
            return _sbBootData;
        }
    }

    #endregion

    /// <summary>
    /// Pressing W tears the battle down and reloads through GameController.
    /// </summary>
    private void Update() {
        if (Input.GetKeyDown(KeyCode.W)) {
            Dispose();
            GameController.Instance.Reload();
        }
    }

    /// <summary>
    /// Stops every pending Invoke and coroutine, so the name-based step chains cannot fire while
    /// disabled.
    /// </summary>
    private void OnDisable() {
        StopAllCoroutines();
        CancelInvoke();
    }

    /// <summary>
    /// Must run before preload. The touch and tutorial managers are bound first because the camera
    /// binds the touch manager next. A preset battleVO replaces the stage's battle list with that
    /// single battle. uiStage is opened only outside the editor, which is why later UI calls check
    /// Config.isEditor or null first.
    /// </summary>
    public override void Init() {
        Debug.Log(">>>>>>>>>>>>>>>>>> BC INIT >>>>>>>>>>>>>>>>>>>>>>>>");
        BindTouchManager();
        BindTutorialManager();

        gameCamera.BindTouchManager(touchManager);
        battleObjectsList = new List<GameObject>();

        if(battleVO != null) {
            stageVO.BattleList = new List<BattleVO>();
            stageVO.BattleList.Add(battleVO);
        }
        resManager = BattleResourceManager.Instance;
        resManager.battleController = this;

        tempCache = new GameObject("TempCache");
        tempCache.transform.parent = this.gameObject.transform;
        tempCache.transform.localPosition = new Vector3(0, -5000f, 0);

        InitEventListener();

        //Init UI
        if (!Config.isEditor) {
            uiStage = GUIController.Instance.OnStageBattleOpen();
        }
    }

    #region [event]
    /// <summary>
    /// Removes before adding, so repeated calls leave one handler per event. It is called on every
    /// OnGetMonsterPoint, continue and random boss fight.
    /// </summary>
    private void InitEventListener() {
        RemoveEventListener();
        AddListener("quit_battle", OnQuitBattle);
        AddListener("move_ui_role_begin", OnSelectHeroUIStart);
        AddListener("move_ui_role_end", OnSelectHeroUIEnd);
        AddListener("update_ui_role", OnSelectHero);
    }

    private void RemoveEventListener() {
        RemoveListener("quit_battle");
        RemoveListener("move_ui_role_begin");
        RemoveListener("move_ui_role_end");
        RemoveListener("update_ui_role");
    }

    /// <summary>
    /// The player began dragging the role UI. Camera tweens stop, touch is locked and a pending
    /// release is cancelled. The drag hint is hidden 0.2 s later unless that is already scheduled.
    /// </summary>
    void OnSelectHeroUIStart(object data) {
        isSwitchingHero = true;
        Debug.Log("======> OnSelectHeroUIStart");

        gameCamera.StopTween();
        touchManager.touchLock = true;
        touchManager.OnRoleUIAction(true);

        if (IsInvoking("OnReleaseHeroUI")) {
            CancelInvoke("OnReleaseHeroUI");
        }
        Debug.Log("++++++++++++++++++ OnSelectHeroUIStart ++++++++++++++++");

        if (!IsInvoking("HideDragHint")) {
            Invoke("HideDragHint", .2f);
        }
    }

    /// <summary>
    /// Release is delayed 0.3 s and restarted on every end event, so quick repeated drags release
    /// only once.
    /// </summary>
    void OnSelectHeroUIEnd(object data) {
        Debug.Log("[BC] +++++++++++++++++++++> OnSelectHeroUIEnd");

        touchManager.OnRoleUIAction(false);

        if (IsInvoking("OnReleaseHeroUI")) {
            CancelInvoke("OnReleaseHeroUI");
        }
        Invoke("OnReleaseHeroUI", 0.3f);
    }

    /// <summary>
    /// Re-enables launching and touch after a role UI drag and schedules the drag hint again.
    /// </summary>
    void OnReleaseHeroUI() {
        isSwitchingHero = false;
        Debug.Log("==========> OnReleaseHeroUI: " + launcher.Active);
        launcher.Active = true;
        touchManager.touchLock = false;

        CheckDragHint();
    }

    #endregion

    #region [ Battle State]

    #region Battle Data
    /// <summary>
    /// Builds battleInfoVO from Global.CurrentStageInfo. Reward budgets (exp, chests, crowns, rare
    /// coin monsters) are split across battles, with weights growing toward the final one, then
    /// across monsters, and each monster's drops are stored on its CfgMonsterVO. It also registers
    /// every asset the stage needs with resManager, so it must run before PreloadBattleBundles.
    /// </summary>
    private void InitStageInfoData() {
        battleInfoVO = new BattleInfoVO();
        battleInfoVO.battleNum = 1;
        int expValue = Global.CurrentStageInfo.exp;
        int chest1 = Global.CurrentStageInfo.chest1;
        int chest2 = Global.CurrentStageInfo.chest2;
        int chest3 = Global.CurrentStageInfo.chest3;
        int isRnBoss = Global.CurrentStageInfo.rnboss;
        
        int crownPrice;
        int bigCrownNum;
        int battleBigCrownNum = 0;
        int kick_number_max = 0;
        int rareMonsterNum;
        int rareMonsterCoinPrice;
        // Cleared here and set again whenever a boss monster or a random boss is configured below.
        Global.CurrentStageInfo.hasAreaBoss = false;
        // The coin rate stays 1 on editor and sandbox. Each eligible normal or elite monster has a
        // 25 % chance to become rare.
        float rareMonsterPercent = 1.0f;
        float rareMonsterElitePercent = 0.25f;

        List<int> monsterCoinValueList = new List<int>();

        // Editor and sandbox read budgets from sandbox boot data; otherwise rank values pass
        // through the market event modifiers via GetValue.
        if(Config.isEditor || Config.isSandBox) {
            currentRankNum = sbBootData.rankNum;
            crownPrice = sbBootData.crownPrice;
            bigCrownNum = sbBootData.bigCrownNum;
            rareMonsterNum = sbBootData.rareMonsterNum;
            rareMonsterCoinPrice = sbBootData.rareMonsterCoinPrice;
            kick_number_max = bigCrownNum;
        }else {
            currentRankNum = Global.CurrentStageInfo.Rank.Number;
            float cnMulti = Global.CurrentStageInfo.coin_multiplier;
            rareMonsterPercent = Global.matketEvent.specialEventCoinValue.GetValue(cnMulti);
            int cnCrownPrice = Global.CurrentStageInfo.Rank.CrownPrice;
            crownPrice = Global.matketEvent.crownValue.GetValue(cnCrownPrice);
            int cnBigCrown = Global.CurrentStageInfo.Rank.BigCrownNumber;
            bigCrownNum = Global.matketEvent.bigCrownCount.GetValue(cnBigCrown);
            int cnRareMonster = Global.CurrentStageInfo.Rank.CoinMonsterNumber;
            rareMonsterNum = Global.matketEvent.coinMonsterCount.GetValue(cnRareMonster);
            int cnRareMonsterPrice = Global.CurrentStageInfo.Rank.CoinMonsterValue;
            rareMonsterCoinPrice = Global.matketEvent.coinMonsterValue.GetValue(cnRareMonsterPrice);
            kick_number_max = Global.matketEvent.boatStageBigCrown.GetValue(cnBigCrown);
        }

        // These feed crown prices in InitItem and the rare monster coin drops below.
        battleInfoVO.crownCoinPrice = crownPrice;
        battleInfoVO.mapCoinPriceRate = rareMonsterPercent;
        battleInfoVO.rareMonsterCoinPriceTotal = rareMonsterCoinPrice;

        int exp1Count = 0;
        int exp2Count = 0;
        int exp3Count = 0;
        List<int> expPool = new List<int>();
        //==========  exp ======
        int setExp1 = Global.CurrentStageInfo.set_exp1;
        int setExp2 = Global.CurrentStageInfo.set_exp2;
        int setExp3 = Global.CurrentStageInfo.set_exp3;
        // Explicit set_exp counts take priority. Otherwise each tier gets ceil(20 % of expValue)
        // and the rest goes one by one to random tiers; expValue 10 gives 2 each plus 4 random,
        // still 10 in total.
        if(setExp1 >0|| setExp2 >0|| setExp3 >0) {
            expValue = setExp1 + setExp2 + setExp3;
            exp1Count = setExp1;
            exp2Count = setExp2;
            exp3Count = setExp3;
        }else {
            if(expValue > 0) {
                int v = Mathf.CeilToInt(expValue * 0.2f);
                exp1Count = v;
                exp2Count = v;
                exp3Count = v;

                int gapValue = expValue - (v * 3) ;
                for(int i = gapValue; i > 0; i--) {
                    int rid = UnityEngine.Random.Range(0, 3);
                    switch(rid) {
                        case 0:
                            exp1Count++;
                            break;
                        case 1:
                            exp2Count++;
                            break;
                        case 2:
                            exp3Count++;
                            break;
                    }
                }
            }
        }
        // expPool holds one entry per exp orb, valued 1, 2 or 3. Tier 2 and 3 orbs are inserted at
        // random indexes among the 1s, so SetExpFromPool draws a mixed sequence.
        for(int i = exp1Count; i > 0; i--) {
            expPool.Add(1);
        }
        for(int i = exp2Count; i > 0; i--) {
            int rid = UnityEngine.Random.Range(0, expPool.Count);
            expPool.Insert(rid, 2);
        }
        for(int i = exp3Count; i > 0; i--) {
            int rid = UnityEngine.Random.Range(0, expPool.Count);
            expPool.Insert(rid, 3);
        }

        // Local switch for the drop summary log; set it true to print.
        bool DebugLog = false;

        if(DebugLog) {
            Debug.Log("======== Stage Drop Info ========");
            Debug.Log("Set Exp: [" + setExp1 + "][" + setExp2 + "][" + setExp3 + "]");
            Debug.Log("Total EXP: " + expValue);
            Debug.Log("RnBoss EXP: " + Global.CurrentStageInfo.boss_exp);
            Debug.Log("EXP: [" + exp1Count + "][" + exp2Count + "][" + exp3Count + "]");
            Debug.Log("Chest: [" + chest1 + "] [" + chest2 + "] [" + chest3 + "]");
            Debug.Log("BigCrown: " + bigCrownNum);
            Debug.Log("RareMonsterNum: " + rareMonsterNum);
            Debug.Log("===========================");
        }

        int tempCount = 0;
        int tempSt = 0;
        int key = 0;
        // One entry per non-boss chest, valued 1 or 2 by tier; tier 3 chests go only to boss
        // monsters below.
        List<int> chestsList = new List<int>();
        for(tempCount = 0; tempCount < chest1; tempCount++) {
            chestsList.Add(1);
        }
        for(tempCount = 0; tempCount < chest2; tempCount++) {
            chestsList.Add(2);
        }

        int tempchest3Num = 0;

        // Princess bonuses add into battleInfoVO: HP and AP bonus, plus a coin bonus that InitItem
        // adds to each crown's base price.
        AddUserPrincessBonus();
        AddFriendPrincessBonus();

        StageVO stageVo = Global.CurrentStageInfo.Stage;

        //-- The monster number in one battle is MONSTER_NUM_IN_BATTLE(6)	
        int monsterNumInBattle = 6;
        battleInfoVO.kickNumMax = monsterNumInBattle * stageVo.BattleList.Count;
        battleInfoVO.battleTotalNum = stageVo.BattleList.Count;
        battleInfoVO.battleCrownTotalNum = 0;
        int battleTotalNum = stageVo.BattleList.Count;
        // Battle k (1-based) gets weight k * 2 / (n(n+1)), and the weights over n battles add up
        // to 1; with n = 3 they are 1/6, 2/6 and 3/6.
        float lastBattleValueRate = 2.0f / (float)(battleTotalNum * (battleTotalNum + 1));
        int rareNumInBattle = 0;
        int tempSp = 0;
        int bossId = -1;
        int battleExp = 0;
        int battleChest = 0;
        int battledropNum;
        int chestDropNum;
        float monsterRareRate;
        int bossChestMonExp = 0;
        float wValueRate = 0f;

        battleInfoVO.battleSettingList = new List<BattleSettingVO>();
        for(tempCount = 0; tempCount < battleTotalNum; tempCount++) {
            BattleSettingVO battleData = new BattleSettingVO();
            int tBattleId = stageVo.BattleList[tempCount].Id ;
            battleData.battleId = tBattleId;
            battleData.stageId = stageVo.Id;
            bossId = -1;

            battleChest = 0;
            battleExp = 0;
            bossChestMonExp = 0;
            battledropNum = 0;

            // wValueRate is this battle's weight. It is applied to what remains of the exp and
            // chest budgets, not to the starting totals.
            wValueRate = (tempCount+1) * lastBattleValueRate;
            battleBigCrownNum = 0;
            CfgBattleVO battleCfgVo = Global.BattleCfgLib.GetCfgVo(tBattleId);
            // In the editor the config is rebuilt from local data and replaces the library entry.
            if(Config.isEditor) {
                battleCfgVo = resManager.CreateCfgBattleVOFromLocal(tBattleId);
            }
            if(battleCfgVo == null) {
                Debug.Log(">>>>>>>>>>> Can't find CfgBattleVO: " + tBattleId);
            }
            monsterNumInBattle = battleCfgVo.MonsterList.Count;
            tempSp = 0;
            resManager.AddAssetBuildInfo(tBattleId, BattleResourceManager.AssetType.Battle);

            // Non-final battles take floor(weight * remaining). For 60 exp over 3 battles that is
            // 10 (50 left), then floor(50 * 2/6) = 16 (34 left), and the final battle takes all 34
            // plus every remaining chest.
            if(tempCount < battleTotalNum - 1) {
                battleExp = Mathf.FloorToInt(expValue * wValueRate);
                expValue -= battleExp;
                battleChest = Mathf.FloorToInt(chestsList.Count * wValueRate);
            } else {
                battleInfoVO.finalBattleIndex = tempCount;
                battleExp = expValue;
                battleChest = chestsList.Count;
                // With more than one monster, ceil(40 %) of the final battle's exp is held back as
                // bossChestMonExp and added to each elite and boss below; 34 becomes 20 shared
                // plus 14.
                if(monsterNumInBattle > 1) {
                    bossChestMonExp = Mathf.CeilToInt(0.4f * battleExp);
                    battleExp -= bossChestMonExp ;
                }else {
                    bossChestMonExp = 0;
                }
            }

            // Draws battleChest chests at random from the remaining pool. Remove deletes the first
            // entry with the drawn value, which matches removing the drawn one since equal values
            // are interchangeable.
            List<int> bs = new List<int>();
            for(tempSt = 0; tempSt < battleChest; tempSt++) {
                int ri = UnityEngine.Random.Range(0, chestsList.Count);
                int k = chestsList[ri];
                chestsList.Remove(k);
                bs.Add(k);
            }

            // Rare monster slots for this battle: 2 with three or more monsters, 1 with two, none
            // with one.
            if(monsterNumInBattle > 1) {
                if(monsterNumInBattle > 2) {
                    rareNumInBattle = 2;
                }else {
                    rareNumInBattle = 1;
                }
            } else {
                rareNumInBattle = 0;
            }
            // On the coin boat stage there are no rare monsters, and the three chest monster coin
            // values are appended. The chest case below pays coins only when the list holds
            // exactly three values.
            if(stageVo.Number == CoinBoatStageNumber) {
                rareNumInBattle = 0;
                int monsterTotalChest = rareMonsterCoinPrice;
                int monster1DropCoin = Mathf.FloorToInt(monsterTotalChest * chestMonCoinDropPrecent[0]);
                int monster2DropCoin = Mathf.FloorToInt(monsterTotalChest * chestMonCoinDropPrecent[1]);
                int monster3DropCoin = Mathf.FloorToInt(monsterTotalChest * chestMonCoinDropPrecent[2]);
                monsterCoinValueList.Add(monster1DropCoin);
                monsterCoinValueList.Add(monster2DropCoin);
                monsterCoinValueList.Add(monster3DropCoin);
                battleBigCrownNum = Mathf.Min(kick_number_max, battleInfoVO.battleCrownTotalNum);
            }
            // For each monster: apply rank stats, add its HP to the battle total, register its
            // asset, then build its drop record.
            for(tempSt = 0; tempSt < monsterNumInBattle; tempSt++) {
                CfgMonsterVO monsterCfgVO = battleCfgVo.MonsterList[tempSt];
                monsterCfgVO.InitRankProperty(currentRankNum);
                tempSp += monsterCfgVO.HP;
                resManager.AddAssetBuildInfo(monsterCfgVO.MonsterId, BattleResourceManager.AssetType.Monster);

                BattleDropItemVO dropItemVO = new BattleDropItemVO();
                battledropNum = 0;
                // Exp share: every monster but the last takes floor(remaining / monster count),
                // and the last takes what is left; 20 exp over 4 monsters gives 5, 3, 3, 9.
                if(battleExp > 0) {
                    if(tempSt < monsterNumInBattle - 1) {
                        battledropNum = Mathf.FloorToInt((float)battleExp / (float)monsterNumInBattle);
                        battleExp -= battledropNum;
                    } else {
                        battledropNum = battleExp;
                    }
                }
                
                // The chest share divides integers before the floor. Monsters before the last get
                // bs.Count / count and the last gets everything remaining, so 3 chests over 4
                // monsters gives 0, 0, 0, 3.
                chestDropNum = 0;
                if(bs.Count > 0) {
                    if(tempSt < monsterNumInBattle - 1) {
                        chestDropNum = Mathf.FloorToInt((float)(bs.Count / monsterNumInBattle));
                    } else {
                        chestDropNum = bs.Count;
                    }
                }

                if(chestDropNum > 0) {
                    key = 0;
                    for(key = 0; key < chestDropNum; key++) {
                        // Picks a random remaining chest for this monster and counts it by tier.
                        int ri = bs[UnityEngine.Random.Range(0, bs.Count)];
                        bs.Remove(ri);
                        if(ri == 1) {
                            dropItemVO.chest1Num++;
                        } else if(ri == 2) {
                            dropItemVO.chest2Num++;
                        }
                    }
                }

                // The config type chooses the drop rules; ids in chestMonIdList are forced onto
                // the chest rules.
                string monsterType = GameConfig.GetMonsterById(monsterCfgVO.MonsterId).MonsterType;

                if(chestMonIdList.Contains(monsterCfgVO.MonsterId)) {
                    monsterType = "chest";
                }
                switch(monsterType) {
                    case "normal":
                    case "elite":
                        // While both the stage and battle rare budgets last, each normal or elite
                        // monster rolls. A rare one drops 8 coins worth rareMonsterCoinPrice in
                        // total, floor(price / 8) each, so 100 gives 12 per coin.
                        if(rareMonsterNum > 0 && rareNumInBattle > 0) {
                            monsterRareRate = UnityEngine.Random.Range(0f, 1f);
                            if(monsterRareRate < rareMonsterElitePercent) {
                                monsterCfgVO.IsRareMonster = true;
                                dropItemVO.dropCoinNum = 8;
                                dropItemVO.dropCoinPriceTotal = rareMonsterCoinPrice;
                                dropItemVO.perCoinPrice = Mathf.FloorToInt(rareMonsterCoinPrice / 8f);
                                rareMonsterNum--;
                                rareNumInBattle--;
                            }
                        }

                        // Normal monsters get only their share. Elites also get bossChestMonExp,
                        // which is 0 outside the final battle.
                        if(monsterType == "normal") {
                            dropItemVO.SetExpFromPool(expPool, battledropNum);
                        } else {
                            dropItemVO.SetExpFromPool(expPool, bossChestMonExp + battledropNum);
                        }

                        break;
                    // A boss in an earlier battle has a 3-in-10 roll for one tier 3 chest, only
                    // while more than one remains; a boss in the final battle gets all remaining
                    // tier 3 chests. The boss id marks the battle for a boss intro.
                    case "boss":
                        Global.CurrentStageInfo.hasAreaBoss = true;
                        tempchest3Num = 0;
                        if(tempCount < (battleTotalNum - 1)) {
                            int dice = UnityEngine.Random.Range(0, 10);
                            if(chest3 > 1 && dice >= 7) {
                                tempchest3Num = 1;
                                chest3--;
                            }
                        } else {
                            tempchest3Num = chest3;
                        }
                        dropItemVO.chest3Num = tempchest3Num;

                        dropItemVO.SetExpFromPool(expPool, bossChestMonExp + battledropNum);
                        bossId = monsterCfgVO.MonsterId;
                        break;
                    // Chest monsters drop no exp or chests. On the coin boat stage they drop 8
                    // coins at their share each, so a per-coin value of 700 gives a total of 5600.
                    case "chest":
                        dropItemVO.dropCoinPriceTotal = 0;
                        dropItemVO.perCoinPrice = 0;
                        dropItemVO.exp1Num = 0;
                        dropItemVO.exp2Num = 0;
                        dropItemVO.exp3Num = 0;
                        dropItemVO.chest1Num = 0;
                        dropItemVO.chest2Num = 0;
                        dropItemVO.chest3Num = 0;
                        if(monsterCoinValueList.Count == 3) {
                            switch(monsterCfgVO.MonsterId) {
                                case 3109:
                                    dropItemVO.perCoinPrice = monsterCoinValueList[0];
                                    break;
                                case 3110:
                                    dropItemVO.perCoinPrice = monsterCoinValueList[1];
                                    break;
                                case 3111:
                                    dropItemVO.perCoinPrice = monsterCoinValueList[2];
                                    break;
                            }
                            dropItemVO.dropCoinNum = 8;
                            dropItemVO.dropCoinPriceTotal = dropItemVO.perCoinPrice * dropItemVO.dropCoinNum;
                        }
                        break;
                }

                // Stored on the config monster; CreateMonsterObject later copies it onto the
                // Monster through GetDropItemVO.
                monsterCfgVO.SetDropItemVO(dropItemVO);
            }

            // Crown items in this battle's layout add to the stage crown total.
            battleInfoVO.battleCrownTotalNum += GetCrownNumInList(battleCfgVo.ItemList);

            battleBigCrownNum = 0;
            // Each battle takes ceil(remaining * a random 0..1) of the big crowns left; with 3
            // left and a roll of 0.4 this battle gets 2, leaving 1. InitItem marks that many
            // crowns as big.
            if(bigCrownNum > 0) {
                battleBigCrownNum = Mathf.CeilToInt(bigCrownNum * UnityEngine.Random.Range(0f, 1f));
                bigCrownNum -= battleBigCrownNum;
            }

            // The HP total is kept at 1 or more even when the monsters have no HP.
            if(tempSp == 0) {
                tempSp = 1;
            }
            battleData.cfgBattleVO = battleCfgVo;
            battleData.battleVO = stageVo.BattleList[tempCount];
            battleData.monsterTotalHp = tempSp;
            battleData.bigCrownNum = battleBigCrownNum;

            // A boss in the battle makes it play a boss intro before the fight.
            if(bossId > 0) {
                battleData.bossId = bossId;
                battleData.bossIntroType = BossIntroType.Boss;
                battleInfoVO.bossId = bossId;
            } else {
                battleData.bossIntroType = BossIntroType.None;
            }

            battleData.battleLableType = BattleLabelType.Normal;
            // The LastBattle label is used only when the stage has more than one battle.
            if(battleTotalNum > 1 && tempCount == (battleTotalNum - 1)) {
                battleData.isFinalBattle = true;
                battleData.battleLableType = BattleLabelType.LastBattle;
            }
            battleInfoVO.battleSettingList.Add(battleData);
        }
        //random boss
        if(Global.CurrentStageInfo.rnboss == 1) {
            if(stageVo.BossBattleId <= 0) {
                return;
            }else {
                BattleSettingVO battleData = new BattleSettingVO();
                int battleId = stageVo.BossBattleId;
                CfgBattleVO battleCfgVo = Global.BattleCfgLib.GetCfgVo(battleId);
                CfgMonsterVO monsterCfgVO = null;

                if(battleCfgVo.MonsterList != null && battleCfgVo.MonsterList.Count > 0) {
                    battleInfoVO.rndBossCfgBattleVO = battleCfgVo;
                    monsterCfgVO = battleCfgVo.MonsterList[0];
                    monsterCfgVO.InitRankProperty(currentRankNum);
                    Global.CurrentStageInfo.hasAreaBoss = true;
                    tempSp = monsterCfgVO.HP;
                    BattleDropItemVO dropItemVO = new BattleDropItemVO();
                    dropItemVO.AssginExp(Global.CurrentStageInfo.boss_exp);
                    dropItemVO.chest1Num = Global.CurrentStageInfo.boss_chest1;
                    dropItemVO.chest2Num = Global.CurrentStageInfo.boss_chest2;
                    dropItemVO.chest3Num = Global.CurrentStageInfo.boss_chest3;
                    monsterCfgVO.SetDropItemVO(dropItemVO);
                } else {
                    Debug.Log("RnBoss Load Fial: " + battleCfgVo.MonsterList);
                    return;
                }
                battleInfoVO.bossCrownTotalNum = GetCrownNumInList(battleCfgVo.ItemList);
                BattleVO battlevo = GameConfig.GetBattleById(battleCfgVo.BattleId);

                battleInfoVO.rnBossId = monsterCfgVO.MonsterId;
                battleInfoVO.rnBossLevel = monsterCfgVO.GetLevelByRank(currentRankNum);
                // The random boss battle's index is the list count before adding, which is
                // finalBattleIndex + 1.
                battleInfoVO.rnBossBattleIndex = battleInfoVO.battleSettingList.Count;

                battleData.battleLableType = BattleLabelType.ExtraBattle;
                battleData.bossIntroType = BossIntroType.RnBoss;
                battleData.cfgBattleVO = battleCfgVo;
                battleData.battleVO = battlevo;
                battleData.bossId = monsterCfgVO.MonsterId;
                battleData.bossLevel = monsterCfgVO.GetLevelByRank(currentRankNum);
                battleData.monsterTotalHp = tempSp;
                battleData.stageId = stageVo.Id;
                battleData.battleId = battlevo.Id;

                battleInfoVO.battleSettingList.Add(battleData);

                // In the editor the battle asset is looked up by ResourceId instead of BattleId.
                int assetId = battleCfgVo.BattleId;
                if(Config.isEditor) {
                    assetId = battleCfgVo.ResourceId;
                }
                resManager.AddAssetBuildInfo(assetId, BattleResourceManager.AssetType.Battle);
                resManager.AddAssetBuildInfo(monsterCfgVO.MonsterId, BattleResourceManager.AssetType.Monster);

                Debug.Log(">>>>>>>>>>> Random Boss Enter [" + battleCfgVo.BattleId + "] " + battleInfoVO.battleSettingList.Count);
            }
        }

        // In the editor every monster of the area is also registered for preload.
        if(Config.isEditor) {
            List<MonsterVO> monsterListByArea = GameConfig.GetMonsterByAreaId(stageVo.AreaId);
            for(tempCount = 0; tempCount < monsterListByArea.Count; tempCount++) {
                resManager.AddAssetBuildInfo(monsterListByArea[tempCount].MonsterId, BattleResourceManager.AssetType.Monster);
            }
        }
    }

    /// <summary>
    /// Counts crown items, matching either BattleItem.CROWN_ID or id 7; an empty list gives 0.
    /// </summary>
    private int GetCrownNumInList(List<CfgItemVO> list) {
        int crownId1 = 7;
        int n = 0;

        for(int i = 0; i < list.Count; i++) {
            CfgItemVO itemVO = list[i];
            if(itemVO.ItemId == BattleItem.CROWN_ID || itemVO.ItemId == crownId1) {
                n++;
            }
        }
        return n;
    }
    /// <summary>
    /// Adds one dress's effect to the matching battleInfoVO bonus; other item types add nothing.
    /// </summary>
    private void AddPrincessBonus(UserWeaponVO dress) {
        switch(dress.Item.Type) {
            case PRINCESS_BONUS_HP:
                battleInfoVO.heroHPBonus += dress.effect;
                break;
            case PRINCESS_BONUS_AP:
                battleInfoVO.heroAPBonus += dress.effect;
                break;
            case PRINCESS_BONUS_COIN:
                battleInfoVO.princessCoinPriceBonus += dress.effect;
                break;
        }
    }

    /// <summary>
    /// Outside editor and sandbox, adds the equipped princess's bonus if the user owns it. The
    /// local princessId hides the field of the same name, so the field is set later by
    /// InitPrincessData, not here.
    /// </summary>
    private void AddUserPrincessBonus() {
        int princessId = 0;
        if(Config.isEditor || Config.isSandBox) {
            princessId = sbBootData.queenId ;
        } else {
            princessId = Global.UserData.user_equiped.princess_id;
            UserWeaponVO princessData = Global.UserData.GetUserWeaponById(princessId);
            if(princessData != null) {
                AddPrincessBonus(princessData);
            } else {
                Debug.Log("Can't Find My Princess Data: " + princessId);
            }
        }
    }

    /// <summary>
    /// Adds the helper's princess bonus when the stage has a helper.
    /// </summary>
    private void AddFriendPrincessBonus() {
        if(Global.CurrentStageInfo.helper == null) {
            return;
        }
        UserWeaponVO princessData = Global.CurrentStageInfo.helper.princess;
        if(princessData != null) {
            AddPrincessBonus(princessData);
        } else {
            Debug.Log("Can't Find Friend's Princess Data");
        }
    }

    /// <summary>
    /// Builds up to six hero slots: slot 0 is the user, slot 1 the helper (only with uid &gt; 0),
    /// and slots 2 to 5 followers by order. index is slot + 1, so an empty slot leaves a gap in the
    /// indexes but not in the list. Heroes in this stage's tutorial filter are dropped, and editor
    /// and sandbox build from sandbox data instead.
    /// </summary>
    public void InitHeroDataList() {
        heroDataList = new List<BattleHeroDataVO>();
        heroDataTabel = new Hashtable();

        battleHeroNum = 6;

        int i = 0;
        BattleHeroDataVO heroDataVo;
        if(Config.isEditor || Config.isSandBox) {
            List<CustomHeroVO> list = sbBootData.CreateBattleHeroVoList();
            for(i = 0; i < list.Count; i++) {
                CustomHeroVO tempVO = list[i];
                heroDataVo = new BattleHeroDataVO();
                heroDataVo.remainningHP = tempVO.hp;
                heroDataVo.heroId = tempVO.heroId;
                heroDataVo.weaponId = tempVO.weaponId;
                heroDataVo.remainningHP = heroDataVo.totalHP = tempVO.hp ;
                heroDataVo.level = tempVO.level;
                heroDataVo.skillLevel = tempVO.skillLevel;
                heroDataVo.skillAttackRate = tempVO.skillAttackRate;
                heroDataVo.attackValue = tempVO.ap;
                heroDataVo.name = "Hero " + i;
                heroDataVo.index = i + 1;

                bool filter = false;
                if(tutorialManager != null) {
                    List<int> filterList = tutorialManager.GetHeroIdFilterList(this.stageVO.Id);
                    if(filterList != null && filterList.Contains(heroDataVo.heroId)) {
                        Debug.Log(">>>> Found Hide Hero: " + heroDataVo.heroId);
                        filter = true;
                    }
                }
                if(!filter) {
                    heroDataList.Add(heroDataVo);
                    heroDataTabel[heroDataVo.index] = heroDataVo;
                    AddHeroAssetInfo(heroDataVo);
                }
            }

        } else {
            for(i = 0; i < battleHeroNum; i++) {
                heroDataVo = null;
                if(i == 0) {
                    heroDataVo = new BattleHeroDataVO();
                    heroDataVo.name = Global.UserData.name;
                    heroDataVo.heroId = Global.UserData.hero_id;
                    heroDataVo.weaponId = Global.UserData.user_equiped.weapon_id;
                    heroDataVo.level = Global.UserData.level;
                    heroDataVo.skillLevel = Global.UserData.Hero.hero_skill_level;
                    heroDataVo.skillAttackRate = GameConfig.GetSkillByJobAndLevel(Global.UserData.Hero.Character.Job, heroDataVo.skillLevel).Effect;
                    heroDataVo.attackValue = Global.UserData.user_value.ap_for_battle;
                    heroDataVo.remainningHP =heroDataVo.totalHP = Global.UserData.user_value.hp_for_battle;
                } else if(i == 1) {
                    UserInfoVO helperVO = Global.CurrentStageInfo.helper;
                    if(helperVO != null && helperVO.uid > 0) {
                        heroDataVo = new BattleHeroDataVO();
                        heroDataVo.heroId = helperVO.hero_id;
                        heroDataVo.weaponId = helperVO.weapon_id;
                        heroDataVo.remainningHP = heroDataVo.totalHP = helperVO.hp;
                        heroDataVo.level = helperVO.level;
                        heroDataVo.skillLevel = helperVO.hero_skill_level;
                        heroDataVo.skillAttackRate = GameConfig.GetSkillByJobAndLevel(helperVO.Character.Job, heroDataVo.skillLevel).Effect;
                        heroDataVo.attackValue = helperVO.ap;
                        heroDataVo.name = helperVO.name;
                    }
                } else {
                    UserFollowerVO followerVO = Global.UserData.GetFollowerByOrder(i - 1);
                    if(followerVO != null) {
                        heroDataVo = new BattleHeroDataVO();
                        heroDataVo.name = followerVO.Character.Name;
                        heroDataVo.heroId = followerVO.follower_id;
                        heroDataVo.weaponId = followerVO.Leveling.WeaponId;
                        heroDataVo.level = followerVO.follower_level;
                        heroDataVo.skillLevel = followerVO.Leveling.Skill;
                        heroDataVo.skillAttackRate = GameConfig.GetSkillByJobAndLevel(followerVO.Character.Job, heroDataVo.skillLevel).Effect;
                        heroDataVo.attackValue = followerVO.ap_for_battle;
                        heroDataVo.remainningHP =heroDataVo.totalHP = followerVO.hp_for_battle;
                    }
                }

                if(heroDataVo != null) {
                    heroDataVo.index = i + 1;
                    bool filter = false;

                    if(tutorialManager != null) {
                        List<int> filterList = tutorialManager.GetHeroIdFilterList(this.stageVO.Id);
                        if(filterList != null && filterList.Contains(heroDataVo.heroId)) {
                            Debug.Log(">>>> Found Hide Hero: " + heroDataVo.heroId);
                            filter = true;
                        }
                    }
                    if(!filter) {
                        heroDataList.Add(heroDataVo);
                        AddHeroAssetInfo(heroDataVo);
                        heroDataTabel[heroDataVo.index] = heroDataVo;
                    }
                }
            }
        }
        // The first kept hero becomes mainHeroVO, whose level decides monster toughness. At least
        // one hero must survive filtering, or this indexing throws.
        mainHeroVO = heroDataList[0];
    }

    /// <summary>
    /// Registers the hero and weapon assets for preload.
    /// </summary>
    private void AddHeroAssetInfo(BattleHeroDataVO heroData) {
        resManager.AddAssetBuildInfo(heroData.heroId, BattleResourceManager.AssetType.Hero);
        resManager.AddAssetBuildInfo(heroData.weaponId, BattleResourceManager.AssetType.Weapon);
    }

    /// <summary>
    /// Picks the princess id from sandbox data or the user's equipment and registers its asset.
    /// </summary>
    private void InitPrincessData() {
        if (Config.isEditor|| Config.isSandBox) {            
            princessId = sbBootData.queenId;
        } else {
            princessId = Global.UserData.user_equiped.princess_id;
        }
        resManager.AddAssetBuildInfo(princessId, BattleResourceManager.AssetType.Princess);
    }

    /// <summary>
    /// Stops the avatar queue and starts the preload 0.1 s later through InitBundlePreload.
    /// </summary>
    public void StartPreloadAssets() {
        Debug.Log(">>>>>>>>>>>> Start Preload Assets ");
        AvatarManager.Instance.StopQueue();
        Invoke("InitBundlePreload", 0.1f);
    }

    /// <summary>
    /// Asset info is cleared first. Hero, princess and stage data then each register what they need
    /// before the bundles are requested, and results come back through OnAssetsLoaded and
    /// OnAssetsLoading.
    /// </summary>
    private void InitBundlePreload() {

        resManager.ClearAssetBuildInfo();

        InitHeroDataList();
        InitPrincessData();
        InitStageInfoData();
        
        resManager.PreloadBattleBundles(stageVO, OnAssetsLoaded, OnAssetsLoading);
    }

    public OnAssetsLoadingDelegate onAssetsLoading;
    public OnAssetsLoadEndDelegate onAssetsLoadEnd;
    public OnAssetsInitEndDelegate onAssetsInitEnd;

    /// <summary>
    /// Forwards preload progress to onAssetsLoading when it is set.
    /// </summary>
    public void OnAssetsLoading(float pre) {
        if (onAssetsLoading != null) {
            onAssetsLoading(pre);
        }
    }

    /// <summary>
    /// Code 0 reports success to onAssetsLoadEnd. Code 3 asks the player before reloading the
    /// queue, and any other code reloads at once.
    /// </summary>
    public void OnAssetsLoaded(int code, string msg) {
        BattlePreloadInfo loadInfo = new BattlePreloadInfo();
        loadInfo.code = code;
        loadInfo.message = msg;

        if(code == 0) {
            if(onAssetsLoadEnd != null) {
                onAssetsLoadEnd.Invoke(loadInfo);
            }
        }else {
            Debug.Log(">>>> Load Battle Bundle Error >>> Code: " + code);
            if(code == 3) {
                Debug.Log(">>>> Battle Controller :: Too many reload times, popupWarning");
                resManager.bundleManager.ShowReloadBundleConfirm(OnReloadConfirmed);
            }else {
                Debug.Log(">>>> Battle Controller >>>> Reload Battle Bundles");
                resManager.bundleManager.ReloadQueue();
            }            
        }
    }

    private void OnReloadConfirmed() {
        Debug.Log("Confrim to reload bundles");
        resManager.bundleManager.ReloadQueue();
    }

    #endregion

    #endregion

    /// <summary>
    /// Restarts model creation from scratch, stopping any coroutine already running on this
    /// component first.
    /// </summary>
    public void StartBattleAssetsInit() {
        StopAllCoroutines();
        StartCoroutine("InitAssetModels");
    }

    /// <summary>
    /// Creates one scene root per battle setting, placed 50 units apart along x. Each gets Assets,
    /// DropItems and Effects containers at z -8, -9 and -10 and a hidden Bounder, and only the
    /// first stays active. It yields twice per battle to spread the work over frames, then builds
    /// hero and princess models and opens battle 0.
    /// </summary>
    System.Collections.IEnumerator InitAssetModels() {
        int i = 0;
        int ln = battleInfoVO.battleSettingList.Count;

        i = 0;
        while(i < ln) {
            BattleSettingVO battleSetting = battleInfoVO.battleSettingList[i];
            BattleVO bvo = battleSetting.battleVO;
            CfgBattleVO cfgVo = battleSetting.cfgBattleVO;
            int bossBattleId = stageVO.BossBattleId;
            int battleId = bvo.Id;
            int resId = bvo.ResourceId;
            // In the editor every battle uses the editor scene's resource id.
            if(Config.isEditor) {
                resId = EditorConfig.sceneVO.resourceId;
                Debug.Log(">>>> Editor ResId: " + resId);
            }
            // Falls back to the config's battle when the resource id has no BattleVO.
            BattleVO resbvo = GameConfig.GetBattleById(resId);
            if(resbvo == null) {
                resbvo = GameConfig.GetBattleById(cfgVo.BattleId);
                Debug.Log("-----------Can't Find Battle VO, Use Default VO: " + cfgVo.BattleId);
            }
            int bundleId = resbvo.BundleId;
            GameObject battleObj = resManager.CreateBattleObject(resId);
            if(battleObj == null) {
                Debug.Log("Can't Find Battle: [" + resId + "] in Bundle [" + bundleId + "]");
            }
            battleObj.name = "Battle" + battleId;
            battleObj.transform.parent = this.transform;
            battleObj.transform.localPosition = new Vector3(i * 50f, 0f, 0f);

            InitFieldModels(battleObj);

            GameObject assets = new GameObject();
            assets.name = "Assets";
            assets.transform.parent = battleObj.transform;
            assets.transform.localPosition = new Vector3(0, 0, -8f);

            GameObject dropItem = new GameObject();
            dropItem.name = "DropItems";
            dropItem.transform.parent = battleObj.transform;
            dropItem.transform.localPosition = new Vector3(0, 0, -9f);

            GameObject effects = new GameObject();
            effects.name = "Effects";
            effects.transform.parent = battleObj.transform;
            effects.transform.localPosition = new Vector3(0, 0, -10);

            GameObject boundObject = ResourceLoader.Instance.Get("BattleAssets/Bound");
            boundObject.name = "Bounder";
            boundObject.transform.parent = assets.transform;
            boundObject.transform.localPosition = bottomPos;
            boundObject.SetActive(false);

            // Area 351 gets an extra loop background under the scene root.
            if(stageVO.AreaId == 351) {
                GameObject loopBg = resManager.GetLoopBG("LoopBG/AlpacaLoopBG");
                loopBg.name = "LoopBG";
                if(loopBg != null) {
                    loopBg.transform.parent = battleObj.transform;
                    loopBg.transform.localPosition = Vector3.zero;
                }    
            }

            // Later battles stay inactive until MoveToNextBattle enables them.
            if(i > 0) {
                battleObj.SetActive(false);
            }
            battleObjectsList.Add(battleObj);
            yield return null;
            i++;
            yield return null;
        }

        InitHeroModels();
        InitPrincessModel();
        InitScene(0);
    }

    #region 场地Renderer去除shader & 场地地面加physics collider组件
    /// <summary>
    /// Top-level children with a renderer get their shader reset; under a child whose name contains
    /// "Battle", pieces are set up by name. Names are tested in the order "C", "FG", "TOP", so any
    /// name holding a capital C becomes an invisible ground collider first. FG and TOP are renamed
    /// and given mesh colliders and outlines, and FG is also tagged ground and given the area's
    /// physics material; InitBattleObjects later finds "Battle/FG" by that name.
    /// </summary>
    void InitFieldModels(GameObject model) {
        int i = 0;
        int max = model.transform.childCount;
        for(i = 0; i < max; i++) {
            Transform child = model.transform.GetChild(i);
            if(child.renderer != null) {
                UFactory.ResetObjectShader(child.gameObject);
            }else if(child.name.Contains("Battle")) {
                int j = 0;
                int childMax = child.childCount;
                for(j = 0; j < childMax; j++) {
                    Transform cc = child.GetChild(j);
                    if(cc.name.Contains("C")) {
                        cc.gameObject.tag = "ground";
                        cc.renderer.enabled = false;
                        if(cc.gameObject.GetComponent<MeshCollider>() == null) {
                            cc.gameObject.AddComponent<MeshCollider>();
                        }
                    }else if(cc.name.Contains("FG")) {
                        GameObject fg = cc.gameObject;
                        fg.name = "FG";
                        fg.tag = "ground";
                        if(fg.GetComponent<MeshCollider>() == null) {
                            MeshCollider col = fg.AddComponent<MeshCollider>();
                        }
                        UFactory.SetFGOutline(fg);
                        resManager.SetGroundPMByAreaId(fg, this.stageVO.AreaId);
                    }else if(cc.name.Contains("TOP")) {
                        GameObject fg = cc.gameObject;
                        fg.name = "TOP";
                        if(fg.GetComponent<MeshCollider>() == null) {
                            MeshCollider col = fg.AddComponent<MeshCollider>();
                        }
                        UFactory.SetFGOutline(fg);
                    }else if(cc.renderer != null) {
                        UFactory.ResetObjectShader(cc.gameObject);
                    }                    
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// One Hero per hero data entry, in the same order, carrying name and HP; the rest is set each
    /// battle by GetHeroObject.
    /// </summary>
    void InitHeroModels() {
        heroModelList = new List<Hero>();

        int i = 0;
        int ln = heroDataList.Count;
        for(i = 0; i < ln; i++) {
            BattleHeroDataVO vo = heroDataList[i];
            Hero hero = resManager.CreateHero(vo.heroId, vo.weaponId);
            hero.heroName = vo.name;
            hero.remainingHp = vo.remainningHP;
            hero.totalHp = vo.totalHP;
            
            heroModelList.Add(hero);
        }
    }

    void InitPrincessModel() {
        princess = resManager.CreateQueen(princessId);
    }

    /// <summary>
    /// Opens the battle at index. It resets stageOverType to Lose and selects the battle's setting,
    /// then prepares data, positions and object references before the step coroutines. The order
    /// matters because the steps read currentCfgBattleVO and AssetsObject.
    /// </summary>
    public void InitScene(int index) {
        Debug.Log(">>>>>>>>>>>>> InitScene >>>>>>>>>>>>>");
        stageOverType = StageOverType.Lose;
        currentBattleIndex = index;
        battleInfoVO.currentBattleSetting = battleInfoVO.battleSettingList[currentBattleIndex];
        curBattleSetting = battleInfoVO.currentBattleSetting;

        InitBattleData();
        InitStartPos();
        InitBattleObjects();

        battleInitStepIndex = 0;
        InitBattleByStep();
    }
    
    /// <summary>
    /// Starts the next named init coroutine and advances the index; after the last step it finishes
    /// with InitBattleEnd.
    /// </summary>
    private void InitBattleByStep() {
        if(battleInitStepIndex < battleInitStepList.Count) {
            string funcName = battleInitStepList[battleInitStepIndex];
            StartCoroutine(funcName);
            battleInitStepIndex++;
        } else {
            InitBattleEnd();
        }
    }

    /// <summary>
    /// Sets up the launcher, locks touch and hands the new hero and monster lists to the turn
    /// controller. Only battle 0 sets up the camera and continues from here; later battles continue
    /// through NextBattleTweener's callback, OnGetToNextBattle.
    /// </summary>
    private void InitBattleEnd() {
        InitLauncher();
        touchManager.touchLock = true;
        battleResult = BattleResult.Battle;
        turnController.Init(heroList, monsterList);
        UpdateBattleInfoData();
        if(currentBattleIndex == 0) {
            InitBattleCamera();
            OnFirstBattleInitOver();
        }
    }
    /// <summary>
    /// Tells the listener that init is complete, then starts the first battle directly or through
    /// the boss opening.
    /// </summary>
    void OnFirstBattleInitOver() {
        if(onAssetsInitEnd != null) {
            onAssetsInitEnd.Invoke();
        }
        if(curBattleSetting.bossIntroType == BossIntroType.None) {
            OnFirstBattleStart();
        } else {
            ShowBossOpening();            
        }
    }

    /// <summary>
    /// The boss crown total is added when the current battle is the stage's boss battle. Monster HP
    /// totals are reset for this battle, the launch order is rebuilt, and the UI is told through
    /// events.
    /// </summary>
    void UpdateBattleInfoData() {
        if(currentCfgBattleVO.BattleId == stageVO.BossBattleId) {
            battleInfoVO.battleCrownTotalNum += battleInfoVO.bossCrownTotalNum;
        }
        battleInfoVO.allMonsterHpTotal = battleInfoVO.battleSettingList[currentBattleIndex].monsterTotalHp;
        battleInfoVO.allMonsterHp = battleInfoVO.allMonsterHpTotal;
        battleInfoVO.currentLaunchList = ResetLaunchList();
        SendEvent("init_launch_list");
        SendEvent("update_battle_info");

        bool DebugLog = false;
        if(DebugLog) {
            Debug.Log("-----------------Update Battle Info-----------------");
            Debug.Log("AreaID: " + stageVO.AreaId);
            Debug.Log("StageID: " + stageVO.Id);
            Debug.Log("BattleId: " + currentCfgBattleVO.BattleId);
            Debug.Log("Current Battle Index:" + currentBattleIndex);
            Debug.Log("Battle Info Index:" + battleInfoVO.battleNum);
            Debug.Log("Battle Total Crown Num: " + battleInfoVO.battleCrownTotalNum);
            Debug.Log("All Monster Hp: " + battleInfoVO.allMonsterHp);
            Debug.Log("---------------------------------------------");
        }
    }

    /// <summary>
    /// Builds the launch order by alternating sides: the first hero, then each next hero goes to
    /// the front, then the back, and so on. Heroes A, B, C, D, E give D, B, A, C, E, and
    /// launchIndexLib is rebuilt at the same time.
    /// </summary>
    private List<GameObject> ResetLaunchList() {
        List<GameObject> retList = new List<GameObject>();
        launchIndexLib = new Hashtable();

        int j = -1;
        for (int i = 0; i < heroList.Count; i++) {
            GameObject hero = heroList[i];
            int index = hero.GetComponent<Hero>().heroIndex;

            launchIndexLib[index] = hero;

            if (i == 0) {
                retList.Add(hero);
            } else {
                if (j == -1) {
                    retList.Insert(0, hero);
                } else {
                    retList.Add(hero);
                }
                j *= -1;
            }
        }
        return retList;
    }
    #region [Battle Settings]
    /// <summary>
    /// Publishes the current BattleVO globally and wires the turn controller callbacks for this
    /// battle.
    /// </summary>
    private void InitBattleData() {
        Global.CurrentStageInfo.current_battle = curBattleSetting.battleVO;
        currentCfgBattleVO = curBattleSetting.cfgBattleVO;
        battleInfoVO.currentBattleLabelType = curBattleSetting.battleLableType;
        if(turnController == null) {
            turnController = new BattleTurnController();
            turnController.battleController = this;
        }
        turnController.onBattleTurnEnd = OnBattleTurnEnd;
        turnController.onUnitActionStart = OnUnitActionStart;
        turnController.onBattleOver = OnBattleOver;

        turnController.isCoinBoatBattle = false;
        if(stageVO.Number == CoinBoatStageNumber) {
            turnController.isCoinBoatBattle = true;
        }
    }

    /// <summary>
    /// Start and bind positions come from the battle config; the hero start z is forced to
    /// UnitDepth.
    /// </summary>
    private void InitStartPos() {
        Vector3 pos = currentCfgBattleVO.HeroStartPos.GetPosition();
        heroStartPos = new Vector3(pos.x, pos.y, UnitDepth);
        bindPosL = currentCfgBattleVO.BindPosL.GetPosition();
        bindPosR = currentCfgBattleVO.BindPosR.GetPosition();
        focusPos = bindPosL;

        gameCamera.InitBindPoint(bindPosL, bindPosR, heroStartPos);
    }

    /// <summary>
    /// Finds this battle's containers by the names InitAssetModels and InitFieldModels gave them.
    /// "BW" is expected in the battle prefab and becomes the flash object, and the effects
    /// container is also handed to resManager.
    /// </summary>
    private void InitBattleObjects() {
        sceneObject = battleObjectsList[currentBattleIndex];
        FGObject = sceneObject.transform.FindChild("Battle/FG").gameObject;
        
        AssetsObject = sceneObject.transform.Find("Assets").gameObject;
        DropItemObject = sceneObject.transform.Find("DropItems").gameObject;
        EffectsObject = sceneObject.transform.Find("Effects").gameObject;
        resManager.effectObject = EffectsObject;
        BounderObject = AssetsObject.transform.Find("Bounder").gameObject;

        BgFlashObject = sceneObject.transform.Find("BW").gameObject;
    }

    /// <summary>
    /// Heroes at 0 HP or less come back with ceil(10 %) of their total HP, so 95 total gives 10.
    /// Heroes are set up one per frame, and each is parked at 5000 until InitHeroTeam places the
    /// line.
    /// </summary>
    System.Collections.IEnumerator InitHero() {
        heroContainer = new GameObject("Heros");
        heroContainer.transform.parent = AssetsObject.transform;
        heroContainer.transform.localPosition = Vector3.zero;

        heroList = new List<GameObject>();
        int i = 0;
        int ln = heroDataList.Count;

        while(i < ln) {
            BattleHeroDataVO dataVo = heroDataList[i];
            if(dataVo.remainningHP <= 0) {
                dataVo.remainningHP = Mathf.CeilToInt(0.1f * dataVo.totalHP);
                dataVo.isDead = false;
            }
            GameObject heroObject = GetHeroObject(dataVo, i);
            heroObject.transform.localPosition = Vector3.one * 5000f;
            heroList.Add(heroObject);
            i++;
            yield return null;
        }

        StopCoroutine("InitHero");
        InitBattleByStep();
    }

    /// <summary>
    /// Binds a reused Hero to this battle's data and callbacks. The collider center z shifts by
    /// 0.02 * (index - 3) and the body by 0.2 * index, separating heroes that stand on the same
    /// spot in depth. Only the first hero shows its state UI.
    /// </summary>
    GameObject GetHeroObject(BattleHeroDataVO dataVo, int index) {
        float zFix = 0.02f;
        float posGap = 0.2f;
        Hero hero = heroModelList[index];

        hero.transform.parent = heroContainer.transform;

        BoxCollider boxCollider = hero.GetComponent<BoxCollider>();
        boxCollider.center = boxCollider.center + new Vector3(0, 0f, zFix) * (index - 3) ;
        hero.Active = true;
        hero.isUsingGravity = false;

        hero.heroIndex = dataVo.index;
        hero.heroId = dataVo.heroId;
        hero.heroName = dataVo.name;
        hero.remainingHp = dataVo.remainningHP;
        hero.totalHp = dataVo.totalHP;
        hero.attackValue = dataVo.attackValue;
        hero.skillAttackRate = dataVo.skillAttackRate;
        hero.skillLevel = dataVo.skillLevel ;
        hero.isGaint = dataVo.isGaint;
        hero.level = dataVo.level;

        hero.ResetStateUI() ;
        hero.stateUI.Hide();

        if(index == 0) {
            hero.stateUI.Show(false);
        }
        hero.initState = (int)HeroActFSM.States.Idle;
        hero.bodyObject.transform.localPosition = new Vector3(0, 0, posGap * index);
        hero.SetBodyDirection(Role.Direction.Right);

        hero.effectsLayer = EffectsObject;
        hero.onActionEnd = OnHeroActionEnd;
        hero.onGetItem = OnGetItem;
        hero.onHeroHpChange = OnHeroHpChange;
        hero.onHeroDead = OnHeroDead;
        hero.onSetSceneEffect = OnSetSceneEffect;
        hero.onCameraEvent = OnCameraEvent;
        hero.onFirstSPAttack = OnHeroFristSPAttackBegin;
        hero.onStopFlying = OnHeroStopFlying;

        hero.name = "Hero[" + index + "][" + hero.heroId + "]";
        return hero.gameObject;
    }

    /// <summary>
    /// Parents the princess to heroContainer and sets her start half a unit left of the hero start,
    /// at QueenDepth. She stays parked far away until InitHeroTeam.
    /// </summary>
    System.Collections.IEnumerator InitQueen() {
        queenObject = princess.gameObject;
        queenObject.name = "Queen";
        princess.SetBodyDirection(Role.Direction.Right);
        princess.Active = true;
        princess.SetState(QueenActFSM.States.Avatar);
        princess.transform.parent = heroContainer.transform;
        princess.transform.localPosition = Vector3.one * 5000f;
        princess.battleStartPos = new Vector3(heroStartPos.x - 0.5f, heroStartPos.y, QueenDepth);

        yield return null;
        
        StopCoroutine("InitQueen");
        InitBattleByStep();
    }
    /// <summary>
    /// Waits 0.1 s, creates one monster per config entry (one per frame), then chains the next
    /// step. When a boss intro will play, monsters are hidden outside the editor until
    /// OnBossOpeningEnd shows them.
    /// </summary>
    System.Collections.IEnumerator InitMonster() {

        monsterList = new List<GameObject>();
        monsterList.Clear();

        monsterContainer = new GameObject("Monsters");
        monsterContainer.transform.parent = AssetsObject.transform;
        monsterContainer.transform.localPosition = Vector3.zero;

        yield return new WaitForSeconds(0.1f);

        int i = 0;
        int ln = currentCfgBattleVO.MonsterList.Count;

        while(i < ln) {
            CfgMonsterVO monsterVO = currentCfgBattleVO.MonsterList[i];
            GameObject obj = CreateMonsterObject(monsterVO, i);
            monsterList.Add(obj);
            i++;
            yield return null;
        }

        StopCoroutine("InitMonster");
        InitBattleByStep();
        if(curBattleSetting.bossIntroType != BossIntroType.None && !Config.isEditor) {
            HideAllMonster();
        }
    }

    /// <summary>
    /// Builds a Monster with rank stats and hooks its callbacks. onActionEnd, onLostHp and
    /// onBossDead are added with +=, while the others are assigned. A monster whose level exceeds
    /// the main hero's is marked tough.
    /// </summary>
    GameObject CreateMonsterObject(CfgMonsterVO cfgVO, int index) {
        GameObject monsterObj = resManager.CreateMonsterObject(cfgVO, currentRankNum);
        Monster monster = monsterObj.GetComponent<Monster>();
        monster.onRoleDead = OnMonsterDead;
        monster.onDropItem = OnMonsterDropItem;
        monster.onActionEnd += OnMonsterActionEnd;
        monster.onLostHp += OnMonsterLostHp;
        monster.onBossDead += OnBossDead ;
        
        monster.index = index;
        monster.dropItemVO = cfgVO.GetDropItemVO();
        monster.effectsLayer = EffectsObject;
        monsterObj.transform.parent = monsterContainer.transform;
        Vector3 pos = cfgVO.GetPosition();
        monsterObj.transform.localPosition = new Vector3(pos.x, pos.y, UnitDepth);
        monsterObj.name = "Foe[" + index + "][" + monster.monsterId + "]";

        int heroLv = mainHeroVO.level ;
        int monsterLv = monster.level;
        if(monsterLv > heroLv) {
            monster.isTough = true;
        }
        return monsterObj;
    }

    /// <summary>
    /// Editor only: adds a monster at the right bind point with the next free index; returns null
    /// otherwise.
    /// </summary>
    public GameObject EditorAddMonster(CfgMonsterVO monsterVO) {
        if(Config.isEditor) {
            int i = monsterList.Count;
            GameObject obj = CreateMonsterObject(monsterVO,i);
            obj.transform.localPosition = new Vector3(bindPosR.x, bindPosR.y,UnitDepth);
            monsterList.Add(obj);
            return obj;
        }
        return null;
    }

    /// <summary>
    /// Sets the active state of every monster still in the list, skipping null entries.
    /// </summary>
    private void SetAllMonsterActive(bool flag) {
        for(int i = 0; i < monsterList.Count; i ++) {
            GameObject monsterObj = monsterList[i];
            if(monsterObj != null) {
                monsterObj.SetActive(flag);
            }
        }
    }

    private void ShowAllMonster() {
        SetAllMonsterActive(true);
    }

    void HideAllMonster() {
        Debug.Log("--------------Hide All Monsters -----------------");
        Debug.Log("MonsterCount: " + monsterList.Count);
        SetAllMonsterActive(false);
    }

    /// <summary>
    /// Creates the battle's items, one per frame; each crown costs ceil((crownCoinPrice +
    /// princessCoinPriceBonus) * mapCoinPriceRate), so (10 + 2) * 1.5 gives 18. Outside the editor,
    /// bigCrownNum crowns are then picked at random without repeats and marked big. If there are
    /// fewer crowns than that, the extra picks do nothing.
    /// </summary>
    System.Collections.IEnumerator InitItem() {
        int i = 0;
        int ln = 0;
        itemList = new List<GameObject>();

        itemContainer = new GameObject("Items");
        itemContainer.transform.parent = AssetsObject.transform;
        itemContainer.transform.localPosition = Vector3.zero;
        List<ItemCrown> crownList = new List<ItemCrown>();

        yield return new WaitForSeconds(0.1f);

        i = 0;
        ln = currentCfgBattleVO.ItemList.Count;

        while(i < ln) {
            CfgItemVO itemVO = currentCfgBattleVO.ItemList[i];
            GameObject itemObject = CreateItemObject(itemVO, i);
            itemList.Add(itemObject);
            BattleItem item = itemObject.GetComponent<BattleItem>();
            if(item != null) {
                switch(item.type) {
                    case BattleItem.Type.Crown:
                        ItemCrown crown = item.itemModule as ItemCrown;
                        int crownPrice = Mathf.CeilToInt((this.battleInfoVO.crownCoinPrice + this.battleInfoVO.princessCoinPriceBonus ) * this.battleInfoVO.mapCoinPriceRate);
                        crown.crownPrice = crownPrice;
                        if (crown != null) {
                            crownList.Add(crown);
                        }
                        break;
                }
            }

            i++;
            yield return null;
        }

        if(!Config.isEditor) {
            ln = battleInfoVO.battleSettingList[currentBattleIndex].bigCrownNum;
            if(ln > 0 && crownList.Count > 0) {
                i = 0;
                while(i < ln) {
                    if(crownList.Count > 0) {
                        int id = UnityEngine.Random.Range(0, crownList.Count);
                        ItemCrown crown = crownList[id];
                        crown.isBigCrown = true;
                        crownList.Remove(crown);
                    }
                    i++;
                }
            }
        }
        
        StopCoroutine("InitItem");
        InitBattleByStep();
    }

    /// <summary>
    /// Places the item at its config position and scale, at ItemDepth under itemContainer.
    /// </summary>
    GameObject CreateItemObject(CfgItemVO itemVO, int index) {
        GameObject itemObj = resManager.CreateItem(itemVO);
        itemObj.name = "item[" + itemVO.ItemId + "]_" + index;
        BattleItem item = itemObj.GetComponent<BattleItem>();
        item.cfgItemVO = itemVO;
        item.itemId = itemVO.ItemId;

        itemObj.transform.parent = itemContainer.transform;
        Vector3 pos = itemVO.GetPosition();
        itemObj.transform.localPosition = new Vector3(pos.x, pos.y, ItemDepth);
        itemObj.transform.localScale = itemVO.GetScale();

        return itemObj;
    }

    /// <summary>
    /// Editor only: adds an item at the camera's current x and y.
    /// </summary>
    public GameObject EditorAddItem(CfgItemVO itemVO) {
        if(Config.isEditor) {
            int i = itemList.Count;
            GameObject itemObj = CreateItemObject(itemVO, i);
            float x = gameCamera.transform.localPosition.x;
            float y = gameCamera.transform.localPosition.y;
            itemObj.transform.localPosition = new Vector3(x,y, ItemDepth);
            itemList.Add(itemObj);
            return itemObj;
        }
        return null;
    }

    /// <summary>
    /// Shows or hides state UI only for active monsters that still have HP; a null list is ignored.
    /// </summary>
    private void SetAllMonsterStates(bool flag) {
        if(monsterList == null) {
            return;
        }
        int i = 0;
        int ln = monsterList.Count;
        for(i = 0; i < ln; i++) {
            GameObject obj = monsterList[i];
            if(obj != null) {
                if(obj.activeSelf) {
                    Monster monster = obj.GetComponent<Monster>();
                    if(monster.remainingHp > 0) {
                        if(flag) {
                            monster.ShowStateUI();
                        } else {
                            monster.HideStateUI();
                        }
                    }
                }
            }
        }
    }

    private void SetAllMonsterStates() {
        SetAllMonsterStates(true);
    }
    #endregion

    #region 显示战斗标签/怪物信息/开始战斗
    /// <summary>
    /// Moves the camera to the right bind point over 0.2 s, then calls OnFirstBattleReady; the
    /// battle label shows only outside the editor.
    /// </summary>
    private void OnFirstBattleStart() {
        gameCamera.StartMoveTo(bindPosR, 0.2f, OnFirstBattleReady);
        if (Config.isEditor) {
            return;
        }
        uiStage.OnBattleLabelShow();
    }

    void OnFirstBattleReady() {
        OnGetMonsterPoint();
    }

    /// <summary>
    /// Called when the team reaches the next battle. With no intro, only a Normal label continues
    /// at once, while LastBattle and ExtraBattle labels continue from OnUIWarnningEnd. Boss battles
    /// start the opening after 1.4 s, first resetting the camera bind points unless it is the final
    /// battle.
    /// </summary>
    void CheckBossIntro() {
        switch(curBattleSetting.bossIntroType) {
            case BossIntroType.None:
            if(battleInfoVO.currentBattleLabelType == BattleLabelType.Normal) {
                OnGetMonsterPoint();
            }
                break;
            case BossIntroType.Boss:
            case BossIntroType.RnBoss:

            Debug.Log("------------Show Boss Intro -----------");
                if(curBattleSetting.isFinalBattle) {
                    Invoke("ShowBossOpening", 1.4f);
                } else {
                    gameCamera.InitBindPoint(bindPosL, bindPosR, heroStartPos);
                    Invoke("ShowBossOpening", 1.4f);
                }
                break;
        }
    }

    /// <summary>
    /// Places the team and re-adds the event listeners, then shows the help UI, whose callback is
    /// ShowMonsterInfo; the editor skips the UI.
    /// </summary>
    void OnGetMonsterPoint() {
        InitHeroTeam();
        InitEventListener();
        if (Config.isEditor) {
            ShowMonsterInfo(null);
            return;
        }
        uiStage.OnBattleHelp(ShowMonsterInfo);        
    }

    float monsterInfoDuration = 1f;
    float bossInfoDuration = 2.0f;
    /// <summary>
    /// Shows monster state bars and starts the battle after 1 s, or 2 s for last and extra battles.
    /// </summary>
    void ShowMonsterInfo(object data) {
        SetAllMonsterStates();
        float t = monsterInfoDuration;
        if(battleInfoVO.currentBattleLabelType == BattleLabelType.LastBattle || battleInfoVO.currentBattleLabelType == BattleLabelType.ExtraBattle) {
            t = bossInfoDuration;
        }
        Invoke("OnBattleStart", t);
    }

    /// <summary>
    /// Finds the ground below the hero start with a downward raycast from the scene's z minus 15.
    /// Heroes are lined up behind the start at that ground height, and the first becomes
    /// selectedHero. The princess uses her own start x and z with the same y.
    /// </summary>
    private void InitHeroTeam() {
        float x = heroStartPos.x;
        float y = heroStartPos.y;
        float z = sceneObject.transform.position.z - 15;

        curGroundPos = GetGroundLandPos(new Vector3(x, y, z));

        for (int i = 0, l = heroList.Count; i < l; i++) {
            Hero hero = heroList[i].GetComponent<Hero>();
            if (hero.attackModule != null) {
                hero.attackModule.StopAction();
                hero.attackModule.Active = false;
            }
            x = heroStartPos.x;
            y = curGroundPos.y;
            z = heroStartPos.z;

            if (i == 0) {
                selectedHero = hero.gameObject;
                hero.stateUI.Show(false);
            } else {
                hero.stateUI.Hide();
                x -= firstPosGap + heroPosGap * (i - 1);
            }
            hero.gameObject.transform.localPosition = new Vector3(x, y, z);
            hero.SetBodyDirection(Role.Direction.Right);
        }

        x = princess.battleStartPos.x;
        y = curGroundPos.y;
        z = princess.battleStartPos.z;
        princess.transform.localPosition = new Vector3(x, y, z);
        princess.SetBodyDirection(Role.Direction.Right);

        battleInfoVO.currentHeroIndex = 1;
    }

    /// <summary>
    /// Parks every hero model and the princess in tempCache, resting their physics, before the
    /// scene changes.
    /// </summary>
    private void SaveHeroTeam() {
        for (int i = 0, l = heroModelList.Count; i < l; i++) {
            Hero hero = heroModelList[i];
            SaveHeroToTempCache(hero);
        }
        SavePrincessToTempCache(princess);
    }

    void SaveHeroToTempCache(Hero hero) {
        hero.transform.parent = tempCache.transform;
        hero.transform.localPosition = Vector3.zero;
        hero.SetState(HeroActFSM.States.Avatar);
        hero.rigidbody.Sleep();
        hero.isActionUnit = false;
    }

    void SavePrincessToTempCache(Queen princess) {
        princess.transform.parent = tempCache.transform;
        princess.transform.localPosition = Vector3.zero;
        princess.SetState(QueenActFSM.States.Avatar);
        princess.rigidbody.Sleep();
    }
    #endregion

    #region [关卡结束]

    /// <summary>
    /// Locks input and hides the controls and the flight track, then plays the win scene;
    /// OnBattleWinAniamtionOver runs when it ends.
    /// </summary>
    void OnStageWin() {
        RemoveEventListener();
        touchManager.touchLock = true;
        SetRoleControllerActive(false);

        if(points != null) {
            points.gameObject.SetActive(false);
        }

        BattleOverSceneVO battleOverVo = GetBattleOverVO();
        battleOverVo.onComplete = OnBattleWinAniamtionOver;

        this.gameObject.AddComponent<BattleWinningScene>().StartScene(battleOverVo);
    }

    BattleOverSceneVO GetBattleOverVO() {
        return new BattleOverSceneVO() {
            princess = princess,
            heroList = heroList,
            areaId = stageVO.AreaId,
            stageId = stageVO.Id,
            battleId = curBattleSetting.battleId,
            curSceneObject = sceneObject
        };
    }

    /// <summary>
    /// A negative rnBossBattleIndex means no random boss, so the result is submitted. After the
    /// final battle of a stage with a random boss, the camera resets and MoveToNextBattle enters
    /// the extra battle. After the random boss battle itself, the result is submitted.
    /// </summary>
    void OnBattleWinAniamtionOver() {
        Debug.Log("------------- Stage Win Animation Over--------------");
        
        if (battleInfoVO.rnBossBattleIndex < 0) {
            SubmitBattleResultData();
        } else if (currentBattleIndex == battleInfoVO.finalBattleIndex) {
            AudioController.Instance.ReplayMusic();
            FixCameraSizeOnRnBossStage();
        } else {
            Debug.Log("===================RNBOSS WIN=====================");
            SubmitBattleResultData();
        }        
    }

    /// <summary>
    /// Locks input, then plays the lose scene; its end opens the battle over communication UI.
    /// </summary>
    void OnStageLose() {
        OnBattleOverHandler();

        BattleOverSceneVO battleOverVo = GetBattleOverVO();
        battleOverVo.onComplete = OnBattleLoseAnimationOver;

        this.gameObject.AddComponent<BattleLosingScene>().StartScene(battleOverVo);        
    }

    void OnBattleLoseAnimationOver() {
        Debug.Log(">>>>>>>>>>>>> OnBattleLoseAnimationOver");

        GUIController.Instance.OnBattleOverCommunicate();
    }
    
    /// <summary>
    /// Restores the user's camera size and moves to the left bind point, then calls
    /// MoveToNextBattle.
    /// </summary>
    private void FixCameraSizeOnRnBossStage() {
        
        float cameraStartSize = gameCamera.userSetSize;        
        gameCamera.StartSizeTo(cameraStartSize, 0.2f, null);

        Vector3 bindPos = gameCamera.GetPosWithPath(bindPosL, cameraStartSize);
        gameCamera.StartMoveTo(bindPos.x, 0.2f, MoveToNextBattle);
    }

    /// <summary>
    /// Always locks input, but only the first result per battle counts. A win makes the heroes pose
    /// for 2 s before SetBattleOver; a loss goes straight to SetBattleOver.
    /// </summary>
    void OnBattleOver(bool isWin) {
        Debug.Log(">>>>>>>>>>>>>> Battle Over: " + isWin);
        OnBattleOverHandler();
        if (battleResult != BattleResult.Battle) {
            return;
        }

        if (isWin) {
            battleResult = BattleResult.Win;
            turnController.state = BattleTurnController.State.Over;
            turnController.SetHeroBattleOverAction(isWin);
            Invoke("OnHeroPoseEnd", 2f);
        } else {
            battleResult = BattleResult.Lose;
            turnController.state = BattleTurnController.State.Over;
            SetBattleOver(false);
        }
    }

    void OnBattleOverHandler() {
        touchManager.touchLock = true;
        SetRoleControllerActive(false);
        HideDragHint();
        if (points != null && points.gameObject != null) {
            points.gameObject.SetActive(false);
        }
        RemoveEventListener();
    }

    void OnHeroPoseEnd() {
        if (battleResult == BattleResult.Win) {
            SetBattleOver(true);
        } else if (battleResult == BattleResult.Lose) {
            SetBattleOver(false);
        }
    }

    void SetBattleOver(bool isWin) {
        SetBattleOver(isWin, false);
    }
    /// <summary>
    /// The editor returns early. On a win, an earlier battle moves on, the final battle wins the
    /// stage, and the random boss battle (index past the final) records rnBossWin unless quitRnBoss
    /// is set before winning. On a loss the result is submitted, which opens the lose dialog with a
    /// continue option.
    /// </summary>
    void SetBattleOver(bool isWin, bool quitRnBoss) {
        if (Config.isEditor) {
            return;
        }
        touchManager.touchLock = true;
        gameCamera.Reset();
        uiStage.OnWaveEnd();
        SetRoleControllerActive(false);
        turnController.state = BattleTurnController.State.Over;

        if(isWin) {
            Debug.Log("===================Battle is Winning !!!!!!");
            Debug.Log("current Index: " + currentBattleIndex);
            Debug.Log("lastBattle Index: " + battleInfoVO.finalBattleIndex);
            stageOverType = StageOverType.Win;
            if(currentBattleIndex < battleInfoVO.finalBattleIndex) {
                MoveToNextBattle();
            }else if(currentBattleIndex == battleInfoVO.finalBattleIndex) {
                OnStageWin();
            } else if(currentBattleIndex == battleInfoVO.rnBossBattleIndex) {
                if (!quitRnBoss) {
                    battleInfoVO.rnBossWin = 1;
                }
                InitHeroTeam();
                OnStageWin();
            }
        }else {
            stageOverType = StageOverType.Lose;
            SubmitBattleResultData();
        }
    }
    #endregion

    #region [ Battle Item State Change ]
    /// <summary>
    /// Copies the hero's HP into its data. At 0 or below the HP is clamped to 0, the hero is marked
    /// dead, and the next turn waits heroDeathDelay; a hero without data sets heroHurtDelay.
    /// </summary>
    void OnHeroHpChange(Hero hero) {
        BattleHeroDataVO heroData = heroDataTabel[hero.heroIndex] as BattleHeroDataVO;
        if(heroData != null) {
            heroData.remainningHP = hero.remainingHp;
            if(heroData.remainningHP <= 0) {
                heroData.remainningHP = 0;
                heroData.isDead = true;
                unitActionEndDelay = heroDeathDelay;
            }
        }else {
            unitActionEndDelay = heroHurtDelay;
            Debug.Log("Can't Find Hero Data!  Index[" + hero.index + "]");
        }
    }

    /// <summary>
    /// Places a tomb half a unit above the hero, clears giant state on both hero and data, and
    /// tells the turn controller.
    /// </summary>
    void OnHeroDead(Hero hero) {
        if (hero == null) {
            return;
        }
        SetHeroTomb(hero.transform.localPosition + new Vector3(0f,0.5f,0f));
        hero.isGaint = false;
        BattleHeroDataVO heroData = heroDataTabel[hero.heroIndex] as BattleHeroDataVO;
        if(heroData != null) {
            heroData.isGaint = false;
        }
        turnController.OnHeroDead(hero.gameObject);
    }

    void SetHeroTomb(Vector3 pos) {
        HeroTombStone tomb = resManager.GetHeroTombStone();
        if(tomb != null) {
            tomb.Parent = EffectsObject.transform;
            tomb.SetLocalPos(pos);
        }
    }

    /// <summary>
    /// Waits, in seconds, before the turn controller moves on after a unit's action. Whichever
    /// event last wrote unitActionEndDelay wins, and it is reset to 0 once used.
    /// </summary>
    private float heroHurtDelay = 1f;
    private float heroDeathDelay = 1.4f;
    private float monsterHurtDelay = .8f;
    private float monsterDeathDelay = 1f;
    private float unitActionEndDelay;

    /// <summary>
    /// Records the damage, lowers the battle's monster HP total, and sets the next turn delay by
    /// whether the monster survived. A weak point hit slows time to 0.06 for 0.03 s of game time,
    /// about half a real second since Invoke counts scaled time. The shake follows after half that
    /// time.
    /// </summary>
    void OnMonsterLostHp(int hp, bool isHitWeakpoint, Monster monster) {
        if(dmgRecorder == null) {
            dmgRecorder = new List<int>();
        }
        dmgRecorder.Add(hp);
        battleInfoVO.allMonsterHp -= hp;
        SendEvent("update_battle_info");
        if(monster.remainingHp > 0) {
            unitActionEndDelay = monsterHurtDelay;
        }else {
            unitActionEndDelay = monsterDeathDelay;
        }

        if(isHitWeakpoint) {
            float duration = 0.03f;
            float timeScale = duration * 2;
            SlowTimeEffect(duration, timeScale);
            Invoke("HitBossWeakpointShake", duration * 0.5f);
            
            if(onHitBossWeakpoint != null) {
                onHitBossWeakpoint.Invoke();
            }
        }
    }

    public OnHitBossWeakpointHandler onHitBossWeakpoint;

    void HitBossWeakpointShake() {
        ShakeCamera(0.24f, 0.4f);
        FlashScreen();
    }

    /// <summary>
    /// Logs every recorded hit and their sum next to the battle's monster HP total.
    /// </summary>
    void ShowAllMonsterDamage() {
        Debug.Log("-----------------------Show All Monster Damage--------------------");
        Debug.Log("Battle Index: " + currentBattleIndex);
        int hpTotal = battleInfoVO.allMonsterHpTotal;
        int i = 0;
        int ln = dmgRecorder.Count;
        int realHpTotal = 0;
        for (i = 0; i < ln; i++) {
            int dmg = dmgRecorder[i];
            Debug.Log("dmg: " + dmg);
            realHpTotal += dmg;
        }
        Debug.Log("Monster total Hp: " + hpTotal);
        Debug.Log("Monster total Dmg: " + realHpTotal);
        Debug.Log("--------------------Over --------------------------------");
    }

    /// <summary>
    /// Clears all the monster's callbacks before handing it to the turn controller, so it raises no
    /// further events.
    /// </summary>
    void OnMonsterDead(GameObject obj) {
        if (obj != null) {
            Monster monster = obj.GetComponent<Monster>();
            monster.onRoleDead = null;
            monster.onDropItem = null;
            monster.onActionEnd = null;
            monster.onLostHp = null;
            monster.onBossDead = null;
            turnController.OnMonsterDead(obj);
        }
    }

    float bossDeadDelay = 0f ;
    /// <summary>
    /// Keeps the boss death time; the next hero action end uses it once as its delay.
    /// </summary>
    void OnBossDead(Monster monster, float time) {
        this.bossDeadDelay = time;
    }

    #endregion

    #region [Continue & Next Battle]
    public BattleTouchManager touchManager;

    /// <summary>
    /// Answer from the lose dialog: true continues the battle, false plays the stage lose scene.
    /// </summary>
    bool OnContinueBattleConfirm(object obj) {
        Debug.Log(">>>>>>>>>>>>Continue Battle Data: " + (bool)obj);
        if ((bool)obj) {
            OnContinueBattle();
        } else {
            OnStageLose();
        }
        return true;
    }

    /// <summary>
    /// When the user has enough premium tickets, the continue cost is taken from them and added to
    /// the stage cost; otherwise the battle over communication opens. Heroes, monsters and camera
    /// are then reset, and every hero heals from 1 s on.
    /// </summary>
    void OnContinueBattle() {
        InitEventListener();
        if (Global.UserData.premium_ticket >= GameConfigDataVO.ContinueBattleTicket) {
            Global.UserData.premium_ticket -= GameConfigDataVO.ContinueBattleTicket;
            Global.CurrentStageInfo.cost_premium_ticket += GameConfigDataVO.ContinueBattleTicket;
        } else {
            GUIController.Instance.OnBattleOverCommunicate();
        }
        ResetHeroes();
        ResetMosnters();
        ResetCameraPos();
        StartCoroutine("RecoverAllHeroesHp", 1f);
    }

    /// <summary>
    /// Puts the princess (keeping her y) and the heroes back in the launch line and reactivates
    /// them. It then rebuilds the launch order and resets the turn controller and the result state.
    /// </summary>
    void ResetHeroes() {
        princess.SetBodyDirection(Role.Direction.Right);
        princess.transform.localPosition = new Vector3(princess.battleStartPos.x, princess.y, princess.battleStartPos.z);
        princess.PlayAnimation("Idle");

        if (flyingTracker != null) {
            flyingTracker.CleanTrack();
        }

        float x = heroStartPos.x;
        float y = curGroundPos.y;
        float z = heroStartPos.z;
        for (int i = 0, l = heroList.Count; i < l; i++) {
            GameObject heroObj = heroList[i];
            Hero hero = heroObj.GetComponent<Hero>();

            x = heroStartPos.x;
            if (i > 0) {
                x -= firstPosGap + heroPosGap * (i - 1);
            }

            hero.transform.localPosition = new Vector3(x, y, z);

            hero.Active = true;
            hero.SetBodyDirection(Role.Direction.Right);
            hero.onActionEnd = OnHeroActionEnd;
            hero.isActionUnit = false;
        }

        List<GameObject> resetLaunchList = ResetLaunchList();
        turnController.Reset(resetLaunchList);
        battleResult = BattleResult.Battle;
        battleInfoVO.currentLaunchList = resetLaunchList;
        battleInfoVO.currentHeroIndex = 1;
        Debug.Log("Header: " + resetLaunchList[0].name);

        SendEvent("init_launch_list");
        SendEvent("update_battle_info");
    }

    /// <summary>
    /// Heals the heroes one by one, 0.2 s apart, after the delay; only the first keeps its state UI
    /// shown.
    /// </summary>
    IEnumerator RecoverAllHeroesHp(float Delay) {
        Debug.Log("----------------------Heal All Heroes------------------------");
        yield return new WaitForSeconds(Delay);
        float interval = 0.2f;
        int i = 0;
        int ln = heroList.Count;
        while(i < ln) {
            GameObject obj = heroList[i];
            Hero hero = obj.GetComponent<Hero>();
            RecoverHeroHp(hero);
            if(i == 0) {
                hero.stateUI.Show(false);
            }else if(i > 0) {
                hero.stateUI.Hide();
            }
            i++;
            yield return new WaitForSeconds(interval);
        }
        StopCoroutine("RecoverAllHeroesHp");
    }

    /// <summary>
    /// Turns every monster left and back to idle.
    /// </summary>
    void ResetMosnters() {
        for(int i = 0, l = monsterList.Count; i < l; i++) {
            GameObject obj = monsterList[i];
            if (obj != null) {
                Monster monster = obj.GetComponent<Monster>();
                if (monster != null) {
                    monster.SetBodyDirection(Role.Direction.Left);
                    monster.SetState(MonsterActFSM.States.Idle);
                }
            }
        }
    }

    /// <summary>
    /// Sets the camera to its minimum size with zero duration, then moves to the right bind point
    /// over 0.4 s and continues with OnGetMonsterPoint.
    /// </summary>
    void ResetCameraPos() {
        gameCamera.StartSizeTo(gameCamera.SIZE_MIN, 0f, null);
        gameCamera.StartMoveTo(bindPosR, 0.4f, OnGetMonsterPoint);
    }

    /// <summary>
    /// RnBoss Confirm
    /// </summary>
    /// <param name="obj"></param>
    void OnRnBossConfirm(object obj) {
        // True fights the random boss after resetting the heroes: the monster point step runs
        // after 0.5 s and healing starts at 1.2 s. False ends as a win with quitRnBoss, so
        // rnBossWin is left unchanged.
        if ((bool)obj) {
            Debug.Log("=============================Fight The RnBoss");
            InitEventListener();
            ResetHeroes();
            Invoke("OnGetMonsterPoint", 0.5f);
            StartCoroutine("RecoverAllHeroesHp", 1.2f);
        } else {
            Debug.Log("Game Over And Win");
            HideAllMonster();
            SetBattleOver(true, true);
        }
    }

    /// <summary>
    /// Parks the team and clears the track. If another scene exists, it activates it, initializes
    /// it with InitScene and tweens the team there, calling OnGetToNextBattle on arrival; the
    /// battle label or boss warning shows during the move. With no next scene the stage is won.
    /// </summary>
    void MoveToNextBattle() {

        Debug.Log(">>>>>>>>>>>>>> OnNextBattle");

        BounderObject.SetActive(false);
        HideDropItems();
        SaveHeroTeam();
        if (flyingTracker != null) {
            flyingTracker.CleanTrack();
        }

        if(currentBattleIndex < battleObjectsList.Count -1)
        {
            GameObject curScene = battleObjectsList[currentBattleIndex];
            GameObject nextScene = battleObjectsList[currentBattleIndex + 1];
            nextScene.SetActive(true);
            InitScene(currentBattleIndex + 1);
            Vector3 heroTeamFinalPos = gameCamera.GetPosWithPath(bindPosR, 0);
            NextBattleTweener changeSceneTweener = this.gameObject.AddComponent<NextBattleTweener>();
            changeSceneTweener.MoveToNextBattle(curScene, nextScene, heroTeamFinalPos, OnGetToNextBattle);

            battleInfoVO.battleNum++;

            Debug.Log("===========Battle Label Type: " + battleInfoVO.currentBattleLabelType);
            Debug.Log("bossBattleIndex: " + battleInfoVO.bossBattleIndex);
            Debug.Log("rnBossBattleIndex: " + battleInfoVO.rnBossBattleIndex);
            Debug.Log("currentIndex: " + currentBattleIndex);
            Debug.Log("battleNum: " + battleInfoVO.battleNum);

            switch (battleInfoVO.currentBattleSetting.battleLableType) {
                case BattleLabelType.Normal:
                    Debug.Log(">>>>>>>>>>>>> Show Normal Label");
                    uiStage.OnBattleLabelShow();
                    break;
                case BattleLabelType.LastBattle:
                    Debug.Log(">>>>>>>>>>>>> Show Boss Label");                    
                    ShowBossWarning();
                    break;
                case BattleLabelType.ExtraBattle:
                    Debug.Log(">>>>>>>>>>>>> Show Extra Boss Label");                    
                    ShowBossWarning();
                    break;                
            }
        }else {
            OnStageWin();
        }
    }

    /// <summary>
    /// Shows the label, then calls OnUIWarnningEnd after 2.4 s.
    /// </summary>
    void ShowBossWarning() {

        Debug.Log("======Show Battle Label: " + battleInfoVO.currentBattleLabelType);
        uiStage.OnBattleLabelShow();
        Invoke("OnUIWarnningEnd", 2.4f);
    }

    /// <summary>
    /// Continues only for battles with no boss intro; boss intros continue through CheckBossIntro
    /// instead.
    /// </summary>
    void OnUIWarnningEnd() {
        Debug.Log("--------------- OnUIWarning End-------------------");
        if(curBattleSetting.bossIntroType == BossIntroType.None) {
            OnGetMonsterPoint();
        }
    }

    void OnGetToNextBattle() {
        Debug.Log(">>>>>>>>>OnGetToNextBattle ");
        CheckBossIntro();
    }
    #endregion

    #region [ 战斗结算 ]
    void HideDropItems() {
        DropItemObject.SetActive(false);
    }

    /// <summary>
    /// Copies the stage totals and a snapshot of user stats and equipment into
    /// Global.CurrentStageInfo, then branches on battle_result. 0 (win) may open a share view when
    /// a random boss was beaten in a normal area, then opens the battle over UI. 1 (lose) may share
    /// on stages 3 and 7 and opens the lose dialog; anything else opens the communication UI.
    /// </summary>
    void SubmitBattleResultData() {
        if (Global.CurrentStageInfo != null) {            
            Global.CurrentStageInfo.earn_coin = battleInfoVO.GetCoinNum();
            Global.CurrentStageInfo.crown_number = battleInfoVO.crownNum;
            Global.CurrentStageInfo.earn_exp1 = battleInfoVO.exp1Num;
            Global.CurrentStageInfo.earn_exp2 = battleInfoVO.exp2Num;
            Global.CurrentStageInfo.earn_exp3 = battleInfoVO.exp3Num;
            Global.CurrentStageInfo.battle_result = (int)stageOverType;
            Global.CurrentStageInfo.kick_number = battleInfoVO.kickNum;
            Global.CurrentStageInfo.kick_number_max = battleInfoVO.kickNumMax;

            Global.CurrentStageInfo.tempData.coin = Global.UserData.coin;
            Global.CurrentStageInfo.tempData.exp = Global.UserData.exp;
            Global.CurrentStageInfo.tempData.level = Global.UserData.level;
            Global.CurrentStageInfo.tempData.ap = Global.UserData.user_value.ap_total;
            Global.CurrentStageInfo.tempData.hp = Global.UserData.user_value.hp_total;

            UserWeaponVO user_weapon = Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.weapon_id);
            if (user_weapon != null) {
                Global.CurrentStageInfo.tempData.weaponVO.item_id = user_weapon.item_id;
                Global.CurrentStageInfo.tempData.weaponVO.item_exp = user_weapon.item_exp;
                Global.CurrentStageInfo.tempData.weaponVO.item_level = user_weapon.item_level;
            }

            UserWeaponVO user_acce = Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.acce_id);
            if (user_acce != null) {
                Global.CurrentStageInfo.tempData.acceVO.item_id = user_acce.item_id;
                Global.CurrentStageInfo.tempData.acceVO.item_exp = user_acce.item_exp;
                Global.CurrentStageInfo.tempData.acceVO.item_level = user_acce.item_level;
            }

            UserWeaponVO user_princess = Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.princess_id);
            if (user_princess != null) {
                Global.CurrentStageInfo.tempData.princessVO.item_id = user_princess.item_id;
                Global.CurrentStageInfo.tempData.princessVO.item_exp = user_princess.item_exp;
                Global.CurrentStageInfo.tempData.princessVO.item_level = user_princess.item_level;
            }

            Global.CurrentStageInfo.win_boss = this.battleInfoVO.rnBossWin;

            SendEvent("update_user_data");
        }

        if(Global.CurrentStageInfo.battle_result == 0) {
            if (UTools.InArray(stageVO.AreaId, AreaController.normalAreaIdList) && this.battleInfoVO.rnBossWin == 1) {
                ShareVO shareVo = GameConfig.GetShareByTypeAndValue(1, stageVO.AreaId.ToString());
                if (shareVo != null) {
                    GUIController.Instance.OnShareOpen(shareVo, OnStageClearShareOver, false, string.Empty);                    
                }
            }
            GUIController.Instance.OnBattleOverOpen();
        } else if(Global.CurrentStageInfo.battle_result == 1) {
            if (UTools.InArray(stageVO.AreaId, AreaController.normalAreaIdList)) {
                if(stageVO.Number == 3 || stageVO.Number == 7) {
                    ShareVO shareVo = GameConfig.GetShareByTypeAndValue(2, stageVO.AreaId.ToString());
                    if (shareVo != null) {
                        GUIController.Instance.OnShareOpen(shareVo, OnStageLoseShareOver, false, string.Empty);
                    }
                }
            }
            GUIController.Instance.OnBattleLoseOpen(OnContinueBattleConfirm);
        }else {
            GUIController.Instance.OnBattleOverCommunicate();
        }
    }

    private void OnStageClearShareOver(object obj) {
        GUIController.Instance.OnBattleOverOpen();
    }

    private void OnStageLoseShareOver(object obj) {
        GUIController.Instance.OnBattleLoseOpen(OnContinueBattleConfirm);
    }

    /// <summary>
    /// Quitting submits the result as Quit, which takes the communication branch.
    /// </summary>
    void OnQuitBattle(object data) {
        stageOverType = StageOverType.Quit;
        SubmitBattleResultData();
    }
    #endregion

    #region [initLaunchStart]
    /// <summary>
    /// Creates the launcher once. Each battle it moves under the current Assets, 0.2 below the hero
    /// start at z -20, and gets fresh callbacks; it stays inactive until the camera settles.
    /// </summary>
    void InitLauncher() {
        if(launcher == null) {
            GameObject launcherObject = this.CreateGameObject("BattleAssets/Launcher");
            launcher = launcherObject.GetComponent<Launcher>() ;
        }
        launcher.transform.parent = AssetsObject.transform;
        launcher.transform.localPosition = new Vector3(heroStartPos.x, heroStartPos.y - 0.2f, -20);
        launcher.onScale = OnLauncherScale;
        launcher.onLaunch = OnLaunchConfirmed;
        launcher.onCanceled = OnLaunchCancelStart;
        launcher.BindTouchManager(this.touchManager);
        launcher.Init();
        launcher.Active = false;
    }

    /// <summary>
    /// Touching the launcher hides the role chooser and, outside tutorial turns, the drag hint.
    /// </summary>
    void OnLauncherTouched() {
        if (uiStage != null && uiStage.roleIsShow) {
            uiStage.OnChooseRoleHide();
        }
        if (!tutorialManager.isTutorialTurn) {
            HideDragHint();
        }
    }

    /// <summary>
    /// Pull strength drives both the camera zoom and the princess charge pose.
    /// </summary>
    void OnLauncherScale(float scale) {
        gameCamera.LaunchScaleCameraSize(scale, heroStartPos);
        princess.SetChargeScale(scale);
    }

    /// <summary>
    /// Falls back to the head of the launch list when no hero is selected. It stores the launch,
    /// locks input, passes StopLaunchScale an x 4 units left of the princess start, and starts the
    /// punch, whose end calls OnHeroLaunchOut.
    /// </summary>
    void OnLaunchConfirmed(float angle, Vector3 force) {
        if (selectedHero == null) {
            selectedHero = turnController.LaunchList[0];
        }
        launchForce = force;
        launchAngle = angle;
        launcher.Active = false;
        Debug.Log("[BC]============>Launch hero: " + selectedHero.name);
        float steadyWidth = 1f;
        float x = princess.battleStartPos.x - 3f - steadyWidth;
        gameCamera.StopLaunchScale(OnStopLaunchScaleOver, x, 0.8f);
        touchManager.touchLock = true;
        StartQueenPunchAction();
        if (!tutorialManager.isTutorialTurn) {
            HideDragHint();
        }
    }

    /// <summary>
    /// Once the launch zoom ends, the camera follows the launched hero and the aim hint is hidden.
    /// </summary>
    void OnStopLaunchScaleOver() {
        StartFollowActionUnit(selectedHero);
        launcher.HidePointHinter();
    }

    /// <summary>
    /// Cancelling shows the role chooser again and keeps touch locked until OnCancelLaunchOver runs
    /// at the end of the zoom reset.
    /// </summary>
    void OnLaunchCancelStart() {
        Debug.Log("=========== > Launch Canceled!");
        if (uiStage != null && !uiStage.roleIsShow) {
            uiStage.OnChooseRoleShow();
        }
        princess.CancelCharge();
        touchManager.touchLock = true;
        launcher.Active = false;
        gameCamera.StopLaunchScale(OnCancelLaunchOver, 0f, 0.8f);
    }

    void OnCancelLaunchOver() {
        touchManager.touchLock = false;
        launcher.Active = true;
        CheckDragHint();
    }

    /// <summary>
    /// A conflicting touch during a charge cancels it and disables the launcher.
    /// </summary>
    void OnLaunchCanceledByConflict() {
        Debug.Log("====> On Spinning but touched launcher!");
        princess.CancelCharge();
        launcher.Active = false;
    }

    /// <summary>
    /// Walks each hero in launch order to its slot, snapping any already within 0.05 units, then
    /// selects the head 0.5 s later.
    /// </summary>
    private void SetLaunchFormation() {
        List<GameObject> launchList = turnController.LaunchList;
        if (launchList.Count > 0) {
            int i = 0;
            int ln = launchList.Count;
            Vector3 pos = heroStartPos;
            float fixReadyTime = 0.4f;
            for (; i < ln; i++) {
                GameObject hero = launchList[i];
                if (hero != null) {
                    Hero heroModule = hero.GetComponent<Hero>();
                    heroModule.isUsingGravity = false;
                    heroModule.PlayAnimation("Idle");
                    if (i > 0) {
                        pos = heroStartPos - new Vector3(firstPosGap + heroPosGap * (i - 1), 0, 0);
                    }
                    float distance = Mathf.Abs(pos.x - heroModule.transform.localPosition.x);
                    if (distance > .05f) {
                        heroModule.MoveToLaunchPos(pos.x);
                    } else {
                        heroModule.transform.localPosition = new Vector3(pos.x, heroModule.transform.localPosition.y, heroModule.transform.localPosition.z);
                        heroModule.SetBodyDirection(Role.Direction.Right);
                        heroModule.PlayAnimation("Idle");
                    }
                } else {
                    Debug.Log("Can't find Hero Object Index: " + i);
                }
            }
            Invoke("OnLaunchFormationReady", fixReadyTime + 0.1f);
        }
    }

    void OnLaunchFormationReady() {
        if (turnController.LaunchList != null && turnController.LaunchList.Count > 0) {
            selectedHero = turnController.LaunchList[0];
            selectedHero.GetComponent<Hero>().stateUI.Show(false);
        }
    }

    /// <summary>
    /// Folds the launch angle into 0–180 for the punch: -30 becomes 150 and 200 becomes 20.
    /// </summary>
    void StartQueenPunchAction() {
        float pAngle = launchAngle;
        if (pAngle < 0) {
            pAngle += 180f;
        } else if (pAngle > 180) {
            pAngle -= 180f;
        }
        princess.StartPunch(pAngle, OnHeroLaunchOut);
    }

    /// <summary>
    /// Applies the stored force with drag removed, marks the hero as acting, starts the track and
    /// hands the hero to the turn controller. Launches on the random boss battle do not count
    /// toward kickNum.
    /// </summary>
    void OnHeroLaunchOut() {
        Hero hero = selectedHero.GetComponent<Hero>();
        hero.rigidbody.drag = 0;
        hero.stateUI.Hide();
        hero.GetLaunchForce(launchForce);
        hero.isActionUnit = true;
        battleInfoVO.currentHeroIndex = hero.heroIndex;
        RecordPoint(hero);

        if (tutorialManager.isTutorialTurn) {
            tutorialManager.OnHeroLaunced(hero);
        }

        turnController.state = BattleTurnController.State.Launch;
        turnController.LaunchHero(selectedHero);

        if(currentBattleIndex != battleInfoVO.rnBossBattleIndex) {
            battleInfoVO.kickNum++;
            SendEvent("update_battle_info");
        }
        SendEvent("launch_hero");
        this.launcher.Active = false;
        if (Config.isEditor) {
            SetLaunchFormation();
        }
    }

    /// <summary>
    /// Moves the UI-selected hero to the head of the launch list and the old head to the end, so
    /// [A, B, C] with C selected becomes [C, B, A]; the formation is then redone. An index missing
    /// from launchIndexLib, or a hero not in the list, is only logged.
    /// </summary>
    void OnSelectHero(object data) {
        int selectHeroIndex = battleInfoVO.currentHeroIndex;
        GameObject heroObj = launchIndexLib[selectHeroIndex] as GameObject;
        if (heroObj != null && turnController.LaunchList.Contains(heroObj)) {
            GameObject headerObj = turnController.LaunchList[0];
            if (headerObj != heroObj) {
                headerObj.GetComponent<Hero>().stateUI.Hide();
                heroObj.GetComponent<Hero>().stateUI.Show(false);
                turnController.LaunchList.Remove(heroObj);
                turnController.LaunchList[0] = heroObj;
                turnController.LaunchList.Add(headerObj);
            }
            SetLaunchFormation();
        } else if (heroObj == null) {
            Debug.Log(" ************************** Warning >>> On Select Hero, but can't find hero in launch list!! ");
            Debug.Log(" [ Launch List Count ]: " + launchIndexLib.Count);
            Debug.Log(" [ Select Index ]: " + selectHeroIndex);
        } else {
            Debug.Log("xxxxxxxxxxxxxxxxxxxxxxx Select Hero didn't in the lauch list: " + heroObj);
        }
    }

    void OnHeroGetLaunchPos(Hero hero) {
        Debug.Log(">>>> Hero Get Stand Pos: " + hero.name);
        hero.SetBodyDirection(Role.Direction.Right);
        hero.PlayAnimation("Idle");
    }

    /// <summary>
    /// Runs the hero to x over the given time with iTween, facing the direction of travel. A named
    /// callback is sent to this GameObject with the hero as its argument.
    /// </summary>
    void SetHeroLaunchMove(GameObject heroObj, Vector3 pos, float time, string callbackName) {
        iTween.Stop(heroObj);
        Hero hero = heroObj.GetComponent<Hero>();
        hero.isUsingGravity = false;
        if (pos.x < hero.x) {
            hero.SetBodyDirection(Role.Direction.Left);
        } else {
            hero.SetBodyDirection(Role.Direction.Right);
        }
        hero.PlayAnimation("Run");
        Hashtable hash = new Hashtable();
        hash["x"] = pos.x;
        hash["time"] = time;
        hash["easeType"] = iTween.EaseType.linear;
        hash["islocal"] = true;
        if (!string.IsNullOrEmpty(callbackName)) {
            hash["oncomplete"] = callbackName;
            hash["oncompletetarget"] = this.gameObject;
            hash["oncompleteparams"] = hero;
        }
        iTween.MoveTo(heroObj, hash);
    }
    #endregion

    #region [Battle Start]
    /// <summary>
    /// Enables the bounds, starts the turn loop, returns the camera to the left bind point, and
    /// runs the tutorial check after 0.5 s.
    /// </summary>
    void OnBattleStart() {
        BounderObject.SetActive(true);
        turnController.StartBattleTurn();
        if (!Config.isEditor) {
            uiStage.OnWaveBegin();
        }
        selectedHero = heroList[0].gameObject;
        ReturnBindLWithUserSetCameraSize();
        Invoke("CheckTutorialStep", 0.5f);
    }

    void OnBattleTurnEnd() {
        ReturnBindLWithUserSetCameraSize();
    }

    /// <summary>
    /// Returns to the left bind at the user's zoom, never below SIZE_MIN, ending in
    /// OnCameraGetFocusPos.
    /// </summary>
    void ReturnBindLWithUserSetCameraSize() {
        float returningSize = gameCamera.userSetSize;
        if (returningSize < gameCamera.SIZE_MIN) {
            returningSize = gameCamera.SIZE_MIN;
        }
        gameCamera.ReturnToBindPosL(returningSize, OnCameraGetFocusPos);
    }

    void OnHeroFristSPAttackBegin(Hero hero) {
        if (tutorialManager.isTutorialTurn) {
            tutorialManager.OnHeroSPAttackBegin();
        }
        gameCamera.StopFollowActionUnit();
    }


    void OnHeroStopFlying() {
        gameCamera.StopFollowActionUnit();
    }

    GameObject actionEndHero;
    GameObject actionEndMonster;

    /// <summary>
    /// A pending boss death delay takes precedence once and is then cleared; otherwise the unit
    /// delay set by damage events is used.
    /// </summary>
    void OnHeroActionEnd(GameObject target) {
        Debug.Log("======> Hero Action Over: " + target.name);
        actionEndHero = target;
        if (bossDeadDelay > 0) {
            Invoke("StartNextHeroAction", bossDeadDelay);
            bossDeadDelay = 0;
            return;
        }
        Invoke("StartNextHeroAction", unitActionEndDelay);
    }

    /// <summary>
    /// Resets the delay before telling the turn controller the hero is done.
    /// </summary>
    void StartNextHeroAction() {
        unitActionEndDelay = 0;
        turnController.OnUnitActionEnd(actionEndHero);
        gameCamera.StopFollowActionUnit();
    }

    void OnMonsterActionEnd(GameObject target) {
        actionEndMonster = target;
        Invoke("StartNextMonsterAction", unitActionEndDelay);
    }

    void StartNextMonsterAction() {
        unitActionEndDelay = 0;
        turnController.OnUnitActionEnd(actionEndMonster);
        gameCamera.StopFollowActionUnit();
    }

    /// <summary>
    /// Stops any lockon, then locks the camera onto a bound around all active units;
    /// OnCameraLockonTarget continues the action.
    /// </summary>
    void OnUnitActionStart(GameObject target) {
        if (target != null) {
            Debug.Log("Target: " + target.name);
        }
        if (gameCamera.state == GameCamera.State.LockonUnit) {
            gameCamera.StopLockonActionUnit();
        }
        Vector4 posBound = GetActionUnitPositionBound(target);
        float x = posBound.x;
        float z = posBound.y;

        gameCamera.StartLockonActionUnit(target, posBound, OnCameraLockonTarget);
    }

    /// <summary>
    /// Starts the unit's attack and switches the camera to follow it inside the same unit bound.
    /// </summary>
    void OnCameraLockonTarget(GameObject target) {
        Debug.Log("===> On CameraLockon Tagret");
        if (target != null) {
            Debug.Log("Target: " + target.name);
        } else {
            Debug.Log(">>>>>> No Target was lockon");
        }
        Vector4 posBound = GetActionUnitPositionBound(target);
        turnController.OnUnitAttackStart();
        gameCamera.StartFollowActionUnit(target, posBound);
    }

    /// <summary>
    /// Spawns one drop object per exp item and chest and adds the counts to the stage totals. Coins
    /// are added to the stage coin total when they drop, not when they are picked up.
    /// </summary>
    void OnMonsterDropItem(Monster monster) {
        BattleDropItemVO itemVO = monster.dropItemVO;
        Debug.Log(">>>> Drop EXP: [" + itemVO.exp1Num + "], [" + itemVO.exp2Num + "], [" + itemVO.exp3Num + "]");
        Debug.Log(">>>> Drop Chest: [" + itemVO.chest1Num + "], [" + itemVO.chest2Num + "], [" + itemVO.chest3Num + "]");
        Debug.Log(">>>> Drop Coin: " + itemVO.dropCoinPriceTotal);
        List<BattleDropItem> dropList = new List<BattleDropItem>();

        if (itemVO.exp1Num > 0) {
            dropList.AddRange(MakeDropItemListByType(itemVO.exp1Num, BattleDropItem.Type.Exp1));
        }
        if (itemVO.exp2Num > 0) {
            dropList.AddRange(MakeDropItemListByType(itemVO.exp2Num, BattleDropItem.Type.Exp2));
        }
        if (itemVO.exp3Num > 0) {
            dropList.AddRange(MakeDropItemListByType(itemVO.exp3Num, BattleDropItem.Type.Exp3));
        }

        if (itemVO.chest1Num > 0) {
            dropList.AddRange(MakeDropItemListByType(itemVO.chest1Num, BattleDropItem.Type.Chest1));
        }
        if (itemVO.chest2Num > 0) {
            dropList.AddRange(MakeDropItemListByType(itemVO.chest2Num, BattleDropItem.Type.Chest2));
        }
        if (itemVO.chest3Num > 0) {
            dropList.AddRange(MakeDropItemListByType(itemVO.chest3Num, BattleDropItem.Type.Chest3));
        }

        battleInfoVO.chest1Num += itemVO.chest1Num;
        battleInfoVO.chest2Num += itemVO.chest2Num;
        battleInfoVO.chest3Num += itemVO.chest3Num;
        battleInfoVO.exp1Num += itemVO.exp1Num;
        battleInfoVO.exp2Num += itemVO.exp2Num;
        battleInfoVO.exp3Num += itemVO.exp3Num;

        if (itemVO.dropCoinPriceTotal > 0) {
            battleInfoVO.AddCoinNum(itemVO.dropCoinPriceTotal);
            DropCoins(monster.transform.localPosition, itemVO);
        }

        SendEvent("update_battle_info");

        DropAllItems(dropList, monster.transform.localPosition);
    }

    List<BattleDropItem> MakeDropItemListByType(int num, BattleDropItem.Type type) {
        List<BattleDropItem> list = new List<BattleDropItem>();
        for (int i = 0; i < num; i++) {
            BattleDropItem item = resManager.CreateBattleDropItem(type);
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// Each drop gets a random push of ±1.4 sideways and 1 to 3 upward, starting 1 to 2.5 above the
    /// monster at DropItemDepth.
    /// </summary>
    void DropAllItems(List<BattleDropItem> itemList, Vector3 pos) {
        int i = 0;
        float r = 1.4f;
        float upForce = 2f;
        for (; i < itemList.Count; i++) {
            float x = UnityEngine.Random.Range(-r, r);
            float y = UnityEngine.Random.Range(0, upForce) + 1;
            float posX = UnityEngine.Random.Range(-.2f, .2f) + pos.x;
            float posY = UnityEngine.Random.Range(0f, 1.5f) + pos.y + 1f;
            float z = DropItemDepth;
            BattleDropItem item = itemList[i];
            item.dropFroce = new Vector3(x, y, 0);
            item.transform.parent = DropItemObject.transform;
            item.transform.localPosition = new Vector3(posX, posY, z);
        }
    }

    /// <summary>
    /// Lays the coins in a row centred on the monster, 0.2 apart, so 8 coins span offsets -0.8 to
    /// 0.6, each slightly nearer than the last. Price texts are spaced twice as wide, rise 0.2 per
    /// coin and start 0.2 s apart. Pooled objects return through their onActionEnd callbacks.
    /// </summary>
    void DropCoins(Vector3 pos, BattleDropItemVO dropVO) {
        Debug.Log("========> Drop Coins");
        int i = 0;
        int max = dropVO.dropCoinNum;
        int price = dropVO.perCoinPrice;
        float posGap = .2f;
        for (; i < max; i++) {
            float x = pos.x + (i - max * .5f) * posGap;
            float y = pos.y + 1;
            float z = EffectDepth - 3 - i * 0.01f;

            BattleCoin coin = resManager.GetBattleCoin();
            coin.name = "Coin_" + i;
            coin.transform.parent = EffectsObject.transform;
            coin.transform.localPosition = new Vector3(x, y, z);
            coin.onActionEnd = resManager.SaveBattleCoin;

            //-- get Coin Price UIInfo >>
            x = pos.x + (i - max * .5f) * posGap * 2;
            y += i * .2f;
            float delay = i * .2f;
            SceneText effect = resManager.GetCoinNumText();
            effect.transform.parent = EffectsObject.transform;
            effect.SetPosition(new Vector3(x, y, z));
            effect.text = price.ToString();
            effect.onActionEnd = resManager.SaveCoinNumText;
            effect.ShowAniamtion(delay);
            AudioController.Instance.AddSound("Battle/06 Crown");
        }
    }

    /// <summary>
    /// Sets the time scale and reschedules the restore. The delay counts scaled time, so the real
    /// duration is duration / timeScale.
    /// </summary>
    void SlowTimeEffect(float duration, float timeScale = 0.02f) {
        Time.timeScale = timeScale;
        if (IsInvoking("OnSlowTimeEnd")) {
            CancelInvoke("OnSlowTimeEnd");
        }
        Invoke("OnSlowTimeEnd", duration);
    }

    public void OnSlowTimeEnd() {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Ignored in the editor. Touching an item triggers it; crowns then pay coins, donuts make the
    /// hero giant and hearts heal.
    /// </summary>
    public void OnGetItem(GameObject target, Hero hero) {
        if (Config.isEditor) {
            return;
        }

        BattleItem itemModel = target.GetComponent<BattleItem>();

        if (itemModel != null) {

            itemModel.OnTouchItem();

            switch (itemModel.type) {
                case BattleItem.Type.Crown:
                    if (itemModel != null) {
                        OnGetCrown(itemModel);
                    }
                    break;
                case BattleItem.Type.Dount:
                    if (hero != null) {
                        OnGetDonate(hero);
                    }
                    break;
                case BattleItem.Type.RedHeart:
                    if (hero != null) {
                        OnGetReadHeart(hero);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The crown's price was set in InitItem.
    /// </summary>
    void OnGetCrown(BattleItem itemModel) {
        ItemCrown crown = itemModel.itemModule as ItemCrown;
        crown.ShowPriceTxt();
        battleInfoVO.crownNum++;
        OnGetCoin(crown.crownPrice);

        SendEvent("update_battle_info");
    }

    void OnGetReadHeart(Hero hero) {
        Debug.Log(">>>>>>>> Get Red Heart");
        SlowTimeEffect(0.02f, 0.02f);
        RecoverHeroHp(hero);
        AudioController.Instance.AddSound("Battle/15 Heart");
    }

    /// <summary>
    /// Heals to full and writes the HP back to the hero data.
    /// </summary>
    void RecoverHeroHp(Hero hero) {
        hero.Heal(hero.totalHp, false);
        BattleHeroDataVO itemData = heroDataTabel[hero.heroIndex] as BattleHeroDataVO; ;
        if (itemData != null) {
            itemData.remainningHP = hero.totalHp;
        } else {
            Debug.Log("Can't Find BattleHeroDataVO [" + hero.heroIndex + "]");
        }
    }

    /// <summary>
    /// Giant state is also saved in the hero data, so GetHeroObject carries it into the next
    /// battle.
    /// </summary>
    void OnGetDonate(Hero hero) {
        hero.isGaint = true;
        SlowTimeEffect(0.02f, 0.02f);
        Debug.Log(">>>>>>>> Get Donate");
        BattleHeroDataVO heroData = heroDataTabel[hero.heroIndex] as BattleHeroDataVO;
        if (heroData != null) {
            heroData.isGaint = true;
        } else {
            Debug.Log("Can't Find BattleHeroDataVO [" + hero.heroIndex + "]");
        }
        AudioController.Instance.AddSound("Battle/07 Bigger");
    }

    /// <summary>
    /// Adds coins to the stage total and updates the UI.
    /// </summary>
    void OnGetCoin(int coinPrice) {
        battleInfoVO.AddCoinNum(coinPrice);
        SendEvent("update_battle_info");
        AudioController.Instance.AddSound("Battle/06 Crown");
    }
    #endregion

    #region [初始化Camera参数]
    /// <summary>
    /// Starts the camera at the right bind point at z -100, with the user zoom set to SIZE_MIN and
    /// touch locked.
    /// </summary>
    void InitBattleCamera() {
        gameCamera.Init();
        gameCamera.RunScene(sceneObject);
        gameCamera.transform.position = new Vector3(bindPosR.x, bindPosR.y, -100);
        gameCamera.userSetSize = gameCamera.SIZE_MIN;
        touchManager.touchLock = true;
    }
    #endregion

    #region [Camera Drag]
    private FingerHint fingerHint;

    /// <summary>
    /// Picks where the camera settles after a drag: past either bind point it goes to that side,
    /// otherwise to the nearer side. When zoomed beyond 8.5, the distances are measured from the
    /// view edges with a constant gap. A camera that is not draggable goes to the left bind at
    /// once.
    /// </summary>
    void OnDragCameraEnd() {
        float moveTime = 0;
        Debug.Log("============> OnDragCameraEnd");
        if (gameCamera.isDraggable) {
            Vector3 camPos = gameCamera.transform.position;
            if (camPos.x < bindPosL.x) {
                focusPos = gameCamera.bindPointL;
            } else if (camPos.x > bindPosR.x) {
                focusPos = gameCamera.bindPointR;
            } else {
                float disL = Mathf.Abs(camPos.x - bindPosL.x);
                float disR = Mathf.Abs(camPos.x - bindPosR.x);

                if (gameCamera.cameraSize > 8.5f) {
                    float viewWidth = gameCamera.cameraSize * GameCamera.ScreenRate;
                    float bgGap = 19.651127f;
                    disL = Mathf.Abs(gameCamera.x - viewWidth + bgGap);
                    disR = Mathf.Abs(gameCamera.x + viewWidth - bgGap);
                }

                if (disR < disL) {
                    moveTime = disR;
                    focusPos = gameCamera.bindPointR;
                } else {
                    moveTime = disL;
                    focusPos = gameCamera.bindPointL;
                }
            }
            SetCameraAutoReturn();
        } else {
            focusPos = gameCamera.bindPointL;
            OnCameraGetFocusPos();
        }
    }

    /// <summary>
    /// Swipe direction -1 settles at the right bind point; any other value settles at the left.
    /// </summary>
    void OnSwipeCamera(int direction) {
        if (direction == -1) {
            focusPos = gameCamera.bindPointR;
        } else {
            focusPos = gameCamera.bindPointL;
        }
        SetCameraAutoReturn();
    }

    /// <summary>
    /// Tweens to focusPos over 0.3 s at the user's zoom, with touch locked; at the left bind the y
    /// never goes below bindPosL.y. Requests are ignored while a return is already running.
    /// </summary>
    void SetCameraAutoReturn() {
        if (!this.isOnAutoReturning) {
            Debug.Log("BC =====SetCameraAutoReturn [" + touchManager.touchLock + "]====>> Game Camera Fix pos: " + focusPos);
            Vector3 toPos = gameCamera.GetPosWithPath(focusPos, 0);
            Debug.Log("ToPos: " + focusPos);
            Debug.Log("FixedPos: " + toPos);

            float x = toPos.x;
            float y = toPos.y;
            if(focusPos.Equals(bindPosL)) {
                if(y <bindPosL.y) {
                    y = bindPosL.y;
                }
            }
            float moveTime = 0.3f;
            gameCamera.StopTween();
            gameCamera.StartMoveTo(x, y, moveTime, OnCameraGetFocusPos);
            gameCamera.StartSizeTo(gameCamera.userSetSize, moveTime, null);
            touchManager.touchLock = true;
            isOnAutoReturning = true;
        }else {
            Debug.Log("************************* Can't Fix Camera Pos, is OnAutoReturn: " + isOnAutoReturning);
            Debug.Log("Laucher.state: " + launcher.state);
            Debug.Log("isSwitchingHero :" + isSwitchingHero);
            Debug.Log("Roll UI Active: " + uiStage.roleIsShow);
        }
    }

    /// <summary>
    /// If the launcher is visible or the camera is at the left bind, launching is enabled.
    /// Otherwise touch is unlocked for dragging but the controls stay hidden.
    /// </summary>
    void OnCameraGetFocusPos() {
        Debug.Log("==========> Camera Get Fixed Pos" + focusPos);
        gameCamera.StopTween();
        HideDragHint();
        if (CheckLauncherInCamera() || focusPos == bindPosL) {
            OnRoleControllerReady();
            SetRoleControllerActive(true);
        } else {
            if (touchManager.touchLock) {
                touchManager.touchLock = false;
            }
            isOnAutoReturning = false;
            SetRoleControllerActive(false);
        }
    }

    /// <summary>
    /// Tests a point 3 units below and left of the launcher against the camera bounds; no launcher
    /// counts as not visible.
    /// </summary>
    bool CheckLauncherInCamera() {
        if (launcher != null) {
            Vector3 test = launcher.transform.position - Vector3.one * 3f;
            return gameCamera.CheckTargetInCameraBound(test.x, test.y);
        }
        return false;
    }

    /// <summary>
    /// Unlocks touch, enables an idle launcher sized to the current zoom, and schedules the drag
    /// hint.
    /// </summary>
    void OnRoleControllerReady() {
        Debug.Log("Camera User Size: " + gameCamera.userSetSize);
        if (touchManager.touchLock) {
            touchManager.touchLock = false;
        }
        if (!launcher.Active) {
            launcher.Active = true;
        }
        isOnAutoReturning = false;
        launcher.state = Launcher.State.Idle;
        launcher.SetHitAreaSize(gameCamera.cameraSize);
        CheckDragHint();
    }

    /// <summary>
    /// Shows or hides the role chooser and the launcher together, skipping whichever is absent.
    /// </summary>
    void SetRoleControllerActive(bool flag) {
        if (flag) {
            if (uiStage != null && !uiStage.roleIsShow) {
                uiStage.OnChooseRoleShow();
            }
            if (launcher != null) {
                launcher.Active = true;
            }
        } else {
            if (uiStage != null && uiStage.roleIsShow) {
                uiStage.OnChooseRoleHide();
            }
            if (launcher != null) {
                launcher.Active = false;
            }
        }
    }

    /// <summary>
    /// Tutorial turns hide the hint instead of scheduling it.
    /// </summary>
    void CheckDragHint() {
        if (!tutorialManager.isTutorialTurn) {
            SetDragHint();
        } else {
            HideDragHint();
        }
    }

    /// <summary>
    /// Shows the hint after 3 s, restarting the timer on each call.
    /// </summary>
    void SetDragHint() {
        float dargShowDelay = 3f;
        if (IsInvoking("ShowDargHint")) {
            CancelInvoke("ShowDargHint");
        }
        Invoke("ShowDargHint", dargShowDelay);
    }

    /// <summary>
    /// Gets the hint object on first use and places it on the launcher.
    /// </summary>
    void ShowDargHint() {
        if (fingerHint == null) {
            fingerHint = resManager.GetFingerHint();
            fingerHint.parent = this.gameObject.transform;
        }
        HideDragHint();
        fingerHint.TF.position = launcher.transform.position;
        fingerHint.Active = true;
        fingerHint.ShowDragHint();
    }

    void HideDragHint() {
        if (IsInvoking("ShowDargHint")) {
            CancelInvoke("ShowDargHint");
        }
        if (fingerHint != null) {
            fingerHint.HideDragHint();
            fingerHint.Active = false;
        }
    }
    #endregion

    #region [Scene Event]
    /// <summary>
    /// Runs one camera event at a time; isOnEvent stays set until OnCameraEventEnd. Skill range
    /// events save the camera's size and position and stop lockon or launch following first. Set
    /// events fill any missing param from the current position or size.
    /// </summary>
    void OnCameraEvent(CameraEvent type, Hashtable param) {
        if (gameCamera == null) {
            return;
        }
        if (isOnEvent == false) {
            isOnEvent = true;
            switch (type) {
                case CameraEvent.ShowUnitSkillRange:
                    cameraEventStartSize = gameCamera.cameraSize;
                    cameraEventStartPos = gameCamera.transform.position;
                    if(gameCamera.state == GameCamera.State.LockonUnit) {
                        gameCamera.StopLockonActionUnit();
                    }else if(gameCamera.state == GameCamera.State.FollowLaunching) {
                        gameCamera.StopLaunchFollowing();
                    }
                    Vector3 pos = (Vector3)param["pos"];
                    float size = (float)param["size"];
                    Debug.Log("+++++++++++++++++++++++++> Show Unit SkillRange: [" + size + "]" + pos);
                    gameCamera.SetPosAndSizeTo(pos, size, OnCameraEventEnd);
                    break;
                case CameraEvent.SetPos:
                case CameraEvent.SetSize:
                case CameraEvent.SetPosAndSize:
                    if(param["pos"] != null) {
                        pos = (Vector3)param["pos"];
                    } else {
                        pos = gameCamera.transform.position;
                    }
                    if(param["size"] != null) {
                        size = (float)param["size"];
                    } else {
                        size = gameCamera.cameraSize;
                    }
                    gameCamera.SetPosAndSizeTo(pos, size, OnCameraEventEnd);
                    break;
                case CameraEvent.ReturnToStart:
                break;
                default:
                    isOnEvent = false;
                break;
            }
        } else {
            Debug.Log(">>>>>>>> Can't act event,  Camera has been on Event.");
        }
    }

    void OnShowUnitSkillRangeOver() {
        isOnEvent = false;
        Debug.Log("-------------------------Show Unit Skill Range Over-------------------");
    }

    void OnCameraEventEnd() {
        isOnEvent = false;
        Debug.Log("-------------------------On Camera Event End-------------------");
    }

    bool isOnEvent = false;
    float cameraEventStartSize = 0f;
    Vector3 cameraEventStartPos;

    bool gameCameraPausedSet = false;
    bool launcherPausedSet = false;
    /// <summary>
    /// Pause saves touchLock and launcher.Active and disables both; resume restores the saved
    /// values. Pausing twice without resuming saves the already-locked state.
    /// </summary>
    public void SetBattlePause(bool isPaused) {
        if (isPaused) {
            gameCameraPausedSet = touchManager.touchLock;
            launcherPausedSet = launcher.Active;

            touchManager.touchLock = true;
            launcher.Active = false;
        } else {
            touchManager.touchLock = gameCameraPausedSet;
            launcher.Active = launcherPausedSet;
        }
    }
    #endregion

    #region [TouchManager]
    /// <summary>
    /// Binds the touch manager.
    /// </summary>
    void BindTouchManager() {
        // Creates the touch manager on this object and routes its launcher, gesture and conflict
        // events here.
        touchManager = BattleTouchManager.CreateInstance(this.gameObject);
        touchManager.Init();
        touchManager.battleController = this;
        touchManager.onLauncherTouched = OnLauncherTouched;
        touchManager.onGesture = OnGesture;
        touchManager.onCancelLaunchByConflict = OnLaunchCanceledByConflict;
    }

    /// <summary>
    /// Ignored in the editor. Finger up schedules OnDragCameraEnd 0.1 s later unless the launcher
    /// just launched or cancelled, so a swipe arriving in that window can cancel it and decide the
    /// camera instead. A camera that is not draggable always swipes to the left bind, and dragging
    /// while switching heroes locks touch.
    /// </summary>
    void OnGesture(BattleTouchManager.Gesture gesture, object param = null) {
        if (Config.isEditor) {
            return;
        }
        switch (gesture) {
            case BattleTouchManager.Gesture.FingerDown:
                //事件被launcher截获，则取消拖动背景
                SetAllMonsterStates();
                Debug.Log("[BC] >>>>>>>>>>>>>>> Finger Down, isLaunchrerTouched: " + touchManager.isLauncherTouched);
                if (touchManager.isLauncherTouched) {
                    if (!uiStage.isUse && uiStage.roleIsShow) {
                        uiStage.OnChooseRoleHide();
                    }
                    HideDragHint();
                }
                break;
            case BattleTouchManager.Gesture.FingerUp:
                Debug.Log("[BC] >>>>>>>>>>>>>>> Finger Up ");
                if (launcher != null) {
                    if (launcher.state == Launcher.State.Launched || launcher.state == Launcher.State.Canceled) {
                        Debug.Log(">>>>> Launcher Action Over");
                        return;
                    }
                }
                Debug.Log(">>>>>>>>>>>>>> Drag Camera Protect");
                Invoke("OnDragCameraEnd", .1f);
                break;
            case BattleTouchManager.Gesture.DragMove:
                if (launcher.state == Launcher.State.Draging) {
                } else if (isSwitchingHero) {
                    Debug.Log(">>>>>>>>>> Lock Camera when Switch Hero");
                    touchManager.touchLock = true;
                } else if (uiStage.roleIsShow) {
                    uiStage.OnChooseRoleHide();
                }
                break;
            case BattleTouchManager.Gesture.PinchStart:
                SetRoleControllerActive(false);
                break;
            case BattleTouchManager.Gesture.PinchMove:
                break;
            case BattleTouchManager.Gesture.PinchEnd:
                break;
            case BattleTouchManager.Gesture.Swipe:
                Debug.Log("[BC]---------->Swipe");
                int direction = (int)param;
                if (direction != 0) {
                    if (IsInvoking("OnDragCameraEnd")) {
                        CancelInvoke("OnDragCameraEnd");
                    }
                    if (gameCamera.isDraggable) {
                       
                        OnSwipeCamera(direction);
                    } else {
                        OnSwipeCamera(1);
                    }
                }
                break;
        }
    }
    #endregion

    #region [Tutorial]
    private BattleTutorialManager tutorialManager;

    /// <summary>
    /// Creates the tutorial manager on this object.
    /// </summary>
    void BindTutorialManager() {
        tutorialManager = BattleTutorialManager.CreateInstance(this.gameObject);
        tutorialManager.battleController = this;
        tutorialManager.Init();
    }

    /// <summary>
    /// Lets the tutorial react to the battle start, given the launcher, the battle setting and the
    /// scene.
    /// </summary>
    private void CheckTutorialStep() {
        tutorialManager.OnBattleBegin(launcher, curBattleSetting, battleObjectsList[currentBattleIndex]);
    }
    #endregion

    #region [camera focus]
    public void ShowUIBottom() {
        if(uiStage == null) {
            return;
        }
        uiStage.ShowUIBottom();
    }

    public void HideUIBottom() {
        if(uiStage == null) {
            return;
        }
        uiStage.HideUIBottom();
    }

    void StartFollowActionUnit(GameObject actionUnit) {
        Vector4 actionBound = GetActionUnitPositionBound(actionUnit);
        gameCamera.StartLaunchFollow(actionUnit, actionBound);
    }

    /// <summary>
    /// Returns the box the camera must show as (left, right, top, bottom). It starts as a point at
    /// bindPosR.x and heroStartPos.y and grows by 1.5 around every active unit in the turn lists.
    /// The turn's selected hero is included when this controller's selectedHero is not the given
    /// unit. With bindPosR.x 10, a hero at 4 sets left to 2.5 and a monster at 12 sets right to
    /// 13.5.
    /// </summary>
    Vector4 GetActionUnitPositionBound(GameObject actionUnit) {
        float l = bindPosR.x;
        float r = bindPosR.x;
        float t = heroStartPos.y;
        float b = heroStartPos.y;
        float fixSize = 1.5f;
        int i = 0;
        int max = 0;

        i = 0;
        max = turnController.HeroActionList.Count;
        for (; i < max; i++) {
            GameObject unit = turnController.HeroActionList[i];
            if (unit != null && unit.activeSelf) {
                float x = unit.transform.localPosition.x;
                float y = unit.transform.localPosition.y;

                if (x - fixSize < l) {
                    l = x - fixSize;
                } else if (x + fixSize > r) {
                    r = x + fixSize;
                }

                if (y - fixSize < b) {
                    b = y - fixSize;
                } else if (y + fixSize > t) {
                    t = y + fixSize;
                }
            }
        }

        i = 0;
        max = turnController.MonsterActionList.Count;
        for (; i < max; i++) {
            GameObject unit = turnController.MonsterActionList[i];
            if (unit != null && unit.activeSelf) {
                float x = unit.transform.localPosition.x;
                float y = unit.transform.localPosition.y;
                if (x - fixSize < l) {
                    l = x - fixSize;
                } else if (x + fixSize > r) {
                    r = x + fixSize;
                }
                if (y - fixSize < b) {
                    b = y - fixSize;
                } else if (y + fixSize > t) {
                    t = y + fixSize;
                }
            }
        }


        GameObject heroObj = turnController.selectedHero;
        if (heroObj != null && selectedHero != actionUnit) {
            float x = heroObj.transform.localPosition.x;
            float y = heroObj.transform.localPosition.y;
            if (x - fixSize < l) {
                l = x - fixSize;
            } else if (x + fixSize > r) {
                r = x + fixSize;
            }
            if (y - fixSize < b) {
                b = y - fixSize;
            } else if (y + fixSize > t) {
                t = y + fixSize;
            }
        }

        return new Vector4(l, r, t, b);
    }

    /// <summary>
    /// Stops following and locks the camera to show every active unit.
    /// </summary>
    public void SetCameraShowAllUnits(GameObject actionUnit) {
        if (gameCamera != null) {
            Debug.Log("--------------- Show All Units:");
            gameCamera.StopFollowActionUnit();
            Vector4 actionBound = GetActionUnitPositionBound(actionUnit);
            gameCamera.StartLockonActionUnit(actionUnit, actionBound, null);
        } else {
            Debug.Log("Can't Find GameCamera");
        }
    }
    #endregion

    #region [轨迹点]
    private Transform points;

    /// <summary>
    /// Creates the tracker on first use and moves it under the current Assets on each launch before
    /// tracking the hero.
    /// </summary>
    public void RecordPoint(Hero model) {
        if (flyingTracker == null) {
            points = new GameObject("Points").transform;
            flyingTracker = points.gameObject.AddComponent<FlyingTracker>();
            flyingTracker.Init();
        }
        points.parent = AssetsObject.transform;
        points.localPosition = Vector3.zero;
        flyingTracker.gameObject.SetActive(true);
        flyingTracker.StartTracking(model.gameObject);
    }

    public void CleanTrackPoints() {
        flyingTracker.CleanTrack();
    }
    #endregion

    #region [ Effects ]

    /// <summary>
    /// Default effect strengths apply unless param is given, in which case both of its values must
    /// be present as floats.
    /// </summary>
    private void OnSetSceneEffect(SceneEffect effect, GameObject target = null, Hashtable param = null) {
        float amount = 0;
        float duration = 0;
        float slowScale = 1;

        switch (effect) {
            case SceneEffect.Flash:
                FlashScreen();
                break;
            case SceneEffect.Shake:
                amount = 0.24f;
                duration = 0.4f;

                if (param != null) {
                    amount = (float)param["amount"];
                    duration = (float)param["duration"];
                }
                ShakeCamera(amount, duration);
                break;
            case SceneEffect.Slow:
                slowScale = 0.02f;
                duration = 0.02f;

                if (param != null) {
                    slowScale = (float)param["scale"];
                    duration = (float)param["duration"];
                }
                SlowTimeEffect(duration, slowScale);
                break;
            case SceneEffect.FullView:
                ShowFullView(target);
                break;
        }
    }

    public void ShakeCamera(float amount, float duration) {
        shakeAmount = amount;
        shakeDuration = duration;
        StartCoroutine("OnCameraShaking");
    }

    /// <summary>
    /// Shakes the camera y ten times with alternating sign and falling size, (10 - i) * 0.1 *
    /// amount, so 0.24 gives +0.24, -0.216 and so on. Each step lasts a tenth of the duration, and
    /// y is restored at the end.
    /// </summary>
    IEnumerator OnCameraShaking() {
        int flag = 1;
        int i = 0;
        int shakeTimes = 10;
        float interval = shakeDuration * 0.1f;
        float startY = gameCamera.y;
        while (i < shakeTimes) {
            gameCamera.y = startY + (shakeTimes - i) * 0.1f * shakeAmount * flag;
            flag *= -1;
            i++;
            yield return new WaitForSeconds(interval);
        }
        gameCamera.y = startY;
        StopCoroutine("OnCameraShaking");
    }

    void OnShakeCameraEnd() {
    }

    float shakeAmount = 0;
    float shakeDuration = 0;

    /// <summary>
    /// Shows the flash for time scale * 0.5 seconds of game time. Because Invoke counts scaled
    /// time, that is about half a real second at any steady scale.
    /// </summary>
    public void FlashScreen() {
        float lastTime = Time.timeScale * 0.5f;
        ShowFlashScreen();
        Invoke("HideFlashScreen", lastTime);
    }

    GameObject BgFlashObject;

    void ShowFlashScreen() {
        if (BgFlashObject != null) {
            BgFlashObject.SetActive(true);
        }
    }

    void HideFlashScreen() {
        if (BgFlashObject != null) {
            BgFlashObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops whichever follow mode is active and frames all active units around the target.
    /// </summary>
    private void ShowFullView(GameObject target) {
        if (gameCamera.state == GameCamera.State.FollowLaunching) {
            gameCamera.StopLaunchFollowing();
        } else if (gameCamera.state == GameCamera.State.FollowUnit) {
            gameCamera.StopFollowActionUnit();
        }
        Vector4 actionBound = GetActionUnitPositionBound(target);
        float x = actionBound.x;
        float y = actionBound.y;

        gameCamera.StartLockonActionUnit(target, actionBound, null);
    }

    public enum SceneEffect {
        Slow, Flash, Shake, FullView
    }
    #endregion

    #region [Helpers]
    /// <summary>
    /// Casts 500 units down and returns the first hit tagged ground, platform or bound in the
    /// returned array, whose order is not sorted by distance. With no such hit, the input position
    /// comes back.
    /// </summary>
    public static Vector3 GetGroundLandPos(Vector3 pos) {
        float distance = 500f;
        RaycastHit[] hits = Physics.RaycastAll(pos, Vector3.down, distance);
        for (int i = 0, l = hits.Length; i < l; i++) {
            RaycastHit hit = hits[i];
            if (hit.transform.tag.Equals("ground") || hit.transform.tag.Equals("platform") || hit.transform.tag.Equals("bound")) {
                return hit.point;
            }
        }
        Debug.Log(">>> Can't Find GroundPos At: " + pos);
        return pos;
    }

    /// <summary>
    /// Walks up the parents to the nearest Monster, or returns null if there is none.
    /// </summary>
    public static Monster GetMonsterModel(GameObject obj) {
        Transform tf = obj.transform;
        for (; tf != null; tf = tf.parent) {
            Monster monster = tf.GetComponent<Monster>();
            if (monster != null) {
                return monster;
            }
        }
        return null;
    }
    #endregion

    #region [Dispose]
    /// <summary>
    /// Stops timers, releases the camera, scanner, resources and managers, and unloads unused
    /// assets. It then drops references, disposes heroes, destroys monsters and finally destroys
    /// this GameObject.
    /// </summary>
    public void Dispose() {
        Debug.Log(">>>>>>>>>>>>> BattleController Dispose >>>>>>>>>>>>>>>");
        CancelInvoke();
        StopAllCoroutines();
        gameCamera.Dispose();
        TargetScanner.Instance.ClearData();
        if (resManager != null) {
            resManager.onBundleLoading = null;
            resManager.onAllBundlesLoaded = null;
            resManager.CleanAll();
        }
        if (touchManager != null) {
            touchManager.touchLock = true;
            touchManager.Dispose();
            touchManager = null;
        }
        if (tutorialManager != null) {
            tutorialManager.Dispose();
            tutorialManager = null;
        }
        RemoveEventListener();
        Resources.UnloadUnusedAssets();

        FGObject = null;
        AssetsObject = null;
        DropItemObject = null;
        EffectsObject = null;
        BounderObject = null;
        BgFlashObject = null;
        tempCache = null;
        heroContainer = null;
        monsterContainer = null;
        itemContainer = null;
        actionEndHero = null;
        actionEndMonster = null;
        selectedHero = null;
        queenObject = null;

        itemList.Clear();
        battleObjectsList.Clear();
        ClearAllHeroes();
        ClearAllMonsters();

        if (this.gameObject != null) {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Stops pending timers before the base cleanup.
    /// </summary>
    private void OnDestroy() {
        StopAllCoroutines();
        CancelInvoke();
        base.OnDestroy();
    }

    /// <summary>
    /// Disposes the Hero on each current hero object, then empties the list.
    /// </summary>
    private void ClearAllHeroes() {
        for (int i = 0, l = heroList.Count; i < l; i++) {
            GameObject heroObj = heroList[i];
            if (heroObj != null) {
                Hero hero = heroObj.GetComponent<Hero>();
                if (hero != null) {
                    hero.Dispose();
                }
            }
        }
        heroList.Clear();
    }

    /// <summary>
    /// Destroys each monster object and removes it from the list.
    /// </summary>
    private void ClearAllMonsters() {
        while (monsterList.Count > 0) {
            GameObject monsterObj = monsterList[0];
            if (monsterObj != null) {
                Destroy(monsterObj);
            }
            monsterList.RemoveAt(0);
        }
        monsterList.Clear();
    }
    #endregion

    #region [Enums]
    /// <summary>
    /// Label for a battle: normal, the stage's final battle, or the extra random boss battle.
    /// </summary>
    public enum BattleLabelType {
        Normal, LastBattle, ExtraBattle
    }

    public enum BattleResult {
        Battle, Win, Lose
    }

    /// <summary>
    /// Intro before a battle: none, the stage boss, or the random boss with a fight prompt.
    /// </summary>
    public enum BossIntroType {
        None, Boss, RnBoss
    }

    public enum CameraEvent {
        ShowUnitSkillRange, SetPos, SetSize, SetPosAndSize, ReturnToStart
    }

    /// <summary>
    /// Stored as battle_result; SubmitBattleResultData treats 0 as a win, 1 as a loss and any other
    /// value as leaving.
    /// </summary>
    public enum StageOverType {
        Win = 0,
        Lose = 1,
        Quit = 2,
        None = 999
    }
    #endregion
}
