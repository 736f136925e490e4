/*
 * Sends a request to the game server, parses the JSON reply into an APIInfo and hands it to a
 * caller's callback. CallAPI finds or creates a persistent GameObject named after the class and
 * adds a fresh API component for each call. It builds the payload with CreateForm and starts the
 * RequestAPI coroutine. If no response arrives within expresTime seconds, CountTime disposes the
 * request and retries up to autoReconnectTimes before reporting a timeout. ResponseAPI delivers
 * the result and removes the component. The static fields are shared by every instance, and apiKey
 * is rewritten both by CreateForm and by each successful reply.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System;
using System.Text;
using System.Collections.Generic;
using LitJson;

public class API : UBehaviour {

	/// <summary>
	/// Overwritten from Config.APIUrl on every CallAPI; when empty, RequestAPI reports code -3
	/// without sending anything.
	/// </summary>
	public static string apiUrl = string.Empty;
	public static string gameId = "1";
	public static string secret = "1";
	/// <summary>
	/// CreateForm and RequestAPI both branch on this value, and RequestAPI casts the form to
	/// WWWForm or string to match, so the two must see the same value.
	/// </summary>
	public static string urlType = "POST";
	public static float expresTime = 15f;
	public static string apiKey = string.Empty;
	/// <summary>
	/// Retries after a timeout; with 1, a request is sent at most twice.
	/// </summary>
	public static int autoReconnectTimes = 1;
	public static string version = string.Empty;

	public delegate void ReturnDelegate(APIInfo apiInfo);
	private ReturnDelegate returnDelegate = null;
	/// <summary>
	/// Starts at 0 for each call, because CallAPI adds a new component every time.
	/// </summary>
	private int currentReconnectTimes = 0;
	private WWW www;

	/// <summary>
	/// Kept so CountTime can resend the same payload on retry.
	/// </summary>
	private object form;

	private void StartAPI(object form)
	{
		this.form = form;
		// Started by name so that StopCoroutine("RequestAPI") in CountTime can stop it.
		StartCoroutine("RequestAPI", form);
	}
	
	/// <summary>
	/// Result codes: -3 when there is no URL, -1 for a network error or empty body, -10 when the
	/// body can't be parsed, otherwise the server's own code.
	/// </summary>
	private IEnumerator RequestAPI(object form)
	{
		APIInfo info = new APIInfo();
		string key = string.Empty;

		if(!string.IsNullOrEmpty(apiUrl))
		{
			if(urlType == "POST")
			{
				www = new WWW(apiUrl, (WWWForm)form);
			}
			else if(urlType == "GET")
			{
				www = new WWW(apiUrl + (string)form);
			}

			Invoke("CountTime", expresTime);
		
			yield return www;

			// Cancelling the pending timer keeps a finished request from later being disposed and
			// retried.
			if(IsInvoking("CountTime"))
			{
				CancelInvoke("CountTime");
			}

			if(string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(apiUrl) && !string.IsNullOrEmpty(www.text))
			{
				// Skips any text before the first brace; if there is none, index is -1, Substring
				// throws and the catch yields code -10.
				int index = www.text.IndexOf("{");

				JsonData data = null;

				try {
					data = JReader.Get(www.text.Substring(index));			
					info.code = Convert.ToInt32(data["code"].ToString());
					info.msg = data["msg"].ToString();
				}
				catch (Exception e) {					
					Debug.Log("Json Error:" + e.ToString() + " text:" + www.text);
					info.code = -10;
					info.msg = www.text;
				}

				// On success, data, systemTime and version are copied only when present; otherwise
				// systemTime keeps its default "0".
				if(info.code == 0)
				{
					IDictionary fields = data;
					if(fields.Contains("data"))
						info.jsonData = data["data"];
					if(fields.Contains("systemTime") && data["systemTime"] != null)
						info.systemTime = data["systemTime"].ToString();
					if(fields.Contains("version") && data["version"] != null)
						info.version = data["version"].ToString();
				}else if(data != null && ((IDictionary)data).Contains("data") && data["data"] != null){
					info.jsonData = data["data"];
				}
				
				if (Application.platform == RuntimePlatform.WindowsEditor) {
					Debug.Log(www.text);
				}
				
				// Hex digits come from ToString("X") with no padding, so byte 0x0A adds "A" rather
				// than "0A" and the key can be shorter than 32 characters.
				if(info.code == 0)
				{
					MD5 md5 = MD5.Create ();
					var boundKey = System.Text.Encoding.UTF8.GetBytes (gameId + secret + info.newKey);
					byte[] boundKeyHash = md5.ComputeHash (boundKey);
					
					for (int i = 0; i < boundKeyHash.Length; i++) {
						key += boundKeyHash [i].ToString ("X");
					}
					
					apiKey = key;
				}
			}
			else
			{
				info.code = -1;
				info.msg = www.error;
			}
		}
		else
		{
			info.code = -3;
			info.msg = "Request URL is wrong.";
		}
		
		ResponseAPI(info);
	}

	/// <summary>
	/// Runs only if the request outlives expresTime. Either it starts a new coroutine and timer
	/// through StartAPI and bumps the counter, or, once retries are used up, it reports code -1
	/// "Time out!".
	/// </summary>
	private void CountTime()
	{
		www.Dispose();
		APIInfo info = new APIInfo();
		info.code = -1;
		info.msg = "Time out!";
		StopCoroutine("RequestAPI");
		if(currentReconnectTimes < autoReconnectTimes)
		{
			StartAPI(form);
			currentReconnectTimes ++;
		}
		else
		{
			ResponseAPI(info);
		}
	}

	/// <summary>
	/// The callback runs at most once, then the component removes itself; the shared GameObject
	/// stays.
	/// </summary>
	private void ResponseAPI(APIInfo info)
	{
		if(returnDelegate != null)
		{
			returnDelegate(info);
		}

		RemoveReturnDelegate();
		Destroy(this);
	}

	private void RemoveReturnDelegate()
	{
		returnDelegate = null;
	}

	private void InitReturnDelegate(ReturnDelegate del)
	{
		returnDelegate = del;
	}

	public static void CallAPI(int uid, string deviceId, string channel, string mod, string act, string data, ReturnDelegate callback)
	{	
		apiUrl = Config.APIUrl;
		// Concurrent calls each add their own component to this one object.
		GameObject go = GameObject.Find(typeof(API).Name);
		
		if(go == null)
		{
			go = new GameObject(typeof(API).Name);
			DontDestroyOnLoad(go);
		}
		
		API api = go.AddComponent<API>();
		object form = CreateForm(uid, deviceId, channel, mod, act, data);
		
		api.InitReturnDelegate(callback);
		api.StartAPI(form);
	}

	/// <summary>
	/// Also resets apiKey to the MD5 of gameId + secret, replacing any key set by an earlier reply.
	/// The query string is always built, even for POST, because it is used for logging.
	/// </summary>
	public static object CreateForm(int uid, string deviceId, string channel, string mod, string act, string parameter)
	{			
		MD5 md5 = MD5.Create ();
		string key = string.Empty;
		var boundKey = System.Text.Encoding.UTF8.GetBytes (gameId + secret);
		byte[] boundKeyHash = md5.ComputeHash (boundKey);
		for (int i = 0; i < boundKeyHash.Length; i++) {
			key += boundKeyHash [i].ToString ("X");
		}
		apiKey = key;

		string dataStr = parameter;

		// Null or empty data is sent as "{}".
		if(string.IsNullOrEmpty(dataStr))
			dataStr = "{}";

		StringBuilder builder = new StringBuilder();
		builder.Append("?");		
		builder.Append("mod=" + mod);             
		builder.Append("&act=" + act);           
		builder.Append("&uid=" + uid);           
		builder.Append("&device_id=" + deviceId);           
		builder.Append("&channel_id=" + channel); 
		builder.Append("&key=" + apiKey);         
		builder.Append("&data=" + dataStr);	
		builder.Append("&version=" + version);
		builder.Append("&needKey=0");
		
		// The key is masked in the printed URL.
		print("Request URL : " + apiUrl + builder.ToString().Replace("&key=" + apiKey, "&key=***"));
		
		if(urlType == "POST")
		{
			WWWForm form = new WWWForm();
			
			form.AddField("mod", mod);
			form.AddField("act", act);
			form.AddField("uid", uid);
			form.AddField("device_id", deviceId);
			// Null channel becomes an empty field for POST; in the query string a null
			// concatenates to nothing as well.
			form.AddField("channel_id", channel == null ? "" : channel);
			form.AddField("key", apiKey);
			form.AddField("data", dataStr);
			form.AddField("version", version);
			form.AddField("needKey", 0);
			
			return form;
		}
		else if(urlType == "GET")
		{		
			return builder.ToString();
		}

		return null;
	}
}

/// <summary>
/// Result handed to callbacks; code stays -1 unless the request path sets it.
/// </summary>
public class APIInfo
{
	public int code;
	public string msg;
	public string systemTime;
	public string version;
	public string newKey;
	public JsonData jsonData;
	public Hashtable customParameters;

	public APIInfo()
	{
		code = -1;			
		msg = string.Empty;	
		systemTime = "0";		
		version = string.Empty;			
		newKey = string.Empty;
		jsonData = null;
		customParameters = new Hashtable();
	}

	/// <summary>
	/// Same defaults as the parameterless constructor, but with the given code.
	/// </summary>
	public APIInfo(int code)
	{
		this.code = code;			
		msg = string.Empty;	
		systemTime = "0";		
		version = string.Empty;			
		newKey = string.Empty;
		jsonData = null;
		customParameters = new Hashtable();
	}
}
