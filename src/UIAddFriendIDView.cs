/*
 * Add-friend-by-ID popup. While open it polls the input field, strips it to digits, shortens it to
 * nine and parses it into friendId. The OK button looks the user up on the server and, if found,
 * opens the friend request view through GUIController. Closing runs onOver, stops polling and
 * destroys the popup.
 */
using UnityEngine;
using System;
using System.Text;

public class UIAddFriendIDView : UIContainer {

    public delegate void OnOverDelegate();

    public GameObject addObject;

    public UIInput idIpt;

    public UILabel myIdLab;

    public OnOverDelegate onOver;

    private int friendId;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        AddTitle(L("TitleIDAdd"));

        AddButtonMessage(addObject, "OnOKTap");

        base.Init();
    }

    public override void Open()
    {
        base.Open();

        // Polls every 0.3 s, first after 0.3 s; Closed stops it.
        this.InvokeRepeating("CheckInput", 0.3f, 0.3f);

        myIdLab.text = Global.UserData.uid.ToString();

        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();

        // onOver runs before polling stops and the object is destroyed.
        if (onOver != null)
            onOver();

        this.CancelInvoke("CheckInput");

        Destroy(gameObject);
    }

    void CheckInput()
    {
        string idStr = idIpt.text;

        StringBuilder txt = new StringBuilder();

        // Keeps only digit characters, so "a1b2" becomes "12".
        for (int i = 0; i < idStr.Length; i++)
        {
            int tmp = -1;

            if (Int32.TryParse(idStr.Substring(i, 1), out tmp) && tmp >= 0)
            {
                txt.Append(tmp.ToString());
            }
        }

        idIpt.text = txt.ToString();

        if (string.IsNullOrEmpty(idIpt.text) == false)
        {
            // More than nine digits keeps the first eight plus the last: "1234567890" becomes
            // "123456780". Nine digits at most always fit in an Int32.
            if (idIpt.text.Length > 9)
            {
                idIpt.text = idIpt.text.Substring(0, 8) + idIpt.text.Substring(idIpt.text.Length - 1, 1);
            }

            // With an empty field friendId keeps the value from the previous poll.
            Int32.TryParse(idIpt.text, out friendId);
        }
    }

    /// <summary>
    /// Uses friendId as parsed by the last poll, not the field's current text.
    /// </summary>
    void OnOKTap()
    {
        if (friendId > 0)
        {
            GameAPI.GetUserInfo(friendId, OnOkTap_CallBack);
        }
        else
        {
            Alert(L("alertInputIDError"));
        }
    }

    void OnOkTap_CallBack(APIInfo info)
    {
        if (info.code == 0)
        {
            // The server reply carries the user under customParameters "UserData"; a missing or
            // wrong typed entry shows the input error.
            UserInfoVO _userInfo = info.customParameters["UserData"] as UserInfoVO;

            if (_userInfo != null)
            {
                GUIController.Instance.OnApplyFriendOpen(_userInfo,OnApplyFriendOver);
            }
            else
            {
                Alert(L("alertInputIDError"));
            }
        }
        else
        {
            // A failed lookup clears the field before showing the server message.
            idIpt.text = string.Empty;
            Alert(info.msg);
        }
    }

    void OnApplyFriendOver(System.Object obj)
    {
    }
}
