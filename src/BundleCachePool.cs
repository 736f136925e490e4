/*
 * Caches loaded asset bundles by name on a GameObject that also owns one child BundleLoader.
 * LoadBunlde answers from the cache when it can and otherwise fetches from Resources or from the
 * bundle's remote source, reporting through a single stored callback. It never stores results
 * itself, so bundles appear in the cache only through SaveBundle.
 */
using UnityEngine;
using System.Collections.Generic;

public class BundleCachePool : MonoBehaviour
{
	private Dictionary<string, AssetBundle> cachePool;

	public BundleLoader loader = null;
	private BundleInfoVO curBundleInfo;
	public OnBundleLoadedHandler onBundleLoaded;
	public bool isLoading = false;

	/// <summary>
	/// Creates the GameObject and runs Init, so the returned pool is ready for use.
	/// </summary>
	public static BundleCachePool GetCachePool(string name = "")
	{
		GameObject obj = new GameObject (name);
		BundleCachePool pool = obj.AddComponent<BundleCachePool> ();
		pool.Init ();

		return pool;
	}

	public void Init()
	{
		cachePool = new Dictionary<string, AssetBundle> ();
		loader = BundleLoader.GetLoader("Loader [CachePool]");
		AddChildObject (loader.gameObject);

		isLoading = false;
	}

	public void AddChildObject(GameObject obj)
	{
		obj.transform.parent = this.transform;
		obj.transform.localPosition = Vector3.zero;
	}

	public void AddToParentObject(GameObject obj)
	{
		this.transform.parent = obj.transform;
		this.transform.localPosition = Vector3.zero;
	}

	public void SaveBundle(string bundleName, AssetBundle bundle)
	{
		cachePool [bundleName] = bundle;
	}

	public AssetBundle GetBundle(string bundleName)
	{
		if(cachePool.ContainsKey(bundleName))
		{
			return cachePool[bundleName];
		}

		return null;
	}

	public void UnloadBundle(string bundleName, bool unloadAll = false)
	{
		AssetBundle bundle = GetBundle (bundleName);
		
		if (bundle != null) 
		{
			bundle.Unload (unloadAll);
			// The key is kept with a null value, so GetBundle then returns null and the next
			// LoadBunlde loads the bundle again.
			cachePool [bundleName] = null;
		}
	}

	public void CleanCache(bool unloadAll = false)
	{
		foreach (KeyValuePair<string, AssetBundle> kvp in cachePool) 
		{
			AssetBundle bundle = kvp.Value;

			if(bundle != null)
			{
				bundle.Unload (unloadAll);
			}
		}

		cachePool.Clear ();
	}

	public void LoadBunlde(BundleInfoVO bundleInfo, OnBundleLoadedHandler callback)
	{
		curBundleInfo = bundleInfo;
		// Only one callback is held: a second call before the first finishes replaces it, and the
		// earlier result then reaches the new callback.
		onBundleLoaded = callback;

		BundleLoader.LoadInfo loadInfo = new BundleLoader.LoadInfo ();

		string bundleName = curBundleInfo.bundleName;

		//如果已经加载过此包，则直接进入回调
		AssetBundle bundle = GetBundle (bundleName);

		if (bundle != null) 
		{
			loadInfo.code = 0;
			loadInfo.bundle = bundle;
			// A cache hit calls back synchronously with code 0, before LoadBunlde returns.
			OnBundleLoaded (loadInfo);
			return;
		}

		//如果是本地资源，从Resources文件夹加载
		if (curBundleInfo.pirority == BundleInfoVO.LoadPriority.Resources) 
		{
			string url = "Bundle/" + bundleName;
			loader.LoadLocalBundle (url, OnBundleLoaded);
		} 
		else 
		{
			loader.LoadBundle (bundleInfo.src, bundleInfo.version, OnBundleLoaded);
		}
	}

	private void OnBundleLoaded(BundleLoader.LoadInfo loadInfo)
	{
		if(onBundleLoaded != null)
		{
			onBundleLoaded (loadInfo.code, loadInfo.bundle);
		}
	}

	public delegate void OnBundleLoadedHandler(int code, AssetBundle bundle);
}
