/*
 * Provides an on-screen test panel for the bundle loader. Start passes serverUrl to Config, and
 * the first button runs the boot load through BootManager. On success the callback caches
 * BundleManager.Instance, which the second button then uses to queue a named bundle as a sub-load.
 */
using UnityEngine;

public class SubLoadTestEntrance : MonoBehaviour {

	private const string bootURL = "http://192.168.1.10:9999/pp/bootConfig.txt";

	private BundleManager bundleManager;
	// The test server's base URL ("http://host:port/"); when set, Config.ServerUrl takes it in place of the fixed hosts.
	public string serverUrl;
	private string TestBundleName = "bundle_hero_1";

	private void Start(){
		Config.ServerUrl = serverUrl;

	}

	private void OnGUI () {

		float btnW = 120;
		float btnH = 60;

		if( GUILayout.Button("Start Boot Load",GUILayout.Width(btnW), GUILayout.Height(btnH))){
			StartBootLoad();
		}

		if( GUILayout.Button("Add Test Bundle",GUILayout.Width(btnW), GUILayout.Height(btnH))){
			AddTestBundle();
		}

		if(GUILayout.Button("Load Test Bundle",GUILayout.Width(btnW), GUILayout.Height(btnH))){

		}
	}

	private void StartBootLoad(){
		Debug.Log("---------------Start Boot Load --------------------");

		// The boot address goes through Config.OnServer, which by this point sees the ServerUrl
		// set in Start.
		BootManager.Instance.StartBootLoad(Config.OnServer(bootURL), OnBootLoadOver);
	}

	private void OnBootLoadOver(int code, string error){

		Debug.Log("---------------Boot Load End--------------------");
		// Only code 0 caches the bundle manager. Any other code leaves it unset, so "Add Test
		// Bundle" needs a successful boot load first.
		if(code == 0){
			Debug.Log("Success");
			Debug.Log("BootData: "+Global.BootData);

			bundleManager = BundleManager.Instance;
		}
	}

	private void AddTestBundle(){
		// The sub-load goes through the manager cached when the boot load succeeded.
		bundleManager.AddSubLoad(TestBundleName);
	}
}
