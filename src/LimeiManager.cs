/*
 * Static access point that attaches one LimeiAd to the GameObject named Main on first use and
 * queries the points balance through it.
 */
using UnityEngine;

public static class LiMeiManager {
	
	public static LimeiAd instance;
	public static LimeiAd Instance{
		get	{
			if(instance == null) {
				instance = GameObject.Find("Main").AddComponent<LimeiAd>();
			}
			return instance;
		}
	}
	
	//消耗积分，广告
	public static void ConsumScore(){
		// GetLimeiScore is the callback, and it acts only when the balance is above zero.
		Instance.RequestScoreQuee(GetLimeiScore);
	}
	
	static void GetLimeiScore(int score)
	{
		if(score > 0){
			ConsumFromServer();
		}
	}
	
	
	static void ConsumFromServer(){
	}        
	
	/// <summary>
	/// Shows an alert built around the score taken from the response's custom parameters when the
	/// code is 0.
	/// </summary>
	static void ConsumFromServer_CallBack(APIInfo info)
	{
		if (info.code == 0){
			GUIController.Instance.Alert("您获得了[FFFF00]" + info.customParameters["score"].ToString() + "[-]张免费的高级奖券！");
		}
	}
}
