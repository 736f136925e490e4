/*
 * Tests the help topics, their paged pop-up, the news board, the loading-screen tip and the help
 * reached from a battle's pause menu. Screens are reached and awaited through the base class's
 * Other, Home, Menu and Wait helpers. Exceptions are compared against startExceptions, so only new
 * ones raised during the test count.
 */
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Help pages and news, from the "Other" menu.
/// </summary>
public class InformationTests : GameTest
{
    [Fact]
    public void HelpListsOneTopicAUiTypeAndItsPagesTurnUntilTheLastCloses()
    {
        UIOtherView other = Other();
        Host.Tap(PathOf(other.item4Object));
        UIHelpView help = Wait("UI_UIHelp").GetComponent<UIHelpView>();
        UIHelpChild[] topics = help.listObject.GetComponentsInChildren<UIHelpChild>();
        // Two topics in this order.
        Assert.Equal(new[] { "Launch", "Equipment" }, topics.Select(t => t.nameLab.text));

        Host.Tap(PathOf(topics[0].gameObject));
        UIHelpPop pop = Wait("UI_UIHelpPop").GetComponent<UIHelpPop>();
        Assert.Equal("Launch", pop.titleLab.text);
        // Tapping the pop-up turns to the next page.
        Host.Tap(PathOf(pop.gameObject));
        Assert.Equal("Skill", pop.titleLab.text);
        Assert.Equal("Tap during flight to use the special skill.", pop.contentLab.text);
        Host.Tap(PathOf(pop.gameObject));
        // Tapping the last page closes the pop-up; the check passes whether the pop-up is
        // destroyed or only deactivated.
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UIHelpPop") == null || !GameObject.Find("UI_UIHelpPop").activeInHierarchy, 120), "the last page does not close");
        Assert.NotNull(Active("UI_UIHelp"));
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }

    [Fact]
    public void NewsListsTheBulletinBoardWithItsPicturesAndTheLinkGoesToTheWebView()
    {
        UIOtherView other = Other();
        Host.Tap(PathOf(other.item1Object));
        UINewsView news = Wait("UI_UINews").GetComponent<UINewsView>();
        // true includes inactive children, so items that are still hidden are counted too.
        UINewsChild[] items = news.gridObject.GetComponentsInChildren<UINewsChild>(true);
        Assert.Equal(new[] { "A new event starts this week.", "Welcome to the game." }, items.Select(i => i.textLab.text));

        // The first item's picture comes from the server; the second has none.
        Assert.True(Scenes.RunUntil(() => items[0].picObject.activeSelf, 300), "no picture");
        Assert.NotNull(items[0].vo.PicTex);
        // The second item has no link, so its button is hidden.
        Assert.False(items[1].btnObject.activeSelf);
        Host.Tap(PathOf(items[0].btnObject));
        Engine.RunFrame();
        Assert.NotNull(WebViewController.Instance.webview);
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }

    [Fact]
    public void LoadingScreenShowsATipOfTheTable()
    {
        ReturningUser();
        Menu(Home(), "friendObject", "Icon4");
        UILoading loading = Wait("UI_UILoading").GetComponent<UILoading>();
        Assert.True(loading.mainObject.activeSelf);
        // The title and content shown must come from the same row of tipsList.
        Assert.Contains((loading.titleLab.text, loading.contentLab.text), GameConfig.tipsList.Select(t => (t.Title, t.Content)));
        Assert.Contains(loading.contentLab.text, new[] { "Hit the weak points for more damage.", "Crowns turn into coins after the battle." });
    }

    [Fact]
    public void BattlePauseOpensTheHelpTopics()
    {
        Scenes.Start("Entrance", server.BaseUrl);
        // Waits up to 4000 frames for the battle controller to exist.
        Assert.True(Scenes.RunUntil(() => GameObject.Find("[Battle Controller]") != null, 4000), "no battle");
        BattleController battle = GameController.Instance.battleController;
        Assert.True(Scenes.RunUntil(() => battle.selectedHero != null && battle.launcher.Active, 900), "no launch turn");
        UIStage stage = Wait("UI_UIStage").GetComponent<UIStage>();

        Host.Tap(PathOf(stage.pauseBtn));
        Assert.True(stage.pauseObject.activeSelf);
        Host.Tap(PathOf(stage.helpBtn));
        UIHelpView help = Wait("UI_UIHelp").GetComponent<UIHelpView>();
        // The pause menu lists the same two help topics.
        Assert.Equal(2, help.listObject.GetComponentsInChildren<UIHelpChild>().Length);
    }
}
