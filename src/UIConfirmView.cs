/*
 * Shows a confirmation popup with a message and two buttons whose captions fall back to localized
 * defaults when no custom text is set. OK calls okCallBack and closes only if it returns true;
 * with no okCallBack, OK does nothing. Cancel calls cancelCallBack if one is set and always
 * closes. Once the exit animation finishes, Closed tells GUIController through ConfirmClose.
 */
using UnityEngine;

public class UIConfirmView : UIContainer {
	public GUIController.ConfirmDelegate okCallBack;
	public GUIController.BtnCallBack cancelCallBack;
	
	public UILabel textLab;
	public GameObject okObject;
	public GameObject cancelObject;
	public string okBtnStr;
	public string closeBtnStr;
	public string info;

	void Awake() {
		Init();
	}
	
	// Pattern Method
	public override void Init() {
		base.Init();
		
		AddButtonMessage(okObject, "OnOkTap");
		AddButtonMessage(cancelObject, "OnCancelTap");
	}
	
	public override void Open() {
		base.Open();
		
		// Every field is read here rather than in Init. Callers must set info, okBtnStr,
		// closeBtnStr and the callbacks before calling Open.
		textLab.text = info;
		if (!string.IsNullOrEmpty(okBtnStr)) {
			okObject.GetComponentInChildren<UILabel>().text = okBtnStr;
		} else {
			okObject.GetComponentInChildren<UILabel>().text = L("btnOK");
		}
		
		if (!string.IsNullOrEmpty(closeBtnStr)) {
			cancelObject.GetComponentInChildren<UILabel>().text = closeBtnStr;
		} else {
			cancelObject.GetComponentInChildren<UILabel>().text = L("btnCancel");
		}
		
		SendEvent("popup_open");
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed();
		
		SendEvent("popup_close");
		GUIController.Instance.ConfirmClose();
	}
	
	void OnOkTap() {
		if (okCallBack != null) {
			if (okCallBack(null)) {
				OnCloseTap();
			}
		}
	}
	
	void OnCancelTap() {
		if (cancelCallBack != null) {
			cancelCallBack(null);
		}
		
		OnCloseTap();
	}
}
