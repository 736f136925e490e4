/*
 * Loads one asset bundle at a time, either over WWW (through Unity's versioned cache when a
 * version is given) or from a TextAsset in Resources. Each request keeps its callback in
 * curRequest. The loading coroutine fills a LoadInfo with a code and error, and OnLoadOver
 * disposes the WWW and resets crc and the busy flag before calling back. A timer started with
 * Invoke aborts a slow WWW load and reports TIMEOUT instead.
 */
using UnityEngine;
using System.Collections;

public class BundleLoader : MonoBehaviour
{
	private string ERROR_LOAD_SAME_BUNDLE = "already loaded from another AssetBundle";
	private string ERROR_WRONG_SCRIPT = "not compatible with the currently loaded ones";
	private string ERROR_NEED_REBUILD = "Rebuild the AssetBundle to fix this error";
	private string ERROR_NOT_FOUND = "404";
	private string ERROR_CRC_MISMATCH = "CRC Mismatch";

	public OnBundleLoadedDelegate onBundleLoaded;

	private WWW www;
	private LoadRequest curRequest;
	public LoadInfo loadInfo;
	/// <summary>
	/// Applies to the next WWW load only; OnLoadOver resets it to 0, so set it before each
	/// LoadBundle call.
	/// </summary>
	public uint crc = 0;

	private bool isOnLoading = false;

	public float loadTimeout = 300f;
	public bool loadFromCache = true;

	//static loader UID
	private static int LoaderId = 0;

	private int uid = 0;
	public bool IsOnLoading
	{
		get
		{
			return isOnLoading;
		}
	}

	public int UID
	{
		get
		{
			return uid;
		}
	}

	private IEnumerator OnLoadingBundle()
	{
		isOnLoading = true;
		loadInfo = new LoadInfo ();
		loadInfo.request = curRequest;

		//clean the last www
		if(www != null)
		{
			www.Dispose ();
			www = null;
		}

		// After loadTimeout seconds (300 by default), OnLoadTimeout stops this coroutine; the
		// timer is cancelled if the WWW finishes first.
		this.Invoke ("OnLoadTimeout", loadTimeout);

		if(loadFromCache)
		{
			www = WWW.LoadFromCacheOrDownload (curRequest.url, curRequest.version, crc);
		}
		else
		{
			www = new WWW(curRequest.url);
		}

		yield return www;

		if(this.IsInvoking("OnLoadTimeout"))
		{
			this.CancelInvoke ("OnLoadTimeout");
		}

		if(string.IsNullOrEmpty(www.error))
		{
			if(www.assetBundle != null)
			{
				loadInfo.code = LoadInfoCode.SUCCESS;
				loadInfo.bundle = www.assetBundle;
			}
			else
			{
				loadInfo.code = LoadInfoCode.BUNDLE_NULL;
				loadInfo.error = "Can't find bundle in BundleLoader";
			}
		}
		else
		{
			loadInfo.code = GetLoadError(www.error);
			loadInfo.error = www.error;
		}

		OnLoadOver (loadInfo);
	}

	private void OnLoadTimeout()
	{
		this.StopCoroutine ("OnLoadingBundle");

		LoadInfo lInfo = new LoadInfo ();
		lInfo.code = LoadInfoCode.TIMEOUT;
		lInfo.error = "Load bundle: [" + curRequest.url + "] was time out";
		OnLoadOver (lInfo);
	}

	private void StopLoadingBundle()
	{
		this.StopCoroutine ("OnLoadingBundle");
	}

	private void OnLoadOver(LoadInfo loadInfo)
	{
		if(www != null)
		{
			www.Dispose ();
			www = null;
		}

		crc = 0;
		isOnLoading = false;

		if(curRequest.callback != null)
		{
			curRequest.callback (loadInfo);
		}
	}

	//get error code by WWW error
	private int GetLoadError(string error)
	{
		int code = LoadInfoCode.ERROR;

		// Checks run in this order against substrings of the WWW error, so a message containing
		// several markers takes the first match; unmatched text gives LoadInfoCode.ERROR.
		if(error.Contains(ERROR_NOT_FOUND))//can't found request bundle on the server
		{
			return LoadInfoCode.NOT_FOUND;
		}
		else if(error.Contains(ERROR_WRONG_SCRIPT) || error.Contains(ERROR_NEED_REBUILD))
		{
			return LoadInfoCode.BUNDLE_BROKEN;
		}
		else if(error.Contains(ERROR_LOAD_SAME_BUNDLE))
		{
			return 6;
		}
		else if(error.Contains(ERROR_CRC_MISMATCH))
		{
			return LoadInfoCode.CRC_MISMATCH;
		}

		return code;
	}

	private IEnumerator OnLoadingLocalBundle()
	{
		isOnLoading = true;
		loadInfo = new LoadInfo ();
		loadInfo.request = curRequest;

		TextAsset ta = Resources.Load (curRequest.url) as TextAsset;

		if (ta != null) 
		{
			AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(ta.bytes);
			yield return acr;

			if (acr.assetBundle != null) 
			{
				loadInfo.bundle = acr.assetBundle;
				// The bundle is named after its Resources path, and the source TextAsset is
				// unloaded once the bundle has been created.
				loadInfo.bundle.name = curRequest.url;
				loadInfo.code = LoadInfoCode.SUCCESS;
				Resources.UnloadAsset (ta);
				Resources.UnloadUnusedAssets ();
			}
			else
			{
				loadInfo.code = LoadInfoCode.LOCAL_BUNDLE_FAIL;
				Debug.Log ("Can't load local bundle: " + curRequest.url);
			}
		} 
		else 
		{
			// Waiting one frame here means the failure callback, like the success one, runs after
			// LoadLocalBundle has returned rather than inside it.
			yield return null;
			loadInfo.code = LoadInfoCode.LOCAL_BUNDLE_FAIL;
			Debug.Log ("Can't Find Local Assets: " + curRequest.url);
		} 

		OnLoadOver (loadInfo);
	}

	public void LoadBundle(string url, int version, OnBundleLoadedDelegate callback)
	{
		LoadBundle (new LoadRequest (url, version, callback));
	}

	public void LoadBundle(LoadRequest request)
	{
		// A positive version uses LoadFromCacheOrDownload with that version and crc (for example,
		// version 3); 0 or below downloads without the cache. This overwrites loadFromCache on
		// every call.
		if(request.version > 0)
		{
			loadFromCache = true;
		}
		else
		{
			loadFromCache = false;
		}

		curRequest = request;

		StartCoroutine ("OnLoadingBundle");
	}

	public void LoadBundle(string url, OnBundleLoadedDelegate callback)
	{
		LoadBundle (new LoadRequest (url, 0, callback));
	}

	public void StopLoad()
	{
		// Acts only while a load is running: it stops the coroutine and the timer and disposes the
		// WWW without calling the request's callback.
		if(isOnLoading)
		{
			this.StopCoroutine ("OnLoadingBundle");
			this.CancelInvoke ("OnLoadTimeout");

			if(www != null)
			{
				www.Dispose ();
			}

			curRequest = null;
		}
	}

	public void LoadLocalBundle(string url, OnBundleLoadedDelegate callback)
	{
		LoadLocalBundle (new LoadRequest (url, 0, callback));
	}

	public void LoadLocalBundle(LoadRequest request)
	{
		curRequest = request;
		StartCoroutine ("OnLoadingLocalBundle");
	}

	public static BundleLoader GetLoader(string name = "")
	{
		// The static counter gives each new loader the next id. The third loader created is named
		// BundleLoader[3] and has UID 3; a given name replaces only the name.
		LoaderId ++;
		GameObject obj = new GameObject ("BundleLoader[" + LoaderId + "]");

		if(!string.IsNullOrEmpty(name))
		{
			obj.name = name;
		}

		BundleLoader loader = obj.AddComponent<BundleLoader> ();
		loader.uid = LoaderId;

		return loader;
	}

	public class LoadRequest
	{
		public string url;
		public int version;
		public object data;
		public OnBundleLoadedDelegate callback;

		public LoadRequest(string Url, int Version, OnBundleLoadedDelegate Callback)
		{
			url = Url;
			version = Version;
			callback = Callback;
		}
	}

	public class LoadInfo
	{
		public int code;
		public string error;
		public AssetBundle bundle;
		public LoadRequest request;
	}

	public delegate void OnBundleLoadedDelegate(LoadInfo loadInfo);
}
