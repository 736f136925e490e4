/*
 * Clickable ad banner that opens a web address chosen by adId, in the in-app web view on mobile or
 * with Application.OpenURL elsewhere.
 */
using UnityEngine;

public class UIAd : UIElement {

    public UISprite adSprite;

    public int adId = 1;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();

        AddButtonMessage(gameObject, "OnTap");
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    void OnTap()
    {
        string url = string.Empty;

        // adId 1 uses the official address from boot data, 2 a fixed address; any other value
        // leaves url empty and the tap does nothing.
        switch (adId)
        {
            case 1:
                url = Global.BootData.OfficialUrl;
                break;
            case 2:
                url = "http://weibo.com/1000000000";
                break;
        }

        if (string.IsNullOrEmpty(url) == false)
        {
            // Android and iPhone load the page in WebViewController; other platforms hand it to
            // Application.OpenURL.
            if ((Application.platform == RuntimePlatform.Android) ||
                (Application.platform == RuntimePlatform.IPhonePlayer))
            {
                WebViewController.Instance.Load(url);
            }
            else
            {
                Application.OpenURL(url);
            }
        }
    }
}
