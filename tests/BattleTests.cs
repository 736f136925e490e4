using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle from the area map (jobs.md 2.2, 3.1-3.9), each through the game's own code from its Entrance
/// scene, driven by taps and finger drags as the start's commands do.
/// </summary>
public class BattleTests : GameTest
{
    const string Area101 = "UI Area Root/AreaCamera/Anchor/Area/AreaList/Grid/Area_Area101";
    const string UI = "UI Root/Camera/Anchor/Active/";

    /// <summary>On the area map: a stage, its first rank, the first helper, fight; runs to the battle's first launch turn.</summary>
    BattleController EnterStage(int stageNumber)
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
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null, 1500), "no battle");
        BattleController battle = GameController.Instance.battleController;
        Assert.True(LaunchTurn(battle), "no launch turn");
        return battle;
    }

    static bool LaunchTurn(BattleController battle)
    {
        return Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000);
    }

    /// <summary>Pulls the launcher back and down by a finger drag, as the start's drag command does.</summary>
    static void Launch(BattleController battle, float dx, float dy)
    {
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), dx, dy));
    }

    [Fact]
    public void LaunchedHeroHitsAMonsterThenMonstersAttackAndTheClearedBattleMovesOn()
    {
        ReturningUser();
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
        Assert.Equal(3, battle.turnController.LaunchList.Count);
        Assert.All(battle.monsterList, m => Assert.True(m.GetComponent<Monster>().remainingHp > 0));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
