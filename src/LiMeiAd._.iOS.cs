/*
 * MonoBehaviour that drives an ad and points API through ImmobManager on the iPhone player only;
 * on other platforms the request methods do nothing and GetUDID returns an empty string. Init
 * registers the ad-wall unit, requests and attaches the interstitial view and reads the device id.
 * The public Immob methods handle results passed in as strings. ImmobViewDidReceiveAd shows the
 * view chosen by AdType when it is ready, ImmobViewQueryScore passes the points balance to
 * scoreDel, and ImmobViewReduceScore logs whether a deduction worked.
 */
using System;
using UnityEngine;

public class LimeiAd : MonoBehaviour {

	public delegate void ScoreDelegate(int score);

	//当前使用哪种广告
	public int AdType = 0;
	
	//Ad 类型
	public string Banner 		= "Banner";
	public string AdWall 		= "AdWall";
	public string FullScreen 	= "FullScreen";
	public string Interstitial  = "Interstitial"; //全屏广告
	
	//每种广告内容ID,申请后自行填写
	public string BannerAdId		= "YOUR_LIMEI_AD_ID";
	public string AdWallAdId 		= "YOUR_LIMEI_AD_ID";
	public string FullScreenAdId 	= "YOUR_LIMEI_AD_ID";
	public string InterstitialAdId 	= "YOUR_LIMEI_AD_ID";

	public ScoreDelegate scoreDel;

	public void	Init()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			ImmobManager.InitializeImmob(AdWallAdId, "Main", null, AdWall);
			ImmobManager.RequestImmobView(Interstitial);
			ImmobManager.ImmobAddAdViewOntoParentView(Interstitial, 0, 0);
			GetUDID();
		}
		
	}

	public void RequestAdWall ()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			AdType = 2;
			ImmobManager.RequestImmobView(AdWall);
		}
	}


	/// <summary>
	/// Stores the callback before querying, so ImmobViewQueryScore can hand it the balance; a later
	/// query replaces it.
	/// </summary>
	public void RequestScoreQuee(ScoreDelegate callback)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			scoreDel = callback;
			ImmobManager.ImmobScoreQuery(AdWallAdId, null , AdWall);
		}
	}

	public void ScoreSubstractr(int socreCount)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			ImmobManager.ImmobScoreSubstract (socreCount, AdWallAdId, null, AdWall);
		}
	}

	public string GetUDID()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			string udid = ImmobManager.ImmobGetUDID(AdWall);
			return udid;
		}
		return string.Empty;
	}

	/// <summary>
	/// AdType 1 is banner, 2 ad wall and 3 full screen. A value of 0 or 4 leaves isReadyLimie at 0,
	/// so only "Ad Not Ready" is logged. adunitID is used only in the log.
	/// </summary>
	public void ImmobViewDidReceiveAd(string adunitID)
	{
		int isReadyLimie = 0;
		switch(AdType) {
		  case 1:
			isReadyLimie = ImmobManager.ImmobGetIsAdReady(Banner);
			break;
		  case 2:
			isReadyLimie = ImmobManager.ImmobGetIsAdReady(AdWall);
			break;
		  case 3:
			isReadyLimie = ImmobManager.ImmobGetIsAdReady(FullScreen);
			break;
		  case 4:
			break;
			
		}
		
		if(isReadyLimie == 1){
			Debug.Log("Ad Ready " + adunitID);
			switch(AdType) {
			  case 1:
				  ImmobManager.ImmobAddAdViewOntoParentView(Banner, 0, 0);
				  ImmobManager.DisplayImmobView(Banner);
				  break;
			  case 2:
				  ImmobManager.ImmobAddAdViewOntoParentView(AdWall, 0, 0);
				  ImmobManager.DisplayImmobView(AdWall);
				  break;
			  case 3:
				  ImmobManager.ImmobAddAdViewOntoParentView(FullScreen, 0, 0);
				  ImmobManager.DisplayImmobView(FullScreen);
				  break;
			  case 4:
				  break;
				
			}
		} else {
			Debug.Log("Ad Not Ready");
		}
	}

	public void ImmobOnDismissScreen(string adunitID)
	{
		Debug.Log("ImmobOnDismissScreen " + adunitID);
		
	}

	public void ImmobViewQueryScore(string adInfo)
	{
		
		// Takes the first comma-separated field as the score, so "15,x" passes 15; int.Parse
		// throws if that field is not a whole number.
		string[] strAry =  adInfo.Split(',');
		
		string score = strAry[0];

		Debug.Log("Limei Score: " + score);
		if(scoreDel != null){
			scoreDel(int.Parse(score));
		}
	}
	
	public void ImmobViewReduceScore(string adInfo)
	{
		string[] strAry =  adInfo.Split(',');
		string statusString = strAry[0];
		int status = 0;
		// TryParse leaves status at 0 on bad input, which counts as failure; only a first field of
		// 1 counts as success.
		int.TryParse(statusString, out status);
		if(status == 1){
			Debug.Log("Reduce Score Success");
		} else {
			Debug.Log("Reduce Score Fail");
		}
	}
}
