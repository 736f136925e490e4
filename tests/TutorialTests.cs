using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// The new user's tutorial out of battle and the help steps, each guided tap made on
/// the tutorial cover's close button as the start's tap command makes it.
/// </summary>
public class TutorialTests : GameTest
{
    /// <summary>A new user kept for this device, stored at the tutorial step with the weapons of the battles before it.</summary>
    JsonObject StoredUser(int tutorial, params int[] weapons)
    {
        server.Journey.Handle("other", "createNew", "0", "{\"device_id\":\"" + SystemInfo.deviceUniqueIdentifier + "\"}");
        JsonObject user = server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier);
        user["user_data"]["tutorial"] = tutorial;
        foreach (int id in weapons)
            user["item_data"].AsArray().Add(new JsonObject { ["item_id"] = id, ["item_level"] = 0, ["item_count"] = 1, ["item_exp"] = 0, ["item_point"] = 0, ["max_flg"] = 0 });
        server.Journey.Save(user);
        server.Acts.Clear();
        return user;
    }

    /// <summary>Waits for the cover of that id and taps the spot it leaves open.</summary>
    static void Cover(TUTORIAL_COVER_ID id, int frames = 600)
    {
        GameObject cover = Wait("UI_UITutorialCover" + (int)id, frames);
        Host.Tap(PathOf(cover) + "/closeObject");
        Engine.RunFrame();
    }

    /// <summary>A help step's way from the mission screen's close through the menu to the hero screen.</summary>
    static void MissionClosedToTheHeroScreen()
    {
        Host.Tap(PathOf(Wait("UI_UIMissionView").GetComponent<UIMissionView>().closeObject));
        Cover(TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE);
        Cover(TUTORIAL_COVER_ID.STEP1_MENU);
        Cover(TUTORIAL_COVER_ID.STEP1_MENU_HERO);
    }

    /// <summary>
    /// The stored user's story mission (before) is done, its stage cleared; claimed on the mission screen it
    /// brings the next mission (next), whose help step (T) starts: its story dialog's lines (keys) are tapped
    /// through, the mission screen closed and the help step's first cover tapped.
    /// </summary>
    THelpFSM ClaimedStoryMissionsHelpStep<T>(JsonObject user, int before, int stage, int next, params string[] keys)
    {
        user["mission_id"] = before;
        user["user_stage"].AsArray().Add(new JsonObject { ["stage_id"] = stage, ["open_rank"] = 1, ["cleared"] = 1, ["mission"] = new JsonArray("000", "000", "000") });
        server.Journey.Save(user);
        UIMainview main = StartToAreaMap();
        Host.Tap(PathOf(main.missionObject));
        UIMissionStoryPanel panel = Wait("UI_UIMissionView").GetComponentInChildren<UIMissionStoryPanel>();
        Host.Tap(PathOf(panel.btnFinish.gameObject));
        Assert.True(Scenes.RunUntil(() => panel.contentVo.missionId == next, 120), "no next mission");
        THelpFSM help = TutorialController.Instance.helpFSM;
        Assert.IsType<T>(help.currentStateScript);
        foreach (string key in keys)
        {
            UIStoryDialogView dialog = Wait("UI_UIStoryDialog").GetComponent<UIStoryDialogView>();
            Assert.True(Scenes.RunUntil(() => dialog.nextObject.activeSelf, 300), "no line " + key);
            Assert.Equal(Lang.Get(key), dialog.dialogText.text);
            Host.Tap(PathOf(dialog.nextObject));
        }
        Assert.True(Scenes.RunUntil(() => Active("UI_UIStoryDialog") == null, 300), "the dialog stays");
        Host.Tap(PathOf(Wait("UI_UIMissionView").GetComponent<UIMissionView>().closeObject));
        Cover(TUTORIAL_COVER_ID.STEP1_MISSION_CLOSE);
        return help;
    }

    [Fact]
    public void StoredUserAtStep2IsLedToStage2WithTheFirstHelper()
    {
        StoredUser(2);
        Scenes.Start("Entrance", server.BaseUrl);

        // The stage pointer sends the party to stage 1-2's first rank; the helper pointer picks the first helper.
        Cover(TUTORIAL_COVER_ID.STEP2_2, 3000);
        Cover(TUTORIAL_COVER_ID.STEP2_1);
        UserInfoVO helper = Global.UserData.GetAvailableHelpers(1)[0].user_info;
        Host.Tap(PathOf(Wait("UI_UIInfoConfirm").GetComponent<UIInfoConfirmView>().fightObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/battleStart") && GameController.Instance.battleController != null && GameController.Instance.battleController.stageVO != null, 1500), "no battle");
        Assert.Equal(10102, GameController.Instance.battleController.stageVO.Id);
        Assert.Equal(helper.uid, Global.CurrentStageInfo.helper.uid);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StoredUserAtStep3ResumesWithTheWeaponChange()
    {
        JsonObject user = StoredUser(3, 1011002);
        Scenes.Start("Entrance", server.BaseUrl);

        Cover(TUTORIAL_COVER_ID.STEP3_0, 3000);
        Assert.IsType<StateTutorialStep3>(TutorialController.Instance.tutorialFSM.currentStateScript);
        Cover(TUTORIAL_COVER_ID.STEP3_1);
        Cover(TUTORIAL_COVER_ID.STEP3_2);
        Cover(TUTORIAL_COVER_ID.STEP3_3);
        Cover(TUTORIAL_COVER_ID.STEP3_4);
        Assert.Contains("other/saveStats", server.Acts);
        Cover(TUTORIAL_COVER_ID.STEP3_0_CHANGED);
        Cover(TUTORIAL_COVER_ID.STEP3_5);

        // The second weapon is worn, the hero screen is closed and step 4 shows its stage pointer.
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/changeWeapon"), 120), "no weapon change");
        Assert.Equal(1011002, (int)Stored(user)["user_equiped"]["weapon_id"]);
        Assert.Null(Active("UI_UIHero"));
        Assert.Equal(4, Global.UserData.tutorial);
        Wait("UI_UITutorialCover" + (int)TUTORIAL_COVER_ID.STEP4_2);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StoredUserAtStep5ChoosesANameAndGoesOnToTheSummon()
    {
        JsonObject user = StoredUser(5);
        Scenes.Start("Entrance", server.BaseUrl);

        UIChangeName name = Wait("UI_UIChangeName", 3000).GetComponent<UIChangeName>();
        Assert.NotEqual("", name.txtIpt.text);    // a name is offered
        Host.Tap(PathOf(name.okObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/changeName"), 120), "no name sent");
        Wait("UI_UITutorialCover" + (int)TUTORIAL_COVER_ID.STEP6_0);
        Assert.Equal(Global.UserData.name, (string)Stored(user)["user_data"]["name"]);
        // The screen closed once.
        Assert.Single(AndroidJavaObject.Sent, c => (string)c[1] == "sendEvent" && ((string)c[2]).Contains("NU-37-change-name"));
        Assert.IsType<StateTutorialStep6>(TutorialController.Instance.tutorialFSM.currentStateScript);
        Assert.NotNull(Active("UI_UIGacha"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StoredUserAtStep6IsGuidedThroughTwoSummonsThenHelpStep1LeadsToTheNextStage()
    {
        server.DrawSeed = 1;
        JsonObject user = StoredUser(6, 1011002, 1011003);
        user["user_data"]["premium_ticket"] = 60;
        server.Journey.Save(user);
        Scenes.Start("Entrance", server.BaseUrl);

        // The premium summon, one card a pull: each pull raises the step (6, 7, 8).
        Cover(TUTORIAL_COVER_ID.STEP6_0, 3000);
        for (int pull = 7; pull <= 8; pull++)
        {
            Cover(TUTORIAL_COVER_ID.STEP6_1);
            Cover(TUTORIAL_COVER_ID.STEP6_3);
            Host.Tap(PathOf(Wait("UI_UISummon").GetComponent<UISummonView>().closeObject));
            Assert.True(Scenes.RunUntil(() => Global.UserData.tutorial == pull, 120), "no summon " + pull);
        }
        Assert.Equal(50, (int)Stored(user)["user_data"]["premium_ticket"]);
        Cover(TUTORIAL_COVER_ID.STEP6_2);
        Assert.Null(Active("UI_UIGacha"));
        Assert.Null(TutorialController.Instance.tutorialFSM.currentStateScript);
        THelpFSM help = TutorialController.Instance.helpFSM;

        // Back on the home screen the extended preload runs; the hero screen, opened before it ends, hides the
        // home screen, and help step 1 waits for it to come back, then points at the mission.
        Host.Tap(PathOf(Active("UI_UIMain").GetComponent<UIMainview>().mainObject));
        Engine.RunFrame();
        UIMenuView menu = Active("UI_UIMenu").GetComponent<UIMenuView>();
        Host.Tap(PathOf(menu.mainIcon1Object));
        Engine.RunFrame();
        Host.Tap(PathOf(menu.gameObject) + "/infoObject/Icon1");
        UIHeroView hero = Wait("UI_UIHero").GetComponent<UIHeroView>();
        Scenes.RunUntil(() => false, 120);
        Assert.True(help.state == null);
        Host.Tap(PathOf(hero.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null, 60), "no home screen");
        Host.Tap(PathOf(menu.closeObject));
        Cover(TUTORIAL_COVER_ID.STEP1_MISSION);
        Assert.IsType<StateTHelpStep1>(help.currentStateScript);
        Assert.True(Active("UI_UIMain").GetComponent<UIMainview>().shopObject.activeSelf);    // the full home screen
        MissionClosedToTheHeroScreen();
        Cover(TUTORIAL_COVER_ID.STEP1_HERO);
        Cover(TUTORIAL_COVER_ID.STEP1_EQUIPMENT);
        Cover(TUTORIAL_COVER_ID.STEP3_0_CHANGED);
        Cover(TUTORIAL_COVER_ID.STEP3_5);
        Cover(TUTORIAL_COVER_ID.STEP1_HERO_CLOSE);

        // The third weapon is worn and the party is sent to stage 1-4's helper choice; the help step has ended.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIChooseHelper") != null, 300), "no helper choice");
        Assert.Equal(1011003, (int)Stored(user)["user_equiped"]["weapon_id"]);
        Assert.Equal(10104, GameController.Instance.areaController.heroGroupStandStage.Id);
        Assert.True(help.state == null);
        Assert.Null(Active("UI_UIMenu"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ClaimedStoryMissionStartsItsHelpStepWhichEndsOnTheSkillUpgrade()
    {
        JsonObject user = ReturningUser();
        user["mission_id"] = 2;
        user["user_stage"][0]["stage_id"] = 10103;
        user["user_stage"][0]["cleared"] = 1;
        server.Journey.Save(user);
        UIMainview main = StartToAreaMap();

        // Claiming the story mission brings the next one (104), whose help step (4) waits for the mission screen to close.
        Host.Tap(PathOf(main.missionObject));
        UIMissionStoryPanel panel = Wait("UI_UIMissionView").GetComponentInChildren<UIMissionStoryPanel>();
        Host.Tap(PathOf(panel.btnFinish.gameObject));
        Assert.True(Scenes.RunUntil(() => panel.contentVo.missionId == 104, 120), "no next mission");
        THelpFSM help = TutorialController.Instance.helpFSM;
        Assert.IsType<StateTHelpStep4>(help.currentStateScript);
        MissionClosedToTheHeroScreen();
        Cover(TUTORIAL_COVER_ID.STEP4_HERO);

        Assert.NotNull(Active("UI_UIHero"));
        Assert.NotNull(Active("UI_UISkillUpgrade"));    // the returning user is level 9, past the skills' level 7
        Assert.True(help.state == null);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void WithTooFewPremiumTicketsTheTutorialEndsAtTheSummonScreen()
    {
        StoredUser(6);
        Scenes.Start("Entrance", server.BaseUrl);

        Cover(TUTORIAL_COVER_ID.STEP6_0, 3000);
        Wait("UI_UIGachaInfo");
        Assert.True(Scenes.RunUntil(() => Global.UserData.tutorial == 8, 120), "the tutorial goes on");
        Assert.Null(TutorialController.Instance.tutorialFSM.currentStateScript);
        Scenes.RunUntil(() => false, 60);
        Assert.Null(Active("UI_UITutorialCover" + (int)TUTORIAL_COVER_ID.STEP6_1));
        Assert.DoesNotContain("user/playGacha", server.Acts);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ClaimedStoryMissionStartsHelpStep3WhichLevelsTheFirstFollower()
    {
        JsonObject user = ReturningUser();
        THelpFSM help = ClaimedStoryMissionsHelpStep<StateTHelpStep3>(user, 107, 10150, 102, "story6_1", "story6_2");
        Cover(TUTORIAL_COVER_ID.STEP3_MENU);
        Cover(TUTORIAL_COVER_ID.STEP3_MENU_FOLLOWER);

        // The cover's tap upgrades the follower the list centres, once its cards are built and one is centred.
        UIFollowerUpgradeView upgrade = Wait("UI_UIFollowerUpgrade").GetComponent<UIFollowerUpgradeView>();
        Assert.True(Scenes.RunUntil(() => upgrade.upgradePriceLab.text != "", 120), "no follower centred");
        Cover(TUTORIAL_COVER_ID.STEP3_FOLLOWER_UPGRADE);
        Assert.True(help.state == null);
        Host.Tap(PathOf(upgrade.closeObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/upgradeFollower"), 120), "no upgrade sent");
        Assert.Equal(2, (int)Stored(user)["user_follower"][0]["follower_level"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ClaimedStoryMissionStartsHelpStep5WhichEvolvesTheMaxedWeaponWithTheRewardedCopy()
    {
        JsonObject user = ReturningUser();
        JsonNode sword = user["item_data"].AsArray().First(it => (int)it["item_id"] == 1011001);
        sword["max_flg"] = 1;
        sword["item_point"] = 80;    // one copy's 20 points fill the 100 of level 0
        THelpFSM help = ClaimedStoryMissionsHelpStep<StateTHelpStep5>(user, 105, 10105, 107, "story8_1", "story8_2");
        Cover(TUTORIAL_COVER_ID.STEP1_MENU);
        Cover(TUTORIAL_COVER_ID.STEP5_MENU_HERO);
        Cover(TUTORIAL_COVER_ID.STEP5_EVOLVE);
        Cover(TUTORIAL_COVER_ID.STEP5_EVOLVE_OPEN);
        Cover(TUTORIAL_COVER_ID.STEP5_EVOLVE_CONFIRM);
        Cover(TUTORIAL_COVER_ID.STEP5_STUFF_INFO);
        Cover(TUTORIAL_COVER_ID.STEP5_CONFIRM);

        Assert.True(help.state == null);
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/upgradeItem"), 120), "no evolve sent");
        sword = Stored(user)["item_data"].AsArray().First(it => (int)it["item_id"] == 1011001);
        Assert.Equal(1, (int)sword["item_level"]);
        Assert.Equal(1, (int)sword["item_count"]);
        // The story mission under way (107) is kept through the evolve's reply.
        Assert.True(Scenes.RunUntil(() => GUIController.Instance.loadingObject == null, 120), "no reply");
        Assert.Equal(107, Global.UserData.GetUserMissionByType(MissionVO.MissionType.Story).Single().missionId);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ClaimedStoryMissionStartsHelpStep6WhichEndsOnThePremiumSummon()
    {
        JsonObject user = ReturningUser();
        user["user_data"]["premium_ticket"] = 50;
        THelpFSM help = ClaimedStoryMissionsHelpStep<StateTHelpStep6>(user, 104, 10104, 105);
        Cover(TUTORIAL_COVER_ID.STEP6_MENU);
        Cover(TUTORIAL_COVER_ID.STEP6_GACHA_OPEN);
        Cover(TUTORIAL_COVER_ID.STEP6_GACHA_INFO_OPEN);
        Cover(TUTORIAL_COVER_ID.STEP6_BACK);

        Assert.True(help.state == null);
        Assert.NotNull(Active("UI_UISummon"));
        Assert.Equal(45, (int)Stored(user)["user_data"]["premium_ticket"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
