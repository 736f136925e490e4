/*
 * Shows a follower's base attack and HP with their bonuses. Animation counts each base label up to
 * base plus bonus, attack after 2 s and HP after 2.5 s, each over half a second.
 */
using UnityEngine;

public class UIMemberPlusInfo : UIElement {

	public UILabel baseAP;
	public UILabel baseHP;
	
	public UILabel plusAPLab;
	public UILabel plusHPLab;
	
	public UserFollowerVO vo;
	
	void Awake() {
		Init();
	}
	
	public override void Init ()
	{
		base.Init ();
	}
	
	public override void UpdateData ()
	{
		base.UpdateData ();
		
		baseAP.text = vo.ap_base.ToString();
		baseHP.text = vo.hp_base.ToString();

		plusAPLab.text = "+" + vo.ap_plus.ToString();		
		plusHPLab.text = "+" + vo.hp_plus.ToString();
		
	}
	
	/// <summary>
	/// vo is read only when the delayed calls fire, so it must still be set then.
	/// </summary>
	public void Animation() {
		Invoke("AnimationAP", 2);
		Invoke("AnimationHP", 2.5F);
	}
	
	void AnimationAP() {
        UFactory.DigitalEffect(baseAP.gameObject, vo.ap_base + vo.ap_plus, .5f);
	}
	
	void AnimationHP() {
        UFactory.DigitalEffect(baseHP.gameObject, vo.hp_base + vo.hp_plus , .5f);
	}
	
}
