/*
 * Contract that LocalNotificationManager calls to schedule a notification after a delay, cancel
 * pending ones and clear received ones.
 */
using UnityEngine;

public interface ILocalNotificationDelegate {

	void SendNotification(float delay, string body, string title = "");
	
	void CancleAllNotifications();
	
	void ClearAllReceivedNotifications();

}
