/*
 * Shows totalPrice when opened. On OK it calls onOK with null and plays its exit animation, and it
 * destroys its own GameObject once closed.
 */
using UnityEngine;

public class UISellConfirmPop : UIContainer
{
    public GameObject okObject;
    public UILabel priceLab;
    public int totalPrice;

    public GUIController.BtnCallBack onOK;

    void Awake()
    {
        Init();
    }
    
    public override void Init()
    {
        base.Init();
        AddButtonMessage(okObject, "OnOkTap");
    }

    public override void Open()
    {
        base.Open();
        priceLab.text = totalPrice.ToString();
        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();
        Destroy(gameObject);
    }

    void OnOkTap()
    {
        // Without an onOK handler the OK tap does nothing and the popup stays open.
        if (onOK != null)
        {
            onOK(null);
            MoveOut();
        }
    }
}
