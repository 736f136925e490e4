/*
 * Registers itself as a singleton in Awake and boots the offline game. Start runs a coroutine that
 * loads local API data, then over the next frames points MainOffline at the boot URL chosen by
 * serverType, starts its Init and starts audio. When MainOffline reports success, the
 * onInitComplete hook set by another scene script is invoked.
 */
using UnityEngine;
using System.Collections;

public class OfflineEntrance : UBehaviour {
	private static OfflineEntrance _instance;
	public OnInitCompleteDelegate onInitComplete;
	public ServerType serverType;
	// The test server's base URL ("http://host:port/"); when set, Config.ServerUrl takes it in place of the fixed hosts.
	public string serverUrl;
	
	private string[] BOOT_URL_LIST = new string[]{
		"http://203.0.113.10:9999/pp/bootConfig.txt",
		"http://203.0.113.11:9999/pp/bootConfig.txt"
	};
	
	public enum ServerType{
		Local_Eric,
		Home_Eric
	}
	
	public delegate void OnInitCompleteDelegate();
	
	public static OfflineEntrance Instance{
		get{ return _instance; }
	}
	
	void Awake () {
		Config.ServerUrl = serverUrl;
		_instance = this;
	}
	
	void Start () {
		StartCoroutine( "InitApp" );
	}
	
	private IEnumerator InitApp(){
		GameAPI.LoadLocalData();
		yield return null;
		
		// The enum's numeric value indexes the list, so the enum order must match the URL order.
		string url = BOOT_URL_LIST[ (int)serverType ];
		MainOffline.Instance.BootURL = url;
		MainOffline.Instance.Init( InitComplete );
		yield return null;
		
		AudioController.Instance.Init();
		yield return null;
		
		StopCoroutine("InitApp");
	}
	
	private void InitComplete( bool success ){
		Debug.Log ("Init Complete: " + success );
		if ( success && onInitComplete != null ){
			onInitComplete.Invoke();
		}
	}
}
