/*
 * Weapon icon whose new marker is shown when the player owns none of the item or exactly one.
 */
using UnityEngine;

public class UIUserBattleWeapon: UIElement {
	
	public UISprite iconSprite;
	public GameObject newObject;
	
	public ItemVO vo;
	
	public override void UpdateData() {
    base.UpdateData();
		
		if (IsNew() == true)
		{
			newObject.SetActive(true);
		}
		else
		{
			newObject.SetActive(false);
		}
		
    UFactory.BindItemAtlas(iconSprite, vo);
  }
	
	public bool IsNew()
	{
		UserWeaponVO weaponVo = Global.UserData.GetUserWeaponById(vo.Id);
		// A missing record and an item_count of 1 both count as new; any other count does not.
		if (weaponVo == null || weaponVo != null && weaponVo.item_count == 1)
		{
			return true;
		}
		return false;
	}
}
