/*
 * Shows the purchase screen for one ticket kind, chosen by summonType before Open, and runs draws
 * of one or ten against the server. A tap first checks lockTap, the reward list and the ticket
 * balance. It then opens the loading overlay and calls GameAPI.PlayGacha. OnResults_CallBack
 * queues art bundles, hands the results to the summon animation and logs analytics, and the
 * animation's finish callback unlocks taps and refreshes the balance. Closing calls onOver and
 * destroys the object, which is how the parent gacha screen learns to slide back in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GalmeTo.Net;

public class UIGachaInfoView : UIContainer
{
	
	/// <summary>
	/// Called with null from Closed just before this object is destroyed; the parent view uses it
	/// to restore itself.
	/// </summary>
	public GUIController.OnOverDelegate onOver;	
	public GameObject oneBtnObject;
	public GameObject repeatedlyBtnObject;
	public GameObject listObject;
	public GameObject buyObject;
	public GameObject summonObject;
	public GameObject rightAnchor;
	public UILabel titleLab;
	public UILabel infoLab;
	public UISprite ticketIconSprite;
	public UILabel balanceTicketsLab;
	public GameObject backgroundObject;
	public int summonType; //1-common 2-premium
	
	List<GameObject> rewardList;
	int[] rewardCount;
	/// <summary>
	/// Set when a draw request is sent and cleared on a server error or when the summon animation
	/// finishes, so a second tap cannot send an overlapping request.
	/// </summary>
	bool lockTap = false;
	GameObject frontCoverObject;
	List<UserInfoVO> currentGachaRewardsList;
	
	void Awake()
	{
		Init();
	}

	public override void Init ()
	{
		AddTitle(string.Empty, UITitle.TitleType.Coin, false, 2, false);
		base.Init();
	
		AddButtonMessage(oneBtnObject, "OnTapOne");
		AddButtonMessage(repeatedlyBtnObject, "OnTapRepeatedly");
		AddButtonMessage(buyObject, "OnBuyTap");
		if (summonObject != null)
		{
			AddButtonMessage(summonObject, "OnSummonTap");
		} // end if
		if (summonObject != null)
		{
			summonObject.SetActive(false);
		} // end if
	}

	#region public
	
	/// <summary>
	/// summonType must already be set, since the title text and every sprite swap below branch on
	/// it; any value other than 1 gets the premium setup.
	/// </summary>
	public override void Open()
	{
		base.Open();
		
		if (summonType == 1)
		{
			titleObject.GetComponent<UITitle>().titleLab.text = L("TitleCommonGacha");
		}
		else
		{
			titleObject.GetComponent<UITitle>().titleLab.text = L("TitlePrimiumGacha");
		}
		// Kept hidden during the slide-in; OnMoveInFinish turns it back on, and MoveOut hides it
		// again.
		rightAnchor.SetActive(false);
					
		if(summonType == 1)
		{
			ticketIconSprite.spriteName="CommonTicket";
			titleLab.text = L("TitleCommonGacha");
			infoLab.text = L("labCommonGachaInfo");	
			oneBtnObject.GetComponentInChildren<UISprite>().spriteName="C1";
			repeatedlyBtnObject.GetComponentInChildren<UISprite>().spriteName="C10";
			backgroundObject.transform.FindChild("Left").gameObject.SetActive(false);
			backgroundObject.transform.FindChild("Right").gameObject.SetActive(false);
			buyObject.SetActive(false);
			
		}
		else
		{
			ticketIconSprite.spriteName="PremiumTicket";
			titleLab.text = L("TitlePrimiumGacha");
			infoLab.text = L("labPremiumGachaInfo");		
			oneBtnObject.GetComponentInChildren<UISprite>().spriteName="P1";
			repeatedlyBtnObject.GetComponentInChildren<UISprite>().spriteName="P10";
			backgroundObject.transform.FindChild("Main").GetComponent<UISprite>().spriteName="MainBG";
			buyObject.SetActive(true);
		}
		
		UpdateData();
		MoveIn();
		

	}
	

	#endregion
	
	#region protected
	
	/// <summary>
	/// The listener is notified before Destroy, so it runs while this object still exists.
	/// </summary>
	public override void Closed()
	{
		base.Closed();
		
		if(onOver != null)
			onOver(null);
		UnityEngine.Object.Destroy(gameObject);
	}
	public override void MoveOut ()
	{
		base.MoveOut ();
		rightAnchor.SetActive(false);
	}
	protected override void OnMoveInFinish (UITweener tweener){
		base.OnMoveInFinish (tweener);
		rightAnchor.SetActive(true);
		if(summonType == 2)
		{
			TutorialController.Instance.OnDo("tutorial_gacha_info_open");
		}
	}

	
	#endregion
	
	/// <summary>
	/// Resets the tap lock, clears any children under the list and shows the balance of the ticket
	/// kind matching summonType. Unity's Destroy takes effect at the end of the frame, so the child
	/// count read by the tap handlers can stay non-zero until then.
	/// </summary>
	public override void UpdateData()
	{
		base.UpdateData();
		
		lockTap = false;
		rewardList = new List<GameObject>();
		for (int i = listObject.transform.childCount - 1; i >=0 ; i--)
		{
			Destroy(listObject.transform.GetChild(i).gameObject);
		}
		
		if (summonType == 1)
		{
			balanceTicketsLab.text = Global.UserData.common_ticket.ToString();
		}
		else
		{
			balanceTicketsLab.text = Global.UserData.premium_ticket.ToString();
		}
	}
	
	void OnResults_CallBack(APIInfo info)
	{
		// A code of 0 means success. On failure the tap lock is released here so the player can
		// retry; on success it stays set until OnAnimation_CallBack.
		if(info.code == 0)
		{
			rewardList = new List<GameObject>();
			List<UserGachaVO> gachaList = info.customParameters["Gacha"] as List<UserGachaVO>;	
			OnLoadBundle(gachaList);
			// OnAnimation_CallBack unlocks taps and refreshes the screen when the animation ends,
			// while OnSummonAnimation_CallBack only advances the tutorial.
			GUIController.Instance.OnSummonOpen(summonType == 1 ? UISummonView.SummonType.Common : UISummonView.SummonType.Premium, gachaList, OnAnimation_CallBack, OnSummonAnimation_CallBack);
			
			// Any result count other than one is logged as the ten-draw event.
			if(gachaList.Count == 1)
			{
				switch(summonType)
				{
				case 1:
                	if (Global.isNewuser == true) GAIState.Send("gacha", "NU_single_friend_summon_success");
                	GAIState.Send("gacha", "single_friend_summon_success");
					break;
				case 2:
					if (Global.isNewuser == true) GAIState.Send("gacha", "NU_single_premium_summon_success");
					GAIState.Send("gacha", "single_premium_summon_success");
					break;
				}
			}
			else 
			{
				switch(summonType)
				{
				case 1:
                	if (Global.isNewuser == true) GAIState.Send("gacha", "NU_10+1_friend_summon_success");
                	GAIState.Send("gacha", "10+1_friend_summon_success");
					break;
				case 2:
                	if (Global.isNewuser == true) GAIState.Send("gacha", "NU_10+1_premium_summon_success");
                	GAIState.Send("gacha", "10+1_premium_summon_success");
					break;
				}
			}
			
		}
		else
		{
			lockTap = false;
			Alert(AlertType.ServerError, info);
		}
		// The loading overlay closes on both the success and the error path.
		GUIController.Instance.OnLoadingClose();
		
	}
	
	void OnSummonAnimation_CallBack(object obj)
	{
		TutorialController.Instance.OnDo("tutorial_summon_card_ready");
	}
	
	/// <summary>
	/// Runs after the summon animation. It unlocks taps, reloads the balance and broadcasts
	/// update_user_data so that listening screens refresh.
	/// </summary>
	void OnAnimation_CallBack(object obj)
	{
		lockTap = false;
		UpdateData();
		SendEvent("update_user_data");
		TutorialController.Instance.OnDo("tutorial_gacha_callback");
	}
	
	/// <summary>
	/// Queues a 2D bundle per result before the animation needs it. Type 1 always adds the same
	/// bundle, and type 2 builds the name from the item's atlas id, so an AtlasId of 12 gives
	/// bundle_ui_weapon_12. Other types add nothing.
	/// </summary>
	void OnLoadBundle(List<UserGachaVO> list)
	{
		foreach (UserGachaVO item in list)
		{
			switch(item.type)
			{
			case 1:
				Bundle2DController.Instance.Add("bundle_ui_weapon_401");
				break;
			case 2:
				string atlasId = GameConfig.GetItemById(item.target_id).AtlasId.ToString();
				Bundle2DController.Instance.Add("bundle_ui_weapon_" + atlasId);
				break;
			}
		}
	}
	
	/// <summary>
	/// The shop's callback only refreshes the displayed balance once the shop returns.
	/// </summary>
	void OnBuyTap()
	{
		GUIController.Instance.OnShopOpen(OnBuy_CallBack);
	}
	
	void OnBuy_CallBack(object obj)
	{
		Debug.Log("CallBack");
		UpdateData();
	}
	
	/// <summary>
	/// Mobile players get the official link in an in-app web view; other platforms hand it to the
	/// system browser.
	/// </summary>
	void OnSummonTap()
	{
		// open url
		string url = Global.BootData.OfficialUrl;
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android)
		{
			// open in webview.
			WebViewController.Instance.Load(url);
		}
		else
		{
			Application.OpenURL(url);
		} // end if
	}
	
	/// <summary>
	/// The click event is logged before any check, so it is sent even when the draw is refused.
	/// </summary>
	public void OnTapOne()
	{
		switch(summonType)
		{
		case 1:
			if (Global.isNewuser == true) GAIState.Send("gacha", "NU_single_friend_summon_click");
			GAIState.Send("gacha", "single_friend_summon_click");
			break;
		case 2:
			if (Global.isNewuser == true) GAIState.Send("gacha", "NU_single_premium_summon_click");
			GAIState.Send("gacha", "single_premium_summon_click");
			break;
		}
		// Taps are ignored while a request is pending or the list still has children.
		if (listObject.transform.childCount == 0 && lockTap == false)
		{
			// Needs at least one draw's cost in the matching ticket; with a cost of 5, a balance
			// of 4 shows the no-ticket tip and sends nothing.
			if ((summonType == 1 && Global.UserData.common_ticket >= GameConfigDataVO.GachaFriendTicketCost) || 
				(summonType == 2 && Global.UserData.premium_ticket >= GameConfigDataVO.GachaPremiumTicketCost))
			{
				lockTap = true;
				GUIController.Instance.OnLoadingOpen();
				GameAPI.PlayGacha(summonType, 1, OnResults_CallBack);
				// The tutorial events are sent right after the request starts, without waiting for
				// its result.
				if(Global.UserData.tutorial == 6)
				{
					GAIState.Send("tutorial", "NU-38-gacha-1");
				}
				else if(Global.UserData.tutorial == 7)
				{
					GAIState.Send("tutorial", "NU-39-gacha-2");
				}
			}
			else
			{
				AlertTip(L("labGachaNoTicket"));
			}
			
		}
	}
	
	void OnTapRepeatedly()
	{
		switch(summonType)
		{
		case 1:
			if (Global.isNewuser == true) GAIState.Send("gacha", "NU_10+1_friend_summon_click");
			GAIState.Send("gacha", "10+1_friend_summon_click");
			break;
		case 2:
			if (Global.isNewuser == true) GAIState.Send("gacha", "NU_10+1_premium_summon_click");
			GAIState.Send("gacha", "10+1_premium_summon_click");
			break;
		}
		if (listObject.transform.childCount == 0 && lockTap == false)
		{
			// The ten-draw needs ten times the single cost: with a cost of 5, a balance of 49 is
			// refused and 50 is accepted.
			if ((summonType == 1 && Global.UserData.common_ticket >=  GameConfigDataVO.GachaFriendTicketCost * 10) || 
				(summonType == 2 && Global.UserData.premium_ticket >= GameConfigDataVO.GachaPremiumTicketCost * 10))
			{
				lockTap = true;
				GUIController.Instance.OnLoadingOpen();
				
				// Unlike OnTapOne, no tutorial step is logged here.
				GameAPI.PlayGacha(summonType, 10, OnResults_CallBack);
			}
			else
			{
				AlertTip(L("labGachaNoTicket"));
			}
			
		}
	}

}
