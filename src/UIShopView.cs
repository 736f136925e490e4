/*
 * Builds the shop screen. On the first Open it creates one UIShopChild row per GameConfig.shopList
 * entry, stacked in contentObject, and keeps them for later opens. Init shows or hides the
 * free-ticket button once, from the boot flag. Open hides the gacha button whenever an onOver
 * callback is set, and Closed calls that callback with null before telling GUIController the shop
 * closed.
 */
using UnityEngine;

public class UIShopView : UIContainer
{	
	public GUIController.OnOverDelegate onOver;
	

	public GameObject contentObject;
	public GameObject gachaObject;
	public GameObject freeTicketObject;
	
	GameObject[] itemList;
	
	void Awake()
	{
		Init();	
	}	

	public override void Init()
	{
		AddTitle(L("TitleShop"),UITitle.TitleType.Ticket,false,2,false);
		AddBackground3();
		base.Init();
		
		AddButtonMessage(gachaObject,"OnGachaTap");
		AddButtonMessage(freeTicketObject,"OnFreeTicketTap");
	
		if(Global.BootData.AdWallIsOpen)
		{
			freeTicketObject.SetActive(true);
		}
		else
		{
			freeTicketObject.SetActive(false);
		}
	}

	public override void Open()
	{
		base.Open();
		
		if( onOver != null) gachaObject.SetActive(false);
		else gachaObject.SetActive(true);
		
		// Rows are built only once; reopening reuses them without calling UpdateData again.
		if(itemList == null)
		{	
			itemList = new GameObject[GameConfig.shopList.Count];
			bool isIncentives = GameConfig.ShopIsIncentives();
			
			for(int i = 0;i < itemList.Length;i++)
			{
				GameObject obj = CreateGameObject("UI/UIShopChild");
				obj.transform.parent = contentObject.transform;
				// Rows sit 135 units apart from y=170 downward: row 0 at 170, row 1 at 35, row 2
				// at -100.
				obj.transform.localPosition = new Vector3(0,170 - i * 135,-1);
				obj.transform.localScale = Vector3.one;
				UIShopChild script = obj.GetComponent<UIShopChild>();
				script.vo = GameConfig.shopList[i];
				// isIncentives is set before UpdateData because UpdateInfo reads it.
				script.isIncentives = isIncentives;
				script.UpdateData();
				itemList[i] = obj;
			}
		}
		
		PurchaseAndroid.Instance.InitCashItem();
		
		MoveIn();
		
		// The free-ticket button starts rocking after 3 seconds and repeats every 5 seconds.
		if(freeTicketObject.activeSelf) InvokeRepeating("RockFreeButton",3,5);
		
	}
	
	public override void Closed()
	{
		base.Closed();
		if( onOver != null) onOver(null);
		GUIController.Instance.OnShopClose();
	}

	void Update()
	{
		// Escape closes any loading overlay left open on this screen.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GUIController.Instance.OnLoadingClose();
		}
	}
	
	void OnGachaTap()
	{
		MoveOut();
		GUIController.Instance.OnGachaOpen();
	}
	
	void OnFreeTicketTap()
	{
		GUIController.Instance.OnAdWallOpen();
	}
	
	public void BindCashItemPrice()
	{
	}
	
	/// <summary>
	/// Three chained rotations of the Background child: to -5 degrees over 0.2s, to 2 degrees from
	/// 0.2s over 0.4s, and back to 0 from 0.6s over 0.2s, about 0.8s in all.
	/// </summary>
	void RockFreeButton()
	{
		GameObject backObject = freeTicketObject.transform.FindChild("Background").gameObject;
		Vector3 oldPos = backObject.transform.position;
		iTween.RotateTo(backObject, iTween.Hash("rotation", new Vector3(0, 0, -5), "easeType", iTween.EaseType.linear, "time", 0.2f));
		iTween.RotateTo(backObject, iTween.Hash("rotation", new Vector3(0, 0, 2), "easeType", iTween.EaseType.linear, "time", 0.4f, "delay", 0.2f));
		iTween.RotateTo(backObject, iTween.Hash("rotation", new Vector3(0, 0, 0), "easeType", iTween.EaseType.linear, "time", 0.2f, "delay", 0.6f));
	}
}
