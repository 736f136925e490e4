/*
 * Pages through the help entries for typeId, looked up by UI type or by help type depending on
 * isUIType. Each tap advances one page, and a tap on the last page closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHelpPop : UIContainer
{

	public UITexture picTex;
	public UILabel titleLab;
	public UILabel contentLab;
	
	public int typeId = 1;
	public bool isUIType = false;
	public GUIController.BtnCallBack callback;
	
	List<HelpVO> list;
	int index = 0;
	
	void Awake()
	{
		Init();	
	}
	
	public override void Init ()
	{
		base.Init ();

		AddButtonMessage(gameObject, "OnTap");
		
	}
	
	public override void Open ()
	{
		base.Open ();
		
		index = 0;
		if(isUIType)
		{
			list = GameConfig.GetHelpByUIType(typeId);
		}
		else
		{
			list = GameConfig.GetHelpByType(typeId);
		}

		UpdateData();
		MoveIn();
	}
	
	public override void Closed ()
	{
		base.Closed ();
		
		// The callback fires only for the help-type lookup.
		if(!isUIType && callback != null)
		{
			callback(null);
		}
		// GUIController is told of the close 0.1 seconds later through Invoke.
		Invoke("InvokeClose", 0.1f);
	}
	
	void InvokeClose()
	{
		GUIController.Instance.OnHelpChildClose();
	}
	
	/// <summary>
	/// The list must be non-empty, since it is indexed directly.
	/// </summary>
	public override void UpdateData ()
	{
		base.UpdateData ();
		
		titleLab.text = list[index].Title;
		contentLab.text = list[index].Message;
		UFactory.BindHelpTexture(picTex, list[index].PicId.ToString());
	}
	
	
	public override void OnCloseTap ()
	{
		base.OnCloseTap ();
		// Removing the tap handler stops extra taps from paging or closing again while the close
		// runs.
		RemoveButtonMessage(gameObject);
	}
	
	void OnTap()
	{
		if(index == list.Count - 1)
		{
			OnCloseTap();
		}
		else
		{
			index += 1;
			UpdateData();
		}
	}
}
