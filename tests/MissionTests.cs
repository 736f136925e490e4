/*
 * Drives the game from its Entrance scene for a user past the tutorial, and checks missions, the
 * time bonus, the daily bonus, the treasure boat and the event button. Each test first edits the
 * user's JSON on the test server with server.Journey.Save, then starts to the area map. It taps UI
 * objects by path and runs frames until a condition holds or a frame limit runs out. It then
 * asserts both the client's Global.UserData and the server's stored copy from Stored, along with
 * the actions the server logged in server.Acts. Each test ends by requiring that the engine logged
 * no exceptions.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Missions, the time bonus, the daily bonus and the treasure boat, each through the
/// game's own code from its Entrance scene by a user past the tutorial.
/// </summary>
public class MissionTests : GameTest
{
    [Fact]
    public void MissionIconStartsTheStoryMissionAndAFinishedOneIsClaimed()
    {
        // Setting the first stage's cleared flag before the start is what makes story mission 1
        // show its condition as met ("1 / 1") once the mission screen opens.
        JsonObject user = ReturningUser();
        user["user_stage"][0]["cleared"] = 1;
        server.Journey.Save(user);
        UIMainview main = StartToAreaMap();

        // The tap must make the client send user/startMission; the mission screen alone does not
        // prove the mission was started on the server.
        Host.Tap(PathOf(main.missionObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMissionView") != null, 120), "no mission screen");
        Assert.Contains("user/startMission", server.Acts);
        UIMissionStoryPanel panel = Active("UI_UIMissionView").GetComponentInChildren<UIMissionStoryPanel>();
        Assert.Equal(1, panel.contentVo.missionId);
        Assert.Equal("1 / 1", panel.progressLabel.text);

        Host.Tap(PathOf(panel.btnFinish.gameObject));
        // The wait covers both the reward request and the loading overlay going away, because the
        // reward popup is read only after the reply is handled.
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/getMissionReward") && GUIController.Instance.loadingObject == null, 120), "no reward");
        UIPopupAnimationView popup = GUIController.Instance.popupAnimationObject.GetComponent<UIPopupAnimationView>();
        Assert.Equal(4011001, popup.vo.item_id);
        // The ticket count rises from zero to one on the client, and the next assertion checks
        // that the server stored the same count.
        Assert.Equal(1, Global.UserData.common_ticket);
        JsonObject stored = Stored(user);
        Assert.Equal(1, (int)stored["user_data"]["common_ticket"]);

        // The next story mission follows, not yet done.
        Assert.Equal(2, panel.contentVo.missionId);
        // The same panel object is reused: after the reward it shows mission 2 with zero progress,
        // and its finish button is hidden.
        Assert.Equal("0 / 1", panel.progressLabel.text);
        Assert.False(panel.btnFinish.gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>A returning user whose first clock (600 s) ran out a second ago.</summary>
    JsonObject UserWithFinishedClock()
    {
        JsonObject user = ReturningUser();
        // Running clock id 1 with an end one second in the past means the client loads a clock
        // that has already finished.
        user["user_data"]["tb_running_id"] = 1;
        user["tb_end"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
        server.Journey.Save(user);
        return user;
    }

    [Fact]
    public void FinishedClockGivesItsBonusAndTheNextClockStarts()
    {
        JsonObject user = UserWithFinishedClock();
        UIMainview main = StartToAreaMap();
        Assert.True(main.timeBonusObject.activeSelf);
        Assert.Equal(Lang.Get("labTimeBonusGet"), main.timeBonusObject.transform.FindChild("Get/Label").GetComponent<UILabel>().text);
        // No next clock may be started before the tap; the client starts one only when the
        // finished bonus is collected.
        Assert.DoesNotContain("user/startTimingBonus", server.Acts);

        Host.Tap(PathOf(main.timeBonusObject));
        // The wait needs both the start request and the bonus icon showing again, which means the
        // next clock is running.
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/startTimingBonus") && main.timeBonusObject.activeSelf, 120), "no next clock");
        UIPopupAnimationView popup = GUIController.Instance.popupAnimationObject.GetComponent<UIPopupAnimationView>();
        Assert.Equal(4011001, popup.vo.item_id);
        Assert.Equal(1, Global.UserData.common_ticket);    // the ticket reward counts as a ticket
        Assert.Equal(2, Global.UserData.user_time_bonus.runTimeBonus);
        // The next clock's remaining time must be close to 3600 s; the range allows up to 10 s to
        // pass while frames run.
        Assert.InRange(Global.UserData.user_time_bonus.leftTIme, 3590, 3600);
        // The finished clock's id is kept as the string "1", while runTimeBonus moves on to 2.
        Assert.Equal("1", Global.UserData.user_time_bonus.completeTimeBonus);
        JsonObject stored = Stored(user);
        Assert.Equal(2, (int)stored["user_data"]["tb_running_id"]);
        Assert.Equal(1, (int)stored["user_data"]["common_ticket"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ClockTheServerStillRunsIsResynced()
    {
        JsonObject user = UserWithFinishedClock();
        UIMainview main = StartToAreaMap();
        // The server's clock runs on (another device took the bonus and started it again): it answers 1112.
        JsonObject stored = Stored(user);
        // Only the server's copy is moved 300 s ahead, after the client has loaded, so the client
        // still shows a finished clock while the server's is running.
        stored["tb_end"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 300;
        server.Journey.Save(stored);

        Host.Tap(PathOf(main.timeBonusObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/getTimingBonus") && GUIController.Instance.loadingObject == null, 120), "no reply");
        // With no reward popup, the reply gave nothing; the client takes the server's clock
        // instead, still id 1 with about 300 s left.
        Assert.Null(GUIController.Instance.popupAnimationObject);
        Assert.Equal(1, Global.UserData.user_time_bonus.runTimeBonus);
        Assert.InRange(Global.UserData.user_time_bonus.leftTIme, 290, 300);
        // The countdown label must take the resynced remainder within 60 frames, so it is shown as
        // running rather than finished.
        Assert.True(Scenes.RunUntil(() => main.timeBonusObject.transform.FindChild("Time").GetComponent<UILabel>().text.StartsWith("00:0"), 60), "the clock does not count");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void NextDaysLoginShowsTheDailyBonusAndTheBonusListShowsItDone()
    {
        JsonObject user = ReturningUser();
        // Days since the Unix epoch minus one makes the last login yesterday, so this start counts
        // as the next day's login and continuous_login goes from 2 to 3.
        user["login_day"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 - 1;
        user["user_data"]["continuous_login"] = 2;
        server.Journey.Save(user);
        UIMainview main = StartToAreaMap();

        // Day 3 of the catalog's seven: one evolve stone.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIDailyBonus") != null, 120), "no daily bonus");
        UIDailyBonusView daily = Active("UI_UIDailyBonus").GetComponent<UIDailyBonusView>();
        Assert.Equal(3, Global.UserData.continuous_login);
        Assert.Equal(0, Global.UserData.got_daily_bonus);
        Assert.Equal("X1", daily.countLab.text);
        Assert.Equal(GameConfig.GetItemById(4013002).Name, daily.info2Lab.text);
        Assert.Equal(Lang.Get("labContinousLogin").Replace("%num%", "3"), daily.info1Lab.text);
        // The reward list has seven children, and index 6 is labelled "Day 7".
        Assert.Equal("Day 7", daily.rewardList[6].GetComponent<UIDailyBonusChild>().timeLab.text);
        Assert.Equal(1, Global.UserData.GetUserWeaponById(4013002).item_count);
        // The granted item is found in the server's item_data array by its id, so the grant is
        // stored on the server and not just on the client.
        Assert.Equal(1, (int)Stored(user)["item_data"].AsArray().First(i => (int)i["item_id"] == 4013002)["item_count"]);

        // The bonus list, from the menu's "other" group, marks the daily bonus done.
        Host.Tap(PathOf(daily.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIDailyBonus") == null, 120), "the daily bonus stays");
        Host.Tap(PathOf(main.mainObject));
        Engine.RunFrame();
        UIMenuView menu = Active("UI_UIMenu").GetComponent<UIMenuView>();
        Host.Tap(PathOf(menu.mainIcon5Object));
        // The other group opens only after the menu icon before it is tapped, and its Icon3 opens
        // the bonus list.
        Host.Tap(PathOf(menu.otherObject.transform.FindChild("Icon3").gameObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIBonus") != null, 60), "no bonus list");
        UIBonusCateChild[] rows = Active("UI_UIBonus").GetComponentsInChildren<UIBonusCateChild>();
        Assert.Equal(new[] { "Level bonus", "Sign-in bonus", "Rating bonus", "Daily bonus" }, rows.Select(r => r.infoLab.text));
        // The done flags follow the row order above, so only the daily bonus row is marked done.
        Assert.Equal(new[] { false, false, false, true }, rows.Select(r => r.doneObject.activeSelf));

        // A second start the same day shows no daily bonus.
        Scenes.Start("Entrance", server.BaseUrl);
        // A restart against the same server state means the login day is today now.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null, 3000), "no area map");
        // Sixty frames run unconditionally, giving a daily bonus that would wrongly appear time to
        // show before the null check.
        Scenes.RunUntil(() => false, 60);
        Assert.Null(Active("UI_UIDailyBonus"));
        Assert.Equal(3, Global.UserData.continuous_login);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TreasureBoatListsItsStagesAndGoEntersTheBoatStage()
    {
        JsonObject user = ReturningUser();
        UIMainview main = StartToAreaMap();
        Assert.True(Scenes.RunUntil(() => main.boatObject.activeSelf, 120), "no boat icon");

        // The boat of area 101 (the only area reached) has docked for the catalog's hour.
        Host.Tap(PathOf(main.boatObject));
        Engine.RunFrame();
        UIBoatView boatView = Active("UI_Boat_UIBoat").GetComponent<UIBoatView>();
        Assert.True(boatView.points[0].activeSelf);
        // Only the first point is active, which matches a user who has reached one area.
        Assert.All(boatView.points.Skip(1), p => Assert.False(p.activeSelf));
        UIBoatChild boat = boatView.boats[0].GetComponent<UIBoatChild>();
        Assert.Equal(10150, boat.vo.stageId);
        Assert.Equal("Green Meadow", boat.areaNameLab.text);
        Assert.Equal(Lang.Get("labBoatStatusReach"), boat.statusLab.text);
        Assert.True(Scenes.RunUntil(() => boat.levelCountDownLab.text != "", 120), "no countdown");
        // The countdown must read between 00:59:00 and 01:00:00, so the dock time has just begun.
        Assert.Matches("^(00:59:[0-5][0-9]|01:00:00)$", boat.levelCountDownLab.text);

        // Go: the boat stage's helper choice, then the battle starts on stage 10150.
        Host.Tap(PathOf(boat.goBtn));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIChooseHelper") != null, 120), "no helper choice");
        Assert.Equal(101501, Active("UI_UIChooseHelper").GetComponent<UIChooseHelperView>().rankId);
        // Choosing Go closes the boat view before the helper choice opens.
        Assert.Null(Active("UI_Boat_UIBoat"));
        Host.Tap(PathOf(Active("UI_UIChooseHelper").GetComponentInChildren<UIUserHelper>().gameObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIInfoConfirm") != null, 120), "no confirm");
        Host.Tap(PathOf(Active("UI_UIInfoConfirm").transform.FindChild("fightObject").gameObject));
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null && server.Acts.Contains("user/battleStart"), 600), "no battle");
        Assert.True(Global.CurrentStageInfo.IsBoatStage);
        Assert.Equal(10150, GameController.Instance.battleController.stageVO.Id);
        // The energy is read from the server's stored user after user/battleStart.
        Assert.Equal(6, (int)Stored(user)["user_data"]["energy"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EventButtonCyclesTheMapThroughTheOpenEventArea()
    {
        JsonObject user = ReturningUser();
        // The user gets a single open event stage, 20101, whose area is the one the event button
        // should center.
        user["user_event_stage"] = JsonNode.Parse("[{\"stage_id\": 20101, \"open_rank\": 1, \"mission\": [\"000\"], \"time_limit\": 86400}]");
        server.Journey.Save(user);
        UIMainview main = StartToAreaMap();
        UIScrollList map = GameController.Instance.areaController.scrollList;
        // The lambda reads the centered list item each time it is called, so every wait below sees
        // the map's current position.
        System.Func<string> centered = () => map.itemList[map.uiCenter.index].name;
        Assert.True(Scenes.RunUntil(() => centered() == "Area_Area101", 120), "the map is not on area 101: " + centered());

        Host.Tap(PathOf(main.eventObject));
        Assert.True(Scenes.RunUntil(() => centered() == "Area_AreaEvent201", 120), "the map stays on " + centered());
        // Then area 0, the area of the party's stage.
        Host.Tap(PathOf(main.eventObject));
        // A second tap goes back to area 101, so the button cycles between the event area and the
        // normal one.
        Assert.True(Scenes.RunUntil(() => centered() == "Area_Area101", 120), "the map stays on " + centered());

        // Once more: the festival stage asks for the lancer's follower (event.txt), whom the party holds; OK opens its ranks.
        Host.Tap(PathOf(main.eventObject));
        Assert.True(Scenes.RunUntil(() => centered() == "Area_AreaEvent201", 120), "the map stays on " + centered());
        // The stage tapped is the child named "1" under the centered event area's Stages object.
        Host.Tap(PathOf(map.itemList[map.uiCenter.index]) + "/Stages/1");
        Host.Tap(PathOf(Wait("UI_UIEventFollowerConfrim").GetComponent<UIEventFollowerConfrimView>().okObject));
        Assert.True(Scenes.RunUntil(() => Active("rankObject") != null, 60), "no rank panel");
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
