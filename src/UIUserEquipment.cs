/*
 * Fills this panel from one `vo`: its picture, name, experience as "current/needed", a "+level"
 * tag above level zero, and an effect chosen by item type. Init fills it at once, and UpdateData
 * can be called again later to refresh it.
 */
using UnityEngine;

public class UIUserEquipment : UIElement
{
	public GameObject infoObject;
	public GameObject moreObject;
	public UILabel nameLab;
	public UILabel effectLab;
	public UILabel princessEffectLab;
	public UILabel expLab;
	public UILabel levelLab;
	public UISprite picSprite;
	public UISprite iconSprite;
	public UISprite maxSprite;
		
	public bool hideMore;
	
	/// <summary>
	/// Must be set before Init, because UpdateData reads it without a null check.
	/// </summary>
	public UserWeaponVO vo;
	
	public override void Init()
	{
		base.Init();
		UpdateData();
	}
		
	public override void UpdateData()
	{
		base.UpdateData();
		
		UFactory.BindItemAtlas(this.picSprite, this.vo.Item);
		
		if(this.hideMore)
		{
			this.moreObject.SetActive(false);
		}
		else
		{
			this.moreObject.SetActive(true);
		}

		nameLab.text = this.vo.Item.Name;
		// For example, item_exp 30 and need_exp 100 show "30/100".
		expLab.text = this.vo.item_exp.ToString() + "/" + this.vo.need_exp.ToString();
		if(this.vo.item_level > 0)
		{
			levelLab.text = "+" + this.vo.item_level.ToString();
		}
		else
		{
			levelLab.text = string.Empty;
		}
		
		// Any type other than 1, 2 or 3 leaves the icon and both effect labels as they were
		// before.
		if(this.vo.Item.iType == 1)
		{
			this.iconSprite.spriteName = "IconAP";
			this.iconSprite.gameObject.SetActive(true);
			effectLab.text = this.vo.effect.ToString();
			princessEffectLab.text = string.Empty;
		}
		else if(this.vo.Item.iType == 2)
		{
			this.iconSprite.spriteName = "IconHP";
			this.iconSprite.gameObject.SetActive(true);
			effectLab.text = this.vo.effect.ToString();
			princessEffectLab.text = string.Empty;
		}
		else if(this.vo.Item.iType == 3)
		{
			this.iconSprite.gameObject.SetActive(false);
			effectLab.text = string.Empty;
			princessEffectLab.text = Global.UserData.GetPrincessEffect(this.vo);
		}
		
		// The max badge is optional. With max_flg 1, level 3 shows "Evolve" and level 5 or higher
		// shows "Max".
		if(this.maxSprite != null)
		{
			if(this.vo.max_flg == 1)
			{
				if(this.vo.item_level < 5)
				{		
					this.maxSprite.spriteName = "Evolve";
				}
				else
				{
					this.maxSprite.spriteName = "Max";
				}
				this.maxSprite.gameObject.SetActive(true);
			}
			else
			{
				this.maxSprite.gameObject.SetActive(false);
			}
		}
	}
	
	public override void Closed()
	{
		base.Closed();
	}
}
