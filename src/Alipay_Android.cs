/*
 * Android backend that calls static methods on a Java plugin class through AndroidJavaClass: Init
 * loads the class and passes the settings string, and Pay passes the order string.
 */
using UnityEngine;

public class Alipay_Android : IAlipay
{
	// For Android			
	const string INTERFACE_CLASS = "com.valorplay.android.alipay.AlipayUnityInterface";
	const string API_INIT_PLUGIN = "initPlugin";
	const string API_PAY = "pay";

	/// <summary>
	/// Static, so it is fetched once and shared by every instance the manager creates.
	/// </summary>
	private static AndroidJavaClass apiClass = null;

	public void Init (string userInfo)
	{
		if (apiClass == null) {
			Debug.Log ("[U]>>>> Fetch APIClass: " + INTERFACE_CLASS);			

			apiClass = new AndroidJavaClass (INTERFACE_CLASS);

			Debug.Log ("[U]>>>> Get APIClass: " + apiClass);
		}

		apiClass.CallStatic (API_INIT_PLUGIN, userInfo);
	}
	
	public void Pay (string payInfo)
	{
		if (apiClass != null) {
			Debug.Log ("[U]>>>> Call Alipay Pay");
			
			apiClass.CallStatic (API_PAY, payInfo);
		} else {
			Debug.Log ("[U]>>>> API Class was null");
		}
	}		
}
