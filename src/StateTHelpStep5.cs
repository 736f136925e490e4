/*
 * Guides the weapon evolution walkthrough. It leads through the main button, the first main menu
 * icon and the second info icon, then, inside the evolve view, the first weapon, the evolve
 * button, the first material and the OK buttons of two popups. Events show covers through
 * TutorialController, and the "tutorial_cover_close" event carrying a cover id runs the matching
 * tap; some closes chain the next cover themselves. The walkthrough ends early when the first
 * weapon's coverObject is active or the first material's totalCount is zero, and otherwise after
 * the evolve confirmation is accepted.
 */
using UnityEngine;
using System;
using KGFAPI;
using KGFUtils;
using KGFTools;
using Memphis;
using BestHTTP;

/// <summary>
/// 教学状态机，第五次进行教学的流程
/// 进化武器
/// 全结束
/// </summary>
public class StateTHelpStep5 : StateTutorialBase {

    public StateTHelpStep5()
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
        // Destroy is deferred to the end of the frame.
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
            case "tutorial_evolve_open":
                _OnEvolveOpen(param.info);
                break;
            case "tutorial_evolve_stuff_info_open":
                _OnEvolveStuffInfoOpen(param.info);
                break;
            case "tutorial_evolve_confirm_open":
                _OnEvolveConfirmOpen(param.info);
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
        // Uses STEP5_MENU_HERO, so its close taps the second info icon rather than the first one
        // used by the other walkthroughs.
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP5_MENU_HERO);
    }
    private void _OnTutorialCoverClose(object obj) {
        // info must be a boxed int; unlisted ids are ignored.
        int part = (int)obj;
        switch (part) {
            case (int)TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().OnMainTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_MENU:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnMainIcon1Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP5_MENU_HERO:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnInfoIcon2Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP5_EVOLVE:
                // Taps weapon [0][0] and chains STEP5_EVOLVE_OPEN; that close taps evolve and
                // chains STEP5_EVOLVE_CONFIRM, so three cover closes run back to back with no UI
                // event in between.
                GUIController.Instance.evolveObject.GetComponent<UIEvolveView>().weaponsObjectList[0][0].GetComponent<UIUserEnWeapon>().OnTap();
                TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP5_EVOLVE_OPEN);
                break;
            case (int)TUTORIAL_COVER_ID.STEP5_EVOLVE_OPEN:
                GUIController.Instance.evolveObject.GetComponent<UIEvolveView>().OnEvolveTap();
                TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP5_EVOLVE_CONFIRM);
                break;
            case (int)TUTORIAL_COVER_ID.STEP5_EVOLVE_CONFIRM:
                // With totalCount 3, the first material is tapped, and the state then waits for
                // the stuff-info or confirm events; with 0, the walkthrough ends here without
                // evolving. This assumes stuffsObjectList has an entry at index 0.
                UIUserStuffWeapon stuff = GUIController.Instance.evolveObject.GetComponent<UIEvolveView>().stuffsObjectList[0].GetComponent<UIUserStuffWeapon>();
                if (stuff.totalCount > 0) {
                    stuff.OnTap();
                }
                else {
                    OnEnd();
                }
                break;
            case (int)TUTORIAL_COVER_ID.STEP5_STUFF_INFO:
                GUIController.Instance.evolveObject.GetComponent<UIEvolveView>().popStuffObject.GetComponent<UIStuffInfoView>().OnOKTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP5_CONFIRM:
                GUIController.Instance.evolveObject.GetComponent<UIEvolveView>().popEvolveObject.GetComponent<UIEvolveConfirm>().OnOKTap();
                // Accepting the evolve confirmation is the final tap before the state destroys
                // itself.
                OnEnd();
                break;
        }
    }
    private void _OnEvolveOpen(object obj) {
        // If the first weapon's coverObject is active, the walkthrough ends at once; otherwise the
        // STEP5_EVOLVE cover starts the in-view taps. Both branches read weaponsObjectList[0][0],
        // so the view must already hold that entry when this event arrives.
        if (GUIController.Instance.evolveObject.GetComponent<UIEvolveView>().weaponsObjectList[0][0].GetComponent<UIUserEnWeapon>().coverObject.activeSelf) {
            OnEnd();
        }
        else {
            TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP5_EVOLVE);
        }
    }
    private void _OnEvolveStuffInfoOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP5_STUFF_INFO);
    }
    private void _OnEvolveConfirmOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP5_CONFIRM);
    }
}
