/*
 * Header bar showing the player's coin and ticket counts, with at most one of three content groups
 * shown according to type. UpdateData runs on Open and again on every update_user_data event, so
 * the labels keep following Global.UserData.
 */
using UnityEngine;
using System;

public class UITitle : UIElement {
	
public enum TitleType {
  None,
  Coin,
  Ticket,
  Count
}

public TitleType type = TitleType.Coin;

public GameObject coinContent;
public GameObject ticketContent;
public GameObject countContent;
public GameObject starsObject;
public UISprite leftBckgroundSprite;
public UILabel titleLab;
public UILabel coinLab;
public UILabel commonLab;
public UILabel premiumLab;
public int titleBGType = 0;

public bool hideBack = false;

private GameObject closeObject;

void Awake()
{
	Init ();
}

public override void Init( ){
	base.Init();
  
  // The close button is found by child path once in Init; UpdateData can hide it when hideBack is
  // set.
  closeObject = transform.FindChild("Left/Title/Close").gameObject;
  
  RegistEvents();
}
 
public override void Open()
{
	base.Open();
	
  UpdateData();
}
  
public override void UpdateData()
{
  if (gameObject==null) {
	return;
  }
  
  base.UpdateData();
  
  if (hideBack && closeObject)
  {
    closeObject.SetActive(false);
  }
  
  coinLab.text = Global.UserData.coin.ToString();
  commonLab.text = Global.UserData.common_ticket.ToString();
  premiumLab.text = Global.UserData.premium_ticket.ToString();
  
  // All three groups are turned off first, then the switch turns on at most one; TitleType.None
  // leaves all of them hidden.
  coinContent.SetActive(false);
  ticketContent.SetActive(false);
  countContent.SetActive(false);
  
  switch (type) 
  {
    case TitleType.Coin:
      coinContent.SetActive(true);
      break;
    case TitleType.Ticket:
      ticketContent.SetActive(true);
      break;
    case TitleType.Count:
      countContent.SetActive(true);
      break;
  }
  
  // Only value 2 swaps the background sprite and shows the stars; any other value hides the stars
  // but leaves the sprite as it is.
  if (titleBGType == 2)
  {
    leftBckgroundSprite.spriteName = "TitleBackground2";
    starsObject.SetActive(true);
  }
  else
  {
    starsObject.SetActive(false);
  }
}

public void UpdateTitle(string title)
{
  titleLab.text = title;
}

public void SetCount(string value)
{
	// Looks up the Label child under countContent on each call.
	countContent.transform.FindChild("Label").GetComponent<UILabel>().text = value;
}


#region Events handle -----------------------
private void RegistEvents() {
  AddListener("update_user_data", _OnUpdateUserData);
}

private void _OnUpdateUserData(System.Object obj) {
  UpdateData();
}
#endregion
}
