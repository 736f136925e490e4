/*
 * Guides the summon walkthrough. It leads through the main button, the third main menu icon, the
 * gold button in the gacha view and a single draw in its info popup, then taps the first summoned
 * card. Each event shows a cover via TutorialController, and the "tutorial_cover_close" event
 * carrying the cover id performs the matching tap. The walkthrough ends early if premium_ticket is
 * below 50 when the info popup opens, and otherwise after the card tap.
 */
using UnityEngine;
using System;
using KGFAPI;
using KGFUtils;
using KGFTools;
using Memphis;
using BestHTTP;

/// <summary>
/// 教学状态机，第六次进行教学的流程
/// 召唤武器
/// 全结束
/// </summary>
public class StateTHelpStep6 : StateTutorialBase {

    public StateTHelpStep6()
        : base() {

    }

    /// <summary>
    /// 状态开始的处理过程
    /// </summary>
    public override void OnStart() {
        base.OnStart();
    }

    /// <summary>
    /// 状态结束的后续处理
    /// </summary>
    public override void OnEnd() {
        base.OnEnd();
        // Destroy removes this component at the end of the frame.
        UnityEngine.Object.Destroy(this);
    }

    /// <summary>
    /// 状态执行
    /// </summary>
    public override void OnDo(TutorialParam param) {
        base.OnDo(param);
        switch (param.key) {
            case "tutorial_mission_close":
                _OnMissionClose(param.info);
                break;
            case "tutorial_menu_open":
                _OnMenuOpen(param.info);
                break;
            case "tutorial_cover_close":
                _OnCoverClose(param.info);
                break;
            case "tutorial_gacha_open":
                _OnGachaOpen(param.info);
                break;
            case "tutorial_gacha_info_open":
                _OnGachaInfoOpen(param.info);
                break;
            case "tutorial_summon_card_ready":
                _OnSummonAnimationOver(param.info);
                break;
        }
    }
    private void _OnMissionClose(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE);
    }
    private void _OnMenuOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP6_MENU);
    }
    private void _OnGachaOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP6_GACHA_OPEN);
    }
    private void _OnGachaInfoOpen(object obj) {
        // Boundary: 50 tickets shows the single-draw cover, while 49 ends the walkthrough without
        // one.
        if (Global.UserData.premium_ticket >= 50) {
            TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP6_GACHA_INFO_OPEN);
        }
        else {
            OnEnd();
        }
    }
    private void _OnSummonAnimationOver(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP6_BACK);
    }

    private void _OnCoverClose(object obj) {
        // info must unbox to int; unlisted ids do nothing.
        int part = (int)obj;
        switch (part) {
            case (int)TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().OnMainTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP6_MENU:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnMainIcon3Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP6_GACHA_OPEN:
                GUIController.Instance.gachaObject.GetComponent<UIGachaView>().OnGoldTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP6_GACHA_INFO_OPEN:
                GUIController.Instance.gachaObject.GetComponent<UIGachaView>().popInfoObject.GetComponent<UIGachaInfoView>().OnTapOne();
                break;
            case (int)TUTORIAL_COVER_ID.STEP6_BACK:
                // Taps card 0 and then ends; the walkthrough doesn't wait for anything the card
                // tap opens.
                GUIController.Instance.summonObject.GetComponent<UISummonView>().OnCardTap(0);
                OnEnd();
                break;
        }
    }
}
