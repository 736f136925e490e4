/*
 * Runs the game's start from its Entrance scene against the test server and checks each path it
 * takes: a first launch into the tutorial battle, a returning user reaching the area map, the boot
 * gate's maintenance and update alerts, and the area map's back key and main button. Each test
 * sets the server's fields or stored user before Scenes.Start, then steps frames with
 * Scenes.RunUntil until a UI object shows or the frame budget runs out. server.Acts lists the
 * requests the game sent.
 */
using Play;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the start, each through the game's own code from its Entrance scene.
/// </summary>
public class StartTests : GameTest
{
    [Fact]
    public void FirstStartCreatesTheUserAndBeginsTheTutorialBattle()
    {
        Scenes.Start("Entrance", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => Active("UI_UICover") != null, 10), "no cover");

        // The opening comic plays its panels and closes by itself before the tutorial battle loads.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAnimation1") != null, 3000), "no opening comic");
        UIAnimation1View comic = Active("UI_UIAnimation1").GetComponent<UIAnimation1View>();
        // Every panel of the comic starts hidden.
        Assert.All(comic.objList, panel => Assert.False(panel.activeSelf));
        // Index 6 is the comic's last panel.
        Assert.True(Scenes.RunUntil(() => comic.objList[6].activeSelf, 600), "the comic's last panel never shows");
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null, 600), "no battle");
        Assert.Contains("other/createNew", server.Acts);
        JsonObject user = server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier);
        // The new user is stored at tutorial step 1.
        Assert.Equal(1, (int)user["user_data"]["tutorial"]);
        Assert.Equal((int)user["user_data"]["uid"], Global.UserData.uid);
        BattleController battle = GameController.Instance.battleController;
        Assert.Equal(10101, battle.stageVO.Id);

        // The first launch turn: the launcher ready, holding the user's hero at the start position,
        // and the monsters of the first battle's layout placed and alive.
        Assert.True(Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 900), "no launch turn");
        // GameObject.Find sees only active objects, so by the launch turn the comic is gone or
        // hidden.
        Assert.Null(GameObject.Find("UI_UIAnimation1"));
        Assert.Equal(BattleTurnController.State.Launch, battle.turnController.state);
        Hero hero = battle.selectedHero.GetComponent<Hero>();
        Assert.Equal(1001, hero.heroId);
        Assert.Same(battle.selectedHero, battle.turnController.LaunchList[0]);
        // The third argument is decimal precision, so positions must agree to one decimal place.
        Assert.Equal(battle.heroStartPos.x, hero.transform.localPosition.x, 1);
        CfgBattleVO layout = Global.BattleCfgLib.GetCfgVo(1);
        Assert.Equal(layout.MonsterList.Count, battle.monsterList.Count);
        Assert.All(battle.monsterList, m => Assert.True(m.GetComponent<Monster>().remainingHp > 0));
        Assert.Equal(layout.MonsterList[0].PosX, battle.monsterList[0].transform.localPosition.x, 1);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void LaterStartGetsTheStoredUserAndShowsTheAreaMap()
    {
        JsonObject user = ReturningUser();

        UIMainview main = StartToAreaMap();

        Assert.Contains("user/getAllInfo", server.Acts);
        Assert.DoesNotContain("other/createNew", server.Acts);
        Assert.Equal((int)user["user_data"]["uid"], Global.UserData.uid);
        // These values come from the returning user stored by ReturningUser.
        Assert.Equal(3456, Global.UserData.coin);
        Assert.Equal("7/10", main.energyLab.text);
        Assert.True(main.eventObject.activeSelf);    // the event and evolve icons show from level 8
        Assert.True(main.shopObject.activeSelf);     // and the shop after the tutorial
    }

    [Fact]
    public void BootGateStopsAtMaintenanceOrAsksForAnUpdate()
    {
        server.BootCode = 900;
        Scenes.Start("Entrance", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 600), "no alert");
        Assert.Equal(Lang.Get("alertServerMaintainance"), Active("UI_UIAlert").GetComponent<UIAlertView>().info);
        // A condition that is never true just runs 150 frames, giving the game time to send
        // anything; the gate must stop before any server action.
        Scenes.RunUntil(() => false, 150);
        Assert.Empty(server.Acts);

        // With the boot code cleared the gate passes, so only the version check can raise this
        // alert.
        server.BootCode = null;
        server.MainVersion = "1.0.1";
        Scenes.Start("Entrance", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 600), "no alert");
        Assert.Equal(Lang.Get("alertUpdateVersion"), Active("UI_UIAlert").GetComponent<UIAlertView>().info);

        // Versions compare part by part: 1.1 is newer than the client's 1.0.0.
        server.MainVersion = "1.1";
        // Compared as text, "1.1" would not mark an update; part by part it does.
        Scenes.Start("Entrance", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 600), "no alert");
        Assert.Equal(Lang.Get("alertUpdateVersion"), Active("UI_UIAlert").GetComponent<UIAlertView>().info);
    }

    [Fact]
    public void BackKeyOnTheAreaMapReturnsToTheCover()
    {
        ReturningUser();
        StartToAreaMap();
        // Unity's overloaded == makes this reference compare equal to null once the object is
        // destroyed, which is how the reload is detected below.
        GameObject entrance = GameObject.Find("Entrance");

        // The key is held across one frame so the game's input polling sees the press.
        Input.PressKey(KeyCode.Escape);
        Engine.RunFrame();
        Input.ReleaseKey(KeyCode.Escape);
        UIConfirmView confirm = Active("UI_UIConfirm").GetComponent<UIConfirmView>();
        Assert.Equal(Lang.Get("confirmReturnToCover"), confirm.info);

        Host.Tap(PathOf(confirm.okObject));
        Assert.True(Scenes.RunUntil(() => entrance == null && Active("UI_UICover") != null, 60), "no reload");
        // A fresh Entrance object replaces the destroyed one.
        Assert.NotNull(GameObject.Find("Entrance"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void MainButtonOnTheHomeScreenOpensTheMenuAndPausesTheGame()
    {
        ReturningUser();
        UIMainview main = StartToAreaMap();
        // The state is read before the tap so the pause can be told apart from the starting state.
        GameState.State before = Global.GameState;

        Host.Tap(PathOf(main.mainObject));
        Engine.RunFrame();
        Assert.NotNull(Active("UI_UIMenu"));
        Assert.Same(main.menuObject, Active("UI_UIMenu"));
        Assert.Equal(GameState.State.GameStart, before);
        Assert.Equal(GameState.State.GamePause, Global.GameState);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
