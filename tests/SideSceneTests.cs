using System.IO;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// The side scenes, each started by name as the start does and driven by its OnGUI
/// buttons, taps and drags: the sandbox, the stage editor, the monster viewer, the skill scene, the payment demo and the app-upgrade demo.
/// </summary>
public class SideSceneTests : GameTest
{
    const string Editor = "EditorGUIRoot/Camera/Anchor/";

    static GameObject Shown(string path)
    {
        GameObject go = Host.Find(path);
        return go != null && go.activeInHierarchy ? go : null;
    }

    static void TapShown(string path)
    {
        Assert.True(Host.Tap(path), "not shown: " + path);
    }

    [Fact]
    public void StageEditorSavesAMovedMonsterAndLoadsItBack()
    {
        Scenes.Start("StageEditor", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => Shown(Editor + "EditorStartPanel/NormalBattleInfoPanel/ButtonEdit") != null, 600), "no start panel");
        // Stage 10101, its second battle (on its field's ground), from the pop-up lists.
        TapShown(Editor + "EditorStartPanel/ListStageId");
        TapShown(Editor + "EditorStartPanel/ListStageId/Drop-down List/10101");
        TapShown(Editor + "EditorStartPanel/ListBattleId");
        TapShown(Editor + "EditorStartPanel/ListBattleId/Drop-down List/2");
        TapShown(Editor + "EditorStartPanel/NormalBattleInfoPanel/ButtonEdit");
        const string Battle = "[Battle Controller]/Battle2/Assets/";
        Assert.True(Scenes.RunUntil(() => Shown(Battle + "Heros/Queen") != null, 600), "no battle to edit");
        // The editor lists the battle's units once the battle's assets are set up.
        Scenes.RunUntil(() => false, 30);
        Assert.Equal(0, Host.Find(Battle + "Monsters").transform.childCount);

        // A monster from the unit list, selected and dragged.
        Tool("Button3", 0);
        string foe = Battle + "Monsters/Foe[0][3001]";
        Assert.True(Scenes.RunUntil(() => Shown(foe) != null, 60), "no monster added");
        // The camera pans to the new monster first.
        Scenes.RunUntil(() => false, 60);
        Vector3 added = Host.Find(foe).transform.position;
        Assert.True(Host.Drag(foe, 0, 0));
        Assert.NotNull(Shown(Editor + "UnitSettingPanel"));
        Assert.True(Host.Drag(foe, 100, 40));
        Vector3 moved = Host.Find(foe).transform.position;
        Assert.True(moved.x > added.x + 1 && moved.y > added.y, "not moved: " + moved);

        TapShown(Editor + "UnitSettingPanel/ButtonClose");

        // Its rank levels: rank 1's level typed after the 1 it holds, then OK.
        Assert.True(Host.Drag(foe, 0, 0));
        TapShown(Editor + "UnitSettingPanel/ButtonRankLeveling");
        TapShown(Editor + "UnitSettingPanel/rankPanel/InputRank_0");
        Type("5");
        Key(KeyCode.Return);
        TapShown(Editor + "UnitSettingPanel/rankPanel/buttonOK");
        // Copied (half a unit up and left), then the original deleted: the copy, its rank levels with it, is what is saved.
        TapShown(Editor + "UnitSettingPanel/ButtonCopy");
        string copy = Battle + "Monsters/Foe[1][3001]";
        Assert.True(Scenes.RunUntil(() => Shown(copy) != null, 60), "no copy");
        Scenes.RunUntil(() => false, 60);
        // A press at the original's feet meets its box alone.
        Assert.True(Host.Drag(foe, 0, 0));
        TapShown(Editor + "UnitSettingPanel/ButtonDelete");
        Assert.Null(Shown(foe));
        Assert.True(Host.Drag(copy, 0, 0));
        Vector3 copied = Host.Find(copy).transform.position;
        Assert.Equal(moved.x - 0.5f, copied.x, 2);
        TapShown(Editor + "UnitSettingPanel/ButtonClose");

        // An item from the unit list, picked as an item (not taken for a monster) and dragged.
        Tool("Button4", 0);
        string item = Battle + "Items/item[101]_0";
        Scenes.RunUntil(() => false, 60);
        Assert.True(Host.Drag(item, 0, 0));
        Assert.NotNull(Shown(Editor + "ItemSettingPanel"));
        Assert.True(Host.Drag(item, -100, 40));
        Vector3 itemMoved = Host.Find(item).transform.position;
        TapShown(Editor + "ItemSettingPanel/ButtonClose");

        // A cloud block (item 12 of the list, 305) and its tile count, typed after the 1 it holds.
        Tool("Button4", 12);
        string cloud = Battle + "Items/item[305]_1";
        Scenes.RunUntil(() => false, 60);
        Assert.True(Host.Drag(cloud, 0, 0));
        TapShown(Editor + "ItemSettingPanel/inputTileX");
        Type("2");
        Key(KeyCode.Return);
        TapShown(Editor + "ItemSettingPanel/ButtonClose");

        // The hero start a step up, the left bind point a step right, the right one a step left.
        Tool("Button5");
        BattleController battle = BattleController.Instance;
        Vector3 hero = battle.heroStartPos, left = battle.bindPosL, right = battle.bindPosR;
        foreach (string step in new[] { "ButtonPos1", "movePad/buttonUp", "ButtonPos2", "movePad/buttonRight", "ButtonPos3", "movePad/buttonLeft", "ButtonSubmit" })
            TapShown(Editor + "StartPosPanel/" + step);
        Assert.Equal(hero.y + 0.1f, battle.heroStartPos.y, 2);

        Tool("Button2");
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "File/bundle_cfg_battle/battle_2.txt")));

        // Home, and the same battle opened again: all as saved.
        Tool("Button1");
        Engine.RunFrame();
        TapShown(Editor + "EditorStartPanel/NormalBattleInfoPanel/ButtonEdit");
        Assert.True(Scenes.RunUntil(() => Shown(foe) != null && Shown(item) != null && Shown(cloud) != null, 600), "saved units not loaded");
        Scenes.RunUntil(() => false, 30);
        AssertSaved();

        // An unsaved monster, numbered after the loaded one, then restart: the battle as saved again.
        Tool("Button3", 0);
        Assert.True(Scenes.RunUntil(() => Shown(copy) != null, 60), "no monster added");
        Assert.Equal(2, Host.Find(copy).GetComponent<Monster>().cfgMonsterVO.Id);
        Tool("Button0");
        Assert.True(Scenes.RunUntil(() => Shown(foe) != null && Shown(cloud) != null, 600), "not restarted");
        Scenes.RunUntil(() => false, 30);
        AssertSaved();
        Assert.Equal(0, Engine.ExceptionCount);

        // The copy alone, renumbered, with its rank levels; the crown; the cloud 12 tiles wide; the start points.
        void AssertSaved()
        {
            Assert.Equal(1, Host.Find(Battle + "Monsters").transform.childCount);
            Monster loaded = Host.Find(foe).GetComponent<Monster>();
            Assert.Equal(copied.x, loaded.transform.position.x, 2);
            Assert.Equal(copied.y, loaded.transform.position.y, 2);
            Assert.Equal(1, loaded.cfgMonsterVO.Id);
            Assert.StartsWith("15_", loaded.cfgMonsterVO.RankLevel);
            Assert.Equal(itemMoved.x, Host.Find(item).transform.position.x, 2);
            Assert.Equal(itemMoved.y, Host.Find(item).transform.position.y, 2);
            Assert.Equal(12, Host.Find(cloud).GetComponent<BattleItem>().cfgItemVO.TileX);
            Assert.Equal(BlockCloud.CLOUD_WIDTH_1 * 12, Host.Find(cloud + "/Body").GetComponent<tk2dTiledSprite>().dimensions.x);
            battle = BattleController.Instance;
            Assert.Equal(hero.y + 0.1f, battle.heroStartPos.y, 2);
            Assert.Equal(left.x + 0.1f, battle.bindPosL.x, 2);
            Assert.Equal(right.x - 0.1f, battle.bindPosR.x, 2);
        }
    }

    // A button of the editor's tools (Button0-6), and for an add the unit list's entry picked.
    static void Tool(string button, int unit = -1)
    {
        TapShown(Editor + "EditorMenuPanel/MenuButton");
        TapShown(Editor + "EditorMenuPanel/MainToolsPanel/" + button);
        if (unit >= 0)
            TapShown(Editor + "UnitReviewPanel/uiGridNode/item_" + unit + "/ButtonSelect");
    }

    static void Key(KeyCode key)
    {
        Input.PressKey(key);
        Engine.RunFrame();
        Input.ReleaseKey(key);
    }

    static void Press(string button)
    {
        Host.PressButton(button);
        Engine.RunFrame();
    }

    [Fact]
    public void SandboxPlaysItsBattleToTheEndAndRetriesIt()
    {
        Scenes.Start("SandBox", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null, 1500), "no battle");
        BattleController battle = BattleController.Instance;
        Assert.True(LaunchTurn(battle), "no launch turn");
        // The boot data's battle alone (Assets/Sandbox/Data/DefBootData.xml): battle 1 of stage 10101, heroes 1001-1004.
        Assert.Equal(10101, battle.stageVO.Id);
        Assert.Single(battle.stageVO.BattleList);
        Assert.Equal(1, battle.stageVO.BattleList[0].Id);
        Assert.Equal(new[] { 1001, 1002, 1003, 1004 }, battle.heroDataList.ConvertAll(h => h.heroId));

        // Finger drags on the launcher, a low pull and a higher one in turn, until the battle is over.
        for (int i = 0; i < 12 && Active("UI_UIBattleOver") == null; i++)
        {
            Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, i % 2 == 0 ? -102 : -140));
            Assert.True(Scenes.RunUntil(() => Active("UI_UIBattleOver") != null || LaunchTurn(battle, 1), 3000), "the battle stopped");
        }
        Assert.NotNull(Active("UI_UIBattleOver"));
        Assert.Equal(0, Engine.ExceptionCount);
        Assert.Equal(BattleController.StageOverType.Win, battle.stageOverType);
        Assert.All(battle.monsterList, m => Assert.True(m.GetComponent<Monster>().remainingHp <= 0));

        // retry_battle (the HUD's retry button) plays the battle again.
        Assert.True(Host.Tap("UI Root/Camera/Anchor/Active/UI_UIStage/retryBtn"));
        Assert.True(Scenes.RunUntil(() => battle.monsterList.Count == 2 && battle.monsterList.TrueForAll(m => m.GetComponent<Monster>().remainingHp > 0) && LaunchTurn(battle, 1), 3000), "not played again");
    }

    static bool LaunchTurn(BattleController battle, int frames = 3000)
    {
        return Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, frames);
    }

    [Fact]
    public void MonsterViewerKillsItsMonsterAndBringsANewOne()
    {
        Scenes.Start("MonsterDisplay", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => Host.Dump().Contains("Button: Death"), 600), "no viewer buttons");
        Monster first = GameObject.Find("UnitDisplayController/MonsterContainer/3001(Clone)").GetComponent<Monster>();
        Assert.Equal(6000, first.remainingHp);

        Press("Death");
        Assert.Equal(0, first.remainingHp);
        // The death plays, then the viewer disposes the monster and loads a fresh one.
        Assert.True(Scenes.RunUntil(() => first == null && Host.Dump().Contains("Button: Death"), 600), "no new monster");
        Monster next = GameObject.Find("UnitDisplayController/MonsterContainer/3001(Clone)").GetComponent<Monster>();
        Assert.Equal(6000, next.remainingHp);
        Assert.NotNull(GameObject.Find("container_audio/Monster death 2"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SkillSceneSkillHitsTheMonster()
    {
        const string Foe = "HeroSkillDisplay/MonsterContainer/FOE[3001]_0";
        Scenes.Start("SkillScene", server.BaseUrl);
        // The skill shows once the boot is over: hero 1001's sword leaps at the monster and slams it.
        Assert.True(Scenes.RunUntil(() => Hurt(Foe), 900), "the skill did not hit");
        // Start shows it again, with a new monster.
        GameObject first = Host.Find(Foe);
        Press("Start");
        Assert.True(Scenes.RunUntil(() => first == null && Hurt(Foe), 900), "the skill shown again did not hit");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    // The monster there has lost some of its 999999 hp (HeroSkillDisplay sets them so).
    static bool Hurt(string path)
    {
        GameObject go = Host.Find(path);
        return go != null && go.GetComponent<Monster>().remainingHp < 999999;
    }

    [Fact]
    public void PaymentDemoEndsUnpaid()
    {
        Scenes.Start("AlipayDemo", server.BaseUrl);
        Engine.RunFrame();
        Press("AliPay");
        Assert.True(Scenes.RunUntil(() => Host.Dump().Contains(">>> Get Code: [6001]: cancelled"), 10), "no payment answer");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void UpgradeDemoDownloadsThePackageFromTheServer()
    {
        Scenes.Start("AppUpgrade", server.BaseUrl);
        Engine.RunFrame();
        string package = Path.Combine(Application.persistentDataPath, "updata_app.apk");
        Assert.False(File.Exists(package));

        Press("Download");
        Assert.True(File.Exists(package));
        // An empty package: the stand-in holds no newer build.
        Assert.Equal(22, new FileInfo(package).Length);

        Press("Quit App");
        Assert.True(Application.quitRequested);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
