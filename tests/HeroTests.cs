/*
 * Drives the game from its Entrance scene against a local server whose stored user record
 * (server.Journey) is seeded and saved before the client starts. The tests tap scene paths and
 * then check three things: what the client holds in Global.UserData, what the server persisted
 * (read back through Stored), and which requests were sent (server.Acts). HeroUser, EvolveUser and
 * FollowerUser each build on the one before, so item and follower indexes stay stable across
 * tests. OpenFromMenu and View reach and fetch screens. Each test ends by requiring that the
 * engine raised no exceptions.
 */
using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Hero, equipment, items and followers, each opened from the home screen's menu
/// through the game's own code from its Entrance scene.
/// </summary>
public class HeroTests : GameTest
{
    /// <summary>
    /// Scene path of the home screen's menu panel; OpenFromMenu appends icon names to it, so a
    /// change in that hierarchy breaks every menu test at once.
    /// </summary>
    const string MenuPath = "UI Root/Camera/Anchor/Active/UI_UIMain/UI_UIMenu";

    /// <summary>A returning user playing the Archer, who also owns the SwordMan and his weapon at +2,
    /// and a second princess outfit.</summary>
    JsonObject HeroUser()
    {
        JsonObject user = ReturningUser();
        // The played hero is 1002 (the Archer); the SwordMan's weapon therefore belongs to a hero
        // other than the one shown.
        user["user_data"]["hero_id"] = 1002;
        // Both heroes are owned. That is what lets the SwordMan's weapon be equipped;
        // AWeaponOfAHeroNotOwned removes 1001 to get the refusal instead.
        user["user_hero"] = JsonNode.Parse("[{\"hero_id\":1001,\"hero_skill_level\":1},{\"hero_id\":1002,\"hero_skill_level\":1}]");
        // Keep this order: EvolveUser replaces index 0 and the evolve and sell tests read
        // Stored()["item_data"][0] as the SwordMan's weapon 1011001.
        user["item_data"] = JsonNode.Parse("[" + Item(1011001, 2, 1) + "," + Item(1021001, 0, 1) + "," + Item(2011001, 0, 1) + ","
            + Item(3011001, 0, 1) + "," + Item(3011002, 0, 1) + "]");
        // Worn: weapon 1021001 and outfit 3011002, leaving 3011001 as the spare outfit the
        // princess test equips.
        user["user_equiped"] = JsonNode.Parse("{\"weapon_id\":1021001,\"acce_id\":2011001,\"princess_id\":3011002}");
        // Callers that change the returned object afterwards must call Save again, as
        // AWeaponOfAHeroNotOwned and EvolveUser do.
        server.Journey.Save(user);
        return user;
    }

    /// <summary>
    /// Builds one item as JSON text with exp, point and max_flg fixed at 0; EvolveUser edits
    /// max_flg by replacing that exact substring.
    /// </summary>
    static string Item(int id, int level, int count)
    {
        return "{\"item_id\":" + id + ",\"item_level\":" + level + ",\"item_count\":" + count + ",\"item_exp\":0,\"item_point\":0,\"max_flg\":0}";
    }

    JsonObject Stored()
    {
        // The server's persisted copy for this machine's device id, so assertions on it test what
        // was saved rather than what the client shows.
        return server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>Opens the menu from the home screen, one of its main icons and an icon of that group.</summary>
    void OpenFromMenu(int mainIcon, string group, int icon)
    {
        UIMainview main = StartToAreaMap();
        // The area map settles with the special-event reply, which lifts the home screen's cover.
        Assert.True(Scenes.RunUntil(() => !main.coverObject.activeSelf, 300), "the home screen stays covered");
        // Opens the menu panel; the single frame after it lets the panel activate before its icons
        // are looked up.
        Host.Tap(PathOf(main.mainObject));
        Engine.RunFrame();
        // Host.Tap's result is asserted because a wrong icon number would otherwise fail silently.
        // For example, mainIcon 1 taps MenuPath + "/mainIcon1Object".
        Assert.True(Host.Tap(MenuPath + "/mainIcon" + mainIcon + "Object"));
        Engine.RunFrame();
        // Group plus icon picks the screen. With "infoObject", icon 1 gives the hero screen, 2
        // evolve and 3 sell in these tests.
        Assert.True(Host.Tap(MenuPath + "/" + group + "/Icon" + icon));
        // The predicate is never true, so this simply runs 30 frames to let the chosen screen
        // load.
        Scenes.RunUntil(() => false, 30);
    }

    /// <summary>
    /// Fails the test when no active object has the name. If the object lacks the component,
    /// GetComponent returns null.
    /// </summary>
    static T View<T>(string name) where T : Component
    {
        GameObject go = Active(name);
        Assert.True(go != null, "no " + name);
        return go.GetComponent<T>();
    }

    [Fact]
    public void OwnHeroFromTheMenuShowsTheProfileAndTheValueBreakdown()
    {
        HeroUser();
        OpenFromMenu(1, "infoObject", 1);

        UIHeroView hero = View<UIHeroView>("UI_UIHero");
        // Level 9 with 0 of the level-9 experience, AP 20 and HP 105 all come from the seeded
        // returning user with the Archer's weapon worn.
        Assert.Equal("9", hero.levelLab.text);
        Assert.Equal("0/" + GameConfig.GetLevelingByLevel(9).Xp, hero.expLab.text);
        Assert.Equal("20", hero.apLab.text);
        Assert.Equal("105", hero.hpLab.text);
        // The hero model is loaded over several frames; its name carries the played hero id.
        Assert.True(Scenes.RunUntil(() => hero.heroObject.transform.childCount > 0, 60), "no hero model");
        Assert.Equal("Hero_1002", hero.heroObject.transform.GetChild(0).name);

        // The breakdown: level, equipment, then each max bonus, adding up to the totals.
        Host.Tap(PathOf(hero.heroBtnObject));
        Engine.RunFrame();
        UIValueInfoView info = View<UIValueInfoView>("UI_UIValueInfo");
        Assert.Equal("20", info.totalAPLab.text);
        UIValueInfoChild[] rows = info.contentObject.GetComponentsInChildren<UIValueInfoChild>();
        // Two fixed rows plus one per equipment value. Their AP and HP must sum to the totals
        // shown, 20 and 105.
        Assert.Equal(2 + Global.UserData.user_value.equipment_value.Count, rows.Length);
        Assert.Equal(20, rows.Sum(r => r.ap));
        Assert.Equal(105, rows.Sum(r => r.hp));
        Host.Tap(PathOf(info.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIValueInfo") == null, 60), "the breakdown stays");

        // Nothing changed: no changeWeapon on close, and the home screen comes back.
        Host.Tap(PathOf(hero.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null, 60), "no home screen");
        Assert.DoesNotContain("user/changeWeapon", server.Acts);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EquippingAWeaponChangesHeroAndApAndIsSentOnClose()
    {
        HeroUser();
        OpenFromMenu(1, "infoObject", 1);
        UIHeroView hero = View<UIHeroView>("UI_UIHero");

        // The equipment widget inside the hero side of the profile opens the equipment screen.
        Host.Tap(PathOf(hero.heroInfoObject) + "/Equipment/UI_UIUserEquipment");
        // The equipment list is ready only once the loading overlay is gone.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIEquipment") != null && GUIController.Instance.loadingObject == null, 60), "no equipment screen");
        UIEquipmentView equip = View<UIEquipmentView>("UI_UIEquipment");
        // The first page is the SwordMan's: his weapon at +2 (AP 20) against the Archer's (AP 10).
        GameObject sword = equip.weaponsObjectList[0][0];
        // The first entry of the first page must be the SwordMan's weapon, or the +10 and AP
        // checks below do not apply.
        Assert.Equal(1011001, sword.GetComponent<UIUserWeapon>().vo.item_id);
        Host.Tap(PathOf(sword) + "/btnObject");
        // Against the Archer's AP 10, the weapon at +2 gives AP 20, a difference of +10.
        Assert.Equal("+10", equip.info3Lab.text);
        Host.Tap(PathOf(equip.equipBtnObject));
        Host.Tap(PathOf(equip.closeObject));
        Scenes.RunUntil(() => false, 30);
        // Base AP is 20 − 10 = 10; with the sword's 20 it becomes 30. Equipping another hero's
        // weapon also switches the played hero to 1001.
        Assert.Equal("30", hero.apLab.text);
        Assert.Equal(1001, Global.UserData.hero_id);

        // The change is sent only when the hero screen closes, not when equipping.
        Host.Tap(PathOf(hero.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null, 120), "no home screen");
        Assert.Contains("user/changeWeapon", server.Acts);
        JsonObject user = Stored();
        Assert.Equal(1011001, (int)user["user_equiped"]["weapon_id"]);
        Assert.Equal(1001, (int)user["user_data"]["hero_id"]);
        Assert.Equal(30, (int)user["chara_basic_value"]["ap_total"]);
        // ap_equiped holds only the weapon's share, 20 of the total 30.
        Assert.Equal(20, (int)user["chara_basic_value"]["ap_equiped"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ThePrincessSideEquipsAnOutfitWhichIsSentOnClose()
    {
        HeroUser();
        OpenFromMenu(1, "infoObject", 1);
        UIHeroView hero = View<UIHeroView>("UI_UIHero");
        // typeObject toggles the profile from the hero side to the princess side.
        Host.Tap(PathOf(hero.typeObject));
        Assert.True(hero.princessInfoObject.activeSelf);
        Assert.False(hero.heroInfoObject.activeSelf);

        Host.Tap(PathOf(hero.princessInfoObject) + "/Equipment/UI_UIUserEquipment");
        Assert.True(Scenes.RunUntil(() => Active("UI_UIEquipment") != null && GUIController.Instance.loadingObject == null, 60), "no equipment screen");
        UIEquipmentView equip = View<UIEquipmentView>("UI_UIEquipment");
        // One page, the outfits: the one worn (3011002) and the other (3011001).
        Assert.Single(equip.weaponsObjectList);
        Assert.Equal(2, equip.weaponsObjectList[0].Length);
        Host.Tap(PathOf(equip.weaponsObjectList[0][0]) + "/btnObject");
        Host.Tap(PathOf(equip.equipBtnObject));
        // Equipping updates the client's worn outfit at once; the server hears of it only on
        // close.
        Assert.Equal(3011001, Global.UserData.user_equiped.princess_id);
        Host.Tap(PathOf(equip.closeObject));
        Scenes.RunUntil(() => false, 30);
        // The princess side's equipment widget now names the newly worn outfit.
        Assert.Equal("Princess Rose", hero.princessInfoObject.transform.FindChild("Equipment/UI_UIUserEquipment").GetComponent<UIUserEquipment>().nameLab.text);

        Host.Tap(PathOf(hero.closeObject));
        // Both conditions are awaited because the request and the home screen may arrive in either
        // order.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && server.Acts.Contains("user/changeWeapon"), 120), "not sent");
        Assert.Equal(3011001, (int)Stored()["user_equiped"]["princess_id"]);
        // The weapon must stay as it was when only the outfit changes.
        Assert.Equal(1021001, (int)Stored()["user_equiped"]["weapon_id"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AWeaponOfAHeroNotOwnedIsNotEquippedAndOffersTheSummon()
    {
        JsonObject user = HeroUser();
        // Only the Archer is owned now, and the record is saved again so the server answers with
        // it.
        user["user_hero"] = JsonNode.Parse("[{\"hero_id\":1002,\"hero_skill_level\":1}]");
        server.Journey.Save(user);
        OpenFromMenu(1, "infoObject", 1);
        Host.Tap(PathOf(View<UIHeroView>("UI_UIHero").heroInfoObject) + "/Equipment/UI_UIUserEquipment");
        Assert.True(Scenes.RunUntil(() => Active("UI_UIEquipment") != null && GUIController.Instance.loadingObject == null, 60), "no equipment screen");
        UIEquipmentView equip = View<UIEquipmentView>("UI_UIEquipment");

        // The SwordMan's weapon, without the SwordMan: nothing changes, the summon is offered.
        Host.Tap(PathOf(equip.weaponsObjectList[0][0]) + "/btnObject");
        Host.Tap(PathOf(equip.equipBtnObject));
        UIConfirmView confirm = View<UIConfirmView>("UI_UIConfirm");
        Assert.Equal(Lang.Get("confirmNoMemberAndGotoGacha"), confirm.info);
        // Refusing leaves both the worn weapon and the played hero untouched.
        Assert.Equal(1021001, Global.UserData.user_equiped.weapon_id);
        Assert.Equal(1002, Global.UserData.hero_id);

        // Accepting the summon offer closes the equipment and hero screens and opens the gacha,
        // still without any changeWeapon.
        Host.Tap(PathOf(confirm.okObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIGacha") != null, 60), "no summon screen");
        Assert.Null(Active("UI_UIEquipment"));
        Assert.Null(Active("UI_UIHero"));
        Assert.DoesNotContain("user/changeWeapon", server.Acts);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>Evolve from the menu: the SwordMan's weapon (ready to evolve, 6 copies) with count copies of
    /// itself chosen in the item pop-up.</summary>
    UIEvolveView ChooseEvolveCopies(int count)
    {
        // Icon 2 of the info group opens the evolve screen.
        OpenFromMenu(1, "infoObject", 2);
        UIEvolveView evolve = View<UIEvolveView>("UI_UIEvolve");
        Host.Tap(PathOf(evolve.weaponsObjectList[0][0]) + "/btnObject");
        // After the weapon is chosen, the evolve button opens the list of material copies.
        Host.Tap(PathOf(evolve.btnObject));
        Engine.RunFrame();
        Assert.True(Host.Tap(PathOf(evolve.stuffContentObject) + "/UI_UIWeaponDrag/UI_UIUserStuffWeapon/btnObject"));
        UIStuffInfoView stuff = View<UIStuffInfoView>("UI_UIStuffInfo");
        // The pop-up starts with one copy chosen, so count − 1 taps reach count; for count 5 that
        // is four taps.
        for (int i = 1; i < count; i++)
            Host.Tap(PathOf(stuff.addtionObject));
        Assert.Equal(count.ToString(), stuff.chooseCountLab.text);
        Host.Tap(PathOf(stuff.okObject));
        // Closing the pop-up applies the choice; a full 100 points then opens the confirm by
        // itself.
        Scenes.RunUntil(() => Active("UI_UIStuffInfo") == null, 60);
        return evolve;
    }

    JsonObject EvolveUser()
    {
        JsonObject user = HeroUser();
        // Six copies at level 0 with max_flg 1 make the weapon ready to evolve. The Replace
        // depends on Item's exact text.
        user["item_data"][0] = JsonNode.Parse(Item(1011001, 0, 6).Replace("\"max_flg\":0", "\"max_flg\":1"));
        server.Journey.Save(user);
        return user;
    }

    [Fact]
    public void EvolvingAWeaponSpendsCopiesAndCoinsRaisesItsLevelAndOffersToEquipIt()
    {
        EvolveUser();
        // Five copies of the weapon itself: 5 x 2 x SelfPoint 10 reach EvolvePoint1 100, so the confirm opens.
        ChooseEvolveCopies(5);
        UIEvolveConfirm confirm = View<UIEvolveConfirm>("UI_UIEvolveConfirm");
        Assert.Equal("100/100", confirm.ptLab.text);
        // The coin cost is per copy, so it grows with the number of copies rather than with the
        // points.
        Assert.Equal("1500", confirm.countLab.text);   // 5 x EvolveCost1 300

        Host.Tap(PathOf(confirm.okObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIPopupAnimation") != null, 60), "no power-up pop-up");
        UserWeaponVO weapon = Global.UserData.GetUserWeaponById(1011001);
        // Level 0 becomes 1 and five of the six copies are consumed, leaving one.
        Assert.Equal(1, weapon.item_level);
        Assert.Equal(1, weapon.item_count);
        // 3456 is the seeded returning user's coin count, less the 1500 cost.
        Assert.Equal(3456 - 1500, Global.UserData.coin);
        UILabel level = View<UIPopupAnimationView>("UI_UIPopupAnimation").levelLab;
        // The pop-up animates, so the level label shows "+1" only after some frames.
        Assert.True(Scenes.RunUntil(() => level.gameObject.activeInHierarchy && level.text == "+1", 300), "the new level is not shown");
        JsonNode stored = Stored()["item_data"][0];
        Assert.Equal(1, (int)stored["item_level"]);
        Assert.Equal(1, (int)stored["item_count"]);
        // The evolved weapon is no longer flagged as ready to evolve.
        Assert.Equal(0, (int)stored["max_flg"]);
        Assert.Equal(3456 - 1500, (int)Stored()["user_data"]["coin"]);

        // Closing the pop-up offers to equip the evolved weapon, which is sent at once.
        Host.Tap(PathOf(Active("UI_UIPopupAnimation").GetComponent<UIPopupAnimationView>().closeObject));
        // Closing the power-up pop-up leads to the equip offer.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIEquipConfirm") != null, 120), "no equip confirm");
        Host.Tap(PathOf(View<UIEquipConfirm>("UI_UIEquipConfirm").okObject));
        // Unlike the hero screen, this equip is sent at once.
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/changeWeapon") && GUIController.Instance.loadingObject == null, 120), "not equipped");
        Assert.Equal(1011001, (int)Stored()["user_equiped"]["weapon_id"]);
        Assert.Equal(15, (int)Stored()["chara_basic_value"]["ap_equiped"]);   // Effect1 of the weapon
        Assert.Equal(1011001, Global.UserData.user_equiped.weapon_id);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EvolveCostsCoinsPerCopyAndIsRefusedWhenCoinsAreShort()
    {
        EvolveUser();
        // Three copies: 60 of 100 points, no level; the confirm is opened by the evolve button.
        UIEvolveView evolve = ChooseEvolveCopies(3);
        // 3 × 2 × 10 = 60 points is short of 100, so the confirm does not open by itself.
        Assert.Null(Active("UI_UIEvolveConfirm"));
        Assert.Equal("60/100", evolve.ptLab.text);
        // 3 copies × 300 = 900 coins.
        Assert.Equal("900", evolve.priceLab.text);
        Host.Tap(PathOf(evolve.btnObject));
        UIEvolveConfirm confirm = View<UIEvolveConfirm>("UI_UIEvolveConfirm");

        // The server holds fewer coins than the client knows: it refuses with 1015, nothing changes.
        JsonObject user = Stored();
        // Only the server's record drops below 900; the client still believes it has 3456 and
        // sends the request.
        user["user_data"]["coin"] = 899;
        server.Journey.Save(user);
        Host.Tap(PathOf(confirm.okObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/upgradeItem") && GUIController.Instance.loadingObject == null, 60), "not sent");
        // A refused request leaves the stored and client counts at six copies with no points, and
        // the confirm open.
        Assert.Equal(6, (int)Stored()["item_data"][0]["item_count"]);
        Assert.Equal(0, (int)Stored()["item_data"][0]["item_point"]);
        Assert.Equal(6, Global.UserData.GetUserWeaponById(1011001).item_count);
        Assert.NotNull(Active("UI_UIEvolveConfirm"));

        // With the coins there, the points are kept toward the next level and 900 coins are taken.
        user["user_data"]["coin"] = 900;
        server.Journey.Save(user);
        Host.Tap(PathOf(confirm.okObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIEvolveConfirm") == null, 60), "the confirm stays");
        Assert.Equal(0, (int)Stored()["user_data"]["coin"]);
        // The 60 points are kept toward level 1 and three of the six copies remain.
        Assert.Equal(60, (int)Stored()["item_data"][0]["item_point"]);
        Assert.Equal(3, (int)Stored()["item_data"][0]["item_count"]);
        Assert.Equal(60, Global.UserData.GetUserWeaponById(1011001).item_point);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SellingTheLowItemsOfAPageKeepsOneCopyAndPaysTheirPrice()
    {
        EvolveUser();
        // Icon 3 of the info group opens the sell screen.
        OpenFromMenu(1, "infoObject", 3);
        UISellItemView sell = View<UISellItemView>("UI_UISellItem");

        // The weapon's pop-up: a drag of 80 pixels, two fifths of its slider, picks two of its five spare copies.
        Host.Tap(PathOf(sell.weaponContentObject.GetComponentInChildren<UIUserSellWeapon>().btnObject));
        UISellItemPop pop = View<UISellItemPop>("UI_UISellItemPop");
        Host.Drag(PathOf(pop.slider.gameObject), 80, 0);
        // Two copies × SoldPrice 100 = 200.
        Assert.Equal("200", pop.totalLab.text);
        Host.Tap(PathOf(pop.okObject));
        Assert.Equal("+200", sell.addNumberLab.text);
        Host.Tap(PathOf(sell.sellObject));
        Host.Tap(PathOf(View<UISellConfirmPop>("UI_UISellConfirmPop").okObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/sellItem") && GUIController.Instance.loadingObject == null, 60), "not sold");
        // 6 − 2 = 4 copies remain after the first sale.
        Assert.Equal(4, (int)Stored()["item_data"][0]["item_count"]);
        Assert.Equal(3456 + 200, Global.UserData.coin);
        // Clearing Acts lets the next wait see the second sellItem rather than the first.
        server.Acts.Clear();
        // Runs 30 frames so the sell screen settles before the next tap.
        Scenes.RunUntil(() => false, 30);

        // "Choose low" takes every item of rarity 2 or less on the page but one copy: 3 x SoldPrice 100.
        Host.Tap(PathOf(sell.chooseObject));
        // Four copies remain and one is kept, so 3 × 100 = 300.
        Assert.Equal("+300", sell.addNumberLab.text);
        Host.Tap(PathOf(sell.sellObject));
        UISellConfirmPop confirm = View<UISellConfirmPop>("UI_UISellConfirmPop");
        Host.Tap(PathOf(confirm.okObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/sellItem") && GUIController.Instance.loadingObject == null, 60), "not sold");

        // 200 + 300 = 500 coins in total from both sales.
        Assert.Equal(3456 + 500, (int)Stored()["user_data"]["coin"]);
        Assert.Equal(1, (int)Stored()["item_data"][0]["item_count"]);
        Assert.Equal(3456 + 500, Global.UserData.coin);
        Assert.Equal(1, Global.UserData.GetUserWeaponById(1011001).item_count);
        // The pending-total label empties once the sale is done.
        Assert.Equal("", sell.addNumberLab.text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>A returning user with five followers at level 1: 2001-2004 in the four slots, 2005 on the bench.</summary>
    JsonObject FollowerUser()
    {
        JsonObject user = HeroUser();
        JsonArray followers = new JsonArray();
        // Followers 2001–2004 are in use with orders 1–4; 2005 has is_used 0 and order 0, which
        // marks it as benched.
        for (int i = 1; i <= 5; i++)
            followers.Add(JsonNode.Parse("{\"follower_id\":" + (2000 + i) + ",\"follower_level\":1,\"is_used\":" + (i < 5 ? 1 : 0)
                + ",\"order\":" + (i < 5 ? i : 0) + ",\"follower_plus_level\":0}"));
        user["user_follower"] = followers;
        server.Journey.Save(user);
        return user;
    }

    static JsonNode Follower(JsonObject user, int id)
    {
        // First throws when the id is missing, which fails the test.
        return user["user_follower"].AsArray().First(f => (int)f["follower_id"] == id);
    }

    [Fact]
    public void ArrangingThePartySwapsABenchedFollowerIntoASlotAndIsSentOnClose()
    {
        FollowerUser();
        // Icon 1 of the member group opens the party screen.
        OpenFromMenu(2, "memberObject", 1);
        UIFollowerView party = View<UIFollowerView>("UI_UIFollower");

        // The first follower slot (after the hero's image), then the benched 2005 in the list.
        Host.Tap(PathOf(party.playObject) + "/UI_UIUserImage#2");
        Host.Tap(PathOf(party.followerListContent) + "/UI_UIUserFollower#5");
        // Child 1 of the party strip is the first follower slot, child 0 being the hero's image.
        Assert.Equal(2005, party.playObject.transform.GetChild(1).GetComponent<UIUserImage>().cid);
        // Changes to the party are held until the screen closes.
        Assert.DoesNotContain("user/changeFollower", server.Acts);

        Host.Tap(PathOf(party.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null && server.Acts.Contains("user/changeFollower"), 120), "not sent");
        JsonObject user = Stored();
        // 2005 takes order 1 and is in use; 2001 goes to the bench with order 0; 2002 keeps order
        // 2.
        Assert.Equal(1, (int)Follower(user, 2005)["order"]);
        Assert.Equal(1, (int)Follower(user, 2005)["is_used"]);
        Assert.Equal(0, (int)Follower(user, 2001)["order"]);
        Assert.Equal(0, (int)Follower(user, 2001)["is_used"]);
        Assert.Equal(2, (int)Follower(user, 2002)["order"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void UpgradingAFollowerTakesTheNextLevelsCostAndIsSentOnClose()
    {
        FollowerUser();
        // Icon 2 of the member group opens the follower upgrade screen.
        OpenFromMenu(2, "memberObject", 2);
        UIFollowerUpgradeView upgrade = View<UIFollowerUpgradeView>("UI_UIFollowerUpgrade");
        // The price label fills in asynchronously; 400 is the cost of level 2 for a level-1
        // follower.
        Assert.True(Scenes.RunUntil(() => upgrade.upgradePriceLab.text == "400", 60), "no price of level 2");

        // The centred follower (2001): level 2 costs 400, level 3 600, taken at once and sent on close.
        Host.Tap(PathOf(upgrade.upgradeObject));
        Host.Tap(PathOf(upgrade.upgradeObject));
        Assert.Equal(3, Global.UserData.GetFollowerById(2001).follower_level);
        Assert.Equal(3456 - 1000, Global.UserData.coin);
        // Nothing is sent until close.
        Assert.DoesNotContain("user/upgradeFollower", server.Acts);

        Host.Tap(PathOf(upgrade.closeObject));
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/upgradeFollower") && GUIController.Instance.loadingObject == null, 120), "not sent");
        JsonObject user = Stored();
        Assert.Equal(3, (int)Follower(user, 2001)["follower_level"]);
        Assert.Equal(3456 - 1000, (int)user["user_data"]["coin"]);
        Assert.Equal(3456 - 1000, Global.UserData.coin);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AFollowerCannotPassThePlayersLevelNorBeUpgradedWithoutTheCoins()
    {
        JsonObject user = FollowerUser();
        Follower(user, 2001)["follower_level"] = 9;   // the player is level 9
        user["user_data"]["coin"] = 500;
        server.Journey.Save(user);
        OpenFromMenu(2, "memberObject", 2);
        UIFollowerUpgradeView upgrade = View<UIFollowerUpgradeView>("UI_UIFollowerUpgrade");
        // Waits until all five followers are listed, so the centred one is 2001.
        Assert.True(Scenes.RunUntil(() => upgrade.followerContentObject.GetComponentsInChildren<UIFollowerDrag>().Length == 5, 60), "no followers");

        // 2001 is already at the player's level, so the upgrade is refused with an alert and its
        // level stays 9.
        Host.Tap(PathOf(upgrade.upgradeObject));
        Assert.Equal(Lang.Get("alertMaxLevelAllowed"), View<UIAlertView>("UI_UIAlert").info);
        Assert.Equal(9, Global.UserData.GetFollowerById(2001).follower_level);
        Host.Tap(PathOf(View<UIAlertView>("UI_UIAlert").closeObject));
        Scenes.RunUntil(() => Active("UI_UIAlert") == null, 60);

        // The next follower (2002, level 1): level 2 costs 400 of the 500 coins, level 3 another 600.
        Host.Tap(PathOf(upgrade.followerContentObject.GetComponent<UIScrollList>().nextObject));
        Scenes.RunUntil(() => false, 60);
        // The first tap costs 400 (500 → 100); the second needs 600, is refused, and leaves level
        // 2 with 100 coins.
        Host.Tap(PathOf(upgrade.upgradeObject));
        Host.Tap(PathOf(upgrade.upgradeObject));
        Assert.Equal(Lang.Get("alertNoCoin"), View<UIAlertView>("UI_UIAlert").info);
        Assert.Equal(2, Global.UserData.GetFollowerById(2002).follower_level);
        Assert.Equal(100, Global.UserData.coin);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>The hero screen's skill card opens the skill upgrade of the SwordMan (job 1).</summary>
    UISkillUpgradeView OpenSkillUpgrade(int skillLevel, int coin)
    {
        // Built on ReturningUser, not HeroUser, so user_hero[0] is that user's first hero.
        JsonObject user = ReturningUser();
        user["user_hero"][0]["hero_skill_level"] = skillLevel;
        user["user_data"]["coin"] = coin;
        server.Journey.Save(user);
        OpenFromMenu(1, "infoObject", 1);
        // The skill card sits beside the equipment widget on the hero side.
        Host.Tap(PathOf(View<UIHeroView>("UI_UIHero").heroInfoObject) + "/Equipment/UI_UIUserSkill");
        return View<UISkillUpgradeView>("UI_UISkillUpgrade");
    }

    [Fact]
    public void UpgradingTheHeroSkillTakesTheNextLevelsCost()
    {
        UISkillUpgradeView skill = OpenSkillUpgrade(1, 3456);
        // The screen shows the next level, 2, and its cost.
        Assert.Equal(Lang.Get("labLv") + "2", skill.levelLab.text);
        Assert.Equal("1000", skill.numberLab.text);   // hero_skill_upgrade, job 1, level 2

        Host.Tap(PathOf(skill.btnObject));
        // Unlike equipment and followers, the skill upgrade is sent at once.
        Assert.True(Scenes.RunUntil(() => server.Acts.Contains("user/upgradeHeroSkill") && skill.levelLab.text == Lang.Get("labLv") + "3", 60), "not upgraded");
        // The label moves on to level 3 and its cost of 1500.
        Assert.Equal("1500", skill.numberLab.text);
        Assert.Equal(2, (int)Stored()["user_hero"][0]["hero_skill_level"]);
        Assert.Equal(3456 - 1000, (int)Stored()["user_data"]["coin"]);
        Assert.Equal(2, Global.UserData.Hero.hero_skill_level);
        Assert.Equal(Lang.Get("alertSkillLevelupSuccess"), View<UIAlertView>("UI_UIAlertTip").info);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheHeroSkillStopsAtLevelFive()
    {
        // 2500 coins exactly pay for level 5.
        UISkillUpgradeView skill = OpenSkillUpgrade(4, 2500);
        Assert.Equal("2500", skill.numberLab.text);
        Host.Tap(PathOf(skill.btnObject));
        Assert.True(Scenes.RunUntil(() => Global.UserData.Hero.hero_skill_level == 5, 60), "not upgraded");
        // At level 5 the upgrade button is hidden.
        Assert.False(skill.btnObject.activeSelf);
        Assert.Equal(Lang.Get("labLv") + "5", skill.levelLab.text);
        Assert.Equal(0, (int)Stored()["user_data"]["coin"]);
        Assert.Equal(5, (int)Stored()["user_hero"][0]["hero_skill_level"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static string Count(UIContainer view)
    {
        // The title's count label reads "owned/total".
        return view.title.countContent.transform.FindChild("Label").GetComponent<UILabel>().text;
    }

    [Fact]
    public void TheCollectionCountsOwnedItemsOfAPageAndOwnedFollowers()
    {
        FollowerUser();
        // Icon 4 of the other group opens the "Other" screen, whose item2 leads to the collection.
        OpenFromMenu(5, "otherObject", 4);
        Host.Tap(PathOf(View<UIOtherView>("UI_UIOther").item2Object));
        UICollectionView collection = View<UICollectionView>("UI_UICollection");

        // Items: a page a type that has rows in the weapon table; the first, the SwordMan's, owned 1 of 3.
        Host.Tap(PathOf(collection.item1Object));
        UIColWeaponView weapons = View<UIColWeaponView>("UI_UIColWeapon");
        Assert.True(Scenes.RunUntil(() => Count(weapons) == "1/3", 120), "no count of the first page");
        Assert.Equal(13, weapons.weaponContentObject.transform.FindChild("Grid").childCount);   // 11 weapon kinds, coin, princess
        Host.Tap(PathOf(weapons.closeObject));
        Scenes.RunUntil(() => Active("UI_UIColWeapon") == null, 60);

        // Followers: the five owned of every follower there is.
        Host.Tap(PathOf(collection.item2Object));
        UIColFollowerView followers = View<UIColFollowerView>("UI_UIColFollower");
        // Five followers are owned, out of every follower in the game config.
        Assert.True(Scenes.RunUntil(() => Count(followers) == "5/" + GameConfig.GetFollowerList().Count, 120), "no follower count");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheGalleryListsTheJobsAndPreviewsAFollowersSkill()
    {
        ReturningUser();
        UIMainview main = StartToAreaMap();
        Assert.True(Scenes.RunUntil(() => !main.coverObject.activeSelf, 300), "the home screen stays covered");
        // The gallery opens from the home screen itself, not from the menu.
        Assert.True(Host.Tap(PathOf(main.gameObject) + "/memberObject"));
        UIMemberView gallery = View<UIMemberView>("UI_UIMember");
        UIMemberChild[] jobs = gallery.contentList.GetComponentsInChildren<UIMemberChild>();
        Assert.Equal(GameConfig.jobList.Count, jobs.Length);
        // Only jobs with an id of 9 or more show the "new" marker.
        Assert.All(jobs, j => Assert.Equal(j.vo.Id >= 9, j.newObject.activeSelf));

        // The Archer's follower plays its skill on the preview's stage among its monsters (3019), which then starts
        // over; so does the Sniper's (the ninth job), whose bullet flies the world distance to its target.
        Preview(1);
        Preview(8);
        Assert.NotNull(Active("UI_UIMember"));
        Assert.Equal(0, Engine.ExceptionCount);

        // Opens job index job, whose follower id is 2001 + job; for example, index 1 gives 2002.
        // It waits for the skill attack to start, end and start again as the scene loops, then
        // closes the preview.
        void Preview(int job)
        {
            Host.Tap(PathOf(jobs[job].btn));
            UIDemonstrate preview = View<UIDemonstrate>("UI_UIDemonstrate");
            Assert.True(Scenes.RunUntil(() => preview.view.state == HeroSkillDisplay.State.Display, 120), "the skill scene does not play");
            Hero hero = preview.view.heroContainer.GetComponentInChildren<Hero>();
            Assert.Equal(2001 + job, hero.heroId);
            Assert.True(Scenes.RunUntil(() => hero.GetState() == HeroActFSM.States.SPAttack, 120), "no skill attack");
            Assert.True(Scenes.RunUntil(() => hero.GetState() != HeroActFSM.States.SPAttack, 300), "the skill attack does not end");
            Assert.True(Scenes.RunUntil(() => hero.GetState() == HeroActFSM.States.SPAttack, 300), "the scene does not start over");
            Host.Tap(PathOf(preview.closeObject));
            Assert.True(Scenes.RunUntil(() => Active("UI_UIDemonstrate") == null, 60), "the preview stays");
        }
    }

    [Fact]
    public void AHelpersProfileOpensFromTheBattleConfirmation()
    {
        HeroUser();
        UIMainview main = StartToAreaMap();
        Assert.True(Scenes.RunUntil(() => !main.coverObject.activeSelf, 300), "the home screen stays covered");
        // The first stage, its first rank, the first helper of the list.
        Host.Tap("UI Area Root/AreaCamera/Anchor/Area/AreaList/Grid/Area_Area101/Stages/1");
        Scenes.RunUntil(() => false, 30);
        Host.Tap(PathOf(main.rankObject) + "/contentObject/UI_UIRankChild");
        Assert.True(Scenes.RunUntil(() => Active("UI_UIChooseHelper") != null, 120), "no helpers");
        UIUserHelper helper = View<UIChooseHelperView>("UI_UIChooseHelper").listObject.GetComponentInChildren<UIUserHelper>();
        Host.Tap(PathOf(helper.gameObject));
        UIInfoConfirmView confirm = View<UIInfoConfirmView>("UI_UIInfoConfirm");

        // The helper button opens that helper's profile and hides the confirmation.
        Host.Tap(PathOf(confirm.helperBtnObject));
        UIHeroView hero = View<UIHeroView>("UI_UIHero");
        Assert.Equal(helper.vo.uid, hero.vo.uid);
        Assert.Equal(helper.vo.name, hero.nameLab.text);
        Assert.Equal(helper.vo.ap.ToString(), hero.apLab.text);
        Assert.Null(Active("UI_UIInfoConfirm"));

        Host.Tap(PathOf(hero.closeObject));
        // Closing restores both the confirmation and the helper list, and sends nothing.
        Assert.True(Scenes.RunUntil(() => Active("UI_UIInfoConfirm") != null && Active("UI_UIChooseHelper") != null, 60), "the confirmation does not come back");
        Assert.DoesNotContain("user/changeWeapon", server.Acts);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ARankedPlayersProfileOpensFromTheRankingForViewingOnly()
    {
        // Another player of this server, first in the weekly ranking.
        server.Journey.Handle("other", "createNew", "0", "{\"device_id\":\"other-device\"}");
        JsonObject other = server.Journey.FindByDevice("other-device");
        other["user_data"]["name"] = "Rival";
        other["user_data"]["level"] = 12;
        other["weekly_score"] = 500;
        server.Journey.Save(other);
        HeroUser();
        OpenFromMenu(4, "friendObject", 4);
        UIRankingView ranking = View<UIRankingView>("UI_UIRanking");
        // The ranking holds two players: the rival and this user.
        Assert.True(Scenes.RunUntil(() => Global.Ranking != null && Global.Ranking.Count == 2, 120), "no ranking");

        Assert.True(Host.Tap(PathOf(ranking.dragList1Object) + "/UITop1/Button"));
        UIHeroView hero = View<UIHeroView>("UI_UIHero");
        Assert.Equal((int)other["user_data"]["uid"], hero.vo.uid);
        Assert.Equal("Rival", hero.nameLab.text);
        Assert.Equal("12", hero.levelLab.text);
        Assert.Equal("20", hero.apLab.text);
        Assert.Null(Active("UI_UIRanking"));

        // Another player's equipment does not open, and closing sends nothing and shows the ranking again.
        Host.Tap(PathOf(hero.heroInfoObject) + "/Equipment/UI_UIUserEquipment");
        // Ten frames give the equipment screen a chance to open, which it must not.
        Scenes.RunUntil(() => false, 10);
        Assert.Null(Active("UI_UIEquipment"));
        Host.Tap(PathOf(hero.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIRanking") != null, 60), "no ranking after the profile");
        Assert.DoesNotContain("user/changeWeapon", server.Acts);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
