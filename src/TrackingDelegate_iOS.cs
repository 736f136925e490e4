/*
 * iOS implementation of ITrackingDelegate whose methods take their arguments and do nothing.
 * GetMacAddress returns an empty string, the same fallback TrackingManager uses when it has no
 * delegate.
 */
using UnityEngine;

public class TrackingDelegate_iOS : ITrackingDelegate {

	public void AppCpaActive(string appKey) {

	}
	
	public void AppCpaConvert(string appKey) {

	}

	public void GoogleConvert(string appId, string label, string value, bool isRepeatable) {

	}

	public void ChartboostActive(string appId, string appKey) {

	}

	public void InitTalkingData(string appId, string channal) {

	}

	public void OnAppPause() {

	}

	public void OnAppResume() {

	}

	public string GetMacAddress() {
		return string.Empty;
	}
}
