/*
 * Lets the player evolve one owned weapon by spending spare copies of same-type weapons, in three
 * steps marked by the step buttons. Open builds one scroll page per weapon group, and tapping a
 * weapon makes it the target and fills the info panel. The evolve button or step 2 then swaps the
 * grid for the material list of that weapon's type. Each material popup's OK edits upgradeList,
 * from which UpdateWeaponInfo recomputes evolvePT and evolvePrice; reaching the point target or
 * pressing step 3 opens the confirm popup. After confirmation, a level gain plays an animation and
 * an equip prompt, and ResetInfo rebuilds the view for another round.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIEvolveView : UIContainer {	
	public GameObject weaponContentObject;
	public GameObject step1Object;
	public GameObject step2Object;
	public GameObject step3Object;
	
	public UILabel nameLab;
	public UILabel ptLab;
	public UILabel priceLab;
	public UISlider expSlider;
	public GameObject starsObject;
	public GameObject btnObject;
	
	private GameObject star2Object;
	private GameObject star3Object;
	private GameObject star4Object;
	private GameObject star5Object;

	private GameObject weaponGridObject;
	public GameObject stuffContentObject;
	public GameObject mainContentObject;
	/// <summary>
	/// Indexed [page][slot], one row per group from GetUserWeapons(0), filled by InitWeapon;
	/// UpdateTitleInfo reads slot 0 of the page the scroll list lands on.
	/// </summary>
	public GameObject[][] weaponsObjectList;
	/// <summary>
	/// Sized to the filtered material list and indexed by position in it, so entry j matches
	/// weaponVOs[j] in InitStuffWeapon.
	/// </summary>
	public GameObject[] stuffsObjectList;
	
	public UISprite titleItemSprite;
	public UILabel titleTypeName;
	public UILabel titleInfoLab;
	
	private UIDraggablePanel weaponContentPanel;
	private UIScrollList scrolllist;
	
	
	/// <summary>
	/// Position where finger 0's drag began; Vector2.zero doubles as "no drag recorded", which
	/// OnDragMove checks before picking an axis.
	/// </summary>
	private Vector2 fingerBeginPos = Vector2.zero;
	private float fingerBeinTime = 0f;
	
	
	/// <summary>
	/// Axis chosen for the current drag; once it is not None, OnDragMove stops re-evaluating until
	/// OnDragEnd clears it.
	/// </summary>
	private FingerDirection fingerDirection = FingerDirection.None;
	public enum FingerDirection
	{
		None,
		Horizontal,
		Vertical
	}	
	
	private GameObject targetWeaponObject = null;
	/// <summary>
	/// Target's item_level at the moment it was tapped; OnEvolveOver compares against it to see
	/// whether the evolve raised the level.
	/// </summary>
	private int targetOldLevel = 0;
	private GameObject targetStuffObject = null;
	public GameObject popStuffObject = null;
	public GameObject popEvolveObject = null;
	private GameObject popEquipConfirmObject = null;
	
	/// <summary>
	/// Both totals are rebuilt from upgradeList on every UpdateWeaponInfo call, never adjusted
	/// incrementally.
	/// </summary>
	private int evolvePT = 0;
	private int evolvePrice = 0;
	
	/// <summary>
	/// One entry per material item_id with the number of copies to spend; OnStuffPopOK keeps ids
	/// unique, and the material and confirm popups are handed this same list instance.
	/// </summary>
	public List<APIVO.UpgradeItemChild> upgradeList;	
	/// <summary>
	/// Current step 1 to 3, written only by SetCateButtonStatus; OnCloseTap uses it to step back
	/// instead of closing.
	/// </summary>
	private int currentSatusStep = 0;
	
	private GameObject noStuffTipsObject = null;
	
	private void Awake() {
		this.Init();
	}
	
	/// <summary>
	/// Title and background are added before base.Init runs. The children looked up by name
	/// ("Grid", "2" to "5") must exist in the prefab, or the .gameObject access after FindChild
	/// throws.
	/// </summary>
	public override void Init() {
		base.AddTitle(L("TitleEvolve"));
		AddBackground();		
		base.Init();
		
		weaponGridObject = weaponContentObject.transform.FindChild("Grid").gameObject;		
		weaponContentPanel = weaponContentObject.GetComponent<UIDraggablePanel>();
		star2Object = starsObject.transform.FindChild("2").gameObject;
		star3Object = starsObject.transform.FindChild("3").gameObject;
		star4Object = starsObject.transform.FindChild("4").gameObject;
		star5Object = starsObject.transform.FindChild("5").gameObject;	
		
		
		
		this.AddButtonMessage(step1Object, "OnStep1Tap");
		this.AddButtonMessage(step2Object, "OnStep2Tap");
		this.AddButtonMessage(step3Object, "OnStep3Tap");
		this.AddButtonMessage(btnObject, "OnEvolveTap");
	}
	
	
	/// <summary>
	/// InitWeapon must run before SetCateButtonStatus, which uses the scrolllist assigned there,
	/// and before UpdateTitleInfo(0), which reads weaponsObjectList[0][0]; at least one group
	/// holding at least one weapon is expected.
	/// </summary>
	public override void Open() {		
		base.Open();
		InitWeaponInfo();
		InitWeapon();
		mainContentObject.SetActive(true);
		stuffContentObject.SetActive(false);
		targetWeaponObject = null;
		targetOldLevel = 0;
		targetStuffObject = null;

		SetCateButtonStatus(1);
		UpdateTitleInfo(0);
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed ();
		GUIController.Instance.OnEvolveClose();
	}
	
	protected override void OnMoveInFinish(UITweener tweener) {
		base.OnMoveInFinish(tweener);
		// The evolve tutorial hook fires only once the user's tutorial counter is past 7.
		if (Global.UserData.tutorial > 7) {
			TutorialController.Instance.OnDo("tutorial_evolve_open");
		}
	}
	
	/// <summary>
	/// From step 2 or 3 the close button acts as back through OnStep1Tap, which changes the view
	/// only while the material list is visible; from step 1 it closes the view.
	/// </summary>
	public override void OnCloseTap()
	{
		if (currentSatusStep > 1)
		{
			OnStep1Tap();
		}
		else
		{
			base.OnCloseTap();	
		}
	}
	
	/// <summary>
	/// Children are destroyed from the last index down, so each removal leaves the indices still to
	/// visit unchanged. Each group becomes a page 540 units right of the previous one, with weapons
	/// laid out four per row. Slot k=5 lands at column 1, row 1: (-200 + 135, 80 - 130) = (-65,
	/// -50).
	/// </summary>
	private void InitWeapon() {
		//いつもの念入り削除
		for (int i = weaponGridObject.transform.childCount - 1; i >= 0; i--) {
			Destroy(weaponGridObject.transform.GetChild (i).gameObject);
		}
		
		List<List<UserWeaponVO>> users = Global.UserData.GetUserWeapons(0);

		weaponsObjectList = new GameObject[users.Count][];
		//userListの数だけグリッドを作る -----> 武器種ごとにまとめたリスト
		for (int j = 0; j < users.Count; j++) {
			List<UserWeaponVO> userList = users[j];
			
			//2次元配列を武器個数分の要素を持つようにする
			weaponsObjectList[j] = new GameObject[userList.Count];

			GameObject weaponCellObject = CreateGameObject("UI/UIWeaponDrag");
			weaponCellObject.transform.parent = weaponGridObject.transform;
			weaponCellObject.transform.localPosition = new Vector3(j * 540, 0, 0);
			weaponCellObject.transform.localScale = Vector3.one;
			
			float startPosX = -200;
			float startPosY = 80;

			//取得していた武器リストの数だけ、置く
			for (int k = 0; k < userList.Count; k++) {
				UserWeaponVO userVO = userList[k];

				GameObject userEWObject = CreateGameObject("UI/UIUserEnWeapon");
				userEWObject.transform.parent = weaponCellObject.transform;
				userEWObject.transform.localPosition = new Vector3(startPosX + k % 4 * 135, startPosY + k / 4 * -130, -0.1f);
				userEWObject.transform.localScale = Vector3.one;
				
				UIUserEnWeapon uEWScript = userEWObject.GetComponent<UIUserEnWeapon>();
				uEWScript.vo = userVO;
				// A tap on any weapon calls OnWeaponTap with the tapped GameObject.
				uEWScript.onTap += OnWeaponTap;
				uEWScript.Open();
				
				weaponsObjectList[j][k] = userEWObject;
			}
		}

		weaponContentObject.SetActive(true);
		scrolllist = weaponContentObject.GetComponent<UIScrollList>();
		// Scrolling to another page calls OnIndexChange, which refreshes the title strip for that
		// page.
		scrolllist.indexChangeDel = OnIndexChange;
		scrolllist.Run(true);
	}
	
	/// <summary>
	/// Builds the step 2 grid for the given weapon type, the target's AtlasId. It lists only owned
	/// weapons of that type with item_count above 1, in the same four-column layout as InitWeapon.
	/// A tip left over from an earlier empty list is destroyed first.
	/// </summary>
	private void InitStuffWeapon(int type){
		//いつもの念入り削除
		for (int i = stuffContentObject.transform.childCount - 1; i >= 0; i--) {
			Destroy(stuffContentObject.transform.GetChild (i).gameObject);
		}
		
		//特定のタイプを持っていない場合
		if (noStuffTipsObject != null) {
			Destroy (noStuffTipsObject);
		}
		
		//引数の武器種を持っている武器リストを取得する
		List<UserWeaponVO> weaponVOs = Global.UserData.GetUserWeaponsByType(type);
		weaponVOs = weaponVOs.Where(userWeapon => (userWeapon.item_count > 1)).ToList();
		
		GameObject stuffWeaponObject = CreateGameObject("UI/UIWeaponDrag");		
		stuffWeaponObject.transform.parent = stuffContentObject.transform;
		stuffWeaponObject.transform.localPosition = new Vector3(0, 0, 0);
		stuffWeaponObject.transform.localScale = Vector3.one;
		
		stuffsObjectList = new GameObject[weaponVOs.Count];
		
		int stuffsCount = 0;
		
		for (int j = 0; j < weaponVOs.Count; j++) {
			UserWeaponVO userVO = weaponVOs[j];

			if (userVO.item_count > 1) {
				stuffsCount++;
				GameObject userSWObject = CreateGameObject("UI/UIUserStuffWeapon");
				userSWObject.transform.parent = stuffWeaponObject.transform;
				userSWObject.transform.localPosition = new Vector3(-200 + j % 4 * 135, 80 + j / 4 * -130, -0.1f);
				userSWObject.transform.localScale = Vector3.one;
				
				UIUserStuffWeapon uSWScript = userSWObject.GetComponent<UIUserStuffWeapon>();
				uSWScript.vo = userVO;
				// Each material cell is given the target's vo to compare against, so
				// targetWeaponObject must already be set; OnChooseStuff checks this before
				// calling.
				uSWScript.compareVO = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo;
				uSWScript.onTap += OnStuffTap;
				uSWScript.UpdateData();
				
				stuffsObjectList[j] = userSWObject;
			}
		}
		
		//特定の武器種を素材として持っていなかった場合は忠告のポップアップを出す
		if (stuffsCount == 0) {
			// NoItemTips
			noStuffTipsObject = CreateGameObject("UI/UINoItemTips");
			noStuffTipsObject.transform.parent = stuffContentObject.transform;
			noStuffTipsObject.transform.localPosition = Vector3.zero;
			noStuffTipsObject.transform.localScale = Vector3.one;
			// This tip is created only when no eligible material exists; tapping it leaves for the
			// gacha screen through OnNoStuffTipsTap.
			noStuffTipsObject.GetComponent<UINoItemTip>().callback = OnNoStuffTipsTap;
		}
	}
	
	/// <summary>
	/// Blanks the info panel and hides the stars, button and slider, putting the view back into its
	/// no-target state; also starts a fresh upgradeList.
	/// </summary>
	private void InitWeaponInfo() {
		evolvePrice = 0;
		evolvePT = 0;
		nameLab.text = string.Empty;
		ptLab.text = string.Empty;
		priceLab.text = string.Empty;
		starsObject.SetActive(false);
		btnObject.SetActive(false);
		expSlider.gameObject.SetActive(false);
		
		upgradeList = new List<APIVO.UpgradeItemChild>();
	}
	
	/// <summary>
	/// Recomputes points and price from upgradeList, then redraws the panel for the target. A
	/// material with the target's own item_id counts double: SelfPoint 10 with cost_count 3 adds
	/// 60, while a different item adds 30. The price adds evolveValue.GetValue of the target's
	/// current_evolve_cost for each copy. With an empty list it shows the target with zero added
	/// points.
	/// </summary>
	private void UpdateWeaponInfo() {
		UserWeaponVO targetVO = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo;
		
		//パーセント獲得計測
		evolvePT = 0;
		evolvePrice = 0;
		foreach(APIVO.UpgradeItemChild ugVO in upgradeList){
			UserWeaponVO stuffVO = Global.UserData.GetUserWeaponById(ugVO.item_id);
			// 強化対象も同列の武器の場合
			if (targetVO.item_id == stuffVO.item_id) {
				evolvePT += 2 * (stuffVO.Item.SelfPoint * ugVO.cost_count);
			} else {
				evolvePT += stuffVO.Item.SelfPoint * ugVO.cost_count;
			}
			
			evolvePrice += Global.matketEvent.evolveValue.GetValue(targetVO.current_evolve_cost) * ugVO.cost_count;
		}
		
		btnObject.SetActive(true);
		starsObject.SetActive(true);
		expSlider.gameObject.SetActive(true);
		nameLab.text = targetVO.Item.Name;
		
		
		star2Object.SetActive(false);
		star3Object.SetActive(false);
		star4Object.SetActive(false);
		star5Object.SetActive(false);
		
		//レアリティで星数表示
		if (targetVO.Item.Rarity >= 5) {
			star5Object.SetActive(true);
		}
		if (targetVO.Item.Rarity >= 4) {
			star4Object.SetActive(true);
		}
		if (targetVO.Item.Rarity >= 3) {
			star3Object.SetActive(true);
		}
		if (targetVO.Item.Rarity >= 2) {
			star2Object.SetActive(true);
		}
		priceLab.text = evolvePrice.ToString();
		
		//合成ポイントのパーセントの数値表示
		if (targetVO.item_point + evolvePT > targetVO.current_evolve_pt) {
			ptLab.text = targetVO.current_evolve_pt.ToString() + "/" + targetVO.current_evolve_pt.ToString();
		} else {
			ptLab.text = (targetVO.item_point + evolvePT).ToString() + "/" + targetVO.current_evolve_pt.ToString();
		}
		//進化ポイントの経験値バー表示
		expSlider.sliderValue = (float)(targetVO.item_point + evolvePT) / (float)targetVO.current_evolve_pt;
		//進化ポイントのうっすら水色表示
		if (targetVO.item_point > 0) {
			expSlider.transform.FindChild("Foreground2").gameObject.SetActive(true);
			expSlider.transform.FindChild("Foreground2").localScale = new Vector3(194f * targetVO.item_point / targetVO.current_evolve_pt, 24, 1);
		} else {
			expSlider.transform.FindChild("Foreground2").gameObject.SetActive(false);
		}
	}
	
	private void OnUserEquipmentMoveIn(UITweener tweener) {
		base.OnTweenerEnd(tweener);
	}
	
	/// <summary>
	/// Describes the weapon type of the given scroll page. The page's first weapon supplies the
	/// AtlasId, whose first configured item gives the job used to fetch the type name and the
	/// user's equip values. The stat line shows AP when the job is below 1000, HP at exactly 1000,
	/// both at exactly 2000, and nothing for any other job.
	/// </summary>
	private void UpdateTitleInfo(int index) {
		GameObject obj = weaponsObjectList[index][0];
		UIUserEnWeapon uwScript = obj.GetComponent<UIUserEnWeapon>();
		ItemVO avo = GameConfig.GetFirstItemByType(uwScript.vo.Item.AtlasId);
		ItemTypeVO itemTypeVO = GameConfig.GetItemTypeByJob(avo.weaponJob);
		UserEquipmentValueVO equipmentValueVO = Global.UserData.user_value.GetEquipValue(itemTypeVO.Job);
		UFactory.BindItemAtlas(titleItemSprite, avo);
		
		titleTypeName.text = itemTypeVO.DisplayName;
		System.Text.StringBuilder strBld = new System.Text.StringBuilder();
		
		strBld.Append("+Max  ");
		if (equipmentValueVO.job < 1000) {
			strBld.Append("{AP} " + equipmentValueVO.ap.ToString());
		} else if (equipmentValueVO.job == 1000) {
			strBld.Append("{HP} " + equipmentValueVO.hp.ToString());
		} else if (equipmentValueVO.job == 2000) {
			strBld.Append("{AP} " + equipmentValueVO.ap.ToString() + "   {HP} " + equipmentValueVO.hp.ToString());
		} else {
			strBld = new System.Text.StringBuilder();
		}
		titleInfoLab.text = strBld.ToString();
	}
	
	#region Event
	/// <summary>
	/// Unchecks the previously selected weapon unless the same one was tapped again, records the
	/// new target's level for OnEvolveOver, and redraws the info panel.
	/// </summary>
	private void OnWeaponTap(object obj)
	{
		// 前にチェックした武器をはずす
		if (targetWeaponObject != null && targetWeaponObject != (GameObject)obj) {
			targetWeaponObject.GetComponent<UIUserEnWeapon>().UnCheck();
		}
		targetWeaponObject = (GameObject)obj;
		targetOldLevel = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo.item_level;
		UpdateWeaponInfo();
	}
	
	/// <summary>
	/// Opens the count popup only when none is open. Once evolvePT already reaches the target's
	/// current_evolve_pt, taps on unchecked materials are ignored, so only materials already chosen
	/// can still be adjusted. The popup starts at the count already in upgradeList, or at 1 for a
	/// new material.
	/// </summary>
	private void OnStuffTap(object obj)
	{
		targetStuffObject = (GameObject)obj;
		// ポップがない場合だけ出す
		if (popStuffObject == null) {
			UserWeaponVO targetVO = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo;
			UIUserStuffWeapon stuffObject = targetStuffObject.GetComponent<UIUserStuffWeapon>();
			UserWeaponVO stuffVO = stuffObject.vo;
			
			//当人の進化ポイントを超えた場合かつ、選択していなかった場合
			if (evolvePT >= targetVO.current_evolve_pt && !stuffObject.checkObject.activeSelf) {
				return;
			}
			
			popStuffObject = UIGameRoot.Add("UI/UIStuffInfo");
			UIStuffInfoView norObjScript = popStuffObject.GetComponent<UIStuffInfoView>();
			norObjScript.vo = stuffVO;
			norObjScript.targetVO = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo;
			APIVO.UpgradeItemChild targetUpgradeItem = this.GetVOFromUpgradeList(stuffVO.item_id);
			if (targetUpgradeItem != null) {
				norObjScript.chooseCount = targetUpgradeItem.cost_count;
			} else {
				norObjScript.chooseCount = 1;
			}
			norObjScript.sourceObject = targetStuffObject;
			norObjScript.onOK += OnStuffPopOK;
			// The popup gets this same list instance, not a copy.
			norObjScript.upgradeList = this.upgradeList;
			norObjScript.Open();
		}
	}
	
	/// <summary>
	/// Applies the popup's count to upgradeList: 0 removes an existing entry, any other value
	/// replaces its count, and an id not yet listed is appended. The break right after Remove ends
	/// the foreach before it advances over the changed list. If the total then reaches the target,
	/// the confirm popup opens at once.
	/// </summary>
	private void OnStuffPopOK(int count)
	{
		UIUserStuffWeapon stuffObject = targetStuffObject.GetComponent<UIUserStuffWeapon>();
		UserWeaponVO stuffVO = stuffObject.vo;

		stuffObject.OnSelected(count);
		bool inList = false;
		foreach(APIVO.UpgradeItemChild ugVO in upgradeList){
			if (ugVO.item_id == stuffVO.item_id) {
				if (count == 0) {
					upgradeList.Remove(ugVO);
				} else {
					ugVO.cost_count = count;
				}
				inList = true;
				break;
			}
		}
		if (inList == false){
			APIVO.UpgradeItemChild upgradeItemChild = new APIVO.UpgradeItemChild();
			upgradeItemChild.item_id = stuffVO.item_id;
			upgradeItemChild.cost_count = count;
			upgradeList.Add(upgradeItemChild);
		}
		
		UpdateWeaponInfo ();
		targetStuffObject = null;
		
		UserWeaponVO targetVO = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo;

		// もしパーセントがマックスになってエボるアニメもとってかれるようだったら、確認ポップに移動
		if (targetVO.item_point + evolvePT >= targetVO.current_evolve_pt) {
			this.OnEvolveConfirm();
		}
	}
	
	/// <summary>
	/// Advances the flow. From the weapon grid it moves to material selection; from the material
	/// list it opens confirmation only when at least one material is listed. Without a target it
	/// does nothing.
	/// </summary>
	public void OnEvolveTap()
	{
		if(targetWeaponObject != null){
			if (mainContentObject.activeSelf == true){
				OnChooseStuff();
			}
			else if (stuffContentObject.activeSelf == true && upgradeList.Count > 0){
				OnEvolveConfirm();
			}
		}
	}
	
	/// <summary>
	/// Entering step 2 always discards earlier material choices and rebuilds the material grid for
	/// the target's type.
	/// </summary>
	private void OnChooseStuff()
	{
		if (targetWeaponObject != null) {
			// リストの初期化
			upgradeList = new List<APIVO.UpgradeItemChild>();

			mainContentObject.SetActive(false);
			stuffContentObject.SetActive(true);
			int itemAtlasId = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo.Item.AtlasId;
			InitStuffWeapon(itemAtlasId);
			SetCateButtonStatus(2);
		}
	}
	
	/// <summary>
	/// While popEvolveObject is set, repeated taps and the automatic call from OnStuffPopOK do not
	/// open a second popup. The popup receives the current list plus the computed points and coins,
	/// and its OK leads to OnEvolveOver.
	/// </summary>
	private void OnEvolveConfirm()
	{
		if (popEvolveObject == null) {
			popEvolveObject = UIGameRoot.Add("UI/UIEvolveConfirm");
			UIEvolveConfirm norObjScript = popEvolveObject.GetComponent<UIEvolveConfirm>();
			norObjScript.targetVO = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo;
			norObjScript.upgradeList = upgradeList;
			norObjScript.evolvePTs = evolvePT;
			norObjScript.evolveCoins = evolvePrice;
			norObjScript.onOK += OnEvolveOver;
			norObjScript.Open();
			SetCateButtonStatus(3);
		}
	}
	
	/// <summary>
	/// Returns from the material list to the weapon grid, dropping the material choices and
	/// redrawing the panel with zero added points. Outside the material list it only removes the
	/// empty-list tip.
	/// </summary>
	private void OnStep1Tap()
	{
		if (noStuffTipsObject != null) {
			Destroy (noStuffTipsObject);
		}
		
		if (stuffContentObject.activeSelf == true) {
			mainContentObject.SetActive(true);
			stuffContentObject.SetActive(false);
			targetStuffObject = null;
			upgradeList = new List<APIVO.UpgradeItemChild>();
			UpdateWeaponInfo();
			SetCateButtonStatus(1);
		}
	}
	
	private void OnStep2Tap()
	{
		OnChooseStuff();
	}
	
	private void OnStep3Tap()
	{
		// Step 3 is reachable only with a target and at least one chosen material.
		if(targetWeaponObject != null && upgradeList.Count > 0){
			OnEvolveConfirm();	
		}
	}
 	
 	private void OnNoStuffTipsTap(object obj)
 	{
 		// Destroys the evolve screen object held by GUIController before opening the gacha screen.
 		Destroy(GUIController.Instance.evolveObject);
		GUIController.Instance.OnGachaOpen();
 	}
	
	private void OnEvolveOver(object obj)
	{
		//現在目標としているアイテムのレベル(進化後)
		UserWeaponVO targetVO = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo;
		//targetOldLevelは進化前なので、もし進化前より現在のレベルがあがっていた場合のみ、画面を呼び出す
		if (targetVO.item_level > targetOldLevel) {
			OnEvolveAnimation(null);
		} else {
			this.ResetInfo();
		}
	}
	
	private void OnEvolveAnimation(object obj)
	{
		UserWeaponVO vo = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo;
		GUIController.Instance.OnPopupAnimationOpen(vo, UIPopupAnimationView.TitleType.Powerup, OnEvolveAnimationOver);
	}
	
	private void OnEvolveAnimationOver(object obj)
	{
		if (popEquipConfirmObject == null) {
			popEquipConfirmObject = UIGameRoot.Add("UI/UIEquipConfirm");
		}
		// The equip prompt reads the target's vo before ResetInfo clears targetWeaponObject, so
		// this order must stay. An existing prompt object is reused rather than added again.
		UIEquipConfirm eVoScript = popEquipConfirmObject.GetComponent<UIEquipConfirm>();
		eVoScript.vo = targetWeaponObject.GetComponent<UIUserEnWeapon>().vo;
		eVoScript.Open();
		this.ResetInfo();
	}
	#endregion

	/**
	 * 画面情報を初期化（もう１度エボるときのために)
	 */
	private void ResetInfo()
	{
		// Clears the selection, rebuilds the weapon grid from user data so the evolved weapon
		// shows its new values, and returns to step 1.
		this.targetStuffObject = null;
		this.targetWeaponObject = null;
		this.targetOldLevel = 0;
		this.upgradeList = new List<APIVO.UpgradeItemChild>();
		this.InitWeaponInfo();
		this.InitWeapon();
		this.mainContentObject.SetActive(true);
		this.stuffContentObject.SetActive(false);
		this.SetCateButtonStatus(1);
	}
	
	#region Private
	/// <summary>
	/// Linear search by item_id; returns null when the material is not in the list.
	/// </summary>
	private APIVO.UpgradeItemChild GetVOFromUpgradeList(int itemId)
	{
		foreach(APIVO.UpgradeItemChild ugVO in this.upgradeList){
			if (ugVO.item_id == itemId) {
				return ugVO;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Paints every step label white, then the chosen one yellow; page arrows are shown only in
	/// step 1. A value other than 1 to 3 leaves all labels white and the arrows as they were, but
	/// is still stored in currentSatusStep.
	/// </summary>
	private void SetCateButtonStatus(int type) {
		step1Object.transform.FindChild("Label").GetComponent<UILabel>().color = Color.white;
		step2Object.transform.FindChild("Label").GetComponent<UILabel>().color = Color.white;
		step3Object.transform.FindChild("Label").GetComponent<UILabel>().color = Color.white;
		
		switch(type) {
		case 1:
			scrolllist.previousObject.SetActive(true);
			scrolllist.nextObject.SetActive(true);
			step1Object.transform.FindChild("Label").GetComponent<UILabel>().color = Color.yellow;
			break;
		case 2:
			scrolllist.previousObject.SetActive(false);
			scrolllist.nextObject.SetActive(false);
			step2Object.transform.FindChild("Label").GetComponent<UILabel>().color = Color.yellow;
			break;
		case 3:
			scrolllist.previousObject.SetActive(false);
			scrolllist.nextObject.SetActive(false);
			step3Object.transform.FindChild("Label").GetComponent<UILabel>().color = Color.yellow;
			break;
		}
		currentSatusStep = type;
	}
	
	//スクロールリストが移動したとき
	private void OnIndexChange(int index){
		UpdateTitleInfo(index);
	}
	#endregion
	
	#region Drag
	
	void OnEnable()
	{
		// Subscriptions follow the component's enabled state: drags are handled only while it is
		// enabled, and OnDisable removes the same three handlers.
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

	void OnDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		// Only finger 0 is tracked. Grid layout and child-centering are switched off and the panel
		// scale set to zero, so the panel does not move until OnDragMove picks an axis.
		if (fingerIndex == 0) {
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
		if (fingerIndex == 0) {
			fingerBeginPos = Vector2.zero;
			fingerBeinTime = 0f;
			// Layout and centering come back only after a horizontal drag, snapping to a page;
			// after a vertical or undecided drag they stay off.
			if (fingerDirection == FingerDirection.Horizontal) {
				weaponGridObject.GetComponent<UIGrid>().enabled = true;
				weaponGridObject.GetComponent<UICenterOnChild>().enabled = true;
			}
			fingerDirection = FingerDirection.None;
		}
	}

	void OnDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (fingerIndex == 0) {
			if (fingerDirection != FingerDirection.None) {
				return;
			}
			// After more than 0.02 s the axis is fixed from the total displacement. Moving (30,
			// 10) from the start is horizontal and sets scale (1.5, 0, 0); moving (10, 30) is
			// vertical and sets (0, 1, 0). A drag that began exactly at (0, 0) never gets an axis.
			if (fingerBeginPos != Vector2.zero && Time.time > fingerBeinTime + 0.02f) {
				if (Mathf.Abs(fingerPos.x - fingerBeginPos.x) > Mathf.Abs(fingerPos.y - fingerBeginPos.y)) {
					weaponContentPanel.scale = new Vector3(1.5f, 0, 0);
					fingerDirection = FingerDirection.Horizontal;
				} else {
					weaponContentPanel.scale = new Vector3(0, 1, 0);
					fingerDirection = FingerDirection.Vertical;
				}
			}
		}
	}
	
	#endregion
}
