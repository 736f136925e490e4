using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Bosses (jobs.md 3.6): the random boss a stage names, when the server's battleStart answers rnboss 1, on stage
/// 10101 entered from the area map in the Debug run mode, whose HUD Doom button ends a battle's monsters.
/// </summary>
public class BattleBossTests : GameTest
{
    [Fact]
    public void TheRandomBossIsOfferedAfterTheStageAndItsWinGoesToTheServer()
    {
        JsonObject user = ReturningUser();
        server.RandomBoss = true;
        Scenes.Start("Entrance", server.BaseUrl, Config.RunModel.Debug);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null, 3000), "no area map");
        BattleController battle = FightStage(1);
        Assert.True(Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active, 3000), "no launch turn");
        Assert.Equal(1, Global.CurrentStageInfo.rnboss);
        // The boss battle is appended after the stage's three.
        Assert.Equal(3, battle.battleInfoVO.rnBossBattleIndex);
        Assert.Equal(4, battle.battleInfoVO.battleSettingList.Count);
        const string Doom = "UI Root/Camera/Anchor/Active/UI_UIStage/doomBtn";
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Scenes.RunUntil(() => battle.currentBattleIndex == i && battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "no launch in battle " + i);
            Assert.True(Host.Tap(Doom));
        }
        // After the stage's last battle: the boss's intro, then the choice to fight it.
        UIWarningWeaponView choice = Wait("UI_UIWarningWeapon", 3000).GetComponent<UIWarningWeaponView>();
        Assert.Equal(3, battle.currentBattleIndex);
        Assert.True(Host.Tap(PathOf(choice.fightObject)));
        Assert.True(Host.Tap(PathOf(Wait("UI_UIWarningConfirm").GetComponent<UIWarningConfirmView>().fightObject)));
        Assert.True(Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "no launch against the boss");
        Monster boss = battle.monsterList.Single().GetComponent<Monster>();
        Assert.Equal(battle.battleInfoVO.rnBossId, boss.monsterId);
        Assert.True(Host.Tap(Doom));

        // The boss beaten, the win goes to the server with the stage's result.
        UIBattleOverView over = null;
        Assert.True(Scenes.RunUntil(() => (over = Active("UI_UIBattleOver") == null ? null : Active("UI_UIBattleOver").GetComponent<UIBattleOverView>()) != null && over.closeObject.activeInHierarchy, 3000), "no win");
        Assert.Equal(1, battle.battleInfoVO.rnBossWin);
        Assert.True(Host.Tap(PathOf(over.closeObject)));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/battleComplete"), 600), "no battleComplete");
        Assert.Equal(1, Global.CurrentStageInfo.win_boss);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
