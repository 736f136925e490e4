using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test through the game's own code from its Entrance scene, against the server stand-in on a free
/// loopback port, with a device and a persistent data folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    // The server's draws fixed (seed 0: stage 10101's random boss is not met); a test may take another seed.
    protected readonly GameServer.Server server = new GameServer.Server { StateFolder = NewFolder(), DrawSeed = 0 };

    protected GameTest()
    {
        Engine.Reset();
        // A new start of the program: no caller of an earlier test waits for a reply (GameAPI keeps them in a static list).
        typeof(GameAPI).GetField("requestList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // Nor is it the stage editor or the sandbox, which an earlier test's side scene may have flagged.
        Config.isEditor = false;
        Config.isSandBox = false;
        // Nor has a battle tutorial step been done (BattleTutorialManager keeps the last one in a static).
        typeof(BattleTutorialManager).GetField("finishedStep", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1);
        server.Start(0);
        Application.persistentDataPath = NewFolder();
        SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
    }

    public void Dispose()
    {
        // A reply still in flight is answered in this test's world: the game keeps its pending
        // requests in statics, where a stale one would take the next test's reply.
        Engine.RunFrame();
        server.Stop();
        Directory.Delete(server.StateFolder, true);
        Directory.Delete(Application.persistentDataPath, true);
    }

    static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "start-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    protected static GameObject Active(string name)
    {
        GameObject go = GameObject.Find(name);
        return go != null && go.activeInHierarchy ? go : null;
    }

    /// <summary>A user past the tutorial on the server, kept for this device.</summary>
    protected JsonObject ReturningUser()
    {
        server.Journey.Handle("other", "createNew", "0", "{\"device_id\":\"" + SystemInfo.deviceUniqueIdentifier + "\"}");
        JsonObject user = server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier);
        user["user_data"]["tutorial"] = 8;
        user["user_data"]["level"] = 9;
        user["user_data"]["coin"] = 3456;
        user["user_data"]["energy"] = 7;
        // The tutorial played stage 10101 once (its first rank's first mission kept), so it is no new stage.
        user["user_stage"][0]["mission"][0] = "100";
        server.Journey.Save(user);
        server.Acts.Clear();
        return user;
    }

    /// <summary>The user's state as the server keeps it now.</summary>
    protected JsonObject Stored(JsonObject user)
    {
        return server.Journey.Load((int)user["user_data"]["uid"]);
    }

    /// <summary>Starts the game and runs it to the home screen on the area map.</summary>
    protected UIMainview StartToAreaMap()
    {
        Scenes.Start("Entrance", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null, 3000), "no area map");
        return Active("UI_UIMain").GetComponent<UIMainview>();
    }

    /// <summary>The object's path as the start's commands name it ("b#2" for the second of same-named siblings).</summary>
    protected static string PathOf(GameObject go)
    {
        string path = null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            int nth = 1;
            for (int i = 0; t.parent != null && t.parent.GetChild(i) != t; i++)
                nth += t.parent.GetChild(i).name == t.name ? 1 : 0;
            path = t.name + (nth > 1 ? "#" + nth : "") + (path == null ? "" : "/" + path);
        }
        return path;
    }

    protected int startExceptions;

    /// <summary>
    /// Starts to the home screen and runs until the start's friend list and mail have loaded. Exceptions of the
    /// start itself are left to its own tests (the special-event reply can come before the home screen is there).
    /// </summary>
    protected UIMainview Home()
    {
        UIMainview main = StartToAreaMap();
        server.Acts.Clear();
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/getMessageInfo"), 600), "no mail loaded");
        Engine.RunFrame();
        startExceptions = Engine.ExceptionCount;
        return main;
    }

    /// <summary>Opens the menu and taps a group's icon: "friendObject/Icon3" ...</summary>
    protected static void Menu(UIMainview main, string group, string icon)
    {
        Host.Tap(PathOf(main.mainObject));
        Engine.RunFrame();
        UIMenuView menu = Active("UI_UIMenu").GetComponent<UIMenuView>();
        Host.Tap(PathOf(group == "friendObject" ? menu.mainIcon4Object : menu.mainIcon5Object));
        Engine.RunFrame();
        Host.Tap(PathOf(menu.gameObject) + "/" + group + "/" + icon);
    }

    /// <summary>From the area map: area 101's stage, its first rank, the first helper, fight; runs until the battle is there.</summary>
    protected static BattleController FightStage(int number)
    {
        Assert.True(Scenes.RunUntil(() => Active("UICover") == null, 600), "the area map stays covered");
        const string UI = "UI Root/Camera/Anchor/Active/";
        foreach (string[] step in new[] {
            new[] { "UI Area Root/AreaCamera/Anchor/Area/AreaList/Grid/Area_Area101/Stages/" + number, "rankObject" },
            new[] { UI + "UI_UIMain/rankObject/contentObject/UI_UIRankChild", "UI_UIChooseHelper" },
            new[] { UI + "UI_UIChooseHelper/listObject/DragList/UI_UIUserHelper", "UI_UIInfoConfirm" },
            new[] { UI + "UI_UIInfoConfirm/fightObject", "[Battle Controller]" } })
        {
            Assert.True(Host.Tap(step[0]));
            Wait(step[1], 1500);
        }
        return GameController.Instance.battleController;
    }

    protected static GameObject Wait(string name, int frames = 300)
    {
        Assert.True(Scenes.RunUntil(() => Active(name) != null, frames), "no " + name);
        return Active(name);
    }

    protected static void Type(string text)
    {
        Input.inputString = text;
        Engine.RunFrame();
    }

    /// <summary>A user past the tutorial on this device, at the menu's "Other" screen.</summary>
    protected UIOtherView Other()
    {
        ReturningUser();
        Menu(Home(), "otherObject", "Icon4");
        return Wait("UI_UIOther").GetComponent<UIOtherView>();
    }
}
