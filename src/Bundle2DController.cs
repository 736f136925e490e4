/*
 * Loads 2D asset bundles one at a time from a queue and keeps a GameObject asset found in each for
 * later lookup by name. Add queues a name unless it is already recorded or still queued.
 * LoadBundle takes the next name while no load is in flight and picks a local or remote source
 * from boot data. LoadBundleComplete stores the asset, raises an update_ui_item event and pulls
 * the next name. The name and resource lists are shared by these steps and are recreated on demand
 * after Clean.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bundle2DController : UBehaviour
{
    public delegate bool OnLoadComplete();
    private static Bundle2DController instance;
    
    // 已经存储好的 bundle 列表
    public List<string> loadedBundleList;
    public List<Object> loadedResourceList;
    
    // Bundle 队列
    private Queue loadingBundleList;
    
    private bool isLoading;
    private BundleLoader bundle2DLoader;
    private string currentBundleName;
    
    public static Bundle2DController Instance
    {
        get
        {
            // Created on first access by adding the component to the object named Main, so that
            // object has to exist by then.
            if (instance == null) {
                instance = GameObject.Find("Main").AddComponent<Bundle2DController>();
            }
            return instance;
        }
    }
    
    void Awake()
    {
        loadedResourceList = new List<Object>();
        loadedBundleList = new List<string>();
    }
    
    public override void Init()
    {
        base.Init();
        bundle2DLoader = BundleLoader.GetLoader(string.Empty);
    }
    
    private void LoadBundle()
    {
        // Only one bundle loads at a time; the completion handler clears the flag and calls back
        // in to drain the queue.
        if(isLoading)
            return;
        
        if(loadedResourceList == null) {
            loadedResourceList = new List<Object>();
        }

        if(loadingBundleList.Count > 0)
        {
            string path = loadingBundleList.Dequeue() as string;
            if (IsLoaded(path) == true) {
                LoadBundle();
            }
            
            isLoading = true;
            
            // The name is recorded as loaded before the load finishes. IsLoaded therefore already
            // reports true for the bundle in flight, and Add does not queue a failed bundle again
            // until Clean empties the list.
            loadedBundleList.Add(path);
            currentBundleName = path;
            
            BundleInfoVO bundleInfo = Global.BootData.GetBundleInfoByName(path);
            // Bundles with Resources priority are read from the local Bundle/ path under their
            // name; others are fetched with the src and version from boot data.
            if (bundleInfo.pirority == BundleInfoVO.LoadPriority.Resources) {
                string localBundlePath = "Bundle/" + path;
                bundle2DLoader.LoadLocalBundle(localBundlePath, LoadBundleComplete);
            } else {
                bundle2DLoader.LoadBundle(bundleInfo.src, bundleInfo.version, LoadBundleComplete);
            }
        }
    }
    
    private void LoadBundleComplete(BundleLoader.LoadInfo loaderInfo)
    {
        if(loaderInfo.code == 0)
        {
            loaderInfo.bundle.name = this.currentBundleName;
            
            Object[] assetList = loaderInfo.bundle.LoadAll();
            Object asset = null;
            // When a bundle holds several GameObjects, the last one in LoadAll order is kept, and
            // other asset types are ignored.
            for (int i = 0; i < assetList.Length; i++) {
                if (assetList[i].GetType() == typeof(GameObject)) {
                    asset = assetList[i];
                }
            }
            
            if (asset != null) {
                // Unload(false) releases the bundle but keeps the assets already loaded from it,
                // so the stored asset stays usable.
                loaderInfo.bundle.Unload(false);
                
                if(loadedResourceList == null) {
                    loadedResourceList = new List<Object>();
                }
                
                loadedResourceList.Add(asset);
                SendEvent("update_ui_item", currentBundleName);
            }
            currentBundleName = string.Empty;
        }
        
        // Cleared whether or not the load succeeded, so a failed bundle does not stall the queue.
        isLoading = false;
        
        if(this.loadingBundleList.Count > 0)
            this.LoadBundle();
    }
    
    private bool IsLoaded(string bundleName)
    {
        if(loadedBundleList == null) {
            loadedBundleList = new List<string>();
        }
        
        try {
            // The loaded list holds full bundle names, so the name is compared as given. Names
            // with fewer than four '_' parts throw, get logged, and count as not loaded.
            string result = "Weapon" + bundleName.Split('_')[3];
            foreach(string path in loadedBundleList) {
                if (path == bundleName) {
                    return true;
                }
            }
        } catch (System.Exception ex) {
            Debug.Log("Check 2D Bundle Error: " + ex.Message);
        }
        return false;
    }
    
    public bool IsLoading(string bundleName)
    {
        if(loadingBundleList == null) {
            loadingBundleList = new Queue();
        }
        
        // Checks only names still waiting in the queue; the bundle in flight is covered by
        // IsLoaded.
        foreach(string path in loadingBundleList) {
            if (path == bundleName) {
                return true;
            }
        }
        return false;
    }
    
    public void Add(string bundleName)
    {
        // Add can run before Init, so the loader and both name collections are created here if
        // missing.
        if (bundle2DLoader == null) {
            this.Init();
        }
        
        if(loadingBundleList == null) {
            loadingBundleList = new Queue();
        }
        
        if(loadedBundleList == null) {
            loadedBundleList = new List<string>();
        }
        
        if(!this.IsLoaded(bundleName) && !this.IsLoading(bundleName))
        {
            loadingBundleList.Enqueue(bundleName);
            LoadBundle();
        }
    }
    
    public void Clean(bool unloadAllLoadedObjects = true)
    {
        // Only forgets names and references; assets already handed out are not destroyed, and
        // loadedResourceList is rebuilt on the next access.
        if(loadedBundleList != null && loadedBundleList.Count > 0) {
            loadedBundleList.Clear();
        }
        
        if(loadingBundleList != null && loadingBundleList.Count > 0) {
            loadingBundleList.Clear();
        }
        
        if (loadedResourceList != null) {
            loadedResourceList.Clear();
        }
        loadedResourceList = null;
    }
    
    public Object GetResourceByBundleName(string bundleName)
    {
        Object obj = null;
        if(loadedResourceList == null) {
            loadedResourceList = new List<Object>();
        }
        
        try {
            // The resource name is Weapon followed by the fourth '_' part of the bundle name, so
            // a_b_c_7 looks up Weapon7. A name with fewer parts, or no matching asset, returns
            // null.
            string result = "Weapon" + bundleName.Split('_')[3];
            foreach(Object asset in loadedResourceList) {
                if(asset.name == result) {
                    obj = asset;
                    break;
                }
            }
        } catch (System.Exception ex) {
            Debug.Log("Get 2D Resource Error: " + ex.Message);
        }
        return obj;
    }
    
    public Object GetResourceByName(string objName)
    {
        Object obj = null;
        if (loadedResourceList == null) {
            loadedResourceList = new List<Object>();
        }
        
        try {
            // Exact name match, where the first stored asset with that name wins; null is returned
            // when none matches.
            foreach(Object asset in loadedResourceList) {
                if (asset.name == objName) {
                    obj = asset;
                    break;
                }
            }
        } catch (System.Exception ex) {
            Debug.Log("Get 2D Resource Error: " + ex.Message);
        }
        return obj;
    }
}
