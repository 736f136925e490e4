/*
 * Weibo and Weixin app identifiers and keys, plus the Weibo OAuth redirect address, held as string
 * constants.
 */
using UnityEngine;

public static class SocialConst{

	//Official Webo
	public const string WEIBO_APP_KEY = "YOUR_WEIBO_APP_KEY";
	public const string WEIBO_APP_SECRET = "YOUR_WEIBO_APP_SECRET";
	public const string WEIBO_REDIRECT_URI = "https://api.weibo.com/oauth2/default.html";

	//Official Weixin
	public const string WEIXIN_APP_ID = "YOUR_WEIXIN_APP_ID";
	public const string WEIXIN_APP_KEY = "YOUR_WEIXIN_APP_KEY";

}
