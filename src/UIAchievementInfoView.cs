/*
 * Popup with the details of one achievement and two share buttons, each worth a ticket reward.
 * Open fills the labels from vo and the user's achievement record, then UpdateData marks the
 * channels already shared. A button tap schedules a post through SocialManager; the channel's
 * callback closes the loading overlay, reports a first share to the game server and records it
 * locally, and the server reply refreshes the markers. vo must be set before Open, and the popup
 * destroys itself when closed.
 */
using UnityEngine;

public class UIAchievementInfoView : UIContainer {

    public AchievementVO vo;
    public GameObject gotObject;
    public GameObject noGotObject;
    public GameObject clearObject;
    public GameObject facebookObject;
    public GameObject twitterObject;
    public GameObject social1DoneObject;
    public GameObject social2DoneObject;
    public UISprite iconSprite;
    public UILabel nameLab;
    public UILabel titleLab;
    public UILabel descriptionLab;
    public UILabel social1TicketLab;
    public UILabel social2TicketLab;

    /// <summary>
    /// Holds the title label's original text, with its %name% and ^ markers, so every Open rebuilds
    /// the title from the template and not from an already replaced text.
    /// </summary>
    private string initTitleStr;
    private string shareContentStr;

    /// <summary>
    /// Seconds after which CancelLoading closes the loading overlay if no share callback has
    /// arrived.
    /// </summary>
    private float shareLoadingTime = 10.0f;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();

        AddButtonMessage(facebookObject, "OnFacebookTap");
        AddButtonMessage(twitterObject,"OnTwitterTap");

        // Both reward counts are read once at Init from the static game config.
        social1TicketLab.text = "x"+GameConfigDataVO.achSocial1Ticket.ToString();
        social2TicketLab.text = "x"+GameConfigDataVO.achSocial2Ticket.ToString();
		
    }

    public override void Open()
    {
        base.Open();

        // Only the first Open captures the template; later calls keep the stored copy.
        if (string.IsNullOrEmpty(initTitleStr))
            initTitleStr = titleLab.text;

        if (Global.UserData.IsAchievement(vo.Id) == true)
        {
            gotObject.SetActive(true);
            noGotObject.SetActive(false);
        }
        else
        {
            gotObject.SetActive(false);
            noGotObject.SetActive(true);
        }

        // ^ splits the title into two lines: template "A %name%^B" with Title "X" gives "A X" and
        // "B", shown as "A X\nB"; any parts after the second are dropped.
        string[] ss = initTitleStr.Replace("%name%", vo.Title).Split('^');

        if (ss.Length > 1)
        {
            titleLab.text = ss[0] + "\n" + ss[1];
        }
        else
        {
            titleLab.text = ss[0];
        }

        nameLab.text = vo.AchievementName;

        descriptionLab.text = vo.AchievementDescription;
        

        if (Global.UserData.IsAchievement(vo.Id) == true)
        {
            clearObject.SetActive(true);
        }
        else
        {
            clearObject.SetActive(false);
        }

        iconSprite.spriteName = vo.Icon.ToString();

        // Share text is a fixed Chinese prefix followed by the achievement name.
        shareContentStr = "我在【公主走你】中"+vo.AchievementName;

        UpdateData();

        MoveIn();
    }

    public override void UpdateData()
    {
        base.UpdateData();

        // Once a channel is recorded as shared, its done marker shows and its button handler is
        // removed so it can't post again; the handler is not added back when not shared.
        if (UTools.InArray(vo.Id, Global.UserData.social1_achieved) == true)
        {
            social1DoneObject.SetActive(true);
            RemoveButtonMessage(facebookObject);
        }
        else
        {
            social1DoneObject.SetActive(false);
        }

        if (UTools.InArray(vo.Id, Global.UserData.social2_achieved) == true)
        {
            social2DoneObject.SetActive(true);
            RemoveButtonMessage(twitterObject);
        }
        else
        {
            social2DoneObject.SetActive(false);
        }
    }

    public override void Closed()
    {
        base.Closed();

        // The popup is destroyed on close, so each display needs a new instance.
        Destroy(this.gameObject);
    }

    #region social1
    void OnFacebookTap()
    {
        if ((SocialManager.Instance.isInit) && (vo != null))
        {
            // The loading overlay and its timeout are used only when a Weibo account is bound, but
            // the post is scheduled either way.
            if (SocialManager.Instance.WeiboIsBind) 
            {
                GUIController.Instance.OnLoadingOpen();
                // Fallback: if no callback arrives within shareLoadingTime seconds, CancelLoading
                // closes the overlay.
                this.Invoke("CancelLoading", shareLoadingTime);
            }

            this.Invoke("InvokeSocial1Post", 0.1f);
        }
        else
        {
            //分享功能初始化失败
            Alert(L("alertShareInitError"));
        }
    }

    void InvokeSocial1Post()
    {
        // The callback is set just before posting and cleared again in OnSocial1CallBack.
        SocialManager.Instance.weiboCallBack = new OpenPlatformBase.CallBack(OnSocial1CallBack);
        // Image address is ShareUrlPrefix + "/wb/achievement/" + Icon + ".png", so Icon 7 gives
        // prefix/wb/achievement/7.png.
        SocialManager.Instance.WeiboPostMessage(shareContentStr,Global.BootData.ShareUrlPrefix + "/wb/achievement/" + vo.Icon.ToString() + ".png");
    }

    private void OnSocial1CallBack(UniShare.ResponseResult res)
    {
        // Cancels the pending timeout so it can't fire after the overlay is already closed.
        this.CancelInvoke("CancelLoading");

        GUIController.Instance.OnLoadingClose();

        SocialManager.Instance.weiboCallBack = null;

        if (res.returnType == UniShare.ReturnType.Success)
        {
            // Success
            if (UTools.InArray(vo.Id, Global.UserData.social1_achieved) == false)
            {
                // Only the first success per achievement reaches the server; the Id is added to
                // the local list right away, before the server answers.
                GameAPI.SocialAchievement(vo.Id, "wb", OnGameServer_CallBack);
                Global.UserData.social1_achieved.Add(vo.Id);
            }
        }
        else
        {
            Alert(L("alertShareError"));
        }
    }

    #endregion

    #region social2
    void OnTwitterTap()
    {
        if ((SocialManager.Instance.isInit) && (vo != null))
        {
            // Unlike the Weibo path, the overlay is always shown here.
            GUIController.Instance.OnLoadingOpen();
            this.Invoke("CancelLoading", shareLoadingTime);
            this.Invoke("InvokeSocial2Post", 0.1f);
        }
        else
        {
            //分享功能初始化失败
            Alert(L("alertShareInitError"));
        }
    }

    void InvokeSocial2Post()
    {
        SocialManager.Instance.weixinCallBack = new WeixinManager.OnRespHandler(OnSocial2CallBack);
        // Same image address scheme as social1, under /wx/ instead of /wb/.
        SocialManager.Instance.WeixinPostMessage(shareContentStr, Global.BootData.ShareUrlPrefix + "/wx/achievement/" + vo.Icon.ToString() + ".png");
    }

    private void OnSocial2CallBack(int code, string message)
    {
        this.CancelInvoke("CancelLoading");
        GUIController.Instance.OnLoadingClose();

        SocialManager.Instance.weixinCallBack = null;

        // Code 0 means success; any other code shows the error text followed by the returned
        // message.
        if (code == 0)
        {
            if (UTools.InArray(vo.Id, Global.UserData.social2_achieved) == false)
            {
                GameAPI.SocialAchievement(vo.Id, "wx", OnGameServer_CallBack);
                Global.UserData.social2_achieved.Add(vo.Id);
            }
        }
        else
        {
            Alert(L("alertShareError") + " " + message);
        }
    }

    #endregion

    /// <summary>
    /// Handles the server's answer for either channel; the Id was already added to the local list
    /// before the request, so it stays there whatever the answer.
    /// </summary>
    void OnGameServer_CallBack(APIInfo info)
    {
        if (info.code == 0)
        {
            Alert(L("alertFBDialogSuccess"));
            // Refresh shows the done marker and removes the button just shared.
            UpdateData();
        }
        else
        {
            Alert(info.msg);
        }
    }

    /// <summary>
    /// Only closes the overlay; a share callback arriving later still runs its own handling.
    /// </summary>
    void CancelLoading()
    {
        GUIController.Instance.OnLoadingClose();
    }

}
