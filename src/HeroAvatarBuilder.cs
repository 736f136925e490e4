/*
 * Builds hero avatars asynchronously: CreateHeroAvatar returns a shell with an empty placeholder
 * body at once, and the real body and weapon come from asset bundles and are swapped in later.
 * AddQueue puts each request in buildQueue and schedules StartBuild, which groups every needed
 * source name by bundle in srcBuildLib and then works through the queue one hero at a time. For
 * each hero the hero bundle is loaded unless its source is already in srcCache, then the weapon
 * bundle likewise, then the body is built and the next hero starts. Only one bundle load is
 * outstanding at a time, because LoadBundle keeps a single callback. When the queue empties, both
 * caches are cleared and onQueueBuildOver receives the number of bundles that failed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroAvatarBuilder : GameAssetBuilderBase {

    /// <summary>
    /// Receives the loader's result code, compared against LoadInfoCode.SUCCESS, and the loaded
    /// bundle.
    /// </summary>
    public delegate void OnBundleLoadedHandler(int code, AssetBundle bundle);
    /// <summary>
    /// Called once per finished run with the number of bundle names that failed to load.
    /// </summary>
    public delegate void OnQueueBuildOverHandler(int loadErrorNum);
    public const float OUTLINE_WIDTH_HERO = 0.01f;
    private const string INSTANCE_NAME = "[HeroAvatarBuilder]";
    private static HeroAvatarBuilder instance;

    private Queue<BuildVO> buildQueue;
    private BattleResourceManager resManager;
    private BundleLoader loader;
    private BundleInfoVO curBundleInfo;

    private AssetBundle weaponBundle;
    private BuildVO curBuildVo;
    private bool isStop = true;
    /// <summary>
    /// Loaded source objects keyed by source name: the hero id as text for bodies, "W" plus the
    /// weapon id for weapons; cleared at the end of each run.
    /// </summary>
    private Dictionary<string, Object> srcCache;
    /// <summary>
    /// Maps a bundle name to the source names pulled from it, so one load of a shared bundle fills
    /// the cache for every queued hero that needs it.
    /// </summary>
    private Dictionary<string, List<string>> srcBuildLib;
    /// <summary>
    /// Holds only the latest callback because LoadBundle overwrites it, so each load must finish
    /// before the next one starts.
    /// </summary>
    private OnBundleLoadedHandler onBundleLoaded;
    public OnQueueBuildOverHandler onQueueBuildOver;
    /// <summary>
    /// Bundle names that failed in the current run; StartBuild recreates it, so its count covers
    /// only that run.
    /// </summary>
    private List<string> loadBundleErrorList;

    public class BuildVO {
        public int heroId;
        public int weaponId;
        public Hero hero;
        public BundleInfoVO weaponBundleInfo;
        public BundleInfoVO heroBundleInfo;

        public AssetBundle heroBundle;
        public AssetBundle weponBundle;

    }

    /// <summary>
    /// Created on first access on a new GameObject, which runs Init once.
    /// </summary>
    public static HeroAvatarBuilder Instance {
        get {
            if (instance == null) {
                GameObject go = new GameObject(INSTANCE_NAME);
                instance = go.AddComponent<HeroAvatarBuilder>();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init() {
        loader = BundleLoader.GetLoader("AvatarLoader");
        AddChildObject(loader.gameObject);
        buildQueue = new Queue<BuildVO>();
        resManager = BattleResourceManager.Instance;
        srcCache = new Dictionary<string, Object>();
    }

    private void LoadBundle(BundleInfoVO infoVO, OnBundleLoadedHandler callback) {
        curBundleInfo = infoVO;
        onBundleLoaded = callback;
        // Resources-priority bundles load from a local path under Bundle/; others load from their
        // src and version.
        if (infoVO.pirority == BundleInfoVO.LoadPriority.Resources) {
            string localPath = "Bundle/" + infoVO.bundleName;
            loader.LoadLocalBundle(localPath, OnBundleLoaded);
        }
        else {
            loader.LoadBundle(infoVO.src, infoVO.version, OnBundleLoaded);
        }
    }

    private void OnBundleLoaded(BundleLoader.LoadInfo loadInfo) {
        if (onBundleLoaded != null) {
            onBundleLoaded.Invoke(loadInfo.code, loadInfo.bundle);
        }
        
    }

    private void SaveSource(string name, Object src) {
        Debug.Log("Save Source: " + name + " : " + src);
        srcCache[name] = src;
    }

    private Object GetSource(string name) {
        if (srcCache.ContainsKey(name)) {
            return srcCache[name];
        }
        return null;
    }

    /// <summary>
    /// Instantiates a new copy of a cached source; when the name is missing or maps to null, it
    /// logs and returns null.
    /// </summary>
    private GameObject GetInstance(string name) {
        Object src = GetSource(name);
        if (src != null) {
            return Instantiate(src) as GameObject;
        }
        else {
            Debug.Log("Source [" + name + "] was null");
        }
        return null;
    }

    /// <summary>
    /// True only when the name is cached with a non-null object, so a failed Load that saved null
    /// does not count as present.
    /// </summary>
    private bool isSourceExist(string srcName) {
        if (srcCache.ContainsKey(srcName)) {
            return srcCache[srcName] != null;
        }
        return false;
    }

    private void InitSrcBuildLib() {
        //将所有需要加载的source根据bundle加入字典分类排好 bundleName => {srcNames}
        srcBuildLib = new Dictionary<string, List<string>>();
        foreach(BuildVO vo in buildQueue) {
            //Hero
            string bundleName = vo.heroBundleInfo.bundleName;
            string srcName = vo.heroId.ToString();
            AddSrctoBuildLib(bundleName, srcName);
            //Weapon
            bundleName = vo.weaponBundleInfo.bundleName;
            srcName = "W" + vo.weaponId.ToString();
            AddSrctoBuildLib(bundleName, srcName);
        }
        
    }

    private void AddSrctoBuildLib(string bundleName, string srcName) {
        // Creates the list on first use and skips names already listed, so a source shared by
        // several queue entries is loaded once per bundle.
        if (!srcBuildLib.ContainsKey(bundleName)) {
            srcBuildLib[bundleName] = new List<string>();
        }

        List<string> srcList = srcBuildLib[bundleName];
        if (!srcList.Contains(srcName)) {
            srcList.Add(srcName);
        }
    }

    private void LoadSrcFromBundle(string bundleName, AssetBundle bundle) {
        if (srcBuildLib.ContainsKey(bundleName)) {
            List<string> srcList = srcBuildLib[bundleName];
            if (srcList == null || srcList.Count <= 0) {
                Debug.Log("Warnning :: Bundle [" + bundleName + "] src list was Empty!!!");
                return;
            }

            //加载Bundle里的所有source
            for (int i = 0, len = srcBuildLib[bundleName].Count; i < len; i++) {
                string srcName = srcList[i];
                Object src = bundle.Load(srcName, typeof(GameObject));
                SaveSource(srcName, src);
            }
        }
        else {
            Debug.Log("Warnning :: Bundle [" + bundleName + "] was not in the srcBuildLib!!!");
        }

    }

    private void StartBuildNextHero() {
        // Each finished or skipped hero comes back here until the queue is empty.
        if (buildQueue.Count > 0) {
            StartBuildHero(buildQueue.Dequeue());
        }
        else {
            AllBuildOver();   
        }
    }

    private void AllBuildOver() {
        // Setting isStop lets the next StartBuild begin a fresh run, and clearing the caches makes
        // that run load its bundles again.
        isStop = true;
        CleanCache();

        Debug.Log(">>> All Avatar Build Over: " + onQueueBuildOver);
        int errorNum = loadBundleErrorList.Count;
        if (onQueueBuildOver != null) {
            onQueueBuildOver.Invoke(errorNum);
        }
    }

    private void StartBuildHero(BuildVO buildVo) {
        curBuildVo = buildVo;
        // A hero queued while the build runs was not listed by InitSrcBuildLib.
        AddSrctoBuildLib(buildVo.heroBundleInfo.bundleName, buildVo.heroId.ToString());
        AddSrctoBuildLib(buildVo.weaponBundleInfo.bundleName, "W" + buildVo.weaponId.ToString());
        LoadHeroBundle();
    }

    private void LoadHeroBundle() {
        Debug.Log("----------Load HeroBundle: " + curBuildVo.heroBundleInfo.bundleName);
        // A body already cached from a shared bundle goes straight to the weapon with no load.
        if (isSourceExist(curBuildVo.heroId.ToString())) {
            LoadWeaponBundle();
            return;
        }
        else {
            curBundleInfo = curBuildVo.heroBundleInfo;
            LoadBundle(curBuildVo.heroBundleInfo, OnHeroBundleLoaded);
        }
    }

    private void OnHeroBundleLoaded(int code, AssetBundle bundle) {
        string bundleName = curBuildVo.heroBundleInfo.bundleName;
        if (code == LoadInfoCode.SUCCESS) {
            // Must run before the unload below, which releases the bundle but leaves the objects
            // already loaded into srcCache usable.
            LoadSrcFromBundle(bundleName, bundle);
            //一定要释放bundle，避免占用内存
            bundle.Unload(false);
            LoadWeaponBundle();
        }
        else {
            Debug.Log("Error: Load Hero Bundle Fail: " + bundleName);
            // A failed hero bundle skips this hero's weapon and build entirely, so the placeholder
            // body stays.
            loadBundleErrorList.Add(bundleName);
            StartBuildNextHero();
        }
    }

    private void LoadWeaponBundle() {
        Debug.Log("----------Load WeaponBundle: " + curBuildVo.weaponBundleInfo.bundleName);
        if (isSourceExist("W" + curBuildVo.weaponId.ToString())) {
            // Both sources are already cached here, so the build and the move to the next hero
            // happen synchronously within this call.
            BuildHeroObject();
            StartBuildNextHero();
        }
        else {
            curBundleInfo = curBuildVo.weaponBundleInfo;
            LoadBundle(curBundleInfo, OnWpBundleLoaded);   
        }
    }

    private void OnWpBundleLoaded(int code, AssetBundle bundle) {
        string bundleName = curBuildVo.weaponBundleInfo.bundleName;
        if (code == LoadInfoCode.SUCCESS) {
            LoadSrcFromBundle(bundleName, bundle);
            //一定要释放bundle，避免占用内存
            bundle.Unload(false);
            BuildHeroObject();
        }
        else {
            Debug.Log("Load Weapon Bundle Fail: " + curBundleInfo.bundleName);
            // On failure no body is built, but the hero bundle's sources stay cached and the queue
            // still moves on below.
            loadBundleErrorList.Add(bundleName);
        }
        StartBuildNextHero();
    }

    private void BuildHeroObject() {
        Hero hero = curBuildVo.hero;

        // Keeps the placeholder's rotation so the new body faces the same way after the swap.
        Quaternion heroBodyRotation = hero.bodyObject.transform.localRotation;
        Destroy(hero.bodyObject);
        
        GameObject heroObject = GetInstance(curBuildVo.heroId.ToString());
        // Must be set before BindWeaponToHero, which looks up the hand bones under
        // hero.bodyObject.
        hero.bodyObject = heroObject;
        SetHeroOutLine(heroObject);
        GameObject weaponObject = GetInstance("W" + curBuildVo.weaponId.ToString());
        BindWeaponToHero(hero, weaponObject);
        heroObject.transform.parent = hero.gameObject.transform;
        heroObject.transform.localPosition = Vector3.zero;
        heroObject.transform.localScale = Vector3.one;
        heroObject.transform.localRotation = heroBodyRotation;

    }

    public void BindWeaponToHero(Hero hero, GameObject weaponObject) {
        int heroId = hero.heroId;
        List<Transform> weaponTransformList = new List<Transform>();

        // Hand bones are found by fixed paths inside the body; either is null if the model lacks
        // that path.
        Transform handR = hero.bodyObject.transform.Find("Root/Body/Arm_R/Arm_R_M/Arm_R_End");
        Transform handL = hero.bodyObject.transform.Find("Root/Body/Arm_L/Arm_L_M/Arm_L_End");

        // The hero id picks the attach point: left hand, right hand, both hands, or the hero root
        // for any id not listed.
        switch (heroId) {
            case 1001:
            case 1002:
            case 1004:
            case 1005:
            case 2001:
            case 2002:
            case 2004:
            case 2005: //Bind to Left Hand
                weaponObject.transform.parent = handL;
                SetWeaponOutline(weaponObject);
                weaponTransformList.Add(weaponObject.transform);
                break;
            case 1003:
            case 1007:
            case 1009:
            case 1010:
            case 2003:
            case 2007:
            case 2009:
            case 2010: //Bind to Right Hand
                Debug.Log("weaponObject: " + weaponObject);
                Debug.Log("handR: " + handR);
                weaponObject.transform.parent = handR;
                SetWeaponOutline(weaponObject);
                weaponTransformList.Add(weaponObject.transform);
                break;
            case 1006:
            case 1008:
            case 2006:
            case 2008: //Both Hand
                int childNum = weaponObject.transform.childCount;
                if (weaponObject.transform.childCount > 0) {
                    Transform childL = null;
                    Transform childR = null;
                    // Children are split by name: one containing "L" goes left, otherwise one
                    // containing "R" goes right; if several match, the last one wins, and a name
                    // with both letters counts as left.
                    foreach (Transform child in weaponObject.transform) {
                        if (child.name.Contains("L")) {
                            childL = child;
                        }
                        else if (child.name.Contains("R")) {
                            childR = child;
                        }
                    }
                    if (childL != null) {
                        childL.parent = handL;
                        weaponTransformList.Add(childL);
                        SetWeaponOutline(childL.gameObject);
                    }
                    if (childR != null) {
                        childR.parent = handR;
                        weaponTransformList.Add(childR);
                        SetWeaponOutline(childR.gameObject);
                    }
                    // The emptied container is destroyed once its halves are moved onto the hands;
                    // a two-handed weapon with no children binds nothing and leaves the list
                    // empty.
                    Destroy(weaponObject);
                }
                break;
            default: //Default
                weaponObject.transform.parent = hero.transform;
                SetWeaponOutline(weaponObject);
                weaponTransformList.Add(weaponObject.transform);
                break;

        }

        // Replaces the hero's list with the transforms actually attached: one, two or none.
        hero.weaponTransformList = weaponTransformList;
    }

    public static void SetWeaponOutline(GameObject obj){
        SetWeaponOutline(obj, OUTLINE_WIDTH_HERO);
    }

    public static void SetWeaponOutline(GameObject obj, float value) {
        UFactory.SetObjectOutLine(obj, value);
    }
    /// <summary>
    /// Outlines only the first active child that has a renderer, then stops; a body with no
    /// children is only logged.
    /// </summary>
    public static void SetHeroOutLine(GameObject obj, float value) {
        Transform bodyScale = obj.transform;
        if (bodyScale.childCount > 0) {
            for (int i = 0; i < bodyScale.childCount; i++) {
                Transform part = bodyScale.GetChild(i);
                if (part.gameObject.activeSelf && part.renderer != null) {
                    UFactory.SetObjectOutLine(part.gameObject, value);
                    return;
                }
            }
        }
        else {
            Debug.Log("Find Hero Body Error: " + obj.name);
        }
    }

    public void SetHeroOutLine(GameObject obj) {
        SetHeroOutLine(obj, OUTLINE_WIDTH_HERO);
    }

    /// <summary>
    /// Returns at once with an empty Body placeholder, which the real body and weapon replace when
    /// the queued build reaches this hero.
    /// </summary>
    public GameObject CreateHeroAvatar(int heroId, int weaponId) {
        GameObject shell = GetUnitShell();
        shell.tag = "hero";
        Hero hero = shell.AddComponent<Hero>();
        hero.heroId = heroId;
        hero.initState = (int)HeroActFSM.States.Avatar;
        GameObject body = new GameObject("Body");
        body.transform.parent = hero.transform;
        body.transform.localPosition = Vector3.zero;
        hero.bodyObject = body;

        AddQueue(hero, weaponId);

        return shell;
    }

    /// <summary>
    /// Bundle infos are resolved now from the ids, so the queue entry carries everything the build
    /// loop needs.
    /// </summary>
    public void AddQueue(Hero hero, int weaponId) {
        BuildVO buildVo = new BuildVO();
        buildVo.hero = hero;
        buildVo.heroId = hero.heroId;
        buildVo.weaponId = weaponId;

        string weaponAssetbundleName = UFactory.GetWeaponBundleNameById(weaponId);
        buildVo.weaponBundleInfo = Global.BootData.GetBundleInfoByName(weaponAssetbundleName);
        Debug.Log(">>>>>> WP name: " + weaponAssetbundleName);
        Debug.Log("Bundle Info: " + buildVo.weaponBundleInfo);
        string heroAssetbundleName = UFactory.GetHeroBundleNameById(hero.heroId);
        buildVo.heroBundleInfo = Global.BootData.GetBundleInfoByName(heroAssetbundleName);
        
        buildQueue.Enqueue(buildVo);
        // Restarting the 0.05 s timer on every call batches a burst of requests into one
        // StartBuild, so InitSrcBuildLib sees them all together.
        if (IsInvoking("StartBuild")) {
            CancelInvoke("StartBuild");
        }
        Invoke("StartBuild", 0.05f);
    }

    /// <summary>
    /// Returns false while a build is running; heroes queued then are still built by the running
    /// loop, which adds their assets to srcBuildLib as each starts.
    /// </summary>
    public bool StartBuild() {
        if (isStop) {
            Debug.Log("------------Start Build Queue Hero----------");
            isStop = false;
            InitSrcBuildLib();
            // InitSrcBuildLib runs before the first dequeue so it sees every queued entry, and
            // each run gets a new error list.
            loadBundleErrorList = new List<string>();
            StartBuildNextHero();
            return true;
        }
        else {
            return false;
        }
    }

    public void CleanCache() {
        srcBuildLib.Clear();
        srcCache.Clear();
    }

}
