/*
 * Share screen with two social targets. Open fills the text box from shareInfoStr, or from
 * vo.Content when that is empty. Each social button first checks that SocialManager is initialised
 * and vo is set, may show a loading overlay with a timeout, and posts 0.1 s later through a
 * deferred method that registers the result callback. The callback cancels the timeout, hides the
 * overlay and hides that button on success. Closing calls onOver with null and then
 * GUIController's OnShareClose.
 */
using UnityEngine;

public class UIShareView : UIContainer
{
    public UIInput infoIpt;

    public GameObject social1Object;

    public GameObject social2Object;

    public GUIController.OnOverDelegate onOver;

    public string shareInfoStr;

    public ShareVO vo;

    /// <summary>
    /// Seconds after which CancelLoading hides the overlay if no result callback has arrived.
    /// </summary>
    private float shareLoadingTime = 10.0f;

    void Awake()
    {
        Init();

        // Button handlers are attached in Awake after Init, so they are added once per instance.
        AddButtonMessage(social1Object, "OnSocial1Tap");
        AddButtonMessage(social2Object, "OnSocial2Tap");
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Open()
    {
        base.Open();

        if (!string.IsNullOrEmpty(shareInfoStr))
        {
            infoIpt.text = shareInfoStr;
        }
        else if (vo != null)
        {
            infoIpt.text = vo.Content;
        }
        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();
        if (onOver != null)
        {
            onOver(null);
        }
        GUIController.Instance.OnShareClose();
    }

    void OnSocial1Tap()
    {
        if (SocialManager.Instance.isInit && vo != null)
        {
            // The overlay and timeout are used only when the account is already bound; otherwise
            // the post goes ahead without them.
            if (SocialManager.Instance.WeiboIsBind)
            {
                GUIController.Instance.OnLoadingOpen();
                Invoke("CancelLoading", shareLoadingTime);
            }
            Invoke("InvokeSocial1Post", 0.1f);
        }
        else
        {
            Alert(L("alertShareInitError"));
        }
    }
    private void InvokeSocial1Post()
    {
        SocialManager.Instance.weiboCallBack = new OpenPlatformBase.CallBack(OnSocial1CallBack);
        // Posts shareInfoStr if set, else vo.Content; vo was checked in OnSocial1Tap before this
        // call was scheduled.
        SocialManager.Instance.WeiboPostMessage(!string.IsNullOrEmpty(shareInfoStr) ? shareInfoStr : vo.Content, null);
    }

    void OnSocial1CallBack(UniShare.ResponseResult res)
    {
        CancelInvoke("CancelLoading");
        GUIController.Instance.OnLoadingClose();
        // The handler is removed after one result.
        SocialManager.Instance.weiboCallBack = null;



        if (res.returnType == UniShare.ReturnType.Share_Success)
        {
            social1Object.SetActive(false);
            AlertTip("分享成功！");
        }
        else
        {
            Alert(L("alertShareError"));
        }
    }

    void OnSocial2Tap()
    {
        if (SocialManager.Instance.isInit && vo != null)
        {
            GUIController.Instance.OnLoadingOpen();
            Invoke("CancelLoading", shareLoadingTime);
            Invoke("InvokeSocial2Post", 0.1f);
        }
        else
        {
            Alert(L("alertShareInitError"));
        }
    }
    private void InvokeSocial2Post()
    {
        SocialManager.Instance.weixinCallBack = new WeixinManager.OnRespHandler(OnSocial2CallBack);
        // The same text is passed as both arguments.
        SocialManager.Instance.WeixinPostMessage(!string.IsNullOrEmpty(shareInfoStr) ? shareInfoStr : vo.Content, !string.IsNullOrEmpty(shareInfoStr) ? shareInfoStr : vo.Content);
    }

    void OnSocial2CallBack(int code, string message)
    {
        CancelInvoke("CancelLoading");
        GUIController.Instance.OnLoadingClose();
        if (code == 0)
        {
            social2Object.SetActive(false);
            AlertTip("分享成功！");
        }
        else
        {
            // The failure alert appends the message text returned with the error code.
            Alert(L("alertShareError") + " " + message);
        }
    }
    void CancelLoading()
    {
        GUIController.Instance.OnLoadingClose();
    }
}
