/*
 * Skill icon labelled with the localized labLv text followed by skill_level, using a sprite named
 * by job; it refreshes on Open.
 */
using UnityEngine;

// ユニットアイテムスキルアイテム
public class UIUserItemSkill : UIElement {
	
  public GameObject btnObject;
  public UISprite iconSprite;			// ICON Sprite
  public UILabel levelLab;
  
	public int uid;
	public int	job;
  public int skill_level;

	void Awake()
	{
		Init ();
	}
	public override void Init() {
    base.Init();
  }
  
  public override void Open() {
    base.Open();
    UpdateData();
  }
  
  public override void UpdateData() {
    base.UpdateData();
    levelLab.text = L("labLv") + skill_level;
    iconSprite.spriteName = job.ToString();
  }
}
