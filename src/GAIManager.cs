/*
 * Routes tracking events to a platform-specific IGAIDelegate held by a singleton component that is
 * created on first use. SendTrackEvent compares the tracker id with the last one used. If the id
 * changed or no delegate exists, it creates and initialises the delegate. It then forwards the
 * event, using Default, Count, Number and a value of 1 for any arguments the caller leaves out.
 * Platforms other than Android and the iPhone player get no delegate, so their events are dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class GAIManager : MonoBehaviour {
	
	public const string INSTANCE_NAME 		= "GAIManager"; 
	public const string ITEM_DELIMITER 		= "#";
	public const string KVP_DELIMITER  		= ":";
	
	public const string EVENT_DEFAULT_CATEGORY = "Default";
	public const string EVENT_DEFAULT_ACTION = "Count";
	public const string EVENT_DEFAULT_LABEL = "Number";

	private static GAIManager instance;
	private IGAIDelegate api;

	public static GAIManager Instance {
		get	{
			if(instance == null) {
				GameObject go = new GameObject(INSTANCE_NAME);
				instance = go.AddComponent<GAIManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Init the specified trackerId.
	/// </summary>
	/// <param name="trackerId">Tracker identifier.</param>
	public static void Init(string trackerId) {
		Instance.InitDelegate(trackerId);
	}

	
	public static void SendTrackEvent(string trackerId,
	                                  string category = EVENT_DEFAULT_CATEGORY,
	                                  string action = EVENT_DEFAULT_ACTION,
	                                  string label = EVENT_DEFAULT_LABEL,
	                                  int value = 1) {
		// The first call, a changed tracker id and an unsupported platform (api still null) all
		// lead to Init; on an unsupported platform this repeats on every call.
		if((trackerId != mTrackerId) || (Instance.api == null)) {
			mTrackerId = trackerId ;
			Init(trackerId);
		}
		if(Instance.api != null) {
			Instance.api.SendTrackEvent(category, action, label, value);
		}
	}

	/// <summary>
	/// Starts as null, so the first SendTrackEvent always initialises the delegate.
	/// </summary>
	private static string mTrackerId;
	private void InitDelegate(string trackerId) {
		if(Application.platform == RuntimePlatform.Android) {
			api = new GAIDelegate_Android();
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			api = new GAIDelegate_iOS();
		}

		if(api != null) {
			api.InitPlaugin(trackerId);
		}
	}

	/// <summary>
	/// Joins pairs as key:value separated by #, so a:1 and b:2 give a:1#b:2 in the dictionary's
	/// enumeration order; a null dictionary gives an empty string.
	/// </summary>
	private static string DictionaryToString(Dictionary<string, string> dic = null) {
		string str = string.Empty;
		if(dic == null) {
			return str;
		}

		List<string> items = new List<string>();
		foreach(KeyValuePair<string, string> kvp in dic) {
			string kvpString = kvp.Key + KVP_DELIMITER + kvp.Value;
			items.Add(kvpString);
		}

		for(int i = 0, n = items.Count; i < n; i++) {
			str += items[i];
			if(i < (n - 1)) {
				str += ITEM_DELIMITER;
			}
		}
		items.Clear();
		
		Debug.Log("Build Data: " + str);

		return str;
	}
}
