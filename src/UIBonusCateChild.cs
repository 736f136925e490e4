/*
 * A bonus-category tab that shows the bonus title, plus a done mark when the user already holds
 * that bonus. A tap forwards this tab's index to onTap, and OnActive and RemoveActive swap the
 * background between its enabled and disabled looks.
 */
using UnityEngine;

public class UIBonusCateChild : UIElement
{
	//*** 建構填入 begin ***//
	public GameObject btnObject;
	public GameObject doneObject;
	public UILabel infoLab;
	public UISprite backgroundSprite;
	//*** 建構填入 end ***//
	
	public GUIController.BtnCallBack onTap;
	
	public BonusVO vo;
	public int index;

	void Awake()
	{
		Init();
	}

	public override void Init()
	{
		base.Init();

		// Taps on btnObject reach OnTap through its method name.
		AddButtonMessage(btnObject, "OnTap");
	}

	public override void UpdateData()
	{
		base.UpdateData();

		infoLab.text = vo.Title;
		doneObject.SetActive(Global.UserData.CheckUserBonusById(vo.BonusId));
	}

	void OnTap()
	{
		// With no callback set, a tap is ignored.
		if(onTap != null){
			onTap(index);
		}
	}

	public void OnActive()
	{
		backgroundSprite.spriteName = "MailCateEnable";
	}

	public void RemoveActive()
	{
		backgroundSprite.spriteName = "MailCateDisable";
	}
}
