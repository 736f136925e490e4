/*
 * Builds labelled tracking events and sends them through GAIManager. Send prefixes the action with
 * the category. It then prefixes the category with the platform, the run mode and the operating
 * environment, and picks the tracker id from the environment.
 */
using UnityEngine;

public static class GAIState {
	
	static public string TRACKID
	{
		get
		{
			string tid = string.Empty;
			// Environments not listed here, such as Taiwan, get an empty tracker id.
			switch (Entrance.Instance.environment){
			case Config.OperatingEnvironment.Singapore:
			case Config.OperatingEnvironment.VISA:
				tid = "YOUR_GA_TRACKING_ID_GLOBAL";
				break;
			case Config.OperatingEnvironment.China:
				tid = "YOUR_GA_TRACKING_ID_CHINA";
				break;
			}
			return tid;
		}
	}
	
	public static void Send(string category, string action)
	{
		// Tutorial events stop once the user's tutorial counter passes 7.
		if (Global.UserData != null && Global.UserData.tutorial > 7 && category == "tutorial") {
			return ;
		}
		
		// For example, category tutorial and action step1 on Android in Release mode for China
		// give action tutorial_step1 and category China_Release_android_tutorial.
		action = category +"_" + action;
		
		if (Application.platform == RuntimePlatform.Android){
			category = "android_" + category;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer){
			category = "ios_" + category;
		} else {
			//不做GAI统计
			return ;
		}
		
		switch (Config.GameRunMode){
		case Config.RunModel.Debug:
			category = "Debug_" + category;
			break;
		case Config.RunModel.AdHoc:
			category = "AdHoc_" + category;
			break;
			
		case Config.RunModel.Release:
			category = "Release_" + category;
			break;
		case Config.RunModel.QATest:
			category = "Test_" + category;
			break;
		case Config.RunModel.Manually:
			category = "Manually_" + category;
			break;
		}
		switch (Entrance.Instance.environment){
		case Config.OperatingEnvironment.China:
			category = "China_" + category; 
			break;
		case Config.OperatingEnvironment.Taiwan:
			category = "Taiwan_" + category;
			break;
		case Config.OperatingEnvironment.VISA:
			category = "VISA_" + category;
			break;
		case Config.OperatingEnvironment.Singapore:
			category = "Singapore_" + category;
			break;
		}
		GAIManager.SendTrackEvent(GAIState.TRACKID, category, action);
	}
}
