using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle from the area map, each through the game's own code from its Entrance
/// scene, driven by taps and finger drags as the start's commands do.
/// </summary>
public class BattleTests : GameTest
{
    const string Area101 = "UI Area Root/AreaCamera/Anchor/Area/AreaList/Grid/Area_Area101";
    const string UI = "UI Root/Camera/Anchor/Active/";

    /// <summary>On the area map: a stage, its first rank, the first helper, fight; runs to the battle's first launch turn.</summary>
    BattleController EnterStage(int stageNumber)
    {
        TapFight(stageNumber);
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null, 1500), "no battle");
        BattleController battle = GameController.Instance.battleController;
        Assert.True(LaunchTurn(battle), "no launch turn");
        return battle;
    }

    void TapFight(int stageNumber)
    {
        // The map's cover keeps taps off until the area's requests are answered.
        Assert.True(Scenes.RunUntil(() => Active("UICover") == null, 600), "the area map stays covered");
        Assert.True(Host.Tap(Area101 + "/Stages/" + stageNumber));
        Assert.True(Scenes.RunUntil(() => Active("rankObject") != null, 60), "no rank panel");
        Assert.True(Host.Tap(UI + "UI_UIMain/rankObject/contentObject/UI_UIRankChild"));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIChooseHelper") != null, 300), "no helper list");
        Assert.True(Host.Tap(UI + "UI_UIChooseHelper/listObject/DragList/UI_UIUserHelper"));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIInfoConfirm") != null, 60), "no party screen");
        Assert.True(Host.Tap(UI + "UI_UIInfoConfirm/fightObject"));
    }

    static bool LaunchTurn(BattleController battle)
    {
        return Scenes.RunUntil(() => LaunchTurnNow(battle), 3000);
    }

    /// <summary>Pulls the launcher back and down by a finger drag, as the start's drag command does.</summary>
    static void Launch(BattleController battle, float dx, float dy)
    {
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), dx, dy));
    }

    /// <summary>Runs frames until the client has sent battleComplete; the result it sent.</summary>
    int BattleResult()
    {
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/battleComplete"), 3000), "no battleComplete");
        return Global.CurrentStageInfo.battle_result;
    }

    /// <summary>Runs frames until the result screens have closed and the area map is back.</summary>
    UIMainview BackOnTheMap()
    {
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null && GameObject.Find("[Battle Controller]") == null, 3000), "not back on the map");
        return Active("UI_UIMain").GetComponent<UIMainview>();
    }

    /// <summary>Back on the map: the helper's friend prompt closed, the party's pose after the battle.</summary>
    static HeroGroupActFSM.States PartyPose()
    {
        UIApplyFriend apply = Wait("UI_UIApplyFriend", 300).GetComponent<UIApplyFriend>();
        Host.Tap(PathOf(apply.closeObject));
        HeroGroup party = GameController.Instance.areaController.roleObject.GetComponent<HeroGroup>();
        Assert.True(Scenes.RunUntil(() => party.actFSM != null && party.actFSM.currentState != HeroGroupActFSM.States.Idle, 300), "the party stands idle");
        return party.actFSM.currentState;
    }

    [Fact]
    public void TheMapPagesThroughTheOpenAreas()
    {
        JsonObject user = ReturningUser();
        user["user_stage"].AsArray().Add(JsonNode.Parse("{\"stage_id\": 10201, \"open_rank\": 1, \"cleared\": 0, \"mission\": [\"000\", \"000\", \"000\"]}"));
        server.Journey.Save(user);
        StartToAreaMap();
        Assert.True(Scenes.RunUntil(() => Active("UICover") == null, 600), "the area map stays covered");
        UIScrollList list = Host.Find("UI Area Root/AreaCamera/Anchor/Area/AreaList").GetComponent<UIScrollList>();
        Assert.Equal(0, list.uiCenter.index);

        // The next page is area 102 with its open stage; the one after it is 103's locked preview.
        Assert.True(Host.Tap(PathOf(list.nextObject)));
        Assert.True(Scenes.RunUntil(() => list.uiCenter.index == 1, 300), "no next page");
        Assert.Equal(102, list.itemList[1].GetComponent<AreaView>().areaId);
        Assert.True(Host.Find(PathOf(list.itemList[1]) + "/Stages/1").activeSelf);
        Assert.Equal(103, list.itemList[list.itemList.Count - 1].GetComponent<AreaView>().areaId);
        Scenes.RunUntil(() => false, 30);    // the page's move runs to its end before the list takes another tap
        Assert.True(Host.Tap(PathOf(list.previousObject)));
        Assert.True(Scenes.RunUntil(() => list.uiCenter.index == 0, 300), "no previous page");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PauseLocksTheLauncherUntilPlayAndItsMenuQuitsTheBattle()
    {
        ReturningUser();
        StartToAreaMap();
        BattleController battle = EnterStage(1);

        Assert.True(Host.Tap(UI + "UI_UIStage/pauseBtn"));
        Assert.False(battle.launcher.Active);
        Assert.True(battle.touchManager.touchLock);
        Assert.True(Host.Tap(UI + "UI_UIStage/playBtn"));
        Assert.True(battle.launcher.Active);
        Assert.False(battle.touchManager.touchLock);

        Assert.True(Host.Tap(UI + "UI_UIStage/pauseBtn"));
        Assert.True(Host.Tap(UI + "UI_UIStage/returnBtn"));
        UIConfirmView confirm = Active("UI_UIConfirm").GetComponent<UIConfirmView>();
        Assert.Equal(Lang.Get("confirmReturnToArea"), confirm.info);
        Assert.Equal("Cancel", confirm.cancelObject.GetComponentInChildren<UILabel>().text);
        Host.Tap(PathOf(confirm.okObject));
        Assert.Equal(2, BattleResult());
        BackOnTheMap();
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void DraggingAPortraitTurnsTheQueueWheelAndBringsItsHeroToTheLauncher()
    {
        ReturningUser();
        StartToAreaMap();
        BattleController battle = EnterStage(1);
        GameObject first = battle.turnController.LaunchList[0];
        UIStage stage = Active("UI_UIStage").GetComponent<UIStage>();
        Assert.True(Scenes.RunUntil(() => stage.roleChooseObject.transform.localPosition.x == 15 && !stage.IsInvoking("DelayRoleShow"), 60), "the wheel stays hidden");

        // The wheel in the screen's top-left corner holds a portrait a hero of the launch list; a finger
        // drag from the one above the chosen, down and left, turns it there, and its hero heads the list.
        Transform roles = stage.roleChooseObject.GetComponent<UIRoleChoose>().rolesObject.transform;
        Assert.Contains(first.GetComponent<Hero>(), Enumerable.Range(0, roles.childCount).Select(i => roles.GetChild(i).GetComponent<UIRoleChooseChild>().hero));
        UIRoleChooseChild above = Enumerable.Range(0, roles.childCount).Select(i => roles.GetChild(i).GetComponent<UIRoleChooseChild>()).First(c => Mathf.Abs(c.w + 0.35f) < 0.01f);
        Assert.True(Host.Drag(PathOf(above.btnObject), -15, -15));
        Assert.Equal(Launcher.State.Idle, battle.launcher.state);
        Assert.True(Scenes.RunUntil(() => battle.turnController.LaunchList[0] == above.hero.gameObject, 600), "the queue keeps its order");
        Assert.Equal(4, battle.turnController.LaunchList.Count);
        Assert.Contains(first, battle.turnController.LaunchList);
        Assert.True(Scenes.RunUntil(() => battle.selectedHero == above.hero.gameObject && LaunchTurnNow(battle), 300), "the launcher keeps its hero");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ADragOffTheLauncherMovesTheCameraWhichReturnsToTheLaunch()
    {
        ReturningUser();
        StartToAreaMap();
        BattleController battle = EnterStage(1);
        float x = Global.GameCamera.transform.position.x;

        // A finger drag from the first monster, leftward: the view follows the finger to the right.
        Assert.True(Host.Drag(PathOf(battle.monsterList[0]), -200, 0));
        Assert.Equal(Launcher.State.Idle, battle.launcher.state);
        Assert.True(Global.GameCamera.transform.position.x > x + 1, "the camera stays");
        Assert.True(Scenes.RunUntil(() => Mathf.Abs(Global.GameCamera.transform.position.x - x) < 0.1f && LaunchTurnNow(battle), 600), "the camera stays off the launcher");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void APinchZoomsTheCameraOutWhichReturnsToTheLaunchAtTheNewSize()
    {
        ReturningUser();
        StartToAreaMap();
        BattleController battle = EnterStage(1);
        GameCamera camera = battle.gameCamera;
        float size = camera.cameraSize;

        // Two fingers on the first monster brought together: the view widens, the launcher and the
        // wheel go; let go, the camera returns to its left bind point, which at the size the pinch left
        // stands further right on the camera's path.
        Vector3 bind = camera.transform.position;
        Assert.True(Host.Pinch(PathOf(battle.monsterList[0]), -400));
        Assert.True(camera.cameraSize > size + 0.5f, "the camera keeps its size");
        Assert.False(battle.launcher.Active);
        Assert.True(Scenes.RunUntil(() => LaunchTurnNow(battle), 600), "the camera stays off the launcher");
        Assert.Equal(camera.userSetSize, camera.cameraSize, 2);
        Assert.True(camera.cameraSize > size + 0.5f, "the size the pinch set is lost");
        Vector3 to = camera.GetPosWithPath(camera.bindPointL, 0);
        Assert.True(Mathf.Abs(to.x - camera.transform.position.x) < 0.05f && Mathf.Abs(to.y - camera.transform.position.y) < 0.05f, "the camera stays off its bind point");
        Assert.True(camera.transform.position.x > bind.x, "the wider view stands where the narrow one did");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EscapeInBattleQuitsToTheMapWithTheEnergySpent()
    {
        JsonObject user = ReturningUser();
        StartToAreaMap();
        BattleController battle = EnterStage(1);

        // battleStart carried the stage, the rank and the helper: the server spent the rank's energy
        // and the helper's hero stands among the launch slots.
        Assert.Contains("user/getHelperInfo", server.Acts);
        Assert.Contains("user/battleStart", server.Acts);
        JsonObject stored = server.Journey.Load((int)user["user_data"]["uid"]);
        Assert.Equal(10101, (int)stored["battle"]["stage_id"]);
        Assert.Equal(1, (int)stored["battle"]["rank"]);
        Assert.Equal(6, (int)stored["user_data"]["energy"]);
        Assert.Equal(6, Global.UserData.energy);
        Assert.Equal(4, battle.turnController.LaunchList.Count);
        Assert.Contains(battle.heroList, h => h.GetComponent<Hero>().heroId == Global.CurrentStageInfo.helper.hero_id);

        Input.PressKey(KeyCode.Escape);
        Engine.RunFrame();
        Input.ReleaseKey(KeyCode.Escape);
        UIConfirmView confirm = Active("UI_UIConfirm").GetComponent<UIConfirmView>();
        Host.Tap(PathOf(confirm.okObject));
        Assert.Equal(2, BattleResult());

        UIMainview main = BackOnTheMap();
        Assert.Null(server.Journey.Load((int)user["user_data"]["uid"])["battle"]);
        Assert.Equal("6/10", main.energyLab.text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TooLittleEnergyOpensTheEnergyScreenInsteadOfTheBattle()
    {
        // The client's own check against the rank's cost: no request goes out.
        JsonObject user = ReturningUser();
        user["user_data"]["energy"] = 0;
        server.Journey.Save(user);
        StartToAreaMap();
        TapFight(1);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 600), "no alert");
        Assert.Equal(Lang.Get("alertNotEnoughEnergy"), Active("UI_UIAlert").GetComponent<UIAlertView>().info);
        Assert.DoesNotContain("user/battleStart", server.Acts);
        Host.Tap(PathOf(Active("UI_UIAlert").GetComponent<UIAlertView>().closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIEnergy") != null, 60), "no energy screen");

        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AHitOnAWeakPointDealsThreeTimesTheAttackLessTheDefence()
    {
        ReturningUser();
        StartToAreaMap();
        BattleController battle = EnterStage(1);
        Hero hero = battle.selectedHero.GetComponent<Hero>();
        Monster monster = battle.monsterList[1].GetComponent<Monster>();
        Assert.Equal(10, monster.remainingHp);    // monster 3002 at level 1 of its level table: HP 10, DP 1
        monster.remainingHp = 40;                 // enough to take both hits

        // Attack 10, 5 % either way, less the defence 1; on a weak point three times the attack.
        hero.OnHitMonster(10, monster.gameObject, monster.transform.position, false);
        Assert.InRange(40 - monster.remainingHp, 8, 9);
        int hp = monster.remainingHp;
        hero.OnHitMonster(10, monster.gameObject, monster.transform.position, true);
        Assert.InRange(hp - monster.remainingHp, 27, 30);
        Assert.True(monster.remainingHp > 0);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AHeroLaunchedOffTheFieldDiesOnceOnTheBound()
    {
        ReturningUser();
        StartToAreaMap();
        BattleController battle = EnterStage(1);
        Hero hero = battle.selectedHero.GetComponent<Hero>();

        // A pull the wrong way flies the hero backwards off the field onto the bottom bound.
        Launch(battle, 200, -102);
        Assert.True(LaunchTurn(battle), "no next launch turn");
        Assert.Equal(0, hero.remainingHp);
        Assert.Single(GameObject.Find("[Battle Controller]").GetComponentsInChildren<HeroTombStone>());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StageIsLostWhenTheLaunchListRunsOut()
    {
        JsonObject user = ReturningUser();
        StartToAreaMap();
        BattleController battle = EnterStage(1);

        // Short pulls land every hero far from the monsters.
        for (int i = 0, n = battle.turnController.LaunchList.Count; i < n; i++)
        {
            Assert.True(LaunchTurn(battle), "no launch turn " + i);
            Launch(battle, -60, -60);
        }
        Assert.True(Scenes.RunUntil(() => Active("UI_UIBattleLose") != null, 3000), "no lose screen");
        Assert.Empty(battle.turnController.LaunchList);
        Assert.Contains(battle.monsterList, m => m.GetComponent<Monster>().remainingHp > 0);

        Host.Tap(UI + "UI_UIBattleLose/quitObject");
        Assert.Equal(1, BattleResult());
        BackOnTheMap();
        Assert.Equal(HeroGroupActFSM.States.Lose, PartyPose());
        JsonObject stored = server.Journey.Load((int)user["user_data"]["uid"]);
        Assert.Equal(3456, (int)stored["user_data"]["coin"]);
        Assert.DoesNotContain(stored["user_stage"].AsArray(), s => (int)s["stage_id"] == 10102);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StageIsWonByClearingItsBattlesAndTheNextStageOpens()
    {
        JsonObject user = ReturningUser();
        // Five short of level 9's 110 (hero_leveling), the equipment evolved once: a level-0 item needs no
        // exp (the weapon table's Exp 0), so it is full, and orbs of its kind give coins in place of exp.
        user["user_data"]["exp"] = 105;
        foreach (JsonNode item in user["item_data"].AsArray())
            item["item_level"] = 1;
        server.Journey.Save(user);
        StartToAreaMap();
        Assert.False(Host.Find(Area101 + "/Stages/2").activeSelf);
        BattleController battle = EnterStage(1);
        UIStage hud = Active("UI_UIStage").GetComponent<UIStage>();
        // Stage 1's first rank opens story dialog 1 as the battle begins: read through, as it would keep the map's popups back.
        Assert.True(Scenes.RunUntil(() => { UIStoryDialogView d = Active("UI_UIStoryDialog")?.GetComponent<UIStoryDialogView>(); if (d != null && d.nextObject.activeSelf) Host.Tap(PathOf(d.nextObject)); return d == null; }, 600), "the dialog stays");

        // Each battle: a pull onto the first monster, again to finish it, a higher one onto the second
        // (the third battle's boss after its intro); the heroes' turns finish what is left. The orbs and
        // chests the dying monsters drop are watched as they fall.
        int[][] pulls = { new[] { -200, -102 }, new[] { -200, -102 }, new[] { -200, -140 } };
        var drops = new System.Collections.Generic.HashSet<BattleDropItem>();
        while (!server.Acts.Contains("user/battleComplete") && Active("UI_UIBattleOver") == null)
        {
            Assert.True(Scenes.RunUntil(() => { drops.UnionWith(battle.GetComponentsInChildren<BattleDropItem>()); return Active("UI_UIBattleOver") != null || LaunchTurnNow(battle); }, 3000), "stuck in battle " + battle.currentBattleIndex);
            if (Active("UI_UIBattleOver") != null)
                break;
            int[] pull = pulls[battle.turnController.turnNum % 3];
            Launch(battle, pull[0], pull[1]);
        }
        Assert.Equal(2, battle.currentBattleIndex);

        // The drops: the chests battleStart answered for rank 1 (one of each kind, the third the boss's) and
        // the orbs of its drop_exp all fell and were counted, on the HUD too.
        BattleInfoVO info = battle.battleInfoVO;
        int[] exp = { info.exp1Num, info.exp2Num, info.exp3Num }, chests = { info.chest1Num, info.chest2Num, info.chest3Num };
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Global.CurrentStageInfo.chest1, Global.CurrentStageInfo.chest2, Global.CurrentStageInfo.chest3 });
        Assert.Equal(new[] { 1, 1, 1 }, chests);
        Assert.Equal(Global.CurrentStageInfo.exp, exp.Sum());
        Assert.Equal(chests, new[] { BattleDropItem.Type.Chest1, BattleDropItem.Type.Chest2, BattleDropItem.Type.Chest3 }.Select(t => drops.Count(d => d.type == t)));
        Assert.Equal(exp, new[] { BattleDropItem.Type.Exp1, BattleDropItem.Type.Exp2, BattleDropItem.Type.Exp3 }.Select(t => drops.Count(d => d.type == t)));
        UILabel[] counts = { hud.item1Lab, hud.item2Lab, hud.item3Lab, hud.item4Lab, hud.item5Lab, hud.item6Lab };
        Assert.True(Scenes.RunUntil(() => counts.Select(l => l.text).SequenceEqual(exp.Concat(chests).Select(n => n.ToString())), 120), "the HUD counts otherwise");
        Assert.True(Scenes.RunUntil(() => Active("UI_UIBattleOver").GetComponent<UIBattleOverView>().closeObject.activeSelf, 600), "the result screen keeps its close button");

        // The result: battleComplete, the experience screen collected with Get All, where the fifth orb
        // (one exp each at rank 1) lifts the hero to level 10, as the reply did, and its level-up waits to be
        // closed; then its chests the same way, each new weapon's popup closed; back to the map.
        Host.Tap(UI + "UI_UIBattleOver/closeObject");
        Assert.Equal(0, BattleResult());
        Assert.Equal(exp, new[] { Global.CurrentStageInfo.earn_exp1, Global.CurrentStageInfo.earn_exp2, Global.CurrentStageInfo.earn_exp3 });
        Assert.True(Scenes.RunUntil(() => Active("UI_UIBattleOverExp") != null, 600), "no experience screen");
        int earned = Global.CurrentStageInfo.earn_exp1 + Global.CurrentStageInfo.earn_exp2 + Global.CurrentStageInfo.earn_exp3;
        Assert.True(earned >= 5, "orbs " + earned);
        Host.Tap(UI + "UI_UIBattleOverExp/allBtnObject");
        UILevelupView levelup = Wait("UI_UILevelup", 1200).GetComponent<UILevelupView>();
        Assert.Equal("10", levelup.levelLab.text);
        Assert.Equal(10, Global.UserData.level);
        Assert.True(Scenes.RunUntil(() => levelup.closeObject.GetComponent<UIButtonMessage>().functionName == "OnCloseTap", 300), "the level-up keeps its close button");
        Host.Tap(PathOf(levelup.closeObject));
        Assert.True(Scenes.RunUntil(() => Host.Find(UI + "UI_UIBattleOverExp/bottomObject/WeaponContent").activeInHierarchy && Host.Find(UI + "UI_UIBattleOverExp/allBtnObject").activeInHierarchy, 600), "no chests");
        Host.Tap(UI + "UI_UIBattleOverExp/allBtnObject");
        foreach (string name in new[] { "SwordMan Blade", "SwordMan Saber" })
        {
            Assert.True(Scenes.RunUntil(() => Active("UI_UIPopupAnimation/bodyObject") != null && Host.Find(UI + "UI_UIPopupAnimation/nameLab").GetComponent<UILabel>().text == name, 600), "no new " + name + " shown");
            Host.Tap(UI + "UI_UIPopupAnimation/closeObject");
            Engine.RunFrame();
        }
        BackOnTheMap();
        Assert.Equal(HeroGroupActFSM.States.Win, PartyPose());

        JsonObject stored = server.Journey.Load((int)user["user_data"]["uid"]);
        JsonNode cleared = stored["user_stage"].AsArray().First(s => (int)s["stage_id"] == 10101);
        Assert.Equal(1, (int)cleared["cleared"]);
        Assert.Equal(10, (int)stored["user_data"]["level"]);
        Assert.Equal(105 + earned - 110, (int)stored["user_data"]["exp"]);
        Assert.Equal(Global.CurrentStageInfo.earn_exp1, (int)stored["item_data"].AsArray().First(it => (int)it["item_id"] == 1011001)["item_exp"]);
        Assert.Contains(stored["user_stage"].AsArray(), s => (int)s["stage_id"] == 10102);
        Assert.NotNull(Global.UserData.GetUserStage(10102));
        Assert.Contains(stored["item_data"].AsArray(), it => (int)it["item_id"] == 1011002);
        Assert.NotNull(Global.UserData.GetUserWeaponById(1011002));
        Assert.True(Scenes.RunUntil(() => Host.Find(Area101 + "/Stages/2").activeSelf, 600), "stage 2 stays locked on the map");
        // The clear's achievement (First Clear) pops up after the battle.
        Assert.Equal(1, Wait("UI_UIAchievementInfo", 600).GetComponent<UIAchievementInfoView>().vo.Id);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static bool LaunchTurnNow(BattleController battle)
    {
        return battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle;
    }

    [Fact]
    public void LaunchedHeroHitsAMonsterThenMonstersAttackAndTheClearedBattleMovesOn()
    {
        // The second follower is the cowboy's (2006).
        JsonObject user = ReturningUser();
        user["user_follower"][1]["follower_id"] = 2006;
        server.Journey.Save(user);
        StartToAreaMap();
        BattleController battle = EnterStage(1);
        Assert.Equal(10101, battle.stageVO.Id);
        Assert.Equal(0, battle.currentBattleIndex);
        Monster first = battle.monsterList[0].GetComponent<Monster>();
        Hero hero = battle.selectedHero.GetComponent<Hero>();
        Assert.Equal(1001, hero.heroId);
        int hp = first.remainingHp;

        // A drag on the launcher pulls it; letting go launches the hero, who flies onto the first monster.
        Launch(battle, -200, -102);
        Assert.Equal(Launcher.State.Launched, battle.launcher.state);
        Assert.True(LaunchTurn(battle), "no second launch turn");
        Assert.Equal(1, battle.battleInfoVO.kickNum);
        Assert.InRange(first.remainingHp, 1, hp - 1);
        Assert.DoesNotContain(hero.gameObject, battle.turnController.LaunchList);

        // The helper finishes it; a higher pull flies over it onto the second.
        Launch(battle, -200, -102);
        Assert.True(LaunchTurn(battle), "no third launch turn");
        Assert.True(first.remainingHp <= 0);
        Launch(battle, -200, -140);

        // The cleared battle moves on to the next, with every hero back in the launch list.
        Assert.True(Scenes.RunUntil(() => battle.currentBattleIndex == 1, 3000), "no next battle");
        Assert.True(LaunchTurn(battle), "no launch turn in the next battle");
        Assert.Equal(4, battle.turnController.LaunchList.Count);
        Assert.Contains(battle.turnController.LaunchList, h => h.GetComponent<Hero>().heroId == 2006);
        Assert.All(battle.monsterList, m => Assert.True(m.GetComponent<Monster>().remainingHp > 0));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
