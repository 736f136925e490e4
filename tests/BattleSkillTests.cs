using Play;
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Special skills: a tap during a hero's flight starts its special attack, on stage 10101 entered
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

        // Tapped over the monsters, the wizard rains fireballs ahead of it (where each falls is random); they hit.
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => wizard.actFSM.currentState == HeroActFSM.States.Fly && wizard.x > 5.5f, 600), "no flight over the monsters");
        Assert.True(Host.Drag(PathOf(wizard.gameObject), 0, 0));
        Assert.Equal(HeroActFSM.States.SPAttack, wizard.actFSM.currentState);
        Assert.IsType<HeroAM_Wizard>(wizard.attackModule);
        Assert.True(Scenes.RunUntil(() => monsters.Where((m, i) => m.remainingHp < hp[i]).Any(), 120), "the fireballs hit no monster");
        Assert.Equal(HeroActFSM.States.SPAttack, wizard.actFSM.currentState);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void APriestsSpecialAttackHurtsTheMonstersAndHealsTheOtherWoundedHeroesAroundIt()
    {
        // A weak party, so the monsters live to strike back; the helper, first by level, is another player's priest.
        JsonObject user = ReturningUser();
        user["chara_basic_value"]["ap_total"] = 2;
        server.Journey.Save(user);
        server.Journey.Handle("other", "createNew", "0", "{\"device_id\":\"priest\"}");
        JsonObject other = server.Journey.FindByDevice("priest");
        other["user_data"]["hero_id"] = 1010;
        other["user_data"]["level"] = 20;
        other["user_hero"] = new JsonArray(new JsonObject { ["hero_id"] = 1010, ["hero_skill_level"] = 1 });
        server.Journey.Save(other);
        StartToAreaMap();
        BattleController battle = FightStage(1);
        Func<bool> launchTurn = () => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle;
        Assert.True(Scenes.RunUntil(launchTurn, 3000), "no launch turn");
        Hero hero = battle.selectedHero.GetComponent<Hero>();
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(launchTurn, 3000), "no second launch turn");
        Hero priest = battle.selectedHero.GetComponent<Hero>();
        Assert.Equal(1010, priest.heroId);
        Monster first = battle.monsterList[0].GetComponent<Monster>();

        // Tapped over the first monster, the priest casts in the air: 40% of its attack (20), ±5%.
        int hp = first.remainingHp;
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => priest.actFSM.currentState == HeroActFSM.States.Fly && priest.x > 5.5f, 600), "no flight over the monsters");
        Assert.True(Host.Drag(PathOf(priest.gameObject), 0, 0));
        Assert.IsType<HeroAM_Priest>(priest.attackModule);
        Assert.True(Scenes.RunUntil(() => first.remainingHp < hp, 120), "the cast hit no monster");
        Assert.InRange(hp - first.remainingHp, 7, 8);

        // The monsters strike both; on the next turn the priest casts again from where it stands and heals the
        // hero beside it by 80% of its attack (16, to the full), not itself.
        Assert.True(Scenes.RunUntil(launchTurn, 3000), "no third launch turn");
        Assert.True(hero.remainingHp < hero.totalHp && priest.remainingHp < priest.totalHp, "the monsters wounded no one");
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -60, -30));
        Assert.True(Scenes.RunUntil(() => priest.actFSM.currentState == HeroActFSM.States.SPAttack, 1200), "the priest never cast again");
        int wounded = hero.remainingHp, own = priest.remainingHp;
        hp = first.remainingHp;
        Assert.True(Scenes.RunUntil(() => first.remainingHp < hp, 120), "the second cast hit no monster");
        Assert.Equal(Math.Min(hero.totalHp, wounded + 16), hero.remainingHp);
        Assert.Equal(own, priest.remainingHp);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
