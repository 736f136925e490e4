/*
 * Shows the player's bonus list as a column of tappable rows, plus a detail panel for the selected
 * row with its name, text, up to two rewards, a done marker, an action button and a progress line.
 * Init builds one row per entry of the user's bonus list by cloning a template. Open resets the
 * selection to the first row and calls UpdateData, which reads bonusList and categoryList at
 * activeCategoryIndex. A row tap or the end of the rating flow changes or refreshes that index and
 * calls UpdateData again, so both collections must stay index-aligned.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBonusView : UIContainer {
	
	public GameObject templateCategoryObj;
	public UILabel nameLab;
	public UILabel contectLab;
	public GameObject bonus1Obj;
	public GameObject bonus2Obj;
	public GameObject btnObj;
	public GameObject doneObj;
	public UILabel progressLab;
	
	/// <summary>
	/// Refilled from user data on each InitCategory call; entry i matches categoryList[i].
	/// </summary>
	private List<BonusVO> bonusList;	
	private UIBonusCateChild[] categoryList;
	/// <summary>
	/// Shared index into bonusList and categoryList; Open sets it to 0, so UpdateData needs at
	/// least one bonus entry.
	/// </summary>
	private int activeCategoryIndex;
	
	private void Awake () {
		Init();
	}

	public override void Init () {
		AddBackground();
		AddTitle(L("TitleBonus"));
		base.Init();
		
		InitCategory();
	}
	
	private void InitCategory () {
		bonusList = Global.UserData.GetUserBonusList();
		// Rows from an earlier call are destroyed first, so calling InitCategory again does not
		// stack duplicate rows.
		if (categoryList != null) {
			for ( int i = categoryList.Length - 1; i >= 0; i --) {
				Destroy(categoryList[i].gameObject);
			}
		}
		
		// The template is switched on only while it is cloned, so the copies start active, and it
		// is switched off afterwards so the template never shows as a row itself.
		templateCategoryObj.SetActive(true);
		categoryList = new UIBonusCateChild[bonusList.Count];
		
		for( int i = 0; i < bonusList.Count; i ++) {
			GameObject childObject = GameObject.Instantiate(templateCategoryObj) as GameObject;
			childObject.transform.parent = templateCategoryObj.transform.parent;
			// Rows stack downward 100 units apart: row 0 at y 0, row 2 at y -200.
			childObject.transform.localPosition = new Vector3(0, -100 * i,0);
			
			UIBonusCateChild view = childObject.GetComponent<UIBonusCateChild>();
			view.vo = bonusList[i];
			view.onTap = OnCategoryTap;
			// OnCategoryTap casts its tap argument to int and uses it as the new selection.
			view.index = i;
			view.UpdateData();
			
			categoryList[i] = view;
		}
		templateCategoryObj.SetActive(false);
	}

	public override void Open() {
		base.Open();
		// Every opening starts on the first row.
		activeCategoryIndex = 0;
		UpdateData();
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed();
		GUIController.Instance.OnBonusClose();
	}
	
	public override void UpdateData () {
		base.UpdateData ();
		BonusVO vo = bonusList[activeCategoryIndex];
		nameLab.text = vo.Name;
		contectLab.text = vo.Contect;
		// Both reward slots are hidden first, so a bonus with fewer rewards does not keep slots
		// left over from the previous one.
		bonus1Obj.SetActive(false);
		bonus2Obj.SetActive(false);
		
		//奖励显示
		int[][] rewards = vo.Rewards;
		if (rewards.Length > 0) {
			bonus1Obj.SetActive(true);
			UFactory.BindItemAtlas(bonus1Obj.transform.FindChild("Icon").GetComponent<UISprite>(), GameConfig.GetItemById(rewards[0][0]));
			bonus1Obj.transform.FindChild("Number").GetComponent<UILabel>().text = rewards[0][1].ToString();
		}
		if(rewards.Length > 1) {
			bonus2Obj.SetActive(true);
			UFactory.BindItemAtlas(bonus2Obj.transform.FindChild("Icon").GetComponent<UISprite>(), GameConfig.GetItemById(rewards[1][0]));
			bonus2Obj.transform.FindChild("Number").GetComponent<UILabel>().text = rewards[1][1].ToString();
		}
		
		// Highlights the new row; OnCategoryTap clears the old highlight before it changes the
		// index.
		categoryList[activeCategoryIndex].OnActive();
		doneObj.SetActive(Global.UserData.CheckUserBonusById(vo.BonusId));
		
		//按钮
		UpdateButton(vo);
		//进度
		UpdateProgress(vo);
	}
	
	private void UpdateButton (BonusVO currentVO) {
		bool isComplete = UTools.InArray(currentVO.BonusId, Global.UserData.user_complete_bonus);
		// The button stays hidden for types other than 3, 4 and 6, and for types 3 and 4 once the
		// bonus id is in the user's completed list. Type 6 shows it regardless of completion.
		btnObj.SetActive(false);
		switch(currentVO.Type) {
			case 3:
				if(!isComplete) {
					btnObj.SetActive(true);
					btnObj.GetComponentInChildren<UILabel>().text = L("btnView");
					// The tap handler is registered by its method name in this class.
					AddButtonMessage(btnObj, "OnFBLoginOpen");
				}
				break;
			case 4:
				if(!isComplete) {
					btnObj.SetActive(true);
					btnObj.GetComponentInChildren<UILabel>().text = L("btnView");
					AddButtonMessage(btnObj, "OnRatingOpen");
				}
				break;
			case 6://每日
				btnObj.SetActive(true);
				btnObj.GetComponentInChildren<UILabel>().text = L("btnView");
				AddButtonMessage(btnObj, "OnDailyBonusOpen");
				break;
				default:
				break;
		}
	}
	
	//更新进度
	 private void UpdateProgress (BonusVO currentVO) {
		// %num% gets 0 for every type except 6, which gets 1, while %total% gets TotalProgress;
		// for example, type 6 with TotalProgress 1 fills both placeholders with 1.
		int completeProgress = 0;
		string labText = L("labBonusProgress");
		labText = labText.Replace("%total%", currentVO.TotalProgress.ToString());
		
		if(currentVO.Type == 6) {
			completeProgress = 1;
		}
		labText = labText.Replace("%num%", completeProgress.ToString());
		progressLab.text = labText;
	}
	
	//分类相应
	private void OnCategoryTap (System.Object obj) {
		// Clears the old row's highlight before the selection moves.
		categoryList[activeCategoryIndex].RemoveActive();
		activeCategoryIndex = (int)obj;
		UpdateData();
	}

	#region OnTaps 按钮回调
	private void OnDailyBonusOpen () {
		// Builds a fresh daily bonus view from its resource path on each tap and opens it.
		GameObject dailyObject = UIGameRoot.Add("UI/UIDailyBonus");
		UIDailyBonusView dailyView = dailyObject.GetComponent<UIDailyBonusView>();
		dailyView.Open();
	}
	
	// The Facebook link is made from the player's info screen.
	private void OnFBLoginOpen() {
		GUIController.Instance.OnMyInfoOpen();
	}
	
	private void OnRatingOpen() {
		GUIController.Instance.OnRatingOpen(OnRatingOver);
 	}
	
	/// <summary>
	/// Refreshes both the selected row and the detail panel once the rating flow reports back, so
	/// they reflect any change to the user's completed bonuses.
	/// </summary>
	private void OnRatingOver(object obj) {
		categoryList[activeCategoryIndex].UpdateData();
		UpdateData();
	}
	#endregion
}
