/*
 * Shows one follower cell. Open looks up the user's follower by vo.Id: an owned follower gets use
 * and upgrade buttons plus its AP, HP and level, while an unowned one gets only a view button and
 * "???" stats.
 */
using UnityEngine;

public class UIFollowerChild : UIElement {
	
	public UILabel apLab;
	public UILabel hpLab;
	public UILabel levelLab;
	public UISprite iconSprite;
	public GameObject useObject;
	public GameObject upgradeObject;
	public GameObject viewObject;
	
	public GameObject inUseObject;
	
	UserFollowerVO uVO;
	public CharacterVO vo;
	
	private void Awake() {
		this.Init();
	}
	
	public override void Init() {
		base.Init();
		this.AddButtonMessage(viewObject, "OnViewTap");
	}
	
	public override void Open() {		
		base.Open();
		this.uVO = Global.UserData.GetFollowerById(vo.Id);
		if (uVO != null) {
			this.AddButtonMessage(useObject, "OnUseTap");
			this.AddButtonMessage(upgradeObject, "OnUpgradeTap");
			viewObject.SetActive(false);
		} else {
			viewObject.SetActive(true);
			useObject.SetActive(false);
			upgradeObject.SetActive(false);
		}
		this.iconSprite.spriteName = vo.Id.ToString();
		this.UpdateData();
	}
	
	public override void UpdateData() {
		base.UpdateData();
		if (uVO != null) {
			// An order above 0 lights the in-use marker; this relies on uVO having been set by
			// Open.
			if (uVO.order > 0) {
				inUseObject.SetActive(true);
			} else {
				inUseObject.SetActive(false);
			}
			apLab.text = uVO.ap_total.ToString();
			hpLab.text = uVO.hp_total.ToString();
			levelLab.text = uVO.follower_level.ToString();
		} else {
			inUseObject.SetActive(false);
			apLab.text = "???";
			hpLab.text = "???";
			levelLab.text = "???";
		}
	}
	
	private void OnUseTap() {
		
	}
	
	private void OnUpgradeTap() {
		
	}
	
	private void OnViewTap() {
		// Opens the demonstration screen for this character id.
		GUIController.Instance.OnDemonstrateOpen(vo.Id, 5, null, false);
	}
}
