/*
 * Runs the fourth walkthrough, which reaches the hero view the same way as the second one and ends
 * on its skill button. Each UI event shows a cover via TutorialController, and the
 * "tutorial_cover_close" event returns the cover's id so the matching tap runs. Nothing is shown
 * on start, so the walkthrough waits for "tutorial_mission_close".
 */
using UnityEngine;
using System;
using KGFAPI;
using KGFUtils;
using KGFTools;
using Memphis;
using BestHTTP;

/// <summary>
/// 教学状态机，第四次进行教学的流程
/// 强化技能
/// 全结束
/// </summary>
public class StateTHelpStep4 : StateTutorialBase {

    public StateTHelpStep4()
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
        // Destroy removes the component at the end of the frame.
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
                _OnTutorialCoverClose(param.info);
                break;
            case "tutorial_menu_hero_open":
                _OnMenuHeroOpen(param.info);
                break;
            case "tutorial_hero_open":
                _OnHeroOpen(param.info);
                break;
        }
    }
    private void _OnMissionClose(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE);
    }
    private void _OnMenuOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_MENU);
    }
    private void _OnMenuHeroOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_MENU_HERO);
    }
    private void _OnHeroOpen(object obj) {
        // STEP4_HERO is the only cover specific to this walkthrough; the earlier three are STEP1
        // ids, and the close handler maps them to the same taps as in the second walkthrough.
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP4_HERO);
    }
    private void _OnTutorialCoverClose(object obj) {
        // Unboxes info as int; other types throw, and unknown ids are ignored.
        int part = (int)obj;
        switch (part) {
            case (int)TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().OnMainTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_MENU:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnMainIcon1Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_MENU_HERO:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnInfoIcon1Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP4_HERO:
                GUIController.Instance.heroObject.GetComponent<UIHeroView>().OnSkillTap();
                // The skill tap is the last action; OnEnd follows at once, without waiting for
                // anything the tap opens.
                OnEnd();
                break;
        }
    }
}
