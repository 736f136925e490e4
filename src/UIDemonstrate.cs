/*
 * Plays a character's skill demonstration. Open binds the anchor to the in-game camera, shows the
 * job and character name, starts HeroSkillDisplay with cid and skillLevel, and hides the effect
 * camera. The close button skips the exit animation by calling Closed directly. Closed fires
 * onOver, restores the effect camera and notifies GUIController. The gacha button is shown only
 * when isSummon is true, and its tap closes through the controller without running Closed.
 */
using UnityEngine;

public class UIDemonstrate : UIContainer {
	/// <summary>
	/// cid, skillLevel, isSummon and onOver are read only in Open and Closed, so set them before
	/// Open.
	/// </summary>
	public int cid;
	
	public int skillLevel;
	public bool isSummon;

	public GUIController.OnOverDelegate onOver;

	public UILabel name;
	public HeroSkillDisplay view;
	
	public UIAnchor inGameUIAnchor;
	public Camera inGameCamera;
	
	public GameObject gachaObject;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();
		AddButtonMessage(gachaObject, "OnGachaTap");
	}
	
	public override void Open() {
		base.Open();

		inGameUIAnchor.uiCamera = inGameCamera;

		CharacterVO vo = GameConfig.GetCharacterById(cid);
		name.text = vo.JobVO.Name + " - " + vo.Name;
		
		view.StartScene(cid, skillLevel);

		Global.EffectCamera.gameObject.SetActive(false);
		if (isSummon) {
			gachaObject.SetActive(true);
		} else {
			gachaObject.SetActive(false);
		}
	}

	public override void OnCloseTap() {
		Closed();
	}
	
	public override void Closed() {
		base.Closed();
		
		if (onOver != null) {
			onOver(null);
		}
		
		Global.EffectCamera.gameObject.SetActive(true);
		
		GUIController.Instance.OnDemonstrateClose();
	}
	
	void OnGachaTap() {
		GUIController.Instance.OnGachaOpen();
		GUIController.Instance.OnDemonstrateClose();
	}
}
