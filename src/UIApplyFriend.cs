/*
 * Shows another user's profile in a friend-request popup. Init builds a UIUserFriend panel inside
 * the body, Open fills it from vo, and the OK button sends the request and slides the popup out.
 */
using UnityEngine;

public class UIApplyFriend : UIContainer
{
	public GUIController.OnOverDelegate onOver;

	public UserInfoVO vo;
	public GameObject okObject;
	
	private GameObject targetObject = null;
	private UIUserFriend targetView = null;
	
	private void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		base.Init();
		
		targetObject = CreateGameObject("UI/UIUserFriend");
		targetObject.transform.parent = bodyObject.transform;
		targetObject.transform.localPosition = new Vector3(0, 60, 0);
		
		targetView = targetObject.GetComponent<UIUserFriend>();
		
		AddButtonMessage(okObject, "OnAddFriendTap");
	}
	
	public override void Open()
	{
		base.Open();
		
		targetView.vo = vo;
		targetView.UpdateData();

		MoveIn();
	}
	
	public override void Closed()
	{
		base.Closed();
		GUIController.Instance.OnApplyFriendClose(onOver);
	}

	//添加好友
	private void OnAddFriendTap()
	{
		// Passes vo.uid with null as the second argument and slides out without waiting for a
		// reply.
		GameAPI.ApplyForFriend(vo.uid, null);
		MoveOut();
	}
}
