using Play;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The boss intro of stage 10101's last battle, the area 101 Trex's, entered from the area map in
/// the Debug run mode, whose HUD Doom button ends a battle's monsters: two taps of the screen within 0.2 s skip
/// it (BossIntroSceneBase's tap check, timed in unscaled seconds; a frame is 1/30 s).
/// </summary>
public class BattleBossIntroTests : GameTest
{
    /// <summary>A tap of the screen, as the start's "key Mouse0": the mouse button down for one frame.</summary>
    static void TapScreen()
    {
        Input.PressMouseButton(0);
        Engine.RunFrame();
        Input.ReleaseMouseButton(0);
    }

    [Fact]
    public void TwoQuickTapsSkipTheBossIntro()
    {
        ReturningUser();
        Scenes.Start("Entrance", server.BaseUrl, Config.RunModel.Debug);
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && Active("Area") != null, 3000), "no area map");
        BattleController battle = FightStage(1);
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Scenes.RunUntil(() => battle.currentBattleIndex == i && battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "no launch in battle " + i);
            Assert.True(Host.Tap("UI Root/Camera/Anchor/Active/UI_UIStage/doomBtn"));
        }
        BossIntroSceneBase intro = null;
        Assert.True(Scenes.RunUntil(() => (intro = battle.GetComponentInChildren<BossIntroSceneBase>()) != null && intro.monster != null, 3000), "no boss intro");
        Assert.False(battle.gameCamera.gameObject.activeSelf);
        int start = Time.frameCount;

        // Taps further apart than 0.2 s leave it playing.
        TapScreen();
        for (int i = 0; i < 6; i++)
            Engine.RunFrame();
        TapScreen();
        Assert.NotNull(intro.monster);

        // Two in a row end it: the battle's camera is back and the boss battle goes on to its launch.
        TapScreen();
        Assert.Null(intro.monster);
        Assert.True(battle.gameCamera.gameObject.activeSelf);
        Assert.True(Scenes.RunUntil(() => battle.currentBattleIndex == 2 && battle.selectedHero != null && battle.launcher.Active && battle.launcher.state == Launcher.State.Idle, 3000), "no launch in the boss battle");
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
