/*
 * Follower library screen: each Open adds one UIMemberChild per configured job in a three-column
 * grid and slides the view in, and closing notifies GUIController.
 */
using UnityEngine;

public class UIMemberView : UIContainer {

	public GameObject content;
	public GameObject contentList;

	void Awake() {
		Init();
	}
	
	public override void Init ()
	{
		AddTitle(L("TitleFollowerLib"), UITitle.TitleType.None);
		AddBackground();
		base.Init ();
	}
	
	public override void Open ()
	{
		base.Open ();
		
		for (int i = 0; i < GameConfig.jobList.Count; i++) {
			JobVO vo = GameConfig.jobList[i];
			GameObject go = CreateGameObject("UI/UIMemberChild");
			go.transform.parent = contentList.transform;
			// Columns sit at x -210, 0 and 210, and rows are 235 apart from y 180, so i=4 lands at
			// (0,-55).
			go.transform.localPosition = new Vector3(-210 + 210 * (i % 3), 180 - 235 * (i / 3), 0);
			go.transform.localScale = Vector3.one;
			
			UIMemberChild mc = go.GetComponent<UIMemberChild>();
			mc.vo = vo;
			mc.UpdateData();
			
			// The new badge shows for job ids 9 and above.
			if (vo.Id >= 9) {
				mc.newObject.SetActive(true);
			} else {
				mc.newObject.SetActive(false);
			}
		}
		
		MoveIn();
	}
	
	public override void Closed ()
	{
		base.Closed ();
		GUIController.Instance.OnMemberClose();
	}
}
