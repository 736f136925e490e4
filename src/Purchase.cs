/*
 * Base class for in-app purchases. BuyItem checks IAB support and connectivity, then asks the
 * server for a nonce through GameAPI, stores it per product in the user data and hands off to
 * SureToBuyItem, which subclasses override to run the platform payment. Failures before that
 * hand-off pass code 301 to the callback or, with no callback, only close the loading indicator.
 */
using UnityEngine;

public class Purchase : UBehaviour {

	public delegate void CallBackDelegate(int code);
	protected CallBackDelegate callback;
	
	protected ShopVO buyItem;
	protected string nonce = string.Empty;
	
	public bool isBilling = false;
	
	public virtual void Init()
	{
		
	}
	
	public void BuyItem(ShopVO item, CallBackDelegate callback)
	{
		// Without IAB support, an item with a product id and a callback ends here with 301;
		// otherwise the loading indicator closes and the purchase still goes on.
		if(!Global.isSupportIAB)
		{
			if(!string.IsNullOrEmpty(item.ProductId) && callback != null)
			{
				callback(301);
				return;
			}else{
				GUIController.Instance.OnLoadingClose();
			}
		}
		
		buyItem = item;
		this.callback = callback;
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{		
			// Android sends quantity 1 to its own first step; other platforms use PaymentStep1.
			// Both report to BuyItemReportComplete.
			if(Config.RunningPlatform == Config.Platform.Android)
				GameAPI.PaymentAndroidStep1(buyItem.ProductId, 1, BuyItemReportComplete);
			else
				GameAPI.PaymentStep1(buyItem.ProductId, BuyItemReportComplete);
		}
		else
		{
			if(this.callback != null)
			{
				this.callback(301);
			}else{
				GUIController.Instance.OnLoadingClose();
			}
		}
	}

	protected void BuyItemReportComplete(APIInfo info)
	{
		if(info.code == 0)
		{
			// The response's nonce becomes the order id the subclass uses and is saved under the
			// product id, overwriting any earlier one.
			nonce = info.customParameters["nonce"].ToString();
			UpdateUserNonce(buyItem.ProductId, nonce);

			SureToBuyItem();
			return;
		}
		else
		{
			buyItem = null;
			nonce = string.Empty;
			if(callback != null)
			{
				callback(301);
			}else{
				GUIController.Instance.OnLoadingClose();
			}
		}
	}
	
	protected virtual void SureToBuyItem()
	{
		
	}

	
	protected virtual void ConfirmedByFEServerComplete(APIInfo info)
	{
		
	}
	
	protected virtual string GetUserNonce(string productId)
	{
		// Returns an empty string when the product has no stored nonce.
		string result = string.Empty;
		if(Global.UserData.nonces.ContainsKey(productId))
		{
			result = Global.UserData.nonces[productId];
		}
		return result;
	}
	
	protected virtual void UpdateUserNonce(string productId, string nonce)
	{
		Global.UserData.nonces[productId] = nonce;
	}
}
