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
}
