/*
 * Weapon collection screen with one horizontal page per weapon type the user has any of, scanned
 * over fixed type ranges. Open starts a coroutine that clears the grid, starts a page coroutine
 * for each non-empty type, and then shows and runs the scroll list. Each page records
 * "owned/total", and OnMoveEnd puts the centred page's value in the title. Each finger drag locks
 * to one axis: horizontal drags let the grid snap to a page, vertical drags scroll within it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIColWeaponView : UIContainer {
	
	public enum FingerDirection {	//手指方向
		None,
		Horizontal,
		Vertical
	}
	
	public GameObject weaponContentObject;
	private GameObject weaponGridObject;
	private UIDraggablePanel weaponContentPanel;
	private UIScrollList scrolllist;
	
	private Vector2 fingerBeginPos;
	private float fingerBeinTime;
	/// <summary>
	/// Axis locked for the current drag; None until OnDragMove decides it.
	/// </summary>
	private FingerDirection fingerDirection = FingerDirection.None;
	/// <summary>
	/// Maps page index to "owned/total" text; a page's entry appears only after its coroutine has
	/// built every item.
	/// </summary>
	private Dictionary<int, string> itemCountDic;
	
	private void Awake () {
		Init();
	}
	
	public override void Init () {
		AddTitle(L("TitleWeapon"),UITitle.TitleType.Count);
		AddBackground();
		base.Init();
		
		weaponGridObject = weaponContentObject.transform.FindChild("Grid").gameObject;
		weaponContentPanel = weaponContentObject.GetComponent<UIDraggablePanel>();
		// Hidden until every page has been started.
		weaponContentObject.SetActive(false);
	}
	
	public override void Open() {
		base.Open();
		StartCoroutine(InitWeapon());
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed();
		Destroy(this.gameObject);
	}

	private void OnUserEquipmentMoveIn(UITweener tweener) {
		OnTweenerEnd(tweener);
	}
	
	private IEnumerator InitWeapon() {
		itemCountDic = new Dictionary<int, string>();
		for(int i = weaponGridObject.transform.childCount - 1; i >= 0; i --) {
			Destroy(weaponGridObject.transform.GetChild(i).gameObject);
		}
		int index = 0;
		// Types 101 to 119, then 201 to 202, then 301 to 302 are checked. Empty types get no page,
		// so page indices stay consecutive.
		for(int i = 101; i < 120; i ++) {
			List<UserWeaponVO> childList = Global.UserData.GetUserWeaponByType(i);
			if(childList.Count > 0) {
				// Each page fills in its own coroutine while this one moves on to the next type a
				// frame later.
				StartCoroutine(InitWeaponByType(childList, index));
				index ++;
				yield return 0;
			}
		}
		for(int i = 201; i < 203; i ++) {
			List<UserWeaponVO> childList = Global.UserData.GetUserWeaponByType(i);
			if(childList.Count > 0) {
				StartCoroutine(InitWeaponByType(childList, index));
				index ++;
				yield return 0;
			}
		}
		for(int i = 301; i < 303; i ++) {
			List<UserWeaponVO> childList = Global.UserData.GetUserWeaponByType(i);
			if(childList.Count > 0) {
				StartCoroutine(InitWeaponByType(childList, index));
				index ++;
				yield return 0;
			}
		}
		weaponContentObject.SetActive(true);
		scrolllist = weaponContentObject.GetComponent<UIScrollList>();
		scrolllist.Run(true);
		
		// Later count updates come through onMoveEnd as pages are centred.
		scrolllist.uiCenter.onMoveEnd = OnMoveEnd;
		// After two seconds the first page's count is shown; if page 0 is still filling, OnMoveEnd
		// finds no key and leaves the title as it is.
		yield return new WaitForSeconds(2f);
		OnMoveEnd(0);
	}
	
	//初始化每类中的物品显示
	private IEnumerator InitWeaponByType(List<UserWeaponVO> childList, int i) {
		GameObject weaponDragObject = CreateGameObject("UI/UISellItemDrag");
		weaponDragObject.transform.parent = weaponGridObject.transform;
		// Pages sit 800 units apart: page 2 at x 1600.
		weaponDragObject.transform.localPosition = new Vector3(i * 800, 0, 0);
		weaponDragObject.transform.localScale = Vector3.one;
		int count = 0;
		for(int j = 0; j < childList.Count; j ++) {
			UserWeaponVO vo = childList[j];
			GameObject weaponObject = CreateGameObject("UI/UIColWeaponChild");
			weaponObject.transform.parent = weaponDragObject.transform;
			// Five columns 140 apart from x -290, rows 130 apart from y 150: item 7 sits at (-10,
			// 20).
			weaponObject.transform.localPosition = new Vector3(-290 + (j%5) * 140, 150 + (j/5) * -130, -0.1f);
			weaponObject.transform.localScale = Vector3.one;
			UIColWeaponChild view = weaponObject.GetComponent<UIColWeaponChild>();
			view.vo = vo;
			view.onTap = OnWeaponTap;
			view.Open();
			if(vo.item_count > 0) {
				count ++;
			}
			
			yield return 0;
		}
		// InitWeapon gives each page a distinct index, so Add never meets a duplicate key.
		itemCountDic.Add(i, count.ToString() + "/" + childList.Count.ToString());
	}
	
	private void OnWeaponTap(object obj) {
	}
	
	private void OnMoveEnd(int index) {
		if(itemCountDic != null && itemCountDic.ContainsKey(index)) {
			title.SetCount(itemCountDic[index]);
		}
	}
	
	//----------FingerGesture拖动委托事件
	private void OnEnable() {
		// Handlers are added while enabled and removed in OnDisable, so a disabled or destroyed
		// view receives no drag events.
		FingerGestures.OnFingerDragBegin += OnDragBegin;
		FingerGestures.OnFingerDragEnd += OnDragEnd;
		FingerGestures.OnFingerDragMove += OnDragMove;
	}

	private void OnDisable() {
		FingerGestures.OnFingerDragBegin -= OnDragBegin;
		FingerGestures.OnFingerDragEnd -= OnDragEnd;
		FingerGestures.OnFingerDragMove -= OnDragMove;
	}
	
	private void OnDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos) {
		// Only the first finger drives the axis lock.
		if(fingerIndex == 0) {
			// Snapping is turned off and the panel's movement scale is zeroed, so nothing moves
			// until OnDragMove picks an axis.
			weaponGridObject.GetComponent<UIGrid>().enabled = false;
			weaponGridObject.GetComponent<UICenterOnChild>().enabled = false;
			fingerBeginPos = fingerPos;
			fingerBeinTime = Time.time;
			fingerDirection = FingerDirection.None;
			weaponContentPanel.scale = Vector3.zero;
		}
	}
	private void OnDragEnd(int fingerIndex, Vector2 fingerPos) {
		if(fingerIndex == 0) {
			fingerBeginPos = Vector2.zero;
			fingerBeinTime = 0f;
			// Page snapping returns only after a horizontal drag; after a vertical drag the grid
			// stays where it was dragged.
			if(fingerDirection == FingerDirection.Horizontal) {
				weaponGridObject.GetComponent<UIGrid>().enabled = true;
				weaponGridObject.GetComponent<UICenterOnChild>().enabled = true;
			}
			fingerDirection = FingerDirection.None;
		}
	}
	
	private void OnDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta) {
		if(fingerIndex == 0) {
			if(fingerDirection != FingerDirection.None) {
				return;
			}
			// The axis is decided once, on the first move more than 0.02 s after the drag began,
			// by the larger displacement. Example: 30 in x and 10 in y gives horizontal, with x
			// movement scaled by 1.5.
			if(fingerBeginPos != Vector2.zero && Time.time > fingerBeinTime + 0.02f) {
				if(Mathf.Abs(fingerPos.x - fingerBeginPos.x) > Mathf.Abs(fingerPos.y - fingerBeginPos.y)) {
					weaponContentPanel.scale = new Vector3(1.5f, 0, 0);
					fingerDirection = FingerDirection.Horizontal;
				} else {
					weaponContentPanel.scale = new Vector3(0, 1f, 0);
					fingerDirection = FingerDirection.Vertical;
				}
			}
		}
	}
}
