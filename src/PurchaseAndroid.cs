/*
 * Runs the Android purchase through AlipayManager. After the base class gets a nonce,
 * SureToBuyItem pays with the nonce as order id. A 9000 result then starts polling the server
 * until the order is confirmed or the retries run out. Instance creates its component on first use
 * and registers it as Global.purchase. Init must run for BuyItem to get past the IAB check.
 */
using UnityEngine;

public class PurchaseAndroid : Purchase {
	private static PurchaseAndroid instance;
	public static PurchaseAndroid Instance {
		get{
			if(instance == null)
			{
				GameObject obj = new GameObject("PurchaseAndroid");
				instance = obj.AddComponent<PurchaseAndroid>();
				Global.purchase = instance;
			}
			return instance;
		}
	}
	
	public override void Init()
	{
		AlipayManager.Init();
		Global.isSupportIAB = true;
	}
	
	public void InitCashItem()
	{
	}
	
	protected override void SureToBuyItem()
	{
		AlipayProduct product = new AlipayProduct();
		product.orderId = nonce;
		// The price is parsed from the shop item's text; any run mode other than Release charges a
		// fixed 0.01 instead.
		product.price = float.Parse(buyItem.Price);
		if(Config.GameRunMode != Config.RunModel.Release){
			product.price = 0.01f;
		}
		product.subject = "《" + Config.GameName + "》 高级奖券 " + buyItem.TicketCount.ToString() + "张";
		product.body = Config.baseUrl;
		AlipayManager.Pay(product, PurchaseComplete);
	}
	
	public void PurchaseComplete(int code, string info)
	{
		// 9000 starts server polling 3 s later; 6001 clears the order with no alert; any other
		// code clears it and shows the code in an alert.
		if(code == 9000)	//成功
		{
			repeatCheckTimes = 0;
			isBilling = true;
			Invoke("CheckServerForPurchase", 3);
			GUIController.Instance.AlertTip("正在提交您的订单，请稍等...", true);
		}
		else if(code == 6001)	//取消
		{

			buyItem = null;
			nonce = string.Empty;

			GUIController.Instance.OnLoadingClose();
		}
		else
		{
			buyItem = null;
			nonce = string.Empty;
			GUIController.Instance.Alert("支付异常，请稍后再试 ("+ code.ToString()+")");
			GUIController.Instance.OnLoadingClose();
		}
	}
	
	/// <summary>
	/// Static, so every instance shares one poll count.
	/// </summary>
	private static int repeatCheckTimes = 0;
	public void CheckServerForPurchase()
	{
		GUIController.Instance.AlertClose();
		
		string orderId = nonce;
		
		GUIController.Instance.OnLoadingOpen();
		// Sends the nonce, encrypted with Crypto3DES.Encrypt3DES, as the order id to check.
		GameAPI.PaymentAndroidCheck(Crypto3DES.Encrypt3DES(orderId, Crypto3DES.Key), CheckServerForPurchase_CallBack);		
	}
	
	void CheckServerForPurchase_CallBack(APIInfo info)
	{
		GUIController.Instance.OnLoadingClose();
		
		if(info.code == 0)
		{
			GUIController.Instance.AlertClose();
			isBilling = false;
			repeatCheckTimes = 0;
			if(callback != null)
			{
				callback(0);
			}
			else
			{
				GUIController.Instance.Alert("您的支付订单已经处理！");
			}
		}
		else
		{
			// Only the first failed check shows the waiting alert. Checks repeat every 15 s while
			// the count is 12 or less, so the 13th failure gives up after 12 waits, about 180 s
			// after the first check. It then clears the order without calling the callback.
			if(repeatCheckTimes == 0)
			{
				GUIController.Instance.AlertClose();
				GUIController.Instance.Alert("正在处理您的订单，这可能需要几分钟的时间。");
			}
			
			repeatCheckTimes ++;
			if(repeatCheckTimes <= 12)
			{
				Debug.Log("Repeat Times: " + repeatCheckTimes.ToString());
				Invoke("CheckServerForPurchase", 15);
			}
			else
			{
				GUIController.Instance.Alert("您的订单可能存在问题，请联系客服解决。");
				isBilling = false;
				repeatCheckTimes = 0;
				buyItem = null;
				nonce = string.Empty;
				
			}
		}
		
	}
}
