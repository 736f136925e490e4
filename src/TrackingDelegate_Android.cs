/*
 * Android implementation of ITrackingDelegate. It forwards the InitTalkingData, pause, resume and
 * MAC-address calls to a Java interface class as static calls. The remaining tracking methods take
 * their arguments and do nothing.
 */
using UnityEngine;

public class TrackingDelegate_Android : ITrackingDelegate {
	private const string TRACKING_INTERFACE_CLASS = "com.jaltalia.android.tracking.TrackingUnityInterface";

	private const string API_INIT_TALCKING_DATA = 	"initTalkingData";
	private const string API_ON_APP_PAUSE = 			"onAppPause";
	private const string API_ON_APP_RESUME = 		"onAppResume";
	private const string API_GET_MAC_ADRESS = 		"getMacAddress";

	private static AndroidJavaClass trackingInterface;

	/// <summary>
	/// Creates the Java class handle on first use and keeps it in a static field, so every instance
	/// shares it.
	/// </summary>
	public AndroidJavaClass TrackingInterface {
		get {
			if(trackingInterface == null) {
				trackingInterface = new AndroidJavaClass(TRACKING_INTERFACE_CLASS);
			}
			return trackingInterface;
		}
	}

	public void AppCpaActive(string appKey) {

	}
	
	public void AppCpaConvert(string appKey) {

	}

	public void GoogleConvert(string appId, string label, string value, bool isRepeatable) {

	}

	public void ChartboostActive(string appId, string appKey) {

	}

	public void InitTalkingData(string appId, string channel) {
		// The Java call receives the app id and then the channel as two arguments.
		object[] data = new object[2]{appId, channel};
		TrackingInterface.CallStatic(API_INIT_TALCKING_DATA, data);

		// Logging follows the shared TrackingManager.showLog switch.
		if(TrackingManager.showLog) {
			Debug.Log("Tracking>>>>>>>>>>>>>> InitTalkingData: " + appId + ", channel: " + channel);
		}
	}

	public void OnAppPause() {
		TrackingInterface.CallStatic(API_ON_APP_PAUSE);
	}

	public void OnAppResume() {
		TrackingInterface.CallStatic(API_ON_APP_RESUME);
	}

	public string GetMacAddress() {
		// Returns the string the Java method gives back.
		return TrackingInterface.CallStatic<string>(API_GET_MAC_ADRESS);
	}




}
