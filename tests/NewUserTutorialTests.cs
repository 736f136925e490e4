using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// A new user's tutorial from the first start: stages 1-1 to 1-3 with their chests, the helper choice,
/// the weapon change with the chest's blade, the name and the summon, to the area map past the tutorial.
/// </summary>
public class NewUserTutorialTests : GameTest
{
    static void Cover(TUTORIAL_COVER_ID id, int frames = 3000)
    {
        GameObject cover = Wait("UI_UITutorialCover" + (int)id, frames);
        Host.Tap(PathOf(cover) + "/closeObject");
        Engine.RunFrame();
    }

    /// <summary>
    /// Launches by finger drags until the stage's result screen can be closed; where the battle tutorial holds
    /// the hero in flight, a tap on the hero once the hint shows lets its special attack go.
    /// </summary>
    static void PlayStageToTheResult()
    {
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null, 3000), "no battle");
        BattleController battle = GameController.Instance.battleController;
        UIBattleOverView over = null;
        for (int launch = 0; over == null; launch++)
        {
            Assert.True(Scenes.RunUntil(() => (over = Active("UI_UIBattleOver")?.GetComponent<UIBattleOverView>()) != null
                || battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "stuck in stage " + battle.stageVO.Id + " battle " + battle.currentBattleIndex + " launch " + launch + " lose " + (Active("UI_UIBattleLose") != null) + " list " + battle.turnController.LaunchList.Count + " sel " + (battle.selectedHero != null) + " " + battle.launcher.Active + " " + battle.launcher.state);
            if (over != null)
                break;
            BattleTutorialManager tutorial = battle.GetComponent<BattleTutorialManager>();
            Hero hero = battle.selectedHero.GetComponent<Hero>();
            bool held = tutorial.heroSPAttackLock && tutorial.subStep != BattleTutorialManager.SubStep.Launch;
            Assert.True(Host.Drag(PathOf(battle.launcher.gameObject), -200, held || tutorial.subStep == BattleTutorialManager.SubStep.Launch ? -102 : battle.stageVO.Id == 10101 ? -180 : new[] { -102, -140, -180 }[launch % 3]));
            if (held)
            {
                // A taught point may first stop the hero for a help page, closed by a tap.
                for (int pop = 0; pop < 3 && Scenes.RunUntil(() => hero.isFlyingPause && hero.spAttackEnabled || Active("UI_UIHelpPop") != null, 600) && !hero.spAttackEnabled; pop++)
                {
                    Host.Tap(PathOf(Active("UI_UIHelpPop")));
                    Scenes.RunUntil(() => Active("UI_UIHelpPop") == null, 120);
                }
                Assert.True(hero.isFlyingPause && hero.spAttackEnabled, "no tap hint in stage " + battle.stageVO.Id + " battle " + battle.currentBattleIndex);
                Assert.True(Host.Drag(PathOf(hero.gameObject), 0, 0));
            }
        }
        Assert.True(Scenes.RunUntil(() => over.closeObject.activeInHierarchy, 3000), "the result screen keeps its close button");
        Host.Tap(PathOf(over.closeObject));
    }

    /// <summary>The result's chest phase collected with Get All, each new weapon's popup closed.</summary>
    static void Chests(params string[] news)
    {
        const string Over = "UI Root/Camera/Anchor/Active/UI_UIBattleOverExp/";
        Assert.True(Scenes.RunUntil(() => Host.Find(Over + "bottomObject/WeaponContent").activeInHierarchy && Host.Find(Over + "allBtnObject").activeInHierarchy, 600), "no chests");
        Host.Tap(Over + "allBtnObject");
        foreach (string name in news)
        {
            Assert.True(Scenes.RunUntil(() => Active("UI_UIPopupAnimation/bodyObject") != null && Active("UI_UIPopupAnimation").transform.Find("nameLab").GetComponent<UILabel>().text == name, 600), "no new " + name + " shown");
            Host.Tap(PathOf(Active("UI_UIPopupAnimation").GetComponent<UIPopupAnimationView>().closeObject));
            Engine.RunFrame();
        }
    }

    /// <summary>The story dialog read to its end, a tap on its next button a line.</summary>
    static void ReadStoryDialog(int frames = 600)
    {
        UIStoryDialogView dialog = Wait("UI_UIStoryDialog", frames).GetComponent<UIStoryDialogView>();
        while (dialog != null)
        {
            Assert.True(Scenes.RunUntil(() => dialog == null || dialog.nextObject.activeInHierarchy, 600), "the story dialog stops");
            if (dialog != null)
                Host.Tap(PathOf(dialog.nextObject));
            Engine.RunFrame();
        }
    }

    [Fact]
    public void NewUserIsLedFromTheFirstStartThroughTheTutorialToTheAreaMap()
    {
        Scenes.Start("Entrance", server.BaseUrl);

        // Step 1: stage 1-1 with story dialog 1 at its first battle, its result, the experience collected by the cover,
        // then its chests (the new Blade and Saber).
        ReadStoryDialog(3000);
        PlayStageToTheResult();
        Cover(TUTORIAL_COVER_ID.STEP1_2);
        Assert.Equal(2, Global.UserData.tutorial);
        Chests("SwordMan Blade", "SwordMan Saber");

        // Step 2: stage 1-2 with the first helper.
        Cover(TUTORIAL_COVER_ID.STEP2_2);
        Cover(TUTORIAL_COVER_ID.STEP2_1);
        Host.Tap(PathOf(Wait("UI_UIInfoConfirm").GetComponent<UIInfoConfirmView>().fightObject));
        PlayStageToTheResult();
        Assert.True(Scenes.RunUntil(() => Global.UserData.tutorial == 3, 600), "no step 3");

        // Step 3 starts on the result: story dialog 2, then the lancer follower joins (taps close its pop-up, once shown, and
        // its demonstration), the experience and the chests are collected, the helper, no friend yet, is sent a request;
        // then step 3's first pointer shows.
        ReadStoryDialog();
        Host.Tap(PathOf(Wait("UI_UIPopupAnimation/bodyObject", 3000).GetComponentInParent<UIPopupAnimationView>().closeObject));
        Host.Tap(PathOf(Wait("UI_UIDemonstrate").GetComponent<UIDemonstrate>().closeObject));
        Host.Tap(PathOf(Wait("UI_UIBattleOverExp").GetComponent<UIBattleOverExpView>().allBtnObject));
        Chests();
        Host.Tap(PathOf(Wait("UI_UIApplyFriend", 3000).GetComponent<UIApplyFriend>().okObject));
        Wait("UI_UITutorialCover" + (int)TUTORIAL_COVER_ID.STEP3_0, 3000);
        Assert.Contains("user/applyForFriend", server.Acts);
        Assert.IsType<StateTutorialStep3>(TutorialController.Instance.tutorialFSM.currentStateScript);
        // The server learns the step only from saveStats: the result screen of stage 1-2 reported step 2.
        Assert.Equal(2, (int)server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier)["user_data"]["tutorial"]);

        // Step 3: the story dialog read, the menu, its hero icon, the hero screen's weapon, the page's second weapon
        // (the Blade), equip, close.
        ReadStoryDialog();
        Cover(TUTORIAL_COVER_ID.STEP3_0);
        Cover(TUTORIAL_COVER_ID.STEP3_1);
        Cover(TUTORIAL_COVER_ID.STEP3_2);
        Cover(TUTORIAL_COVER_ID.STEP3_3);
        Cover(TUTORIAL_COVER_ID.STEP3_4);
        Cover(TUTORIAL_COVER_ID.STEP3_0_CHANGED);
        Cover(TUTORIAL_COVER_ID.STEP3_5);
        Assert.True(Scenes.RunUntil(() => Global.UserData.tutorial == 4, 600), "no step 4");
        Assert.Equal(1011002, Global.UserData.user_equiped.weapon_id);
        Assert.Equal(3, (int)server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier)["user_data"]["tutorial"]);

        // Step 4: stage 1-3 with the first helper, like step 2; step 5 starts on its result, collected by hand.
        Cover(TUTORIAL_COVER_ID.STEP4_2);
        Cover(TUTORIAL_COVER_ID.STEP4_1);
        Host.Tap(PathOf(Wait("UI_UIInfoConfirm").GetComponent<UIInfoConfirmView>().fightObject));
        PlayStageToTheResult();
        Assert.True(Scenes.RunUntil(() => Global.UserData.tutorial == 5, 600), "no step 5");
        Host.Tap(PathOf(Wait("UI_UIBattleOverExp").GetComponent<UIBattleOverExpView>().allBtnObject));
        Chests();
        Host.Tap(PathOf(Wait("UI_UIApplyFriend", 3000).GetComponent<UIApplyFriend>().okObject));

        // Step 5: the name offered is taken.
        UIChangeName name = Wait("UI_UIChangeName", 3000).GetComponent<UIChangeName>();
        Host.Tap(PathOf(name.okObject));

        // Step 6: the premium summon; the new user's few premium tickets end the tutorial on its screen.
        Cover(TUTORIAL_COVER_ID.STEP6_0);
        Assert.True(Scenes.RunUntil(() => Global.UserData.tutorial == 8, 600), "no end of the tutorial");
        Host.Tap(PathOf(Wait("UI_UIGachaInfo").GetComponent<UIGachaInfoView>().closeObject));
        Scenes.RunUntil(() => Active("UI_UIGachaInfo") == null, 300);
        Host.Tap(PathOf(Wait("UI_UIGacha").GetComponent<UIGachaView>().closeObject));

        // Back on the area map: the home screen's full icons; the extended preload done, help step 1 points at the mission.
        // Its weapon pointer takes the page's third weapon (StateTHelpStep1), the Saber.
        Wait("UI_UITutorialCover" + (int)TUTORIAL_COVER_ID.STEP1_MISSION, 3000);
        Assert.Equal(3, Global.UserData.GetUserWeapons(0)[0].Count);
        UIMainview main = Active("UI_UIMain").GetComponent<UIMainview>();
        Assert.NotNull(Active("Area"));
        Assert.True(main.shopObject.activeSelf && main.energyObject.activeSelf && main.missionObject.activeSelf);
        Assert.Null(TutorialController.Instance.tutorialFSM.currentStateScript);
        Assert.IsType<StateTHelpStep1>(TutorialController.Instance.helpFSM.currentStateScript);
        JsonObject stored = server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier);
        Assert.Equal(Global.UserData.name, (string)stored["user_data"]["name"]);
        Assert.Equal(1011002, (int)stored["user_equiped"]["weapon_id"]);
        // The server learns the step only from saveStats: stage 1-3's battle reported step 4, the last it hears.
        Assert.Equal(4, (int)stored["user_data"]["tutorial"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
