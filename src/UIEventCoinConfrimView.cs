/*
 * Confirms a coin-priced event battle for rankId. UpdateData fills label templates captured at
 * Init with the character name, the event note and the weekday, then shows the coin balance and
 * the battle cost. An OK tap checks coins, then opens helper choice, first fetching helpers from
 * the server when fewer than six are available.
 */
using UnityEngine;

public class UIEventCoinConfrimView : UIContainer {
	
	public GameObject okObject;
	public UILabel info1Lab;
	public UILabel info2Lab;
	public UILabel info3Lab;
	public UILabel costLab;
	public UILabel totalLab;
	string info1Str;
	string info2Str;
	string info3Str;

	public int rankId;
	
	#region API
	
	void Awake()
	{
		Init ();
	}
	
	public override void Init ()
	{
		base.Init ();
		// Templates are kept once, so each UpdateData replaces placeholders in the original text.
		info1Str = info1Lab.text;
		info2Str = info2Lab.text;
		info3Str = info3Lab.text;

		AddButtonMessage (okObject, "OnOkTap");
	}
	
	public override void Open ()
	{
		base.Open ();

		this.UpdateData ();

		this.MoveIn ();
	}
	
	public override void Closed ()
	{
		base.Closed ();
		GUIController.Instance.OnEventCoinClose ();

	}

	public override void UpdateData()
	{
		base.UpdateData ();
		RankVO rankVO = GameConfig.GetRankById (rankId);
		EventVO eventVO = GameConfig.GetEventByStageId (rankVO.StageId);
		CharacterVO characterVO = GameConfig.GetCharacterById (eventVO.FollowerLimit);
		// When there is no character, the name placeholder is blanked.
		if (characterVO != null) {
			info1Lab.text = info1Str.Replace ("%name%", characterVO.JobVO.Name).Replace ("%note%", eventVO.Note);
		}else{
			info1Lab.text = info1Str.Replace ("%name%", string.Empty).Replace ("%note%", eventVO.Note);
		}

		info2Lab.text = info2Str.Replace ("%day%", UTime.WeekDayName ());

		// Outside area 201, only the note is shown.
		if(rankVO.Stage.AreaId != 201)
		{
			info1Lab.text = eventVO.Note;
			info3Lab.text = string.Empty;
			info2Lab.text = string.Empty;
		}
		totalLab.text = Global.UserData.coin.ToString ();
		costLab.text = (Global.matketEvent.battleCost.GetValue (rankVO.CostCoins)).ToString ();
	}

	void OnOkTap()
	{
		RankVO rankVO = GameConfig.GetRankById (rankId);
		// Needs strictly more coins than the cost. A balance equal to the cost raises the no-coin
		// alert.
		if(Global.UserData.coin > Global.matketEvent.battleCost.GetValue (rankVO.CostCoins))
		{
			if(Global.UserData.GetAvailableHelpers().Count<6)
			{
				GUIController.Instance.OnLoadingOpen();
				GameAPI.HelperList (OnHelperList_CallBack);
			}else{
				GUIController.Instance.OnChooseHelperOpen(rankId, 0);
				this.MoveOut();
			}

		}else{
			Alert(L("alertNoCoin"));
		}

	}

	/// <summary>
	/// The loading overlay opened in OnOkTap is closed on both success and error.
	/// </summary>
	void OnHelperList_CallBack(APIInfo info)
	{
		if (info.code == 0) {

			GUIController.Instance.OnChooseHelperOpen(rankId, 0);
			this.MoveOut();
		} else {
			Alert (AlertType.ServerError, info);
		}
		
		GUIController.Instance.OnLoadingClose ();

	}

	#endregion
}
