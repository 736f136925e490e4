/*
 * Confirms evolving targetVO with the items in upgradeList. Open shows the points the item will
 * have, the coin cost colored by affordability, and its current points as a second bar. OK sends
 * the upgrade request, unbinding the button until the reply comes. On success the view moves out,
 * calls onOK and raises update and analytics events. On failure it alerts and rebinds the button.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEvolveConfirm : UIContainer {
	public GUIController.BtnCallBack onOK;
	public GameObject okObject;
	public UILabel nameLab;
	public UILabel levelLab;
	public UILabel ptLab;
	public UILabel countLab;
	public UISlider expSlider;
	public UISprite iconSprite;
	public UserWeaponVO targetVO;
	public List<APIVO.UpgradeItemChild> upgradeList;
	public int evolvePTs;
	public int evolveCoins;

	#region API
	
	void Awake()
	{
		this.Init ();
	}
	
	public override void Init ()
	{
		base.Init ();

		AddButtonMessage (okObject, "OnOKTap");
	}
	
	public override void Open ()
	{
		base.Open ();

		nameLab.text = targetVO.whole_name;
		levelLab.text = targetVO.whole_level;
		// The text is capped at the required points. For example, 40 held plus 80 added against
		// 100 needed shows "100/100".
		if(targetVO.item_point + evolvePTs > targetVO.current_evolve_pt)
		{
			ptLab.text = targetVO.current_evolve_pt+ "/" + targetVO.current_evolve_pt;
		}else
		{
			ptLab.text = (targetVO.item_point + evolvePTs)+ "/" + targetVO.current_evolve_pt;
		}
		// The slider value is not capped; in the example above it is 1.2.
		expSlider.sliderValue = (float)(targetVO.item_point + evolvePTs)/(float)targetVO.current_evolve_pt;

		countLab.text = evolveCoins.ToString ();

		// Green when the balance covers the cost, including an exact match.
		if(Global.UserData.coin>=evolveCoins)
		{
			countLab.color = Color.green;
		}else{
			countLab.color = Color.red;
		}

		// The second bar shows only the points already held, scaled to a 646-wide bar. For
		// example, 50 of 100 gives a width of 323.
		if (targetVO.item_point > 0) {
			expSlider.transform.FindChild ("Foreground2").gameObject.SetActive(true);

			expSlider.transform.FindChild ("Foreground2").localScale = new Vector3 (646f * targetVO.item_point / targetVO.current_evolve_pt, 24, 1);
		} else {
			expSlider.transform.FindChild ("Foreground2").gameObject.SetActive(false);
		}
		
		UFactory.BindItemAtlas (iconSprite, targetVO.Item);


		this.MoveIn ();
	}
	
	public override void Closed ()
	{
		base.Closed ();
		// The view destroys itself on close, so every confirmation is a new instance.
		Destroy (gameObject);
	}

	protected override void OnMoveInFinish(UITweener tweener)
	{
		base.OnMoveInFinish (tweener);
		if(Global.UserData.tutorial>7){
			TutorialController.Instance.OnDo ("tutorial_evolve_confirm_open");
		}
	}
	
	public void OnOKTap()
	{
		if(Global.UserData.coin >= evolveCoins)
		{
			GUIController.Instance.OnLoadingOpen();
			// Unbound so repeated taps cannot send duplicate upgrade requests.
			RemoveButtonMessage (okObject);
			GameAPI.UpgradeItem (targetVO.item_id,upgradeList,OnEvolve_CallBack);

		}else{
			AlertTip(L("alertNoCoin"));
		}

	}

	/// <summary>
	/// Code 1015 gets the no-coin alert, and other errors a server alert. Success returns early and
	/// leaves the button unbound because the view is leaving.
	/// </summary>
	void OnEvolve_CallBack(APIInfo info)
	{
		GUIController.Instance.OnLoadingClose ();
		if (info.code == 0) {
			this.MoveOut ();
			if (onOK != null) {
				onOK.Invoke (null);
			}
			SendEvent("update_user_data");
			SendEvent ("evolve_weapon");

			// The analytics label embeds rarity and level; for example, rarity 4 at level 2 gives
			// weapon_4_2.
			switch(targetVO.Item.iType)
			{
			case 1:
				if(Global.isNewuser)
					GAIState.Send("evolve","NU_weapon_%raity%_%number%".Replace("%raity%",targetVO.Item.Rarity.ToString()).Replace("%number%",targetVO.item_level.ToString()));
				GAIState.Send("evolve","weapon_%raity%_%number%".Replace("%raity%",targetVO.Item.Rarity.ToString()).Replace("%number%",targetVO.item_level.ToString()));
				break;
			case 2:
				if(Global.isNewuser)
					GAIState.Send("evolve","NU_accessory_%raity%_%number%".Replace("%raity%",targetVO.Item.Rarity.ToString()).Replace("%number%",targetVO.item_level.ToString()));
				GAIState.Send("evolve","accessory_%raity%_%number%".Replace("%raity%",targetVO.Item.Rarity.ToString()).Replace("%number%",targetVO.item_level.ToString()));
				break;
			case 3:
				if(Global.isNewuser)
					GAIState.Send("evolve","NU_dress_%raity%_%number%".Replace("%raity%",targetVO.Item.Rarity.ToString()).Replace("%number%",targetVO.item_level.ToString()));
				GAIState.Send("evolve","dress_%raity%_%number%".Replace("%raity%",targetVO.Item.Rarity.ToString()).Replace("%number%",targetVO.item_level.ToString()));
				break;
			}
			return;

		} else if (info.code == 1015) {
			AlertTip(L("alertNoCoin"));
		} else {
			Alert(AlertType.ServerError, info);
		}
		// Rebound after any failure so the player can retry.
		AddButtonMessage (okObject, "OnOKTap");
	}
	#endregion
}
