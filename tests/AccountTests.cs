/*
 * Drives the game's "Other" menu through taps and typed text, then checks three places. It checks
 * the local settings file on disk, Global.UserData after a reload, and the users the test server
 * stores. Most tests open on the Other screen or a returning user's home, act, wait on
 * Scenes.RunUntil with a frame budget, and then assert. Language and the device id are
 * process-wide, so a test that changes them sets them back.
 */
using Play;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The "Other" menu: sound, language, moving and deleting the account, reload.
/// </summary>
public class AccountTests : GameTest
{
    /// <summary>
    /// Searches every folder under the persistent data path; Single throws on zero or several
    /// matches, so a stray second save fails the test instead of being read.
    /// </summary>
    static string LocalData()
    {
        return File.ReadAllText(Directory.GetFiles(Application.persistentDataPath, "LocalData*", SearchOption.AllDirectories).Single());
    }

    [Fact]
    public void SoundSwitchesAreSavedLocallyAndKeptOverAReload()
    {
        UIOtherView other = Other();
        Host.Tap(PathOf(other.item3Object));
        UIAudioView audio = Wait("UI_UIAudio").GetComponent<UIAudioView>();
        Assert.Equal("ON", audio.mainLab.text);
        Host.Tap(PathOf(audio.mainObject));
        Host.Tap(PathOf(audio.soundObject));
        Assert.Equal("OFF", audio.mainLab.text);
        Assert.Equal("OFF", audio.soundLab.text);
        Host.Tap(PathOf(audio.closeObject));
        // The file is read only after the sound screen has gone, so the check sees what closing it
        // left on disk.
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UIAudio") == null, 120), "the sound screen stays");
        JsonNode saved = JsonNode.Parse(LocalData());
        // Off is stored as 0, matching the OFF labels above.
        Assert.Equal(0, (int)saved["openMainMusic"]);
        Assert.Equal(0, (int)saved["openSoundEffect"]);

        // Reload (item 7): the start reads the settings back.
        Host.Tap(PathOf(other.item7Object));
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UIOther") == null, 60), "no reload");
        // Running back home after the reload lets the assertions below see the settings as the
        // start re-read them.
        Home();
        Assert.Equal(0, Global.UserData.local_data.openMainMusic);
        Assert.Equal(0, Global.UserData.local_data.openSoundEffect);
    }

    [Fact]
    public void LanguageViewSwitchesTheTextTableAndSavesTheChoice()
    {
        ReturningUser();
        Home();
        // No file opens the language view: it is added as the controller adds its screens.
        UILanguageView language = UIGameRoot.Add("UI/UILanguage").GetComponent<UILanguageView>();
        language.Open();
        try
        {
            Host.Tap(PathOf(language.item2Object));
            Assert.Equal(Lang.Language.CN, Lang.CurrentLang);
            Assert.Equal("邮件", Lang.Get("TitleMail"));
            // The choice is on disk while the view is still open, before the wait for it to close.
            Assert.Equal("CN", (string)JsonNode.Parse(LocalData())["language"]);
            Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UILanguage") == null, 120), "the language view stays");

            // The first view removed itself, so a new one is added and opened for the switch back.
            language = UIGameRoot.Add("UI/UILanguage").GetComponent<UILanguageView>();
            language.Open();
            Host.Tap(PathOf(language.item1Object));
            Assert.Equal("Mail", Lang.Get("TitleMail"));
            Assert.Equal("EN", (string)JsonNode.Parse(LocalData())["language"]);
        }
        finally
        {
            // Restores English even when an assertion fails, so later tests do not read the other
            // language's text.
            Lang.CurrentLang = Lang.Language.EN;
        }
        // Compared with the count taken at the start rather than zero.
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }

    [Fact]
    public void AccountMovesToThisDeviceWithItsIdAndPassword()
    {
        string device = SystemInfo.deviceUniqueIdentifier;
        // The returning user is saved under another device id so that it is not this device's
        // account; the real id is restored before the Other screen opens.
        SystemInfo.deviceUniqueIdentifier = "old-device";
        JsonObject old = ReturningUser();
        old["password"] = "pw42";
        server.Journey.Save(old);
        SystemInfo.deviceUniqueIdentifier = device;
        int oldUid = (int)old["user_data"]["uid"];

        UIOtherView other = Other();
        JsonObject current = server.Journey.FindByDevice(device);
        Host.Tap(PathOf(other.item5Object));
        UIChangeDevice change = Wait("UI_UIChangeDevice").GetComponent<UIChangeDevice>();
        Host.Tap(PathOf(change.uidIpt.gameObject));
        Type(oldUid.ToString());
        Host.Tap(PathOf(change.pwdIpt.gameObject));
        Type("wrong");
        Host.Tap(PathOf(change.chagneObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 300), "no refusal");
        Assert.Equal(Lang.Get("alertChangeDeviceError"), Active("UI_UIAlert").GetComponent<UIAlertView>().info);
        Host.Tap(PathOf(Active("UI_UIAlert").GetComponent<UIAlertView>().closeObject));

        // The field still holds the rejected text; emptying it leaves only the right password
        // typed after it.
        change.pwdIpt.text = string.Empty;
        Type("pw42");
        Host.Tap(PathOf(change.chagneObject));
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UIChangeDevice") == null, 300), "no reload");
        Home();
        Assert.Equal(oldUid, Global.UserData.uid);
        // The moved account now carries this device's id, while the account that was on this
        // device keeps none.
        Assert.Equal(device, (string)server.Journey.Load(oldUid)["device_id"]);
        Assert.Equal(string.Empty, (string)server.Journey.Load((int)current["user_data"]["uid"])["device_id"]);
    }

    [Fact]
    public void DeletedAccountIsGoneAndTheReloadStartsANewUser()
    {
        UIOtherView other = Other();
        // A second user is made through the server's own handler and befriended both ways, so the
        // delete must also clear the friend's list.
        JsonObject friend = JsonNode.Parse(server.Journey.Handle("other", "createNew", "0", "{\"device_id\":\"friend-device\"}"))["data"].AsObject();
        JsonObject stored = server.Journey.FindByDevice("friend-device"), mine = server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier);
        stored["friends"] = new JsonArray((int)mine["user_data"]["uid"]);
        mine["friends"] = new JsonArray((int)friend["user_data"]["uid"]);
        server.Journey.Save(stored);
        server.Journey.Save(mine);
        // Cleared so the wait below sees only the createNew sent after the delete.
        server.Acts.Clear();
        Host.Tap(PathOf(other.item6Object));
        UIConfirmView confirm = Wait("UI_UIConfirm").GetComponent<UIConfirmView>();
        Assert.Equal(Lang.Get("confirmDeleteAccount"), confirm.info);
        Assert.Equal(Lang.Get("btnOK"), confirm.okObject.GetComponentInChildren<UILabel>().text);
        Host.Tap(PathOf(confirm.okObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("other/createNew"), 900), "no new user");
        // The user's state is gone: the device's user is a new one (createNew takes the next free uid).
        JsonObject fresh = server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier);
        Assert.Equal(1, (int)fresh["user_data"]["tutorial"]);
        Assert.Equal(1000, (int)fresh["user_data"]["coin"]);
        // Two users remain: the friend and the new one, with the deleted user gone.
        Assert.Equal(2, server.Journey.AllUsers().Count());
        Assert.Empty(server.Journey.FindByDevice("friend-device")["friends"].AsArray());
        Assert.True(Scenes.RunUntil(() => Global.UserData.tutorial == 1 && Global.UserData.coin == 1000, 900), "the new user is not loaded");
    }
}
