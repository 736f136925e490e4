/*
 * Plays one returning user through the achievement flow from the home screen. The saved journey
 * marks the first stage cleared, the server then holds achievements 1 and 2, and their info
 * pop-ups open one after the other. On the second pop-up, taps on both share buttons first fail,
 * so only an alert appears and the server gets no reward call. With
 * WeixinUnityInterface.ShareSucceeds set, the same tap earns the reward, which is checked in the
 * client's user data and in the server's stored journey. The achievement list is then opened from
 * the main menu to check its single tile.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements and their share rewards.
/// </summary>
public class AchievementTests : GameTest
{
    [Fact]
    public void NewAchievementPopsUpAndItsShareRewardComesOnlyAfterASuccessfulShare()
    {
        JsonObject user = ReturningUser();
        // The edit is saved before Home starts, so the first clear is already in the journey the
        // game loads.
        user["user_stage"][0]["cleared"] = 1;
        server.Journey.Save(user);
        int uid = (int)user["user_data"]["uid"];
        UIMainview main = Home();

        // The first clear, then the level it unlocks: one pop-up after the other.
        Assert.Equal(new[] { 1, 2 }, server.Journey.Load(uid)["user_data"]["achievements"].AsArray().Select(a => (int)a));
        UIAchievementInfoView pop = Wait("UI_UIAchievementInfo", 600).GetComponent<UIAchievementInfoView>();
        Assert.Equal(1, pop.vo.Id);
        Assert.True(pop.clearObject.activeSelf);
        Host.Tap(PathOf(pop.closeObject));
        // Both pop-ups are the same UI_UIAchievementInfo view, so the wait checks for vo.Id 2
        // rather than just an active pop-up.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAchievementInfo") != null && Active("UI_UIAchievementInfo").GetComponent<UIAchievementInfoView>().vo.Id == 2, 600), "no second pop-up");
        pop = Active("UI_UIAchievementInfo").GetComponent<UIAchievementInfoView>();

        // Weibo is not bound: sign-in is asked, nothing is posted. The chat app's share is cancelled.
        Host.Tap(PathOf(pop.facebookObject));
        Host.Tap(PathOf(pop.twitterObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 300), "no share answer");
        Assert.StartsWith(Lang.Get("alertShareError"), Active("UI_UIAlert").GetComponent<UIAlertView>().info);
        // A failed share must not reach the server's reward act.
        Assert.DoesNotContain("user/winBonusAchieveByPT", server.Acts);
        Host.Tap(PathOf(Active("UI_UIAlert").GetComponent<UIAlertView>().closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") == null, 120), "the alert stays");

        // A share that goes through: the reward once, and the button done.
        WeixinUnityInterface.ShareSucceeds = true;
        // The static flag is reset in finally so that an assert failing here does not leave later
        // tests with shares that succeed.
        try
        {
            Host.Tap(PathOf(pop.twitterObject));
            Assert.True(Scenes.RunUntil(() => pop.social2DoneObject.activeSelf, 300), "no share reward");
        }
        finally
        {
            WeixinUnityInterface.ShareSucceeds = false;
        }
        // The reward is 10 common tickets, seen in both the client's data and the stored journey.
        // wx_achieved holds only 2, the achievement that was shared.
        Assert.Equal(10, Global.UserData.common_ticket);
        Assert.Equal(10, (int)server.Journey.Load(uid)["user_data"]["common_ticket"]);
        Assert.Equal(new[] { 2 }, server.Journey.Load(uid)["wx_achieved"].AsArray().Select(a => (int)a));
        Assert.Equal(Lang.Get("alertFBDialogSuccess"), Active("UI_UIAlert").GetComponent<UIAlertView>().info);
        Host.Tap(PathOf(Active("UI_UIAlert").GetComponent<UIAlertView>().closeObject));
        Host.Tap(PathOf(pop.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAchievementInfo") == null && Active("UI_UIAlert") == null, 300), "the pop-up stays");

        // The list: the level achievement, cleared.
        Menu(main, "otherObject", "Icon2");
        UIAchievementView list = Wait("UI_UIAchievement").GetComponent<UIAchievementView>();
        // Single also asserts that the list shows exactly one tile, and the next lines check that
        // it is achievement 2, cleared.
        UIAchiChild tile = list.listObject.GetComponentsInChildren<UIAchiChild>().Single();
        Assert.Equal(2, tile.vo.Id);
        Assert.True(tile.clearObject.activeSelf);
        // The count is compared with startExceptions rather than with 0.
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }
}
