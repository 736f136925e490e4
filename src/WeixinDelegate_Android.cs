/*
 * Android implementation of IWeixinDelegate that forwards to a Java interface class through static
 * calls. InitApp stores the Java side's boolean result in a static flag. Every Send method checks
 * that flag first, so nothing is sent until an InitApp call has returned true. IsSupportApi does
 * not check the flag.
 */
using UnityEngine;

public class WeixinDelegate_Android : IWeixinDelegate {

	private const string MANAGER_CLASS_PATH = "com.jaltalia.android.weixin.WeixinUnityInterface";

	private const string API_INIT_APP = "wxInitApp";
	private const string API_IS_SUPPORT = "wxIsSupportApi";
	private const string API_SEND_TEXT = "wxSendText";
	private const string API_SEND_IMAGE = "wxSendImage";
	private const string API_SEND_LINK_URL = "wxSendLinkWithImageURL";
	private const string API_SEND_LINK_DATA = "wxSendLinkWithImageData";

	/// <summary>
	/// Built on first use and shared by all instances.
	/// </summary>
	private static AndroidJavaClass apiClass = null;
	private static AndroidJavaClass API {
		get {
			if(apiClass == null) {
				apiClass = new AndroidJavaClass(MANAGER_CLASS_PATH);
			}
			return apiClass;
		}
	}

	/// <summary>
	/// Static, so one successful InitApp enables sending for every instance.
	/// </summary>
	private static bool initFlag;

	public bool InitApp(string appId) {
		// Reset before the attempt, so a failed or non-Android call leaves sending disabled.
		initFlag = false;
		if(Application.platform == RuntimePlatform.Android) {
			if(API == null) return false;
			initFlag = API.CallStatic<bool>(API_INIT_APP, appId);
			return initFlag;
		} else {
			return false;
		}
	}

	public bool IsSupportApi() {
		if(Application.platform == RuntimePlatform.Android) {
			return API.CallStatic<bool>(API_IS_SUPPORT);
		} else {
			return false;
		}
	}

	public void SendText(string content = "") {
		if(initFlag) {
			API.CallStatic(API_SEND_TEXT, content);
		}
	}

	public void SendImage(string imgUrl) {
		if(initFlag) {
			API.CallStatic(API_SEND_IMAGE, imgUrl);
		}
	}

	public void SendLinkWithImageUrl(string url, string thumbUrl, string title = "", string content = "") {
		if(initFlag) {
			// The Java call receives the url, thumbnail URL, title and content, in that order.
			object[] data = new object[4]{url, thumbUrl, title, content};
			API.CallStatic(API_SEND_LINK_URL, data);
		}
	}

	public void SendLinkWithImageData(string url, byte[] bytes, string title = "", string content = "") {
		Debug.Log (3);
		if(initFlag) {
			Debug.Log(4);
			// The image bytes go across as a byte array argument next to the strings.
			object[] data = new object[4]{url, bytes, title, content};
			API.CallStatic(API_SEND_LINK_DATA, data);
		}
	}
}
