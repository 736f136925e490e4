/*
 * Loads Unity asset bundles through two child BundleLoader objects, with a queue that warms the
 * local cache in the background. The main loader runs one job at a time: a single bundle (Load), a
 * boot preload that only fills the cache (LoadBootBundlesByList), or an ordered queue whose
 * bundles are handed back (LoadQueue). The sub loader drains subLoadQueue in the background.
 * Before each main single or queue request, CheckLoadConflict either pauses the sub loader or
 * defers the main request until the sub load finishes. Whichever main job ends resumes a paused
 * sub loader through StartSubLoad. Failed main loads stop at their current item; the Reload
 * methods retry them after a caller such as the ShowReloadBundleConfirm dialog asks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BundleManager : MonoBehaviour {
    public const long MAX_CACHE_SPACE = 367001600L;						// 缓存空间限制 350MB
    public const float BUNDLE_TIMEOUT = 300.0f;								// Bundle 加载超时时间
    public const string ReloadConfirmInfoTag = "alertConnectionTimeOut"; 	// 重载资源确认框 信息提示 Tag

    #region 静态常量 数据
    /// <summary>
    /// Read only inside Init, so changing it after the first Instance access does not change the
    /// cache limit.
    /// </summary>
    public static bool LIMIT_CACHE_SPACE = true; 							// Bundle缓存空间限制

    #endregion



    #region 事件回调 定义
    public delegate void OnLoadOverHandler(int code, string msg, AssetBundle bundle);
    public delegate void OnLoadingProgressHandler(float percent);
    public delegate void OnPreloadOverHandler(int code, string msg);
    public delegate void OnLoadQueueOverHandler(int code, string msg, AssetBundle[] bundles);
    public delegate void OnQueueBundleLoadedHandler(AssetBundle bundle);
    public delegate void OnReloadConfirmedDelegate();
    #endregion



    /// <summary>
    /// Sub loader states. Stop and HangUp mean nothing is downloading. Loading becomes NeedHangUp
    /// when a main load starts, or Conflict when the main load wants the same src. Both of those
    /// turn into HangUp once the current sub download ends.
    /// </summary>
    public enum SubLoaderState : int {	// 子Loader 状态定义
        Stop = 0,
        Loading = 1,
        Conflict = 2,
        NeedHangUp = 3,
        HangUp = 4
    }

    /// <summary>
    /// Set by the main load paths and reset to Stop when a job completes. StartLoadSingleBundle
    /// keeps QueueLoading while it is serving a queue.
    /// </summary>
    public enum MainLoaderState : int { 						// 主Loader 状态定义
        Stop = 0,
        SingleLoading = 1,
        QueueLoading = 2,
        BootLoading = 3
    }

    /// <summary>
    /// Chosen per dialog in ShowReloadBundleConfirm and acted on in OnReloadCanceled.
    /// </summary>
    public enum ReloadCancelMode : int {						// Bundle重新加载的取消方案
        Quit = 0,
        Return = 1
    }



    /// <summary>
    /// Compared after a failed reload. With 3, a failure once reloadTime has reached 3 is reported
    /// as RELOAD_FAIL and the counter goes back to 0.
    /// </summary>
    public int reloadTimeMax = 3; 		// Bundle重新加载的最大次数
    /// <summary>
    /// Retries after the first failed sub download. With 2, each background bundle is tried at most
    /// three times before it is dropped.
    /// </summary>
    private int subReloadMax = 2; 		// SubLoader 重新加载Bundle的最大次数

    private static BundleManager instance;
    private Transform tf;
    public OnLoadOverHandler onLoadOver;
    public OnLoadQueueOverHandler onLoadQueueOver;
    public OnQueueBundleLoadedHandler onQueueBundleLoaded;
    public OnLoadingProgressHandler onLoadingProgress;
    public OnPreloadOverHandler onPreloadOver;

    /// <summary>
    /// The main loader serves the single, boot and queue jobs. The sub loader only fills the cache
    /// from subLoadQueue.
    /// </summary>
    private BundleLoader mainLoader;
    private BundleLoader subLoader;
    /// <summary>
    /// Shared by the single, boot and queue paths. It names the bundle the main loader is currently
    /// working on, and OnSubLoadOver uses it to restart a deferred request.
    /// </summary>
    private BundleInfoVO curBundleInfo;
    private List<BundleInfoVO> loadBundleInfoList;
    /// <summary>
    /// Position in loadBundleInfoList. It advances only on success, so a Reload call retries the
    /// same entry.
    /// </summary>
    private int loadIndex;
    private int loadTotal;
    private float queueLoadEndDelay = 0;
    /// <summary>
    /// Kept so that a request deferred by a conflict can be restarted with the same callback.
    /// </summary>
    private BundleLoader.OnBundleLoadedDelegate onBundleLoaded;

    public bool isReload = false;
    /// <summary>
    /// While set, reload attempts set mainLoader.crc to 1. A successful single load clears it and
    /// resets crc to 0.
    /// </summary>
    private bool useCRC = false;
    private int reloadTime = 0;
    /// <summary>
    /// Result code of the most recent main load. The Reload methods read it to decide useCRC.
    /// </summary>
    private int lastLoadCode = 0;
    private bool isOnQueneLoad = false;
    /// <summary>
    /// Collects the bundles of the current queue job. They are kept loaded and passed to
    /// onLoadQueueOver.
    /// </summary>
    private List<AssetBundle> loadedBundleList;

    public OnReloadConfirmedDelegate onReloadConfirmed;
    private ReloadCancelMode reloadCancelMode;

    private SubLoadQueue subLoadQueue;

    private MainLoaderState mainLoaderState = MainLoaderState.Stop;
    private SubLoaderState subLoaderState = SubLoaderState.Stop;
    private BundleInfoVO curSubBundleInfo;
    private int subReloadTime = 0;
    private bool isSubReload = false;
    private bool needSubHangUp = false;
    private bool isOnlyLoadCached = false;

    private AreaLoadManager areaLoadManager;



    /// <summary>
    /// Created lazily on first access: a new "[BundleManager]" GameObject gets this component and
    /// Init runs once.
    /// </summary>
    public static BundleManager Instance {
        get {
            if (instance == null) {
                GameObject obj = new GameObject("[BundleManager]");
                instance = obj.AddComponent<BundleManager>();
                instance.Init();
            }
            return instance;
        }
    }

    public Transform TF {
        get {
            if (tf == null) {
                tf = transform;
            }
            return tf;
        }
    }



    /// <summary>
    /// Applies the cache limit and creates both loaders with the same timeout, parented under this
    /// object. It also takes the AreaLoadManager singleton and parents it here.
    /// </summary>
    private void Init() {
        if (LIMIT_CACHE_SPACE) {
            Caching.maximumAvailableDiskSpace = MAX_CACHE_SPACE;
        }

        mainLoader = BundleLoader.GetLoader(string.Empty);
        mainLoader.name = "MainLoader";
        mainLoader.loadTimeout = BUNDLE_TIMEOUT;
        AddChildObject(mainLoader.gameObject);

        subLoader = BundleLoader.GetLoader(string.Empty);
        subLoader.name = "SubLoader";
        subLoader.loadTimeout = BUNDLE_TIMEOUT;
        AddChildObject(subLoader.gameObject);

        subLoadQueue = new SubLoadQueue();
        subLoadQueue.Init();

        areaLoadManager = AreaLoadManager.Instance;
        areaLoadManager.Parent = TF;
    }

    public void AddChildObject(GameObject obj) {
        obj.transform.parent = TF;
        obj.transform.localPosition = Vector3.zero;
    }

    #region 主Loader 加载逻辑
    // 加载单个Bundle
    private void StartLoadSingleBundle(BundleInfoVO infoVo, BundleLoader.OnBundleLoadedDelegate callback) {
        // A queue job also comes through here, so its QueueLoading state is left unchanged.
        if (mainLoaderState == MainLoaderState.Stop) {
            mainLoaderState = MainLoaderState.SingleLoading;
        }

        lastLoadCode = 0;
        curBundleInfo = infoVo;
        onBundleLoaded = callback;
        // The current info and callback are already stored, so a deferred request can be replayed
        // from OnSubLoadOver.
        if (CheckLoadConflict(infoVo)) {
            Debug.Log("Main Load Conflict: " + infoVo.bundleName);
            return;
        }
        if (isReload == false) {
            // Resources bundles are read from the "Bundle/" folder only on a first attempt. A
            // reload of the same entry falls through to the network path.
            if (infoVo.pirority == BundleInfoVO.LoadPriority.Resources) {
                string path = "Bundle/" + infoVo.bundleName;
                mainLoader.LoadLocalBundle(path, callback);
                return;
            }
        } else {
            // Each pass through here counts one reload attempt. Example: the first retry uses src,
            // and the second retry uses src2 when it is set.
            if (useCRC) {
                mainLoader.crc = 1;
            }
            //逐次加载Bundle
            reloadTime++;
            Debug.Log("------ReloadBundle: [" + reloadTime + "/" + reloadTimeMax + "] : " + infoVo.bundleName);

            //ストリーム読み込む場合（reloadTime>0）
            if (reloadTime > 1
                && string.IsNullOrEmpty(infoVo.src2) == false) {
                mainLoader.LoadBundle(new BundleLoader.LoadRequest(infoVo.src2, infoVo.version, callback));
                return;
            }
        }
        //キャッシュ読み込み
        mainLoader.LoadBundle(new BundleLoader.LoadRequest(infoVo.src, infoVo.version, callback));
    }

    // 单独加载Bundle 回调 ---------
    private void OnSingleBundleLoaded(BundleLoader.LoadInfo loadInfo) {
        // Completion handler for Load. Success clears all reload state. Failure records
        // lastLoadCode so that a later reload can decide on CRC. In both cases the main loader
        // stops and a paused sub loader resumes.
        if (loadInfo.code == LoadInfoCode.SUCCESS) {
            // 复位重载状态
            if (isReload) {
                isReload = false;
                useCRC = false;
                mainLoader.crc = 0;
                reloadTime = 0;
            }
            // 回调返回
            if (onLoadOver != null) {
                if (loadInfo.bundle != null) {
                    // The returned bundle is renamed to the configured bundleName before it
                    // reaches the caller.
                    loadInfo.bundle.name = curBundleInfo.bundleName;
                }
                onLoadOver(LoadInfoCode.SUCCESS, string.Empty, loadInfo.bundle);
            }
        } else {
            if (onLoadOver != null) {
                Debug.Log(">>>>>>>>>> Load Bundle[" + curBundleInfo.bundleId + "] Error: " + loadInfo.error);
                Debug.Log("Bundle src: " + loadInfo.request.url);
                lastLoadCode = loadInfo.code;
                onLoadOver(loadInfo.code, loadInfo.error, null);
            }
            Debug.Log(">>> Load Bundle Fail: " + curBundleInfo.bundleName);
        }
        // The state is reset before resuming the sub loader, so a load started from the callbacks
        // sees the new state.
        mainLoaderState = MainLoaderState.Stop;

        if (subLoaderState == SubLoaderState.HangUp) {
            StartSubLoad();
        }
    }



    // 开始载入启动Bundle
    private void StartLoadBootBundle() {
        // Boot loading skips CheckLoadConflict, so the sub loader keeps running in parallel with
        // it.
        mainLoaderState = MainLoaderState.BootLoading;

        loadIndex = 0;
        loadTotal = loadBundleInfoList.Count;
        LoadNextBootBundle();
    }
    // 载入下一个启动Bundle
    private void LoadNextBootBundle() {
        // Walks loadBundleInfoList by loadIndex. If the list is empty it goes straight to
        // AllBootBundlesLoaded, with no progress call.
        if (loadIndex < loadTotal) {
            curBundleInfo = loadBundleInfoList[loadIndex];

            lastLoadCode = 0;


            //ロケールの時、マニュフェストを読み込まないため、ここですぐに次のバンドルを呼ぶ
            if (curBundleInfo.pirority == BundleInfoVO.LoadPriority.Resources) {
                // Resources entries need no download and are counted as loaded at once.
                OnBootBundleLoaded();
                return;
            } else {
                //Bundle読み込みの前、すでにローカルキャッシュあるかどうか確認する
                if (Caching.IsVersionCached(curBundleInfo.src, curBundleInfo.version)) {
                    // A bundle already cached at this version is counted as done without a
                    // request.
                    OnBootBundleLoaded();
                    return;
                } else {
                    //ここまで到達した場合は、まだバンドルダウンロード必要
                    if (isReload) {
                        if (useCRC) {
                            mainLoader.crc = 1;
                        }
                        reloadTime++;

                        Debug.Log("------ReloadBundle: [" + reloadTime + "/" + reloadTimeMax + "] : " + curBundleInfo.bundleName);
                        //ストリーム読み込む場合（reloadTime>0）
                        if (reloadTime > 1
                            && string.IsNullOrEmpty(curBundleInfo.src2) == false) {
                            mainLoader.LoadBundle(new BundleLoader.LoadRequest(curBundleInfo.src2, curBundleInfo.version, OnBootBundleLoaded));
                            return;
                        }
                    }
                }
            }
            // This covers the first attempt and the first reload: both use src.
            mainLoader.LoadBundle(new BundleLoader.LoadRequest(curBundleInfo.src, curBundleInfo.version, OnBootBundleLoaded));

        } else {
            // Reached once loadIndex equals loadTotal.
            AllBootBundlesLoaded();
        }
    }
    // 启动Bundle加载完成
    private void OnBootBundleLoaded() {
        // 载入资源加载因为没有使用HTTP下载，而且是直接返回的，参数LoadInfo的code没有返回，所以这邊参数用了要自己生成一个返回成功的LoadInfo参数
        BundleLoader.LoadInfo loadInfo = new BundleLoader.LoadInfo();
        // Skipped entries produce no LoadInfo, so a successful one is made up here. Its bundle
        // stays null.
        loadInfo.code = LoadInfoCode.SUCCESS;
        OnBootBundleLoaded(loadInfo);
    }
    private void OnBootBundleLoaded(BundleLoader.LoadInfo loadInfo) {
        // Recorded before branching, so ReloadBootBundles can inspect the failure code.
        lastLoadCode = loadInfo.code;
        if (loadInfo.code == LoadInfoCode.SUCCESS) {
            // 载入成功 继续下一个
            reloadTime = 0;
            isReload = false;
            loadIndex++;
            if (loadInfo.bundle != null) {
                // Boot bundles only need to land in the cache, so each downloaded bundle is
                // unloaded along with its assets.
                loadInfo.bundle.Unload(true);
            }

            // 更新进度条
            if (onLoadingProgress != null) {
                // Example: after the 2nd of 5 entries succeeds, loadIndex is 2 and the reported
                // value is 0.4.
                onLoadingProgress((float)loadIndex / (float)loadTotal);
            }

            LoadNextBootBundle();

        } else {
            // 载入失败 回调失败信息
            Debug.Log("Load Queue Bundle [" + curBundleInfo.bundleId + "] " + curBundleInfo.bundleName + " Error: " + loadInfo.code);

            // On failure the job pauses at this entry. mainLoaderState stays BootLoading, and a
            // paused sub loader stays paused until a later success.
            if (reloadTime >= reloadTimeMax) {
                reloadTime = 0;
                loadInfo.code = LoadInfoCode.RELOAD_FAIL;
            }

            if (onPreloadOver != null) {
                onPreloadOver(loadInfo.code, loadInfo.error);
            }
        }
    }
    // 启动Bundle加载完成回调
    private void AllBootBundlesLoaded() {
        // Frees assets left over from the unloaded boot bundles before the job reports success.
        Resources.UnloadUnusedAssets();
        mainLoaderState = MainLoaderState.Stop;
        if (onPreloadOver != null) {
            onPreloadOver(LoadInfoCode.SUCCESS, string.Empty);
        }

        if (subLoaderState == SubLoaderState.HangUp) {
            StartSubLoad();
        }
    }



    // 开始队列加载Bundle
    private void StartLoadQueueBundle() {
        // A new list is created for each job, so bundles from an earlier job never mix in.
        loadedBundleList = new List<AssetBundle>();
        mainLoaderState = MainLoaderState.QueueLoading;
        loadIndex = 0;
        loadTotal = loadBundleInfoList.Count;
        LoadNextQueueBundle();
    }
    // 载入下一个队列Bundle
    private void LoadNextQueueBundle() {
        if (loadIndex < loadTotal) {
            curBundleInfo = loadBundleInfoList[loadIndex];
            // Goes through StartLoadSingleBundle, so queue items also get conflict checks and the
            // src/src2 reload choice.
            StartLoadSingleBundle(curBundleInfo, OnQueueBundleLoaded);
        } else {
            AllQueueBundlesLoaded();
        }
    }
    // 队列Bundle加载完成回调
    private void OnQueueBundleLoaded(BundleLoader.LoadInfo loadInfo) {
        lastLoadCode = loadInfo.code;
        if (loadInfo.code == LoadInfoCode.SUCCESS) {
            // 载入成功 继续下一个
            reloadTime = 0;
            isReload = false;
            loadIndex++;
            if (loadInfo.bundle != null) {
                // Bundles are kept loaded, unlike in boot loading, and are also reported one by
                // one through onQueueBundleLoaded.
                loadInfo.bundle.name = curBundleInfo.bundleName; //获取包名
                loadedBundleList.Add(loadInfo.bundle);
                if (onQueueBundleLoaded != null) {
                    onQueueBundleLoaded(loadInfo.bundle);
                }
            }

            // 更新进度条
            if (onLoadingProgress != null) {
                onLoadingProgress((float)loadIndex / (float)loadTotal);
            }

            if (queueLoadEndDelay > 0) {
                // Invoke schedules the method by name after the delay in seconds. The next item
                // waits that long after each success.
                Invoke("LoadNextQueueBundle", queueLoadEndDelay);
            } else {
                LoadNextQueueBundle();
            }

        } else {
            // 载入失败 回调失败信息
            Debug.Log("Load Queue Bundle [" + curBundleInfo.bundleId + "] " + curBundleInfo.bundleName + " Error: " + loadInfo.code);

            // The job stays in QueueLoading at this index until ReloadQueue is called. The
            // callback gets no bundles.
            if (reloadTime >= reloadTimeMax) {
                reloadTime = 0;
                loadInfo.code = LoadInfoCode.RELOAD_FAIL;
            }

            if (onLoadQueueOver != null) {
                onLoadQueueOver(loadInfo.code, loadInfo.error, null);
            }
        }
    }
    // 队列Bundle加载完成回调
    private void AllQueueBundlesLoaded() {
        Debug.Log("--------AllQueueBundlesLoaded----------");
        mainLoaderState = MainLoaderState.Stop;
        if (onLoadQueueOver != null) {
            onLoadQueueOver(LoadInfoCode.SUCCESS, string.Empty, loadedBundleList.ToArray());
        }

        if (subLoaderState == SubLoaderState.HangUp) {
            StartSubLoad();
        }

        // The caller already received a copy from ToArray, so clearing the list here does not
        // empty that array.
        loadedBundleList.Clear(); //該当エリアのバンドルリストクリアする
    }
    #endregion



    #region 子Loader 载入逻辑

    private void StartSubLoad() {
        // Entry point and loop step of the sub loader. Each finished or skipped item calls back
        // into this method until the queue is empty.
        if (subLoadQueue.Count > 0) {
            subLoaderState = SubLoaderState.Loading;
            OnNextSubLoad();
        } else {
            subLoaderState = SubLoaderState.Stop;
            Debug.Log(">>> Sub Load Queue is Empty, Stop!");
        }
    }

    private void OnNextSubLoad() {
        if (isSubReload == false) {
            // Resources entries and entries already cached are dropped by calling StartSubLoad
            // again, which takes the next item.
            curSubBundleInfo = subLoadQueue.Dequeue();
            if (curSubBundleInfo.pirority == BundleInfoVO.LoadPriority.Resources) {
                StartSubLoad();
                return;
            } else {
                if (Caching.IsVersionCached(curSubBundleInfo.src, curSubBundleInfo.version)) {
                    StartSubLoad();
                    return;
                }
            }
        } else {
            // 载入失败重试
            if (subReloadTime < subReloadMax) {
                subReloadTime++;
                Debug.Log(">>> Retry Sub Load: " + curSubBundleInfo.bundleName);
                Debug.Log(">>> URL : " + curSubBundleInfo.src);
            } else {
                subReloadTime = 0;
                isSubReload = false;
                Debug.Log(">>> Sub Load Retry Fail: " + curSubBundleInfo.bundleName);
                StartSubLoad();
                return;
            }
        }

        // OnSubLoadOver runs when the download ends and decides whether to continue, pause, or
        // replay the main request.
        subLoader.LoadBundle(new BundleLoader.LoadRequest(curSubBundleInfo.src, curSubBundleInfo.version, OnSubLoadOver));
    }

    private void OnSubLoadOver(BundleLoader.LoadInfo loadInfo) {
        if (loadInfo.code == LoadInfoCode.SUCCESS) {
            Debug.Log(">>> Sub Loaded: " + curSubBundleInfo.bundleName);
            // On success the bundle is marked as cached in the queue and then unloaded, because
            // only the cache copy is wanted.
            subLoadQueue.MarkAsCached(curSubBundleInfo);
            isSubReload = false;
            subReloadTime = 0;

            //ユーザーメモリから解放する
            loadInfo.bundle.Unload(true);
            loadInfo.bundle = null;
            loadInfo = null;

        } else {
            Debug.Log(">>> Sub Loaded Fail: " + curSubBundleInfo.bundleName + " code: " + loadInfo.code);
            // The retry happens on the next OnNextSubLoad, which StartSubLoad reaches only while
            // the queue still holds items.
            isSubReload = true;
        }

        // Conflict replays the deferred main request, whose CheckLoadConflict now sees HangUp.
        // NeedHangUp only parks the sub loader. Any other state keeps draining the queue.
        switch (subLoaderState) {
            case SubLoaderState.Conflict:
                subLoaderState = SubLoaderState.HangUp;
                StartLoadSingleBundle(curBundleInfo, onBundleLoaded);
                break;

            case SubLoaderState.NeedHangUp:
                subLoaderState = SubLoaderState.HangUp;
                break;

            default:
                StartSubLoad();
                break;
        }
    }
    #endregion


    // 载入冲突检查
    private bool CheckLoadConflict(BundleInfoVO infoVO) {
        // Runs only while the sub loader is active. Returns true, deferring the main request, when
        // both loaders want the same src. Otherwise it marks the sub loader to pause after its
        // current item.
        if (subLoaderState != SubLoaderState.Stop && subLoaderState != SubLoaderState.HangUp) {
            Debug.Log("SubLoadState: " + subLoaderState);
            if (curSubBundleInfo.src == infoVO.src) {
                subLoaderState = SubLoaderState.Conflict;
                return true;
            } else {
                subLoaderState = SubLoaderState.NeedHangUp;
            }
        }
        return false;
    }


    // ----------------
    //获取该关卡下所有需要读取的包名GUID
    private int[] GetBundleIdListFromStageVO(StageVO stageVo) {
        // Removes duplicates only within one stage, and leaves out ids for which
        // subLoadQueue.CanQueued is false. A null Bundle or AllBundles gives an empty array.
        List<int> result = new List<int>();
        BundleStageVO bundleStageVo = stageVo.Bundle;
        if (bundleStageVo != null && bundleStageVo.AllBundles != null) {
            for (int i = 0, length = bundleStageVo.AllBundles.Length; i < length; i++) {
                int stageBundleId = bundleStageVo.AllBundles[i];
                if (!result.Contains(stageBundleId) && subLoadQueue.CanQueued(stageBundleId)) {
                    result.Add(stageBundleId);
                }
            }
        }
        return result.ToArray();
    }

    //获取指定数组关卡下的包名数组
    private int[] GetBundleIdListFormStageList(int[] stageIdArray) {
        // Unknown stage ids are skipped. Ids shared by several stages can appear more than once in
        // the result.
        List<int> result = new List<int>();
        for (int i = 0, length = stageIdArray.Length; i < length; i++) {
            StageVO stageVo = GameConfig.GetStageById(stageIdArray[i]);
            if (stageVo != null) {
                int[] array = GetBundleIdListFromStageVO(stageVo);
                result.AddRange(array);
            }
        }
        return result.ToArray();
    }

    #region 外部调用
    /// <summary>
    /// The callback is stored in onLoadOver, shared by all single loads, so a second Load before
    /// the first completes replaces it.
    /// </summary>
    public void Load(string bundleName, OnLoadOverHandler callback) {
        BundleInfoVO infoVo = Global.BootData.GetBundleInfoByName(bundleName);
        onLoadOver = callback;
        if (infoVo != null) {
            StartLoadSingleBundle(infoVo, OnSingleBundleLoaded);
        } else {
            Debug.Log(">>>>> Can't Get Bundle Info VO by Name: " + bundleName);
            // A missing entry is reported at once with NOT_FOUND, and no loader state changes.
            callback(LoadInfoCode.NOT_FOUND, "Can't Get Bundle Info VO by Name: " + bundleName, null);
        }
    }
    public void Load(int bundleId, OnLoadOverHandler callback) {
        BundleInfoVO infoVo = Global.BootData.GetBundleInfoById(bundleId);
        onLoadOver = callback;
        if (infoVo != null) {
            StartLoadSingleBundle(infoVo, OnSingleBundleLoaded);
        } else {
            Debug.Log(">>>>> Can't Get Bundle Info VO by Id: " + bundleId);
            callback(LoadInfoCode.NOT_FOUND, "Can't Get Bundle Info VO by Id: " + bundleId, null);
        }
    }

    /// <summary>
    /// Unknown names are logged and left out, so loadTotal and the progress fractions count only
    /// the entries that were found.
    /// </summary>
    public void LoadBootBundlesByList(string[] nameList, OnPreloadOverHandler loadOverCallback, OnLoadingProgressHandler loadingCallback) {
        onPreloadOver = loadOverCallback;
        onLoadingProgress = loadingCallback;

        int startIndex = 0;
        int total = nameList.Length;
        loadBundleInfoList = new List<BundleInfoVO>();
        for (; startIndex < total; startIndex++) {
            string bundleName = nameList[startIndex];
            BundleInfoVO infoVo = Global.BootData.GetBundleInfoByName(bundleName);
            if (infoVo != null) {
                // This sets the shared info object itself, so its later loads also skip the
                // Resources branch.
                infoVo.pirority = BundleInfoVO.LoadPriority.LocalCache;
                loadBundleInfoList.Add(infoVo);
            } else {
                Debug.Log("Can't Find  Bundle Info [" + bundleName + "] ");
            }
        }
        StartLoadBootBundle();
    }
    public void ReloadBootBundles() {
        // Resumes the boot job at the failed entry, with reload counting and CRC turned on.
        isReload = true;
        useCRC = true;
        //Editorモードおいてアセットバンドルが正しくビルドされてるかどうか
        if (lastLoadCode == 8 || (lastLoadCode == 9 && Application.isEditor)) {
            // For these lastLoadCode values CRC stays off for the retry.
            useCRC = false;
        }
        Debug.Log("lastLoadCode: " + lastLoadCode);
        Debug.Log("Application.isEditor: " + Application.isEditor);
        Debug.Log("UseCRC: " + useCRC);
        LoadNextBootBundle();
    }
    /// <summary>
    /// Same lookup rules as the boot list. The float parameters set the pause between successful
    /// items.
    /// </summary>
    public void LoadQueue(int[] idList, OnLoadQueueOverHandler loadOverCallback, OnLoadingProgressHandler loadingCallback = null, float loadEndDelay = 0.0f) {
        onLoadQueueOver = loadOverCallback;
        onLoadingProgress = loadingCallback;
        // Negative delays are clamped to 0, which means no Invoke.
        queueLoadEndDelay = loadEndDelay > 0 ? loadEndDelay : 0;

        int startIndex = 0;
        int total = idList.Length;
        loadBundleInfoList = new List<BundleInfoVO>();
        for (; startIndex < total; startIndex++) {
            int bundleId = idList[startIndex];
            BundleInfoVO infoVo = Global.BootData.GetBundleInfoById(bundleId);
            if (infoVo != null) {
                loadBundleInfoList.Add(infoVo);
            } else {
                Debug.Log("Can't Find  Bundle Info [" + bundleId + "] ");
            }
        }
        StartLoadQueueBundle();
    }
    public void LoadQueue(string[] nameList, OnLoadQueueOverHandler loadOverCallback, OnLoadingProgressHandler loadingCallback = null, float loadEndDelay = 0.0f) {
        onLoadQueueOver = loadOverCallback;
        onLoadingProgress = loadingCallback;
        queueLoadEndDelay = loadEndDelay > 0 ? loadEndDelay : 0;

        int startIndex = 0;
        int total = nameList.Length;
        loadBundleInfoList = new List<BundleInfoVO>();
        for (; startIndex < total; startIndex++) {
            string bundleName = nameList[startIndex];
            BundleInfoVO infoVo = Global.BootData.GetBundleInfoByName(bundleName);
            if (infoVo != null) {
                loadBundleInfoList.Add(infoVo);
            } else {
                Debug.Log("Can't Find  Bundle Info [" + bundleName + "] ");
            }
        }
        StartLoadQueueBundle();
    }
    /// <summary>
    /// Resumes the queue at loadIndex. Entries that already succeeded stay in loadedBundleList.
    /// </summary>
    public void ReloadQueue() {
        isReload = true;
        useCRC = true;
        //Editorモードおいてアセットバンドルが正しくビルドされてるかどうか
        if (lastLoadCode == 8 || (lastLoadCode == 9 && Application.isEditor)) {
            useCRC = false;
        }
        Debug.Log("lastLoadCode: " + lastLoadCode);
        Debug.Log("Application.isEditor: " + Application.isEditor);
        Debug.Log("UseCRC: " + useCRC);
        LoadNextQueueBundle();
    }

    // 清除本地Bundle缓存
    public void CleanAllBundleCache() {
        // Clears Unity's whole bundle cache, not only the bundles listed here.
        Caching.CleanCache();
    }

    // 显示Bundle重新加载确认提示
    public void ShowReloadBundleConfirm(OnReloadConfirmedDelegate onConfirmed, ReloadCancelMode cancelMode) {
        // The delegate and mode are stored in fields, so only the most recent dialog's choice is
        // kept.
        onReloadConfirmed = onConfirmed;
        reloadCancelMode = cancelMode;
        GUIController.Instance.Confirm(Lang.Get(ReloadConfirmInfoTag), OnReloadConfirmed, OnReloadCanceled, string.Empty, string.Empty);
    }
    // 显示Bundle重新加载确认提示 默认选择：结束APP
    public void ShowReloadBundleConfirm(OnReloadConfirmedDelegate onConfirmed) {
        ShowReloadBundleConfirm(onConfirmed, ReloadCancelMode.Quit);
    }
    // Bundle重新加载确认提示回调
    private bool OnReloadConfirmed(object data) {
        if (onReloadConfirmed != null) {
            onReloadConfirmed();
        }
        return true;
    }
    // Bundle重新加载取消提示回调
    private void OnReloadCanceled(object data) {
        // Quit calls GameController.Instance.Reload(null). Return does nothing and leaves the
        // paused job for the caller.
        switch (reloadCancelMode) {
            case ReloadCancelMode.Quit:
                // 选择结束APP
                Debug.Log("------User Cancel Bundle Reload:: Quit Application !!");
                GameController.Instance.Reload(null);
                break;

            case ReloadCancelMode.Return:
                // 选择返回
                break;
        }
    }
    #endregion


    // 添加子加载队列 - 公开接口
    public void AddSubLoad(int bundleId) {
        // Items added while the sub loader is busy or paused are picked up when it next calls
        // StartSubLoad.
        BundleInfoVO infoVo = Global.BootData.GetBundleInfoById(bundleId);
        subLoadQueue.Enqueue(infoVo);
        if (subLoaderState == SubLoaderState.Stop) {
            StartSubLoad();
        }
    }
    public void AddSubLoad(string bundleName) {
        BundleInfoVO infoVo = Global.BootData.GetBundleInfoByName(bundleName);
        subLoadQueue.Enqueue(infoVo);
        if (subLoaderState == SubLoaderState.Stop) {
            StartSubLoad();
        }
    }
    public void AddSubLoad(int[] idList) {
        for (int i = 0, length = idList.Length; i < length; i++) {
            BundleInfoVO infoVo = Global.BootData.GetBundleInfoById(idList[i]);
            subLoadQueue.Enqueue(infoVo);
        }
        if (subLoaderState == SubLoaderState.Stop) {
            StartSubLoad();
        }
    }
    public void AddSubLoad(string[] nameList) {
        for (int i = 0, length = nameList.Length; i < length; i++) {
            BundleInfoVO infoVo = Global.BootData.GetBundleInfoByName(nameList[i]);
            subLoadQueue.Enqueue(infoVo);
        }
        if (subLoaderState == SubLoaderState.Stop) {
            StartSubLoad();
        }
    }
    // 载入指定区域的相关资源到本地缓存
    public void SubLoadAreaResource(int[] areaIdList) {
        // GetBundleIdListFormAreaVO returns an empty array for an unknown area, so missing ids add
        // nothing.
        List<int> tempArray = new List<int>();
        for (int i = 0, length = areaIdList.Length; i < length; i++) {
            AreaVO areaVo = GameConfig.GetAreaById(areaIdList[i]);
            tempArray.AddRange(GetBundleIdListFormAreaVO(areaVo));
        }
        AddSubLoad(tempArray.ToArray());
    }
    // 载入指定关卡相关资源到本地缓存
    public void SubLoadStageResources(int[] stageIdArray) {
        AddSubLoad(GetBundleIdListFormStageList(stageIdArray));
    }




    #region 区域资源加载接口

    // 加载指定区域所包含的资源配置 
    public void LoadAreaBundlesById(int areaId, OnLoadQueueOverHandler loadOverCallback, OnLoadingProgressHandler loadingCallback = null, float loadEndDelay = 0.0f) {
        // Delegates to AreaLoadManager, which keeps its own loaders apart from mainLoader and
        // subLoader.
        areaLoadManager.LoadAreaBundlesById(areaId, loadOverCallback, loadingCallback);
    }

    // 中断区域资源的加载 
    public void StopLoadAreaBundles(int areaId) {
        areaLoadManager.StopLoaderByAreaId(areaId);
    }

    // 中断所有区域资源的加载
    public void StopLoadAllAreaBundles() {
        areaLoadManager.StopAllLoaders();
    }

    #endregion



    // 校验Bundle是否有版本缓存
    public bool IsVersionCached(string url, int version) {
        return Caching.IsVersionCached(url, version);
    }
    // 校验Bundle是否缓存
    public bool IsBundleCached(BundleInfoVO infoVo, bool autoClean = true) {
        // Server bundles are never reported as cached. LocalCache counts as cached if either URL
        // holds the version.
        switch (infoVo.pirority) {
            case BundleInfoVO.LoadPriority.Server:
                return false;

            case BundleInfoVO.LoadPriority.Resources:
                // Loading the asset is the existence check. autoClean releases it again at once.
                TextAsset textRes = Resources.Load("Bundle/" + infoVo.bundleName) as TextAsset;
                if (textRes != null) {
                    textRes = null;
                    if (autoClean) {
                        Resources.UnloadUnusedAssets();
                    }
                    return true;
                } else {
                    return false;
                }

            case BundleInfoVO.LoadPriority.LocalCache:
                return IsVersionCached(infoVo.src, infoVo.version) || IsVersionCached(infoVo.src2, infoVo.version);

            default:
                return false;
        }
    }

    // 获取某区域所包含的Bundle信息列表
    public List<BundleInfoVO> GetBundleInfoListByAreaId(int areaId) {
        // Each id is resolved through BootData, and the result follows the order of the area's
        // stages.
        AreaVO areaVo = GameConfig.GetAreaById(areaId);
        int[] bundleIdList = GetBundleIdListFormAreaVO(areaVo);
        List<BundleInfoVO> result = new List<BundleInfoVO>();
        for (int i = 0, length = bundleIdList.Length; i < length; i++) {
            result.Add(Global.BootData.GetBundleInfoById(bundleIdList[i]));
        }
        return result;
    }

    // 通过区域VO 获取其下所有关卡需要读取的包名GUID数组
    public int[] GetBundleIdListFormAreaVO(AreaVO areaVo) {
        // A null area gives an empty array. Ids repeated across stages are not removed.
        List<int> result = new List<int>();
        if (areaVo != null) {
            for (int i = 0, length = areaVo.StageList.Count; i < length; i++) {
                int[] array = GetBundleIdListFromStageVO(areaVo.StageList[i]);
                result.AddRange(array);
            }
        }
        return result.ToArray();
    }

    // 校验某区间所对应的Bundle资源是否已经缓存
    public bool CheckAllBundlesCachedByAreaId(int areaId) {
        // An area with no bundles returns true. Each Resources entry here may trigger its own
        // UnloadUnusedAssets.
        List<BundleInfoVO> infoVoList = GetBundleInfoListByAreaId(areaId);
        for (int i = 0, length = infoVoList.Count; i < length; i++) {
            BundleInfoVO infoVo = infoVoList[i];
            if (!IsBundleCached(infoVo)) {
                return false;
            }
        }
        return true;
    }



    #region -------- 导入新版本以后，首次启动游戏的时候，检查有哪部分本地Bundle缺失 -------
    /// <summary>
    /// Switches each Resources entry whose asset is absent over to LocalCache in the shared
    /// BootData list, so later loads download it, and returns their names.
    /// </summary>
    public List<string> GetAllMissingLocalBundleNameList() {
        List<string> list = new List<string>();
        for (int i = 0, count = Global.BootData.BundleInfoList.Count; i < count; i++) {
            BundleInfoVO bundleInfo = Global.BootData.BundleInfoList[i];
            if (bundleInfo.pirority == BundleInfoVO.LoadPriority.Resources && !IsBundleCached(bundleInfo, false)) {
                bundleInfo.pirority = BundleInfoVO.LoadPriority.LocalCache;
                Debug.Log("+++ Missing Local Bundle: " + bundleInfo.bundleName);
                list.Add(bundleInfo.bundleName);
            }
        }
        // The loop checks with autoClean off, so the assets loaded by the checks are released once
        // here.
        Resources.UnloadUnusedAssets();
        return list;
    }
    #endregion
}
