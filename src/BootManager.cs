/*
 * Runs the startup sequence as a lazily created singleton component. StartBootLoad fetches the
 * boot JSON with a timeout and puts the parsed BootDataVO in Global.BootData. StartConfigLoad then
 * writes the main config bundle's text assets into that same object, so it must follow a
 * successful boot load. StartBundlePreload passes the chosen boot bundle names to BundleManager
 * and handles failures by reloading. Results return through OnBootEndDelegate with a numeric code,
 * where 0 means success.
 */
using UnityEngine;
using System.Collections;

public class BootManager : MonoBehaviour
{
	public const string BUNDLE_CFG_MAIN = "bundle_cfg_main";
	public const string BUNDLE_CFG_BATTLE = "bundle_cfg_battle";

	private string[] loadListBasic;
	private string[] loadListExtend;

	private static BootManager instance;

	public OnBootEndDelegate onBootEnd;
	public OnBootEndDelegate onConfigEnd;

	private BundleManager.OnPreloadOverHandler onPreloadComplete;
	private string bootJsonStr;
	private BootDataVO bootData;

	private BundleManager bundleManager;

	private BundleLoader loader = null;

	private int loadConfigTimes = 0;

	public float configRequestTimeout = 30f;

	public static BootManager Instance
	{
		get
		{
			// The first access builds a GameObject holding the component and runs Init, which
			// fixes the preload lists once from the current Config values.
			if(instance == null)
			{
				GameObject obj = new GameObject ("[BootManager]");
				instance = obj.AddComponent<BootManager> ();
				instance.Init ();
			}

			return instance;
		}
	}

	private void Init()
	{
		bundleManager = BundleManager.Instance;

		SetBootBundleList ();
	}

	public void StartBootLoad(string bootURL, OnBootEndDelegate callback)
	{
		loadConfigTimes = 0;
		onBootEnd = callback;

		// The platform enum's integer value and the game version are appended as a query string,
		// so bootURL must not already contain one.
		string url = bootURL + "?platform=" + (int)Config.RunningPlatform + "&version=" + Config.GameVersion;

		// Started by method name so that BootLoadTimeout can stop it with StopCoroutine using the
		// same name.
		StartCoroutine ("RequestBootConfig", url);
	}

	private IEnumerator RequestBootConfig(string url)
	{
		Debug.Log ("Boot URL: \n" + url);
		// If the request is still pending after configRequestTimeout seconds (30 by default),
		// BootLoadTimeout stops this coroutine and reports code 2.
		this.Invoke ("BootLoadTimeout", configRequestTimeout);

		WWW www = new WWW(url);
		yield return www;
			
		if(this.IsInvoking("BootLoadTimeout"))
		{
			this.CancelInvoke ("BootLoadTimeout");
		}

		// Success needs no error and a non-empty body; otherwise the callback gets code 1 with the
		// WWW error text.
		if(string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
		{
			bootJsonStr = www.text;
			bootData = new BootDataVO ();
			bootData.Init (bootJsonStr);

			//save global variables
			Global.BootData = bootData;

			if(onBootEnd != null)
			{
				onBootEnd (0, string.Empty);
			}
		}
		else
		{
			if(onBootEnd != null)
			{
				onBootEnd (1, www.error);
			}
		}
	}

	private void BootLoadTimeout()
	{
		this.StopCoroutine ("RequestBootConfig");

		if(onBootEnd != null)
		{
			onBootEnd (2, null);
		}
	}

	public void StartConfigLoad(OnBootEndDelegate callback)
	{
		onConfigEnd = callback;

		if(bundleManager == null)
		{
			bundleManager = BundleManager.Instance;
		}

		bundleManager.Load (BUNDLE_CFG_MAIN, OnConfigLoadOver);
	}

	private void OnConfigLoadOver(int code, string error, AssetBundle bundle)
	{
		if(code == 0)
		{
			if(bundle != null)
			{
				// Each object's name is used to load it again as a TextAsset, and its text is
				// stored under that name for GetConfigJSONByName.
				Object[] objs = bundle.LoadAll ();

				for(int i = 0, len = objs.Length; i < len; i ++)
				{
					string name = objs[i].name;
					TextAsset asset = bundle.Load (name, typeof(TextAsset)) as TextAsset;

					if (asset != null)
					{
						bootData.SaveConfigJSONByName (name, asset.text);
					} 
					else
					{
						Debug.Log (" >>> Missing Config: " + name);
					}
				}
					
				Global.BootData = bootData;
				// Unloading with true also destroys the loaded assets; by this point the texts
				// have already been stored in bootData.
				bundle.Unload (true);

				if (onConfigEnd != null) 
				{
					onConfigEnd (code, error);
				}
			}
		} 
		else
		{
			Debug.Log("Load Config Error [" + code + "]: " + error);

			if(onConfigEnd != null)
			{
				onConfigEnd(code, error);
			}
		}
	}

	private void StartLoadBattleCfgBundle()
	{
		bundleManager.Load (BUNDLE_CFG_BATTLE, OnBattleCfgBundleLoadOver);
	}

	private void OnBattleCfgBundleLoadOver(int code, string error, AssetBundle bundle)
	{
		if(code == 0)
		{
			// Global.BattleCfgLib is set before Init runs, and onConfigEnd below is called
			// whatever the code.
			BattleConfigLib cfgLib = new BattleConfigLib ();
			Global.BattleCfgLib = cfgLib;
			cfgLib.Init (bundle); 
			bundle.Unload (true);
		}

		if(onConfigEnd != null)
		{
			onConfigEnd(code, error);
		}
	}

	public void StartBundlePreload(BundleManager.OnLoadingProgressHandler onLoadingCallback, BundleManager.OnPreloadOverHandler onLoadCompleteCallback, PreloadType preloadType = PreloadType.All)
	{
		onPreloadComplete = onLoadCompleteCallback;

		if(bundleManager == null)
		{
			bundleManager = BundleManager.Instance;
		}

		System.Collections.Generic.List<string> tmp = new System.Collections.Generic.List<string> ();

		// Example: All with SET_1 yields the 36 Basic names followed by the 51 Extend names.
		switch (preloadType) 
		{
		case PreloadType.Basic:
			{
				tmp.AddRange (loadListBasic);

				break;
			}
		case PreloadType.Extend:
			{
				tmp.AddRange (loadListExtend);

				break;
			}
		case PreloadType.All:
			{
				tmp.AddRange (loadListBasic);
				tmp.AddRange (loadListExtend);

				break;
			}
		}
			
		bundleManager.LoadBootBundlesByList (tmp.ToArray(), OnAllBundleLoaded, onLoadingCallback);
	}

	public void ReloadBundles()
	{
		bundleManager.ReloadBootBundles ();
	}
		
	private void OnAllBundleLoaded(int code, string error)
	{
		if (code == 0) 
		{
			OnPreloadComplete ();
		} 
		else if (code == 3) 
		{
			// Code 3 waits for the user to confirm before reloading; any other nonzero code
			// reloads at once without asking.
			bundleManager.ShowReloadBundleConfirm (OnReloadBundlesConfirmed);
		}
		else
		{
			bundleManager.ReloadBootBundles ();
		}
	}

	private void OnReloadBundlesConfirmed()
	{
		bundleManager.ReloadBootBundles ();
	}

	private void OnPreloadComplete()
	{
		if(onPreloadComplete != null)
		{
			onPreloadComplete(0, string.Empty);
		}
	}

	private void SetBootBundleList()
	{
		Config.OperatingEnvironment operatingEnv = Config.GameOperatingEnvironment;

		// Only the VISA environment on Android gets SET_1; every other combination gets the empty
		// SET_DEFAULT.
		if(operatingEnv == Config.OperatingEnvironment.VISA)
		{
			if(Config.RunningPlatform == Config.Platform.Android)
			{
				loadListBasic = BootBundleConfig.SET_1.Basic;
				loadListExtend = BootBundleConfig.SET_1.Extend;
			}
			else
			{
				loadListBasic = BootBundleConfig.SET_DEFAULT.Basic;
				loadListExtend = BootBundleConfig.SET_DEFAULT.Extend;
			}

			return;
		}

		loadListBasic = BootBundleConfig.SET_DEFAULT.Basic;
		loadListExtend = BootBundleConfig.SET_DEFAULT.Extend;
	}

	public enum PreloadType
	{
		Basic = 0,
		Extend = 1,
		All = 2
	}

	public delegate void OnBootEndDelegate(int code, string error);
}
