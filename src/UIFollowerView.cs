/*
 * Lets the player rearrange followers between the party slots and the full follower list. Init
 * builds five party slots, with the hero fixed in slot 0, and one card per configured follower. It
 * also records the panels' resting positions and then parks them in their hidden layout. Tapping a
 * party slot selects it as the target and slides the panels in. Tapping another slot or a list
 * card then swaps order and is_used between the two followers. Closed tells GUIController whether
 * any swap happened.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFollowerView : UIContainer {
	
	public GameObject listObject;
	public GameObject playObject;

	public GameObject followerListContent;
	
	public UILabel heroAPLab;
	public UILabel heroHPLab;
	
	List<GameObject> followerList;
	List<GameObject> followerPlayList;

	/// <summary>
	/// Set by any swap and never cleared, so Closed reports a change even if a later swap undid it.
	/// </summary>
	bool isChangePos;

	/// <summary>
	/// sourceVO is the follower to move in and targetVO is the selected party slot; ChangeFollower
	/// clears both after each swap.
	/// </summary>
	UserFollowerVO sourceVO;
	UserFollowerVO targetVO;

	void Awake(){
		Init();	
	}
	
	public override void Init(){
		AddTitle(L("TitleFollowerChangePos"));
		AddBackground();
		base.Init();
		isChangePos = false;
		InitPlayList();
		InitList();
		// The resting positions have to be read before SetOut moves the panels; reading them
		// afterwards would store the hidden positions.
		initListPos = listObject.transform.localPosition;
		initPlayPos = playObject.transform.localPosition;
		SetOut();
	}
	
	public override void Open(){
		base.Open();
		UpdateData();
		MoveIn();
	}
	
	public override void Closed(){
		base.Closed();
		GUIController.Instance.OnFollowerClose(isChangePos);
	}

	public override void UpdateData(){
		base.UpdateData();
		
		heroAPLab.text = Global.UserData.user_value.ap_total.ToString();
		heroHPLab.text = Global.UserData.user_value.hp_total.ToString();

		UpdatePlay();
		UpdateList();
	}

	/// <summary>
	/// Slot 0 is the hero at x = -336 and gets no tap callback. Slots 1 to 4 sit at x = -60 +
	/// (i-1)*130, which gives -60, 70, 200 and 330, and call OnTapPlay when tapped.
	/// </summary>
	void InitPlayList(){
		followerPlayList = new List<GameObject>();
		for(int i = 0; i < 5; i++){	
			GameObject followerObject = CreateGameObject("UI/UIUserImage");
			followerObject.transform.parent = playObject.transform;
			followerObject.transform.localScale = Vector3.one;
			if(i == 0){
				followerObject.transform.localPosition = new Vector3(-336,-16,0);
			}else{
				followerObject.transform.localPosition = new Vector3(-60 + (i-1)*130,-16,0);
			}
			followerPlayList.Add(followerObject);
			UIUserImage script = followerPlayList[i].GetComponent("UIUserImage") as UIUserImage;
			if(i == 0){
				script.cid = Global.UserData.hero_id;
				script.level = Global.UserData.level;
				script.UpdateData();
			}else{
				script.callbackWithShowBack = OnTapPlay;
			}
		}
	}

	/// <summary>
	/// Lays out two columns: x is -205 for even i and 205 for odd i, and y = 425 - 160 * (i/2), so
	/// card 3 lands at (205, 265). Followers the player owns call OnTapList, and those not owned
	/// call OnTapNoCharactor.
	/// </summary>
	void InitList(){
		followerList = new List<GameObject>();
		List<CharacterVO> list = GameConfig.GetFollowerList();
		for(int i = 0; i < list.Count; i ++){
			GameObject followerObject = CreateGameObject("UI/UIUserFollower");
			followerObject.transform.parent = followerListContent.transform;
			followerObject.transform.localPosition = new Vector3(-205 + i%2*410 , 425-(i/2)*160, 0);
			followerObject.transform.localScale = Vector3.one;
			followerList.Add(followerObject);
			UIUserFollower script = followerObject.GetComponent("UIUserFollower") as UIUserFollower;
			script.useInUseState = true;

			script.vo = Global.UserData.GetFollowerInfoById(list[i].Id);
			if(!script.vo.not_get){
				script.callback = OnTapList;
			}else{
				script.callback = OnTapNoCharactor;
			}

		}
	}

	/// <summary>
	/// Slot i shows the follower whose order is i; cid and level are set only when such a follower
	/// exists.
	/// </summary>
	void UpdatePlay(){
		for(int i = 1; i < 5; i ++){
			UserFollowerVO vo = Global.UserData.GetFollowerByOrder(i);
			UIUserImage script = followerPlayList[i].GetComponent("UIUserImage") as UIUserImage;
			if(vo != null){
				script.cid = vo.follower_id;
				script.level = vo.Leveling.Level;
			}
			script.UpdateData();
		}
	}

	void UpdateList(){
		for(int i = 0; i < followerList.Count; i++){
			UIUserFollower script = followerList[i].GetComponent("UIUserFollower") as UIUserFollower;
			script.UpdateData();
		}
	}

	/// <summary>
	/// When a target is already chosen and a slot holding a different follower is tapped, those two
	/// swap places. Otherwise the tapped follower becomes the target and the panels slide in;
	/// tapping the same slot again just reselects it.
	/// </summary>
	void OnTapPlay(object obj){
		int followerId = (int)obj;
		UserFollowerVO followerVO = Global.UserData.GetFollowerById(followerId);
		if(targetVO != null && targetVO.follower_id != followerId){
			sourceVO = followerVO;	
			if(sourceVO != null){
				ChangeFollower();
			}
		}else{
			targetVO = followerVO;
			if(targetVO != null){		
				MovingIn();
			}
		}
	}

	/// <summary>
	/// A list card only becomes the source; the swap happens only when a party slot has already
	/// been chosen as target.
	/// </summary>
	void OnTapList(object obj){
		UserFollowerVO vo = ((GameObject)obj).GetComponent<UIUserFollower>().vo;
		sourceVO = vo;
		if(sourceVO != null && targetVO != null){
			ChangeFollower();
		}
	}


	void OnTapNoCharactor(object obj){
		GUIController.Instance.Confirm(L("confirmNoMemberAndGotoGacha"),GoToGacha);
	}
	

	/// <summary>
	/// Destroys the follower screen object held by GUIController before opening the gacha screen.
	/// </summary>
	bool GoToGacha(object obj){
		Destroy(GUIController.Instance.followerObject);
		GUIController.Instance.OnGachaOpen();
		return true;
	}

	/// <summary>
	/// Swaps both order and is_used, so a benched follower chosen from the list takes over the slot
	/// and in-use state, and the slot's follower takes over the benched one's. The views are then
	/// refreshed from this data.
	/// </summary>
	void ChangeFollower(){

		isChangePos = true;

		if(sourceVO != null && targetVO != null){
			int orderN = sourceVO.order;
			int isUsedN = sourceVO.is_used;
			sourceVO.order = targetVO.order;
			sourceVO.is_used = targetVO.is_used;
			targetVO.order = orderN;
			targetVO.is_used = isUsedN;
		}
		sourceVO = null;
		targetVO = null;

		MovingOut();
		UpdateData();
		
		HidePlayMemberBack();
	}

	void HidePlayMemberBack(){
		foreach(GameObject member in followerPlayList){
			UIUserImage script = member.GetComponent<UIUserImage>();
			script.SetBackActive(false);
		}
	}

	Vector3 initListPos;
	Vector3 initPlayPos;
	/// <summary>
	/// Hidden layout: the party panel goes to the origin and the list goes 500 units below its
	/// resting position.
	/// </summary>
	public void SetOut(){
		playObject.transform.localPosition = Vector3.zero;
		listObject.transform.localPosition = initListPos - new Vector3(0,500,0);
	}
	
	public void SetIn(){
		playObject.transform.localPosition = initPlayPos;
		listObject.transform.localPosition = initListPos;
	}
	
	/// <summary>
	/// Same targets as SetOut and SetIn, animated over 0.2 seconds.
	/// </summary>
	public void MovingOut(){
		TweenPosition.Begin(playObject,0.2f,Vector3.zero);
		TweenPosition.Begin(listObject,0.2f,initListPos - new Vector3(0,500,0));
	}
	
	public void MovingIn(){
		TweenPosition.Begin(playObject,0.2f,initPlayPos);
		TweenPosition.Begin(listObject,0.2f,initListPos);
	}
}
