/*
 * Account screen with three items, of which only the first acts. It asks for confirmation and on
 * OK sends GameAPI.DeleteAccount while a loading overlay shows. A result code of 0 reloads the
 * game through GameController; any other code shows the returned message.
 */
using UnityEngine;

public class UIDeleteView : UIContainer {
	public GameObject item1Object;
	public GameObject item2Object;
	public GameObject item3Object;

	void Awake() {
		Init();
	}
	
	public override void Init() {
		AddTitle(L("TitleDelete"));
		AddBackground();
		
		base.Init();
		
		AddButtonMessage(item1Object, "OnItem1Tap");
		AddButtonMessage(item2Object, "OnItem2Tap");
		AddButtonMessage(item3Object, "OnItem3Tap");
	}
	
	public override void Open() {
		base.Open();
		
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed();
		
		Destroy(gameObject);
	}

	void OnItem1Tap() {
		Confirm(L("confirmDeleteAccount"), OnDelete);
	}
	
	bool OnDelete(object obj) {
		GameAPI.DeleteAccount(OnDelete_Complete);
		// The overlay stays up until OnDelete_Complete closes it, whichever way the request ends.
		GUIController.Instance.OnLoadingOpen();
		return true;
	}
	
	void OnDelete_Complete(APIInfo info){
		GUIController.Instance.OnLoadingClose();
		
		if (info.code == 0) {
			GameController.Instance.Reload(null);
		} else {
			Alert(info.msg);
		}
	}

	void OnItem2Tap() {
		
	}

	void OnItem3Tap() {
		
	}
}
