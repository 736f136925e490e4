using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Missions, the time bonus, the daily bonus and the treasure boat (jobs.md 7, 6.5, 2.4, 2.5), each through the
/// game's own code from its Entrance scene by a user past the tutorial.
/// </summary>
public class MissionTests : GameTest
{
    [Fact]
    public void MissionIconStartsTheStoryMissionAndAFinishedOneIsClaimed()
    {
        JsonObject user = ReturningUser();
        user["user_stage"][0]["cleared"] = 1;
        server.Journey.Save(user);
        UIMainview main = StartToAreaMap();

        Host.Tap(PathOf(main.missionObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMissionView") != null, 120), "no mission screen");
        Assert.Contains("user/startMission", server.Acts);
        UIMissionStoryPanel panel = Active("UI_UIMissionView").GetComponentInChildren<UIMissionStoryPanel>();
        Assert.Equal(1, panel.contentVo.missionId);
        Assert.Equal("1 / 1", panel.progressLabel.text);

        Host.Tap(PathOf(panel.btnFinish.gameObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/getMissionReward") && GUIController.Instance.loadingObject == null, 120), "no reward");
        UIPopupAnimationView popup = GUIController.Instance.popupAnimationObject.GetComponent<UIPopupAnimationView>();
        Assert.Equal(4011001, popup.vo.item_id);
        Assert.Equal(1, Global.UserData.common_ticket);
        JsonObject stored = server.Journey.Load((int)user["user_data"]["uid"]);
        Assert.Equal(1, (int)stored["user_data"]["common_ticket"]);

        // The next story mission follows, not yet done.
        Assert.Equal(2, panel.contentVo.missionId);
        Assert.Equal("0 / 1", panel.progressLabel.text);
        Assert.False(panel.btnFinish.gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
