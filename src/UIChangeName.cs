/*
 * Name-entry dialog. Open shows the current name, or a random pick while the tutorial value is 7
 * or below. Update keeps the input cut to 12 through UTools.GetSubstringByLength, and confirming
 * sends the name to the server. On success the returned name goes into user data and the view
 * moves out; Closed then calls onOver and destroys the object.
 */
using UnityEngine;

public class UIChangeName : UIContainer {

	public UIInput txtIpt;
	public UISprite picSprite;
	public GUIController.OnOverDelegate onOver;
	
	public string[] randomNames;
	public GameObject okObject;
	public GameObject randomNameObject;
	
	private void Awake () {
		Init();
	}
	
	private void Update() {
		// Runs every frame, so over-long text is cut at once; the write is skipped when nothing
		// changed.
		string name = UTools.GetSubstringByLength(txtIpt.text, 12);
		if(txtIpt.text != name) {
			txtIpt.text = name;
		}
	}

	public override void Init () {
		base.Init();
		
		AddButtonMessage(okObject, "OnTap");
		AddButtonMessage(randomNameObject, "OnRandomNameTap");
		// Both ASCII and full-width commas split the localized name list.
		randomNames = L("randomName").Replace("，", ",").Split(',');
	}
	
	public override void Open() {
		base.Open();
		txtIpt.text = Global.UserData.name;
		if(Global.UserData.tutorial <= 7) {
			OnRandomNameTap();
		}
		
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed();
		if(Global.UserData.tutorial <= 7) {
			GAIState.Send("tutorial", "NU-37-change-name");
		}
		
		if(onOver != null) {
			onOver(null);
		}
		Destroy(gameObject);
	}
	
	//点击确定
	private void OnTap() {
		// Every space is removed, not only the ends, and an empty result falls back to a random
		// name.
		string name = txtIpt.text.Trim().Replace(" ", string.Empty);
		if(string.IsNullOrEmpty(name)) {
			OnRandomNameTap();
			name = txtIpt.text;
		}
		GUIController.Instance.OnLoadingOpen();
		GameAPI.ChangeName(UTools.GetSubstringByLength(name, 12), OnSendMessage_CallBack);
	}
	
	//点击随机器
	private void OnRandomNameTap() {
		txtIpt.text = randomNames[Random.Range(0, randomNames.Length)];
	}
	
	public override void OnCloseTap() {
		// At tutorial step 5, closing submits the name instead of dismissing the dialog.
		if(Global.UserData.tutorial == 5) {
			OnTap();
		} else {
			base.OnCloseTap();
		}
	}
	
	private void OnSendMessage_CallBack(APIInfo info){
		if(info.code == 0) {
			// The name the server returns is stored, not the text that was sent.
			txtIpt.text = info.customParameters["name"].ToString();
			Global.UserData.name = txtIpt.text;
			SendEvent("update_user_data");
			MoveOut();
		} else {
			Alert(info.msg);
		}
		// The loading screen opened in OnTap closes on success and failure alike.
		GUIController.Instance.OnLoadingClose();
	}
}
