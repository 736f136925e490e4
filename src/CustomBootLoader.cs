/*
 * Runs the boot sequence. It picks a boot URL from BootServerType, fetches the boot config with
 * WWW, parses it into a BootDataVO and publishes that as Global.BootData. After a 0.1 s delay it
 * downloads the main config bundle, stores each TextAsset's text in the boot data by asset name,
 * and initialises GameConfig. onBootLoadOver gets false if either download fails, and otherwise
 * GameConfig's completion result. StartLoadBundles is a separate path that queues bundles through
 * BundleManager and forwards the outcome.
 */
using UnityEngine;
using System.Collections;

public class CustomBootLoader : MonoBehaviour {

	public delegate void OnBootLoadOverHandle(bool success);
	public delegate void OnBundleLoadOverHandle(int code, string msg, AssetBundle[] bunldes);

	public enum ServerType
	{
		Local_Debug = 0,
		Local_Eric,
		Home_Eric
	}

	public const string SERVER_LOCAL_ERIC = "http://203.0.113.10:9999/pp/bootConfig.txt";
	public const string SERVER_HOME_ERIC = "http://203.0.113.11:9999/pp/bootConfig.txt";
	public const string SERVER_LOCAL_DEBUG = "http://203.0.113.112/app/api/checkVersion.php?platform=1";

	public ServerType BootServerType;

	private string[] loadList;

	private BundleManager bundleManager;
	
	private OnBootLoadOverHandle onBootLoadOver;
	private OnBundleLoadOverHandle onBundlesLoaded;

	private BootDataVO bootData;

	public virtual void Init()
	{
	}

	public void StartBootLoad(OnBootLoadOverHandle callback)
	{
		// Only one callback is kept; calling StartBootLoad again replaces it for any sequence
		// still running.
		onBootLoadOver = callback;
		
		// 请求Bundle列表
		string url = string.Empty;
		switch(BootServerType) {
		case ServerType.Local_Debug:
			url = SERVER_LOCAL_DEBUG;
			break;
		case ServerType.Local_Eric:
			url = SERVER_LOCAL_ERIC;
			break;
		case ServerType.Home_Eric:
			url = SERVER_HOME_ERIC;
			break;
		}

		// An unrecognised server type leaves the URL empty, and the request then fails with a
		// logged error.
		// Config.ServerUrl, when the scene's entrance sets it, takes the fixed test host's place.
		StartCoroutine("RequestBootConfig", Config.OnServer(url));
	}

	// Request The Boot Config
	IEnumerator RequestBootConfig(string url)
	{
		Debug.Log("Boot URL: \n" + url);
		WWW www = new WWW(url);
		yield return www;
		// An empty reply body counts as failure; in that case onBootLoadOver is called with false.
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text)) {
			string bootJsonStr = www.text;
			this.bootData = new BootDataVO();
			bootData.Init(bootJsonStr);

			Global.BootData = bootData;

			// Invoke finds the method by name, so renaming StartLoadConfigBundle would break the
			// sequence after the boot config loads.
			Invoke("StartLoadConfigBundle", 0.1f);
		} else {
			Debug.Log("Boot Load Error: " + www.error);
			if(onBootLoadOver != null) {
				onBootLoadOver(false);
			}
		}
		www.Dispose();
	}

	// Load the game configs
	private void StartLoadConfigBundle()
	{
		Debug.Log("----------StartLoadGameConfigs----------");

		StartCoroutine("OnLoadingGameConfigs");
	}

	IEnumerator OnLoadingGameConfigs()
	{
		// The config bundle's address comes from the boot data entry named bundle_cfg_main.
		string url = this.bootData.GetBundleInfoByName("bundle_cfg_main").src;
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && www.assetBundle != null) {
			Object[] cfgList = www.assetBundle.LoadAll(typeof(TextAsset));
			int i = 0;
			int ln = cfgList.Length;
			while(i < ln) {
				TextAsset ta = cfgList[i] as TextAsset;
				if(ta != null) {
					string name = ta.name;
					bootData.SaveConfigJSONByName(name, ta.text);
				} else {
					Debug.Log(" >>> Missing Config: " + this.name);
				}
				i++;
			}
			Global.BootData = bootData;
			// The bundle and its loaded assets are unloaded only after every text has been copied
			// into the boot data as a string.
			www.assetBundle.Unload(true);

			// The boot callback fires later, from OnGameConfigLoadOver, not here.
			GameConfig.Instance.Init(new Main.LoadCompleteDelegate(OnGameConfigLoadOver), false);
		} else {
			Debug.Log("Boot Load Error: " + www.error);
			if(onBootLoadOver != null) {
				onBootLoadOver(false);
			}
		}
		www.Dispose();
	}

	private void OnGameConfigLoadOver(bool isComplete)
	{
		Debug.Log("------ Config Load Over: " + isComplete);
		if(onBootLoadOver != null) {
			onBootLoadOver(isComplete);
		}
	}

	/// <summary>
	/// The loadList parameter shadows the field of the same name and goes straight to
	/// BundleManager.LoadQueue. A later call replaces the stored callback.
	/// </summary>
	public void StartLoadBundles(string[] loadList, OnBundleLoadOverHandle callback)
	{
		this.onBundlesLoaded = callback;

		this.bundleManager = BundleManager.Instance;

		this.bundleManager.LoadQueue(loadList, new BundleManager.OnLoadQueueOverHandler(OnGetAllBundles));
	}

	// 所有Bundle加载完成
	private void OnGetAllBundles(int code, string error, AssetBundle[] bundles)
	{
		Debug.Log("-----------OnAllBundlesLoaded-------------");
		// Code 0 means success. On any other code the callback gets the error text and a null
		// bundle array.
		if(code == 0) {
			if(onBundlesLoaded != null) {
				onBundlesLoaded.Invoke(0, string.Empty, bundles);
			}
		} else {
			Debug.Log("Load Bundle Error [" + code + "]: " + error);
			if(onBundlesLoaded != null) {
				onBundlesLoaded.Invoke(code, error, null);
			}
		}
	}
}
