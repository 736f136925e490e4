/*
 * Weapon slot used in upgrades. It shows the icon, level and a badge. Only weapons with max_flg 1
 * react to taps, which call onTap and then mark the slot checked at 1.2 scale.
 */
using UnityEngine;

// 用于升级装备的武器
public class UIUserEnWeapon : UIElement {
  
  public GameObject btnObject;
  public GameObject checkObject;
  public GameObject coverObject;
  public UISprite iconSprite;
  public UISprite maxSprite;
  
  public GUIController.BtnCallBack onTap;
  
  public UserWeaponVO vo;

  public UILabel levelLab;

	void Awake()
	{
		Init ();
	}
	public override void Init() {
    base.Init();
    
    AddButtonMessage(btnObject, "OnTap");
  }
  
  // 如果武器满了，那么图片点击之后是高亮地
  public override void Open()
  {
    base.Open();
    UFactory.BindItemAtlas(iconSprite, vo.Item);
    checkObject.SetActive(false);
    
    UpdateData();
  }
  
  public override void UpdateData() {
    base.UpdateData();
    
    // Cover and scale are reset on each update, before the badge logic may change them.
    coverObject.SetActive(true);
    transform.localScale = Vector3.one;
    
    if (maxSprite != null)
    {
      // 满级和突破标志
      if (vo.max_flg == 1) {
				// A max_flg 1 weapon below level 5 shows Evolve, is uncovered and scaled to 1.1;
				// at level 5 or more it shows Max and stays covered.
				if (vo.item_level < 5) {
					maxSprite.spriteName = "Evolve";
					coverObject.SetActive(false);
          transform.localScale = Vector3.one * 1.1f;
				}
				else {
					maxSprite.spriteName = "Max";
				}
        
        maxSprite.gameObject.SetActive(true);
      }else {
        maxSprite.gameObject.SetActive(false);
      }
    }
    
    levelLab.text = vo.whole_level;
  }
  
  public void OnTap()
  {
    // Taps on weapons without max_flg 1, or when no onTap handler is set, do nothing.
    if (vo.max_flg == 1 && onTap != null)
    {
      onTap(gameObject);
      Check();
    }
  }
  
  public void Check() {
    checkObject.SetActive(true);
    transform.localScale = Vector3.one * 1.2f;
  }
  
  public void UnCheck() {
    checkObject.SetActive(false);
    transform.localScale = Vector3.one;
  }
}
