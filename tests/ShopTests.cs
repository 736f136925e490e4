/*
 * Drives a returning user from the start scene to the area map, then through energy refill, shop
 * orders, premium gacha draws and the free-ticket wall. Each test checks the client's user data
 * and the user record the server holds, read through Stored. Tests that need other ticket counts
 * or a draw seed change the server's record, or set the seed, before StartToAreaMap. Alert,
 * CloseAlert, OpenShop and OpenPremiumGacha hold the tap and wait sequences the tests share. Every
 * test ends by asserting that no exception was thrown across all the frames it ran.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Shop, gacha, energy and free tickets, each through the game's own code from its Entrance scene
/// by a user past the tutorial.
/// </summary>
public class ShopTests : GameTest
{
    static string Alert()
    {
        // Returns null when no alert screen is active, so the same call serves as a RunUntil wait
        // condition and as the text under test.
        GameObject alert = Active("UI_UIAlert");
        return alert == null ? null : alert.GetComponent<UIAlertView>().info;
    }

    static void CloseAlert()
    {
        // Taps the alert's own close object, then waits up to 120 frames for the alert to leave,
        // so the next tap meets the screen beneath it.
        Host.Tap(PathOf(Active("UI_UIAlert").GetComponent<UIAlertView>().closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") == null, 120), "the alert stays");
    }

    [Fact]
    public void EnergyIconRefillsTheEnergyForPremiumTickets()
    {
        JsonObject user = ReturningUser();
        UIMainview main = StartToAreaMap();

        Host.Tap(PathOf(main.energyObject));
        Engine.RunFrame();
        UIEnergyView energy = Active("UI_UIEnergy").GetComponent<UIEnergyView>();
        // The balance shown is the user's premium tickets, 5 at the start.
        Assert.Equal("5", energy.balanceLab.text);
        Host.Tap(PathOf(energy.okObject));
        Assert.True(Scenes.RunUntil(() => Alert() != null, 300), "no alert");

        // One refill spends one ticket and fills the energy: tickets go from 5 to 4 and energy to
        // 10, in the client and in the server's record alike.
        Assert.Equal(Lang.Get("alertEnergyBuySuccess"), Alert());
        Assert.Contains("user/buyEnergy", server.Acts);
        Assert.Equal(10, Global.UserData.energy);
        Assert.Equal(4, Global.UserData.premium_ticket);
        JsonObject stored = Stored(user);
        Assert.Equal(10, (int)stored["user_data"]["energy"]);
        Assert.Equal(4, (int)stored["user_data"]["premium_ticket"]);
        // The home label is checked separately from the data and is given up to 120 frames to read
        // 10/10.
        Assert.True(Scenes.RunUntil(() => main.energyLab.text == "10/10", 120), "the home energy stays " + main.energyLab.text);

        // Full energy: only the alert, no request.
        CloseAlert();
        Assert.True(Scenes.RunUntil(() => Active("UI_UIEnergy") == null, 120), "the energy screen stays");
        // Cleared so that the DoesNotContain below sees only what the second OK tap sends.
        server.Acts.Clear();
        Host.Tap(PathOf(main.energyObject));
        Engine.RunFrame();
        Host.Tap(PathOf(Active("UI_UIEnergy").GetComponent<UIEnergyView>().okObject));
        Engine.RunFrame();
        // With energy already full, one frame after the tap brings the full-energy alert and no
        // request is sent.
        Assert.Equal(Lang.Get("alertEnergyFull"), Alert());
        Assert.DoesNotContain("user/buyEnergy", server.Acts);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EnergyRefillWithTooFewTicketsOnTheServerOpensTheShop()
    {
        JsonObject user = ReturningUser();
        UIMainview main = StartToAreaMap();
        // The server knows of fewer tickets than the client: it answers 1106.
        JsonObject stored = Stored(user);
        // Only the server's record drops to 0 while the client still shows 5, so the client sends
        // buyEnergy and the server refuses it.
        stored["user_data"]["premium_ticket"] = 0;
        server.Journey.Save(stored);

        Host.Tap(PathOf(main.energyObject));
        Engine.RunFrame();
        Host.Tap(PathOf(Active("UI_UIEnergy").GetComponent<UIEnergyView>().okObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIShop") != null, 300), "no shop");
        Assert.Contains("user/buyEnergy", server.Acts);
        // After the refusal, energy stays at 7 on both sides and the shop opens.
        Assert.Equal(7, Global.UserData.energy);
        Assert.Equal(7, (int)Stored(user)["user_data"]["energy"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EnergyRefillWithTooFewTicketsOpensTheShopAgainAfterItCloses()
    {
        JsonObject user = ReturningUser();
        // Here the client and the server both start with 0 tickets, so the OK tap opens the shop
        // without sending any request, as the check after the loop confirms.
        user["user_data"]["premium_ticket"] = 0;
        server.Journey.Save(user);
        UIMainview main = StartToAreaMap();

        Host.Tap(PathOf(main.energyObject));
        Engine.RunFrame();
        UIEnergyView energy = Active("UI_UIEnergy").GetComponent<UIEnergyView>();
        // Run twice, to show that the same energy screen opens the shop again after the shop has
        // been closed.
        for (int i = 0; i < 2; i++)
        {
            Host.Tap(PathOf(energy.okObject));
            Assert.True(Scenes.RunUntil(() => Active("UI_UIShop") != null, 120), "no shop " + i);
            Host.Tap(PathOf(Active("UI_UIShop").GetComponent<UIShopView>().closeObject));
            Assert.True(Scenes.RunUntil(() => Active("UI_UIShop") == null, 120), "the shop stays " + i);
        }
        Assert.DoesNotContain("user/buyEnergy", server.Acts);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    UIShopView OpenShop(UIMainview main)
    {
        Host.Tap(PathOf(main.shopObject));
        Engine.RunFrame();
        UIShopView shop = Active("UI_UIShop").GetComponent<UIShopView>();
        // The shop lists three packs holding 1, 6 and 12 tickets, in that order.
        Assert.Equal(new[] { "1", "6", "12" }, shop.contentObject.GetComponentsInChildren<UIShopChild>().Select(c => c.countLab.text));
        return shop;
    }

    [Fact]
    public void ShopPurchaseEndsUnpaidAndGrantsNothing()
    {
        JsonObject user = ReturningUser();
        UIMainview main = StartToAreaMap();
        UIShopView shop = OpenShop(main);

        // The first pack is the one holding 1 ticket.
        Host.Tap(PathOf(shop.contentObject.GetComponentsInChildren<UIShopChild>()[0].btnObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("payment/buyTicketStep1") && GUIController.Instance.loadingObject == null, 300), "the order never ends");
        // After the order ends, 200 more frames give any late order check time to be sent before
        // the checks below.
        Scenes.RunUntil(() => false, 200);

        Assert.DoesNotContain("payment/alipayOrderCheck", server.Acts);
        Assert.False(PurchaseAndroid.Instance.isBilling);
        // An unpaid order grants nothing: tickets stay at 5 on both sides.
        Assert.Equal(5, Global.UserData.premium_ticket);
        Assert.Equal(5, (int)Stored(user)["user_data"]["premium_ticket"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PaidOrderGetsItsTicketsOnlyOnceTheServerConfirmsIt()
    {
        JsonObject user = ReturningUser();
        UIMainview main = StartToAreaMap();
        UIShopView shop = OpenShop(main);
        GameObject buy = shop.contentObject.GetComponentsInChildren<UIShopChild>()[0].btnObject;
        // The try/finally puts the static Paid flag back even when an assertion throws.
        AlipayUnityInterface.Paid = true;
        try
        {
            // Paid at Alipay, never confirmed by the server: checked twelve more times, 15 s apart, then dropped.
            Host.Tap(PathOf(buy));
            Assert.True(Scenes.RunUntil(() => PurchaseAndroid.Instance.isBilling, 120), "no order");
            Assert.True(Scenes.RunUntil(() => !PurchaseAndroid.Instance.isBilling, 6000), "the order stays open");
            // 13 checks are the first check plus the twelve repeats. The 6000-frame wait covers
            // those repeats, 15 s apart.
            Assert.Equal(13, server.Acts.Count(a => a == "payment/alipayOrderCheck"));
            Assert.Equal("您的订单可能存在问题，请联系客服解决。", Alert());
            Assert.Equal(5, Global.UserData.premium_ticket);
            Assert.Equal(5, (int)Stored(user)["user_data"]["premium_ticket"]);
            // An order that was never confirmed shows no reward pop-up.
            Assert.Null(GUIController.Instance.popupAnimationObject);

            // Confirmed: the tickets come with the order check.
            CloseAlert();
            server.PaymentsPaid = true;
            Host.Tap(PathOf(buy));
            // 14 is the earlier 13 plus this order's single check, which the server now confirms.
            Assert.True(Scenes.RunUntil(() => server.Acts.Count(a => a == "payment/alipayOrderCheck") == 14 && !PurchaseAndroid.Instance.isBilling, 600), "no order check");
        }
        finally
        {
            AlipayUnityInterface.Paid = false;
        }

        UIPopupAnimationView popup = GUIController.Instance.popupAnimationObject.GetComponent<UIPopupAnimationView>();
        Assert.Equal(UIPopupAnimationView.TitleType.BuyTicket, popup.titleName);
        // The 1-ticket pack adds one ticket, so tickets go from 5 to 6.
        Assert.Equal(1, popup.vo.item_count);
        Assert.Equal(6, Global.UserData.premium_ticket);
        Assert.Equal(6, (int)Stored(user)["user_data"]["premium_ticket"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>The home shop icon, the shop's gacha button and the gacha's premium button, to the premium gacha.</summary>
    UIGachaInfoView OpenPremiumGacha(UIMainview main)
    {
        Host.Tap(PathOf(OpenShop(main).gachaObject));
        // Waits until the gacha screen is up and the shop is gone, then waits 30 more frames
        // before tapping the premium button.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIGacha") != null && Active("UI_UIShop") == null, 120), "no gacha");
        UIGachaView gacha = Active("UI_UIGacha").GetComponent<UIGachaView>();
        Scenes.RunUntil(() => false, 30);
        Host.Tap(PathOf(gacha.goldObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIGachaInfo") != null, 60), "no premium gacha");
        return Active("UI_UIGachaInfo").GetComponent<UIGachaInfoView>();
    }

    [Fact]
    public void OneGachaDrawAddsItsResult()
    {
        JsonObject user = ReturningUser();
        // The seed is set before the start, and the tests assert on results drawn with it.
        server.DrawSeed = 2;
        UIMainview main = StartToAreaMap();
        UIGachaInfoView info = OpenPremiumGacha(main);
        Assert.Equal("5", info.balanceTicketsLab.text);

        Host.Tap(PathOf(info.oneBtnObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UISummon") != null, 120), "no reveal");
        UISummonView summon = Active("UI_UISummon").GetComponent<UISummonView>();
        UserGachaVO result = Assert.Single(summon.summonVoList);
        Assert.Equal(2, result.type);
        // The single draw uses all 5 tickets, so the count falls to 0.
        Assert.Equal(0, Global.UserData.premium_ticket);
        JsonObject stored = Stored(user);
        Assert.Equal(0, (int)stored["user_data"]["premium_ticket"]);
        // A type 2 result is looked up with GetUserWeaponById. Its count in the server's item_data
        // must match the client's weapon record.
        int count = (int)stored["item_data"].AsArray().First(i => (int)i["item_id"] == result.target_id)["item_count"];
        Assert.Equal(count, Global.UserData.GetUserWeaponById(result.target_id).item_count);

        // The card opens on a tap once it is in place, and the reward pop-up shows the drawn item.
        UIGachaChild card = summon.cardGroup.GetComponentsInChildren<UIGachaChild>(true).First(c => c.vo == result);
        // The card takes taps only once Touchable is true, so the test waits for that before
        // tapping.
        Assert.True(Scenes.RunUntil(() => card.Touchable, 120), "the card never lands");
        Host.Tap(PathOf(card.UIButton.gameObject));
        Assert.True(Scenes.RunUntil(() => GUIController.Instance.popupAnimationObject != null, 120), "no reward pop-up");
        UIPopupAnimationView popup = GUIController.Instance.popupAnimationObject.GetComponent<UIPopupAnimationView>();
        Assert.Equal(UIPopupAnimationView.TitleType.ItemGet, popup.titleName);
        Assert.Equal(result.target_id, popup.vo.item_id);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TenGachaDrawsGiveElevenResultsWithTheirFollowers()
    {
        JsonObject user = ReturningUser();
        // With 50 tickets, the ten-draw spends all 50 and gives 11 results.
        user["user_data"]["premium_ticket"] = 50;
        server.Journey.Save(user);
        server.DrawSeed = 1;
        UIMainview main = StartToAreaMap();
        UIGachaInfoView info = OpenPremiumGacha(main);

        Host.Tap(PathOf(info.repeatedlyBtnObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UISummon") != null, 120), "no reveal");
        UISummonView summon = Active("UI_UISummon").GetComponent<UISummonView>();
        Assert.Equal(11, summon.summonVoList.Count);
        Assert.Contains(summon.summonVoList, r => r.type == 3);
        Assert.Equal(0, Global.UserData.premium_ticket);
        JsonObject stored = Stored(user);
        foreach (UserGachaVO r in summon.summonVoList.Where(r => r.type == 3))
        {
            // Each type 3 result must be a follower in the client, found by job, and stored on the
            // server under the same follower_id.
            UserFollowerVO follower = Global.UserData.GetFollowerByJob(r.target_id);
            Assert.NotNull(follower);
            Assert.Contains(stored["user_follower"].AsArray(), f => (int)f["follower_id"] == follower.follower_id);
        }
        foreach (UserGachaVO r in summon.summonVoList.Where(r => r.type == 2))
            Assert.Equal((int)stored["item_data"].AsArray().First(i => (int)i["item_id"] == r.target_id)["item_count"], Global.UserData.GetUserWeaponById(r.target_id).item_count);

        // The ten cards land together and open one by one; the eleventh follows the continue button.
        Assert.True(Scenes.RunUntil(() => summon.cardGroup.GetComponentsInChildren<UIGachaChild>().Count(c => c.Touchable) == 10, 120), "the cards never land");
        foreach (UIGachaChild card in summon.cardGroup.GetComponentsInChildren<UIGachaChild>())
            Host.Tap(PathOf(card.UIButton.gameObject));
        Assert.True(Scenes.RunUntil(() => summon.continueObject.activeSelf, 60), "no continue button");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FreeTicketIconOpensTheAdWallWhichHasNoAd()
    {
        ReturningUser();
        UIMainview main = StartToAreaMap();
        // The free-ticket icon is shown because the boot data has the ad wall open.
        Assert.True(Global.BootData.AdWallIsOpen);
        Assert.True(main.freeTicketObject.activeSelf);

        Host.Tap(PathOf(main.freeTicketObject));
        Engine.RunFrame();
        UIAdWallView wall = Active("UI_UIAdWall").GetComponent<UIAdWallView>();
        Host.Tap(PathOf(wall.getObject));
        Scenes.RunUntil(() => false, 60);

        // The get button attaches an ad component to Main; after 60 frames, tickets are still 5.
        Assert.NotNull(GameObject.Find("Main").GetComponent<LimeiAd>());
        Assert.Equal(5, Global.UserData.premium_ticket);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
