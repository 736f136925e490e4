using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Field items on stage 10105 (battles 16-18: a bomb and an ice pick, a heart, a donut and a
/// cloud on the launches' paths), entered from the area map in the Debug run mode, whose HUD Doom button ends a
/// battle's monsters.
/// </summary>
public class BattleFieldItemTests : GameTest
{
    const string Doom = "UI Root/Camera/Anchor/Active/UI_UIStage/doomBtn";

    BattleController battle;

    BattleController FightItemStage()
    {
        JsonObject user = ReturningUser();
        user["user_stage"].AsArray().Add(new JsonObject { ["stage_id"] = 10105, ["open_rank"] = 1, ["cleared"] = 0, ["mission"] = new JsonArray("000") });
        server.Journey.Save(user);
        Scenes.Start("Entrance", server.BaseUrl, Config.RunModel.Debug);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null, 3000), "no area map");
        return battle = FightStage(5);
    }

    /// <summary>Runs to the battle's next launch turn; its hero.</summary>
    Hero LaunchTurn(int battleIndex)
    {
        Assert.True(Scenes.RunUntil(() => battle.currentBattleIndex == battleIndex && battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "no launch in battle " + battleIndex);
        return battle.selectedHero.GetComponent<Hero>();
    }

    int Hp(int monster)
    {
        return battle.monsterList[monster].GetComponent<Monster>().remainingHp;
    }

    [Fact]
    public void TrapsHurtAHeroWhomAHeartHealsInFull()
    {
        FightItemStage();
        Hero first = LaunchTurn(0);
        int full = first.totalHp;
        Assert.Equal(new[] { 30, 10 }, new[] { Hp(0), Hp(1) });

        // The first launch stops at the bomb, whose explosion hurts the hero and the monster beside it with one
        // roll of its Ap 30 ± 15 %, not the monster beyond its reach.
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => first.remainingHp < full, 300), "no explosion");
        int roll = full - first.remainingHp;
        Assert.InRange(roll, 25, 34);
        Assert.Equal(System.Math.Max(0, 30 - roll), Hp(0));
        Assert.Equal(10, Hp(1));

        // The second flies on to the ice pick, which falls on the heroes below and hurts each by its Ap, 20.
        Hero second = LaunchTurn(0);
        int secondHp = second.remainingHp, firstHp = first.remainingHp;
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => second.remainingHp < secondHp, 600), "no ice pick fell");
        Assert.Equal(firstHp - 20, first.remainingHp);
        Assert.Equal(secondHp - 20, second.remainingHp);
        Assert.Equal(10, Hp(1));
        Assert.True(Scenes.RunUntil(() => battle.itemList.All(i => i == null), 300), "the traps stay");

        // In the next battle the hurt hero is launched first, through a heart: its HP is full again.
        LaunchTurn(0);
        Assert.True(Host.Tap(Doom));
        Assert.Same(first, LaunchTurn(1));
        Assert.True(first.remainingHp < full);
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => battle.itemList.All(i => i == null), 120), "no heart taken");
        Assert.Equal(full, first.remainingHp);
        Assert.Equal(full, first.totalHp);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ADonutMakesAGiantAndACloudHoldsAHero()
    {
        FightItemStage();
        for (int i = 0; i < 2; i++)
        {
            LaunchTurn(i);
            Assert.True(Host.Tap(Doom));
        }

        // The donut: the hero grows and its HP and total HP grow by half.
        Hero first = LaunchTurn(2);
        int hp = first.totalHp;
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => first.isGaint, 120), "no giant");
        Assert.Equal(hp * 3 / 2, first.totalHp);
        Assert.Equal(hp * 3 / 2, first.remainingHp);
        Assert.True(Scenes.RunUntil(() => first.bodyObject.transform.localScale == Vector3.one * Hero.GiantExtendsSize, 120), "no giant body");

        // A higher launch comes down on the cloud short of the second monster, and stands on it.
        Hero second = LaunchTurn(2);
        Transform cloud = battle.itemList.Single(i => i != null).transform.Find("C");
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -140));
        Assert.True(Scenes.RunUntil(() => second.actFSM.currentState == HeroActFSM.States.Fly, 60), "no flight");
        Assert.True(Scenes.RunUntil(() => second.isLanding, 300), "no landing");
        Assert.InRange(second.y, cloud.collider.bounds.max.y, cloud.collider.bounds.max.y + 0.1f);
        Assert.Equal(10, Hp(1));
        LaunchTurn(2);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
