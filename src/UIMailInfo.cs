/*
 * Detail view for one mail message, with its behavior chosen by msg_type. vo must be set before
 * Open, which fills the header labels and then, in order, the body text, any extra widget and the
 * OK button label. Tapping OK or delete marks the message hidden, sends the matching GameAPI
 * request with returnDel as its reply handler, and animates out. Closed then passes vo to
 * onCloseTap and destroys the view.
 */
using UnityEngine;


public class UIMailInfo : UIContainer {
	public GUIController.BtnCallBack onCloseTap;
	public API.ReturnDelegate returnDel;
	
	public UISprite iconSprite;
	
	public UILabel timeLab;
	public UILabel nameLab;
	public UILabel titleLab;
	public UILabel contentLab;
	public GameObject okObject;
	public GameObject deleteObject;
	
	private GameObject messageObject;
	
	public MessageVO vo;
	private GameObject userInfoObject;
	private GameObject rewardObject;
	
	void InitContent() {
		// Types 2, 3 and 4 show the raw message content; other types fill the inbox template,
		// replacing %name% with the sender's name and %number% with msg_value.
		if (vo.msg_type == 2 || vo.msg_type == 3 || vo.msg_type == 4) {
			contentLab.text = vo.msg_content;
		} else {
			contentLab.text = vo.inbox.Content;
			contentLab.text = contentLab.text.Replace("%name%", vo.user_info.name);
			contentLab.text = contentLab.text.Replace("%number%", vo.msg_value.ToString());
		}
	}
	
	void InitExtraContent() {
		// Type 1 adds a sender card. Type 4 adds a reward widget, but only when msg_reward_id
		// names a known item. Type 7 adds a Facebook gift widget, given the sender's uid and
		// msg_value as the gift type. Other types add nothing.
		if (vo.msg_type == 1) {
			userInfoObject = CreateGameObject("UI/UIUserFriend");
			userInfoObject.transform.parent = bodyObject.transform;
			userInfoObject.transform.localScale = Vector3.one;
			userInfoObject.transform.localPosition = new Vector3(0, -25, 0);
			
			UIUserFriend component = userInfoObject.GetComponent<UIUserFriend>();
			component.vo = vo.user_info;
			component.UpdateData();
		} else if (vo.msg_type == 4){
			if (vo.msg_reward_id > 0) {
				ItemVO itemVO = GameConfig.GetItemById(vo.msg_reward_id);
				
				if (itemVO != null) {
					rewardObject = CreateGameObject("UI/UIMailReward");
					rewardObject.transform.parent = bodyObject.transform;
					rewardObject.transform.localScale = Vector3.one;
					rewardObject.transform.localPosition = new Vector3(0, 0, 0);
					
					UIMailReward component = rewardObject.GetComponent<UIMailReward>();
					component.vo = itemVO;
					component.count = vo.msg_value;
					component.UpdateData();
				}
			} 
		} else if (vo.msg_type == 7) {
			rewardObject = CreateGameObject("UI/UIMailFBGift");
			rewardObject.transform.parent = bodyObject.transform;
			rewardObject.transform.localScale = Vector3.one;
			rewardObject.transform.localPosition = new Vector3(0, 0, -1);
			
			UIMAILFBGift component = rewardObject.GetComponent<UIMAILFBGift>();
            component.uid = vo.user_info.uid;
            component.giftType = vo.msg_value;
			component.UpdateData();
		}
	}
	
	void InitOKButtonText() {
		// Type 2 gets the Reply label, types 1, 4, 6 and 7 get Accept, and every other type gets
		// the lookup of an empty key.
		if (vo.msg_type == 2) {
			okObject.GetComponentInChildren<UILabel>().text = L("btnReply");
		} else if (vo.msg_type == 1 || vo.msg_type == 4 || vo.msg_type == 6 || vo.msg_type == 7) {
			okObject.GetComponentInChildren<UILabel>().text = L("btnAccept");
		} else {
			okObject.GetComponentInChildren<UILabel>().text = L("");
		}
	}
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		AddTitle(L("TitleMailInfo"));
		
		base.Init();
		
		AddButtonMessage(okObject, "OnOkTap");
		AddButtonMessage(deleteObject, "OnDeleteTap");
	}
	
	public override void Open() {
		base.Open();
		
		UFactory.BindMessageIconSprite(iconSprite, vo);
		
		nameLab.text = vo.user_info.name;
		titleLab.text = vo.inbox.Title;
		timeLab.text = vo.msg_time;
		if (vo.msg_type == 3) {
			nameLab.color = Color.red;
		}
		InitContent();
		InitExtraContent();
		InitOKButtonText();
		
		MoveIn();
	}
	
	public override void Closed() {
		base.Closed();
		
		// 保护机制
		if (onCloseTap != null) {
			onCloseTap(vo);
		}
		
		Destroy(gameObject);
	}
	
	void OnOkTap() {
		// 根据情况做不同的事件
		switch (vo.msg_type) {
		case 1: // 加好友
			// is_hide is set locally at once for each handled type, before any server reply
			// arrives.
			vo.is_hide = true;
			
			GameAPI.AcceptForFriend(vo.msg_id, returnDel);
			break;
		case 2: // 回复
			vo.is_hide = true;
			
			GUIController.Instance.OnSendMailOpen(vo.user_info, null);
			break;
		case 4:
			vo.is_hide = true;
			
			GameAPI.SystemReward(vo.msg_id, returnDel);
			
			// When an item id and a positive count are given, a reward popup also opens. It uses a
			// UserWeaponVO built from the item's id, the message count and the item's Rarity as
			// level, and items of type 4 use the title variant without info.
			if (vo.msg_reward_id > 0 && vo.msg_value > 0) {
				ItemVO itemVO = GameConfig.GetItemById(vo.msg_reward_id);
				UserWeaponVO vo2 = new UserWeaponVO();
				vo2.item_id = itemVO.Id;
				vo2.item_count = vo.msg_value;
				vo2.item_level = itemVO.Rarity;
				
				if (itemVO.iType == 4) {
					GUIController.Instance.OnPopupAnimationOpen(vo2, UIPopupAnimationView.TitleType.ItemGetNoInfo);
				} else {
					GUIController.Instance.OnPopupAnimationOpen(vo2, UIPopupAnimationView.TitleType.ItemGet);
				}
			}
			
			break;
		case 6:
			vo.is_hide = true;
			
			GameAPI.GetHelperBonus(vo.msg_id, returnDel);
			break;
        case 7:
			vo.is_hide = true;
			
			GameAPI.FBAcceptGift(vo.msg_id, returnDel);
			break;
		}
		
		// MoveOut runs for every type, including types with no case such as 3, where tapping OK
		// only closes the view.
		MoveOut();
	}
	
	void OnDeleteTap() {
		// The message is hidden locally before the removal request returns.
		vo.is_hide = true;
		
		GameAPI.RemoveMessage(vo.msg_id, returnDel);
		
		MoveOut();
	}
}
