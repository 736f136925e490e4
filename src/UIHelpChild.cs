/*
 * One button in the help list: it shows the entry's title and, when tapped, passes the entry's
 * UiType to onTap.
 */
using UnityEngine;

public class UIHelpChild : UIElement
{
	public UILabel nameLab;
	public GUIController.BtnCallBack onTap;
	public HelpVO vo;
	
	void Awake()
	{
		Init();	
	}
	
	public override void Init ()
	{
		base.Init();
		
		AddButtonMessage(gameObject, "OnTap");
	}
	public override void UpdateData ()
	{
		base.UpdateData ();
		
		nameLab.text = vo.Title;
	}
	void OnTap()
	{
		if(onTap != null)
			onTap(vo.UiType);
	}
}
