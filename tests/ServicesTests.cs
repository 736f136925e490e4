using System.Linq;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// The services joined to the start: each reached from the Entrance start as the code reaches it,
/// ending in its Java stand-in, which records what it was sent.
/// </summary>
public class ServicesTests : GameTest
{
    // The area map's set-up ends with the special events' refresh (its reply handled, none left pending).
    void ToSettledAreaMap()
    {
        ReturningUser();
        StartToAreaMap();
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/refreshSpecialEvent"), 600), "no area set-up");
        Engine.RunFrame();
    }

    static object[][] SentTo(string javaClass)
    {
        return AndroidJavaObject.Sent.Where(c => (string)c[0] == javaClass).ToArray();
    }

    [Fact]
    public void AnalyticsTrackingAndShareInitReachTheirJavaStandIns()
    {
        ToSettledAreaMap();

        // The login event of Entrance.Awake, with the run mode, platform and environment in its category.
        object[][] gai = SentTo(GAIDelegate_Android.INTERFACE_CLASS);
        Assert.Equal(new object[] { GAIDelegate_Android.INTERFACE_CLASS, "initPlugin", "YOUR_GA_TRACKING_ID_GLOBAL" }, gai[0]);
        Assert.Equal(new object[] { GAIDelegate_Android.INTERFACE_CLASS, "sendEvent", "Singapore_Release_android_system#system_login#Number#1" }, gai[1]);
        // Tutorial events of a user past the tutorial are dropped.
        GAIState.Send("tutorial", "step1");
        Assert.Equal(gai.Length, SentTo(GAIDelegate_Android.INTERFACE_CLASS).Length);

        Assert.Contains(SentTo("com.jaltalia.android.tracking.TrackingUnityInterface"),
            c => (string)c[1] == "initTalkingData" && (string)c[2] == TrackingConst.TALKINGDATA_APP_ID && (string)c[3] == "");
        // Weixin's plug-in starts (a share is answered cancelled).
        Assert.Contains(SentTo("com.jaltalia.android.weixin.WeixinUnityInterface"), c => (string)c[1] == "wxInitApp");
        Assert.True(SocialManager.Instance.initWeixin);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ResumeAfterMoreThanTenMinutesReloadsTheGame()
    {
        ToSettledAreaMap();
        GameObject entrance = GameObject.Find("Entrance");
        string tracking = "com.jaltalia.android.tracking.TrackingUnityInterface";

        // A short pause: the tracking hears it, the game carries on.
        Host.Pause(true);
        Scenes.RunUntil(() => false, 30);
        Host.Pause(false);
        Scenes.RunUntil(() => false, 30);
        Assert.Equal(new[] { "onAppPause", "onAppResume" }, SentTo(tracking).Skip(1).Select(c => (string)c[1]));
        Assert.NotNull(Active("UI_UIMain"));
        Assert.Same(entrance, GameObject.Find("Entrance"));

        // Away for 601 s (the pause's recorded time set back, in place of waiting): the resume reloads level 0.
        Host.Pause(true);
        GameController.Instance.recordTime = GameController.Instance.recordTime.AddSeconds(-601);
        Host.Pause(false);
        Assert.True(Scenes.RunUntil(() => entrance == null && Active("UI_UICover") != null, 60), "no reload");
        Assert.NotNull(GameObject.Find("Entrance"));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
