/*
 * Displays a user stage's expiry time, formatted by UTime.GetShortHourTime, each time UpdateData
 * runs.
 */
using UnityEngine;

public class StageCountDown : UIElement {

    public UserStageVO vo;

    public UILabel timeLab;

    void Awake()
    {
        Init();
    }

    public override void UpdateData()
    {
        base.UpdateData();

        timeLab.text = UTime.GetShortHourTime(vo.expiredTime); ;
    }
}
