/*
 * Alert popup showing info text; sends popup_open and popup_close events and passes callBack to
 * GUIController.AlertClose when closed.
 */
using UnityEngine;

public class UIAlertView : UIContainer {

    public GUIController.BtnCallBack callBack;

    public UILabel textLab;

    public string info;

    public bool lockTap = false;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Open()
    {
        base.Open();

        textLab.text = info;

        SendEvent("popup_open");

        // lockTap disables the close button's UIButton, and OnCloseTap also refuses to close while
        // it is set.
        if (lockTap) 
        {
            closeObject.GetComponent<UIButton>().enabled = false;
        } 
        else 
        {
            closeObject.GetComponent<UIButton>().enabled = true;
        }

        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();

        SendEvent("popup_close");

        // The popup_close event is sent before callBack is handed on.
        GUIController.Instance.AlertClose(callBack);
    }

    public override void OnCloseTap()
    {
        if (lockTap == false)
        {
            base.OnCloseTap();
        }
    }
}
