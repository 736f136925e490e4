/*
 * Wraps a Java interface class that downloads and installs an app package on Android. UpgradeApp
 * stores the progress callback on a singleton component that is created on first use. It then asks
 * the Java side to download the url into Application.persistentDataPath under FILE_NAME.
 * StartInstallApp passes the same folder and file name to the Java install call. InitPlugin sends
 * the language as the enum's integer value.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class AppUpgradeManager : MonoBehaviour {

	public enum LANG {
		EN,
		CN
	}

	private const string INSTANCE_NAME    = "AppUpgradeManager";
	private const string INTERFACE_CLASS  = "com.jaltalia.android.upgrade.AppUpgradeManager";
	private const string API_INSTALL_APP  = "installApp";
	private const string API_DOWNLOAD 	  = "downLoadApp";
	private const string API_INIT_PLUGIN  = "initPlugin";
	private const string FILE_NAME 		  = "updata_app.apk";

	public delegate void OnAppLoadingHandler(float progress);

	private static LANG defaultLanguage = LANG.CN;
	private static AppUpgradeManager instance;
	private static AndroidJavaClass interfaceClass;
	
	public OnAppLoadingHandler onAppLoading;

	/// <summary>
	/// On first access this creates a GameObject named INSTANCE_NAME that carries this component,
	/// and later calls reuse it; the component holds onAppLoading between calls and can run
	/// coroutines.
	/// </summary>
	public static AppUpgradeManager Instance {
		get	{
			if(instance == null) {
				GameObject go = new GameObject(INSTANCE_NAME);
				instance = go.AddComponent<AppUpgradeManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Builds the Java class handle once and caches it in a static field that every call shares.
	/// </summary>
	public static AndroidJavaClass Interface {
		get {
			if(interfaceClass == null) {
				interfaceClass = new AndroidJavaClass(INTERFACE_CLASS);
			}
			return interfaceClass;
		}
	}

	public static void InitPlugin() {
		InitPlugin(defaultLanguage);
	}

	public static void InitPlugin(AppUpgradeManager.LANG lang) {
		// The enum goes across as its integer, so EN is sent as 0 and CN as 1.
		Interface.CallStatic(API_INIT_PLUGIN, (int)lang);
	}

	public static void UpgradeApp(string url, OnAppLoadingHandler onLoading = null) {
		// Replaces any earlier callback; passing null clears it.
		Instance.onAppLoading = onLoading;
		Instance.StartDownloadApp(url);
	}

	/// <summary>
	/// Runs the same download as UpgradeApp but leaves the stored callback as it is.
	/// </summary>
	public static void DownLoadApp(string url) {
		Instance.StartDownloadApp(url);
	}

	private void StartDownloadApp(string url) {
		// The Java call receives the url, the persistent data folder and the fixed file name, in
		// that order.
		object[] data = new object[3]{url, Application.persistentDataPath, FILE_NAME};
		Interface.CallStatic(API_DOWNLOAD, data);
	}

	/// <summary>
	/// Downloads with WWW while a second coroutine reports progress; it is started by name so it
	/// can be stopped by name. On success the bytes are written and the install starts; on error
	/// only the message is logged.
	/// </summary>
	private IEnumerator OnAppDownloading(string url) {
		WWW www = new WWW(url);
		StartCoroutine("ShowLoadingProgress", www);
		yield return www;
		StopCoroutine("ShowLoadingProgress");
		if(www.error == null) {
			Debug.Log(">>> File DownLoad Over: " + www.bytes.Length);
			WriteFileToLocal(www.bytes);
			www.Dispose();
		} else {
			Debug.Log(">>> Load File Error: " + www.error);
		}
	}

	private IEnumerator ShowLoadingProgress(WWW www) {
		while(!www.isDone) {
			if(onAppLoading != null) {
				onAppLoading(www.progress);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Writes to the same folder and FILE_NAME that StartInstallApp passes to Java.
	/// File.WriteAllBytes replaces any existing file.
	/// </summary>
	private void WriteFileToLocal(byte[] bytes) {
		string destDir = Application.persistentDataPath + "/";
		if(!Directory.Exists(destDir)) {
			Directory.CreateDirectory(destDir);
		}
		string outFile = destDir + FILE_NAME;
		Debug.Log(">>>>>>> Write File to: " + outFile);
		File.WriteAllBytes(Path.GetFullPath(outFile), bytes);
		StartInstallApp();
	}

	private void StartInstallApp() {
		Debug.Log(">>>>>>>>>>>>> Start Install App");
		object[] data = new object[2]{Application.persistentDataPath, FILE_NAME};
		Interface.CallStatic(API_INSTALL_APP, data);
	}


}
