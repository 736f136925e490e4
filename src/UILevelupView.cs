/*
 * Level-up popup showing the new level and the AP and HP bonuses from vo while a light object
 * spins. The close button stays unwired until the bottom panel has slid in after the entry
 * animation, so it cannot be tapped before then. Tapping close hides the panel and unwires the
 * button again before the base close runs.
 */
using UnityEngine;


public class UILevelupView : UIContainer {
	public HeroLevelingVO vo;
	
	public GameObject lightOjbect;
	public GameObject bottomObject;
	public UILabel levelLab;
	public UILabel apLab;
	public UILabel hpLab;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();
	}
	
	public override void Open() {
		base.Open();
		
		bottomObject.SetActive(false);
		RemoveButtonMessage(closeObject);
		
		levelLab.text = vo.Level.ToString();
		apLab.text = "+" + vo.ApBonus.ToString();
		hpLab.text = "+" + vo.HpBonus.ToString();
		
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed();
		
		GUIController.Instance.OnPopupAnimation2Close();
	}
	
	void Update() {
		RotateLight();
	}
	
	protected override void OnMoveInFinish(UITweener tweener) {
		base.OnMoveInFinish(tweener);
		
		SHowBottom();
	}
	
	public override void OnCloseTap() {
		bottomObject.SetActive(false);
		RemoveButtonMessage(closeObject);
		
		base.OnCloseTap();
	}
	
	void SHowBottom() {
		bottomObject.SetActive(true);
		
		Vector3 oldPosition = bottomObject.transform.localPosition;
		// The bottom panel starts 250 units below its rest position and tweens back up over 0.2
		// seconds.
		bottomObject.transform.localPosition = oldPosition - new Vector3(0.0f, 250.0f, 0.0f);
		
		TweenPosition tp = TweenPosition.Begin(bottomObject, 0.2f, oldPosition);
		tp.onFinished = ShowBottomFinish;
	}
	
	void ShowBottomFinish(UITweener tweener) {
		// The finished tween component is removed from bottomObject, and only then does close
		// become tappable.
		Destroy(tweener);
		AddButtonMessage(closeObject, "OnCloseTap");
	}
	
	void RotateLight() {
		// The light turns -30 degrees per second about z, scaled by frame time.
		lightOjbect.transform.Rotate(new Vector3(0, 0, -30.0f) * Time.deltaTime);
	}
}
