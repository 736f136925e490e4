/*
 * Shows a player's hero or princess profile with stats, equipment and skill slots and a rotatable
 * 3D model, for the local player or another user given in vo. Open records the equipped weapon,
 * accessory and princess ids, and Closed compares them to tell GUIController whether anything
 * changed. Slot taps and the play and stats buttons act only when vo is the local player.
 * Horizontal drags of the first finger rotate the visible model, and the update_user_data and
 * weapon_selected events refresh the display.
 */
using UnityEngine;

public class UIHeroView : UIContainer
{
	public GameObject playObject;
	public GameObject heroObject;
	public GameObject princessObject;
	public GameObject heroInfoObject;
	public GameObject princessInfoObject;
	public GameObject heroBtnObject;
	public GameObject typeObject;
	public UILabel nickNameLab;
	public UILabel nameLab;
	public UILabel apLab;
	public UILabel hpLab;
	public UILabel levelLab;
	public UILabel expLab;
	public UISlider expSlider;
	public UISprite roleSprite;
	public UISprite backgroundSprite;
	
	GameObject equip1Object;
	GameObject equip2Object;
	GameObject equip3Object;
	GameObject skillObject;
	
	GameObject heroModelObject;
	GameObject princessModelObject;
	
	public GameObject heroEquipmentObject;
	public GameObject princessEquipmentObject;
	
	GameObject valueInfoObject;
	/// <summary>
	/// Must be set before Open; UpdateData replaces it with fresh data when it is the local player.
	/// </summary>
	public UserInfoVO vo;
	/// <summary>
	/// 0 shows the hero side, 1 the princess side.
	/// </summary>
	public int currentType = 0;
	
	Vector2 lastFingerPos = Vector2.zero;
	
	/// <summary>
	/// Set to true in Closed when any recorded id differs; it is only ever set to true.
	/// </summary>
	bool isChangeWeapon;
	int recordWeaponId;
	int recordAcceId;
	int recordPrincessId;

	void Awake()
	{
		Init();	
	}
	
	public override void Init ()
	{
		AddTitle(L("TitleHero"));
		
		base.Init();
		
		RegistEvents();
		
		AddButtonMessage(playObject, "OnPlayTap");
		AddButtonMessage(typeObject, "OnTypeChange");
		AddButtonMessage(heroBtnObject, "OnValueInfoTap");
		heroEquipmentObject = heroInfoObject.transform.FindChild("Equipment").gameObject;
		princessEquipmentObject = princessInfoObject.transform.FindChild("Equipment").gameObject;
		
		equip1Object = CreateGameObject("UI/UIUserEquipment");
		equip1Object.transform.parent = heroEquipmentObject.transform;
		equip1Object.transform.localPosition = Vector3.zero;
		AddButtonMessage(equip1Object, "OnEquip1Tap");
		
		equip2Object = CreateGameObject("UI/UIUserEquipment");
		equip2Object.transform.parent = heroEquipmentObject.transform;
		// The hero panel stacks its slots 115 units apart: weapon at 0, accessory at -115, skill
		// at -230. The princess slot sits alone in its own panel.
		equip2Object.transform.localPosition = Vector3.zero - new Vector3(0, 115 , 0);
		AddButtonMessage(equip2Object, "OnEquip2Tap");
		
		equip3Object = CreateGameObject("UI/UIUserEquipment");
		equip3Object.transform.parent = princessEquipmentObject.transform;
		equip3Object.transform.localPosition = Vector3.zero;
		AddButtonMessage(equip3Object, "OnEquip3Tap");
		
		skillObject = CreateGameObject("UI/UIUserSkill");
		skillObject.transform.parent = heroEquipmentObject.transform;
		skillObject.transform.localPosition = Vector3.zero - new Vector3(0, 115 , 0) * 2;
		AddButtonMessage(skillObject, "OnSkillTap");
		
	}
	
	/// <summary>
	/// Calls Closed directly instead of the base close handler.
	/// </summary>
	public override void OnCloseTap ()
	{
		Closed();
	}

	#region public
	
	public override void Open()
	{
		base.Open();
		
		// A snapshot of what is equipped at open, compared in Closed.
		recordWeaponId = Global.UserData.user_equiped.weapon_id;
		recordAcceId = Global.UserData.user_equiped.acce_id;
		recordPrincessId = Global.UserData.user_equiped.princess_id;
		
		currentType = 0;
		typeObject.GetComponentInChildren<UISprite>().spriteName = "PrincessBtn";
		playObject.SetActive(false);
		UpdateData();
		UpdateType();
		// The GUI camera's culling mask is set to 257 while this screen is open, and Closed sets
		// it to 256.
		Global.GUICamera.cullingMask = 257;
		
		TutorialController.Instance.OnDo("tutorial_hero_open");
		
		// The models load 0.1 seconds later, not during Open itself.
		Invoke("Load3DModel", 0.1f);
	}
	
	

	#endregion
	

	
	#region protected
	public override void Closed()
	{
		
		
		base.Closed();
		// Drag handlers are removed here as well as in OnDisable; removing a handler that is not
		// attached is harmless for C# events.
		FingerGestures.OnFingerMoveBegin -= OnFingerMoveBegin;
		FingerGestures.OnFingerMove -= OnFingerMove;
		Global.GUICamera.cullingMask = 256;
		if(recordWeaponId != Global.UserData.user_equiped.weapon_id 
		   || recordAcceId != Global.UserData.user_equiped.acce_id
		   || recordPrincessId != Global.UserData.user_equiped.princess_id)
		{
			isChangeWeapon = true;
		}
		
		// Reports the viewed uid and whether the equipment changed.
		GUIController.Instance.OnHeroClose(vo.uid, isChangeWeapon);
		
		
	}
	public override void UpdateData ()
	{
		base.UpdateData ();

		// For the local player, the stats come from GameAPI.LoadingMyInfo rather than from the vo
		// passed in.
		if(vo.uid == Global.UserData.uid)
		{
			vo = GameAPI.LoadingMyInfo();
		}
		
		nickNameLab.text = vo.Title;
		nameLab.text = vo.name;
		apLab.text = vo.ap.ToString();
		hpLab.text = vo.hp.ToString();
		levelLab.text = vo.level.ToString();
		// Progress within the current level: 30 exp with a level Xp of 120 fills the slider to
		// 0.25. The float casts matter, since integer division would give 0.
		expSlider.sliderValue = (float)vo.exp / (float)GameConfig.GetLevelingByLevel(vo.level).Xp;
		expLab.text = vo.exp.ToString() + "/" + GameConfig.GetLevelingByLevel(vo.level).Xp.ToString();
		roleSprite.spriteName = vo.hero_id.ToString();
			
		UIUserEquipment equip1 = equip1Object.GetComponent<UIUserEquipment>();
		equip1.vo = vo.weapon;
		// Each slot hides its extra controls on other players' profiles and shows them for the
		// local player.
		if(vo.uid == Global.UserData.uid)
		{
			equip1.hideMore = false;
		}
		else
		{
			equip1.hideMore = true;
		}
		// Equipment slots refresh through Init, the skill slot through UpdateData.
		equip1.Init();
		
		UIUserEquipment equip2 = equip2Object.GetComponent<UIUserEquipment>();
		equip2.vo = vo.acce;
		if(vo.uid == Global.UserData.uid)
		{
			equip2.hideMore = false;
		}
		else
		{
			equip2.hideMore = true;
		}
		equip2.Init();
		

		
		UIUserEquipment equip3 = equip3Object.GetComponent<UIUserEquipment>();
		equip3.vo = vo.princess;
		if(vo.uid == Global.UserData.uid)
		{
			equip3.hideMore = false;
		}
		else
		{
			equip3.hideMore = true;
		}
		equip3.Init();
		
		UIUserSkill skill = skillObject.GetComponent<UIUserSkill>();
		skill.userVO = vo;
		if(vo.uid == Global.UserData.uid)
		{
			skill.hideMore = false;
		}
		else
		{
			skill.hideMore = true;
		}
		
		skill.UpdateData();
	}
	#endregion
	
	/// <summary>
	/// Replaces any existing models, so repeated calls after weapon changes leave one of each.
	/// </summary>
	void Load3DModel()
	{
		if(heroModelObject != null)
		{
			Destroy(heroModelObject);
		}
		heroModelObject = UFactory.CreateHeroAvatar(vo.hero_id, vo.weapon_id);
		heroModelObject.transform.parent = heroObject.transform;
		heroModelObject.transform.localPosition = new Vector3(0, 0, 200);
		heroModelObject.transform.localScale = Vector3.one * 650;
		
		if(princessModelObject != null)
		{
			Destroy(princessModelObject);
		}
		princessModelObject = UFactory.CreateQueenAvatar(vo.princess_id);
		princessModelObject.transform.parent = princessObject.transform;
		princessModelObject.transform.localPosition = new Vector3(0, 0, 200);
		princessModelObject.transform.localScale = Vector3.one * 550;
	}
	
	#region events
	void OnPlayTap()
	{
		
		if(vo.uid == Global.UserData.uid)
		{
			GUIController.Instance.OnDemonstrateOpen(Global.UserData.hero_id, Global.UserData.Hero.hero_skill_level, null, false);
		}
	}
	
	void UpdateType()
	{
		if(currentType == 0)
		{
			heroObject.SetActive(true);
			princessObject.SetActive(false);
			heroInfoObject.SetActive(true);
			princessInfoObject.SetActive(false);
			titleObject.GetComponent<UITitle>().UpdateTitle(L("TitleHero"));
		}
		else
		{
			heroObject.SetActive(false);
			princessObject.SetActive(true);
			heroInfoObject.SetActive(false);
			princessInfoObject.SetActive(true);
			titleObject.GetComponent<UITitle>().UpdateTitle(L("TitlePrincess"));
		}
	}
	
	void OnValueInfoTap()
	{
		if(vo.uid == Global.UserData.uid && valueInfoObject == null)
		{
			valueInfoObject = UIGameRoot.Add("UI/UIValueInfo");
			UIValueInfoView script = valueInfoObject.GetComponent<UIValueInfoView>();
			script.Open();
		}
	}

	public void OnEquip1Tap()
	{
		if(vo.uid == Global.UserData.uid)
		{
			GUIController.Instance.OnEquipmentOpen(1);
		}
	}
	
	public void OnEquip2Tap()
	{
		if(vo.uid == Global.UserData.uid)
		{
			GUIController.Instance.OnEquipmentOpen(2);
		}
	}
	
	public void OnEquip3Tap()
	{
		if(vo.uid == Global.UserData.uid)
		{
			GUIController.Instance.OnEquipmentOpen(3);
		}
	}
	
	public void OnSkillTap()
	{
		if(vo.uid == Global.UserData.uid)
		{
			GUIController.Instance.OnSkillUpgradeOpen();
		}
	}

	/// <summary>
	/// Toggles between the two sides; the button then shows the other side's sprite and label.
	/// </summary>
	public void OnTypeChange()
	{
		if(currentType == 0)
		{
			typeObject.GetComponentInChildren<UISprite>().spriteName = "HeroBtn";
			typeObject.GetComponentInChildren<UILabel>().text = L("labHeroEquipment");
			currentType = 1;
			playObject.SetActive(false);

		}
		else
		{
			typeObject.GetComponentInChildren<UISprite>().spriteName = "PrincessBtn";
			typeObject.GetComponentInChildren<UILabel>().text = L("btnPrincess");
			currentType =0;
			playObject.SetActive(false);
		}

		UpdateType();
	}

	#endregion	
	
	#region events edit

    /// <summary>
    /// Records the start position only for the first finger and only while no equipment screen is
    /// open.
    /// </summary>
    void OnFingerMoveBegin(int fingerIndex, Vector2 fingerPos)
    {
		if(GUIController.Instance.equipmentObject == null && fingerIndex == 0)
		{
			lastFingerPos = fingerPos;
		}
    }

    void OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
		if(GUIController.Instance.equipmentObject == null && fingerIndex == 0)
		{
			if(currentType == 0)
			{
				if(heroModelObject != null)
				{
					// The yaw equals the horizontal change in degrees: moving from x 100 to x 90
					// rotates by +10.
					heroModelObject.transform.Rotate(new Vector3(0, lastFingerPos.x - fingerPos.x, 0));
				}
			}
			else
			{
				if(princessModelObject != null)
				{
					princessModelObject.transform.Rotate(new Vector3(0, lastFingerPos.x - fingerPos.x, 0));
				}
			}
			// Stored on every move, so each rotation uses only the change since the previous
			// event.
			lastFingerPos = fingerPos;
		}
    }
    /// <summary>
    /// Drag handlers are attached whenever the object becomes active and detached when it goes
    /// inactive.
    /// </summary>
    void OnEnable()
    {
        FingerGestures.OnFingerMoveBegin += OnFingerMoveBegin;
        FingerGestures.OnFingerMove += OnFingerMove;
    }

    void OnDisable()
    {
        FingerGestures.OnFingerMoveBegin -= OnFingerMoveBegin;
        FingerGestures.OnFingerMove -= OnFingerMove;
    }
	#endregion
	
	private void RegistEvents()
	{
		AddListener("update_user_data", _OnUpdateDataInfo);
		AddListener("weapon_selected", _OnWeaponSelected);
	}
	
	/// <summary>
	/// A new weapon also changes the hero model, so the models are rebuilt after the stats.
	/// </summary>
	private void _OnWeaponSelected(object obj)
	{
		UpdateData();
		Load3DModel();
	}
	
	private void _OnUpdateDataInfo(object obj)
	{
		UpdateData();	
	}
}
