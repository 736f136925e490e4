/*
 * Asks the player to rate the game. OK opens the store URL and schedules RatingReward two seconds
 * later. If the user's rating is still 0, the reward is requested from the server; a zero result
 * code shows a success alert, invokes onOver with null and notifies the controller. The view
 * slides out whatever the result.
 */
using UnityEngine;

public class UIRatingView : UIContainer {
	public UISprite picSprite;
	public GameObject okBtnObj;
	public GUIController.OnOverDelegate onOver;

	void Awake(){
		Init();
	}
	
	public override void Init(){
		base.Init();
		
		AddButtonMessage(okBtnObj, "OnOkTap");
	}
	
	public override void Open(){
		base.Open();
		MoveIn();
		
	}
	
	public override void Closed(){
		base.Closed();
		GUIController.Instance.OnRatingClose();
	}
	
	void OnOkTap(){
		Invoke("RatingReward", 2.0f);
		GUIController.Instance.OnLoadingOpen();
		string url = Global.BootData.StoreUrl;
		Application.OpenURL(url);
	}
	
	void RatingReward(){
		// When rating is nonzero no request is sent; the overlay closes and the view slides out.
		if(Global.UserData.rating == 0) {
			GUIController.Instance.OnLoadingOpen();
			GameAPI.Rating(RatingReward_CallBack);
		}
		else {
			GUIController.Instance.OnLoadingClose();
			MoveOut();	
		}
	}

    void RatingReward_CallBack(APIInfo info)
	{
		GUIController.Instance.OnLoadingClose();
        if(info.code == 0)
        {
            Alert(L("alertRatingSuccess"));			
			if(onOver != null){
				onOver(null);
			}
			GUIController.Instance.OnRatingClose();
        }
		
		MoveOut();
    }
	
}
