/*
 * Lists the player's achievements as selectable titles. A coroutine builds the rows one per frame,
 * starting only after the move-in tween ends. Selecting a row checks that row alone and stores its
 * title id in user data. Closed sends the stored title id to the server and calls onOver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIChangeNickNameView : UIContainer {

	public GameObject dragListObject;
	public GameObject[] achievementObjects;	//称号
	public GUIController.OnOverDelegate onOver;
	
	/// <summary>
	/// Taps are ignored until every row exists, because OnNickNameTap walks the whole array.
	/// </summary>
	private bool loadComplete = false;
	
	private void Awake () {
		Init();
	}

	public override void Init () {
		AddTitle(L("TitleChangeNickName"));
		base.Init();
	}
	
	public override void Open() {
		base.Open();
		loadComplete = false;
		// Destroys the rows from the previous opening; InitChild replaces the array.
		for(int i = achievementObjects.Length -1; i >=0; i --){
			Destroy(achievementObjects[i]);
		}
		MoveIn();
	}
	
	private IEnumerator InitChild() {
		int index = 0;
		loadComplete = false;
		achievementObjects = new GameObject[Global.UserData.achievements.Count];
		foreach(int aid in Global.UserData.achievements){
			GameObject childObject = CreateGameObject("UI/UINickName");
			childObject.transform.parent = dragListObject.transform;
			childObject.transform.localScale = Vector3.one;
			// Rows go down 70 units from y 200: index 0 at 200, index 3 at -10.
			childObject.transform.localPosition = new Vector3(0, 200-70 *index, 0);
			UIChooseNickName view = childObject.GetComponent<UIChooseNickName>();
			view.vo = GameConfig.GetAchievementById(aid);
			view.UpdateData();
			view.onCheckDel = OnNickNameTap;
			achievementObjects[index] = childObject;
			index ++;
			// Yields one frame per row to spread the creation out.
			yield return 0;
		}
		loadComplete = true;
	}
	
	protected override void OnMoveInFinish(UITweener tweener) {
		base.OnMoveInFinish (tweener);
		StartCoroutine(InitChild());
	}
	
	public override void Closed() {
		base.Closed();
		// Sends the title id held in user data even if it did not change.
		GameAPI.ChangeTitle(Global.UserData.title_id);
		if(onOver != null) {
			onOver(null);
		}
	}
	
	private void OnNickNameTap(GameObject obj,int title) {
		if(loadComplete) {//全部加载完成
			for(int i = 0; i < achievementObjects.Length; i ++) {
				GameObject current = achievementObjects[i];
				if(current != null) {
					UIChooseNickName view = current.GetComponent<UIChooseNickName>();
					if(current == obj) {
						view.OnCheck(true);
					} else {
						view.OnCheck(false);
					}
				}
			}
			Global.UserData.title_id = title;
		}
	}
}
