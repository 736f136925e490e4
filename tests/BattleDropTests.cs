using Play;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drops: the chest monsters of the treasure boat's stage 10150 (battle 30), entered from the
/// area map's boat icon by a user past the new-user tutorial.
/// </summary>
public class BattleDropTests : GameTest
{
    [Fact]
    public void AHitTakesOneHpFromAChestMonsterAndItsDeathOpensIt()
    {
        ReturningUser();
        UIMainview main = StartToAreaMap();
        Assert.True(Scenes.RunUntil(() => main.boatObject.activeSelf, 120), "no boat icon");
        Host.Tap(PathOf(main.boatObject));
        Host.Tap(PathOf(Wait("UI_Boat_UIBoat").GetComponent<UIBoatView>().boats[0].GetComponent<UIBoatChild>().goBtn));
        foreach (string step in new[] { "UI_UIChooseHelper/listObject/DragList/UI_UIUserHelper", "UI_UIInfoConfirm/fightObject" })
        {
            Wait(step.Split('/')[0]);
            Assert.True(Host.Tap("UI Root/Camera/Anchor/Active/" + step));
        }
        Wait("[Battle Controller]", 1500);
        BattleController battle = GameController.Instance.battleController;
        Assert.True(Scenes.RunUntil(() => LaunchTurnNow(battle), 3000), "no launch turn");

        // Chest 3109 at level 1 of its level table: 10 HP, defence 1; each hit, whatever the hero's attack, takes 1.
        Monster chest = battle.monsterList[0].GetComponent<Monster>();
        Assert.Equal(3109, chest.monsterId);
        Assert.True(chest.isChest);
        Assert.Equal(10, chest.remainingHp);
        List<int> lost = new List<int>();
        chest.onLostHp += (hp, weakpoint, m) => lost.Add(hp);
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => LaunchTurnNow(battle), 3000), "no second launch turn");
        Assert.NotEmpty(lost);
        Assert.All(lost, hp => Assert.Equal(1, hp));
        Assert.Equal(10 - lost.Count, chest.remainingHp);

        // Its last HP: the death opens the box (MonsterDM_Chest plays Open) and drops no experience and none of
        // the chests battleStart answered, only the boat's coins: a tenth of the rank's 1000, as 8 coins of 100.
        Assert.Equal(1, Global.CurrentStageInfo.chest1);
        int coins = battle.battleInfoVO.GetCoinNum();
        chest.remainingHp = 1;
        lost.Clear();
        Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, -102));
        Assert.True(Scenes.RunUntil(() => chest.remainingHp == 0, 600), "the chest is not opened");
        Assert.Equal(new[] { 1 }, lost);
        Assert.IsType<MonsterDM_Chest>(chest.transform.FindChild("DM").GetComponent<UnitDeathModuleBase>());
        Assert.Equal("Open", chest.currntAnimName);
        BattleInfoVO info = battle.battleInfoVO;
        Assert.Equal(0, info.exp1Num + info.exp2Num + info.exp3Num + info.chest1Num + info.chest2Num + info.chest3Num);
        Assert.Equal(coins + 800, info.GetCoinNum());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static bool LaunchTurnNow(BattleController battle)
    {
        return battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle;
    }
}
