/*
 * Drives the friends, mail and ranking screens of a returning user by taps and typed text, and
 * checks each result in two places: the client's Global state and the user's JSON as the
 * in-process server stores it. Small helpers put data on the server first: a second user on its
 * own device, mutual friend lists, mail and weekly scores. Every test writes this data before
 * calling Home, so the client starts from it. Every test ends by checking that
 * Engine.ExceptionCount has not grown past startExceptions.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Friends, mail and ranking, each from the home screen's menu of a user past the tutorial.
/// </summary>
public class SocialTests : GameTest
{
    /// <summary>
    /// A prefix for the active UI hierarchy; a window name and child path are appended to it to tap
    /// a spot that has no field to reach it by.
    /// </summary>
    const string Ui = "UI Root/Camera/Anchor/Active/";

    /// <summary>A second user past the tutorial on the server, on another device.</summary>
    JsonObject OtherUser(string name)
    {
        // The "N" format gives 32 hex digits with no hyphens, a device id made fresh on each call,
        // so FindByDevice below can only find the user created here.
        string device = System.Guid.NewGuid().ToString("N");
        // The user is created through the same createNew action the client sends; the uid argument
        // is "0" because no user exists yet for this device.
        server.Journey.Handle("other", "createNew", "0", "{\"device_id\":\"" + device + "\"}");
        JsonObject user = server.Journey.FindByDevice(device);
        // Step 8 puts the user past the tutorial, so this user's home screen has no tutorial
        // covers.
        user["user_data"]["tutorial"] = 8;
        user["user_data"]["name"] = name;
        server.Journey.Save(user);
        return user;
    }

    /// <summary>
    /// The uid as an int, the form it takes in the client's vo objects and in the stored friend
    /// lists, so the two can be compared directly.
    /// </summary>
    static int Uid(JsonObject user)
    {
        return (int)user["user_data"]["uid"];
    }

    [Fact]
    public void FriendRequestByIdReachesTheOthersMailAndAcceptingMakesBothFriends()
    {
        JsonObject me = ReturningUser();
        JsonObject bea = OtherUser("Bea");
        UIMainview main = Home();

        // Menu opens the friend menu and taps one of its icons; across these tests Icon1 opens the
        // friend list, Icon2 adding a friend, Icon3 mail and Icon4 ranking.
        Menu(main, "friendObject", "Icon2");
        Host.Tap(Ui + "UI_UIAddFriendList/idObject");
        UIAddFriendIDView search = Wait("UI_UIAddFriendID").GetComponent<UIAddFriendIDView>();
        Host.Tap(PathOf(search.idIpt.gameObject));
        Type("99x");
        // The condition is never true, so this runs exactly 30 frames; the return value is
        // ignored. It gives the input field time to take the typed text.
        Scenes.RunUntil(() => false, 30);
        // Typing "99x" leaves "99": the field drops the letter and keeps the digits.
        Assert.Equal("99", search.idIpt.text);    // digits only
        Host.Tap(PathOf(search.addObject));
        // No user on the server has id 99, so the search fails and reports it in an alert.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 300), "an unknown id is not reported");
        Assert.Equal(Lang.Get("alertInputIDError"), Active("UI_UIAlert").GetComponent<UIAlertView>().info);
        Host.Tap(PathOf(Active("UI_UIAlert").GetComponent<UIAlertView>().closeObject));

        // The field is cleared directly; typing alone would append Bea's uid to the "99" already
        // there.
        search.idIpt.text = string.Empty;
        Type(Uid(bea).ToString());
        Scenes.RunUntil(() => false, 30);
        Host.Tap(PathOf(search.addObject));
        UIApplyFriend apply = Wait("UI_UIApplyFriend").GetComponent<UIApplyFriend>();
        Assert.Equal("Bea", apply.vo.name);
        Host.Tap(PathOf(apply.okObject));
        // The request reaches Bea only as a stored mail, so the test polls her stored messages
        // rather than any client state.
        Assert.True(Scenes.RunUntil(() => Stored(bea)["messages"].AsArray().Count == 1, 300), "no request mail");
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UIApplyFriend") == null, 300), "the request stays");
        // Type 1 marks a friend request; the mail list checks the same value after Bea's start.
        Assert.Equal(1, (int)Stored(bea)["messages"][0]["msg_type"]);

        // Bea starts on her device: the request waits in her mail; accepting makes both friends.
        SystemInfo.deviceUniqueIdentifier = (string)bea["device_id"];
        // Home starts the client again, and it now runs as Bea because the device id was switched
        // on the line above.
        main = Home();
        Menu(main, "friendObject", "Icon3");
        Wait("UI_UIMail");
        UIMailChild child = Wait("UI_UIMailChild").GetComponent<UIMailChild>();
        Assert.Equal(1, child.vo.msg_type);
        Assert.Equal(Uid(me), child.vo.user_info.uid);
        Host.Tap(PathOf(child.gameObject));
        UIMailInfo info = Wait("UI_UIMailInfo").GetComponent<UIMailInfo>();
        Host.Tap(PathOf(info.okObject));
        // Both conditions are needed: the act shows the request reached the server, and the count
        // shows the reply reached the local friend list.
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/acceptForFriend") && Global.UserData.user_friend.Count == 1, 300), "not accepted");
        Assert.Equal(Uid(me), Global.UserData.user_friend[0].user_info.uid);
        Assert.Equal(new[] { Uid(me) }, Stored(bea)["friends"].AsArray().Select(f => (int)f));
        Assert.Equal(new[] { Uid(bea) }, Stored(me)["friends"].AsArray().Select(f => (int)f));
        // Accepting the request also removes it from Bea's stored mail.
        Assert.Empty(Stored(bea)["messages"].AsArray());
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }

    /// <summary>
    /// Overwrites each user's stored friend list with just the other user's uid. For example,
    /// MakeFriends(me, bea) leaves me with [bea's uid] and bea with [me's uid]. The stored copy is
    /// read again for each user, so only the uids of a and b are used. The u == a check compares
    /// references to choose the other user.
    /// </summary>
    void MakeFriends(JsonObject a, JsonObject b)
    {
        foreach (JsonObject u in new[] { a, b })
        {
            JsonObject stored = Stored(u);
            stored["friends"] = new JsonArray(Uid(u == a ? b : a));
            server.Journey.Save(stored);
        }
    }

    [Fact]
    public void FriendListShowsTheCountAndAFriendCanBeMessagedAndRemoved()
    {
        JsonObject me = ReturningUser();
        JsonObject bea = OtherUser("Bea");
        MakeFriends(me, bea);
        UIMainview main = Home();

        Menu(main, "friendObject", "Icon1");
        UIFriendListView list = Wait("UI_UIFriendList").GetComponent<UIFriendListView>();
        // The label reads count/limit: one friend of 99 here, and "0/99" after the removal below.
        Assert.Equal("1/99", list.transform.FindChild("titleObject/countContent/Label").GetComponent<UILabel>().text);
        Assert.False(list.noFriendTipsObject.activeSelf);
        UIUserFriend card = list.listObject.GetComponentInChildren<UIUserFriend>();
        Assert.Equal("Bea", card.nameLab.text);

        Host.Tap(PathOf(card.gameObject));
        UIFriendInfoView info = Wait("UI_UIFriendInfo").GetComponent<UIFriendInfoView>();
        Host.Tap(PathOf(info.sendMsgObject));
        UISendMessage send = Wait("UI_UISendMessage").GetComponent<UISendMessage>();
        Host.Tap(PathOf(send.txtIpt.gameObject));
        Type("Hello Bea");
        Host.Tap(PathOf(send.okObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIAlert") != null, 300), "no sent alert");
        Assert.Equal(Lang.Get("alertSendMessageSuccess"), Active("UI_UIAlert").GetComponent<UIAlertView>().info);
        // Bea had no mail before this, so the message just sent is at index 0.
        JsonNode mail = Stored(bea)["messages"][0];
        // Type 2 marks a message from a player; it carries the typed text and the sender's
        // user_data.
        Assert.Equal(2, (int)mail["msg_type"]);
        Assert.Equal("Hello Bea", (string)mail["msg_content"]);
        Assert.Equal(Uid(me), (int)mail["user_data"]["uid"]);
        Host.Tap(PathOf(Active("UI_UIAlert").GetComponent<UIAlertView>().closeObject));
        // Closing the success alert also closes the send pop-up.
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UISendMessage") == null, 120), "the message pop-up stays");

        Host.Tap(PathOf(info.deleteObject));
        UIConfirmView confirm = Wait("UI_UIConfirm").GetComponent<UIConfirmView>();
        Assert.Contains("Bea", confirm.info);
        Host.Tap(PathOf(confirm.okObject));
        // The no-friend tip appears once the list is empty, so it also shows that the list was
        // rebuilt after the removal.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIFriendInfo") == null && list.noFriendTipsObject.activeSelf, 300), "the friend stays");
        Assert.Empty(Global.UserData.user_friend);
        Assert.Equal("0/99", list.transform.FindChild("titleObject/countContent/Label").GetComponent<UILabel>().text);
        Assert.Empty(Stored(me)["friends"].AsArray());
        Assert.Empty(Stored(bea)["friends"].AsArray());
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }

    /// <summary>A mail in the user's stored list, by default from a player always on the server (catalog.json).</summary>
    void GiveMail(JsonObject user, int id, int type, int value, int rewardId = 0, string content = "", int from = 1)
    {
        // The server's own getOverviewInfo action, called as the receiving user, returns the
        // sender's profile in the form the client reads from a mail's user_data.
        string sender = server.Journey.Handle("user", "getOverviewInfo", Uid(user).ToString(), "{\"target_uid\":" + from + "}");
        JsonObject stored = Stored(user);
        // ??= creates the messages array when the stored user has none yet, so the first mail can
        // be added.
        JsonArray box = (JsonArray)(stored["messages"] ??= new JsonArray());
        // The mail's fields: its id, its type (the mail tabs sort on it), its value and an
        // optional reward item id. The time is a fixed text.
        box.Add(new JsonObject
        {
            ["msg_id"] = id, ["msg_type"] = type, ["msg_value"] = value, ["msg_reward_id"] = rewardId,
            ["msg_time"] = "2026-12-01 10:00", ["msg_content"] = content, ["user_data"] = JsonNode.Parse(sender)["data"]["user_data"].DeepClone()
        });
        // Nothing reaches the server's store until this save.
        server.Journey.Save(stored);
    }

    /// <summary>
    /// Returns null when the mail list is not active or has no row for that msg_id. Polling it
    /// shows both that a mail has appeared and that it has left the list.
    /// </summary>
    static UIMailChild MailChild(int id)
    {
        GameObject list = Active("UI_UIMailDragList");
        return list == null ? null : list.GetComponentsInChildren<UIMailChild>().FirstOrDefault(c => c.vo.msg_id == id);
    }

    [Fact]
    public void MailRewardsAreTakenFromTheServerAndLeaveTheList()
    {
        JsonObject me = ReturningUser();
        GiveMail(me, 1, 4, 2, 1021001, "For the new season");
        GiveMail(me, 2, 6, 3);
        GiveMail(me, 3, 6, 4);
        GiveMail(me, 4, 7, 3);
        UIMainview main = Home();

        Menu(main, "friendObject", "Icon3");
        UIMailView mail = Wait("UI_UIMail").GetComponent<UIMailView>();
        Assert.True(Scenes.RunUntil(() => MailChild(1) != null, 300), "no mail list");
        // Tab counts follow msg_type: two type-6 mails give "2", one type-4 mail gives "1", and
        // the type-1 count is hidden because no mail has that type.
        Assert.Equal("2", mail.cate6Object.transform.FindChild("Count").GetComponentInChildren<UILabel>().text);
        Assert.Equal("1", mail.cate4Object.transform.FindChild("Count").GetComponentInChildren<UILabel>().text);
        Assert.False(mail.cate1Object.transform.FindChild("Count").gameObject.activeSelf);

        // A system reward: its item, counted on the server and in the user's items.
        Host.Tap(PathOf(MailChild(1).gameObject));
        UIMailInfo info = Wait("UI_UIMailInfo").GetComponent<UIMailInfo>();
        Assert.Equal("For the new season", info.contentLab.text);
        Host.Tap(PathOf(info.okObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/getSystemReward"), 300), "no reward act");
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UIMailInfo") == null || !GameObject.Find("UI_UIMailInfo").activeInHierarchy, 300), "the mail stays open");
        // A count of 2 matches the mail's msg_value of 2 for item 1021001, both in the client and
        // on the server.
        Assert.Equal(2, Global.UserData.user_weapon.First(w => w.item_id == 1021001).item_count);
        Assert.Equal(2, (int)Stored(me)["item_data"].AsArray().First(i => (int)i["item_id"] == 1021001)["item_count"]);

        // A gift from a player who is not among the user's friends: its kind, 2000 coins, taken on the server.
        int coin = (int)Stored(me)["user_data"]["coin"];
        // Mail 4 is type 7 with value 3. The check below reads that value as 2000 coins; its
        // sender, player 1, is not a friend.
        Host.Tap(PathOf(MailChild(4).gameObject));
        info = Wait("UI_UIMailInfo").GetComponent<UIMailInfo>();
        Assert.Equal(Lang.Get("inMainFBGiftContent").Replace("%item%", Lang.Get("in2000Coin")), info.GetComponentInChildren<UIMAILFBGift>().contentLab.text);
        Host.Tap(PathOf(info.okObject));
        Assert.True(Scenes.RunUntil(() => (int)Stored(me)["user_data"]["coin"] == coin + 2000 && MailChild(4) == null, 300), "the gift is not taken");

        // The helper bonuses, all at once from their tab.
        Host.Tap(PathOf(mail.cate6Object));
        // One frame lets the tab switch rebuild the list before its rows are looked up.
        Engine.RunFrame();
        Assert.NotNull(MailChild(2));
        Host.Tap(PathOf(mail.allObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/getHelperBonusAll") && MailChild(2) == null && MailChild(3) == null, 300), "the bonuses stay");
        // 7 is the sum of the two helper bonuses' values, 3 + 4, both taken by one
        // getHelperBonusAll act.
        Assert.Equal(7, Global.UserData.common_ticket);
        Assert.Equal(7, (int)Stored(me)["user_data"]["common_ticket"]);
        // All four mails are gone from the server: the reward, the coin gift and both bonuses.
        Assert.Empty(Stored(me)["messages"].AsArray());
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }

    [Fact]
    public void MailIsRepliedToDeletedAndAllMarkedRead()
    {
        JsonObject me = ReturningUser();
        JsonObject bea = OtherUser("Bea");
        GiveMail(me, 1, 2, 0, 0, "Hi there", Uid(bea));
        GiveMail(me, 2, 3, 0, 0, "Maintenance tonight");
        GiveMail(me, 3, 2, 0, 0, "Still there?", Uid(bea));
        UIMainview main = Home();
        Menu(main, "friendObject", "Icon3");
        UIMailView mail = Wait("UI_UIMail").GetComponent<UIMailView>();
        Assert.True(Scenes.RunUntil(() => MailChild(3) != null, 300), "no mail list");

        // A message is answered through the message pop-up, to its sender's mail.
        Host.Tap(PathOf(MailChild(1).gameObject));
        UIMailInfo info = Wait("UI_UIMailInfo").GetComponent<UIMailInfo>();
        // For a type-2 message the OK button is labelled as a reply.
        Assert.Equal(Lang.Get("btnReply"), info.okObject.GetComponentInChildren<UILabel>().text);
        Host.Tap(PathOf(info.okObject));
        UISendMessage send = Wait("UI_UISendMessage").GetComponent<UISendMessage>();
        Assert.Equal("Bea", send.nameLab.text);
        Host.Tap(PathOf(send.txtIpt.gameObject));
        Type("Hi Bea");
        Host.Tap(PathOf(send.okObject));
        // Bea was created without messages, so her stored list may be absent until the reply
        // arrives; ?? avoids reading a null.
        Assert.True(Scenes.RunUntil(() => (Stored(bea)["messages"] ?? new JsonArray()).AsArray().Count == 1, 300), "no reply");
        Assert.Equal("Hi Bea", (string)Stored(bea)["messages"][0]["msg_content"]);
        Assert.True(Scenes.RunUntil(() => GameObject.Find("UI_UISendMessage") == null && MailChild(2) != null, 300), "the list does not come back");

        // A notice is deleted on the server.
        Host.Tap(PathOf(MailChild(2).gameObject));
        info = Wait("UI_UIMailInfo").GetComponent<UIMailInfo>();
        Assert.Equal("Maintenance tonight", info.contentLab.text);
        Host.Tap(PathOf(info.deleteObject));
        // The delete is checked on the server (mail 2 is missing there) and in the UI (the mail
        // window has closed).
        Assert.True(Scenes.RunUntil(() => Stored(me)["messages"].AsArray().All(m => (int)m["msg_id"] != 2) && Active("UI_UIMailInfo") == null, 300), "not deleted");

        // The rest is marked read, locally: the "all" tab lists new mail only.
        Host.Tap(PathOf(mail.allObject));
        Engine.RunFrame();
        // Marking all as read is kept in readMessage, a comma-separated list of message ids in the
        // local data.
        Assert.Contains("3", Global.UserData.local_data.readMessage.Split(','));
        // Mail 3 is no longer listed because it is now read.
        Assert.Null(MailChild(3));
        // Count + 1 == 3 means the server still holds two mails, 1 and 3: marking mail read does
        // not delete it on the server.
        Assert.Equal(3, Stored(me)["messages"].AsArray().Count + 1);
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }

    /// <summary>
    /// Sets the weekly score the server ranks players by.
    /// </summary>
    void Score(JsonObject user, int score)
    {
        JsonObject stored = Stored(user);
        stored["weekly_score"] = score;
        server.Journey.Save(stored);
    }

    [Fact]
    public void RankingListsAllPlayersAndFriendsAndOpensAPlayersHero()
    {
        JsonObject me = ReturningUser();
        JsonObject ann = OtherUser("Ann"), bea = OtherUser("Bea"), cid = OtherUser("Cid");
        Score(ann, 500);
        Score(bea, 300);
        Score(me, 200);
        Score(cid, 100);
        MakeFriends(me, cid);
        UIMainview main = Home();

        Menu(main, "friendObject", "Icon4");
        UIRankingView ranking = Wait("UI_UIRanking").GetComponent<UIRankingView>();
        // Four rows are expected: Ann, Bea, Cid and the user. Up to 600 frames are allowed for the
        // ranking to load.
        Assert.True(Scenes.RunUntil(() => ranking.dragList1Object.GetComponentsInChildren<UIUserRanking>().Length == 4, 600), "no ranking rows");
        Assert.Contains("user/getAllRankingInfo", server.Acts);
        UIUserRanking[] rows = ranking.dragList1Object.GetComponentsInChildren<UIUserRanking>();
        // The rows under parents named UITop are the two highest scores, Ann with 500 and Bea with
        // 300. They are sorted by name so that their order on screen does not matter.
        Assert.Equal(new[] { "Ann", "Bea" }, rows.Where(r => r.transform.parent.name.StartsWith("UITop")).Select(r => r.nameLab.text).OrderBy(n => n));
        UIUserRanking mine = rows.Single(r => r.vo.user_info.uid == Uid(me));
        // Two higher scores, 500 and 300, put the user's 200 third.
        Assert.Equal("3", mine.numberLab.text);
        Assert.True(mine.myIconObject.activeSelf);

        // Friends: the user and the friend who scored, ranked among themselves.
        Host.Tap(PathOf(ranking.btn2Object));
        // Only rows with a vo count, since the friend list can show rows without a player. The two
        // are the user and Cid, the only friend with a score.
        Assert.True(Scenes.RunUntil(() => ranking.dragList2Object.activeSelf && ranking.dragList2Object.GetComponentsInChildren<UIUserRanking>().Count(r => r.vo != null) == 2, 300), "no friend ranking");
        // Ordered by rank, the user with 200 comes before Cid with 100.
        Assert.Equal(new[] { Uid(me), Uid(cid) }, Global.FriendRanking.OrderBy(f => f.rank).Select(f => f.user_info.uid));

        // The first place opens that player's hero.
        Host.Tap(PathOf(ranking.btn1Object));
        Engine.RunFrame();
        // UITop1 holds first place, Ann with 500, so its button opens her hero.
        Host.Tap(PathOf(ranking.dragList1Object) + "/UITop1/Button");
        UIHeroView hero = Wait("UI_UIHero").GetComponent<UIHeroView>();
        Assert.Equal(Uid(ann), hero.vo.uid);
        Assert.Equal("Ann", hero.nameLab.text);
        // The ranking window is hidden while the hero screen is open.
        Assert.False(ranking.gameObject.activeSelf);
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }

    [Fact]
    public void GiftsFromAFriendAreShownAndTakenAllAtOnce()
    {
        JsonObject me = ReturningUser();
        JsonObject bea = OtherUser("Bea");
        MakeFriends(me, bea);
        GiveMail(me, 1, 7, 2, 0, "", Uid(bea));
        GiveMail(me, 2, 7, 1, 0, "", Uid(bea));
        // Energy is read before the client starts, so the gain below is measured against the
        // stored value.
        int energy = (int)Stored(me)["user_data"]["energy"];
        UIMainview main = Home();
        Menu(main, "friendObject", "Icon3");
        UIMailView mail = Wait("UI_UIMail").GetComponent<UIMailView>();
        // Tab 7 lists gift mails; both of Bea's gifts are type 7.
        Host.Tap(PathOf(mail.cate7Object));
        Assert.True(Scenes.RunUntil(() => MailChild(1) != null && MailChild(2) != null, 300), "no gifts");

        Host.Tap(PathOf(MailChild(1).gameObject));
        UIMAILFBGift gift = Wait("UI_UIMailFBGift").GetComponent<UIMAILFBGift>();
        // Mail 1 has value 2, which the gift text shows as a friend ticket.
        Assert.Equal(Lang.Get("inMainFBGiftContent").Replace("%item%", Lang.Get("inFriendTicket")), gift.contentLab.text);
        Host.Tap(PathOf(Active("UI_UIMailInfo").GetComponent<UIMailInfo>().closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMailInfo") == null, 120), "the gift stays open");

        // After a gift the bulk button comes back only with the tab chosen anew.
        Assert.False(mail.allObject.activeSelf);
        // Switching to another tab and back to tab 7 brings back the bulk button that was hidden
        // after the single gift was viewed.
        Host.Tap(PathOf(mail.cate0Object));
        Host.Tap(PathOf(mail.cate7Object));
        Host.Tap(PathOf(mail.allObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/getFBGiftAll") && MailChild(1) == null, 300), "the gifts stay");
        // After both gifts are taken at once the user has one common ticket, and the stored energy
        // is one above its value before the start.
        Assert.Equal(1, Global.UserData.common_ticket);
        Assert.Equal(energy + 1, (int)Stored(me)["user_data"]["energy"]);
        Assert.Empty(Stored(me)["messages"].AsArray());
        Assert.Equal(startExceptions, Engine.ExceptionCount);
    }
}
