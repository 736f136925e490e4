/*
 * Shows one friend's card with buttons to send a message or remove the friend. Open fills the card
 * from vo and clears the recorded action. A successful delete removes the friend locally and moves
 * the panel out. Closed tells onOver true only after a delete, so the caller knows to rebuild its
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIFriendInfoView : UIContainer {
	public GUIController.OnOverDelegate onOver;
	
	public GameObject sendMsgObject;
	public GameObject deleteObject;
	
	/// <summary>
	/// Must be set before Open; the card, the delete prompt and the delete request all read its
	/// user_info.
	/// </summary>
	public FriendVO vo;
	
	GameObject messageObject;
	GameObject targetObject;
	
	UIUserFriend targetView;

	/// <summary>
	/// Records the last completed action; only "delete" changes what Closed reports.
	/// </summary>
	string operate;

	void Awake(){
		Init();	
	}

	public override void Init(){
		AddTitle(L("TitleFriendInfo"));
		base.Init();
	
		targetObject = CreateGameObject("UI/UIUserFriend");
		targetObject.transform.parent = bodyObject.transform;
		targetObject.transform.localPosition = new Vector3(0,185,0);
		targetView = targetObject.GetComponent<UIUserFriend>();
		
		AddButtonMessage(sendMsgObject,"OnSendMsgTap");
		AddButtonMessage(deleteObject,"OnDeleteTap");

	}

	public override void Open(){
		base.Open();
		targetView.vo = vo.user_info;
		targetView.UpdateData();

		operate = string.Empty;
		
		MoveIn();
	}

	public override void Closed(){
		base.Closed();
		if(onOver != null){
			switch(operate){
			case "delete":
				onOver(true);
				break;
			default:
				onOver(false);
				break;
			}
		}
	}

	
	void OnSendMsgTap(){
		GUIController.Instance.OnSendMailOpen(vo.user_info,OnSendMsg_CallBackr);
	}
	void OnSendMsg_CallBackr(object obj){
		operate = "send";
		Destroy(messageObject);
		messageObject = null;
	}
	void OnDeleteTap(object obj){
		Confirm(L("confirmRemoveFriend").Replace("%name%",vo.user_info.name),OnDelete);
	}
	
	/// <summary>
	/// Sends the delete request and leaves the rest to OnDelete_CallBack.
	/// </summary>
	bool OnDelete(object obj){
		GameAPI.DeleteFriend(vo.user_info.uid,OnDelete_CallBack);
		return true;
	}
	
	/// <summary>
	/// Code 0 counts as success: the friend is dropped from the local friend list before the panel
	/// moves out. Any other code shows the server message, and the friend is kept.
	/// </summary>
	void OnDelete_CallBack(APIInfo info){
		if(info.code == 0){
			operate = "delete";
			Global.UserData.user_friend.Remove(vo);
			MoveOut();
		}else{
			Alert(info.msg);
		}
	}
}
