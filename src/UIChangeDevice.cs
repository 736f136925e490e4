/*
 * Switches to another account from an entered id and password: the tap sends both to
 * GameAPI.ChangeAccount, code 0 reloads the game, and any other code shows an alert.
 */
using UnityEngine;

public class UIChangeDevice : UIContainer {
	
	public GameObject chagneObject;
	public UIInput uidIpt;
	public UIInput pwdIpt;
	
	private void Awake () {
		Init();
	}
	
	public override void Init() {
		AddBackground();
		AddTitle(L("TitleChangeDevice"));
		base.Init();
		
		AddButtonMessage(chagneObject, "OnTap");
	}

	public override void Open() {
		base.Open();
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed ();
		// The view destroys its own object on close, so each opening needs a fresh instance.
		Destroy(this.gameObject);
	}
	
	//点击更换
	private void OnTap() {
		string uid = uidIpt.text;
		string pwd = pwdIpt.text;
		GameAPI.ChangeAccount(uid, pwd, OnChange_Complete);
	}
	
	private void OnChange_Complete(APIInfo info) {
		if(info.code == 0) {
			GameController.Instance.Reload(null);
		} else {
			Alert(L("alertChangeDeviceError"));
		}
	}
}
