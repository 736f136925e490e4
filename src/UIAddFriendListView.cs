/*
 * Add-friend menu with three options. The ID option opens UIAddFriendIDView, hides this menu with
 * MoveOut and brings it back when that popup's onOver fires; the other two only show a tip.
 */
using UnityEngine;

public class UIAddFriendListView : UIContainer {

    public GameObject idObject;
    public GameObject facebookObject;
    public GameObject twitterObject;

    private GameObject idAddObject;
    private GameObject fbAddObject;
    private GameObject ttAddObject;

    /// <summary>
    /// True while the ID popup is shown; Closed then skips OnAddFriendClose.
    /// </summary>
    private bool isHide;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        AddTitle(L("TitleAddFriend"));

        AddBackground();

        base.Init();

        AddButtonMessage(idObject, "OnIDTap");
        AddButtonMessage(facebookObject, "OnFacebookTap");
        AddButtonMessage(twitterObject, "OnTwitterTap");
    }

    public override void Open()
    {
        base.Open();

        MoveIn();

    }

    public override void Closed()
    {
        base.Closed();

        if (isHide==false)
            GUIController.Instance.OnAddFriendClose();
    }

    void OnIDTap()
    {
        // Only one ID popup at a time; the field reads null again once that popup destroys itself.
        if (idAddObject == null)
        {
            idAddObject = UIGameRoot.Add("UI/UIAddFriendID");

            UIAddFriendIDView idAddView = idAddObject.GetComponent<UIAddFriendIDView>();

            idAddView.onOver += OnIDOver;

            idAddView.Open();

            isHide = true;

            MoveOut();

            // Hands the popup object to GUIController as well.
            GUIController.Instance.addFriendIDObject = idAddObject;
        }
    }

    void OnIDOver()
    {
        isHide = false;

        MoveIn();
    }

    /// <summary>
    /// Both social options only show a fixed Chinese tip.
    /// </summary>
    void OnFacebookTap()
    {
        AlertTip("暂未开放！");
    }

    void OnTwitterTap()
    {
        AlertTip("暂未开放！");
    }
}
