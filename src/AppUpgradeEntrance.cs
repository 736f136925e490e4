/*
 * Draws a test screen with IMGUI that shows the version, starts an app download through
 * AppUpgradeManager and shows the percentage that the download callback reports. Start sets
 * Config.ServerUrl and calls AppUpgradeManager.InitPlugin before any button can be pressed.
 */
using UnityEngine;

public class AppUpgradeEntrance : MonoBehaviour {

	private bool showLoadingProgress;
	// The test server's base URL ("http://host:port/"); when set, Config.ServerUrl takes it in place of the fixed hosts.
	public string serverUrl;
	private float loadingProgress;
	private string appUrl = "http://192.168.1.10:9999/unity/newApp.apk";
	private string version = "0.0.23";

	// Use this for initialization
	void Start () {
		Config.ServerUrl = serverUrl;
		AppUpgradeManager.InitPlugin();
		showLoadingProgress = false;
		loadingProgress = 0;
	}

	void OnGUI() {
		int btnWidth = 180;
		int btnHeight = 60;

		GUILayout.Label("\n Version :" + version + "\n");

		if(showLoadingProgress) {
			// loadingProgress is a fraction from 0 to 1, so a reported 0.5 is shown as 50%.
			GUILayout.Label("\n Loading :" + (loadingProgress * 100) + "%");
			// Once progress reaches 1, the label is hidden from the next frame onward.
			if(loadingProgress >= 1) {
				showLoadingProgress = false;
			}
		}

		if (GUILayout.Button("Download", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight))) {
			AppUpgradeManager.UpgradeApp(Config.OnServer(appUrl), OnLoadingApp);
			showLoadingProgress = true;
		}

		if (GUILayout.Button("Quit App", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight))) {
			Application.Quit();
		}
	}

	/// <summary>
	/// This is the callback handed to UpgradeApp; it stores the fraction that OnGUI reads on its
	/// next pass.
	/// </summary>
	private void OnLoadingApp(float pre) {
		loadingProgress = pre;
	}
}
