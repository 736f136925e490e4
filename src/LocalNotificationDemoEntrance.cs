/*
 * Demo screen with two IMGUI buttons: one schedules a notification 3 seconds ahead and the other
 * cancels all notifications. Both go through LocalNotificationManager, which ignores calls until
 * its Init has chosen a sender.
 */
using UnityEngine;

public class LocalNotificationDemoEntrance : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI() {
		int btnWidth = 180;
		int btnHeight = 80;
		if (GUILayout.Button("Set Notification 3s", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight))) {
			LocalNotificationManager.SendNotification(3f, "Local Notification Demo");
			Debug.Log("Set Local Notification");
		}

		if (GUILayout.Button("Clean all Notifications", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight))) {
			LocalNotificationManager.CancelAllNotifactions();
			Debug.Log("Cancel All Notifications");
		}
	}
}
