/*
 * Singleton component that stores a device-token callback and issues a notification-service
 * request. It also turns raw token bytes into a hex string.
 */
using UnityEngine;
using System.Collections;

public class PushNotificationManager : MonoBehaviour {

	public delegate void OnGetDeviceTokenHandler(string token = null);

	private const string INSTANCE_NAME = "PushNotificationManager";
	
	private static PushNotificationManager instance;
	private static float TIMEOUT_LIMIT = 30f;

	public OnGetDeviceTokenHandler onGetDeviceToken; 
	
	public static PushNotificationManager Instance
	{
		get 
		{
			if (instance == null) 
			{
				GameObject go = new GameObject(INSTANCE_NAME);
				instance = go.AddComponent<PushNotificationManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Replaces any earlier callback before sending the request, so only the latest caller is kept.
	/// </summary>
	public static void RegisterService(OnGetDeviceTokenHandler callback) {
		Instance.onGetDeviceToken = callback;
		Instance.SendNotificationServiceRequest();
	}

	private void SendNotificationServiceRequest ()
	{
	}

	private IEnumerator OnServiceRequest() {
		yield return null;
	}

	/// <summary>
	/// Turns token bytes into lower-case hex with no separators: BitConverter gives 0A-FF, which
	/// becomes 0aff.
	/// </summary>
	private string GetTokenString(byte[] data) {
		string hexToken = System.BitConverter.ToString(data);
        hexToken = hexToken.Replace("-", string.Empty);
        hexToken = hexToken.ToLower();
        return hexToken;
	}
}
