/*
 * Shows one boat stage entry with its area name, a reached or not-reached status and a countdown
 * that ticks once per second. UpdateData picks one of two self-rescheduling timers from vo.status,
 * and each keeps calling itself while UTime.GetCountdown returns text. When the text comes back
 * empty, the timer clears its label and tells the area controller to refresh. vo must be set
 * before UpdateData runs.
 */
using UnityEngine;

public class UIBoatChild : UIElement
{

    #region defind field

    public BoatStageVO vo;
    public GameObject popObecjt;
    public GameObject boatObject;
    public GameObject goBtn;
    public UILabel areaNameLab;
    public UILabel statusLab;
    public UILabel levelCountDownLab;
    public UILabel reachCountDownLab;

    #endregion defind field

    #region MonoBehaviour

    void Awake()
    {
        Init();

        AddButtonMessage(goBtn, "OnPopTap");
    }

    #endregion MonoBehaviour

    public override void UpdateData()
    {
        base.UpdateData();
        // Stops the countdown chain left by an earlier call, so that two chains never tick at
        // once.
        CancelInvoke();

        areaNameLab.text = vo.stage.area.Name;

        if (vo.status == HeroBoatConstant.boatState.reach)
        {
            Invoke("UpdateReachBoat", 1f);
            goBtn.SetActive(true);
            statusLab.text = L("labBoatStatusReach");
            statusLab.color = Color.black;
        }
        else
        {
            Invoke("UpdateNotReachBoat", 1f);
            goBtn.SetActive(false);
            statusLab.text = L("labBoatStatusNotReach"); ;
            // 255/255f is 1 and 89/255f is about 0.35, which gives a pinkish red.
            statusLab.color = new Color(255/255f, 0, 89/255f);
        }
    }
    //到达
    void UpdateReachBoat()
    {
        string countTime = UTime.GetCountdown(vo.leftTime);
        if (!string.IsNullOrEmpty(countTime))
        {
            levelCountDownLab.text = countTime;
            // Each tick schedules the next one, and the chain stops only when the countdown text
            // is empty.
            Invoke("UpdateReachBoat", 1f);
        }
        else
        {
            levelCountDownLab.text = string.Empty;
            GameController.Instance.areaController.OnSpecialBonusUpdate();
        }
    }

    //未到达
    void UpdateNotReachBoat()
    {
        string countTime = UTime.GetCountdown(vo.leftTime);
        if (!string.IsNullOrEmpty(countTime))
        {
            reachCountDownLab.text = countTime;
            Invoke("UpdateNotReachBoat", 1f);
        }
        else
        {
            reachCountDownLab.text = string.Empty;
            GameController.Instance.areaController.OnSpecialBonusUpdate();
        }
    }

    void OnPopTap()
    {
        // A tap does nothing unless the boat has reached, which matches the button being hidden in
        // the other state.
        if (vo.status == HeroBoatConstant.boatState.reach)
        {
            GUIController.Instance.OnBoatClose();

            // The rank is looked up by AreaId*100+50 at level 1, so AreaId 3 gives 350.
            RankVO rankVo = GameConfig.GetRankByStageAndLevel(vo.stage.AreaId*100 + 50, 1);
            
            GameController.Instance.areaController.OnRankChoose(rankVo.Id);
        }
    }

}
