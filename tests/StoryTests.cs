using Play;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Story dialogs, where the code opens them: the area map at tutorial step 3, the clock's new follower
/// (dialog 5, after the archer's preview) and stage 10106's first battle (dialog 9, the launch wheel).
/// </summary>
public class StoryTests : GameTest
{
    [Fact]
    public void AreaMapAtTutorialStepThreePlaysItsStoryDialogLineByLine()
    {
        JsonObject user = ReturningUser();
        user["user_data"]["tutorial"] = 3;
        server.Journey.Save(user);
        StartToAreaMap();
        ReadLines("story3_1", "story3_2", "story3_3");
    }

    [Fact]
    public void ClockThreesFollowerShowsItsPreviewThenStoryDialogFive()
    {
        JsonObject user = ReturningUser();
        user["user_data"]["tb_running_id"] = 3;
        user["tb_end"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
        server.Journey.Save(user);
        Host.Tap(PathOf(StartToAreaMap().timeBonusObject));
        Host.Tap(PathOf(Wait("UI_UIPopupAnimation/bodyObject", 600).GetComponentInParent<UIPopupAnimationView>().closeObject));
        // The archer's preview places its owls (monster 3019).
        Assert.True(Scenes.RunUntil(() => GameObject.Find("FOE[3019]_2") != null, 600), "no owl in the preview");
        Host.Tap(PathOf(Active("UI_UIDemonstrate").GetComponent<UIDemonstrate>().closeObject));
        ReadLines("story5_1", "story5_2");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StageSixsFirstBattleShowsTheLaunchWheelWithStoryDialogNine()
    {
        JsonObject user = ReturningUser();
        user["user_stage"].AsArray().Add(new JsonObject { ["stage_id"] = 10106, ["open_rank"] = 1, ["cleared"] = 0, ["mission"] = new JsonArray("000") });
        server.Journey.Save(user);
        StartToAreaMap();
        Assert.Equal(10106, FightStage(6).stageVO.Id);
        ReadLines("story9_1", "story9_2");
    }

    /// <summary>The story dialog shows these lines one by one, a tap on its next button each, then closes.</summary>
    static void ReadLines(params string[] keys)
    {
        UIStoryDialogView dialog = Wait("UI_UIStoryDialog", 1500).GetComponent<UIStoryDialogView>();
        foreach (string key in keys)
        {
            Assert.True(Scenes.RunUntil(() => dialog.nextObject.activeSelf, 300), "no line " + key);
            Assert.Equal(Lang.Get(key), dialog.dialogText.text);
            Host.Tap(PathOf(dialog.nextObject));
        }
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UIStoryDialog") == null, 300), "the dialog stays");
    }
}
