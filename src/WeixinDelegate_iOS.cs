/*
 * iOS implementation of IWeixinDelegate that sends nothing. IsSupportApi returns false, and
 * InitApp returns initFlag, which keeps its default of false because no method assigns it.
 */
using UnityEngine;

public class WeixinDelegate_iOS : IWeixinDelegate {

	private bool initFlag;

	public bool InitApp(string appId) {
		return initFlag;
	}

	public bool IsSupportApi() {
		return false;
	}

	public void SendText(string content) {

	}

	public void SendImage(string imageUrl) {

	}

	public void SendLinkWithImageUrl(string url, string thumbUrl, string title = "", string content = "") {

	}

	public void SendLinkWithImageData(string url, byte[] bytes, string title = "", string content = "") {

	}
}
