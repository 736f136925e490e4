/*
 * Contract for the per-platform sharing bridge. InitApp registers an app id and reports success,
 * IsSupportApi reports availability, and the Send methods share text, an image, or a link with a
 * thumbnail given as a URL or as bytes.
 */
using UnityEngine;

public interface IWeixinDelegate {

	bool InitApp (string appId);
	
	bool IsSupportApi ();
	
	void SendText(string content = "");
	
	void SendImage (string imageUrl);
	
	void SendLinkWithImageUrl (string url, string thumbUrl, string title = "", string content = "");
	
	void SendLinkWithImageData (string url, byte[] bytes, string title = "", string content = "");
	
}
