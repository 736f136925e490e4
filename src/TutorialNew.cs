/*
 * Implements the numbered tutorial steps 1 to 6 as states that react to string-keyed events passed
 * to OnDo. Most steps answer an event by showing a TUTORIAL_COVER_ID cover through
 * TutorialController; when a "tutorial_cover_close" event brings that id back, they perform the
 * tap the cover points at. A step finishes by writing the next number to Global.UserData.tutorial
 * and invoking changeState with it, so the user data field and the state index advance together.
 * None of these classes override OnStart or OnEnd.
 */
using UnityEngine;
using KGFAPI;
using KGFUtils;
using KGFTools;
using Memphis;


/// <summary>
/// 教学状态机基础状态类
/// </summary>

public class StateTutorialBase : StateBase {
    public int currentStep;

    public StateTutorialBase()
        : base() {

    }

    /// <summary>
    /// 状态执行
    /// </summary>
    public virtual void OnDo(TutorialParam param) {

    }
}
/// <summary>
/// First step: on area init it sends the heroes to stage 10101, taps the first rank when STEP1_1
/// closes, and after the battle result screen opens taps its all button before advancing to 2.
/// </summary>
public class StateTutorialStep1 : StateTutorialBase {

    public StateTutorialStep1()
        : base() {

    }

    /// <summary>
    /// 状态执行
    /// </summary>
    public override void OnDo(TutorialParam param) {
        base.OnDo(param);
        // Unlisted keys fall through with no action.
        switch (param.key) {
            case "tutorial_area_init_complete":
                _OnAreaInitComplete(param.info);
                break;
            case "tutorial_cover_close":
                _OnTutorialCoverClose(param.info);
                break;
            case "tutorial_battle_over_exp_open":
                _OnBattleOverExpOpen(param.info);
                break;
        }
    }

    private void _OnAreaInitComplete(object obj) {
        // Uses id 10101 for both the rank lookup at level 1 and the stand stage, and
        // HeroToTargetStage runs after the stand stage is set; no cover is shown for this event.
        int theRankId = GameConfig.GetRankByStageAndLevel(10101, 1).Id;
        GameController.Instance.areaController.OnRankChoose(theRankId);
        GameController.Instance.areaController.heroGroupStandStage = GameConfig.GetStageById(10101);
        GameController.Instance.areaController.HeroToTargetStage(false);
    }

    private void _OnTutorialCoverClose(object obj) {
        // info must be a boxed int; other types throw, and unlisted ids are ignored.
        int part = (int)obj;
        switch (part) {
            case (int)TUTORIAL_COVER_ID.STEP1_1:
                // Taps ranksObject[0], so the rank list must hold at least one child.
                GUIController.Instance.mainObject.GetComponent<UIMainview>().rankObject.GetComponent<UIRank>().ranksObject[0].GetComponent<UIRankChild>().OnTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_2:
                GUIController.Instance.battleOverExpObject.GetComponent<UIBattleOverExpView>().OnAllTap();
                // The user's tutorial value is set before changeState, so the stored value and the
                // index passed on agree (2 here). changeState is invoked without a null check, so
                // a subscriber must exist.
                Global.UserData.tutorial = 2;
                changeState(Global.UserData.tutorial);
                break;
        }
    }

    private void _OnBattleOverExpOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_2);
    }
}
/// <summary>
/// Second step: area init shows STEP2_2, whose close sends the heroes to stage 10102; the helper
/// picker shows STEP2_1, whose close picks the first available helper; the battle result screen
/// advances straight to 3 without a cover.
/// </summary>
public class StateTutorialStep2 : StateTutorialBase {

    public StateTutorialStep2()
        : base() {

    }

    /// <summary>
    /// 状态执行
    /// </summary>
    public override void OnDo(TutorialParam param) {
        base.OnDo(param);
        switch (param.key) {
            case "tutorial_area_init_complete":
                _OnAreaInitComplete(param.info);
                break;
            case "tutorial_choose_helper_open":
                _OnChooseHelperOpen(param.info);
                break;
            case "tutorial_cover_close":
                _OnTutorialCoverClose(param.info);
                break;
            case "tutorial_battle_over_exp_open":
                _OnBattleOverExpOpen(param.info);
                break;
        }
    }

    private void _OnAreaInitComplete(object obj) {
        // Unlike step 1, movement here waits for a cover close instead of starting on area init.
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP2_2);
    }

    private void _OnChooseHelperOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP2_1);
    }

    private void _OnTutorialCoverClose(object obj) {
        int part = (int)obj;
        switch (part) {
            // STEP1_1 is handled here too, with the same tap on the first rank entry as in step 1.
            case (int)TUTORIAL_COVER_ID.STEP1_1:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().rankObject.GetComponent<UIRank>().ranksObject[0].GetComponent<UIRankChild>().OnTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP2_1:
                // Calls GetAvailableHelpers with argument 1 and takes index 0, so the result must
                // hold at least one helper; its user_info is what OnFriendTap receives.
                UserInfoVO theFriend = Global.UserData.GetAvailableHelpers(1)[0].user_info;
                GUIController.Instance.chooseHelperObject.GetComponent<UIChooseHelperView>().OnFriendTap(theFriend);
                break;
            case (int)TUTORIAL_COVER_ID.STEP2_2:
                int theRankId = GameConfig.GetRankByStageAndLevel(10102, 1).Id;
                GameController.Instance.areaController.OnRankChoose(theRankId);
                GameController.Instance.areaController.heroGroupStandStage = GameConfig.GetStageById(10102);
                GameController.Instance.areaController.HeroToTargetStage(false);
                break;
        }
    }

    private void _OnBattleOverExpOpen(object obj) {
        // No cover: the result screen opening sets tutorial to 3 and changes state at once.
        Global.UserData.tutorial = 3;
        changeState(Global.UserData.tutorial);
    }
}


/// <summary>
/// 教学状态机，第三步的动作流程：换装
/// 开始时发送 NU-27-changeweapon-start，英雄界面关闭时发送 NU-28-changeweapon-end
/// </summary>
public class StateTutorialStep3 : StateTutorialBase {

    public StateTutorialStep3()
        : base() {

    }

    /// <summary>
    /// 状态执行
    /// </summary>
    public override void OnDo(TutorialParam param) {
        base.OnDo(param);
        switch (param.key) {
            // For this key, GAIState.Send reports the start marker and no UI action is taken.
            case "tutorial_check_friend":
                GAIState.Send("tutorial", "NU-27-changeweapon-start");
                break;
            case "tutorial_area_init_complete":
                _OnAreaInitComplete(param.info);
                break;
            case "tutorial_cover_close":
                _OnTutorialCoverClose(param.info);
                break;
            case "tutorial_menu_open":
                _OnMenuOpen(param.info);
                break;
            case "tutorial_menu_hero_open":
                _OnMenuHeroOpen(param.info);
                break;
            case "tutorial_hero_open":
                _OnHeroOpen(param.info);
                break;
            case "tutorial_equipment_open":
                _OnEquipmentOpen(param.info);
                break;
            case "tutorial_hero_close":
                // The end marker is sent before _OnHeroClose changes state.
                GAIState.Send("tutorial", "NU-28-changeweapon-end");
                _OnHeroClose(param.info);
                break;
        }
    }
    private void _OnAreaInitComplete(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_0);
    }

    private void _OnTutorialCoverClose(object obj) {
        int part = (int)obj;
        switch (part) {
            case (int)TUTORIAL_COVER_ID.STEP3_0:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().OnMainTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_1:
                // If the menu GameObject is null, OnMainTap is called instead of the menu icon;
                // the STEP3_1 cover appears again only when another "tutorial_menu_open" arrives.
                if (GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject != null) {
                    GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnMainIcon1Tap();
                }
                else {
                    GUIController.Instance.mainObject.GetComponent<UIMainview>().OnMainTap();
                }
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_2:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnInfoIcon1Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_3:
                GUIController.Instance.heroObject.GetComponent<UIHeroView>().OnEquip1Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_4:
                // Taps the second weapon of the first row ([0][1]) and chains STEP3_0_CHANGED. Its
                // close equips and chains STEP3_5, whose close shuts the equipment view and then
                // the hero view, so three covers follow without further events.
                GUIController.Instance.equipmentObject.GetComponent<UIEquipmentView>().weaponsObjectList[0][1].GetComponent<UIUserWeapon>().OnTap();
                TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_0_CHANGED);
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_0_CHANGED:
                GUIController.Instance.equipmentObject.GetComponent<UIEquipmentView>().OnEquip();
                TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_5);
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_5:
                GUIController.Instance.equipmentObject.GetComponent<UIEquipmentView>().OnCloseTap();
                GUIController.Instance.heroObject.GetComponent<UIHeroView>().OnCloseTap();
                break;
        }
    }
    private void _OnMenuOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_1);
    }
    private void _OnMenuHeroOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_2);
    }
    private void _OnHeroOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_3);
    }
    private void _OnEquipmentOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_4);
    }
    private void _OnHeroClose(object obj) {
        // After the hero view closes, the main view is loaded and its menu is hidden with
        // SetActive(false), not destroyed, before tutorial becomes 4 and changeState runs.
        GUIController.Instance.OnMainLoad();
        GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.SetActive(false);
        Global.UserData.tutorial = 4;
        changeState(Global.UserData.tutorial);
    }
}
/// <summary>
/// Fourth step, shaped like step 2: STEP4_2 on area init sends the heroes to stage 10103 when it
/// closes, STEP4_1 picks the first available helper, and the battle result screen advances to 5.
/// </summary>
public class StateTutorialStep4 : StateTutorialBase {
    public StateTutorialStep4()
        : base() {

    }

    /// <summary>
    /// 状态执行
    /// </summary>
    public override void OnDo(TutorialParam param) {
        base.OnDo(param);
        switch (param.key) {
            case "tutorial_area_init_complete":
                _OnAreaInitComplete(param.info);
                break;
            case "tutorial_choose_helper_open":
                _OnChooseHelperOpen(param.info);
                break;
            case "tutorial_cover_close":
                _OnTutorialCoverClose(param.info);
                break;
            case "tutorial_battle_over_exp_open":
                _OnBattleOverExpOpen(param.info);
                break;
        }
    }

    private void _OnAreaInitComplete(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP4_2);
    }

    private void _OnChooseHelperOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP4_1);
    }

    private void _OnTutorialCoverClose(object obj) {
        int part = (int)obj;
        switch (part) {
            case (int)TUTORIAL_COVER_ID.STEP1_1:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().rankObject.GetComponent<UIRank>().ranksObject[0].GetComponent<UIRankChild>().OnTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP4_1:
                // Same helper rule as step 2: the first entry of GetAvailableHelpers(1) must
                // exist.
                UserInfoVO theFriend = Global.UserData.GetAvailableHelpers(1)[0].user_info;
                GUIController.Instance.chooseHelperObject.GetComponent<UIChooseHelperView>().OnFriendTap(theFriend);
                break;
            case (int)TUTORIAL_COVER_ID.STEP4_2:
                int theRankId = GameConfig.GetRankByStageAndLevel(10103, 1).Id;
                GameController.Instance.areaController.OnRankChoose(theRankId);
                GameController.Instance.areaController.heroGroupStandStage = GameConfig.GetStageById(10103);
                GameController.Instance.areaController.HeroToTargetStage(false);
                break;
        }
    }
    private void _OnBattleOverExpOpen(object obj) {
        // Advances with no cover, setting tutorial to 5 before changeState.
        Global.UserData.tutorial = 5;
        changeState(Global.UserData.tutorial);
    }

}
/// <summary>
/// Fifth step: on area init it opens the rename flow; when the rename callback fires, it advances
/// to 6 and opens the gacha view.
/// </summary>
public class StateTutorialStep5 : StateTutorialBase {

    public StateTutorialStep5()
        : base() {

    }

    /// <summary>
    /// 状态执行
    /// </summary>
    public override void OnDo(TutorialParam param) {
        base.OnDo(param);
        switch (param.key) {
            // The chest event is matched but does nothing, the same as an unlisted key.
            case "tutorial_battle_over_chest_open":
                break;
            case "tutorial_area_init_complete":
                _OnAreaInitComplete(param.info);
                break;
        }
    }

    /// <summary>
    /// Passes _OnChangeOver as the callback, so this step advances only when the rename flow calls
    /// it back.
    /// </summary>
    private void _OnAreaInitComplete(object obj) {
        //开启改名流程
        GUIController.Instance.OnChangeNameOpen(_OnChangeOver);
    }

    private void _OnChangeOver(object obj) {
        // changeState(6) runs before OnGachaOpen, so whatever its subscriber sets up during that
        // call is already in place when the gacha view opens.
        Global.UserData.tutorial = 6;
        changeState(Global.UserData.tutorial);
        GUIController.Instance.OnGachaOpen();
    }
}
/// <summary>
/// Sixth step: guides up to two single draws in the gacha, using Global.UserData.tutorial as the
/// counter (6, 7, 8), and ends by changing state with the final value.
/// </summary>
public class StateTutorialStep6 : StateTutorialBase {
    public StateTutorialStep6()
        : base() {

    }

    /// <summary>
    /// 状态执行
    /// </summary>
    public override void OnDo(TutorialParam param) {
        base.OnDo(param);
        switch (param.key) {
            case "tutorial_area_init_complete":
                _OnAreaInitComplete(param.info);
                break;
            case "tutorial_gacha_open":
                _OnGachaOpen(param.info);
                break;
            case "tutorial_cover_close":
                _OnCoverClose(param.info);
                break;
            case "tutorial_gacha_info_open":
                _OnGachaInfoOpen(param.info);
                break;
            case "tutorial_gacha_callback":
                _OnGachaCallBack(param.info);
                break;
            case "tutorial_summon_card_ready":
                _OnSummonAnimationOver(param.info);
                break;
        }
    }
    private void _OnAreaInitComplete(object obj) {
        GUIController.Instance.OnGachaOpen();
    }
    private void _OnGachaOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP6_0);
    }
    private void _OnGachaInfoOpen(object obj) {
        // Ends the step when tickets are below 50 or tutorial is already 8: it writes 8, passes it
        // to changeState and shows no STEP6_1 cover. Otherwise, for example with 120 tickets and
        // tutorial 6 or 7, the single-draw cover is shown.
        if (Global.UserData.premium_ticket < 50 || Global.UserData.tutorial == 8) {
            Global.UserData.tutorial = 8;
            changeState(Global.UserData.tutorial);
            return;
        }
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP6_1);

    }
    private void _OnGachaCallBack(object obj) {    
        // Trace from 6: the first draw callback makes 7 and rechecks tickets through
        // _OnGachaInfoOpen, so 50 or more shows a second STEP6_1 cover and fewer ends at 8. The
        // second callback makes 8 and shows STEP6_2.
        Global.UserData.tutorial++;
        if (Global.UserData.tutorial == 7) {   
            _OnGachaInfoOpen(null);            
        }
        else {           
            TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP6_2);
        }
    }
    private void _OnSummonAnimationOver(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP6_3);
    }

    private void _OnCoverClose(object obj) {
        int part = (int)obj;
        switch (part) {
            case (int)TUTORIAL_COVER_ID.STEP6_0:
                GUIController.Instance.gachaObject.GetComponent<UIGachaView>().OnGoldTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP6_1:
                GUIController.Instance.gachaObject.GetComponent<UIGachaView>().popInfoObject.GetComponent<UIGachaInfoView>().OnTapOne();
                break;
            case (int)TUTORIAL_COVER_ID.STEP6_3:
                // Taps card 0 without changing state; advancing is left to the draw callback and
                // the STEP6_2 close.
                GUIController.Instance.summonObject.GetComponent<UISummonView>().OnCardTap(0);
                break;
            case (int)TUTORIAL_COVER_ID.STEP6_2:
                // Closes the info popup and then the gacha view before changeState passes the
                // current tutorial value, which is 8 when the step began at 6.
                GUIController.Instance.gachaObject.GetComponent<UIGachaView>().popInfoObject.GetComponent<UIGachaInfoView>().Closed();
                GUIController.Instance.OnGachaClose();
                changeState(Global.UserData.tutorial);
                break;
        }
    }
}
