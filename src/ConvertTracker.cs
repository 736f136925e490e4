using UnityEngine;
/// <summary>
/// Convert tracker.
/// </summary>
public class ConvertTracker
{	

	/// <summary>
	/// Apps the cpa active.
	/// </summary>
	public static void AppCpaActive(){
		TrackingManager.AppCpaActive("YOUR_APPCPA_APP_KEY");
	}

	/// <summary>
	/// Googles the convert.
	/// </summary>
	public static void GoogleConvert(){				
		TrackingManager.GoogleConvert("YOUR_GOOGLE_CONVERSION_ID","YOUR_GOOGLE_CONVERSION_LABEL","0",false);
	}

	/// <summary>
	/// 激活cpa
	/// Chartboosts the active.
	/// </summary>
	public static void ChartboostActive(){
		TrackingManager.ChartboostActive("YOUR_CHARTBOOST_APP_ID","YOUR_CHARTBOOST_APP_SIGNATURE");
	}
	
	/// <summary>
	/// Talkings the data init.
	/// </summary>
	public static void TalkingDataInit(){
		TrackingManager.InitTalkingData(TrackingConst.TALKINGDATA_APP_ID,TrackingConst.TALKINGDATA_CHANNEL);
	}

	/// <summary>
	/// Starts all trackers.
	/// </summary>
	public static void StartAllTrackers(){
		// TrackingManager is set up before any tracker call.
		TrackingManager.Init();
		AppCpaActive ();
		GoogleConvert ();
		ChartboostActive ();		
		TalkingDataInit ();
	}
}

public class TrackingConst
{
	public const string APPCPA_APP_KEY = "YOUR_APPCPA_APP_KEY";
	
	public const string GOOGLE_APP_ID = "YOUR_GOOGLE_CONVERSION_ID";
	
	public const string GOOGLE_CONVERT_VALUE = "YOUR_GOOGLE_CONVERSION_LABEL";
	
	public const string CHARTBOOST_APP_ID = "YOUR_CHARTBOOST_APP_ID";
	
	public const string CHARTBOOST_APP_SIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";
	
	public const string TALKINGDATA_APP_ID = "YOUR_TALKINGDATA_APP_ID";

	/// <summary>
	/// Static, not const, so the channel can be set at run time before TalkingDataInit.
	/// </summary>
	public static string TALKINGDATA_CHANNEL = string.Empty;
}
