/*
 * One achievement tile in the achievement list: UpdateData shows its name and icon and turns the
 * cleared marker on only when the user's data records the achievement, and a tap hands the
 * achievement Id to onTap.
 */
using UnityEngine;

public class UIAchiChild : UIElement {

    public AchievementVO vo;
    public GameObject clearObject;
    public UISprite iconSprite;
    public UILabel nameLab;

    public GUIController.BtnCallBack onTap;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();

        AddButtonMessage(this.gameObject, "OnTap");
    }

    public override void UpdateData()
    {
        base.UpdateData();

        clearObject.SetActive(Global.UserData.IsAchievement(vo.Id));

        nameLab.text = vo.AchievementName;

        iconSprite.spriteName = vo.Icon.ToString();
    }

    /// <summary>
    /// With no callback assigned the tap does nothing.
    /// </summary>
    void OnTap()
    {
        if (onTap != null)
            onTap(vo.Id);
    }
}
