/*
 * Shows a ranking screen with two tabs, an overall list and a friend list, each in its own drag
 * list under one clipped content panel. Opening raises a loading overlay and slides the view in.
 * When the slide ends, the ranking is requested from the server, and on a zero result code
 * InitAllRanking builds the overall list over several frames. InitFriendRanking builds the friend
 * list the first time its tab is tapped after that fetch. Both builders put entries ranked above 2
 * into a two-column grid and fill two podium slots from the first two list entries. The podium
 * fields are shared and point at whichever list was built last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIRankingView : UIContainer {
	public GameObject contentObject;
	public GameObject btn1Object;//all
	public GameObject btn2Object;//friend

	public GameObject dragList1Object;
	public GameObject dragList2Object;

	public UISprite allTop1Sprite;
	public UISprite allTop2Sprite;
	public UISprite friendTop1Sprite;
	public UISprite friendTop2Sprite;

	//for draglist
	private GameObject currentDragListObject;

	private GameObject[] topList;
	private GameObject top1Object;
	private GameObject rank1ChildObject;
	private GameObject top2Object;
	private GameObject rank2ChildObject;

	/// <summary>
	/// Set after each successful fetch and cleared once the friend list starts building, so that
	/// list is built at most once per fetch.
	/// </summary>
	private bool isNew;

	void Awake(){
		Init();
	}

	public override void Init(){
		AddTitle(this.L("TitleRanking"));
		AddBackground();
		base.Init();	
		AddButtonMessage(btn1Object, "OnAllTap");
		AddButtonMessage(btn2Object, "OnFriendTap");
	}
	
	public override void Open(){
		base.Open();
		// The overlay stays up until InitAllRanking closes it.
		GUIController.Instance.OnLoadingOpen(string.Empty, true, true);
		// The content stays hidden while the view slides in, and OnMoveInFinish shows it again.
		contentObject.SetActive(false);
		MoveIn();
	}
	
	protected override void OnMoveInFinish (UITweener tweener)
	{
		base.OnMoveInFinish(tweener);
		contentObject.SetActive(true);
		// The request is sent only after the slide-in has finished.
		GameAPI.RankingList(OnRanking_CallBack);
	}

	void OnRanking_CallBack(APIInfo info){
		// On a nonzero code nothing is built and the overlay is not closed here.
		if(info.code == 0){
			isNew = true;
			StartCoroutine("InitAllRanking");
		}
	}

	public override void Closed(){
		base.Closed();
		GUIController.Instance.OnRankingClose();
	}
	
	public override void OnCloseTap ()
	{
		base.OnCloseTap ();
		contentObject.SetActive(false);
	}

	public IEnumerator InitAllRanking(){
		yield return null;
		
		// The friend tab's message stays off until the grid is filled, so a friend-tab tap cannot
		// start the second builder while this one runs.
		RemoveButtonMessage(btn2Object);

		// These four fields are overwritten by InitFriendRanking with the matching objects under
		// the friend drag list.
		top1Object = dragList1Object.transform.FindChild("UITop1").gameObject;
		rank1ChildObject = top1Object.transform.FindChild("UIUserRanking").gameObject;		
		top2Object= dragList1Object.transform.FindChild("UITop2").gameObject;
		rank2ChildObject = top2Object.transform.FindChild("UIUserRanking").gameObject;
		
		AddButtonMessage(top1Object.transform.FindChild("Button").gameObject, "OnAllTop1Tap");
		AddButtonMessage(top2Object.transform.FindChild("Button").gameObject, "OnAllTop2Tap");

		// Activates the overall drag list before it is filled, resets the scroll and highlights
		// the first tab.
		OnAllTap();

		//rank
		List<FriendVO> rankingList = new List<FriendVO>();
		// Ranks 1 and 2 are left out of the grid, because the podium shows the first two list
		// entries.
		var list = Global.Ranking.Where(v => v.rank > 2).OrderBy(v => v.rank);
		// With no qualifying entries rankingList stays empty and the loop below does nothing.
		if(list.Count() > 0){
			rankingList = list.ToList();
		}
		
		int row = 0;
		for(int i=0;i<rankingList.Count;i++){
			// Only ranks up to 50 get a cell, plus the current user's own entry at any rank. Row
			// counts placed cells only, so there are no gaps: with ranks 3 to 50 in rows 0 to 47,
			// a user at rank 120 lands in row 48.
			if(rankingList[i].rank<=50 || rankingList[i].user_info.uid == Global.UserData.uid){
				// Cells get the same parent as the podium slot, so they scroll with it.
				GameObject childObject = CreateGameObject("UI/UIUserRanking");
				childObject.transform.parent = top1Object.transform.parent;
				// Two columns 420 apart, rows 150 apart starting at -320; for row = 3 that is x =
				// 210, y = -470.
				childObject.transform.localPosition =  new Vector3(-210 + (row%2) * 420, -320 + (row/2) * -150, -1f);
				row++;
				childObject.transform.localScale = Vector3.one;
				UIUserRanking childView = childObject.GetComponent<UIUserRanking>();
				childView.vo = rankingList[i];
				childView.UpdateData();
				childView.onTap += OnUserTap;
				// One cell per frame spreads the instantiation cost.
				yield return null;
			}		
		}

		// One frame after the unhooking, whose component is removed only at the end of its frame.
		yield return null;

		AddButtonMessage(btn2Object, "OnFriendTap");

		// The overlay closes before the podium is filled; the podium is filled one frame later.
		GUIController.Instance.OnLoadingClose();
		yield return null;
			// If the list is empty, vo keeps any earlier value, and the slot is hidden only when
			// vo is null.
			UIUserRanking top1Ranking = rank1ChildObject.GetComponent<UIUserRanking>();
			if(Global.Ranking.Count > 0){
				top1Ranking.vo = Global.Ranking[0];
				top1Ranking.UpdateData();
				// This local top1Object is the new 3D group, not the field. It is placed 410 units
				// below the slot and scaled by 300.
				GameObject top1Object = UFactory.CreateRankingGroup(Global.Ranking[0].user_info.hero_id, Global.Ranking[0].user_info.weapon_id, Global.Ranking[0].user_info.princess_id);
				top1Object.transform.parent = rank1ChildObject.transform;
				top1Object.transform.localPosition = new Vector3(0,-410,0);
				top1Object.transform.localScale = Vector3.one * 300;
			}
			// A slot without an entry is hidden, so a list with one entry shows only the first
			// podium slot.
			if(top1Ranking.vo==null){
				rank1ChildObject.SetActive(false);
			}else{
				rank1ChildObject.SetActive(true);
			}
			
			UIUserRanking top2Ranking = rank2ChildObject.GetComponent<UIUserRanking>();
			if(Global.Ranking.Count > 1){
				top2Ranking.vo = Global.Ranking[1];
				top2Ranking.UpdateData();
				GameObject top2Object = UFactory.CreateRankingGroup(Global.Ranking[1].user_info.hero_id, Global.Ranking[1].user_info.weapon_id, Global.Ranking[1].user_info.princess_id);
				top2Object.transform.parent = rank2ChildObject.transform;
				top2Object.transform.localPosition = new Vector3(0,-410,0);
				top2Object.transform.localScale = Vector3.one * 300;			
			}
			if(top2Ranking.vo==null){
				rank2ChildObject.SetActive(false);
			}else{
				rank2ChildObject.SetActive(true);
			}			

	}

	public IEnumerator InitFriendRanking(){
		// This builder starts from a tab tap, so it opens its own overlay.
		GUIController.Instance.OnLoadingOpen();
		yield return null;
		
		// The overall tab stays unhooked until the grid is filled and is restored further down.
		RemoveButtonMessage(btn1Object);
		
		top1Object = dragList2Object.transform.FindChild("UITop1").gameObject;
		rank1ChildObject = top1Object.transform.FindChild("UIUserRanking").gameObject;		
		top2Object= dragList2Object.transform.FindChild("UITop2").gameObject;
		rank2ChildObject = top2Object.transform.FindChild("UIUserRanking").gameObject;
		
		AddButtonMessage(top1Object.transform.FindChild("Button").gameObject, "OnFriendTop1Tap");
		AddButtonMessage(top2Object.transform.FindChild("Button").gameObject, "OnFriendTop2Tap");
		
		//rank
		List<FriendVO> rankingList = new List<FriendVO>();
		// Unlike the overall list, every friend ranked above 2 gets a cell, with no rank-50
		// cutoff.
		var list = Global.FriendRanking.Where(v => v.rank > 2).OrderBy(v => v.rank);
		if(list.Count() > 0){
			rankingList = list.ToList();
		}
		
		// Here the grid position comes straight from i, because no entry is skipped.
		for(int i=0;i<rankingList.Count;i++){
			GameObject childObject = CreateGameObject("UI/UIUserRanking");
			childObject.transform.parent = top1Object.transform.parent;			
			childObject.transform.localPosition =  new Vector3(-210 + (i%2) * 420, -320 + (i/2) * -150, -1f);
			childObject.transform.localScale = Vector3.one;
			UIUserRanking childView = childObject.GetComponent<UIUserRanking>();
			childView.vo = rankingList[i];
			childView.UpdateData();
			childView.onTap += OnUserTap;
			yield return null;
		}

		yield return null;
		
		AddButtonMessage(btn1Object, "OnAllTap");
		
		GUIController.Instance.OnLoadingClose();

		yield return null;
		
		// The podium logic mirrors InitAllRanking but reads Global.FriendRanking.
		UIUserRanking top1Ranking = rank1ChildObject.GetComponent<UIUserRanking>();
		if(Global.FriendRanking.Count > 0){
			top1Ranking.vo = Global.FriendRanking[0];
			top1Ranking.UpdateData();
			GameObject top1Object = UFactory.CreateRankingGroup(Global.FriendRanking[0].user_info.hero_id, Global.FriendRanking[0].user_info.weapon_id, Global.FriendRanking[0].user_info.princess_id);
			top1Object.transform.parent = rank1ChildObject.transform;
			top1Object.transform.localPosition = new Vector3(0,-410,0);
			top1Object.transform.localScale = Vector3.one * 300;
		}
		if(top1Ranking.vo==null){
			rank1ChildObject.SetActive(false);
		}else{
			rank1ChildObject.SetActive(true);
		}
		
		UIUserRanking top2Ranking = rank2ChildObject.GetComponent<UIUserRanking>();
		if(Global.FriendRanking.Count > 1){
			top2Ranking.vo = Global.FriendRanking[1];
			top2Ranking.UpdateData();
			GameObject top2Object = UFactory.CreateRankingGroup(Global.FriendRanking[1].user_info.hero_id, Global.FriendRanking[1].user_info.weapon_id, Global.FriendRanking[1].user_info.princess_id);
			top2Object.transform.parent = rank2ChildObject.transform;
			top2Object.transform.localPosition = new Vector3(0,-410,0);
			top2Object.transform.localScale = Vector3.one * 300;			
		}
		if(top2Ranking.vo==null){
			rank2ChildObject.SetActive(false);
		}else{
			rank2ChildObject.SetActive(true);
		}
	}

	public void OnAllTap(){
		ResetContentPanel();
		dragList1Object.SetActive(false);
		dragList2Object.SetActive(false);
		currentDragListObject = dragList1Object;
		currentDragListObject.SetActive(true);
		btn1Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateEnable";
		btn2Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateDisable";
	}
	
	public void OnFriendTap(){
		ResetContentPanel();
		dragList1Object.SetActive(false);
		dragList2Object.SetActive(false);
		currentDragListObject = dragList2Object;
		currentDragListObject.SetActive(true);
		btn2Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateEnable";
		btn1Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateDisable";
		// Only the first friend-tab tap after a fetch starts the builder; later taps just switch
		// the visible list.
		if(isNew){
			StartCoroutine("InitFriendRanking");
			isNew = false;
		}
	}
	
	/// <summary>
	/// Moves the content back to its resting position and zeroes the clip centre while keeping the
	/// clip width and height, so a newly shown tab starts unscrolled.
	/// </summary>
	private void ResetContentPanel(){
		contentObject.transform.localPosition = new Vector3(0, -92, 0);
		var panel = contentObject.GetComponent<UIPanel>();
		panel.clipRange = new Vector4(0,0,panel.clipRange.z,panel.clipRange.w);

	}
	
	/// <summary>
	/// Shared by grid cells and podium buttons. It opens the hero view for that user and
	/// deactivates the ranking object rather than closing it.
	/// </summary>
	private void OnUserTap(UserInfoVO vo){
		GUIController.Instance.OnHeroOpen(vo);
		GUIController.Instance.rankingObject.SetActive(false);
	}
	
	/// <summary>
	/// These guards stop a podium tap from indexing past a list that has fewer than two entries.
	/// </summary>
	private void OnAllTop1Tap(){
		if(Global.Ranking.Count > 0){
			OnUserTap(Global.Ranking[0].user_info);
		}
	}
	
	private void OnAllTop2Tap(){
		if(Global.Ranking.Count > 1){
			OnUserTap(Global.Ranking[1].user_info);
		}
	}
	
	private void OnFriendTop1Tap(){
		if(Global.FriendRanking.Count > 0){
			OnUserTap(Global.FriendRanking[0].user_info);
		}
	}
	
	private void OnFriendTop2Tap(){
		if(Global.FriendRanking.Count > 1){
			OnUserTap(Global.FriendRanking[1].user_info);
		}
	}
}
