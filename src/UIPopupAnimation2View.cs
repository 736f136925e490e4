/*
 * Popup for a level-up or an evolve, showing the ap and hp gains. The caller sets type, item_id,
 * ap and hp before Open, because UpdateData reads them. "Levelup" hides the icon and puts both
 * gains side by side. "Evolve" shows the item icon and lays out only the positive gains, centring
 * the icon when there are none. Any other type only sets the two labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopupAnimation2View : UIContainer
{
	public UISprite titileSprite;

	public GameObject info1Object;
	public GameObject info2Object;

	public UILabel apLab;
	public UILabel hpLab;

	public UISprite iconSprite;
	
	public string type;
	public int item_id;
	public int ap;
	public int hp;

	static Dictionary<string, int> yf;

	void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		base.Init ();
	}
	
	public override void Open()
	{
		base.Open();
		
		UpdateData();
		MoveIn();
	}
	
	public override void Closed()
	{
		base.Closed();
		GUIController.Instance.OnPopupAnimation2Close();
	}

	public override void UpdateData()
	{
		base.UpdateData ();

		apLab.text = "+" + ap;
		hpLab.text = "+" + hp;

		switch(type){
		case "Levelup":
			iconSprite.gameObject.SetActive(false);
			// The type string itself is used as the title sprite name.
			titileSprite.spriteName = type;

			info1Object.SetActive(true);
			info2Object.SetActive(true);
			info1Object.transform.localPosition = new Vector3(-100,0,0);
			info2Object.transform.localPosition = new Vector3(100,0,0);
			break;
		case "Evolve":
			iconSprite.gameObject.SetActive(true);
			ItemVO vo = GameConfig.GetItemById(item_id);
			UFactory.BindItemAtlas(iconSprite, vo);
			
			titileSprite.spriteName = "Evolve2";
			iconSprite.transform.localPosition = new Vector3(-109,-58,0);
			// Both positive: the ap and hp gains stack at y 32 and -50. Only one positive: that
			// one is centred at y -9.
			if(ap > 0 && hp > 0){
				info1Object.SetActive(true);
				info2Object.SetActive(true);
				info1Object.transform.localPosition = new Vector3(84,32,0);
				info2Object.transform.localPosition = new Vector3(84,-50,0);
			}else if(ap > 0){
				info1Object.SetActive(true);
				info2Object.SetActive(false);
				apLab.text = "+" + ap;
				info1Object.transform.localPosition = new Vector3(84,-9,0);
			}else if(hp > 0){
				info1Object.SetActive(false);
				info2Object.SetActive(true);
				hpLab.text = "+" + hp;
				info2Object.transform.localPosition = new Vector3(84,-9,0);
			}else{
				info1Object.SetActive(false);
				info2Object.SetActive(false);
				iconSprite.transform.localPosition = new Vector3(0,-58,0);
			}
			break;
		}
		// Called after every branch so the sprite takes its native size whenever its name changes.
		titileSprite.MakePixelPerfect();
	}
}
