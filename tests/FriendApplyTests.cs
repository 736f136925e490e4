/*
 * Plays a returning user from the area map into a battle on area 101's first stage with a helper
 * who is not a friend, then quits the battle through the escape key's confirm. It checks that the
 * friend prompt on return offers that same helper and that its OK sends the request to the server.
 * The helper's uid is taken before the fight and compared with the battle's stage info and then
 * with the prompt.
 */
using Play;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The friend request after a battle: a helper who is no friend is offered as one on the area map.
/// </summary>
public class FriendApplyTests : GameTest
{
    const string Area101 = "UI Area Root/AreaCamera/Anchor/Area/AreaList/Grid/Area_Area101";
    const string UI = "UI Root/Camera/Anchor/Active/";

    [Fact]
    public void AfterABattleWithAHelperWhoIsNoFriendTheApplyPromptSendsTheRequest()
    {
        // The user must exist on the server, past the tutorial, before the game starts for this
        // device.
        ReturningUser();
        StartToAreaMap();
        Assert.True(Scenes.RunUntil(() => Active("UICover") == null, 600), "the area map stays covered");
        Host.Tap(Area101 + "/Stages/1");
        Assert.True(Scenes.RunUntil(() => Active("rankObject") != null, 60), "no rank panel");
        Host.Tap(UI + "UI_UIMain/rankObject/contentObject/UI_UIRankChild");
        UIChooseHelperView choose = Wait("UI_UIChooseHelper").GetComponent<UIChooseHelperView>();
        // Picks the first listed helper with isFriend 0; First throws, failing the test, if every
        // helper is a friend.
        GameObject stranger = choose.GetComponentsInChildren<UIUserHelper>().First(h => h.isFriend == 0).gameObject;
        int uid = stranger.GetComponent<UIUserHelper>().vo.uid;
        Host.Tap(PathOf(stranger));
        Host.Tap(PathOf(Wait("UI_UIInfoConfirm", 60).GetComponent<UIInfoConfirmView>().fightObject));
        // Waits for a selected hero and an active launcher, so the escape key comes during a live
        // turn.
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null && GameController.Instance.battleController.selectedHero != null && GameController.Instance.battleController.launcher.Active, 1500), "no battle");
        Assert.Equal(uid, Global.CurrentStageInfo.helper.uid);

        // The battle ends by the escape key's confirm; back on the map the helper is offered as a friend.
        Input.PressKey(KeyCode.Escape);
        // One frame runs between press and release, so the game sees the key held down.
        Engine.RunFrame();
        Input.ReleaseKey(KeyCode.Escape);
        Host.Tap(PathOf(Active("UI_UIConfirm").GetComponent<UIConfirmView>().okObject));
        UIApplyFriend apply = Wait("UI_UIApplyFriend", 3000).GetComponent<UIApplyFriend>();
        Assert.Equal(uid, apply.vo.uid);
        Host.Tap(PathOf(apply.okObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/applyForFriend"), 120), "no request sent");
        Assert.True(Scenes.RunUntil(() => Active("UI_UIApplyFriend") == null, 300), "the prompt stays");
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
