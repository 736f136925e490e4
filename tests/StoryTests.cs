using Play;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Story dialogs (jobs.md 10.4), where the code opens them: the area map at tutorial step 3.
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

        UIStoryDialogView dialog = Wait("UI_UIStoryDialog", 600).GetComponent<UIStoryDialogView>();
        string[] lines = { Lang.Get("story3_1"), Lang.Get("story3_2"), Lang.Get("story3_3") };
        foreach (string line in lines)
        {
            Assert.True(Scenes.RunUntil(() => dialog.nextObject.activeSelf, 300), "no line " + line);
            Assert.Equal(line, dialog.dialogText.text);
            Host.Tap(PathOf(dialog.nextObject));
        }
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UIStoryDialog") == null, 300), "the dialog stays");
    }
}
