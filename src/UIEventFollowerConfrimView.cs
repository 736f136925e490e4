/*
 * Confirms entry to the event stage stage_id, which requires a particular follower. UpdateData
 * fills templates captured at Init and shows portraits of the hero and the followers in order 1 to
 * 4. OK opens the rank view only when that follower is playing; otherwise it alerts with the
 * follower's name.
 */
using UnityEngine;

public class UIEventFollowerConfrimView : UIContainer {
	
	public GameObject okObject;
	public GameObject contentObject;
	public GameObject contentBtnObject;
	public UILabel info1Lab;
	public UILabel info2Lab;
	public UILabel info4Lab;
	string info1Str;
	string info2Str;
	string info4Str;
	GameObject[] imageList;

	public int stage_id;
	
	#region API
	
	void Awake()
	{
		this.Init ();
	}
	
	public override void Init ()
	{
		base.Init ();
		info1Str = info1Lab.text;
		info2Str = info2Lab.text;
		info4Str = info4Lab.text;
		// Five portraits, 150 apart from x = -300; for example, portrait 4 sits at x = 300.
		imageList = new GameObject[5];
		for (int i=0; i<5; i++) {
			GameObject imageObject = CreateGameObject("UI/UIUserImage");
			imageObject.transform.parent = contentObject.transform;
			imageObject.transform.localScale = Vector3.one;
			imageObject.transform.localPosition = new Vector3(-300+(i*150),0,0);
			imageList[i] = imageObject;
		}

		AddButtonMessage (okObject, "OnOkTap");
		AddButtonMessage (contentBtnObject, "OnContentTap");
	}
	
	public override void Open ()
	{
		base.Open ();
		
		this.UpdateData ();
		
		this.MoveIn ();
	}
	
	public override void Closed ()
	{
		base.Closed ();
		GUIController.Instance.OnEventFollowerClose ();
		
	}
	
	public override void UpdateData()
	{
		base.UpdateData ();
		EventVO eventVO = GameConfig.GetEventByStageId (stage_id);
		CharacterVO characterVO = GameConfig.GetCharacterById (eventVO.FollowerLimit);
		info1Lab.text = info1Str.Replace ("%name%", characterVO.JobVO.Name).Replace ("%note%", eventVO.Note);
		
		info2Lab.text = info2Str.Replace ("%day%", UTime.WeekDayName ());
		info4Lab.text = info4Str.Replace ("%name%", characterVO.Name);

		// Slot 0 shows the hero. Slots 1 to 4 show followers by order. A missing follower leaves
		// that portrait's previous cid and level in place.
		for (int i=0; i<5; i++) {
			UIUserImage uiIamge = imageList[i].GetComponent<UIUserImage>();
			switch(i)
			{
				case 0:
					uiIamge.cid = Global.UserData.hero_id;
					uiIamge.level = Global.UserData.level;
					break;
				case 1:
				case 2:
				case 3:
				case 4:
					UserFollowerVO userFollowerVO = Global.UserData.GetFollowerByOrder(i);
					if(userFollowerVO!=null)
					{
						uiIamge.cid = userFollowerVO.follower_id;
						uiIamge.level = userFollowerVO.follower_level;
					}
					break;
			}
			uiIamge.UpdateData();
		}
	}
	
	void OnContentTap()
	{
		// Tapping the portraits opens the follower screen.
		GUIController.Instance.OnFollowerOpen ();
	}
	
	void OnOkTap()
	{
		EventVO eventVO = GameConfig.GetEventByStageId (stage_id);
		// FollowerLimit is the required character id. The stage opens only while that follower is
		// playing.
		if (Global.UserData.IsFollowerPlaying(eventVO.FollowerLimit)) {
			GUIController.Instance.mainObject.GetComponent<UIMainview> ().OnRankOpen (stage_id);
			this.MoveOut ();
		}else{
			string characterName = GameConfig.GetCharacterById(eventVO.FollowerLimit).Name;
			Alert(L("alertEventNoFollower").Replace("%name%", characterName));
		}
	}
	
	#endregion
}
