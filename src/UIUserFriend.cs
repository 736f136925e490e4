/*
 * Friend-list portrait filled from a UserInfoVO, with a tap handler that either calls back or
 * opens the hero view.
 */
using UnityEngine;

// 好友列表里面的头像
public class UIUserFriend : UIElement {

public delegate void OnTapDelegate(UserInfoVO fVO);

public OnTapDelegate onTap;
public UILabel nickNameLab;
public UILabel nameLab;
public UILabel apLab;
public UILabel hpLab;
public UILabel levelLab;
public UISprite roleSprite;
public UILabel facebookNameLab;
public UILabel twitterNameLab;

public UserInfoVO vo;

  void Awake()
  {
    Init();
  }

  public override void Init() {
    base.Init();
    
    AddButtonMessage(gameObject, "OnTap");
  }
  
  public override void UpdateData() {
    base.UpdateData();
    
    nickNameLab.text = vo.Title;
    nameLab.text = vo.name; 
    apLab.text = vo.ap.ToString();
    hpLab.text = vo.hp.ToString();
    levelLab.text = vo.level.ToString();
    
    roleSprite.spriteName = vo.hero_id.ToString();
    
    // 獲取facebook名稱
    facebookNameLab.text = vo.facebook_name;
  }
  
	private void OnTap()
	{
	  // A nonzero uid with a handler goes to onTap; otherwise the hero view opens for any uid
	  // other than the player's own.
	  if (vo.uid != 0 && onTap != null)
	  {
	    onTap(vo);
	  }else if (vo.uid != Global.UserData.uid) {
	    GUIController.Instance.OnHeroOpen(vo);
	  }
	}
}
