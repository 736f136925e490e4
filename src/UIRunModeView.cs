/*
 * Presents a run-mode picker. Each of the four buttons stores a Config.RunModel value and starts
 * the exit animation. When the view finishes closing, it passes that value to onOver and destroys
 * itself. A second panel lets the user type a numeric user id; the id is stored in
 * Entrance.Instance.assignUserId and shown on the change-user button.
 */
using UnityEngine;

using static APIVO;

public class UIRunModeView : UIContainer
{
    public GameObject btn1Object;
    public GameObject btn2Object;
    public GameObject btn3Object;
    public GameObject btn4Object;
    public GUIController.OnOverDelegate onOver;
    public GameObject changeUserObject;
    public GameObject setUserObject;
    public GameObject changeObject;
    public UIInput userIpt;

    /// <summary>
    /// Holds the mode set by the last tap. If the view closes without any tap, Closed reports the
    /// enum's default value.
    /// </summary>
    Config.RunModel type;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        AddBackground();
        base.Init();
        AddButtonMessage(btn1Object, "Tap1");
        AddButtonMessage(btn2Object, "Tap2");
        AddButtonMessage(btn3Object, "Tap3");
        AddButtonMessage(btn4Object, "Tap4");
        AddButtonMessage(changeUserObject, "OnChangeUserOpen");
        AddButtonMessage(changeObject, "OnChangeUserTap");
    }

    public override void Open()
    {
        base.Open();
        // The user-id entry panel starts hidden on every open; OnChangeUserOpen toggles it.
        setUserObject.SetActive(false);
        UpdateData();
        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();

        if (onOver != null)
        {
            onOver(type);
        }
        Destroy(this.gameObject);
    }

    public override void UpdateData()
    {
        base.UpdateData();
        UpdateAccountUI();
    }

    void Tap1()
    {
        type = Config.RunModel.Debug;
        MoveOut();
    }
    void Tap2()
    {
        type = Config.RunModel.AdHoc;
        MoveOut();
    }
    void Tap3()
    {
        type = Config.RunModel.Release;
        MoveOut();
    }
    void Tap4()
    {
        type = Config.RunModel.QATest;
        MoveOut();
    }

    void UpdateAccountUI()
    {
        // Only positive ids are written to the label, so an id of 0 leaves the previous text in
        // place.
        if (Entrance.Instance.assignUserId > 0)
        {
            changeUserObject.GetComponentInChildren<UILabel>().text = Entrance.Instance.assignUserId.ToString();
        }
    }

    void OnChangeUserOpen()
    {
        setUserObject.SetActive(!setUserObject.activeSelf);
    }

    void OnChangeUserTap()
    {
        // If the text does not parse, TryParse writes 0 into assignUserId, and UpdateAccountUI
        // then leaves the label unchanged.
        int.TryParse(userIpt.text, out Entrance.Instance.assignUserId);
        setUserObject.SetActive(false);
        UpdateAccountUI();
    }
}
