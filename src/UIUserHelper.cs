/*
 * Helper-player portrait showing the player's title, name, stats, portrait and princess effect
 * text, plus a friend mark when isFriend is 1. Taps reach onTap only for a nonzero uid.
 */
using UnityEngine;

// 支助玩家列表里面的头像--------------------------
public class UIUserHelper : UIElement {
	
public delegate void OnTapDelegate(UserInfoVO fVO);

public OnTapDelegate onTap;
public UILabel nickNameLab;
public UILabel nameLab;
public UILabel apLab;
public UILabel hpLab;
public UILabel levelLab;
public UISprite roleSprite;
public UILabel princessLab;
public GameObject friendMarkObject;

public int isFriend = 0;
public int ticketNumber;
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
    
    princessLab.text = vo.PrincessEffect;
    
    // Only the value 1 shows the mark; any other value hides it.
    if (isFriend == 1) {
      friendMarkObject.SetActive(true);
    }else {
      friendMarkObject.SetActive(false);
    }
  }
  
	private void OnTap()
	{
	  if (vo.uid != 0 && onTap != null)
	  {
	    onTap(vo);
	  }
	}
}
