/*
 * Drives the first guided walkthrough as a chain of covers. Each UI event passed to OnDo makes
 * TutorialController show a cover with a TUTORIAL_COVER_ID. When that cover closes, a
 * "tutorial_cover_close" event carries the same id back, and the state performs the tap the cover
 * highlights. The taps open the mission, menu, hero and equipment views, equip a weapon, close the
 * views and finally send the hero group to a stage before the state ends. Progress lives only in
 * which cover is open; the class itself declares no fields.
 */
using UnityEngine;
using System;
using KGFAPI;
using KGFUtils;
using KGFTools;

/// <summary>
/// 教学状态机，第一次进行教学的动作流程
/// 点击mission文字 -> 点击main按钮 -> 打开菜单 -> 英雄菜单 -> 英雄界面 -> 装备界面选择武器 -> 装备 -> 关闭界面 -> 进入教学关卡
/// </summary>
public class StateTHelpStep1 : StateTutorialBase {

    public StateTHelpStep1()
        : base() {

    }

    /// <summary>
    /// 状态开始的处理过程
    /// </summary>
    public override void OnStart() {
        base.OnStart();
        // Shows the first cover right away, after base.OnStart, so this walkthrough needs no
        // incoming event to begin.
        _OnStartMission(null);
    }

    /// <summary>
    /// 状态结束的后续处理
    /// </summary>
    public override void OnEnd() {
        base.OnEnd();
        // Object.Destroy removes this component at the end of the current frame, not immediately,
        // so code after OnEnd in the same call still runs on a live object.
        UnityEngine.Object.Destroy(this);
    }

    /// <summary>
    /// 状态执行
    /// </summary>
    public override void OnDo(TutorialParam param) {
        base.OnDo(param);
        // Keys with no case here are ignored; every handler receives param.info, but only the
        // cover-close handler reads it.
        switch (param.key) {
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
            case "tutorial_mission_close":
                _OnMissionClose(param.info);
                break;
            case "tutorial_equip":
                _OnEquip(param.info);
                break;
            case "tutorial_hero_close":
                _OnHeroClose(param.info);
                break;
        }
    }
    private void _OnStartMission(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_MISSION);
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
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_HERO);
    }
    private void _OnEquipmentOpen(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_EQUIPMENT);
    }
    private void _OnEquip(object obj) {
        // Equipping answers with STEP3_5, a cover id shared with the numbered tutorial steps; its
        // close handler below shuts the equipment and hero views.
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_5);
    }
    private void _OnHeroClose(object obj) {
        TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP1_HERO_CLOSE);
        // Besides showing the last cover, this destroys the menu GameObject, so afterwards
        // menuObject no longer refers to a live object.
        Destroy(GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject);
    }

    private void _OnTutorialCoverClose(object obj) {
        // info must be a boxed int holding a TUTORIAL_COVER_ID value; any other type throws on
        // this unboxing cast, and an id with no case does nothing.
        int part = (int)obj;
        switch (part) {
            case (int)TUTORIAL_COVER_ID.STEP1_MISSION:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().OnMissionTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().OnMainTap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_MENU:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnMainIcon1Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_MENU_HERO:
                GUIController.Instance.mainObject.GetComponent<UIMainview>().menuObject.GetComponent<UIMenuView>().OnInfoIcon1Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_HERO:
                GUIController.Instance.heroObject.GetComponent<UIHeroView>().OnEquip1Tap();
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_EQUIPMENT:
                // Taps the third weapon of the first row ([0][2]) and at once chains the
                // STEP3_0_CHANGED cover, whose close calls OnEquip, so two cover closes go from
                // selecting to equipping.
                GUIController.Instance.equipmentObject.GetComponent<UIEquipmentView>().weaponsObjectList[0][2].GetComponent<UIUserWeapon>().OnTap();
                TutorialController.Instance.CrateCover((int)TUTORIAL_COVER_ID.STEP3_0_CHANGED);
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_0_CHANGED:
                GUIController.Instance.equipmentObject.GetComponent<UIEquipmentView>().OnEquip();
                break;
            case (int)TUTORIAL_COVER_ID.STEP3_5:
                GUIController.Instance.OnEquipmentClose();
                // Closes the equipment view before the hero view, for the user identified by
                // Global.UserData.uid.
                GUIController.Instance.OnHeroClose(Global.UserData.uid, true);
                break;
            case (int)TUTORIAL_COVER_ID.STEP1_HERO_CLOSE:
                //打开教学关卡
                int theRankId = GameConfig.GetRankByStageAndLevel(10104, 1).Id;
                GameController.Instance.areaController.OnRankChoose(theRankId);
                GameController.Instance.areaController.heroGroupStandStage = GameConfig.GetStageById(10104);
                GameController.Instance.areaController.HeroToTargetStage(false);
                // OnEnd is the final action: it destroys this state, so no later event reaches
                // this walkthrough.
                OnEnd();
                break;
        }
    }
}
