using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Shop, gacha, energy and free tickets (jobs.md 6), each through the game's own code from its Entrance scene
/// by a user past the tutorial.
/// </summary>
public class ShopTests : GameTest
{
    static string Alert()
    {
        GameObject alert = Active("UI_UIAlert");
        return alert == null ? null : alert.GetComponent<UIAlertView>().info;
    }

    static void CloseAlert()
    {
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
        Assert.Equal("5", energy.balanceLab.text);
        Host.Tap(PathOf(energy.okObject));
        Assert.True(Scenes.RunUntil(() => Alert() != null, 300), "no alert");

        Assert.Equal(Lang.Get("alertEnergyBuySuccess"), Alert());
        Assert.Contains("user/buyEnergy", server.Acts);
        Assert.Equal(10, Global.UserData.energy);
        Assert.Equal(4, Global.UserData.premium_ticket);
        JsonObject stored = server.Journey.Load((int)user["user_data"]["uid"]);
        Assert.Equal(10, (int)stored["user_data"]["energy"]);
        Assert.Equal(4, (int)stored["user_data"]["premium_ticket"]);
        Assert.True(Scenes.RunUntil(() => main.energyLab.text == "10/10", 120), "the home energy stays " + main.energyLab.text);

        // Full energy: only the alert, no request.
        CloseAlert();
        Assert.True(Scenes.RunUntil(() => Active("UI_UIEnergy") == null, 120), "the energy screen stays");
        server.Acts.Clear();
        Host.Tap(PathOf(main.energyObject));
        Engine.RunFrame();
        Host.Tap(PathOf(Active("UI_UIEnergy").GetComponent<UIEnergyView>().okObject));
        Engine.RunFrame();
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
        JsonObject stored = server.Journey.Load((int)user["user_data"]["uid"]);
        stored["user_data"]["premium_ticket"] = 0;
        server.Journey.Save(stored);

        Host.Tap(PathOf(main.energyObject));
        Engine.RunFrame();
        Host.Tap(PathOf(Active("UI_UIEnergy").GetComponent<UIEnergyView>().okObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIShop") != null, 300), "no shop");
        Assert.Contains("user/buyEnergy", server.Acts);
        Assert.Equal(7, Global.UserData.energy);
        Assert.Equal(7, (int)server.Journey.Load((int)user["user_data"]["uid"])["user_data"]["energy"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    UIShopView OpenShop(UIMainview main)
    {
        Host.Tap(PathOf(main.shopObject));
        Engine.RunFrame();
        UIShopView shop = Active("UI_UIShop").GetComponent<UIShopView>();
        Assert.Equal(new[] { "1", "6", "12" }, shop.contentObject.GetComponentsInChildren<UIShopChild>().Select(c => c.countLab.text));
        return shop;
    }

    [Fact]
    public void ShopPurchaseEndsUnpaidAndGrantsNothing()
    {
        JsonObject user = ReturningUser();
        UIMainview main = StartToAreaMap();
        UIShopView shop = OpenShop(main);

        Host.Tap(PathOf(shop.contentObject.GetComponentsInChildren<UIShopChild>()[0].btnObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("payment/buyTicketStep1") && GUIController.Instance.loadingObject == null, 300), "the order never ends");
        Scenes.RunUntil(() => false, 200);

        Assert.DoesNotContain("payment/alipayOrderCheck", server.Acts);
        Assert.False(PurchaseAndroid.Instance.isBilling);
        Assert.Equal(5, Global.UserData.premium_ticket);
        Assert.Equal(5, (int)server.Journey.Load((int)user["user_data"]["uid"])["user_data"]["premium_ticket"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PaidShopPurchaseGetsItsTicketsFromTheOrderCheck()
    {
        JsonObject user = ReturningUser();
        UIMainview main = StartToAreaMap();
        UIShopView shop = OpenShop(main);
        server.PaymentsPaid = true;
        AlipayUnityInterface.Paid = true;
        try
        {
            Host.Tap(PathOf(shop.contentObject.GetComponentsInChildren<UIShopChild>()[0].btnObject));
            Assert.True(Scenes.RunUntil(() => server.Acts.Contains("payment/alipayOrderCheck") && !PurchaseAndroid.Instance.isBilling, 600), "no order check");
        }
        finally
        {
            AlipayUnityInterface.Paid = false;
        }

        UIPopupAnimationView popup = GUIController.Instance.popupAnimationObject.GetComponent<UIPopupAnimationView>();
        Assert.Equal(UIPopupAnimationView.TitleType.BuyTicket, popup.titleName);
        Assert.Equal(1, popup.vo.item_count);
        Assert.Equal(6, Global.UserData.premium_ticket);
        Assert.Equal(6, (int)server.Journey.Load((int)user["user_data"]["uid"])["user_data"]["premium_ticket"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
