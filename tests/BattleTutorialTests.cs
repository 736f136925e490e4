using Play;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-battle tutorial: a new user's first stage, 10101, from the Entrance start, its
/// launches made by finger drags on the launcher and its special attacks by a tap during the flight.
/// </summary>
public class BattleTutorialTests : GameTest
{
    static bool LaunchTurn(BattleController battle)
    {
        return Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000);
    }

    /// <summary>A drag on the launcher; where the tutorial holds the hero in flight, a tap (a finger down on the hero) once it lets the special attack go.</summary>
    static void Launch(BattleController battle, float dy)
    {
        BattleTutorialManager tutorial = battle.GetComponent<BattleTutorialManager>();
        Hero hero = battle.selectedHero.GetComponent<Hero>();
        bool held = tutorial.heroSPAttackLock && tutorial.subStep != BattleTutorialManager.SubStep.Launch;
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, dy));
        if (!held)
            return;
        // Held: no special attack until the hero stops at the taught point and the hint shows.
        Assert.True(Scenes.RunUntil(() => hero.actFSM.currentState == HeroActFSM.States.Fly, 300), "no flight");
        Assert.False(hero.spAttackEnabled);
        Assert.True(Scenes.RunUntil(() => hero.isFlyingPause && hero.spAttackEnabled, 600), "no tap hint");
        Assert.Equal(HeroActFSM.States.Fly, hero.actFSM.currentState);
        Assert.True(Host.Drag(PathOf(hero.gameObject), 0, 0));
        Assert.Equal(HeroActFSM.States.SPAttack, hero.actFSM.currentState);
    }

    [Fact]
    public void NewUsersFirstStagePlaysThroughTheTutorialToAWin()
    {
        server.DrawSeed = 1;    // a draw that meets stage 10101's random boss past the tutorial, none in it
        Scenes.Start("Entrance", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null, 3000), "no battle");
        BattleController battle = GameController.Instance.battleController;
        Assert.True(LaunchTurn(battle), "no launch turn");
        BattleTutorialManager tutorial = battle.GetComponent<BattleTutorialManager>();
        Assert.Equal(10101, battle.stageVO.Id);
        // The cloud follower stays out of the first stage: two heroes.
        Assert.Equal(2, battle.turnController.LaunchList.Count);

        // Battle 1: the launch is taught at a fixed angle and force, whatever the pull.
        Assert.Equal(BattleTutorialManager.SubStep.Launch, tutorial.subStep);
        Monster first = battle.monsterList[0].GetComponent<Monster>();
        Launch(battle, -40);
        Assert.True(LaunchTurn(battle), "no second launch");
        Assert.InRange(first.remainingHp, 1, first.totalHp - 1);
        Assert.Equal(BattleTutorialManager.SubStep.None, tutorial.subStep);
        Launch(battle, -180);

        // Battle 2: two guided launches, each held in flight until the tap starts the special attack.
        Assert.True(Scenes.RunUntil(() => battle.currentBattleIndex == 1, 3000), "no battle 2");
        Assert.True(LaunchTurn(battle), "no launch in battle 2");
        Assert.Equal(BattleTutorialManager.SubStep.SPAttack, tutorial.subStep);
        Launch(battle, -102);
        Assert.True(LaunchTurn(battle), "no second launch in battle 2");
        Assert.True(tutorial.heroSPAttackLock);
        Launch(battle, -102);

        // Battle 3: the area boss, after its intro; one guided launch, then a free one.
        Assert.True(Scenes.RunUntil(() => battle.currentBattleIndex == 2, 3000), "no battle 3");
        Assert.True(LaunchTurn(battle), "no launch in battle 3");
        Assert.Equal(BattleTutorialManager.SubStep.FirstBossBattle, tutorial.subStep);
        Assert.Contains(battle.monsterList, m => m.GetComponent<Monster>().monsterType == "boss");
        Launch(battle, -102);
        Assert.True(LaunchTurn(battle), "no second launch in battle 3");
        Launch(battle, -180);

        // The stage is won: the result screen, and on its close the win goes to the server, which clears the stage.
        UIBattleOverView over = null;
        Assert.True(Scenes.RunUntil(() => (over = Active("UI_UIBattleOver") == null ? null : Active("UI_UIBattleOver").GetComponent<UIBattleOverView>()) != null && over.closeObject.activeInHierarchy, 3000), "no win");
        Assert.Equal(0, Global.CurrentStageInfo.battle_result);
        Assert.Contains("other/saveStats", server.Acts);
        Assert.True(Host.Tap(PathOf(over.closeObject)));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/battleComplete"), 600), "no battleComplete");
        Engine.RunFrame();
        var stored = server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier);
        Assert.Equal(1, (int)stored["user_stage"].AsArray().First(s => (int)s["stage_id"] == 10101)["cleared"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
