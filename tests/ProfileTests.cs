/*
 * Drives the profile screen from the home menu for a returning user. One test changes the name
 * twice through the name dialog. The other picks a title from the user's achievements and reveals
 * the password. Each change is checked on the client and in the user record the server loads by
 * uid. Exceptions are compared with the count taken at the test's start, not with zero.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// The profile screen: name, title and password.
/// </summary>
public class ProfileTests : GameTest
{
    [Fact]
    public void NameIsCutToTwelveAndAnEmptyNameTakesARandomOne()
    {
        JsonObject user = ReturningUser();
        int uid = (int)user["user_data"]["uid"];
        UIMainview main = Home();
        Menu(main, "otherObject", "Icon1");
        UIMyInfoView info = Wait("UI_UIMyInfo").GetComponent<UIMyInfoView>();
        Assert.Equal(uid.ToString(), info.uidLab.text);

        Host.Tap(PathOf(info.nameOject));
        UIChangeName change = Wait("UI_UIChangeName").GetComponent<UIChangeName>();
        Host.Tap(PathOf(change.txtIpt.gameObject));
        Type("Bartholomew Knight");
        Engine.RunFrame();
        // Eighteen typed characters are cut to the twelve characters "Bartholomew " (11 letters
        // and a space).
        Assert.Equal("Bartholomew ", change.txtIpt.text);
        Host.Tap(PathOf(change.okObject));
        // The saved name is "Bartholomew", without the twelfth character's trailing space.
        Assert.True(Scenes.RunUntil(() => Global.UserData.name == "Bartholomew", 300), "no new name");
        Assert.Equal("Bartholomew", (string)server.Journey.Load(uid)["user_data"]["name"]);
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UIChangeName") == null && Active("UI_UIMyInfo") != null, 300), "the profile does not come back");

        Host.Tap(PathOf(info.nameOject));
        change = Wait("UI_UIChangeName").GetComponent<UIChangeName>();
        Assert.Equal("Bartholomew", change.txtIpt.text);
        Host.Tap(PathOf(change.txtIpt.gameObject));
        // Eleven backspaces erase the 11 letters, and three spaces leave a blank name, which the
        // client replaces with a random name.
        Type(new string('\b', 11) + "   ");
        Host.Tap(PathOf(change.okObject));
        Assert.True(Scenes.RunUntil(() => Global.UserData.name != "Bartholomew", 300), "no random name");
        // The random name must be one of the comma-separated entries of the language's randomName
        // string.
        Assert.Contains(Global.UserData.name, Lang.Get("randomName").Split(','));
        Assert.Equal(Global.UserData.name, (string)server.Journey.Load(uid)["user_data"]["name"]);
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }

    [Fact]
    public void TitleIsChosenFromTheAchievementsAndThePasswordShown()
    {
        JsonObject user = ReturningUser();
        user["user_data"]["achievements"] = new JsonArray(1, 2);
        server.Journey.Save(user);
        int uid = (int)user["user_data"]["uid"];
        UIMainview main = Home();
        Menu(main, "otherObject", "Icon1");
        UIMyInfoView info = Wait("UI_UIMyInfo").GetComponent<UIMyInfoView>();

        Host.Tap(PathOf(info.nickNameObject));
        UIChangeNickNameView titles = Wait("UI_UIChangeNickName").GetComponent<UIChangeNickNameView>();
        // The wait needs both title rows to exist, one for each of the two achievements set above.
        Assert.True(Scenes.RunUntil(() => titles.achievementObjects.Length == 2 && titles.achievementObjects.All(o => o != null), 300), "no titles");
        // Thirty extra frames let the rows finish setting up before their labels and checkboxes
        // are read.
        Scenes.RunUntil(() => false, 30);
        UIChooseNickName rookie = titles.achievementObjects[0].GetComponent<UIChooseNickName>();
        Assert.Equal("Rookie", rookie.nameLab.text);
        Assert.False(rookie.checkbox.isChecked);
        Host.Tap(PathOf(rookie.checkbox.gameObject));
        // Ticking the box changes title_id on the client at once; the server's copy is only
        // checked after the dialog closes.
        Assert.Equal(1, Global.UserData.title_id);
        Host.Tap(PathOf(titles.closeObject));
        Assert.True(Scenes.RunUntil(() => (int)server.Journey.Load(uid)["user_data"]["title_id"] == 1, 300), "title not sent");

        // The password, as the server keeps it, decrypted by the client.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMyInfo") != null, 300), "the profile does not come back");
        Host.Tap(PathOf(info.getPwdObject));
        Assert.True(Scenes.RunUntil(() => info.pwdLab.text != string.Empty, 300), "no password");
        // The password the client shows must equal the password field the server keeps for this
        // uid.
        Assert.Equal((string)server.Journey.Load(uid)["password"], info.pwdLab.text);
        Assert.False(info.getPwdObject.activeSelf);
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }
}
