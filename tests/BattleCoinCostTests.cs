/*
 * Both tests go through CoinDialog. It saves a returning user with the given coins and one open
 * event stage, 20102, starts at the area map, scrolls to event area 201, taps its second stage and
 * its rank, and returns the coin dialog after checking that it shows a cost of 300 and the user's
 * total. The first test confirms with 3456 coins and follows the helper list and info confirm into
 * the battle. It then checks that 300 coins were taken both on the client and in the server's
 * store. The second test confirms with exactly 300 coins and checks that an alert stops it before
 * the helper list or battleStart.
 */
using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// A rank that costs coins: the coin dialog opens before the helper list and battleStart.
/// </summary>
public class BattleCoinCostTests : GameTest
{
    /// <summary>
    /// This is the prefix of every active UI path that the tests tap.
    /// </summary>
    const string UI = "UI Root/Camera/Anchor/Active/";

    /// <summary>The festival's treasure stage (event area 201's second, open for a day; no follower asked) and its rank, which costs 300 coins.</summary>
    JsonObject user;

    UIEventCoinConfrimView CoinDialog(int coins)
    {
        // The user is kept in the field so the first test can read the server's stored copy
        // through Stored(user) after the battle starts.
        user = ReturningUser();
        user["user_data"]["coin"] = coins;
        // This replaces the user's event stages with this single entry, so event area 201 shows
        // stage 20102 as open at rank 1. time_limit is 86400 seconds, one day.
        user["user_event_stage"] = JsonNode.Parse("[{\"stage_id\": 20102, \"open_rank\": 1, \"mission\": [\"000\"], \"time_limit\": 86400}]");
        server.Journey.Save(user);
        UIMainview main = StartToAreaMap();
        Assert.True(Scenes.RunUntil(() => Active("UICover") == null, 600), "the area map stays covered");
        Host.Tap(PathOf(main.eventObject));
        UIScrollList map = GameController.Instance.areaController.scrollList;
        // The scroll list is waited on until its centred item is event area 201. Only then does
        // the tap path, built from that item, reach its Stages/2 child.
        Assert.True(Scenes.RunUntil(() => map.itemList[map.uiCenter.index].name == "Area_AreaEvent201", 120), "no event area");
        Assert.True(Host.Tap(PathOf(map.itemList[map.uiCenter.index]) + "/Stages/2"));
        Assert.True(Scenes.RunUntil(() => Active("rankObject") != null, 60), "no rank panel");
        Assert.True(Host.Tap(UI + "UI_UIMain/rankObject/contentObject/UI_UIRankChild"));
        UIEventCoinConfrimView dialog = Wait("UI_UIEventCoinConfrim", 300).GetComponent<UIEventCoinConfrimView>();
        // The helper list must not be open yet, because the coin dialog comes before it.
        Assert.Null(Active("UI_UIChooseHelper"));
        Assert.Equal("300", dialog.costLab.text);
        // totalLab shows the coins the user was saved with, for example "3456" in the first test.
        Assert.Equal(coins.ToString(), dialog.totalLab.text);
        return dialog;
    }

    [Fact]
    public void ACoinCostRankOpensTheCoinDialogWhoseOkLeadsToTheBattleThatSpendsThem()
    {
        UIEventCoinConfrimView dialog = CoinDialog(3456);
        Host.Tap(PathOf(dialog.okObject));
        Wait("UI_UIChooseHelper");
        Host.Tap(UI + "UI_UIChooseHelper/listObject/DragList/UI_UIUserHelper");
        Host.Tap(PathOf(Wait("UI_UIInfoConfirm", 60).GetComponent<UIInfoConfirmView>().fightObject));
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null && GameController.Instance.battleController.selectedHero != null && GameController.Instance.battleController.launcher.Active, 1500), "no battle");
        Assert.Contains("user/battleStart", server.Acts);
        Assert.Equal(20102, GameController.Instance.battleController.stageVO.Id);
        // 3456 coins less the cost of 300 gives 3156. The value is checked on the client and again
        // in the server's stored journey.
        Assert.Equal(3156, Global.UserData.coin);
        Assert.Equal(3156, (int)Stored(user)["user_data"]["coin"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void CoinsJustAtTheCostAreRefused()
    {
        // The dialog asks for more coins than the cost: with exactly 300 it alerts and goes no further.
        UIEventCoinConfrimView dialog = CoinDialog(300);
        Host.Tap(PathOf(dialog.okObject));
        Assert.Equal(Lang.Get("alertNoCoin"), Wait("UI_UIAlert", 60).GetComponent<UIAlertView>().info);
        Assert.Null(Active("UI_UIChooseHelper"));
        // Refused at the dialog, the flow never sends battleStart to the server.
        Assert.DoesNotContain("user/battleStart", server.Acts);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
