/*
 * iPhone implementation of ILocalNotificationDelegate that LocalNotificationManager.Init selects;
 * its methods accept the calls and do no work.
 */
using UnityEngine;

public class IOSLocalNotification : ILocalNotificationDelegate {

	public void SendNotification(float delay, string body, string title = "") {
	}
	
	public void CancleAllNotifications() {
	}

	
	public void ClearAllReceivedNotifications() {
	}

}
