using Play;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Hero, equipment, items and followers (jobs.md 4 and 5), each opened from the home screen's menu
/// through the game's own code from its Entrance scene.
/// </summary>
public class HeroTests : GameTest
{
    const string Menu = "UI Root/Camera/Anchor/Active/UI_UIMain/UI_UIMenu";

    /// <summary>A returning user playing the Archer, who also owns the SwordMan and his weapon at +2,
    /// and a second princess outfit.</summary>
    JsonObject HeroUser()
    {
        JsonObject user = ReturningUser();
        user["user_data"]["hero_id"] = 1002;
        user["user_hero"] = JsonNode.Parse("[{\"hero_id\":1001,\"hero_skill_level\":1},{\"hero_id\":1002,\"hero_skill_level\":1}]");
        user["item_data"] = JsonNode.Parse("[" + Item(1011001, 2, 1) + "," + Item(1021001, 0, 1) + "," + Item(2011001, 0, 1) + ","
            + Item(3011001, 0, 1) + "," + Item(3011002, 0, 1) + "]");
        user["user_equiped"] = JsonNode.Parse("{\"weapon_id\":1021001,\"acce_id\":2011001,\"princess_id\":3011002}");
        server.Journey.Save(user);
        return user;
    }

    static string Item(int id, int level, int count)
    {
        return "{\"item_id\":" + id + ",\"item_level\":" + level + ",\"item_count\":" + count + ",\"item_exp\":0,\"item_point\":0,\"max_flg\":0}";
    }

    JsonObject Stored()
    {
        return server.Journey.FindByDevice(SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>Opens the menu from the home screen, one of its main icons and an icon of that group.</summary>
    void OpenFromMenu(int mainIcon, string group, int icon)
    {
        UIMainview main = StartToAreaMap();
        // The area map settles with the special-event reply, which lifts the home screen's cover.
        Assert.True(Scenes.RunUntil(() => !main.coverObject.activeSelf, 300), "the home screen stays covered");
        Host.Tap(PathOf(main.mainObject));
        Engine.RunFrame();
        Assert.True(Host.Tap(Menu + "/mainIcon" + mainIcon + "Object"));
        Engine.RunFrame();
        Assert.True(Host.Tap(Menu + "/" + group + "/Icon" + icon));
        Scenes.RunUntil(() => false, 30);
    }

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
        Assert.Equal("9", hero.levelLab.text);
        Assert.Equal("0/" + GameConfig.GetLevelingByLevel(9).Xp, hero.expLab.text);
        Assert.Equal("20", hero.apLab.text);
        Assert.Equal("105", hero.hpLab.text);
        Assert.True(Scenes.RunUntil(() => hero.heroObject.transform.childCount > 0, 60), "no hero model");
        Assert.Equal("Hero_1002", hero.heroObject.transform.GetChild(0).name);

        // The breakdown: level, equipment, then each max bonus, adding up to the totals.
        Host.Tap(PathOf(hero.heroBtnObject));
        Engine.RunFrame();
        UIValueInfoView info = View<UIValueInfoView>("UI_UIValueInfo");
        Assert.Equal("20", info.totalAPLab.text);
        UIValueInfoChild[] rows = info.contentObject.GetComponentsInChildren<UIValueInfoChild>();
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

        Host.Tap(PathOf(hero.heroInfoObject) + "/Equipment/UI_UIUserEquipment");
        Assert.True(Scenes.RunUntil(() => Active("UI_UIEquipment") != null && GUIController.Instance.loadingObject == null, 60), "no equipment screen");
        UIEquipmentView equip = View<UIEquipmentView>("UI_UIEquipment");
        // The first page is the SwordMan's: his weapon at +2 (AP 20) against the Archer's (AP 10).
        GameObject sword = equip.weaponsObjectList[0][0];
        Assert.Equal(1011001, sword.GetComponent<UIUserWeapon>().vo.item_id);
        Host.Tap(PathOf(sword) + "/btnObject");
        Assert.Equal("+10", equip.info3Lab.text);
        Host.Tap(PathOf(equip.equipBtnObject));
        Host.Tap(PathOf(equip.closeObject));
        Scenes.RunUntil(() => false, 30);
        Assert.Equal("30", hero.apLab.text);
        Assert.Equal(1001, Global.UserData.hero_id);

        Host.Tap(PathOf(hero.closeObject));
        Assert.True(Scenes.RunUntil(() => Active("UI_UIMain") != null, 120), "no home screen");
        Assert.Contains("user/changeWeapon", server.Acts);
        JsonObject user = Stored();
        Assert.Equal(1011001, (int)user["user_equiped"]["weapon_id"]);
        Assert.Equal(1001, (int)user["user_data"]["hero_id"]);
        Assert.Equal(30, (int)user["chara_basic_value"]["ap_total"]);
        Assert.Equal(20, (int)user["chara_basic_value"]["ap_equiped"]);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
