using Play;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Field items: a hero flying through a crown on stage 10101's first battle, entered from the
/// area map of a user past the new-user tutorial.
/// </summary>
public class BattleItemTests : GameTest
{
    [Fact]
    public void AHeroFlyingThroughACrownTakesItsCoins()
    {
        ReturningUser();
        StartToAreaMap();
        BattleController battle = FightStage(1);
        Assert.True(Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "no launch turn");
        ItemCrown crown = battle.GetComponentsInChildren<ItemCrown>().Single();
        Assert.True(crown.crownPrice > 0);
        UIStage hud = Active("UI_UIStage").GetComponent<UIStage>();

        // The first launch flies through the crown on its way to the first monster.
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => battle.battleInfoVO.crownNum == 1, 300), "no crown taken");
        Assert.Equal(crown.crownPrice, battle.battleInfoVO.GetCoinNum());
        Assert.True(crown == null);
        Assert.True(Scenes.RunUntil(() => hud.crownLab.text == "1", 120), "the HUD counts no crown");
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
