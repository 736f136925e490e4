/*
 * Builds a breakdown panel for one follower's attack and HP: the name and totals go into labels,
 * and a stack of rows is placed under contentObject. The rows show the plus bonus when the
 * follower has one, then the level-up bonus, the equipment bonus, and the follower's top weapon
 * and accessory. followerVO must be assigned before Open, because UpdateData reads it. Closed
 * reports to onOver and destroys the whole panel.
 */
using UnityEngine;

public class UIFollowerValueInfoView : UIContainer {
	
	public GUIController.OnOverDelegate onOver;

	public UILabel titleLab;
	public UILabel totalAPLab;
	public UILabel totalHPLab;
	public GameObject contentObject;

	/// <summary>
	/// Must be set before Open; every label and row reads it.
	/// </summary>
	public UserFollowerVO followerVO;


	void Awake(){
		Init();	
	}

	public override void Init(){
		base.Init ();
	}

	public override void Open(){
		base.Open();
		UpdateData();
		MoveIn();
	}

	/// <summary>
	/// Each row is a new UIValueInfoChild prefab placed at y = 110 - 100 * countRaw, and countRaw
	/// goes up after each row. With a plus bonus there are five rows at y = 110, 10, -90, -190 and
	/// -290. Without one the plus row is skipped and the other four shift up to 110 through -190.
	/// </summary>
	public override void UpdateData(){
		base.UpdateData ();

		GameObject infoChildObject = null;
		UIValueInfoChild script = null;
		titleLab.text = followerVO.Character.Name;
		totalAPLab.text = followerVO.ap_total.ToString();
		totalHPLab.text = followerVO.hp_total.ToString();
		int countRaw = 0;
		// The plus row appears only for a plus level above zero, and its title adds the level, so
		// plus level 3 reads as the bonus label followed by "+3".
		if(followerVO.plus_level > 0){
			infoChildObject = CreateGameObject("UI/UIValueInfoChild");
			infoChildObject.transform.parent = contentObject.transform;
			infoChildObject.transform.localPosition = new Vector3(0,110-100*countRaw,0);
			infoChildObject.transform.localScale = Vector3.one;			
			script = infoChildObject.GetComponent<UIValueInfoChild>();
			script.title = L("labFollowerPlusBonus") + "+" + followerVO.plus_level;
			script.ap = followerVO.ap_plus;
			script.hp = followerVO.hp_plus;
			script.info = string.Empty;
			script.UpdateData();	
			
			countRaw ++;
		}

		infoChildObject = CreateGameObject("UI/UIValueInfoChild");
		infoChildObject.transform.parent = contentObject.transform;
		infoChildObject.transform.localPosition = new Vector3(0,110-100*countRaw,0);
		infoChildObject.transform.localScale = Vector3.one;
		script = infoChildObject.GetComponent<UIValueInfoChild>();
		script.title = L("labLevelupBonus");
		script.ap = followerVO.ap_level;
		script.hp = followerVO.hp_level;
		script.info = string.Empty;
		script.UpdateData();

		countRaw ++;

		infoChildObject = CreateGameObject("UI/UIValueInfoChild");
		infoChildObject.transform.parent = contentObject.transform;
		infoChildObject.transform.localPosition = new Vector3(0,110-100*countRaw,0);
		infoChildObject.transform.localScale = Vector3.one;
		script = infoChildObject.GetComponent<UIValueInfoChild>();
		script.title = L("labEquipmentBonus");
		script.ap = followerVO.ap_equiped;
		script.hp = followerVO.hp_equiped;
		script.info = string.Empty;
		script.UpdateData();

		countRaw ++;

		infoChildObject = CreateGameObject("UI/UIValueInfoChild");
		infoChildObject.transform.parent = contentObject.transform;
		infoChildObject.transform.localPosition = new Vector3(0,110-100*countRaw,0);
		infoChildObject.transform.localScale = Vector3.one;
		script = infoChildObject.GetComponent<UIValueInfoChild>();
		// The last two rows take their name and values from weapon_max and acce_max and carry the
		// max-bonus label as their info text.
		script.title = followerVO.weapon_max.name;
		script.ap = followerVO.weapon_max.ap;
		script.hp = followerVO.weapon_max.hp;
		script.info = L("labMaxBonus");
		script.UpdateData();

		countRaw ++;

		infoChildObject = CreateGameObject("UI/UIValueInfoChild");
		infoChildObject.transform.parent = contentObject.transform;
		infoChildObject.transform.localPosition = new Vector3(0,110-100*countRaw,0);
		infoChildObject.transform.localScale = Vector3.one;
		script = infoChildObject.GetComponent<UIValueInfoChild>();
		script.title =  followerVO.acce_max.name;
		script.ap = followerVO.acce_max.ap;
		script.hp = followerVO.acce_max.hp;
		script.info = L("labMaxBonus");
		script.UpdateData();

		countRaw ++;

	}

	/// <summary>
	/// onOver is called with null before the panel destroys its own GameObject, so a callback that
	/// needs the panel must act inside onOver.
	/// </summary>
	public override void Closed(){
		base.Closed();
		if(onOver != null){
			onOver(null);
		}
		Destroy(gameObject);
	}
}
