/*
 * Shows web pages in a native web view on iPhone and Android; on other platforms every call does
 * nothing. The controller lives on the Main object and adds a WebViewBehavior component whenever
 * one is missing. Load points the view at the URL, shows it with a margin of 50 on each side and
 * attaches m_callback. WebViewCallbackTest only logs load start, finish and failure with the URL.
 */
using UnityEngine;
using Kogarasi.WebView;

public class WebViewController : MonoBehaviour 
{
	private static WebViewController instance;

	public WebViewCallbackTest m_callback;	//回调用类

	public WebViewBehavior webview;		//WebView 对象

	public static WebViewController Instance{
		get{
			if(instance == null){
				instance = GameObject.Find("Main").AddComponent<WebViewController>();
			}
			return instance;
		}
	}


	void Update(){
		if(Application.platform == RuntimePlatform.Android){
			// GameController.Update also reacts to Escape, so on Android one press hides the view
			// and also opens that controller's confirm dialog.
			if(Input.GetKeyDown(KeyCode.Escape)){
				UnLoad ();
			}
		}
	}


	/// <summary>
	/// webview 初始化.
	/// </summary>
	public void Init(){
		if(Application.platform == RuntimePlatform.IPhonePlayer 
		   || Application.platform == RuntimePlatform.Android ){
			if(webview == null){
				webview = gameObject.AddComponent<WebViewBehavior>();		//将 WebView.cs 作为组件附加
			}
		}
	}

    /// <summary>
	/// 加载指定网址.
	/// </summary>
	/// <param name="url">URL.</param>
	public void Load(string url){
		if(Application.platform == RuntimePlatform.IPhonePlayer 
		   || Application.platform == RuntimePlatform.Android ){
			if(webview == null){
				webview = gameObject.AddComponent<WebViewBehavior>();		//将 WebView.cs 作为组件附加
			}
			
			// The order matters: the URL is loaded first, then the view is shown and placed, and
			// only then is the callback attached.
			if(webview != null){
				webview.LoadURL(url);				//Load URL
				webview.SetVisibility(true);								//WebView 显示
				webview.SetMargins(50, 50, 50, 50);						//位置设定
				webview.setCallback(m_callback);                         //回调类设定
			}
		}
	}

	public void UnLoad (){
		if(Application.platform == RuntimePlatform.IPhonePlayer 
		   || Application.platform == RuntimePlatform.Android ){
			if(webview == null){
				webview = gameObject.AddComponent<WebViewBehavior>();		//将 WebView.cs 作为组件附加
			}
			if(webview != null){
				webview.SetVisibility(false);					//WebView 隐藏
			}
		}
	}
}

/// <summary>
/// 回调类测试. 
/// </summary>
public class WebViewCallbackTest : IWebViewCallback 
{
	//网址加载开始
	public void onLoadStart(string url){
		Debug.Log("call onLoadStart : " + url);
	}
	
	//网址加载完成
	public void onLoadFinish(string url){
		Debug.Log("call onLoadFinish : " + url);
	}
	
    //网址加载失败
	public void onLoadFail(string url){
		Debug.Log("call onLoadFail : " + url);
	}
}
