/*
 * Shows the player's friends in a two-column grid with a count out of 99, or a tip when there are
 * none. Tapping a friend opens a UIFriendInfo panel and hides this list. When that panel finishes,
 * the list is rebuilt if a friend was removed, then slides back in and the panel is destroyed.
 */
using UnityEngine;
using System;

public class UIFriendListView : UIContainer {

	public GameObject listObject;
	public GameObject friendInfoObject;
	public GameObject noFriendTipsObject;

	/// <summary>
	/// True while the friend info panel covers this list; while it is set, Closed does not notify
	/// GUIController.
	/// </summary>
	bool isHide;
	
	void Awake(){
		Init();	
	}
	
	public override void Init(){
		AddTitle(L("TitleFriendList"),UITitle.TitleType.Count);
		AddBackground();
		base.Init();
	}
	
	public override void Open(){
		base.Open();
		UpdateData();
		MoveIn();
	}
	
	public override void Closed(){
		base.Closed();
		if(!isHide){
			GUIController.Instance.OnFriendListClose();
		}
	}
	
	/// <summary>
	/// Destroys every existing card under "DragList" and builds new ones from the current friend
	/// list, so repeated calls do not stack cards.
	/// </summary>
	public override void UpdateData(){
		base.UpdateData();
		
		//删除
		for(int i = listObject.transform.FindChild("DragList").childCount - 1; i >= 0; i--){
			Destroy(listObject.transform.FindChild("DragList").GetChild(i).gameObject);
		}
		
		if(Global.UserData.user_friend.Count > 0){
			for(int i = 0; i < Global.UserData.user_friend.Count; i++){
				// Null entries get no card but keep their index, so their grid cell stays empty.
				if(Global.UserData.user_friend[i] != null){
					GameObject friendObject = CreateGameObject("UI/UIUserFriend");
					friendObject.transform.parent = listObject.transform.FindChild("DragList");
					// Column i%2 gives x = -210 or 210, and row i/2 steps down 195; friend 5 lands
					// at (210, -195).
					friendObject.transform.localPosition = new Vector3(-210 + 420*(i%2),195 - 195*(i/2),-0.5f);
					friendObject.transform.localScale = Vector3.one;
					UIUserFriend script = friendObject.GetComponent("UIUserFriend") as UIUserFriend;
					script.vo = Global.UserData.user_friend[i].user_info;
					script.onTap += OnFriendTap;
					script.UpdateData();
				}
			}		
			noFriendTipsObject.SetActive(false);	
		}else{
			noFriendTipsObject.SetActive(true);	
		}	
		title.SetCount(Global.UserData.user_friend.Count + "/99");
	}
	
	void OnFriendTap(UserInfoVO vo){
		FriendVO friendVO = Global.UserData.GetFriendByUid(vo.uid);
		// Does nothing if the friend is no longer in the local list or an info panel is already
		// open.
		if(friendVO != null && friendInfoObject == null){
			friendInfoObject = UIGameRoot.Add("UI/UIFriendInfo");
			UIFriendInfoView script = friendInfoObject.GetComponent("UIFriendInfoView") as UIFriendInfoView;
			script.onOver += OnFridInfoOver;
			script.vo = friendVO;
			script.Open();	
			isHide = true;
			MoveOut();
		}
	}

	/// <summary>
	/// obj is the bool sent by UIFriendInfoView's onOver, which is true only after a delete.
	/// </summary>
	void OnFridInfoOver(object obj){
		bool isUpdate = (bool)obj;
		if(isUpdate){
			UpdateData();	
		}
		MoveIn();
		isHide = false;
		Destroy(friendInfoObject);
	}
}
