/*
 * Shows the player's followers as a horizontal scroll list and lets the player upgrade whichever
 * follower is centered, spending coins and recording each upgrade. Open clears the previous cards,
 * starts a once-per-second price refresh and runs a coroutine that builds one card per follower.
 * The price refresh and the upgrade tap both read the centered card from the grid's
 * UICenterOnScrollList. Each upgrade is added to upgradeList, and Closed hands that list to
 * GUIController and stops the price refresh. Popup events hide this view's camera while a popup is
 * open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIFollowerUpgradeView : UIContainer {

	public GameObject followerContentObject;
	public GameObject upgradeObject;

	public UILabel upgradePriceLab;

	public GameObject cameraObject;

	/// <summary>
	/// One card object per follower, kept so the cards can be destroyed when the view reopens or
	/// hidden on close.
	/// </summary>
	GameObject[] followerDragList;
	GameObject followerGridObject;
	UIScrollList scrolllist;
	
	/// <summary>
	/// Holds one entry per follower id with the latest level that follower reached; it is reset on
	/// every Open and passed to GUIController on Closed.
	/// </summary>
	List<APIVO.UpgradeFollowerChild> upgradeList;
	UserFollowerVO sourceVO;
	UserFollowerVO targetVO;
	/// <summary>
	/// Ring effect spawned by the last upgrade, destroyed at the start of the next upgrade tap.
	/// </summary>
	GameObject ringEffectObject;

	void Awake(){
		Init();	
	}
	
	public override void Init(){
		AddTitle(L("TitleFollowerUpgrade"));
		AddBackground();
		base.Init();
		RegistEvents();
		// The "Grid" child carries the UICenterOnScrollList whose targetObject tells the other
		// methods which follower is centered.
		followerGridObject = followerContentObject.transform.FindChild("Grid").gameObject;
		AddButtonMessage(upgradeObject,"OnUpgradeTap");
	}
	
	/// <summary>
	/// Builds one card per frame, yielding after each, and starts the scroll list only after every
	/// card exists; cards sit 660 units apart on x, so card 3 is at x = 1980, with z = -100.
	/// </summary>
	IEnumerator InitFollowerList(){

		if(followerDragList != null){
			for(int i = followerDragList.Length - 1; i >= 0; i--){
				Destroy(followerDragList[i]);
			}
		}
		
		List<UserFollowerVO> list = Global.UserData.user_follower;
		followerDragList = new GameObject[list.Count];
		
		for(int i = 0; i < list.Count; i++){
			UserFollowerVO child = list[i];
			GameObject followerDragOjbect = CreateGameObject("UI/UIFollowerDrag");
			followerDragOjbect.transform.parent = followerGridObject.transform;
			followerDragOjbect.transform.localPosition = new Vector3(i*660f,0,-100);
			followerDragOjbect.transform.localScale = Vector3.one;

			UIFollowerDrag view = followerDragOjbect.GetComponent<UIFollowerDrag>();
			view.vo = child;
			view.Open();
			
			followerDragList[i] = followerDragOjbect;

			yield return null;
		}
	
		scrolllist = followerContentObject.GetComponent("UIScrollList") as UIScrollList;
		scrolllist.Run(true);

	}
	
	public override void Open(){
		base.Open();

		// Upgrades from an earlier opening are dropped here, so Closed reports only this session's
		// upgrades.
		upgradeList = new List<APIVO.UpgradeFollowerChild>();
		sourceVO = null;
		targetVO = null;

		if(followerDragList != null){
			for(int i = followerDragList.Length - 1; i >= 0; i--){
				Destroy(followerDragList[i]);
			}
		}
		followerDragList = null;

		// Refreshes the price label every second from time zero, so the label follows whichever
		// card is centered after scrolling.
		InvokeRepeating("UpdateUpgradePrice",0,1f);
		
		StartCoroutine(InitFollowerList());	

		TutorialController.Instance.OnDo("tutorial_follower_upgrade_open");
	}
	
	public override void Closed (){
		base.Closed ();
		GUIController.Instance.OnFollowerUpgradeClose(upgradeList);
		CancelInvoke("UpdateUpgradePrice");
	}

	public override void OnCloseTap (){
		base.OnCloseTap ();
		foreach(GameObject obj in followerDragList){
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Nothing changes when no card is centered. At level 200 or above the label shows "--" in red;
	/// otherwise it shows the next level's cost, red when coins are short and green when
	/// affordable.
	/// </summary>
	void UpdateUpgradePrice(){
		GameObject target = followerGridObject.GetComponent<UICenterOnScrollList>().targetObject;
		if(target != null){
			UIFollowerDrag script = target.GetComponent<UIFollowerDrag>();
			UserFollowerVO followerVO = script.vo;
			FollowerLevelVO vo = GameConfig.GetFollowerLevelByCIdAndLevel(followerVO.follower_id,followerVO.follower_level+1);
			if(followerVO.follower_level >= 200){
				upgradePriceLab.text = "--";
				upgradePriceLab.color = Color.red;
			}else{
				upgradePriceLab.text = vo.Cost.ToString();
				if(Global.UserData.coin < vo.Cost){
					upgradePriceLab.color = Color.red;	
				}else{
					upgradePriceLab.color = Color.green;	
				}
			}
		}
	}
	
	/// <summary>
	/// Acts on the centered follower. A follower at level 200, or a next level that requires a
	/// higher player level than the player has, gets the max-level alert, and too few coins gets
	/// the no-coin alert; either way nothing changes.
	/// </summary>
	public void OnUpgradeTap(){
		GameObject target = followerGridObject.GetComponent<UICenterOnScrollList>().targetObject;
		if(target != null){

			if(ringEffectObject != null){
				Destroy(ringEffectObject);
			}

			UIFollowerDrag script = target.GetComponent("UIFollowerDrag") as UIFollowerDrag;
			UserFollowerVO followerVO = script.vo;
			FollowerLevelVO vo = GameConfig.GetFollowerLevelByCIdAndLevel(followerVO.follower_id,followerVO.follower_level+1);
			// The || stops vo.Level from being read once the follower is at 200.
			if(followerVO.follower_level >= 200 || Global.UserData.level < vo.Level){
				Alert(L("alertMaxLevelAllowed"));	
				return;
			}
			if(Global.UserData.coin < vo.Cost){
				Alert(L("alertNoCoin"));	
				return;
			}			

			// A follower upgraded twice keeps one entry: at level 10 the first tap adds an entry
			// with level 11, and the second tap reads the refreshed level 11 from the card and
			// sets the entry to 12.
			IEnumerable<APIVO.UpgradeFollowerChild> fList = upgradeList.Where(u=>u.follower_id == followerVO.follower_id);
			APIVO.UpgradeFollowerChild upgradeFollower = null;
			if(fList.Count() > 0){
				upgradeFollower = fList.First();
				upgradeFollower.follower_level = followerVO.follower_level + 1;
			}else{
				upgradeFollower = new APIVO.UpgradeFollowerChild();
				upgradeFollower.follower_id = followerVO.follower_id;
				upgradeFollower.follower_level = followerVO.follower_level + 1;
				upgradeList.Add(upgradeFollower);
			}

			// The card receives the follower data returned by UserData.UpgradeFollower, so the
			// next tap and the next price refresh read the new level.
			UserFollowerVO newFollowerVo = Global.UserData.UpgradeFollower(followerVO.follower_id);
			script.vo = newFollowerVo;

			// The ring effect is spawned only when the card's Upgrade returns false, and it is
			// kept so the next tap can remove it.
			if(!script.Upgrade()){
				ringEffectObject = ParticleEffect("FollowerRing");
			}
			ParticleEffect("FollowerLevelup");
			// Coins are taken from the local user data after the upgrade; vo.Cost is the cost of
			// the level just reached.
			Global.UserData.coin -= vo.Cost;
			SendEvent("follower_upgrade",newFollowerVo); 
			SendEvent("update_user_data");

			AudioController.Instance.AddSound("UI/04 Member level up");

			// New users send an extra event with an "NU_" prefix; follower 3 reaching level 11
			// sends "NU_3_11" here and "3_11" below.
			if(Global.isNewuser)
			{
				GAIState.Send("upgrade_member" , "NU_%job%_%level%".
				              Replace("%job%",upgradeFollower.follower_id.ToString()).
				              Replace("%level%",upgradeFollower.follower_level.ToString()) );
				
			}
			GAIState.Send("upgrade_member" , "%job%_%level%".Replace("%job%",upgradeFollower.follower_id.ToString()).
			                                       Replace("%level%",upgradeFollower.follower_level.ToString()) );
			
		}
	}
	
	#region Register Events
	private void RegistEvents(){
		AddListener("popup_open",new eventCallback(_OnPopupOpen));
		AddListener("popup_close",new eventCallback(_OnPopupClose));
	}
	
	/// <summary>
	/// The camera is toggled only while this view is active, so popups opened elsewhere leave it
	/// alone.
	/// </summary>
	void _OnPopupOpen(object obj){
		if(gameObject.activeSelf){
			cameraObject.SetActive(false);
		}
	}
	
	void _OnPopupClose(object obj){
		if(gameObject.activeSelf){
			cameraObject.SetActive(true);
		}
	}
	#endregion
}
