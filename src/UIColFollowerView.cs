/*
 * Collection screen for all followers. After the move-in tween a coroutine lays them out in two
 * columns, one per frame, and then sets the title counter to owned out of total. Closing destroys
 * the view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIColFollowerView : UIContainer {
	
	public GameObject contentObject;
	private GameObject[] followerList;

	private void Awake () {
		Init();
	}
	
	public override void Init () {
		AddTitle(L("TitleFollower"), UITitle.TitleType.Count);
		AddBackground();
		base.Init();
	}
	
	public override void Open() {
		base.Open();
		MoveIn();
	}
	
	protected override void OnMoveInFinish(UITweener tweener) {
		base.OnMoveInFinish(tweener);
		StartCoroutine(InitFollower());
	}
	
	public override void Closed() {
		base.Closed();
		Destroy(this.gameObject);
	}
	
	private IEnumerator InitFollower() {
		List<UserFollowerVO> list = Global.UserData.GetAllFollowers();
		int count = 0;
		for(int i = 0; i < list.Count; i ++) {
			GameObject childObject = CreateGameObject("UI/UIUserFollower");
			childObject.transform.parent = contentObject.transform;
			// Columns 420 apart, rows 150 apart from y 185: follower 5 sits at (210, -115).
			childObject.transform.localPosition = new Vector3(-210 + (i%2) * 420, 185 - (i/2) * 150, 0);
			childObject.transform.localScale = Vector3.one;
			UIUserFollower view = childObject.GetComponent<UIUserFollower>();
			view.vo = list[i];
			view.UpdateData();
			// A follower counts as owned unless not_get is set.
			if(!list[i].not_get) {
				count ++;
			}
			yield return 0;
		}
		// Set only after the last row is built, e.g. "3/10".
		title.SetCount(count.ToString() +"/"+list.Count.ToString());
	}
}
