/*
 * Tests continuing a lost battle on stage 1. Each test loses by launching every hero short of the
 * monsters, then taps the lose screen's continue. With enough premium tickets, the continue dialog
 * shows the cost and the balance, and its OK spends the cost and brings the party back for new
 * launches. After a quit, the server's stored user keeps the spent balance. With one ticket too
 * few, OK opens the shop and spends nothing.
 */
using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Continue after a loss: premium tickets buy the lost battle again, on stage 10101 entered
/// from the area map of a user past the new-user tutorial.
/// </summary>
public class BattleContinueTests : GameTest
{
    const string UI = "UI Root/Camera/Anchor/Active/";

    /// <summary>Every hero launched short of the monsters, until the battle is lost.</summary>
    static void LoseTheBattle(BattleController battle)
    {
        // Runs frames until either the lose screen shows or a hero waits idle at the launcher;
        // each launch turn gets a short pull (-60, -10), and the loop repeats. A 3000-frame
        // timeout without the lose screen ends the loop, and the next assert fails.
        while (Scenes.RunUntil(() => Active("UI_UIBattleLose") != null || battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000) && Active("UI_UIBattleLose") == null)
            Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -60, -10));
        Assert.NotNull(Active("UI_UIBattleLose"));
    }

    [Fact]
    public void ContinueSpendsATicketAndPlaysOn()
    {
        JsonObject user = ReturningUser();
        StartToAreaMap();
        BattleController battle = FightStage(1);
        LoseTheBattle(battle);
        // The balance is read after the loss and before the continue, so the expected spend is
        // measured against it.
        int tickets = Global.UserData.premium_ticket;
        Assert.True(Host.Tap(UI + "UI_UIBattleLose/continueObject"));
        UIContinueView view = Wait("UI_UIContinue").GetComponent<UIContinueView>();
        Assert.Contains(GameConfigDataVO.ContinueBattleTicket + " premium ticket", view.infoLab.text);
        Assert.Equal(tickets.ToString(), view.balanceLab.text);
        Assert.True(Host.Tap(PathOf(view.okObject)));
        Assert.Equal(tickets - GameConfigDataVO.ContinueBattleTicket, Global.UserData.premium_ticket);
        Assert.True(Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "no launch after the continue");
        // The party is back, full of health, to be launched again.
        Assert.Equal(battle.heroList.Count, battle.turnController.LaunchList.Count);
        Assert.All(battle.heroList, h => Assert.Equal(h.GetComponent<Hero>().totalHp, h.GetComponent<Hero>().remainingHp));
        LoseTheBattle(battle);
        Assert.True(Host.Tap(UI + "UI_UIBattleLose/quitObject"));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/battleComplete"), 1500), "no battleComplete");
        Engine.RunFrame();
        // The server's stored user must also show the spent tickets once battleComplete has gone
        // out.
        Assert.Equal(tickets - GameConfigDataVO.ContinueBattleTicket, (int)Stored(user)["user_data"]["premium_ticket"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void WithTooFewTicketsTheContinueOpensTheShop()
    {
        JsonObject user = ReturningUser();
        // One ticket below the cost, saved before the start so the client loads it.
        user["user_data"]["premium_ticket"] = GameConfigDataVO.ContinueBattleTicket - 1;
        server.Journey.Save(user);
        StartToAreaMap();
        BattleController battle = FightStage(1);
        LoseTheBattle(battle);
        Assert.True(Host.Tap(UI + "UI_UIBattleLose/continueObject"));
        Assert.True(Host.Tap(PathOf(Wait("UI_UIContinue").GetComponent<UIContinueView>().okObject)));
        Wait("UI_UIShop");
        Assert.Equal(GameConfigDataVO.ContinueBattleTicket - 1, Global.UserData.premium_ticket);
        // The continue dialog is still there behind the shop.
        Assert.NotNull(Active("UI_UIContinue"));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
