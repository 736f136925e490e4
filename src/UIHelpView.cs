/*
 * Builds the help index once in Init, with one child button per help entry, and opens a help popup
 * for the tapped entry's UI type.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHelpView : UIContainer
{
	public GameObject listObject;
	
	GameObject popHelpObject;
		
	void Awake()
	{
		Init();	
	}
	
	public override void Init()
	{
		AddTitle(L("TitleHelp"));
		AddBackground();
		base.Init();

		
		List<HelpVO> list = GameConfig.GetHelpOrderUIType();
		for (int i = 0; i < list.Count; i++) 
		{
			HelpVO vo = list[i];
			GameObject go = CreateGameObject("UI/UIHelpChild");
			go.transform.parent = listObject.transform.FindChild("DragList");
			// Two columns 420 apart and rows 150 apart: entry 3 lands at x 210, y 30.
			go.transform.localPosition = new Vector3( -210 + 420 * (i % 2), 180 - 150 * (i / 2) , - 0.5f);
			UIHelpChild script = go.GetComponent<UIHelpChild>();
			script.vo = vo;
			script.onTap += OnHelpTap;
			script.UpdateData();

		}
	
	}
	
	public override void Open()
	{
		base.Open();
		MoveIn();
	}

	#region 	
	
	#region protected
	
	public override void Closed()
	{
		base.Closed();
		
		GUIController.Instance.OnHelpClose();
	}

	#endregion
	void OnHelpTap(object obj)
	{
		// The child passes its UiType as a boxed int, so this cast relies on that.
		int typeId = (int)obj;
		// Only one popup opens while the stored reference is set.
		if(popHelpObject == null)
		{
			popHelpObject = GUIController.Instance.OnHelpChildOpen(typeId, true);
		}
	}
	
	#endregion
}
