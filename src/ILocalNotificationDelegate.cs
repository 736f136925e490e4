using UnityEngine;

public interface ILocalNotificationDelegate {

	void SendNotification(float delay, string body, string title);
	
	void CancleAllNotifications();
	
	void ClearAllReceivedNotifications();

}
