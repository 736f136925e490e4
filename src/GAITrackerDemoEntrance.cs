/*
 * Demo screen whose IMGUI buttons each send one fixed event through GAIManager with the same
 * tracker id. The buttons cover the call with all defaults and several sets of category, action,
 * label and value.
 */
using UnityEngine;

public class GAITrackerDemoEntrance : MonoBehaviour {

	private string trackId = "YOUR_GA_TRACKING_ID_DEMO";

	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI() {
		int btnWidth = 400;
		int btnHeight = 150;
		if (GUILayout.Button("Send Default Action", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight))) {
			SendTrackSet0();
		}
		if (GUILayout.Button("Send Action1 [UI]", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight))) {
			SendTrackSet1();
		}
		if (GUILayout.Button("Send Acion2 [Battle]", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight))) {
			SendTrackSet2();
		}
		if (GUILayout.Button("Send Action3 [Tutorial] -1", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight))) {
			SendTrackSet3();
		}
		if (GUILayout.Button("Send Action3 [Tutorial] -2", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight))) {
			SendTrackSet4();
		}
	}

	/// <summary>
	/// Uses every default, so the event goes out as Default, Count, Number with value 1.
	/// </summary>
	private void SendTrackSet0() {
		Debug.Log("Send Default Event");
		// The first press initialises the delegate, because GAIManager has no stored tracker id
		// yet.
		GAIManager.SendTrackEvent(trackId);
	}

	private void SendTrackSet1() {
		GAIManager.SendTrackEvent(trackId, "UI", "Open_Main_Menu", "Button", 1);
	}

	private void SendTrackSet2() {
		GAIManager.SendTrackEvent(trackId, "Battle", "Win", "Stage", 10104);
	}

	/// <summary>
	/// This and SendTrackSet4 differ only in the value, 1 versus 2, under the same category, action
	/// and label.
	/// </summary>
	private void SendTrackSet3() {
		GAIManager.SendTrackEvent(trackId, "Tutorial", "Finish", "Step", 1);
	}


	private void SendTrackSet4() {
		GAIManager.SendTrackEvent(trackId, "Tutorial", "Finish", "Step", 2);
	}
}
