/*
 * One title row with a checkbox. UpdateData checks it only when the achievement id equals the
 * user's current title. A user toggle sends this row and its id to onCheckDel, while OnCheck sets
 * the state from code.
 */
using UnityEngine;

public class UIChooseNickName : UIElement {
	public delegate void OnCheckDelegate(GameObject obj, int title);
	
	public OnCheckDelegate onCheckDel;
	public AchievementVO vo;
	public UILabel nameLab;
	public UICheckbox checkbox;
	
	private void Awake () {
		Init();
	}

	public override void Init () {
		base.Init();
	}
	
	public override void UpdateData () {
		checkbox.isChecked = true;
		base.UpdateData ();
		nameLab.text = vo.Title;
		if(vo.Id != Global.UserData.title_id) {
			checkbox.isChecked = false;
		} else {
			checkbox.isChecked = true;
		}
	}
	
	public void OnCheck(bool check) {
		// Detaching eventReceiver while setting isChecked keeps this change from reaching
		// OnActivate and calling back into onCheckDel.
		checkbox.eventReceiver = null;
		checkbox.isChecked = check;
		checkbox.eventReceiver = gameObject;
	}
	
	/// <summary>
	/// Called through the checkbox; passes this row and its achievement id to the owner.
	/// </summary>
	private void OnActivate () {
		if(onCheckDel != null) {
			onCheckDel(this.gameObject, vo.Id);
		}
	}
}
