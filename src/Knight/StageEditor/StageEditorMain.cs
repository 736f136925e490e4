/*
 * Runs an in-game stage editor for battle layouts. It boots the offline game systems and loads one
 * battle through BattleController. The user can then add, select, drag, copy, replace and delete
 * monsters and items, move the start points, and save the layout as JSON. Control runs Awake,
 * Start/Init, SystemLoaded and InitGUIRoot; after that, UI panels talk back through
 * EditorEventManager events handled in OnEvent, and selection and gestures arrive through
 * ObjectSelector and EditorTouchManager callbacks. The shared state every edit path reads and
 * writes is monsterModelList, itemModelList and curSelectedObj; list order fixes the 1-based Ids
 * and the order saved.
 */
namespace Knight.StageEditor {
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Acts as a scene singleton. Awake stores the component in the static instance, so Instance stays
/// null until this object has woken, and a second copy would replace the first.
/// </summary>
public class StageEditorMain : MonoBehaviour {
    /// <summary>
    /// Returned by GetGameObjectType to route selection, deletion and duplication; StartPoint is
    /// routed only on selection, and Unknown is ignored everywhere.
    /// </summary>
    public enum ObjectType {
        Unknown,
        Monster,
        Item,
        StartPoint
    }

    public const int MaxRankNum = 10;
    private static StageEditorMain instance;
    /// <summary>
    /// The object that edit events act on. It is set by selection, by the add and copy methods and
    /// by GetGameObjectType's ground/platform redirect, and cleared by OnDragOver.
    /// </summary>
    private GameObject curSelectedObj;
    
    public EditorGUIRoot guiRoot;
    private SandBoxBootData bootData;
    
    /// <summary>
    /// The VO of the selected monster; SelectMonsterTarget creates one when the model has none, so
    /// the settings panel always has a VO to edit.
    /// </summary>
    private CfgMonsterVO curMonsterVO;
    private CfgItemVO curItemVO;

    private EditorSceneVO mSceneVO;
    /// <summary>
    /// Built in GetBattleInfoVO from the battle's monster objects and kept in step by the add, copy
    /// and remove methods. Each monster's cfgMonsterVO.Id is its position here plus one after a
    /// removal renumbers the list, and SaveJSONData writes the monsters in this order.
    /// </summary>
    private List<Monster> monsterModelList;
    /// <summary>
    /// Item counterpart of monsterModelList; RemoveItem renumbers cfgItemVO.Id from 1 in the same
    /// way, and SaveJSONData writes items in this order.
    /// </summary>
    private List<BattleItem> itemModelList;
    /// <summary>
    /// Looked up by scene path in GetBattleInfoVO; it stays null if that path is not found.
    /// </summary>
    private GameObject viewContainer;        //BG Containers
    public GameObject curStartPonit;     //Current Stert pont
    private HotkeyListener keyListener;

    private StageVO stageVO;
    private BattleController battleController;

    //for Mouse Selection
    private bool isOnMouseSelection;
    public Camera mainCamera;
    private GameCamera gameCamera;
    private BattleTouchManager battleTM;
    private EditorTouchManager editorTM;
    public TextAsset fontAsset;

    /// <summary>
    /// Holds the extra bundle loaded after each battle preload; StartInitBattleController unloads
    /// the previous one before a new battle loads.
    /// </summary>
    private AssetBundle chestMonsterBundle;
    public EditorResourceManager resManager;
    // The test server's base URL ("http://host:port/"); when set, Config.ServerUrl takes it in place of the fixed hosts.
    public string serverUrl;
    private EditorSelectionBox selectionBox;

    public static StageEditorMain Instance{
        get {
            return instance;
        }
    }

    /// <summary>
    /// Fetches the start point marker from resManager on first use, and again if the stored object
    /// becomes null, so callers never see a null start point unless resManager returns one.
    /// </summary>
    public  GameObject StartPointObject{
        get {
            if(curStartPonit == null) {
                curStartPonit = resManager.GetStartPoint();
            }
            
            return curStartPonit;
        }
    }

    /// <summary>
    /// Runs before Start, so the editor flag, server URL, camera, config source, channel and font
    /// are set before Init hands control to MainOffline.
    /// </summary>
    void Awake(){
        instance = this;

        //Config Editor Flag
        Config.isEditor = true;
        Config.ServerUrl = serverUrl;

        //Global Camera
        Global.GameCamera = mainCamera;
        gameCamera = GameCamera.Instance;

        //Config Loader
        Config.ConfigSource = Config.ConfigFileSource.Bundle;
        Global.ChannelId = String.Empty;
        Lang.FontAsset = fontAsset;

        //Inject Resource Manager
        EditorResourceManager.BindInstanceByObject(resManager.gameObject);
    }

    void Start(){
        Init();
    }

    /// <summary>
    /// Hooks gesture input, creates the scene VO that EditorConfig.sceneVO shares with the UI,
    /// loads the sandbox boot data, and starts MainOffline. MainOffline then calls SystemLoaded
    /// when it finishes.
    /// </summary>
    void Init(){
        Debug.Log("----------Game Editor Start-----------");
        editorTM = EditorTouchManager.BindInstance(gameObject);
        editorTM.onGesture = OnEditorGesture;
        mSceneVO = new EditorSceneVO();
        EditorConfig.sceneVO = mSceneVO;

        bootData = SandBoxBootData.Instance;
        // LoadData runs before the boot URL is read, so the bootServerURL handed to MainOffline
        // below comes from the loaded data.
        bootData.LoadData();
        MainOffline.Instance.GameVersion = "0.8.6";
        MainOffline.Instance.BootURL = bootData.bootServerURL;
        MainOffline.Instance.Init(SystemLoaded);
    }
    
    /// <summary>
    /// On success, waits 0.1 s before building the UI. On failure it only logs a warning, so the
    /// editor stays without panels and nothing retries.
    /// </summary>
    void SystemLoaded(bool success){
        if(success) {
            Debug.Log(">>>>>>>>>>>>> System Loaded Over");
            // Invoke finds the method by its name as a string, so renaming InitGUIRoot breaks this
            // call with no compile error. The same holds for every Invoke in this class.
            Invoke("InitGUIRoot",0.1f);
        }else{
            Debug.LogWarning("System load fialed!");
        }
    }
    
    /// <summary>
    /// Clears all earlier handlers before adding OnEvent, so a repeated call cannot deliver each
    /// event twice, and then opens the start panel.
    /// </summary>
    void InitGUIRoot(){
        Debug.Log("----------InitGUIRoot-----------");
        EditorEventManager.CleanEvent();
        EditorEventManager.OnEvent += OnEvent;
        guiRoot.HideAll();
        guiRoot.ShowUI("EditorStartPanel");
    }

    /// <summary>
    /// Starts editing the battle chosen in EditorConfig.sceneVO. A battleId of zero or less only
    /// logs and leaves the scene as it was.
    /// </summary>
    void InitEditScene(){
        bootData.InitCustomStageInfo();
        int battleId = EditorConfig.sceneVO.battleId;
        int stageId = EditorConfig.sceneVO.stageId;
        int resId = EditorConfig.sceneVO.resourceId;
        int bgId = EditorConfig.sceneVO.bgId;

        if(battleId > 0) {
            Debug.Log(">>>>>>>>>>>>Editor Go to battle[" + stageId + "][" + battleId + "]");
            Debug.Log("resourceId: "+ resId);
            Debug.Log("bgId: " + bgId);
            Debug.Log("ConfigSourceType: " + Config.ConfigSource);

            stageVO = GameConfig.GetStageById(stageId);
            Global.CurrentStageInfo = new StageInfoVO();
            // The editor always loads the battle at rank 1; rank_id and stage_id are read by the
            // game code from Global.CurrentStageInfo.
            Global.CurrentStageInfo.rank_id = 1;                //Setting to normal rank    
            Global.CurrentStageInfo.stage_id = stageId;   
            guiRoot.HideUI("EditorStartPanel");
            guiRoot.ShowUI("EditorMenuPanel");            
            ObjectSelector.Init();
            // CleanEvent comes before the three handlers are added, so a restart does not leave
            // duplicate selection and drag callbacks.
            ObjectSelector.CleanEvent();
            ObjectSelector.onObjectSeleted +=  OnObjectSelected;
            ObjectSelector.onDragStart += OnDragStart;
            ObjectSelector.onDragOver += OnDragOver;
            
            GameObject stageUIRoot = GameObject.Find("pool_active/UI_UIRoot_Stage");
            if(stageUIRoot != null) {
                stageUIRoot.SetActive(false);
            }
            StartPointObject.SetActive(false);
            // A fresh hotkey listener is made per edit session; box selection in OnEditorGesture
            // needs it to read the Shift key.
            MakeKeyListener();
            
            // A first run builds the controller at once. A restart disposes the old controller and
            // builds the new one 0.1 s later, through Invoke.
            if(battleController == null) {
                StartInitBattleController();
            }else {
                battleController.Dispose();
                Invoke("StartInitBattleController",0.1f);
            }
        } else {
            Debug.Log("----------Wrong Battle ID-------------");
        }
    }

    /// <summary>
    /// Points the shared BattleController at the chosen stage and battle, then starts asset
    /// preloading. Loading continues through three callbacks: OnBattleAssetsLoading reports
    /// progress, OnBattleAssetsLoadingEnd starts asset init, and OnBattleAssetsInitEnd ends with
    /// GetBattleInfoVO.
    /// </summary>
    void StartInitBattleController(){
        battleController = BattleController.Instance;
        battleController.transform.position = Vector3.zero;
        
        battleController.stageVO = stageVO;
        int battleId = EditorConfig.sceneVO.battleId;
        BattleVO battleVO = GameConfig.GetBattleById(battleId);
        battleController.battleVO = battleVO;
        battleController.Init();

        battleTM = battleController.touchManager;
        // Unload(true) also unloads the assets loaded from the previous chest bundle, so they
        // cannot carry into the new battle. A fresh copy is loaded in OnBattleAssetsLoadingEnd.
        if(chestMonsterBundle != null) {
            chestMonsterBundle.Unload(true);
        }

        battleController.onAssetsLoading = OnBattleAssetsLoading;
        battleController.onAssetsLoadEnd = OnBattleAssetsLoadingEnd;
        battleController.onAssetsInitEnd = OnBattleAssetsInitEnd;
        battleController.StartPreloadAssets();

        // The selection box is reset for each battle, and box selection is turned off, in case a
        // restart happened mid-drag.
        InitSelectionBox();
        isOnMouseSelection = false;
    }

    void OnBattleAssetsLoading(float per){
        
    }
    
    void OnBattleAssetsLoadingEnd(BattlePreloadInfo LoadInfo){
        //编辑器额外加载宝箱怪Bundle
        string bundeName = "bundle_monster_chest";
        // The chest bundle load and the battle's asset init both start here; the battle does not
        // wait for OnExtraBundleLoaded.
        BundleManager.Instance.Load(bundeName,OnExtraBundleLoaded);

        battleController.StartBattleAssetsInit();
    }

    /// <summary>
    /// Keeps the bundle only when code is 0; on any other code chestMonsterBundle stays as it was.
    /// </summary>
    void OnExtraBundleLoaded(int code, string msg, AssetBundle bundle){
        if(code == 0) {
            this.chestMonsterBundle = bundle;
        }
    }

    void OnBattleAssetsInitEnd(){
        GetBattleInfoVO();
    }

    /// <summary>
    /// Runs once battle assets are initialized and rebuilds the editor's lists from the live
    /// battle. Objects without a Monster or BattleItem component are left out, so list positions
    /// follow only the kept models.
    /// </summary>
    private void GetBattleInfoVO(){
        CfgBattleVO battleInfo = BattleController.Instance.currentCfgBattleVO;
        mSceneVO.cfgBattleVO = battleInfo;

        //-------------------------------
        int battleId = EditorConfig.sceneVO.battleId;
        
        // For battleId 12 the path is "Stage/Battle12/FG".
        string vcPath = "Stage/Battle"+ battleId +"/"+"FG";
        viewContainer = GameObject.Find(vcPath);
        
        //Monster List
        monsterModelList = new List<Monster>();
        foreach(GameObject obj in BattleController.Instance.monsterList){
            Monster model = obj.GetComponent<Monster>();
            if(model != null) {
                monsterModelList.Add(model);
            }
        }

        //Item List
        itemModelList = new List<BattleItem>();
        foreach(GameObject obj in BattleController.Instance.itemList){
            BattleItem model = obj.GetComponent<BattleItem>();
            if(model != null) {
                itemModelList.Add(model);
            }
        }
    }
    
    /// <summary>
    /// Lists every monster config for the current areaId as entries for the unit review panel. Each
    /// entry shows its name with a color tag; the elite and boss types get their own color tags,
    /// and other types are shown as they are.
    /// </summary>
    void InitMonsterUnitList(){
        List<MonsterVO> MonsterList = GameConfig.GetMonsterByAreaId(EditorConfig.sceneVO.areaId);

        List<EditorUnitListItemVO> unitList = new List<EditorUnitListItemVO>();
        int index = 0;
        int itemTotalNum = MonsterList.Count;
        Debug.Log("======Init Monster Data in [" + EditorConfig.sceneVO.areaId + "] Count: " + itemTotalNum);
        // index is both the loop counter and the stored entry index, so entries are numbered 0, 1,
        // 2 in the order GameConfig returned them.
        for(; index < itemTotalNum; index++){
            MonsterVO vo = MonsterList[index];
            string matchName = "[FFFF00]" + vo.EnName + "[-]";
            string matchType = vo.MonsterType;
            if(vo.MonsterType == "elite") {
                matchType = "[FF33CC]" + vo.MonsterType  + "[-]";
            } else if(vo.MonsterType == "boss") {
                matchType = "[FF0000]" + vo.MonsterType  + "[-]";
            }
            
            string info = matchName + "\n" + matchType;
            EditorUnitListItemVO uInfo = new EditorUnitListItemVO();
            uInfo.id = vo.MonsterId;
            uInfo.index = index;
            uInfo.title = "Unit ID: " + uInfo.id;
            uInfo.info = info;
            uInfo.type = EditorUnitListItemVO.Type.Monster;
            unitList.Add(uInfo);
        }

        // An area with no monsters logs a warning and opens no panel.
        if(unitList.Count > 0) {
            guiRoot.ShowUI("UnitReviewPanel", unitList);   
        } else {
            Debug.LogWarning("====> No Monster in this Area !!!");
        }
    }

    /// <summary>
    /// Builds review panel entries for the fixed item id list in StageEditorConst. Ids with no
    /// battle item config are logged and skipped.
    /// </summary>
    void InitItemUnitList(){
        Debug.Log("======Init Item Data ======");

        List<EditorUnitListItemVO> unitList = new List<EditorUnitListItemVO>();
        int itemTotalNum = StageEditorConst.ItemIdList.Count;
        int index = 0;
        for(; index < itemTotalNum; index++){
            int itemId = StageEditorConst.ItemIdList[index];
            BattleItemVO vo = GameConfig.GetBattleItemById(itemId);
            if(vo == null) {
                Debug.Log("===>Can't find item: " + itemId);
                continue;
            }
            EditorUnitListItemVO uInfo = new EditorUnitListItemVO();
            string matchName = "[FFFF00]" + vo.Name + "[-]";
            string matchType = vo.Type;
            if(matchType == "item") {
                matchType = "[00FF00]" + vo.Type  + "[-]";
            } else if(matchType == "trap") {
                matchType = "[FF0000]" + vo.Type  + "[-]";
            } else if (matchType == "block"){
                matchType = "[FF9933]" + vo.Type  + "[-]";
            }
            string info = matchName + "\n" + matchType;
            uInfo.id = vo.Id;
            // The source list index is stored, so skipped ids leave gaps. If the second of three
            // ids is missing, the entries get indices 0 and 2.
            uInfo.index = index;
            uInfo.title = "Item: " + uInfo.id;
            uInfo.info = info;
            uInfo.type = EditorUnitListItemVO.Type.Item;
            unitList.Add(uInfo);
        }
        // The panel is shown even when every id was skipped and the list is empty.
        guiRoot.ShowUI("UnitReviewPanel", unitList);
    }

    /// <summary>
    /// curSelectedObj is set before GetGameObjectType runs, because for ground or platform hits
    /// that method replaces it with the hit's parent, and SelectItemTarget must then read the
    /// parent.
    /// </summary>
    void OnObjectSelected(GameObject target){
        if(target != null) {
            curSelectedObj = target;
            ObjectType gType = GetGameObjectType(target);
            switch(gType){
                case ObjectType.Monster:
                    SelectMonsterTarget();
                    break;
                case ObjectType.Item:
                    SelectItemTarget();
                    break;
                case ObjectType.StartPoint:
                    SelectStartPoint();
                    break;
            }
        }
    }
    
    /// <summary>
    /// Checks run in a fixed order, so an object with both a Monster and a BattleItem counts as a
    /// Monster. Objects tagged "ground" (unless named "FG") or "platform" count as Items. As a side
    /// effect, such a hit moves the selection to its parent object.
    /// </summary>
    public static ObjectType GetGameObjectType(GameObject target){
        if(target.GetComponent<Monster>() != null) {
            return ObjectType.Monster;
        } else if(target.GetComponent<BattleItem>() != null) {
            return ObjectType.Item;
        } else if(target.GetComponent<StartPoint>() != null) {
            return ObjectType.StartPoint;
        } else if(target.tag == "ground" && target.name != "FG") {
            Instance.curSelectedObj = target.transform.parent.gameObject;
            return ObjectType.Item;
        } else if(target.tag == "platform") {
            Instance.curSelectedObj = target.transform.parent.gameObject;
            return ObjectType.Item;
        }
        
        return ObjectType.Unknown;
    }

    /// <summary>
    /// Makes the selected monster editable even when it is not registered. A missing VO is replaced
    /// by an empty one, and a model not in monsterModelList is appended. With 5 listed monsters the
    /// new one gets Id 6. Then the unit settings panel opens and receives the object through an
    /// event.
    /// </summary>
    void SelectMonsterTarget(){
        Monster model = curSelectedObj.GetComponent<Monster>();

        curMonsterVO = model.cfgMonsterVO;
        if(curMonsterVO == null) {
            Debug.Log("---------------Can't Find VO in view: " + model.name);
            curMonsterVO = new CfgMonsterVO();
            model.cfgMonsterVO = curMonsterVO;
        }

        int model_index = monsterModelList.IndexOf(model);
        if(model_index == -1) {
            Debug.Log("---------------Can't Find View in list: ");
            monsterModelList.Add(model);
            model_index = monsterModelList.Count;
            curMonsterVO.Id = model_index;
        }

        guiRoot.HideAll();
        guiRoot.ShowUI("UnitSettingPanel");
        EditorEventManager.FireEvent("select_monster_object",curSelectedObj);
    }

    /// <summary>
    /// Item counterpart of SelectMonsterTarget. A fresh VO gets Scale 1 and ItemId 1, and an
    /// unlisted model is appended with Id equal to the new list count.
    /// </summary>
    void SelectItemTarget(){
        BattleItem model = curSelectedObj.GetComponent<BattleItem>();
        
        curItemVO = model.cfgItemVO;
        if(curItemVO == null) {
            Debug.Log("---------------Can't Find VO in view: " + model.name);
            curItemVO = new CfgItemVO();
            curItemVO.Scale = 1;
            curItemVO.ItemId = 1;           //default item Id
            model.cfgItemVO = curItemVO;
        }
        
        int model_index = itemModelList.IndexOf(model);
        if(model_index == -1) {
            Debug.Log("---------------Can't Find View in list: ");
            itemModelList.Add(model);
            model_index = itemModelList.Count;
            curItemVO.Id = model_index;
        }
        guiRoot.HideAll();
        guiRoot.ShowUI("ItemSettingPanel");
        EditorEventManager.FireEvent("select_item_object",curSelectedObj);
    }

    void SelectStartPoint(){
    }

    /// <summary>
    /// Starts a drag only when the selection carries a Monster, BattleItem or StartPoint component.
    /// The battle touch manager stays locked until OnDragOver, so the battle view does not also
    /// react to the drag.
    /// </summary>
    void OnDragStart(GameObject target){
        if(curSelectedObj != null) {
            if(curSelectedObj.GetComponent<Monster>() != null || 
               curSelectedObj.GetComponent<BattleItem>() != null ||
               curSelectedObj.GetComponent<StartPoint>() != null){

                battleTM.touchLock = true;
                Debug.Log("Press Target: " + curSelectedObj.name);
                ObjectSelector.StartDrag(curSelectedObj);
            }
        }
    }
    
    /// <summary>
    /// Ends the drag by unlocking battle touch and clearing the selection; the next edit needs a
    /// new selection.
    /// </summary>
    void OnDragOver(GameObject target){
        if(curSelectedObj != null) {
                battleTM.touchLock = false;
                curSelectedObj = null;
        }
    }
    
    //Drop Select Target
    void LostDragTarget(){
        guiRoot.HideUI("UnitSettingPanel");
    }

    #region MONSTER
    /// <summary>
    /// Builds a level 1, scale 1 monster config at the origin with default rank levels, has
    /// BattleController spawn it, registers its model and selects it. The caller gets the spawned
    /// object back.
    /// </summary>
    GameObject AddMonsterToScene(int monsterId){
        Debug.Log("===> Add Monster ["+monsterId+"]");
        CfgMonsterVO monster = new CfgMonsterVO();

        monster.MonsterId = monsterId;
        monster.Level = 1;
        // The new Id is one past the count before the add, so three monsters give Id 4 here, and a
        // later removal renumbers the list from 1.
        monster.Id = monsterModelList.Count + 1;
        monster.PosX = 0;
        monster.PosY = 0;
        monster.PosZ = 0;
        monster.Scale = 1;
        
        // A new VO is filled with the default rank list, made into a string by
        // UTools.IntListToString, whenever its RankLevel is null or empty.
        if(string.IsNullOrEmpty(monster.RankLevel)){
            monster.RankLevel = UTools.IntListToString(CfgMonsterVO.GetDefaultRankLevelList());
        }
        
        GameObject target = BattleController.Instance.EditorAddMonster(monster);
        Monster model = target.GetComponent<Monster>();
        model.cfgMonsterVO = monster;
        monsterModelList.Add(model);
        curSelectedObj = target;
        
        return target;
    }

    /// <summary>
    /// Spawns a monster of the same type and then gives it a copy of the source VO, so later edits
    /// to one do not change the other. The Id is then set to the list count, which is the new
    /// monster's position plus one.
    /// </summary>
    void CopyMonster(GameObject target){
        Monster oldModel = target.GetComponent<Monster>();
        GameObject newTarget = AddMonsterToScene(oldModel.cfgMonsterVO.MonsterId);
        Monster newModel = newTarget.GetComponent<Monster>();
        newModel.cfgMonsterVO =  oldModel.cfgMonsterVO.GetCopyVO();
        newModel.cfgMonsterVO.Id = monsterModelList.Count;
        newModel.dropItemVO = oldModel.dropItemVO;
        // The copy sits half a unit left and up from the source so both stay visible and
        // selectable.
        newTarget.transform.position = target.transform.position + new Vector3(-0.5f, 0.5f, 0);
        newTarget.transform.localScale = target.transform.localScale;
        curSelectedObj = newTarget;
    }

    /// <summary>
    /// Replaces a monster with one of another type while keeping its config, position and scale.
    /// The new model takes the old VO object itself, with MonsterId changed, and the old one is
    /// removed, which renumbers all Ids. SelectMonsterTarget then acts on the new object, which
    /// AddMonsterToScene left in curSelectedObj.
    /// </summary>
    void ResetMonster(int newId, Monster oldModel){
        GameObject newTarget = AddMonsterToScene(newId);
        if(newTarget != null) 
        {
            Monster newModel = newTarget.GetComponent<Monster>();
            newModel.cfgMonsterVO = oldModel.cfgMonsterVO;
            newModel.cfgMonsterVO.MonsterId = newId;
            newModel.monsterId = newId;
            newTarget.transform.position = oldModel.gameObject.transform.position;
            newTarget.transform.localScale = oldModel.gameObject.transform.localScale;
            RemoveMosnter(oldModel.gameObject);
            
            SelectMonsterTarget();
        }else {
            Debug.Log("Can't Create Monster: [" + newId + "] Model ["+oldModel+"]");
        }
    }
    
    /// <summary>
    /// Destroys the monster only if it is registered, then renumbers every remaining monster from
    /// 1. Removing the second of Ids 1 to 4 leaves Ids 1, 2, 3. A target without a Monster
    /// component is ignored.
    /// </summary>
    void RemoveMosnter(GameObject target){
        Monster model = target.GetComponent<Monster>();
        if(model != null){
            int index = monsterModelList.IndexOf(model);
            if(index > -1) {
                monsterModelList.Remove(model);
                Destroy(model.gameObject);
            }

            for(int i = 0, n = monsterModelList.Count; i<n; i++){
                model = monsterModelList[i];
                model.cfgMonsterVO.Id = i + 1;
            }
        }
    }
    #endregion

    /// <summary>
    /// Eases the game camera over 0.5 s to the selected object. Callers run it 0.2 s after a spawn
    /// or copy, through Invoke.
    /// </summary>
    private void TraceSelectedObject(){
        if(curSelectedObj != null) {
            Vector3 tPos = curSelectedObj.transform.position;
            Debug.Log("++++++++++++MoveTo: " + tPos);
            gameCamera.StartMoveTo(tPos, 0.5f, null, iTween.EaseType.linear, true);
        }
    }
    
    #region ITEM
    /// <summary>
    /// Item counterpart of AddMonsterToScene. It sets no Id on the new VO, and it also writes the
    /// item id onto the model itself.
    /// </summary>
    GameObject AddItemToScene(int itemId){
        Debug.Log("------------------Add Item ["+ itemId +" ]-------------------");
        CfgItemVO item = new CfgItemVO();
        item.ItemId = itemId;
        item.Scale = 1;
        item.PosX = 0;
        item.PosY = 0;
        item.PosZ = 0;
        
        if(string.IsNullOrEmpty(item.RankLevel)){
            item.RankLevel = UTools.IntListToString(CfgItemVO.GetDefaultRankLevelList());
        }
        
        GameObject target = BattleController.Instance.EditorAddItem(item);
        BattleItem model = target.GetComponent<BattleItem>();
        model.cfgItemVO = item;
        model.itemId = item.ItemId;
        itemModelList.Add(model);
        curSelectedObj = target;
        
        return target;
    }
    
    /// <summary>
    /// Spawns an item of the same id and gives it a copy of the source VO, offset half a unit left
    /// and up, with the source's scale. The copied VO keeps the source's Id.
    /// </summary>
    void CopyItem(GameObject target){
        BattleItem oldModel = target.GetComponent<BattleItem>();
        int itemId = oldModel.cfgItemVO.ItemId;
        GameObject newTarget = AddItemToScene(itemId);
        BattleItem newModel = newTarget.GetComponent<BattleItem>();
        newModel.cfgItemVO = oldModel.cfgItemVO.GetCopyVO();
        
        newTarget.transform.position = target.transform.position + new Vector3(-0.5f, 0.5f, 0);
        newTarget.transform.localScale = target.transform.localScale;
        curSelectedObj = newTarget;
    }
    
    /// <summary>
    /// Destroys the item only if it is registered, then renumbers the remaining items from 1 in
    /// list order.
    /// </summary>
    void RemoveItem(GameObject target){
        BattleItem model = target.GetComponent<BattleItem>();
        if(model != null){
            int index = itemModelList.IndexOf(model);
            if(index > -1) {
                itemModelList.Remove(model);
                Destroy(model.gameObject);
            }
            
            for(int i = 0, n = itemModelList.Count; i<n; i++){
                model = itemModelList[i];
                model.cfgItemVO.Id = i + 1;
            }
        }
    }
    #endregion
    /// <summary>
    /// Rounds each axis to two decimals by formatting and parsing again, so 1.236 becomes 1.24 in
    /// the saved JSON.
    /// </summary>
    CfgPosVO GetPosVO(Vector3 pos){
        CfgPosVO posVO = new CfgPosVO();
        posVO.PosX = double.Parse(pos.x.ToString("F2"));
        posVO.PosY = double.Parse(pos.y.ToString("F2"));
        posVO.PosZ = double.Parse(pos.z.ToString("F2"));
        return posVO;
    }
    
    /// <summary>
    /// data must be a boxed int matching a StartPoint.Type value. The marker is placed at that
    /// start position with z set to -20, the camera eases to it, and the panel gets the marker
    /// through an event.
    /// </summary>
    void ShowStartPos(object data){
        StartPoint script = StartPointObject.GetComponent<StartPoint>();
        script.type = (StartPoint.Type)((int)data);
        script.gameObject.SetActive(true);
        Vector3 posMark = Vector3.zero;
        switch(script.type){
            case StartPoint.Type.Hero:
                posMark = BattleController.Instance.heroStartPos;
                break;
            case StartPoint.Type.BindL:
                posMark = BattleController.Instance.bindPosL;
                break;
            case StartPoint.Type.BindR:
                posMark = BattleController.Instance.bindPosR;
                break;
        }
        script.transform.position = new Vector3(posMark.x, posMark.y, -20);
        
        gameCamera.StartMoveTo(script.transform.position, 0.5f, null, iTween.EaseType.linear, true);
        EditorEventManager.FireEvent("select_start_pos_object", StartPointObject);
    }
    
    /// <summary>
    /// Writes the marker's x and y back to the matching BattleController start position with z set
    /// to -1, then hides the marker. Types other than Hero, BindL and BindR change nothing.
    /// </summary>
    void SaveStartPos(){
        StartPoint script = StartPointObject.GetComponent<StartPoint>();
        Vector3 pos = new Vector3(script.transform.position.x, script.transform.position.y, -1);
        switch(script.type){
            case StartPoint.Type.Hero:
                BattleController.Instance.heroStartPos = pos;
                break;
            case StartPoint.Type.BindL:
                BattleController.Instance.bindPosL= pos;
                break;
            case StartPoint.Type.BindR:
                BattleController.Instance.bindPosR = pos;
                break;
        }
        StartPointObject.SetActive(false);
    }
    
    /// <summary>
    /// Only monsters and items are removed. Ground and platform hits resolve to Item, so their
    /// parent is passed to RemoveItem, which ignores it if it has no BattleItem.
    /// </summary>
    void OnDeleteObject(GameObject target){
        ObjectType gType = GetGameObjectType(target);
        switch(gType){
            case ObjectType.Monster:
                RemoveMosnter(target);
                break;
            case ObjectType.Item:
                RemoveItem(target);
                break;
        }
    }
    
    /// <summary>
    /// Serializes the battle's current monster and item VOs, start positions, resource id and
    /// background id as JSON. The same text is written to "battle_&lt;battleId&gt;.txt" under two
    /// folders.
    /// </summary>
    void SaveJSONData(){
        //--------------------Battle Cfg------------------------
        CfgBattleVO bData = new CfgBattleVO();
        bData.BattleId = EditorConfig.sceneVO.battleId;
        bData.MonsterList = GetMonsterVOList(monsterModelList);
        bData.ItemList = GetItemVOList(itemModelList);
        bData.HeroStartPos = GetPosVO(BattleController.Instance.heroStartPos);
        bData.BindPosL = GetPosVO(BattleController.Instance.bindPosL);
        bData.BindPosR = GetPosVO(BattleController.Instance.bindPosR);
        bData.Version = "0.2.1";
        
		bData.ResourceId = EditorConfig.sceneVO.resourceId;
		bData.BgId = EditorConfig.sceneVO.bgId;

        string outStr = LitJson.JsonMapper.ToJson(bData);
        string fileName = "battle_" + EditorConfig.sceneVO.battleId;
        string path = "File/bundle_cfg_battle/";
        UFile.WriteFile(outStr, fileName, "txt", path);
        Debug.Log(">>>>>>>>>>>Save Battle Json " + path + fileName + ".txt");

        //Outpu to Resources
        path = "Resources/BattleCFG/";
        UFile.WriteFile(outStr, fileName, "txt", path);
        Debug.Log(">>>>>>>>>>>Save Battle Json " + path + fileName + ".txt");
    }

    /// <summary>
    /// Returns the models' own VO objects rather than copies, so the saved JSON reflects every edit
    /// made through them.
    /// </summary>
    List<CfgMonsterVO> GetMonsterVOList(List<Monster> source){
        List<CfgMonsterVO> retList = new List<CfgMonsterVO>();
        for(int i = 0,n = source.Count; i< n ; i++){
            retList.Add(source[i].cfgMonsterVO);
        }
        
        return retList;
    }
    
    List<CfgItemVO> GetItemVOList(List<BattleItem> source){
        List<CfgItemVO> retList = new List<CfgItemVO>();
        for(int i = 0,n = source.Count; i< n ; i++){
            retList.Add(source[i].cfgItemVO);
        }
        
        return retList;
    }

    /// <summary>
    /// Central dispatcher for UI events. Each case casts data to the type that event carries, so a
    /// sender passing another type throws an invalid cast.
    /// </summary>
    void OnEvent(string type, object data){
        switch(type){
            case "show_ui":                   
                string panelName = (string)data;
                guiRoot.HideAll();
                guiRoot.ShowUI(panelName);
                // Going back to the start panel tears down the edit session, so the hotkey
                // listener and battle controller must be rebuilt by InitEditScene.
                if(panelName == "EditorStartPanel"){
                    DestroyKeyListener();
                    battleController.Dispose();
                }
                break;

            case "hide_ui":
                guiRoot.HideUI((string)data);
                break;
            
            //-----Monster-------
            case "add_monster":
                InitMonsterUnitList();
                break;

            case "select_monster_id":
                int id = (data as EditorUnitListItemVO).id;
                AddMonsterToScene(id);
                // The camera move waits 0.2 s after the spawn.
                Invoke("TraceSelectedObject",0.2f);

                break;
                
            case "delete_monster":
                RemoveMosnter((GameObject)data);
                guiRoot.HideAll();
                guiRoot.ShowUI("EditorMenuPanel");
                break;

            //---- Item ----
            case "add_item":
                Debug.Log("Add Item To=====>"+EditorConfig.sceneVO.areaId);
                InitItemUnitList();
                break;
            
            case "select_item_id":
                int itemId = (data as EditorUnitListItemVO).id;
                AddItemToScene(itemId);
                Invoke("TraceSelectedObject",0.2f);
                break;
                
            case "delete_item":
                RemoveItem((GameObject)data);
                guiRoot.HideAll();
                guiRoot.ShowUI("EditorMenuPanel");
                break;
            
            //-------------System----------------
            case "save_config":
                SaveJSONData();
                break;
            
            case "show_start_pos":
                ShowStartPos(data);
                break;
            
            case "save_start_pos":
                SaveStartPos();
                break;
            
            case "delete_selected_object":
                if(curSelectedObj != null) {
                    OnDeleteObject(curSelectedObj);
                    guiRoot.HideAll();
                    guiRoot.ShowUI("EditorMenuPanel");
                }
                break;
                
            case "duplicate_selected_object":
                if(curSelectedObj != null) {
                    ObjectType gType = GetGameObjectType(curSelectedObj);
                    switch(gType){
                        case ObjectType.Monster:
                            CopyMonster(curSelectedObj);
                            break;
                        case ObjectType.Item:
                            CopyItem(curSelectedObj);
                            break;
                    }
                    Invoke("TraceSelectedObject",0.2f);
                }
                break;
                
            case "reset_selected_object":
                // data is unboxed to int before the null check, so it must be an int even when
                // nothing is selected. The Item case does nothing.
                int newId = (int)data;
                Debug.Log("Reset Select Object: " + curSelectedObj);
                if(curSelectedObj != null) {
                    ObjectType gType = GetGameObjectType(curSelectedObj);
                    switch(gType){
                        case ObjectType.Monster:
                            Debug.Log("Reset Monster" + newId);
                            Monster model = curSelectedObj.GetComponent<Monster>();
                            ResetMonster(newId,model);
                            
                            break;
                        case ObjectType.Item:
                            break;
                    }
                    Invoke("TraceSelectedObject",0.2f);
                }
                break;
            
            // Starting, starting a boss battle and restarting all rebuild the scene the same way.
            case "start_edit_battle":
            case "start_edit_boss_battle":
            case "restart_game":
                InitEditScene();

                guiRoot.HideAll();
                guiRoot.ShowUI("EditorMenuPanel");
                break;
            
            case "delete_all_selected_objects":
                OnDeleteAllSelectedObjects((List<GameObject>)data);
                guiRoot.HideAll();
                guiRoot.ShowUI("EditorMenuPanel");
                break;

            case "cancel_selected_objects":
                OnCancelSelectedObjects((List<GameObject>)data);
                guiRoot.HideAll();
                guiRoot.ShowUI("EditorMenuPanel");
                break;
        }
    }

    /// <summary>
    /// Destroys any previous listener first, so at most one KeyListener object exists at a time.
    /// </summary>
    void MakeKeyListener(){
        DestroyKeyListener();
        GameObject go = new GameObject();
        go.name = "KeyListener";
        keyListener = go.AddComponent<HotkeyListener>();
    }
    
    void DestroyKeyListener(){
        if(keyListener != null) {
            Destroy(keyListener.gameObject);
            keyListener = null;
        }
    }

    #region MOUSE AND SELCTION
    /// <summary>
    /// A drag starts box selection only while left Shift is held and a key listener exists. Before
    /// an edit scene starts, or after returning to the start panel, drags never box-select. Battle
    /// touch stays locked until DragEnd.
    /// </summary>
    void OnEditorGesture(EditorTouchManager.Gesture gesture){
        switch(gesture){
            case EditorTouchManager.Gesture.Down:
                break;
            case EditorTouchManager.Gesture.DragStart:
                if(keyListener != null && keyListener.IsKeyDown(KeyCode.LeftShift)) {
                    Debug.Log(">>>>>>>>> Mouse Drag");
                    isOnMouseSelection = true;
                    battleTM.touchLock = true;
                    selectionBox.OnDragStart(editorTM.dragStartPos);
                    guiRoot.HideAll();
                }
                break;
            case EditorTouchManager.Gesture.DragMove:
                if(isOnMouseSelection) {
                    selectionBox.OnDragMove(editorTM.dragDelta);
                }
                break;
            case EditorTouchManager.Gesture.DragEnd:
                if(isOnMouseSelection){
                    isOnMouseSelection = false;
                    battleTM.touchLock = false;
                    selectionBox.OnDragEnd();
                }
                
                break;
        }
    }

    //初始化选框
    void InitSelectionBox(){
        if(selectionBox == null) {
            selectionBox = resManager.GetSelectionBox();
            selectionBox.onSelectionOver = OnSelectionOver;
            selectionBox.Init();
        }

        selectionBox.Reset();
        selectionBox.SetLocalPos(Vector3.zero);
        selectionBox.SetSize(0,0);
    }

    //选框完成事件
    void OnSelectionOver(List<GameObject> selection){
        // An empty box does nothing. One object takes the single-selection path. Two or more are
        // marked and handed to the group panel.
        int selectionNum = selection.Count;
        if(selectionNum < 1) {
            Debug.Log("Empty Selection");
            return;
        }

        if(selectionNum == 1){
            OnObjectSelected(selection[0]);
        }else {
            SetMarkToSelectedObjects(selection,true);
            guiRoot.HideAll();
            guiRoot.ShowUI("EditorGroupSetPanel");
            EditorEventManager.FireEvent("select_multi_objects", selection);
        }
    }
    
    //删除所有的对象
    void OnDeleteAllSelectedObjects(List<GameObject> selection){
        // Marks are returned to resManager before their targets are deleted. Null entries are
        // skipped, and each deletion renumbers the list. Clear also empties the list the caller
        // passed.
        if(selection != null && selection.Count > 0) {
            SetMarkToSelectedObjects(selection,false);
            for(int i = 0, n = selection.Count; i < n ; i++){
                GameObject target = selection[i];
                if(target != null) {
                    OnDeleteObject(target);
                }
            }
            selection.Clear();
            selection = null;
        }
    }
    
    //不删除所选的对象
    void OnCancelSelectedObjects(List<GameObject> selection){
        SetMarkToSelectedObjects(selection,false);
    }
    
    //Mark选中的对象
    void SetMarkToSelectedObjects(List<GameObject> selection, bool setFlag){
        if(selection != null && selection.Count > 0) {
            for(int i = 0, n= selection.Count; i< n ; i++){
                GameObject target = selection[i];
                EditorSeletedMark mark;
                if(setFlag) {
                    mark = GetSelectedMarkOnTarget(target); 
                    if(mark == null) {
                        mark = resManager.GetSelectedMark();
                        mark.Parent = target.transform;
                    }
                }else {
                    mark = GetSelectedMarkOnTarget(target);
                    if(mark != null) {
                        resManager.SaveSelectedMark(mark);
                    }
                }
            }
        }
    }
    
    EditorSeletedMark GetSelectedMarkOnTarget(GameObject target){
        return target.transform.GetComponentInChildren<EditorSeletedMark>();
    }
    #endregion
    
    /// <summary>
    /// Returns the first child of BattleController whose name contains "Battle", or null when no
    /// child matches.
    /// </summary>
    Transform GetBattleTransform(){
        for(int index = 0, count = BattleController.Instance.transform.childCount; index < count; index++){
            Transform ghildTransform = BattleController.Instance.transform.GetChild(index);
            if(ghildTransform.name.Contains("Battle")){
                return ghildTransform;
            }
        }
        return null;
    }
}
}
