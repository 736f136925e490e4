/*
 * Asks the player whether to continue a battle, at a ticket cost read from config in Init. With
 * enough premium tickets, OK calls okCallBack and slides out. Otherwise it opens the shop, and
 * closing the shop refreshes the shown balance. This view only compares balances; it never changes
 * premium_ticket itself.
 */
using UnityEngine;

public class UIContinueView : UIContainer {
	public GUIController.BtnCallBack okCallBack;
	public GUIController.BtnCallBack closeCallBack;

	public GameObject okObject;
	public UILabel infoLab;
	public UILabel costLab;
	public UILabel balanceLab;

	public int cost;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();

		cost = GameConfigDataVO.ContinueBattleTicket;
		
		AddButtonMessage(okObject, "OnOKTap");
	
		// Example: if cost is 3, every %num% in the localized tip becomes 3.
		infoLab.text = L("labBattleContinueTips").Replace("%num%", cost.ToString());
	}
	
	public override void Open() {
		base.Open();
		
		UpdateData();
		MoveIn();
	}
	
	public override void UpdateData() {
		base.UpdateData();
		
		costLab.text = cost.ToString();
		balanceLab.text = Global.UserData.premium_ticket.ToString();
	}
	
	public override void Closed() {
		base.Closed();

		Destroy(gameObject);
	}
	
	void OnOKTap() {
		if (Global.UserData.premium_ticket >= cost) {
			// Removing the OK handler before the exit tween keeps further taps from calling
			// okCallBack again.
			RemoveButtonMessage(okObject);

			if (okCallBack != null) {
				okCallBack(null);
			}
			
			MoveOut();
		} else {
			GUIController.Instance.OnShopOpen(OnShopClose);
		}
	}
	
	public override void OnCloseTap() {
		// The exit animation starts first, and closeCallBack then runs immediately, before Closed.
		base.OnCloseTap();
		
		if (closeCallBack != null) {
			closeCallBack(null);
		}
	}

	void OnShopClose(object obj) {
		UpdateData();
	}
}
