/*
 * Keeps a pool of prefab instances under one lazily created ResourceLoader object, split into an
 * active child at the origin and a cache child far off at (1000,1000,1000). Get loads or reuses an
 * instance from the cache, Pull moves it to the active child and Push moves it back. Each move
 * keeps the local position, so an object sits at the same offset from whichever pool holds it. Get
 * calls Init on first use.
 */
using UnityEngine;

public class ResourceLoader : MonoBehaviour
{
    #region 宣告
    private static ResourceLoader instance; //實例
    private bool isInit = false;        //初始化完成與否

    private Transform poolActive;       //使用中    
    private Transform poolCache;        //未使用    
    #endregion

    #region 取得實例
    public static ResourceLoader Instance
    {
        get
        {
            if (instance == null)
            {
                // Created the first time Instance is read, placed at the cache position.
                instance = new GameObject("ResourceLoader") { transform = { position = new Vector3(1000, 1000, 1000) } }.AddComponent<ResourceLoader>();
            }
            return instance;
        }
    }
    #endregion

    #region 初始化
    public void Init()
    {
        #region 子物件

        if (poolActive == null)
        {
            // Reuses existing scene objects with these names when present and moves them under
            // this loader.
            GameObject pActive = GameObject.Find("pool_active");
            if (pActive == null) pActive = new GameObject("pool_active");
            pActive.transform.position = new Vector3(0, 0, 0);
            poolActive = pActive.transform;
            poolActive.transform.parent = transform;
        }
        if (poolCache == null)
        {
            GameObject pCache = GameObject.Find("pool_cache");
            if (pCache == null) pCache = new GameObject("pool_cache");
            pCache.transform.position = new Vector3(1000, 1000, 1000);
            poolCache = pCache.transform;
            poolCache.transform.parent = transform;
        }
        #endregion
        gameObject.name = GetType().ToString();
        isInit = true;
    }
    #endregion

    #region 使用
    #region 取得
    public GameObject Get(string name) { return Get(name, true); }
    public GameObject Get(string name, bool isPull) { return Get(string.Empty, name, isPull); }
    public GameObject Get(string tag, string name, bool isPull)
    {
        if (!isInit) Init();

        GameObject obj = null;
        // Child names use '_' for '/', so "UI/Button" is stored and looked up as "UI_Button".
        string addr = name.Replace("/", "_");
        // Only direct children of the cache are searched, so an instance already pulled into the
        // active pool is not found and a new one is loaded.
        Transform poolObjTrans = poolCache.FindChild(addr);
        if (poolObjTrans == null)
        {
            Object objAssets = Resources.Load(name);
            if (objAssets == null)
            {
                // Falls back to the Prefab folder: "Button" is tried, then "Prefab/Button".
                objAssets = Resources.Load("Prefab/" + name);
            }
            if (objAssets != null)
            {
                obj = Instantiate(objAssets) as GameObject;
                Vector3 pos = obj.transform.position;
                obj.transform.parent = poolCache;
                // The prefab's own position becomes its offset inside the cache.
                obj.transform.localPosition = pos;
                obj.name = addr;
            }
        }
        else
        {
            obj = poolObjTrans.gameObject;
        }
        if (isPull && obj != null) Pull(obj);
        return obj;
    }
    #endregion

    #region 取出
    public void Pull(GameObject obj)
    {
        // Every name takes the default branch.
        switch (obj.name)
        {
            default:
                {
                    Vector3 pos = obj.transform.localPosition;
                    obj.transform.parent = poolActive;
                    obj.transform.localPosition = pos;
                }
                break;
        }
    }
    #endregion
    #region 回收
    public void Push(GameObject obj)
    {
        switch (obj.name)
        {
            default:
                {
                    Vector3 pos = obj.transform.localPosition;
                    obj.transform.parent = poolCache;
                    obj.transform.localPosition = pos;
                }
                break;
        }
    }
    #endregion
    #endregion
}
