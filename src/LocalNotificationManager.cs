/*
 * Static front for local notifications that forwards each call to the platform sender chosen in
 * Init.
 */
using UnityEngine;

public class LocalNotificationManager {

	private static ILocalNotificationDelegate sender;

	/// <summary>
	/// Only the iPhone player gets a sender; on other platforms it stays null and every call is
	/// ignored.
	/// </summary>
	public static void Init() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			sender = new IOSLocalNotification();
		} else if(Application.platform == RuntimePlatform.Android) {

		}
	}
	public static void SendNotification(float delay, string body, string title = "") {
		if(sender != null) {
			sender.SendNotification(delay, body, title);
		}
	}

	public static void CancelAllNotifactions() {
		if(sender != null) {
			sender.CancleAllNotifications();
		}
	}
}
