/*
 * Runs the equipment screen for one slot kind, chosen by weaponInitIndex (1, 2 or 3). The screen
 * has a panel for the item now equipped, a horizontally paged grid of owned items, and a detail
 * area for the tapped item. Open rebuilds the panel and the grid from Global.UserData and then
 * slides the body in. After the move-in, a CheckMyEquipment poll keeps the panel and the max-bonus
 * labels in step with the centered page. Taps bind item details through OnWeaponInfoBind, and
 * OnEquip writes the choice back to Global.UserData. The finger drag handlers lock each drag to
 * one axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEquipmentView : UIContainer {

	/// <summary>
	/// The axis the current drag is locked to. It stays None until OnDragMove decides.
	/// </summary>
	public enum FingerDirection
	{
		None,
		Horizontal,
		Vertical
	}

	public GameObject weaponContentObject;
	/// <summary>
	/// The same value is passed to GetUserWeapons in InitWeapon and selects which equipped id and
	/// which bonus row the rest of the class reads.
	/// </summary>
	public int weaponInitIndex;//1:武器 2:饰品 3:礼装
	public UILabel nameLab;
	public UILabel info1Lab;
	public UILabel info2Lab;
	public UILabel info3Lab;
	public UILabel princessLab;
	public UISprite icon1Sprite;
	public UISprite icon2Sprite;
	public GameObject expObject;
	public GameObject starsObject;
	public GameObject equipBtnObject;
	public GameObject maxPlusObject;
	GameObject weaponGridObject;
	UIDraggablePanel weaponContentPanel;
	UIScrollList scrollList;
	GameObject[] weaponDragList;
	/// <summary>
	/// Jagged array rebuilt by InitWeapon: the first index is the page (one per list returned by
	/// GetUserWeapons), the second is the item's position on that page.
	/// </summary>
	public GameObject[][] weaponsObjectList;
	UserWeaponVO targetWeaponVO;
	GameObject star1Object;
	GameObject star2Object;
	GameObject star3Object;
	GameObject star4Object;
	GameObject star5Object;
	GameObject myEquipmentObject;
	UIUserWeapon currentCheckWeapon;
	/// <summary>
	/// Indexed by the type argument of OnCheckEquipment, so that type must be 0 to 2. A fresh array
	/// is made on every Open.
	/// </summary>
	UIUserWeapon[] currentEquipments;
	/// <summary>
	/// Page index of the list whose weapon kind matches the equipped weapon, used to scroll to it
	/// after move-in. It stays 0 when no page matches.
	/// </summary>
	int targetBindIndex = 0;
	/// <summary>
	/// Atlas id handled by the last CheckMyEquipment poll. It starts at 0, so the first poll always
	/// does its work.
	/// </summary>
	int lastTargetAtlas = 0;

	GameObject equipmentTip;

	/// <summary>
	/// Start of the drag by finger 0. Vector2.zero means no drag is in progress.
	/// </summary>
	Vector2 fingerBeginPos;
	float fingerBeinTime;
	FingerDirection fingerDirection;

	void Awake()
	{
		Init ();
	}

	#region API
	
	/// <summary>
	/// Caches the grid, the draggable panel and the five star children (found by the names "1" to
	/// "5"), then wires the equip button to OnEquip. If a child is missing, its .gameObject access
	/// throws.
	/// </summary>
	public override void Init ()
	{
		AddTitle (L("TitleEquipment"));
		base.Init ();

		weaponGridObject = weaponContentObject.transform.FindChild ("Grid").gameObject;
		weaponContentPanel = weaponContentObject.GetComponent<UIDraggablePanel> ();

		star1Object = starsObject.transform.FindChild ("1").gameObject;
		star2Object = starsObject.transform.FindChild ("2").gameObject;
		star3Object = starsObject.transform.FindChild ("3").gameObject;
		star4Object = starsObject.transform.FindChild ("4").gameObject;
		star5Object = starsObject.transform.FindChild ("5").gameObject;
		AddButtonMessage (equipBtnObject, "OnEquip");


	}
	
	public override void Open ()
	{
		base.Open ();
	
		// Fresh slots here mean equip marks from a previous opening are not unequipped again.
		currentEquipments = new UIUserWeapon[3];

		// Must run before the OnWeaponInfoBind call below, which reads the vo of the panel built
		// here.
		InitMyEquipment ();

		InitWeaponInfo ();

		// The body stays hidden until MoveIn runs 0.1 s later. Closed cancels that pending call.
		bodyObject.SetActive(false);
		Invoke("MoveIn",0.1f);

		// Runs only while tutorial progress is at most 7.
		if(Global.UserData.tutorial<=7)
		{
			GameAPI.SaveStats(9, 3);
		}

		// Fills the detail area with the equipped item, so it is not blank before the first tap.
		OnWeaponInfoBind (myEquipmentObject.GetComponent<UIUserEquipment>().vo);

		InitWeapon ();

		// One analytics event per slot kind. New users also get an extra NU_ event.
		switch(weaponInitIndex)
		{
		case 1:
			if(Global.isNewuser)
				GAIState.Send("equipment","NU_change_weapon_open");
			GAIState.Send("equipment","change_weapon_open");
			break;
		case 2:
			if(Global.isNewuser)
				GAIState.Send("equipment","NU_change_acce_open");
			GAIState.Send("equipment","change_acce_open");
			break;
		case 3:
			if(Global.isNewuser)
				GAIState.Send("equipment","NU_change_dress_open");
			GAIState.Send("equipment","change_dress_open");
			break;
		}


	}
	
	public override void Closed ()
	{
		base.Closed ();
		// Stops both the delayed MoveIn and the repeating CheckMyEquipment poll.
		CancelInvoke ();

		GUIController.Instance.OnEquipmentClose ();
	}

	protected override void OnMoveInFinish(UITweener tweener)
	{
		base.OnMoveInFinish (tweener);

		// Polling starts only once the body is in place: first after 0.1 s, then every 0.5 s.
		InvokeRepeating ("CheckMyEquipment", 0.1f, 0.5f);
		TutorialController.Instance.OnDo ("tutorial_equipment_open");
		scrollList = weaponContentPanel.GetComponent<UIScrollList> ();
		// Only weapon mode pages between lists. It scrolls to targetBindIndex so the equipped
		// weapon kind is in view.
		if (weaponInitIndex == 1) {
			List<List<UserWeaponVO>> weaponLists = Global.UserData.GetUserWeapons (0);
			scrollList.Run (true);

			if (weaponInitIndex == 1) {
				scrollList.MoveToTarget (targetBindIndex);
			} else if (weaponInitIndex == 2) {
				scrollList.MoveToTarget (weaponLists.Count-2);
			} else if (weaponInitIndex == 3) {
				scrollList.MoveToTarget (weaponLists.Count - 1);
			}

		} else {
			// The other modes hide the previous/next arrows.
			scrollList.previousObject.SetActive (false);
			scrollList.nextObject.SetActive (false);
		}

		GUIController.Instance.OnLoadingClose ();
	}

	/// <summary>
	/// Reads which page is centered. In weapon mode the page's atlas id gives weaponIndex as id %
	/// 100; for example, 104 gives 4. Accessory and dress modes use the fixed ids 201 and 301. The
	/// hundreds digit picks the slot the panel shows, and the mode picks the bonus row.
	/// </summary>
	void CheckMyEquipment()
	{
		GameObject aa = weaponGridObject.GetComponent<UICenterOnScrollList> ().targetObject;
		UserWeaponVO myEquipmentVO = myEquipmentObject.GetComponent<UIUserEquipment> ().vo;
		int myAtlasId = myEquipmentVO.Item.AtlasId;

		// Defaults used when weaponInitIndex is none of 1 to 3.
		int targetAtlasId = 101;
		int weaponIndex = 1;

		if (weaponInitIndex == 1) {
			// No page centered yet. The next poll, 0.5 s later, tries again.
			if(aa == null)
			{
				return;
			}

			targetAtlasId = aa.GetComponent<UIWeaponDrag> ().atlasId;
			weaponIndex = targetAtlasId % 100;
		} else if (weaponInitIndex == 2) {
			targetAtlasId = 201;
		} else if (weaponInitIndex == 3) {
			targetAtlasId = 301;
		}

		// Same page as the last poll, so the labels are rewritten only when the page changes.
		if(lastTargetAtlas == targetAtlasId)
		{
			return;
		}

		lastTargetAtlas = targetAtlasId;
		// Example: the equipped atlas is 201 and the centered page is 104. Then 2 differs from 1,
		// and the panel switches to the weapon slot.
		if (myAtlasId / 100 != targetAtlasId / 100) {
			UpdateMyEqipment (targetAtlasId / 100);
		}

		// Max bonus labels: the name plus a localized suffix, with AP and HP shown with a leading
		// '+'. Weapons use weaponIndex; accessories use row 1000 and dress row 2000.
		if (weaponInitIndex == 1) {
			UserEquipmentValueVO equipValue = Global.UserData.user_value.GetEquipValue (weaponIndex);
			
			maxPlusObject.transform.FindChild("Info").GetComponent<UILabel> ().text = equipValue.name + L ("labMaxBonus");
			maxPlusObject.transform.FindChild("AP").GetComponent<UILabel> ().text = "+" + equipValue.ap;
			maxPlusObject.transform.FindChild("HP").GetComponent<UILabel> ().text = "+" + equipValue.hp;
			
		} else if (weaponInitIndex == 2) {
			UserEquipmentValueVO equipValue = Global.UserData.user_value.GetEquipValue (1000);
			
			maxPlusObject.transform.FindChild("Info").GetComponent<UILabel> ().text = equipValue.name + L ("labMaxBonus");
			maxPlusObject.transform.FindChild("AP").GetComponent<UILabel> ().text = "+" + equipValue.ap;
			maxPlusObject.transform.FindChild("HP").GetComponent<UILabel> ().text = "+" + equipValue.hp;
		
		} else if (weaponInitIndex == 3) {
			UserEquipmentValueVO equipValue = Global.UserData.user_value.GetEquipValue (2000);
			
			maxPlusObject.transform.FindChild("Info").GetComponent<UILabel> ().text = equipValue.name + L ("labMaxBonus");
			maxPlusObject.transform.FindChild("AP").GetComponent<UILabel> ().text = "+" + equipValue.ap;
			maxPlusObject.transform.FindChild("HP").GetComponent<UILabel> ().text = "+" + equipValue.hp;
			
		}
	}

	/// <summary>
	/// Destroys any earlier panel so reopening does not stack copies. It then builds a panel
	/// holding the item equipped in the current slot. For any other mode value, vo is left unset.
	/// </summary>
	void InitMyEquipment()
	{
		if(myEquipmentObject != null)
		{
			Destroy(myEquipmentObject);
		}
		
		myEquipmentObject = CreateGameObject("UI/UIUserEquipment");
		myEquipmentObject.transform.parent = bodyObject.transform;
		myEquipmentObject.transform.localScale = Vector3.one;
		
		UIUserEquipment uiEquipment = myEquipmentObject.GetComponent<UIUserEquipment> ();
		uiEquipment.hideMore = true;
		if (weaponInitIndex == 1) {
			uiEquipment.vo = Global.UserData.GetUserWeaponById (Global.UserData.user_equiped.weapon_id);
		} else if (weaponInitIndex == 2) {
			uiEquipment.vo = Global.UserData.GetUserWeaponById (Global.UserData.user_equiped.acce_id);
		} else if (weaponInitIndex == 3) {
			uiEquipment.vo = Global.UserData.GetUserWeaponById (Global.UserData.user_equiped.princess_id);
		}

		uiEquipment.Init ();
		myEquipmentObject.transform.parent = bodyObject.transform;
		// Places the panel under bodyObject at (-100, 200).
		myEquipmentObject.transform.localPosition = new Vector3 (-100, 200, 0);

		// The tip is added for weapon and dress modes only, not for accessories.
		if(weaponInitIndex == 1)
		{
			AddTip(L("tipEquipmentWeapon"),myEquipmentObject, new Vector3(205,55,-5));
		}
		else if(weaponInitIndex == 3)
		{
			AddTip(L("tipEquipmentDress"),myEquipmentObject, new Vector3(205,55,-5));
		}
	}

	/// <summary>
	/// The index is an atlas hundreds digit: 1 weapon, 2 accessory, 3 dress. It reuses the existing
	/// panel and calls UpdateData instead of rebuilding it.
	/// </summary>
	void UpdateMyEqipment(int index)
	{
		UIUserEquipment uiEquipment = myEquipmentObject.GetComponent<UIUserEquipment> ();
		uiEquipment.hideMore = true;
		if (index == 1) {
			uiEquipment.vo = Global.UserData.GetUserWeaponById (Global.UserData.user_equiped.weapon_id);
		} else if (index == 2) {
			uiEquipment.vo = Global.UserData.GetUserWeaponById (Global.UserData.user_equiped.acce_id);
		} else if (index == 3) {
			uiEquipment.vo = Global.UserData.GetUserWeaponById (Global.UserData.user_equiped.princess_id);
		}
		uiEquipment.UpdateData ();
	}

	void InitWeapon()
	{
		//Clear all
		for(int i=weaponGridObject.transform.childCount-1;i>=0;i--)
		{ 
			Destroy(weaponGridObject.transform.GetChild(i).gameObject);
		}

		// Each inner list becomes one page and needs at least one item, because weaponList[0] is
		// read below.
		List<List<UserWeaponVO>> weaponLists = Global.UserData.GetUserWeapons (weaponInitIndex);

		targetBindIndex = 0;
		weaponDragList = new GameObject[weaponLists.Count];
		weaponsObjectList = new GameObject[weaponLists.Count][];
		for(int i=0;i<weaponLists.Count;i++)
		{
			List<UserWeaponVO> weaponList = weaponLists[i];
			GameObject dragObject = CreateGameObject("UI/UIWeaponDrag");
			dragObject.transform.parent = weaponGridObject.transform;
			// Pages are laid out 540 apart on x; for example, page 2 sits at x = 1080.
			dragObject.transform.localPosition = new Vector3(i * 540, 0, 0);
			dragObject.transform.localScale = Vector3.one;

			UIWeaponDrag uiDrag = dragObject.GetComponent<UIWeaponDrag>();
			uiDrag.atlasId = weaponList[0].Item.AtlasId;
			// Records the page whose first item is a weapon of the equipped weapon's kind. If
			// several pages match, the last one wins.
			if(weaponInitIndex == 1 && weaponList[0].Item.iType == 1 && weaponList[0].Item.iKind == Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.weapon_id).Item.iKind)
			{
				targetBindIndex = i;
			}
			
			weaponDragList[i] = dragObject;
			weaponsObjectList[i] = new GameObject[weaponList.Count];
			InitWeaponChildren(i,weaponList);
		}




	}

	/// <summary>
	/// Lays items out in rows of four, 130 apart, starting at (-200, 80). For example, item 5 is in
	/// column 1, row 1, at (-70, -50). A z of -0.1 puts items in front of the page.
	/// </summary>
	void InitWeaponChildren(int index, List<UserWeaponVO> childList)
	{
		for(int i=0;i<childList.Count;i++)
		{
			UserWeaponVO vo = childList[i];

			GameObject weaponObject = CreateGameObject("UI/UIUserWeapon");
			weaponObject.transform.parent = weaponDragList[index].transform;
			weaponObject.transform.localPosition = new Vector3(-200 + i % 4 * 130, (80) + (i/4) * -130,-0.1f);


			weaponObject.transform.localScale = Vector3.one;

			UIUserWeapon uiWeapon = weaponObject.GetComponent<UIUserWeapon>();


			uiWeapon.vo = vo;

			// Taps feed the detail area, and equip marks feed the one-per-type tracking in
			// OnCheckEquipment.
			uiWeapon.onTap = OnWeaponTap;
			uiWeapon.markDel = OnCheckEquipment;
			uiWeapon.Open();

			weaponsObjectList[index][i] = weaponObject;
		}
	
	}

	/// <summary>
	/// Resets the difference label to a neutral white "0".
	/// </summary>
	void InitWeaponInfo()
	{
		info3Lab.text = "0";
		info3Lab.color = Color.white;
	}
	#endregion
	
	#region Callback

	/// <summary>
	/// Unchecks the previous selection first. Only an object whose exact type is UIUserWeapon
	/// becomes the new selection and is shown.
	/// </summary>
	void OnWeaponTap(object obj)
	{
		if (currentCheckWeapon != null) {
			currentCheckWeapon.UnCheck();
		}
		if (obj.GetType () == typeof(UIUserWeapon)) {
			currentCheckWeapon = (UIUserWeapon)obj;
			OnWeaponInfoBind(currentCheckWeapon.vo);
		}
	}

	/// <summary>
	/// Stores the item for OnEquip and fills the detail area. info3Lab shows the difference from
	/// the equipped item of the same kind. For example, effect 120 against an equipped 100 shows
	/// "+20" in green, 80 shows "-20" in red, and 100 shows "0" in white.
	/// </summary>
	void OnWeaponInfoBind (UserWeaponVO vo)
	{
		targetWeaponVO = vo;
		starsObject.SetActive(true);
		nameLab.text = vo.Item.Name;
		info2Lab.text = vo.item_exp+"/"+vo.need_exp;
		info3Lab.text = string.Empty;
		princessLab.text = string.Empty;


		equipBtnObject.SetActive(true);


		
		// Type 1 compares with the equipped weapon, type 2 with the equipped accessory. Type 3
		// hides the icons, shows no difference and fills princessLab instead.
		if (vo.Item.iType == 1) {
			icon1Sprite.spriteName = "IconAP";
			icon2Sprite.spriteName = "IconAP";

			icon1Sprite.gameObject.SetActive(true);
			icon2Sprite.gameObject.SetActive(true);

			info1Lab.text = "+"+vo.effect;
			int weaponAP = Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.weapon_id).effect;

			if(vo.effect - weaponAP > 0)
			{
				info3Lab.text = "+"+(vo.effect - weaponAP);
				info3Lab.color = Color.green;
			}
			else if(vo.effect - weaponAP < 0)
			{
				info3Lab.text = (vo.effect - weaponAP).ToString();
				info3Lab.color = Color.red;
			}
			else
			{
				info3Lab.text = "0";
				info3Lab.color = Color.white;
			}

		} else if (vo.Item.iType == 2) {
			icon1Sprite.spriteName = "IconHP";
			icon2Sprite.spriteName = "IconHP";
			
			icon1Sprite.gameObject.SetActive(true);
			icon2Sprite.gameObject.SetActive(true);
			
			info1Lab.text = "+"+vo.effect;
			
			int weaponHP = Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.acce_id).effect;
			
			if(vo.effect - weaponHP > 0)
			{
				info3Lab.text = "+"+(vo.effect - weaponHP);
				info3Lab.color = Color.green;
			}
			else if(vo.effect - weaponHP < 0)
			{
				info3Lab.text = (vo.effect - weaponHP).ToString();
				info3Lab.color = Color.red;
			}
			else
			{
				info3Lab.text = "0";
				info3Lab.color = Color.white;
			}
		} else if (vo.Item.iType == 3) {
            icon1Sprite.gameObject.SetActive(false);
            icon2Sprite.gameObject.SetActive(false);
			info1Lab.text = string.Empty;
			princessLab.text = Global.UserData.GetPrincessEffect(vo);
		}
		
		
		
		// Star 1 is never changed. Stars 2 to 5 are hidden, then shown when rarity is at least
		// their number; rarity 3 shows stars 1 to 3.
		star2Object.SetActive (false);
		star3Object.SetActive (false);
		star4Object.SetActive (false);
		star5Object.SetActive (false);
		if (vo.Item.Rarity >= 5) {
			star5Object.SetActive (true);
		}
		if (vo.Item.Rarity >= 4) {
			star4Object.SetActive (true);
		}
		if (vo.Item.Rarity >= 3) {
			star3Object.SetActive (true);
		}
		if (vo.Item.Rarity >= 2) {
			star2Object.SetActive (true);
		}
		
		expObject.SetActive (true);
		
	}

	/// <summary>
	/// Keeps one equipped view per type: when a new item is marked, the previous one is told to
	/// unequip.
	/// </summary>
	void OnCheckEquipment(int type, UIUserWeapon source)
	{
		UIUserWeapon preEquip = currentEquipments [type];
		if (preEquip != null) {
			preEquip.UnEquip();
		}
		currentEquipments [type] = source;
	}

	/// <summary>
	/// Used as the confirm callback. It destroys the equipment and hero screens, then opens gacha.
	/// </summary>
	bool GoToGacha(object obj)
	{
		Destroy (GUIController.Instance.equipmentObject);
		Destroy (GUIController.Instance.heroObject);
		GUIController.Instance.OnGachaOpen ();
		return true;
	}

	/// <summary>
	/// Needs both a bound item and a tapped one. The equipped item shown on open has no tapped
	/// item, so equipping does nothing until an item is tapped.
	/// </summary>
	public void OnEquip()
	{
		if (targetWeaponVO != null && currentCheckWeapon!=null) {

			if(targetWeaponVO.Item.iType == 1)
			{
				// The weapon is equipped only if ChargeHeroByWeapon succeeds. Otherwise the player
				// is offered gacha, and the return skips the tutorial and analytics below.
				if(Global.UserData.ChargeHeroByWeapon(targetWeaponVO.item_id))
				{
					Global.UserData.user_equiped.weapon_id = targetWeaponVO.item_id;
					// The hero id comes from the atlas; for example, atlas 104 gives hero 1004.
					Global.UserData.hero_id = (GameConfig.GetItemById(targetWeaponVO.item_id).AtlasId % 100) + 1000;
					
					// Shifts the equipped and total AP by the same delta. For example, equipped
					// 100, total 500 and new effect 120 give delta 20, so equipped becomes 120 and
					// total 520.
					int am = targetWeaponVO.effect - Global.UserData.user_value.ap_equiped;
					Global.UserData.user_value.ap_equiped += am;
					Global.UserData.user_value.ap_total += am;
				}
				else
				{
					GUIController.Instance.Confirm(L("confirmNoMemberAndGotoGacha"), GoToGacha);
					return;
				}
			}
			else if(targetWeaponVO.Item.iType == 2)
			{
				
				Global.UserData.user_equiped.acce_id = targetWeaponVO.item_id;
				
				// HP is updated the same way. Dress changes only the id and no totals.
				int am = targetWeaponVO.effect - Global.UserData.user_value.hp_equiped;
				Global.UserData.user_value.hp_equiped += am;
				Global.UserData.user_value.hp_total += am;
			}
			else if(targetWeaponVO.Item.iType == 3)
			{
				Global.UserData.user_equiped.princess_id = targetWeaponVO.item_id;
			}
			
			currentCheckWeapon.Equip();
			currentCheckWeapon = null;
			
			UIUserEquipment uiUserEquipment = myEquipmentObject.GetComponent<UIUserEquipment>();
			uiUserEquipment.vo = targetWeaponVO;
			uiUserEquipment.UpdateData();
			
			
			
			// Sent before targetWeaponVO is cleared, so listeners receive the equipped item.
			SendEvent("weapon_selected", targetWeaponVO);
			targetWeaponVO = null;
			
			InitWeaponInfo();

		}

		// Runs even when nothing was equipped because no item was selected.
		TutorialController.Instance.OnDo ("tutorial_equip");

		switch(weaponInitIndex)
		{
		case 1:
			if(Global.isNewuser)
				GAIState.Send("equipment","NU_change_weapon_success");
			GAIState.Send("equipment","change_weapon_success");
			break;
		case 2:
			if(Global.isNewuser)
				GAIState.Send("equipment","NU_change_acce_success");
			GAIState.Send("equipment","change_acce_success");
			break;
		case 3:
			if(Global.isNewuser)
				GAIState.Send("equipment","NU_change_dress_success");
			GAIState.Send("equipment","change_dress_success");
			break;
		}
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable so a disabled view gets no drag events.
	/// </summary>
	void OnEnable()
	{
		FingerGestures.OnFingerDragBegin += OnDragBegin;
		FingerGestures.OnFingerDragEnd += OnDragEnd;
		FingerGestures.OnFingerDragMove += OnDragMove;
	}
	void OnDisable()
	{
		FingerGestures.OnFingerDragBegin -= OnDragBegin;
		FingerGestures.OnFingerDragEnd -= OnDragEnd;
		FingerGestures.OnFingerDragMove -= OnDragMove;
	}

	/// <summary>
	/// Only finger 0 counts. Grid layout and centering are paused, and a zero scale stops the panel
	/// moving until OnDragMove picks an axis.
	/// </summary>
	void OnDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if(fingerIndex == 0)
		{
			weaponGridObject.GetComponent<UIGrid>().enabled = false;
			weaponGridObject.GetComponent<UICenterOnChild>().enabled = false;
			fingerBeginPos = fingerPos;
			fingerBeinTime = Time.time;
			fingerDirection = FingerDirection.None;
			weaponContentPanel.scale = Vector3.zero;
		}
	}
	
	void OnDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if(fingerIndex == 0)
		{
			fingerBeginPos = Vector2.zero;
			fingerBeinTime = 0;
			// Centering resumes only after a horizontal drag. After a vertical drag it stays off
			// until a horizontal drag ends.
			if(fingerDirection == FingerDirection.Horizontal)
			{
				weaponGridObject.GetComponent<UIGrid>().enabled = true;
				weaponGridObject.GetComponent<UICenterOnChild>().enabled = true;
			}
			fingerDirection = FingerDirection.None;
		}
	}
	
	/// <summary>
	/// Picks the axis once per drag, more than 0.02 s after it began. The larger displacement wins,
	/// and ties go vertical. A drag that begins exactly at (0,0) is never locked.
	/// </summary>
	void OnDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		
		if(fingerIndex == 0)
		{
			if(fingerDirection != FingerDirection.None)
			{
				return;
			}
			
			if(fingerBeginPos != Vector2.zero && Time.time > fingerBeinTime+0.02f)
			{
				if(Mathf.Abs(fingerPos.x - fingerBeginPos.x) > Mathf.Abs(fingerPos.y - fingerBeginPos.y))
				{
					weaponContentPanel.scale = new Vector3(1.5f, 0, 0);
					fingerDirection = FingerDirection.Horizontal;
				}
				else
				{
					weaponContentPanel.scale = new Vector3(0, 1f, 0);
					fingerDirection = FingerDirection.Vertical;
				}
			}
		}
	} 
	
	#endregion
}
