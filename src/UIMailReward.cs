/*
 * Shows a mail reward item's icon, name and count; when vo is null, UpdateData leaves all three
 * untouched.
 */
using UnityEngine;


public class UIMailReward : UIElement {
	public UISprite iconSprite;
	public UILabel countLab;
	public UILabel nameLab;
	
	public ItemVO vo;
	public int count;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		base.Init();
	}
	
	public override void UpdateData() {
		base.UpdateData();
		
		if (vo != null) {
			countLab.text = count.ToString();
			nameLab.text = vo.Name;
			UFactory.BindItemAtlas(iconSprite, vo);
		}
	}
}
