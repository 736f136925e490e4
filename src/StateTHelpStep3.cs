/*
 * Guides the follower upgrade walkthrough. After the mission view closes, it highlights the main
 * button, the second main menu icon and a member icon, and then, once the follower upgrade view
 * opens, the upgrade button. Each event shows a cover through TutorialController, and the
 * "tutorial_cover_close" event with that cover id makes the state perform the tap. The walkthrough
 * ends after the upgrade tap, or with no upgrade tap if the first follower is not at level 1.
 */
using UnityEngine;
using System;
using KGFAPI;
using KGFUtils;
using KGFTools;
using Memphis;
using BestHTTP;

/// <summary>
/// 教学状态机，第三次进行教学的动作流程
/// 急救箱
/// </summary>
public class StateTHelpStep3 : StateTutorialBase {

    public StateTHelpStep3()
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
        // Destroy takes effect at the end of the frame, after the current handler returns.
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
            case "tutorial_menu_follower_open":
                _OnMenuFollowerOpen(param.info);
                break;
            case "tutorial_follower_upgrade_open":
                _OnFollowerUpgradeOpen(param.info);
                break;
        }
    }

    //高亮mission
    private void _OnMissionClose(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE);
    }
    //高亮menu
    private void _OnMenuOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_MENU);
    }
    //高亮小幽灵
    private void _OnMenuFollowerOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_MENU_FOLLOWER);
    }
    //急救箱触发
    private void _OnFollowerUpgradeOpen(object obj) {
        // Only a first follower at level 1 gets the upgrade cover; at level 2 or more the state
        // ends with no cover. This reads user_follower[0], so at least one follower must exist.
        if (Global.UserData.user_follower[0].Leveling.Level == 1) {
            TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_FOLLOWER_UPGRADE);
        }
        else {
            OnEnd();
        }
    }

    private void _OnTutorialCoverClose(object obj) {
        // info must unbox to int; unlisted ids do nothing.
        int part = (int)obj;
        switch (part) {
            case (int)TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().OnMainTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_MENU:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnMainIcon2Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_MENU_FOLLOWER:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnMemberIcon2Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_FOLLOWER_UPGRADE:
                GUIController.Instance.followerUpgradeObject.GetComponent<UIFollowerUpgradeView>().OnUpgradeTap();
                // Ending right after the upgrade tap means the state waits for no later event from
                // the upgrade view.
                OnEnd();
                break;
        }
    }
}
