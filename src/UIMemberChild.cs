/*
 * One tile in the follower library grid: it shows a job's icon and name, and tapping it opens a
 * demonstration of that job's follower.
 */
using UnityEngine;

public class UIMemberChild : UIElement {

	public JobVO vo;
	public UILabel nameLab;
	public UISprite iconSprite;
    public GameObject btn;
	public GameObject newObject;

	void Awake() {
		Init();
	}
	
	public override void UpdateData ()
	{
		base.UpdateData ();
		
		AddButtonMessage(btn, "OnBtnTap");
		
		iconSprite.spriteName = vo.Id.ToString();
		nameLab.text = vo.Name;
	}
	
	void OnBtnTap() {
		GUIController.Instance.OnDemonstrateOpen(vo.FollowerId, 5, null, true);
	}
}
