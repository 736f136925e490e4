/*
 * Starts the Entrance scene built for iPhone and opens the rating row of the bonus list. It rates
 * the game once and checks the reply on the client and the server. The premium ticket count read
 * before rating is the baseline for the one-ticket grant.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// The rating prompt, which the game opens on iPhone only (GUIController.OnRatingOpen): the
/// Entrance scene built for iPhone, by a user past the tutorial.
/// </summary>
public class RatingTests : GameTest
{
    [Fact]
    public void TheRatingFromTheBonusListOpensTheStoreAndGrantsItsTicketsOnce()
    {
        JsonObject user = ReturningUser();
        // The start passes Release mode and the iPhone platform explicitly, instead of using
        // StartToAreaMap.
        Scenes.Start("Entrance", server.BaseUrl, Config.RunModel.Release, false, Config.Platform.IPhone);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null, 3000), "no area map");
        UIMainview main = Active("UI_UIMain").GetComponent<UIMainview>();
        // Sixty frames run unconditionally so the start finishes before the ticket baseline is
        // read.
        Scenes.RunUntil(() => false, 60);
        int tickets = Global.UserData.premium_ticket;

        Menu(main, "otherObject", "Icon3");
        UIBonusView bonus = Wait("UI_UIBonus").GetComponent<UIBonusView>();
        UIBonusCateChild rating = bonus.GetComponentsInChildren<UIBonusCateChild>().First(r => r.infoLab.text == "Rating bonus");
        Host.Tap(PathOf(rating.btnObject));
        Engine.RunFrame();
        Assert.Equal("View", bonus.btnObj.GetComponentInChildren<UILabel>().text);
        // Before rating, the row's progress reads 0 of 1.
        Assert.Equal("Progress: 0/1", bonus.progressLab.text);
        Host.Tap(PathOf(bonus.btnObj));
        UIRatingView view = Wait("UI_UIRating").GetComponent<UIRatingView>();

        Host.Tap(PathOf(view.okBtnObj));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/rateThisGame") && Active("UI_UIRating") == null, 600), "no rating");
        Assert.Equal("Thank you for rating the game! Your tickets have been added.", Active("UI_UIAlert").GetComponent<UIAlertView>().textLab.text);
        // Exactly one premium ticket is added, and the server's stored count matches the client's.
        Assert.Equal(tickets + 1, Global.UserData.premium_ticket);
        Assert.Equal(1, (int)Stored(user)["user_data"]["rating"]);
        Assert.Equal(tickets + 1, (int)Stored(user)["user_data"]["premium_ticket"]);

        // Rated: the row is done and offers no second rating.
        Assert.True(rating.doneObject.activeSelf);
        Assert.False(bonus.btnObj.activeSelf);
        // Only one user/rateThisGame request may reach the server in the whole test.
        Assert.Single(server.Acts, a => a == "user/rateThisGame");
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
