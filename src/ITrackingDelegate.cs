/*
 * Tracking contract: app activation and conversion reports to several ad and analytics services,
 * app pause and resume hooks, and a MAC address getter.
 */
using UnityEngine;

public interface ITrackingDelegate {
	void AppCpaActive(string appKey);

	void AppCpaConvert(string appKey);

	void GoogleConvert(string appId, string label, string value, bool isRepeatable);
	
	void ChartboostActive(string appId, string appKey);

	void InitTalkingData(string appId, string channal);

	void OnAppPause();

	void OnAppResume();

	string GetMacAddress();
}
