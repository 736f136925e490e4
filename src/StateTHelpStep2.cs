/*
 * Runs the second guided walkthrough with the same cover handshake as the first. An event shows a
 * cover, and its "tutorial_cover_close" event carries the id back so the matching tap is
 * performed. It reuses the STEP1 mission, menu and menu-hero covers to reach the hero view, then
 * switches the hero type and taps the third equipment slot before ending. Unlike the first
 * walkthrough, it shows nothing on start and waits for "tutorial_mission_close".
 */
using UnityEngine;
using System;
using KGFAPI;
using KGFUtils;
using KGFTools;
using BestHTTP;

/// <summary>
/// 教学状态机，第二次进行教学的动作流程
/// 高亮mission -> 高亮area -> 高亮menu -> 高亮hero选择 ->hero界面英雄编号切换 ->hero卡片介绍框
/// </summary>
public class StateTHelpStep2 : StateTutorialBase {

    public StateTHelpStep2()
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
        // Destroy is deferred to the end of the frame, so the caller of OnEnd finishes on a live
        // component.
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
        // The hero view gets STEP2_HERO here; STEP1_HERO appears only after the type change
        // performed when STEP2_HERO closes.
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP2_HERO);
    }

    private void _OnTutorialCoverClose(object obj) {
        // Throws unless info is a boxed int; ids this state doesn't list are ignored.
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
            case (int)TUTORIAL_COVER_ID.STEP2_HERO:
                GUIController.Instance.heroObject.GetComponent<UIHeroView>().OnTypeChange();
                // Chains straight to STEP1_HERO. In this state, closing that cover taps the third
                // equipment slot and ends, whereas the first walkthrough taps slot one for the
                // same id.
                TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_HERO);
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_HERO:
                GUIController.Instance.heroObject.GetComponent<UIHeroView>().OnEquip3Tap();
                OnEnd();
                break;
        }
    }
}
