/*
 * Language picker with two choices, EN and CN. A choice sets Lang.CurrentLang, stores the matching
 * code in local data, saves it and applies it with Lang.ChangeLang. When reload is true, the close
 * button is visible and a choice reloads the game and closes the view at once; otherwise the view
 * only animates out. Closed calls callback with null and destroys the view.
 */
using UnityEngine;

public class UILanguageView : UIContainer {
	public GameObject item1Object;
	public GameObject item2Object;
	
	private GameObject collectionObject;
	private GameObject audioObject;
	private GameObject changeDeviceObject;
	private GameObject deleteObject;
	
	public bool reload = false;
	public GUIController.BtnCallBack callback;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();
		
		AddButtonMessage(item1Object, "OnItem1Tap");
		AddButtonMessage(item2Object, "OnItem2Tap");
	}
	
	public override void Open() {
		base.Open();
		
		if (reload) {
			closeObject.SetActive(true);
		} else {
			closeObject.SetActive(false);
		}
		
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed();
		
		// 语言刷新
		if (callback != null) {
			callback(null);
		}
		
		Destroy(gameObject);
	}
	
	void OnItem1Tap() {
		Lang.CurrentLang = Lang.Language.EN;
		
		OnLanguage();
	}
	
	void OnItem2Tap() {
		Lang.CurrentLang = Lang.Language.CN;
		
		OnLanguage();
	}
	
	void OnLanguage() {
		switch (Lang.CurrentLang) {
		case Lang.Language.EN:
			Global.UserData.local_data.language = "EN";
			break;
		case Lang.Language.CN:
			Global.UserData.local_data.language = "CN";
			break;
		// Any language other than the two handled ones is stored as EN.
		default:
			Global.UserData.local_data.language = "EN";
			break;
		}
		
		GameAPI.SaveLocalData();
		
		Lang.ChangeLang();
		
		if (reload) {
			GameController.Instance.Reload(null);
			this.Closed();
		} else {
			MoveOut();
		}
	}
}
