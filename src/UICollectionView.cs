/*
 * Builds a collection menu screen with a title, a background and three tappable items. Awake runs
 * Init, Open slides the screen in, and once the exit animation finishes Closed destroys the
 * screen's own object. The first two items open a weapon or follower sub-view; the third does
 * nothing.
 */
using UnityEngine;

public class UICollectionView : UIContainer {
	public GameObject item1Object;
	public GameObject item2Object;
	public GameObject item3Object;
	
	private GameObject colWeaponObject;
	private GameObject colFollowerObject;

	void Awake() {
		Init();
	}

	/// <summary>
	/// AddTitle runs before base.Init. If closeObject is unassigned, AddTitle adopts the title's
	/// close button, and UIContainer.Init then wires that button to OnCloseTap.
	/// </summary>
	public override void Init() {
		AddTitle(L("TitleCollection"));
		AddBackground();
		base.Init();

		AddButtonMessage(item1Object, "OnItem1Tap");
		AddButtonMessage(item2Object, "OnItem2Tap");
		AddButtonMessage(item3Object, "OnItem3Tap");
	}
	
	public override void Open() {
		base.Open();
		
		MoveIn();
	}

	public override void Closed() {
		base.Closed();
		
		Destroy(gameObject);
	}
	
	void OnItem1Tap() {
		// Unity's overloaded null check also treats a destroyed object as null. A tap after the
		// sub-view has been destroyed therefore creates a fresh one, while a tap while it still
		// exists does nothing.
		if (colWeaponObject == null) {
			colWeaponObject = UIGameRoot.Add("UI/UIColWeapon");
			UIColWeaponView colWeaponView = colWeaponObject.GetComponent<UIColWeaponView>();
			
			colWeaponView.Open();
		}
	}
	
	void OnItem2Tap() {
		if (colFollowerObject == null) {
			colFollowerObject = UIGameRoot.Add("UI/UIColFollower");
			UIColFollowerView colFollowerView = colFollowerObject.GetComponent<UIColFollowerView>();
			
			colFollowerView.Open();
		}
	}
	
	void OnItem3Tap() {
		
	}
}
