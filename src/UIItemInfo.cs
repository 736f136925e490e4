/*
 * Displays an item's experience as minExp/maxExp and its effect according to item type. Types 1
 * and 2 show the effect number with the AP or HP icon, and type 3 hides the icon and shows
 * princess effect text from Global.UserData. Any other type leaves the effect labels unchanged.
 */
using UnityEngine;


public class UIItemInfo : UIElement {
	public UISprite iconSprite;
	public UILabel effectLab;
	public UILabel princessLab;
    public UILabel expLab;
	
	public UserWeaponVO vo;
	public int effect;
    public int maxExp;
    public int minExp;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();		
	}
	
	public override void UpdateData() {
		base.UpdateData();
        expLab.text = minExp + "/" + maxExp;

		if (vo.Item.iType == 1) {
			iconSprite.gameObject.SetActive(true);
			effectLab.text = effect.ToString();
			iconSprite.spriteName = "IconAP";
			
			princessLab.text = string.Empty;
		} else if (vo.Item.iType == 2) {
			iconSprite.gameObject.SetActive(true);
			effectLab.text = effect.ToString();
			iconSprite.spriteName = "IconHP";
			
			princessLab.text = string.Empty;
		} else if (vo.Item.iType == 3) {
			iconSprite.gameObject.SetActive(false);
			effectLab.text = string.Empty;
			
			princessLab.text = Global.UserData.GetPrincessEffect(vo.Item, effect);
		}
	}
}
