/*
 * Routes Weixin sharing calls to a platform delegate and reports replies back. Init stores the app
 * id, builds the delegate through GetDelegate and sets onResp on a lazily created singleton. The
 * static initFlag that Init leaves set gates every Send call; when it is false, a Send call only
 * logs. OnWXResponse parses a "type#code" reply, maps the code through WeixinRespCode and hands
 * the code and the message to onResp.
 */
using UnityEngine;

public class WeixinManager : MonoBehaviour {
	public const string INSTANCE_NAME = "WXManager";

	public const char DELIMITER = '#';

	private static string APP_ID;

	public OnRespHandler onResp;

	private static IWeixinDelegate wxDel;
	private static bool initFlag = false;

	private static WeixinManager instance = null;
	/// <summary>
	/// The first access creates a GameObject named INSTANCE_NAME that holds this component.
	/// </summary>
	public static WeixinManager Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject(WeixinManager.INSTANCE_NAME);
				instance = go.AddComponent<WeixinManager>();
			}
			return instance;
		}
	}
	public delegate void OnRespHandler(int code, string message);

	//初始化
	public static bool Init(string appId, OnRespHandler onRespCallback){
		// Each call replaces both the delegate and the callback, and the call returns false on
		// every non-Android platform.
		WeixinManager.APP_ID = appId;
		wxDel = GetDelegate (appId);
		WeixinManager.Instance.onResp = onRespCallback;
		Debug.Log ("=====> WX Init: " + initFlag + "\n AppID: " + APP_ID);
		return initFlag;
	}

	//发送文本信息
	public static void SendText(string content){
		if (initFlag) {
			content = FormatInputString (content);//格式化输入字符串
			wxDel.SendText (content);
		}else{
			Debug.Log(">>> WXDelegate didn't init!!");
		}
	}

	//发送图片信息
	public static void SendImage(string imageUrl){
		if (initFlag) {
			imageUrl = FormatInputString (imageUrl);//格式化输入字符串
			wxDel.SendImage (imageUrl);
		}else{
			Debug.Log(">>> WXDelegate didn't init!!");
		}
	}

	//发送带有图片的链接消息
	public static void SendLinkWithImageURL(string url, string thumbPath, string title, string content = ""){
		// title is passed to the delegate without formatting, unlike the other strings.
		if (initFlag) {
			url = FormatInputString (url);//格式化输入字符串
			content = FormatInputString (content);//格式化输入字符串
			thumbPath = FormatInputString (thumbPath);//格式化输入字符串
			wxDel.SendLinkWithImageUrl (url, thumbPath, title, content);
		}else{
			Debug.Log(">>> WXDelegate didn't init!!");
		}
	}

	//指定图片二进制流数据
	public static void SendLinkWithImageData(string url, byte[] bytes, string title, string content = ""){
		if (initFlag) {
			url = FormatInputString (url);//格式化输入字符串
			content = FormatInputString (content);//格式化输入字符串
			wxDel.SendLinkWithImageData (url, bytes, title, content);
		} else {
			Debug.Log(">>> WXDelegate didn't init!!");
		}
	}

	/// <summary>
	/// initFlag is reset first, so an unsupported platform or a failed InitApp turns sending off.
	/// </summary>
	private static IWeixinDelegate GetDelegate(string appId){
		IWeixinDelegate wxdel = null;
		initFlag = false;
		if (Application.platform == RuntimePlatform.Android) {
			wxdel = new WeixinDelegate_Android ();
		}
		if(wxdel != null){
			initFlag = wxdel.InitApp (appId);
		}
		return wxdel;
	}

	private static string FormatInputString(string value){
		return string.IsNullOrEmpty (value) ? string.Empty : value;
	}

	/// <summary>
	/// Example: "x#-2" yields code -2 and the user-cancel message; a reply without '#', or with a
	/// code that is not an integer, throws before onResp runs.
	/// </summary>
	private void OnWXResponse(string message){
		Debug.Log (">>>>> Get Weixin Message: " + message);
		string[] values = message.Split (DELIMITER);
		string type = values [0];
		int code = -1;
		code = int.Parse (values [1]);
		string msg = WeixinRespCode.GetMessageByCode (code);
		Debug.Log (">>>>> Get Weixin Resp["+type+"]: "+ code + " : " + msg);
		if (onResp != null) {
			onResp (code, msg);
		}
	}
}
