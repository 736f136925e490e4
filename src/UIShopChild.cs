/*
 * Shows one shop offer (ticket count, price and any time-limited bonus) and runs its purchase.
 * Init picks the buy flow by platform. In the Windows editor it is the two-step GameAPI payment:
 * OnBuyTap, then OnBuyTap_CallBack, then OnConfirm_CallBack. Elsewhere it is
 * PurchaseAndroid.BuyItem with OnShopBuy_CallBack. The owner must assign vo and isIncentives
 * before calling UpdateData. UpdateInfo reapplies the bonus display and also reruns on every
 * "update_user_data" event, which both flows raise after a purchase.
 */
using System;
using UnityEngine;

public class UIShopChild : UIElement 
{
	public UIAtlas jobAtlas;
	
	public UILabel countLab;
	public UILabel priceLab;
	
	public GameObject btnObject;
	public UILabel buyLab;
	
	public GameObject extraRewardObject;
	public UISprite extraSprite;
	public GameObject extraBtnObject;
	
	public GameObject multiplyObject;

	/// <summary>
	/// When false, UpdateInfo moves the multiply marker and the count label to fixed positions; the
	/// owning view sets it before UpdateData.
	/// </summary>
	public bool isIncentives;
	
	public ShopVO vo;
	
	void Awake()
	{
		Init();
	}

	public override void Init()
	{
		base.Init();
		
		RegistEvents();

		if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			AddButtonMessage(btnObject,"OnBuyTap");
		}
		else
		{
			AddButtonMessage(btnObject,"OnShopBuyTap");
		}
		
		AddButtonMessage(extraBtnObject,"OnExtraTap");
	}
	
	public override void UpdateData()
	{
		base.UpdateData();
		countLab.text = vo.TicketCount.ToString();
		// The price is the yuan sign followed by the raw number, so a Price of 6 reads "￥6".
		priceLab.text = "￥"+vo.Price.ToString();
		
		UpdateInfo();
	}
	
	public void UpdateInfo()
	{
		// The preview button starts hidden each time; only the type-2 bonus branch turns it back
		// on.
		extraBtnObject.SetActive(false);
		// Once the expiry time has passed, the bonus is ignored whatever BonusType holds, and the
		// button shows the plain buy text.
		if (DateTime.Now > vo.expiryTime)
		{
		    buyLab.text = L("btnBuyNow");
		    extraRewardObject.SetActive(false);
		}
		else
		{
    		switch(vo.BonusType)
    		{
                // Type 1 is an item bonus: its icon appears only for a positive BonusId, and the
                // buy label shows the time left instead of the buy text.
                case 1:
                    if (vo.BonusId > 0)
                    {
                        UFactory.BindItemAtlas(extraSprite,GameConfig.GetItemById(vo.BonusId));
                        extraRewardObject.SetActive(true);
                    }
                    else
                    {
                        extraRewardObject.SetActive(false);
                    }

                    buyLab.text = UTime.ConvertInt2ShortTime(vo.expiryTime);
    			break;
    			
    			// Type 2 treats BonusId as a job id and draws its icon from jobAtlas with the id
    			// as sprite name (job 12 uses sprite "12"); the icon shows only while the user has
    			// no follower for that job.
    			case 2:
                    int jobId = vo.BonusId;
                    JobVO jobVO = GameConfig.GetJobById(jobId);
                    UserFollowerVO userFollower = Global.UserData.GetFollowerById(jobVO.FollowerId);
                    if (userFollower == null)
                    {
                        extraSprite.atlas = jobAtlas;
                        extraSprite.spriteName = jobId.ToString();
                        extraRewardObject.SetActive(true);
                    }
                    else
                    {
                        extraRewardObject.SetActive(false);
                    }
    			    extraBtnObject.SetActive(true);
                    buyLab.text = UTime.ConvertInt2ShortTime(vo.expiryTime);
    			break;
    			
    			// Any other BonusType is handled as no bonus.
    			default:
                    buyLab.text = L("btnBuyNow");
                    extraRewardObject.SetActive(false);
    			break;
    		}
		}

		if(isIncentives == false)
		{
		    multiplyObject.transform.localPosition = new Vector3(-115,0,-1);
		    countLab.transform.localPosition = new Vector3(-80,0,-1);
		}
	}
	
	/// <summary>
	/// Only a type-2 bonus opens the follower demonstration for that job's follower; taps on other
	/// types do nothing.
	/// </summary>
	void OnExtraTap()
	{
		if(vo.BonusType == 2)
		{
	        int jobId = vo.BonusId;
	        JobVO jobVO = GameConfig.GetJobById(jobId);
			GUIController.Instance.OnDemonstrateOpen(jobVO.FollowerId,5,null,false);
		}
	}

	void OnBuyTap()
	{
		GUIController.Instance.OnLoadingOpen();
		// The loading overlay opened above stays up until one of the callbacks closes it.
		GameAPI.PaymentStep1(vo.ProductId,OnBuyTap_CallBack);
	}
	
	void OnBuyTap_CallBack(APIInfo info)
	{
		// On success the server's "nonce" parameter feeds step two; on failure the overlay is
		// closed here because no second call follows.
		if(info.code == 0)
		{
			string nonce = info.customParameters["nonce"].ToString();
			GameAPI.PaymentStep2(new APIVO.PaymentStep2(){nonce = nonce,order_id = "test"},OnConfirm_CallBack);
		}
		else
		{
			Alert(AlertType.ServerError,info);
			GUIController.Instance.OnLoadingClose();
		}
	}
	
	void OnConfirm_CallBack(APIInfo info)
	{
		if(info.code == 0)
		{
			SendEvent("update_user_data");

			// The local vo shadows the field, so the ticket count must be read through this.vo.
			UserWeaponVO vo = new UserWeaponVO();
			vo.item_id = 4013002;
			vo.item_count = this.vo.TicketCount;
			GUIController.Instance.OnPopupAnimationOpen(vo,UIPopupAnimationView.TitleType.BuyTicket);
		}
		else
		{
			Alert(AlertType.ServerError,info);
		}
		GUIController.Instance.OnLoadingClose();
	}
	
	void OnShopBuyTap()
	{
		GUIController.Instance.OnLoadingOpen();
		
		// While PurchaseAndroid reports a billing in progress, the tap is refused with an alert
		// and the overlay is closed at once.
		if(PurchaseAndroid.Instance.isBilling)
		{
			Alert("您有未完成的订单，请等待订单完成。");
			GUIController.Instance.OnLoadingClose();
		}
		else
		{
			PurchaseAndroid.Instance.BuyItem(this.vo,OnShopBuy_CallBack);
		}
	}
	
	/// <summary>
	/// A code of 0 is success: the ticket popup shows, then a second popup for a positive BonusId,
	/// ItemGet for type 1 and MemberGet for type 2.
	/// </summary>
	void OnShopBuy_CallBack(int code)
	{
		if(code == 0)
		{
			Debug.Log("Purchase Success! Show Animation!");
			
			UserWeaponVO vo = new UserWeaponVO();
			vo.item_id = 4013002;
			vo.item_count = this.vo.TicketCount;
			GUIController.Instance.OnPopupAnimationOpen(vo,UIPopupAnimationView.TitleType.BuyTicket);
			
			if(this.vo.BonusId > 0)
			{
				if(this.vo.BonusType == 1)
				{
					UserWeaponVO vo_1 = new UserWeaponVO();
					vo_1.item_id = this.vo.BonusId;
					vo_1.item_count = 1;
					GUIController.Instance.OnPopupAnimationOpen(vo_1,UIPopupAnimationView.TitleType.ItemGet);
				}
				
				else if(this.vo.BonusType == 2)
				{
					UserWeaponVO vo_1 = new UserWeaponVO();
					vo_1.item_id = this.vo.BonusId;
					vo_1.item_count = 1;
					GUIController.Instance.OnPopupAnimationOpen(vo_1,UIPopupAnimationView.TitleType.MemberGet);
				}
			}
		}
		else
		{
			Alert(L("alertPurchaseFailed"));
		}
		
		
		// The data event and the overlay close run whether or not the purchase succeeded.
		SendEvent("update_user_data");
		GUIController.Instance.OnLoadingClose();
	}
	
	void RegistEvents()
	{
		AddListener("update_user_data",_OnUpdateuserData);
	}
	
	void _OnUpdateuserData(object obj)
	{
		UpdateInfo();
	}
}
