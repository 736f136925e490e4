using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Bosses: the random boss a stage names, when the server's battleStart draws it (rnboss 1, at the
/// catalog's chance; seed 1 meets it), on stage 10101 entered from the area map in the Debug run mode, whose HUD
/// Doom button ends a battle's monsters; started in the China environment, whose wins open the share prompt (share.txt).
/// </summary>
public class BattleBossTests : GameTest
{
    const string Doom = "UI Root/Camera/Anchor/Active/UI_UIStage/doomBtn";

    /// <summary>Stage 10101's three battles ended by Doom, up to the random boss's choice: fight (the warning's) and its confirm.</summary>
    BattleController MetTheRandomBoss(out UIWarningConfirmView confirm)
    {
        ReturningUser();
        server.DrawSeed = 1;
        Scenes.Start("Entrance", server.BaseUrl, Config.RunModel.Debug, false, Config.Platform.Android, Config.OperatingEnvironment.China);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null, 3000), "no area map");
        BattleController battle = FightStage(1);
        Assert.True(Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active, 3000), "no launch turn");
        Assert.Equal(1, Global.CurrentStageInfo.rnboss);
        // The boss battle is appended after the stage's three.
        Assert.Equal(3, battle.battleInfoVO.rnBossBattleIndex);
        Assert.Equal(4, battle.battleInfoVO.battleSettingList.Count);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Scenes.RunUntil(() => battle.currentBattleIndex == i && battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "no launch in battle " + i);
            Assert.True(Host.Tap(Doom));
        }
        // After the stage's last battle: the boss's intro, then the choice to fight it.
        UIWarningWeaponView choice = Wait("UI_UIWarningWeapon", 3000).GetComponent<UIWarningWeaponView>();
        Assert.Equal(3, battle.currentBattleIndex);
        Assert.True(Host.Tap(PathOf(choice.fightObject)));
        confirm = Wait("UI_UIWarningConfirm").GetComponent<UIWarningConfirmView>();
        return battle;
    }

    [Fact]
    public void TheRandomBossIsOfferedAfterTheStageAndItsWinOpensTheSharePromptInChinaAndGoesToTheServer()
    {
        BattleController battle = MetTheRandomBoss(out UIWarningConfirmView confirm);
        Assert.True(Host.Tap(PathOf(confirm.fightObject)));
        Assert.True(Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "no launch against the boss");
        Monster boss = battle.monsterList.Single().GetComponent<Monster>();
        Assert.Equal(battle.battleInfoVO.rnBossId, boss.monsterId);
        Assert.True(Host.Tap(Doom));

        // The boss beaten, the win goes to the server with the stage's result.
        UIBattleOverView over = null;
        Assert.True(Scenes.RunUntil(() => (over = Active("UI_UIBattleOver") == null ? null : Active("UI_UIBattleOver").GetComponent<UIBattleOverView>()) != null && over.closeObject.activeInHierarchy, 3000), "no win");
        Assert.Equal(1, battle.battleInfoVO.rnBossWin);
        // Started in China: the share prompt with the area's row. Weibo is not bound (sign-in is asked, nothing is
        // posted); the Weixin share reaches the Java stand-in, answered cancelled.
        UIShareView share = Wait("UI_UIShare").GetComponent<UIShareView>();
        Assert.Equal("I beat the random boss of Green Meadow!", share.infoIpt.text);
        Assert.Equal(server.BaseUrl + "share/share.png", share.vo.PicUrl);
        Assert.True(Host.Tap(PathOf(share.social1Object)) && Host.Tap(PathOf(share.social2Object)));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 300), "no share answer");
        Assert.Contains(AndroidJavaObject.Sent, c => (string)c[1] == "wxSendLinkWithImageData" && (string)c[4] == share.infoIpt.text + "@ExampleGame官方微信 http://m.game-site.example");
        Assert.StartsWith("分享失败。", Active("UI_UIAlert").GetComponent<UIAlertView>().info);
        Host.Tap(PathOf(Active("UI_UIAlert").GetComponent<UIAlertView>().closeObject));
        Host.Tap(PathOf(share.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIShare") == null && Active("UI_UIAlert") == null, 300), "the share prompt stays");
        Assert.True(Host.Tap(PathOf(over.closeObject)));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/battleComplete"), 600), "no battleComplete");
        Assert.Equal(1, Global.CurrentStageInfo.win_boss);
        // The boss's chest 3 comes beside the stage's.
        Assert.True(Scenes.RunUntil(() => Global.CurrentStageInfo.chest3Items.Length == 2, 600), "no boss chest");
        // The experience screen's orbs and chests collected, the chest's new weapon shown: back on the area map, where
        // that weapon's share prompt opens.
        const string All = "UI Root/Camera/Anchor/Active/UI_UIBattleOverExp/allBtnObject";
        Wait("UI_UIBattleOverExp", 600);
        Host.Tap(All);
        Assert.True(Scenes.RunUntil(() => Active("WeaponContent") != null && Host.Find(All).activeInHierarchy, 600), "no chests");
        Host.Tap(All);
        Host.Tap(PathOf(Wait("UI_UIPopupAnimation/bodyObject", 600).transform.parent.GetComponent<UIContainer>().closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null && GameObject.Find("[Battle Controller]") == null, 3000), "not back on the map");
        Assert.Equal("A chest gave me the 2-star weapon SwordMan Blade!", Wait("UI_UIShare").GetComponent<UIShareView>().infoIpt.text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheDeclinedRandomBossEndsTheStageWonWithoutIt()
    {
        BattleController battle = MetTheRandomBoss(out UIWarningConfirmView confirm);
        Assert.True(Host.Tap(PathOf(confirm.quitObject)));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIBattleOver") != null && Active("UI_UIBattleOver").GetComponent<UIBattleOverView>().closeObject.activeInHierarchy, 3000), "no win");
        Assert.Equal(0, battle.battleInfoVO.rnBossWin);
        Assert.True(Host.Tap(PathOf(Active("UI_UIBattleOver").GetComponent<UIBattleOverView>().closeObject)));
        // Won, without the boss's win or chest.
        Assert.True(Scenes.RunUntil(() => Global.CurrentStageInfo.chest3Items.Length == 1, 600), "no chests");
        Assert.Equal(new[] { 0, 0 }, new[] { Global.CurrentStageInfo.battle_result, Global.CurrentStageInfo.win_boss });
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
