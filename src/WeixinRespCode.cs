/*
 * Maps Weixin response codes 0 to -5 to fixed Chinese user messages.
 */
using UnityEngine;

public static class WeixinRespCode {
	/// <summary>
	/// SUCCESS is 0, and the error codes count down from -1.
	/// </summary>
	public const int SUCCESS = 0;
	public const int ERR_COMM = -1;
	public const int ERR_USER_CANCEL = -2;
	public const int ERR_SENT_FAILED = -3;
	public const int ERR_AUTH_DENIED = -4;
	public const int ERR_UNSUPPORT = -5;

	public const string MSG_SUCCESS = "发送信息成功";
	public const string MSG_COMM = "通信失败";
	public const string MSG_USER_CANCEL = "用户取消操作";
	public const string MSG_SENT_FAILED = "发送消息失败";
	public const string MSG_AUTH_DENIED = "无法登陆帐号";
	public const string MSG_UNSUPPORT = "微信客户端版本过低";
	public const string MSG_UNKNOWN = "系统错误";

	/// <summary>
	/// Any other code, for example 1 or -6, falls to default and returns MSG_UNKNOWN; OnWXResponse
	/// then passes that message to onResp.
	/// </summary>
	public static string GetMessageByCode(int code){
		switch (code) {
		case SUCCESS:
			return MSG_SUCCESS;
		case ERR_COMM:
			return MSG_COMM;
		case ERR_USER_CANCEL:
			return MSG_USER_CANCEL;
		case ERR_SENT_FAILED:
			return MSG_SENT_FAILED;
		case ERR_AUTH_DENIED:
			return MSG_AUTH_DENIED;
		case ERR_UNSUPPORT:
			return MSG_UNSUPPORT;
		default:
			return MSG_UNKNOWN;
		}
	}
}
