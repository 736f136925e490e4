using Play;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Run modes and the debug overlay, through the Entrance start with the scene's
/// GameRunMode and isKGFDebug set as the start's --mode and --kgf-debug set them.
/// </summary>
public class RunModeTests : GameTest
{
    const string Picker = "UI Root/Camera/Anchor/Active/UI_UIRunMode/";

    // Another device's user, past the tutorial, whose uid the developer types into the picker.
    int OtherUser()
    {
        server.Journey.Handle("other", "createNew", "0", "{\"device_id\":\"another-device\"}");
        JsonObject user = server.Journey.FindByDevice("another-device");
        user["user_data"]["tutorial"] = 8;
        user["user_data"]["coin"] = 777;
        server.Journey.Save(user);
        return (int)user["user_data"]["uid"];
    }

    void TypeUid(int uid)
    {
        Assert.True(Host.Tap(Picker + "changeUserObject"));
        Assert.True(Host.Tap(Picker + "userIpt"));
        Input.inputString = uid.ToString();
        Engine.RunFrame();
        Assert.True(Host.Tap(Picker + "changeObject"));
    }

    [Fact]
    public void PickerChoosesTheModeAndATypedUidLoadsThatUser()
    {
        int uid = OtherUser();
        server.Acts.Clear();
        Scenes.Start("Entrance", server.BaseUrl, Config.RunModel.Manually);

        // Nothing boots until a mode is chosen; the picker opens after one second.
        Assert.False(Scenes.RunUntil(() => Active("UI_UIRunMode") != null, 25));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIRunMode") != null, 10), "no run-mode picker");
        Assert.Empty(server.Acts);
        TypeUid(uid);
        Assert.Equal(uid, Entrance.Instance.assignUserId);
        Host.Tap(Picker + "btn1Object");

        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null, 3000), "no area map");
        Assert.Null(GameObject.Find("UI_UIRunMode"));
        Assert.Equal(Config.RunModel.Debug, Config.GameRunMode);
        Assert.Equal(server.BaseUrl + "journey_cn_a/api/journey.php", Config.APIUrl);
        Assert.Equal(uid, Global.UserData.uid);
        Assert.Equal(777, Global.UserData.coin);
        Assert.DoesNotContain("other/createNew", server.Acts);
        Assert.Single(server.Acts, a => a == "user/getAllInfo");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TypedUidOfNoUserStopsAtAnAlert()
    {
        Scenes.Start("Entrance", server.BaseUrl, Config.RunModel.Manually);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIRunMode") != null, 40), "no run-mode picker");
        TypeUid(99999);
        Host.Tap(Picker + "btn4Object");

        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 600), "no alert");
        Assert.Equal(Config.RunModel.QATest, Config.GameRunMode);
        Assert.StartsWith("Loading User Data Error", Active("UI_UIAlert").GetComponent<UIAlertView>().info);
        Assert.DoesNotContain("other/createNew", server.Acts);
    }

    [Fact]
    public void DebugOverlayIsOnInDebugWithTheFlagTakingTheLogsAndOffInRelease()
    {
        Scenes.Start("Entrance", server.BaseUrl, Config.RunModel.Debug, true);
        Engine.RunFrame();
        Assert.NotNull(Active(KGFDebugManager.MANAGER_NAME));
        Assert.True(KGFDebugManager.Instance.Active);
        // The overlay's log view takes the game's logs from then on: the boot request's among them.
        Assert.True(Scenes.RunUntil(() => !server.Acts.IsEmpty, 300), "no boot");
        Assert.Contains(KGFDebugManager.Instance.GetComponent<KGFDebugGUI>().logs, l => l.StartsWith("Boot URL:"));

        Scenes.Start("Entrance", server.BaseUrl, Config.RunModel.Release, true);
        Engine.RunFrame();
        Assert.Null(GameObject.Find(KGFDebugManager.MANAGER_NAME));
        Assert.NotNull(Active("Entrance"));
    }

    // A new user's first battle (the tutorial's), at its first launch turn: the battle HUD.
    UIStage StartToFirstBattle(Config.RunModel mode)
    {
        Scenes.Start("Entrance", server.BaseUrl, mode);
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null, 3000), "no battle");
        BattleController battle = GameController.Instance.battleController;
        Assert.True(Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.state == Launcher.State.Idle, 900), "no launch turn");
        return Active("UI_UIStage").GetComponent<UIStage>();
    }

    [Fact]
    public void DoomButtonShowsOutsideReleaseAndEndsEveryMonster()
    {
        UIStage hud = StartToFirstBattle(Config.RunModel.Debug);
        BattleController battle = GameController.Instance.battleController;
        Assert.NotEmpty(battle.monsterList);
        Assert.True(hud.doomBtn.activeInHierarchy);

        Assert.True(Host.Tap(PathOf(hud.doomBtn)));
        Assert.True(Doom.Instance.Active);
        Assert.True(Scenes.RunUntil(() => !Doom.Instance.Active, 10), "doom never ended");
        // Each monster takes its death (the death sound is the blank Audio/Sound/Monster/Monster death 2.wav).
        Assert.All(battle.monsterList, m => Assert.Equal(0, m.GetComponent<Monster>().remainingHp));

        hud = StartToFirstBattle(Config.RunModel.Release);
        Assert.False(hud.doomBtn.activeSelf);
    }
}
