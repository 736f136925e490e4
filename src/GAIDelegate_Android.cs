/*
 * Implements IGAIDelegate for Android by forwarding init and event calls to a Java interface class
 * as static method calls.
 */
using UnityEngine;

public class GAIDelegate_Android : IGAIDelegate {
	public const string INTERFACE_CLASS = "com.jaltalia.android.gai.GAIUnityInterface";
	public const string API_INIT_PLUGIN = 	"initPlugin";
	public const string API_SEND_EVENT = 	"sendEvent";

	public const string DELIMIT = "#";

	private static AndroidJavaClass GAIInterface;

	public void InitPlaugin(string trackerId) {
		GAIInterface = new AndroidJavaClass(INTERFACE_CLASS);
		if(GAIInterface != null) {
			GAIInterface.CallStatic(API_INIT_PLUGIN, trackerId);
		} else {
			Debug.Log(">>> Can't find Class : com.jaltalia.android.gai.GAIUnityInterface");
		}
	}

	public void SendTrackEvent(string category, string action, string label, int value) {
		// Events are dropped silently until InitPlaugin has set the shared static class handle.
		if(GAIInterface != null) {
			// Joins the four fields with #, so category UI, action Open, label Button and value 1
			// become UI#Open#Button#1.
			string param = category + DELIMIT + action + DELIMIT + label + DELIMIT + value.ToString();
			GAIInterface.CallStatic(API_SEND_EVENT, param);
		}
	}
}
