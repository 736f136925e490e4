/*
 * Shows the player's profile: uid, a friend-style card filled with their own info, and their
 * Facebook picture when one is loaded. The nickname and name buttons open editors and move this
 * view out. isHide is set so that Closed does not report the view as closed while an editor is up.
 * When an editor finishes, the data is reloaded and the view moves back in. Requesting the
 * password shows it in place of its button once the server succeeds; the Facebook and Twitter
 * buttons only show a tip.
 */
using UnityEngine;

public class UIMyInfoView : UIContainer
{
	public GameObject nickNameObject;
	public GameObject nameOject;
	public GameObject facebookObject;
	public GameObject twitterObject;
	public GameObject getPwdObject;

	public UITexture fbImageTex;
	public UILabel uidLab;
	public UILabel pwdLab;
	
	private GameObject changeNickNameObject;
	private GameObject changeNameObject;
	
	private FriendVO vo;
	private GameObject targetObject;
	private UIUserFriend targetView;
	/// <summary>
	/// True while an editor covers this view.
	/// </summary>
	private bool isHide;
	
	void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		AddTitle(L("TitleMyInfo"));
		AddBackground();
		base.Init();
		
		AddButtonMessage(nickNameObject,"OnNickNameTap");
		AddButtonMessage(nameOject, "OnNameTap");
		AddButtonMessage(facebookObject,"OnFaceBookTap");
		AddButtonMessage(twitterObject,"OnTwitterTap");
		AddButtonMessage(getPwdObject, "OnGetPassword");
		
		//user friend object
		if(targetObject == null){
			// The card is built once and placed under the body's UserInfo child at y 165.
			targetObject = CreateGameObject("UI/UIUserFriend");
			targetObject.transform.parent = bodyObject.transform.FindChild("UserInfo");
			targetObject.transform.localPosition = new Vector3(0,165,0);
			targetView = targetObject.GetComponent<UIUserFriend>();
		}

		uidLab.text = Global.UserData.uid.ToString();
		pwdLab.text = string.Empty;
	}
	
	public override void Open()
	{
		base.Open ();
		UpdateData();
		MoveIn();
	}
	
	public override void Closed()
	{
		base.Closed ();
		// While an editor is up, Closed is reached through MoveOut, so the controller must not
		// hear about a real close.
		if(!isHide){
			GUIController.Instance.OnMyInfoClose();
		}
	}
	
	public override void UpdateData()
	{
		base.UpdateData();
		vo = new FriendVO();
		// The card's data is reloaded on every open and every editor return.
		vo.user_info = GameAPI.LoadingMyInfo();
		targetView.vo = vo.user_info;
		targetView.UpdateData();

		if(FacebookCore.Instance.myImageTex != null){
			fbImageTex.gameObject.SetActive(true);
			fbImageTex.mainTexture = FacebookCore.Instance.myImageTex;
		}else{
			fbImageTex.gameObject.SetActive(false);
		}
	}
	
	private void OnNickNameTap()
	{
		// The null check stops a second editor from opening while one exists; it is cleared when
		// that editor finishes.
		if(changeNickNameObject == null){
			changeNickNameObject = UIGameRoot.Add("UI/UIChangeNickName");
			UIChangeNickNameView _view = changeNickNameObject.GetComponent<UIChangeNickNameView>();
			_view.onOver += OnNickNameOver;
			_view.Open();
			
			isHide = true;
			MoveOut();
		}
	}
	
	private void OnNickNameOver(object obj)
	{
		isHide = false;
		UpdateData();
		MoveIn();
		
		Destroy(changeNickNameObject);
		changeNickNameObject = null;
	}
	
	private void OnNameTap()
	{
		if(changeNameObject == null){
			GUIController.Instance.OnChangeNameOpen(OnNameOver);
			changeNameObject =  GUIController.Instance.changeNameObject;
			
			isHide = true;
			MoveOut();
		}
	}
	
	private void OnNameOver(object obj)
	{
		isHide = false;
		UpdateData();
		MoveIn();
		
		GUIController.Instance.OnChangeNameChose();
		changeNameObject = null;
	}
	
	private void OnFaceBookTap()
	{
		AlertTip ("暂未开放！");
	}
	
	private void OnTwitterTap()
	{
		AlertTip ("暂未开放！");
	}

	private void OnGetPassword()
	{
		GameAPI.GetPassword(OnGetPassword_CallBack);
	}

	private void OnGetPassword_CallBack(APIInfo info)
	{
		if(info.code == 0){
			// The label is filled only when the call succeeds and a non-empty password is stored.
			if(!string.IsNullOrEmpty(Global.UserData.password)){
				getPwdObject.SetActive(false);
				pwdLab.text = Global.UserData.password;
			}
		}
	}
}
