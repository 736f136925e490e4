/*
 * Shows the mail screen: a row of category tabs and a scrolling two-column grid of messages
 * filtered by the active tab. Open resets to the unfiltered tab, asks the server for the message
 * list, and builds the grid and refreshes the tab headers when the reply arrives. currentType
 * holds the active filter key. It is passed to Global.UserData.GetMessageByType and also decides
 * which tab is highlighted and whether the bulk-action button shows. Tapping a message hides this
 * view behind a detail panel, and closing that panel slides the view back and rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMailView : UIContainer {
	
	public GameObject messageContent;
	public GameObject allObject;
	
	public GameObject cate0Object;
	public GameObject cate1Object;
	public GameObject cate2Object;
	public GameObject cate4Object;
	public GameObject cate6Object;
    public GameObject cate7Object;
	
	/// <summary>
	/// Parent of one row object per listed message. InitMessage destroys and recreates it on every
	/// rebuild so old rows never pile up.
	/// </summary>
	GameObject dragListObject;
	/// <summary>
	/// Filter key for the active tab: empty for the first tab, otherwise "1", "23", "4", "6" or
	/// "7", as set by the tap handlers.
	/// </summary>
	string currentType;
    public GameObject mailInfoObject;
    /// <summary>
    /// True while the detail panel covers this view. Closed ignores calls in that state, so the
    /// mail screen is not closed while it is merely hidden.
    /// </summary>
    bool isHide;
	
	void Awake() {
		Init();
	}
	
	public override void Init() {
		
		AddTitle(L("TitleMail"));
		AddBackground();
		base.Init();
		
		// Handlers are bound by method name, so each string must match a method below exactly.
		AddButtonMessage(cate0Object, "OnCate0Tap");
		AddButtonMessage(cate1Object, "OnCate1Tap");
		AddButtonMessage(cate2Object, "OnCate2Tap");
		AddButtonMessage(cate4Object, "OnCate4Tap");
		AddButtonMessage(cate6Object, "OnCate6Tap");
		AddButtonMessage(cate7Object, "OnCate7Tap");
		AddButtonMessage(allObject, "OnTapAll");
				
	}
	
	public override void Open () {
		base.Open ();
		
		// Drops any grid from an earlier opening, so stale messages are not shown while the server
		// request is pending.
		if (dragListObject != null) {
			Destroy(dragListObject);
		}
		
		// Every opening starts on the unfiltered tab, which highlights the first tab and shows the
		// bulk button.
		currentType = string.Empty;
		OnMailCategoryChange(currentType);		
		MoveIn();
		
		// The grid is built only in the callback. The loading overlay opened here is closed there.
		GameAPI.MessageList(OnMessagList_CallBack);		
		GUIController.Instance.OnLoadingOpen();
		
	}

    void OnMessagList_CallBack(APIInfo info)
    {
		// The overlay closes whatever the result. On a nonzero code nothing is rebuilt, and the
		// grid stays empty after Open.
		GUIController.Instance.OnLoadingClose();
        if (info.code == 0)
        {
			cate0Object.GetComponent<UIMailTitle>().UpdateData();
			cate1Object.GetComponent<UIMailTitle>().UpdateData();
			cate2Object.GetComponent<UIMailTitle>().UpdateData();
			cate4Object.GetComponent<UIMailTitle>().UpdateData();
			cate6Object.GetComponent<UIMailTitle>().UpdateData();
            cate7Object.GetComponent<UIMailTitle>().UpdateData();
			
            InitMessage(string.Empty);
        }
    }
	
	
	public override void Closed ()
	{
        if (!isHide)
        {
		    base.Closed ();
		    GUIController.Instance.OnMailClose();		
        }
    }
	
	/// <summary>
	/// Rebuilds the grid for one filter key. Column is i % 2 and row is i / 2, with rows 160 units
	/// apart. So i=0 lands at (-210,185), i=1 at (210,185), i=2 at (-210,25) and i=3 at (210,25).
	/// </summary>
	void InitMessage(string type) {
		
		if (dragListObject != null) {
			Destroy(dragListObject);
		}
		
		dragListObject = CreateGameObject("UI/UIMailDragList");
		dragListObject.transform.parent = messageContent.transform;
		dragListObject.transform.localPosition = new Vector3(0, -18, 0);
		dragListObject.transform.localScale = Vector3.one;
		
		List<MessageVO>	messageList;
		messageList = Global.UserData.GetMessageByType(type);		
		
		for (int i = 0; i < messageList.Count; i++) {
			GameObject childObject = CreateGameObject("UI/UIMailChild");
			childObject.transform.parent = dragListObject.transform;
			childObject.transform.localScale = Vector3.one;
			childObject.transform.localPosition = new Vector3(-210 + (i % 2) * 420, 185 - (i / 2) * 160, -1);
			UIMailChild child = childObject.GetComponent<UIMailChild>();
            // Tapping a row hands its message to OnMailInfoOpen.
            child.onTap = OnMailInfoOpen;
			child.vo = messageList[i];
			child.UpdateData();
		}
		
		UIDraggablePanel  dragPanel = messageContent.GetComponent<UIDraggablePanel>();
		// Four messages fill two rows. Up to that count dragging is switched off with a zero
		// scale, and above it only vertical dragging is allowed.
		if (messageList.Count <= 4)
			dragPanel.scale = Vector3.zero;
		else
			dragPanel.scale = new Vector3(0,1,0);
	
		// Puts the content and its clip offset back to the start while keeping the clip size, so a
		// rebuilt list always shows its first rows.
		messageContent.transform.localPosition = new Vector3(0,-35,0);
		
		UIPanel panel = messageContent.GetComponent<UIPanel>();
		panel.clipRange = new Vector4(0,0, panel.clipRange.z, panel.clipRange.w);
	
	}
	
	public override void UpdateData ()
	{
		base.UpdateData ();
		InitMessage(currentType);
	}
	
	/// <summary>
	/// Each tab handler sets currentType first, then rebuilds and re-highlights only if its own tab
	/// is not already highlighted. Tapping the active tab therefore changes nothing visible.
	/// </summary>
	void OnCate0Tap() {
		currentType = string.Empty;
		if (cate0Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName == "MailCateDisable") {
			InitMessage(currentType);
			OnMailCategoryChange(currentType);
		}
	}
	
	void OnCate1Tap() {
		currentType = "1";
		if (cate1Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName == "MailCateDisable") {
			InitMessage(currentType);
			OnMailCategoryChange(currentType);
		}
	}
	
	void OnCate2Tap() {
		currentType = "23";
		if (cate2Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName == "MailCateDisable") {
			InitMessage(currentType);
			OnMailCategoryChange(currentType);
		}
	}
	
	void OnCate4Tap() {
		currentType = "4";
		if (cate4Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName == "MailCateDisable") {
			InitMessage(currentType);
			OnMailCategoryChange(currentType);
		}
	}
	
	void OnCate6Tap() {
		currentType = "6";
		if (cate6Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName == "MailCateDisable") {
			InitMessage(currentType);
			OnMailCategoryChange(currentType);
		}
	}
	
    void OnCate7Tap()
    {
        currentType = "7";
        if (cate7Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName == "MailCateDisable")
        {
            InitMessage(currentType);
            OnMailCategoryChange(currentType);
        }
    }
	
	/// <summary>
	/// Greys out all six tabs, then highlights the one matching the key. The bulk button is shown
	/// for the empty key, "6" and "7", and hidden for "1", "23" and "4". Any other key falls to
	/// default and highlights the first tab.
	/// </summary>
	void OnMailCategoryChange(string type) {
		
		cate0Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateDisable";
		cate1Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateDisable";
		cate2Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateDisable";
		cate4Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateDisable";
		cate6Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateDisable";
		cate7Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateDisable";
		
		switch(type)
		{
		case "1":
			allObject.SetActive(false);
			cate1Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateEnable";
			break;
		case "23":
			allObject.SetActive(false);
			cate2Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateEnable";
			break;
		case "4":
			allObject.SetActive(false);
			cate4Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateEnable";
			break;
		case "6":
			allObject.SetActive(true);
			cate6Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateEnable";
			break;
        case "7":
            allObject.SetActive(true);
            cate7Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateEnable";
            break;
        default:
            allObject.SetActive(true);
			cate0Object.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "MailCateEnable";
			break;
		}
	}
	
    /// <summary>
    /// Tab headers are refreshed on every row tap. Only one detail panel exists at a time, so while
    /// mailInfoObject is set a tap does nothing more.
    /// </summary>
    void OnMailInfoOpen(object obj)
    {

        MessageVO vo = (MessageVO)obj;

		cate0Object.GetComponent<UIMailTitle>().UpdateData();
		cate1Object.GetComponent<UIMailTitle>().UpdateData();
		cate2Object.GetComponent<UIMailTitle>().UpdateData();
		cate4Object.GetComponent<UIMailTitle>().UpdateData();
		cate6Object.GetComponent<UIMailTitle>().UpdateData();
        cate7Object.GetComponent<UIMailTitle>().UpdateData();

		if (mailInfoObject == null)
        {
            // Set before MoveOut so that any Closed call while hidden skips base.Closed and
            // OnMailClose.
            isHide = true;
            MoveOut();
			allObject.SetActive(false);

            mailInfoObject = UIGameRoot.Add("UI/UIMailInfo");
            UIMailInfo mail = mailInfoObject.GetComponent<UIMailInfo>();
			mail.vo = vo;
            mail.onCloseTap = OnMailInfoClose;
            // The panel reports changes through OnMailInfoUpdate, which broadcasts
            // "update_user_data" to listeners such as the main HUD.
            mail.returnDel = OnMailInfoUpdate;
			mail.Open();
		}
	}
	
	void OnMailInfoClose(object obj) {
        // Hands the panel back to UIGameRoot's cache and clears the reference, so the next row tap
        // creates a fresh panel.
        UIGameRoot.ToCache(mailInfoObject);
		mailInfoObject = null;
        MoveIn();

        // The bulk button is restored here only for the empty key and "6".
        if (string.IsNullOrEmpty(currentType) || currentType.Equals("6"))
            allObject.SetActive(true);

        // Cleared once the view is moving back in, so Closed works again, then the grid is rebuilt
        // for the same filter.
        isHide = false;
        UpdateData();
	}

    void OnMailInfoUpdate(APIInfo info)
    {
        SendEvent("update_user_data");
    }

	

	/// <summary>
	/// The bulk action depends on the filter. Unfiltered marks everything read locally. "6" and "7"
	/// each claim all items through the server. Every other key just hides the button.
	/// </summary>
	void OnTapAll() {

		if (string.IsNullOrEmpty(currentType))
        {
            // Every stored message loses its new flag, not only the ones listed, and the change is
            // saved locally without a server call.
            foreach (MessageVO o in Global.UserData.user_message)
            {
                o.is_new = false;
            }

            GameAPI.SaveLocalData();
            UpdateData();
		}
        else if (currentType == "6")
        {
            GUIController.Instance.OnLoadingOpen();
            GameAPI.GetHelperBonusAll(OnAllHelperGet_CallBack);
        }
        else if (currentType == "7")
        {
            GUIController.Instance.OnLoadingOpen();
            GameAPI.FBAcceptAllGift(OnAllFBGift_CallBack);
        }
        else
        {
		    allObject.SetActive(false);
        }
	}

	/// <summary>
	/// Marks every still-visible type 6 message hidden in local data, then rebuilds so the claimed
	/// entries leave the grid.
	/// </summary>
	void OnAllHelperGet_CallBack(APIInfo info)
	{
		GUIController.Instance.OnLoadingClose();

		foreach (MessageVO o in Global.UserData.user_message) {
			if (o.msg_type == 6 && o.is_hide == false) {
				o.is_hide = true;
			}
		}
		
		UpdateData();
	}

	/// <summary>
	/// Same as the type 6 callback but for type 7 messages claimed through FBAcceptAllGift.
	/// </summary>
	void OnAllFBGift_CallBack(APIInfo info)
	{
		GUIController.Instance.OnLoadingClose();
		
		foreach (MessageVO o in Global.UserData.user_message) {
			if (o.msg_type == 7 && o.is_hide == false) {
				o.is_hide = true;
			}
		}
		
		UpdateData();
	}
	
}
