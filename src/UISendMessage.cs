/*
 * Popup for sending a text message to the user in vo. OK sends non-empty input through
 * GameAPI.SendMessage. On success it shows an alert and closes; on failure it shows the server's
 * message and stays open. On closing it calls onOver with null and destroys itself.
 */
using UnityEngine;

public class UISendMessage : UIContainer
{
    public GUIController.OnOverDelegate onOver;

    public UIInput txtIpt;
    public GameObject okObject;

    public UILabel nameLab;

    public UserInfoVO vo;

    void Awake()
    {
        Init();
    }
    
    public override void Init()
    {
        base.Init();
        AddButtonMessage(okObject, "OnTap");
    }

    public override void Open()
    {
        base.Open();
        nameLab.text = vo.name;
        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();
        if (onOver != null)
        {
            onOver(null);
        }
        Destroy(gameObject);
    }
    
    void OnTap()
    {
        // Empty input is ignored with no feedback.
        if (!string.IsNullOrEmpty(txtIpt.text))
        {
            GameAPI.SendMessage(vo.uid, txtIpt.text, OnSendMessage_CallBack);
        }
    }

    void OnSendMessage_CallBack(APIInfo info)
    {
        if (info.code == 0)
        {
            Alert(L("alertSendMessageSuccess"));
            MoveOut();
        }
        else
        {
            Alert(info.msg);
        }
    }
}
