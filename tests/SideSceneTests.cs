using System.IO;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// The side scenes (jobs.md section 13), each started by name as the start does and driven by its OnGUI
/// buttons: the monster viewer, the payment demo and the app-upgrade demo.
/// </summary>
public class SideSceneTests : GameTest
{
    static void Press(string button)
    {
        Host.PressButton(button);
        Engine.RunFrame();
    }

    [Fact]
    public void MonsterViewerKillsItsMonsterAndBringsANewOne()
    {
        Scenes.Start("MonsterDisplay", server.BaseUrl);
        Assert.True(Scenes.RunUntil(() => Host.Dump().Contains("Button: Death"), 600), "no viewer buttons");
        Monster first = GameObject.Find("UnitDisplayController/MonsterContainer/3001(Clone)").GetComponent<Monster>();
        Assert.Equal(6000, first.remainingHp);

        Press("Death");
        Assert.Equal(0, first.remainingHp);
        // The death plays, then the viewer disposes the monster and loads a fresh one.
        Assert.True(Scenes.RunUntil(() => first == null && Host.Dump().Contains("Button: Death"), 600), "no new monster");
        Monster next = GameObject.Find("UnitDisplayController/MonsterContainer/3001(Clone)").GetComponent<Monster>();
        Assert.Equal(6000, next.remainingHp);
        Assert.NotNull(GameObject.Find("container_audio/Monster death 2"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PaymentDemoEndsUnpaid()
    {
        Scenes.Start("AlipayDemo", server.BaseUrl);
        Engine.RunFrame();
        Press("AliPay");
        Assert.True(Scenes.RunUntil(() => Host.Dump().Contains(">>> Get Code: [6001]: cancelled"), 10), "no payment answer");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void UpgradeDemoDownloadsThePackageFromTheServer()
    {
        Scenes.Start("AppUpgrade", server.BaseUrl);
        Engine.RunFrame();
        string package = Path.Combine(Application.persistentDataPath, "updata_app.apk");
        Assert.False(File.Exists(package));

        Press("Download");
        Assert.True(File.Exists(package));
        // An empty package: the stand-in holds no newer build.
        Assert.Equal(22, new FileInfo(package).Length);

        Press("Quit App");
        Assert.True(Application.quitRequested);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
