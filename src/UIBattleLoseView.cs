/*
 * Battle-lost dialog that offers to continue or quit, with the continue cost read from config into
 * the tip text. Continue hides this dialog behind a reused UIContinue popup, and isHide keeps
 * Closed from reporting a close while hidden. The popup's OK asks continueCallBack(true) and
 * closes on a true result, while its close brings this dialog back.
 */
using UnityEngine;

/// <summary>
/// 战斗输的界面
/// </summary>
public class UIBattleLoseView : UIContainer {

	public GUIController.ConfirmDelegate continueCallBack;
	public GameObject continueObject;//继续
	public GameObject quitObject;//退出
	public UILabel infoLab;
	
	private GameObject popObject = null;
	private bool isHide = false;
	
	private void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		base.Init();
		
		AddButtonMessage(continueObject, "OnContinueTap");
		AddButtonMessage(quitObject, "OnQuitTap");
		infoLab.text = L("labBattleLoseTips").Replace("%num%", GameConfigDataVO.ContinueBattleTicket.ToString());
	}
	
	public override void Open()
	{
		base.Open();
		
		isHide = false;
		MoveIn();
	}
	
	public override void Closed()
	{
		base.Closed();
		if(isHide == false)
		{
			GUIController.Instance.OnBattleLoseClose();
		}
	}
	
	//继续
	private void OnContinueTap()
	{
		OnContinuePop();
	}
	
	//退出
	private void OnQuitTap()
	{
		// Closes only when a callback exists and returns true for quitting.
		if(continueCallBack != null && continueCallBack(false))
		{
			Closed();
		}
	}
	
	//继续弹出框
	private void OnContinuePop()
	{
		if(popObject == null)
		{
			// The popup is created once and reused on later continues.
			popObject = UIGameRoot.Add("UI/UIContinue");
		}
		UIContinueView view = popObject.GetComponent<UIContinueView>();
		
		view.okCallBack = OnContinuePopOKCallBack;
		view.closeCallBack = OnContinuePopCloseCallBack;
		
		view.Open();
		
		isHide = true;
		MoveOut();
	}

	private void OnContinuePopOKCallBack(object obj)
	{
		isHide = false;
		
		if(continueCallBack != null && continueCallBack(true))
		{
			Closed();
		}
	}

	private void OnContinuePopCloseCallBack(object obj)
	{
		isHide = false;
		MoveIn();
	}
}
