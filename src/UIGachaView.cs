/*
 * Presents the gacha lobby. It lists the gacha system messages, shows badges for how many draws
 * the current tickets afford, and opens UIGachaInfoView for the tapped option. While that popup is
 * up, this view slides out with IsHide set. The popup's onOver callback then clears the flag and
 * slides the view back in.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class UIGachaView : UIContainer
{
	public GameObject silverObject;
	public GameObject goldObject;
	public GameObject copperObject;
	public UILabel messageLab;
	
	public GameObject ticket1CountObject;
	public GameObject ticket2Tip1Object;
	public GameObject ticket2Tip2Object;
	
	/// <summary>
	/// True while the info popup has replaced this screen; it stops Closed from reporting a real
	/// close to GUIController.
	/// </summary>
	bool IsHide = false;
	
	void Awake()
	{
		Init();
	}
	
	public override void Init ()
	{
		AddTitle(L("TitleGacha"), UITitle.TitleType.Ticket);
		AddBackground3();
		base.Init();

		ticket1CountObject.SetActive(false);;
		ticket2Tip1Object.SetActive(false);;
		ticket2Tip2Object.SetActive(false);;
	}

	public GameObject popInfoObject;
	
	#region public
	
	public override void Open()
	{
		base.Open();
		
		// Each message adds its title and content separated by blank lines; a null list leaves the
		// label unchanged.
		List<SystemMessageVO> list = GameConfig.GetSystemMessageByType((int)SystemMessageType.Gacha);
		if(list != null)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < list.Count; i++) 
			{
				sb.Append(list[i].Title + "\n\n" + list[i].Content + "\n\n\n");
			}
			messageLab.text = sb.ToString();
		}
		
		// Integer division gives the whole draws affordable, capped at 99 for the badge: 23
		// tickets at a cost of 5 show 4.
		int defaultTicket1 = Global.UserData.common_ticket / GameConfigDataVO.GachaFriendTicketCost;
		defaultTicket1 = defaultTicket1 > 99 ? 99 : defaultTicket1;
		if(defaultTicket1 > 0)
		{
			ticket1CountObject.SetActive(true);;
			ticket1CountObject.GetComponentInChildren<UILabel>().text = defaultTicket1.ToString();
		}
		

		int defaultTicket2 = Global.UserData.premium_ticket / GameConfigDataVO.GachaPremiumTicketCost;
		defaultTicket2 = defaultTicket2 > 99 ? 99 : defaultTicket2;
		// When no premium draw is affordable, the second tip is shown instead of the count.
		if(defaultTicket2 > 0)
		{
			ticket2Tip1Object.SetActive(true);;
			ticket2Tip1Object.GetComponentInChildren<UILabel>().text = defaultTicket2.ToString();
		}
		else
		{
			ticket2Tip2Object.SetActive(true);
		}

		MoveIn();
	}
	

	#endregion
	
	#region protected
	
	public override void Closed()
	{
		base.Closed();

		if(IsHide == false)
		{
			GUIController.Instance.OnGachaClose();
		}
	}
	

	/// <summary>
	/// Button handlers are attached only after the slide-in ends, so taps during the animation do
	/// nothing.
	/// </summary>
	protected override void OnMoveInFinish(UITweener tweener) 
	{
		base.OnMoveInFinish (tweener);
		
		TutorialController.Instance.OnDo("tutorial_gacha_open");

		AddButtonMessage(silverObject, "OnSilverTap");
		AddButtonMessage(goldObject, "OnGoldTap");
		AddButtonMessage(copperObject, "OnCopperTap");
	}
	
	#endregion
	
	#region events
	
	public void OnSilverTap()
	{
		ticket1CountObject.SetActive(false);
		OnPopInfoOpen(1);
	}
	
	public void OnGoldTap()
	{
		ticket2Tip1Object.SetActive(false);
		ticket2Tip2Object.SetActive(false);
		OnPopInfoOpen(2);
	}
	
	public void OnCopperTap()
	{
		OnPopInfoOpen(3);
	}
	
	private void OnPopInfoOpen(int type){
		// Guards against a second popup. After the popup destroys itself, Unity's overloaded null
		// check treats the reference as null again.
		if(popInfoObject == null)
		{
			popInfoObject = UIGameRoot.Add("UI/UIGachaInfo");
			UIGachaInfoView script = popInfoObject.GetComponent<UIGachaInfoView>();
			script.onOver += OnPopInfoOver;
			script.summonType = type;
			script.Open();
			
			IsHide = true;
			MoveOut();
		}
	}
	void OnPopInfoOver(object obj){
		IsHide = false;
		MoveIn();
	}
	#endregion
	
}
