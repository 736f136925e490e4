using Play;
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Special skills (jobs.md 3.4): a tap during a hero's flight starts its special attack, on stage 10101 entered
/// from the area map of a user past the new-user tutorial.
/// </summary>
public class BattleSkillTests : GameTest
{
    [Fact]
    public void ATapInFlightStartsTheWizardsSpecialAttackWhichHitsTheMonsters()
    {
        ReturningUser();
        StartToAreaMap();
        BattleController battle = FightStage(1);
        Func<bool> launchTurn = () => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle;
        Assert.True(Scenes.RunUntil(launchTurn, 3000), "no launch turn");
        // The first hero hits the first monster; the helper, a wizard, comes next.
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(launchTurn, 3000), "no second launch turn");
        Hero wizard = battle.selectedHero.GetComponent<Hero>();
        Assert.Equal(1004, wizard.heroId);
        Monster[] monsters = battle.monsterList.Select(m => m.GetComponent<Monster>()).ToArray();
        int[] hp = monsters.Select(m => m.remainingHp).ToArray();
        Assert.All(hp, h => Assert.True(h > 0));

        // Tapped over the monsters, the wizard rains fireballs ahead of it; they end both.
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => wizard.actFSM.currentState == HeroActFSM.States.Fly && wizard.x > 5.5f, 600), "no flight over the monsters");
        Assert.True(Host.Drag(PathOf(wizard.gameObject), 0, 0));
        Assert.Equal(HeroActFSM.States.SPAttack, wizard.actFSM.currentState);
        Assert.IsType<HeroAM_Wizard>(wizard.attackModule);
        Assert.True(Scenes.RunUntil(() => monsters.All(m => m.remainingHp <= 0), 120), "the fireballs hit no monster");
        Assert.Equal(HeroActFSM.States.SPAttack, wizard.actFSM.currentState);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
