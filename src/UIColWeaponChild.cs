/*
 * One weapon slot in the collection grid. Open binds the icon, UpdateData shows the level, badge
 * and cover from vo, and a tap reaches onTap only while the weapon is owned.
 */
using UnityEngine;

public class UIColWeaponChild : UIElement {
	
	public UnityEngine.GameObject btnObject;
	public UnityEngine.GameObject coverObject;
	public UILabel levelLab;
	public UISprite maxSprite;
	public UISprite iconSprite;
	public UserWeaponVO vo;
	public GUIController.BtnCallBack onTap;

	private void Awake () {
		Init();
	}

	public override void Init () {
		base.Init();
		AddButtonMessage(btnObject, "OnTap");
	}
	
	public override void Open () {
		base.Open ();
		UFactory.BindItemAtlas(iconSprite, vo.Item);
		UpdateData();
	}
	
	public override void UpdateData () {
		base.UpdateData ();
		// An item_count of 0 shows the cover and hides the badge, leaving the level text as it
		// was.
		if(vo.item_count > 0) {
			if(vo.item_level > 0) {
				// Level 3 shows "+3"; level 0 shows nothing.
				levelLab.text = "+" + vo.item_level.ToString();
			} else {
				levelLab.text = string.Empty;
			}
				
			if(vo.max_flg == 1) {
				// With max_flg 1, levels below 5 show the Evolve badge and level 5 or more shows
				// Max.
				if(vo.item_level < 5) {
					maxSprite.spriteName = "Evolve";
				} else {
					maxSprite.spriteName = "Max";
				}
				maxSprite.gameObject.SetActive(true);
			} else {
				maxSprite.gameObject.SetActive(false);
			}
			coverObject.SetActive(false);
		} else {
			maxSprite.gameObject.SetActive(false);
			coverObject.SetActive(true);
		}
	}
	
	//点击进化物装备道具
	private void OnTap() {
		if(onTap != null && vo.item_count > 0) {
			onTap(this.gameObject);
		}
	}
}
