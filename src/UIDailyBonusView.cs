/*
 * Shows daily login rewards. UIDailyBonusChild renders one entry (day, count and item icon) from
 * its vo, which must be assigned before UpdateData. The view's Open fills one child per reward
 * slot for which the user has a bonus entry. It lights stars for days continuous_login has reached
 * and hides the check mark on later days. Today's entry, whose Day equals continuous_login, also
 * fills the bottom panel.
 */
using UnityEngine;

public class UIDailyBonusChild : UIElement {
	public UISprite backgroundSprite;
	public UILabel countLab;
	public UILabel timeLab;
	
	public UserDailyBonusVO vo;

	void Awake() {
		Init();
	}
	
	public override void UpdateData() {
		base.UpdateData();
		
		// Reads vo directly, so calling this before vo is set fails.
		timeLab.text = "Day " + vo.Day.ToString();
		countLab.text = "X" + vo.Count.ToString();
		UFactory.BindItemAtlas(backgroundSprite, GameConfig.GetItemById(vo.ItemId));
	}
}

public class UIDailyBonusView : UIContainer {
	public GameObject[] rewardList;
	public GameObject[] starsList;
	
	// bottom
	public UILabel info1Lab;
	public UILabel info2Lab;
	public UISprite backgroundSprite;
	public UILabel countLab;

	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();
	}
	
	public override void Open() {
		base.Open();
		
		// show Daily Reward
		for (int i = 0; i < rewardList.Length; ++i) {
			// Slots beyond the number of bonus entries keep whatever the prefab shows.
			if (Global.UserData.user_daily_bonus.Count > i) {
				GameObject parentGameObject = rewardList[i];
				UIDailyBonusChild child = parentGameObject.GetComponent<UIDailyBonusChild>();
				child.vo = Global.UserData.user_daily_bonus[i];
				child.UpdateData();
				
				// 让有记录的星星亮起
				if (Global.UserData.continuous_login >= Global.UserData.user_daily_bonus[i].Day) {
					// There may be fewer star groups than reward slots; a slot without a group
					// simply gets no stars.
					if (i < starsList.Length) {
						UISprite[] stars = starsList[i].GetComponentsInChildren<UISprite>();
						foreach (UISprite star in stars) {
							star.spriteName = "StarLight";
						}
					}
				} else {
					rewardList[i].transform.FindChild("Check").gameObject.SetActive(false);
				}
				
				// If no entry's Day equals continuous_login, the bottom labels and sprite keep
				// their prefab content.
				if (Global.UserData.continuous_login == Global.UserData.user_daily_bonus[i].Day) {
					ItemVO itemVO = GameConfig.GetItemById(Global.UserData.user_daily_bonus[i].ItemId);
					countLab.text = "X" + Global.UserData.user_daily_bonus[i].Count.ToString();
					info2Lab.text = itemVO.Name;
					info1Lab.text = L("labContinousLogin").Replace("%num%", Global.UserData.user_daily_bonus[i].Day.ToString());
					UFactory.BindItemAtlas(backgroundSprite, itemVO);
				}
			}
		}
		
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed();
		
		Destroy(gameObject);
	}
}
