/*
 * Item slot showing the icon, a plus-level label and a max badge; it refreshes on Open.
 */
using UnityEngine;

// 主将扶将的能力
public class UIUserItem : UIElement {
	
  public UISprite maxSprite;
  public GameObject btnObject;
  public UISprite iconSprite;			// ICON Sprite
  public UILabel levelLab;
  
  public UserWeaponVO vo;

	void Awake()
	{
		Init ();
	}
	public override void Init() {
    base.Init();
  }
  
  public override void Open() {
    base.Open();
    UpdateData();
  }
  
  public override void UpdateData() {
    base.UpdateData();
    
    // Level 3 shows "+3"; level 0 or below leaves the label blank.
    if (vo.item_level > 0)
    {
      levelLab.text = "+" + vo.item_level;
    }
    else 
    {
      levelLab.text = string.Empty;
    }
    
    UFactory.BindItemAtlas(iconSprite, vo.Item);
    
    if (maxSprite != null)
    {
      // 满级和突破标志
      if (vo.max_flg == 1) {
        // With max_flg 1, levels below 5 show Evolve and level 5 or more show Max.
        if (vo.item_level < 5)
        {
          maxSprite.spriteName = "Evolve";
        }
        else 
        {
          maxSprite.spriteName = "Max";
        }
        maxSprite.gameObject.SetActive(true);
      }else {
        maxSprite.gameObject.SetActive(false);
      }
    }
  }
}
