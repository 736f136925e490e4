/*
 * Its only button calls the assigned callback with null, and does nothing when none is set.
 */
using UnityEngine;

public class UINoItemTip : UIElement
{
	public GUIController.BtnCallBack callback;
	
	public GameObject btnObject;
	
	void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		base.Init();
		AddButtonMessage(btnObject, "OnTap");
	}
	
	private void OnTap()
	{
		if(callback != null){
			callback(null);
		}
	}
}
