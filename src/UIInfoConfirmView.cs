/*
 * Shows a pre-battle confirmation panel for one rank: the player's hero, up to four followers and
 * a helper as portraits, both sides' AP, HP, princess effect and equipped items, the rank's stars
 * and any double-reward notice. Init builds six portrait slots and caches label references once.
 * Open must run after rankId and helperVO are set, since it resolves rankVO and then calls
 * UpdateData, which reads both. UpdateData rebuilds the item and skill widgets on every call,
 * destroying the previous ones first. Tapping fight passes helperVO to onOver, and closing passes
 * null to it.
 */
using System;

using UnityEngine;
using Random = UnityEngine.Random;

public class UIInfoConfirmView : UIContainer {
	/// <summary>
	/// Result callback: receives helperVO from the fight button, or null when the panel closes.
	/// </summary>
	public GUIController.OnOverDelegate onOver;
	
	public GameObject fightObject;
	public GameObject playObject;
	public GameObject myInfoObject;
	public GameObject helperInfoObject;
	public UISprite myBGSprite;
	public UISprite helperBGSprite;
	public UISprite star1Sprite;
	public UISprite star2Sprite;
	public UISprite star3Sprite;
	public GameObject myBtnObject;
	public GameObject helperBtnObject;
	public GameObject followerBtnObject;
	public UILabel nameLab;
	public UILabel battleInfoLab;
	
	private UILabel myAPLab;
	private UILabel myHPLab;
	private UILabel myEffectLab;

	private UILabel helperAPLab;
	private UILabel helperHPLab;
	private UILabel helperEffectLab;
	
	private GameObject myWeaponObject;
	private GameObject myAcceObject;
	private GameObject myPrincessObject;
	private GameObject mySkillObject;
	
	private GameObject helperWeaponObject;
	private GameObject helperAcceObject;
	private GameObject helperPrincessObject;
	private GameObject helperSkillObject;
	
	/// <summary>
	/// Helper chosen by the caller; it must be set before Open, because UpdateData reads its stats
	/// and equipment directly.
	/// </summary>
	public UserInfoVO helperVO;
	/// <summary>
	/// Rank shown in the panel; Open turns it into rankVO through GameConfig.GetRankById.
	/// </summary>
	public int rankId;
	
	private RankVO rankVO;
	
	public GameObject popupObject;
	public GameObject helpTipsObject;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		AddTitle(L("TitleBattleConfirm"));
		
		base.Init();
		
		// Each of the six numbered children of playObject gets one UIUserImage instance, which
		// UpdateData later fetches as child 0 of that slot.
		for (int i=1; i<=6; ++i) {
			Transform tr = playObject.transform.FindChild(i.ToString());
			
			GameObject obj = CreateGameObject("UI/UIUserImage");
			obj.transform.parent = tr;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}
		
		// Labels are looked up by child name once here, so UpdateData can run repeatedly without
		// searching again.
		myAPLab = myInfoObject.transform.FindChild("AP").GetComponent<UILabel>();
		myHPLab = myInfoObject.transform.FindChild("HP").GetComponent<UILabel>();
		myEffectLab = myInfoObject.transform.FindChild("Effect").GetComponent<UILabel>();
		
		helperAPLab = helperInfoObject.transform.FindChild("AP").GetComponent<UILabel>();
		helperHPLab = helperInfoObject.transform.FindChild("HP").GetComponent<UILabel>();
		helperEffectLab = helperInfoObject.transform.FindChild("Effect").GetComponent<UILabel>();
		
		AddButtonMessage(myBtnObject, "OnMyBtnTap");
		AddButtonMessage(helperBtnObject, "OnHelperBtnTap");
		AddButtonMessage(followerBtnObject, "OnFollowerBtnTap");
	}
	
	public override void Open() {
		base.Open();
		AddButtonMessage(fightObject, "OnTap");
		
		// rankVO must be resolved before UpdateData, which reads its isBoat, Area, Stage, StageId
		// and Number.
		rankVO = GameConfig.GetRankById(rankId);
		UpdateData();
		
		// The body is hidden and MoveIn is invoked by name 0.1 seconds later, so the panel's data
		// is already filled in when the entry animation starts.
		bodyObject.SetActive(false);
		Invoke("MoveIn", 0.1f);
		
		// 副本加倍
		if (UTools.InArray(rankVO.StageId, Global.UserData.bonus_stage.coin_stage)) {
			battleInfoLab.text = L("labDoubleCoins");
		} else if (UTools.InArray(rankVO.StageId, Global.UserData.bonus_stage.chest_stage)) {
			battleInfoLab.text = L("labDoubleChests");
		}
	}
	
	public override void UpdateData() {
		base.UpdateData();
		
		// player
		for (int i=1; i<=6; ++i) {
			Transform tr = playObject.transform.FindChild(i.ToString()).GetChild(0);
			UIUserImage comp = tr.GetComponent<UIUserImage>();
			
			switch (i) {
			case 1:
				comp.cid = Global.UserData.hero_id;
				comp.level = Global.UserData.level;
				break;
			case 2:
			case 3:
			case 4:
			case 5:
				UserFollowerVO followerVO = Global.UserData.GetFollowerByOrder(i - 1);
				if (followerVO != null) {
					comp.cid = followerVO.follower_id;
					comp.level = followerVO.follower_level;
				}
				break;
			case 6:
				if (helperVO != null) {
					comp.cid = helperVO.hero_id;
					comp.level = helperVO.level;
				}
				break;
			}
			
			comp.UpdateData();
		}
		
		myAPLab.text = Global.UserData.user_value.ap_total.ToString();
		myHPLab.text = Global.UserData.user_value.hp_total.ToString();
		myEffectLab.text = Global.UserData.PrincessEffect;
		
		helperAPLab.text = helperVO.ap.ToString();
		helperHPLab.text = helperVO.hp.ToString();
		helperEffectLab.text = helperVO.PrincessEffect;
		
		if (rankVO.isBoat) {
			nameLab.text = L("labBoat");
		} else {
			// The area name is followed by the localized labBattleNumber text with %num% replaced;
			// for example, Stage.Number 3 puts 3 in place of %num%.
			nameLab.text = rankVO.Area.Name + L("labBattleNumber").Replace("%num%", rankVO.Stage.Number.ToString());
		}
		
		// Item
		if (myWeaponObject != null) {
			Destroy(myWeaponObject);
		}
		
		myWeaponObject = CreateGameObject("UI/UIUserItem");
		myWeaponObject.transform.parent = myInfoObject.transform.FindChild("Weapon");
		myWeaponObject.transform.localPosition = Vector3.zero;
		myWeaponObject.transform.localScale = Vector3.one;
		
		UIUserItem item = myWeaponObject.GetComponent<UIUserItem>();
		item.vo = Global.UserData.user_equiped.weapon;
		item.UpdateData();
		
		if (myAcceObject != null) {
			Destroy(myAcceObject);
		}
		
		myAcceObject = CreateGameObject("UI/UIUserItem");
		myAcceObject.transform.parent = myInfoObject.transform.FindChild("Weapon");
		// Weapon, accessory, princess and skill are laid out 150 units apart on x: 0, 150, 300 and
		// 450.
		myAcceObject.transform.localPosition = Vector3.zero + new Vector3(150.0f, 0.0f, 0.0f);
		myAcceObject.transform.localScale = Vector3.one;
		
		item = myAcceObject.GetComponent<UIUserItem>();
		item.vo = Global.UserData.user_equiped.acce;
		item.UpdateData();
		
		if (myPrincessObject != null) {
			Destroy(myPrincessObject);
		}
		
		myPrincessObject = CreateGameObject("UI/UIUserItem");
		myPrincessObject.transform.parent = myInfoObject.transform.FindChild("Weapon");
		myPrincessObject.transform.localPosition = Vector3.zero + new Vector3(300.0f, 0.0f, 0.0f);
		myPrincessObject.transform.localScale = Vector3.one;
		
		item = myPrincessObject.GetComponent<UIUserItem>();
		item.vo = Global.UserData.user_equiped.princess;
		item.UpdateData();
		
		if (mySkillObject != null) {
			Destroy(mySkillObject);
		}
		
		mySkillObject = CreateGameObject("UI/UIUserItemSkill");
		mySkillObject.transform.parent = myInfoObject.transform.FindChild("Weapon");
		mySkillObject.transform.localPosition = Vector3.zero + new Vector3(450.0f, 0.0f, 0.0f);
		mySkillObject.transform.localScale = Vector3.one;
		
		UIUserItemSkill skill = mySkillObject.GetComponent<UIUserItemSkill>();
		// The skill widget is driven by the job from the hero's character config, plus the hero's
		// skill level and the user's uid, rather than by an item VO.
		skill.job = GameConfig.GetCharacterById(Global.UserData.hero_id).Job;
		skill.skill_level = Global.UserData.Hero.hero_skill_level;
		skill.uid = Global.UserData.uid;
		skill.UpdateData();
		
		if (helperWeaponObject != null) {
			Destroy(helperWeaponObject);
		}
		
		// The helper row mirrors the player's row but reads weapon, acce, princess, skill level
		// and uid directly from helperVO.
		helperWeaponObject = CreateGameObject("UI/UIUserItem");
		helperWeaponObject.transform.parent = helperInfoObject.transform.FindChild("Weapon");
		helperWeaponObject.transform.localPosition = Vector3.zero;
		helperWeaponObject.transform.localScale = Vector3.one;
		
		UIUserItem helperItem = helperWeaponObject.GetComponent<UIUserItem>();
		helperItem.vo = helperVO.weapon;
		helperItem.UpdateData();
		
		if (helperAcceObject != null) {
			Destroy(helperAcceObject);
		}
		
		helperAcceObject = CreateGameObject("UI/UIUserItem");
		helperAcceObject.transform.parent = helperInfoObject.transform.FindChild("Weapon");
		helperAcceObject.transform.localPosition = Vector3.zero + new Vector3(150.0f, 0.0f, 0.0f);
		helperAcceObject.transform.localScale = Vector3.one;
		
		helperItem = helperAcceObject.GetComponent<UIUserItem>();
		helperItem.vo = helperVO.acce;
		helperItem.UpdateData();
			
		if (helperPrincessObject != null) {
			Destroy(helperPrincessObject);
		}
		
		helperPrincessObject = CreateGameObject("UI/UIUserItem");
		helperPrincessObject.transform.parent = helperInfoObject.transform.FindChild("Weapon");
		helperPrincessObject.transform.localPosition = Vector3.zero + new Vector3(300.0f, 0.0f, 0.0f);
		helperPrincessObject.transform.localScale = Vector3.one;
		
		helperItem = helperPrincessObject.GetComponent<UIUserItem>();
		helperItem.vo = helperVO.princess;
		helperItem.UpdateData();
		
		if (helperSkillObject != null) {
			Destroy(helperSkillObject);
		}
		
		helperSkillObject = CreateGameObject("UI/UIUserItemSkill");
		helperSkillObject.transform.parent = helperInfoObject.transform.FindChild("Weapon");
		helperSkillObject.transform.localPosition = Vector3.zero + new Vector3(450.0f, 0.0f, 0.0f);
		helperSkillObject.transform.localScale = Vector3.one;
		
		UIUserItemSkill helperSkill = helperSkillObject.GetComponent<UIUserItemSkill>();
		helperSkill.job = GameConfig.GetCharacterById(helperVO.hero_id).Job;
		helperSkill.skill_level = helperVO.hero_skill_level;
		helperSkill.uid = helperVO.uid;
		helperSkill.UpdateData();
		
		// Stars come from the user's stage record. mission holds one string per rank, indexed by
		// the rank's Number minus 1, and its first three characters drive the three stars: "0"
		// gives dark and any other character gives lit. For example, Number 2 reads mission[1],
		// and "101" lights stars 1 and 3. With no stage record, the sprites keep their current
		// names.
		UserStageVO userStage = Global.UserData.GetUserStage(rankVO.StageId);
		if (userStage != null) {
			string missinString = userStage.mission[rankVO.Number - 1];
			string missin1 = missinString.Substring(0, 1);
			string missin2 = missinString.Substring(1, 1);
			string missin3 = missinString.Substring(2, 1);
			
			if (missin1 == "0") {
				star1Sprite.spriteName = "StarDark";
			} else {
				star1Sprite.spriteName = "StarLight";
			}
			if (missin2 == "0") {
				star2Sprite.spriteName = "StarDark";
			} else {
				star2Sprite.spriteName = "StarLight";
			}
			if (missin3 == "0") {
				star3Sprite.spriteName = "StarDark";
			} else {
				star3Sprite.spriteName = "StarLight";
			}
		}
		
		// The popup shows only when the tutorial value is above 7, the same threshold that gates
		// the hero-detail buttons.
		if (Global.UserData.tutorial > 7) {
			popupObject.SetActive(true);
		} else {
			popupObject.SetActive(false);
		}
		
		// The tip shows when any of the equipped weapon, accessory or princess has max_flg equal
		// to 1.
		if (Global.UserData.user_equiped.weapon.max_flg == 1
			|| Global.UserData.user_equiped.acce.max_flg == 1
			|| Global.UserData.user_equiped.princess.max_flg == 1) {
			helpTipsObject.SetActive(true);
		} else {
			helpTipsObject.SetActive(false);
		}
	}
	
	public override void Closed() {
		base.Closed();
		
		// 保护机制
		if (onOver != null) {
			onOver(null);
		}
		
		// GUIController is notified after onOver has received null.
		GUIController.Instance.OnInfoConfirmClose();
	}
	
	void OnTap() {
		if (onOver != null) {
			// CurrentStageInfo is cleared only when a callback is set, just before the helper is
			// handed to it.
			Global.CurrentStageInfo = null;
			onOver(helperVO);
		}
	}
	
	/// <summary>
	/// Hero details open only when the tutorial value is above 7; this button passes the result of
	/// GameAPI.LoadingMyInfo.
	/// </summary>
	void OnMyBtnTap() {
		if (Global.UserData.tutorial > 7) {
			GUIController.Instance.OnHeroOpen(GameAPI.LoadingMyInfo());
		}
	}
	
	/// <summary>
	/// Same tutorial gate as OnMyBtnTap, but it shows the helper's details from helperVO.
	/// </summary>
	void OnHelperBtnTap() {
		if (Global.UserData.tutorial > 7) {
			GUIController.Instance.OnHeroOpen(helperVO);
		}
	}
	
	/// <summary>
	/// The follower view opens with no tutorial check.
	/// </summary>
	void OnFollowerBtnTap() {
		GUIController.Instance.OnFollowerOpen();
	}
}
