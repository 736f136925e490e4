/*
 * Static front for tracking calls that picks a platform delegate when first needed. Each public
 * method runs Init if setup has not yet succeeded, then forwards to the delegate if one exists.
 * Without a delegate the call is dropped, and GetMacAddress returns an empty string.
 */
using UnityEngine;

public class TrackingManager
{
	/// <summary>
	/// TrackingDelegate_Android reads this to decide whether to log its calls.
	/// </summary>
	public static bool showLog = true;

	private static ITrackingDelegate trackingDel;
	/// <summary>
	/// Set only once a delegate exists, so it records a successful setup rather than an attempt.
	/// </summary>
	private static bool initFlag;

	/// <summary>
	/// Only Android creates a delegate; on other platforms trackingDel stays null, initFlag stays
	/// false, and each later call runs Init again.
	/// </summary>
	public static void Init() {
		if (trackingDel == null) {
			if (Application.platform == RuntimePlatform.Android) {
				trackingDel = new TrackingDelegate_Android ();
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			}
		}
		if (trackingDel != null) {
			initFlag = true;
		}
	}

	public static void AppCpaActive(string appKey) {
		if(!initFlag) {
			Init();
		}

		if(trackingDel != null) {
			trackingDel.AppCpaActive(appKey);
		}
	}

	public static void AppCpaConvert(string appKey) {
		if(!initFlag) {
			Init();
		}

		if(trackingDel != null) {
			trackingDel.AppCpaConvert(appKey);
		}
	}
	
	/// <summary>
	/// When left out, value defaults to "0" and isRepeatabel to false.
	/// </summary>
	public static void GoogleConvert(string appId, string label, string value = "0", bool isRepeatabel = false) {
		if(!initFlag) {
			Init();
		}

		if(trackingDel != null) {
			trackingDel.GoogleConvert(appId, label, value, isRepeatabel);
		}
	}

	
	public static void InitTalkingData(string appId, string channel) {
		if(!initFlag) {
			Init();
		}
		
		if(trackingDel != null) {
			trackingDel.InitTalkingData(appId, channel);
		}
	}

	public static void ChartboostActive(string appId, string appKey) {
		if(!initFlag) {
			Init();
		}

		if(trackingDel != null) {
			trackingDel.ChartboostActive(appId, appKey);
		}
	}

	public static void OnAppPause() {
		if(!initFlag) {
			Init();
		}

		if(trackingDel != null) {
			trackingDel.OnAppPause();
		}
	}

	public static void OnAppResume() {
		if(!initFlag) {
			Init();
		}

		if(trackingDel != null) {
			trackingDel.OnAppResume();
		}
	}

	public static string GetMacAddress() {
		if(!initFlag) {
			Init();
		}

		if(trackingDel != null) {
			return trackingDel.GetMacAddress();
		}
		return string.Empty;
	}
	
}
