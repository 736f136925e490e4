/*
 * Checks how GameConfig builds its lookup objects from config tables given as JSON text. Each test
 * passes Load a few hand-written tables. Load saves them into a fresh Global.BootData, fills every
 * other name in TableNames with an empty array, and runs GameConfig.Init one frame at a time until
 * its callback reports success. The test then queries GameConfig's getters and checks the values
 * derived from ids, '#'-separated lists and linked tables. The server is started per instance so
 * that Init's requests have somewhere to go, and Dispose stops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The config tables as GameConfig loads them (GameConfig.Init reading Global.BootData's texts, then the
/// shop and bulletin requests to the server stand-in), and the members the data classes derive from them.
/// </summary>
public class GameConfigTablesTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own server and a new state
    /// folder.
    /// </summary>
    readonly GameServer.Server server = new GameServer.Server { StateFolder = NewFolder() };

    public GameConfigTablesTests()
    {
        // Started in the constructor because Load points Config.ServerUrl at server.BaseUrl before
        // Init sends its shop and bulletin requests.
        server.Start(0);
    }

    public void Dispose()
    {
        server.Stop();
    }

    static string NewFolder()
    {
        // The GUID in "N" format is 32 hex digits with no hyphens, so parallel or repeated runs do
        // not share a folder.
        string dir = Path.Combine(Path.GetTempPath(), "config-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// The tables Load always saves. Any of these a test does not supply is saved as "[]", so every
    /// table Init reads exists even when it is empty.
    /// </summary>
    static readonly string[] TableNames =
    {
        "battle_item", "character", "area", "stage", "battle", "hero_leveling", "hero_skill_upgrade", "inbox",
        "job", "event", "help", "weapon_type", "monster", "monster_lvl_type1", "monster_lvl_type2",
        "monster_lvl_type3", "monster_lvl_type4", "monster_lvl_type5", "monster_lvl_type6", "monster_ability",
        "tips", "rank", "achievement", "weapon", "bundle_monster", "bundle_stage"
    };

    /// <summary>
    /// Builds one weapon row in which only WeaponId and Name vary and every number is 1. That
    /// includes Effect1..Exp5 and the other per-level fields, 20 in all. So any kind, atlas or job
    /// asserted later for an item can come only from its id.
    /// </summary>
    static string Weapon(int id)
    {
        string row = "{\"WeaponId\": " + id + ", \"Type\": \"\", \"Name\": \"W" + id + "\"";
        foreach (string key in new[] { "Rarity", "Effect", "Exp", "SelfPoint", "SoldPrice", "MaxApPoint", "MaxHpPoint" })
            row += ", \"" + key + "\": 1";
        for (int i = 1; i <= 5; i++)
            row += ", \"Effect" + i + "\": 1, \"Exp" + i + "\": 1, \"EnvolveCost" + i + "\": 1, \"EnvolvePoint" + i + "\": 1";
        return row + "}";
    }

    /// <summary>Runs GameConfig.Init over the given tables (the others empty) until it reports completion.</summary>
    void Load(Dictionary<string, string> tables)
    {
        Engine.Reset();
        Config.ServerUrl = server.BaseUrl;
        Global.BootData = new BootDataVO();
        // The smallest boot reply with an empty Bundle list. The table texts are saved onto it
        // next.
        Global.BootData.Init("{\"MainVserion\": \"1.0.0\", \"Code\": 0, \"AccessId\": 1, \"Msg\": \"\", \"StoreUrl\": \"\"," +
                             " \"OfficialUrl\": \"\", \"AdWallIsOpen\": \"0\", \"ShareUrlPrefix\": \"\", \"Bundle\": []}");
        // Union drops duplicates. A supplied table is saved once with its text, and names outside
        // TableNames, such as "bonus" and "mission_main", are saved too.
        foreach (string name in TableNames.Union(tables.Keys))
            Global.BootData.SaveConfigJSONByName(name, tables.ContainsKey(name) ? tables[name] : "[]");
        new GameObject("Main");
        bool done = false;
        // The callback sets done to ok, so a failed Init leaves done false and the assertion below
        // fails instead of passing.
        GameConfig.Instance.Init(ok => done = ok, false);
        // Init runs for at most 300 frames, and the loop ends as soon as the callback has fired.
        for (int i = 0; i < 300 && !done; i++)
            Engine.RunFrame();
        Assert.True(done, "GameConfig did not complete");
    }

    [Fact]
    public void StagesRanksAndAreasLinkTheirBattlesBundlesAndEachOther()
    {
        Load(new Dictionary<string, string>
        {
            ["area"] = "[{\"AreaId\": 101, \"LevelLock\": 1, \"Name\": \"Forest\"}]",
            ["battle"] = "[{\"BattleId\": 11, \"BundleId\": 1, \"BgId\": 1, \"ResourceId\": 11}," +
                         " {\"BattleId\": 12, \"BundleId\": 1, \"BgId\": 1, \"ResourceId\": 12}]",
            ["stage"] = "[{\"StageId\": 10101, \"AreaId\": 101, \"Number\": 1, \"BattleIdList\": \"12#11\", \"RandomBossBattleId\": 0}," +
                        " {\"StageId\": 10150, \"AreaId\": 101, \"Number\": 2, \"BattleIdList\": \"11\", \"RandomBossBattleId\": 0}]",
            ["bundle_stage"] = "[{\"StageId\": 10101, \"BundleBattle\": \"1#2\", \"BundleBattleBoss\": \"\", \"BundleIntro\": \"3\"," +
                               " \"BundleMonster\": \"4\", \"BundleAnimation\": \"5\"}," +
                               " {\"StageId\": 10150, \"BundleBattle\": \"6\", \"BundleBattleBoss\": \"\", \"BundleIntro\": \"\"," +
                               " \"BundleMonster\": \"\", \"BundleAnimation\": \"\"}]",
            ["rank"] = "[" + Rank(1, 10101, "1011001#1021001") + ", " + Rank(2, 10150, "") + "]",
        });

        StageVO stage = GameConfig.GetStageById(10101);
        // "12#11" is split on '#' and kept in its written order, not sorted by id.
        Assert.Equal(new[] { 12, 11 }, stage.BattleList.Select(b => b.Id));
        // The bundles are 1 and 2 from BundleBattle, nothing from the empty BundleBattleBoss, then
        // 3, 4 and 5 from intro, monster and animation.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, stage.Bundle.AllBundles);
        Assert.Equal(new[] { 6 }, GameConfig.GetStageById(10150).Bundle.AllBundles);
        Assert.Equal("Forest", stage.area.Name);
        Assert.Equal(new[] { 10101, 10150 }, GameConfig.GetAreaById(101).StageList.Select(s => s.Id));

        RankVO rank = GameConfig.GetRankById(1);
        // Same, not Equal: the rank holds the very StageVO the stage getter returns.
        Assert.Same(stage, rank.Stage);
        Assert.Equal("Forest", rank.Area.Name);
        // The two ranks differ only in id, stage and weapon text. isBoat is false for the first
        // and true for the second.
        Assert.False(rank.isBoat);
        // "1011001#1021001" yields two ints, and an empty string yields an empty array, not a
        // zero.
        Assert.Equal(new[] { 1011001, 1021001 }, rank.RnBossWeapons);
        Assert.True(GameConfig.GetRankById(2).isBoat);
        Assert.Empty(GameConfig.GetRankById(2).RnBossWeapons);
    }

    /// <summary>
    /// Sets the 13 numeric rank fields to 1. Only id, stage and RandomBossChest3WeaponId vary.
    /// </summary>
    static string Rank(int id, int stageId, string weapons)
    {
        string row = "{\"RankId\": " + id + ", \"AreaId\": 101, \"StageId\": " + stageId + ", \"RandomBossChest3WeaponId\": \"" + weapons + "\"";
        foreach (string key in new[] { "Number", "MissionKickNumber", "MissionCrownNumber", "CrownPrice", "RandomBossExp", "CostEnergy",
                                       "CostCoins", "ExpMultiplier", "BigCrownNumber", "CoinMonsterNumber", "CoinMonsterValue",
                                       "BonusAmount", "BonusWId" })
            row += ", \"" + key + "\": 1";
        return row + "}";
    }

    [Fact]
    public void ItemsCharactersBonusesAndMissionsDeriveTheirKindsAndRewards()
    {
        Load(new Dictionary<string, string>
        {
            ["weapon"] = "[" + Weapon(1021001) + ", " + Weapon(2011001) + ", " + Weapon(3011002) + "]",
            ["job"] = "[{\"Job\": 2, \"HeroId\": 1002, \"FollowerId\": 2002, \"JobName\": \"Archer\"}]",
            ["character"] = "[{\"CId\": 1002, \"Type\": \"hero\", \"Name\": \"A\", \"SkillName\": \"S\", \"AreaId\": 0}," +
                            " {\"CId\": 2002, \"Type\": \"follower\", \"Name\": \"B\", \"SkillName\": \"S\", \"AreaId\": 0}]",
            ["bonus"] = "[{\"BonusId\": 1, \"Type\": 1, \"Title\": \"\", \"Name\": \"\", \"Contect\": \"\", \"Reward\": \"4011001,5#4013002,1\"," +
                        " \"UnlockId\": 0, \"IsOpen\": 1, \"Value\": 5}]",
            ["mission_main"] = "[{\"MissionId\": 1, \"NextId\": 2, \"RewardId\": 2011001, \"RewardAmount\": 3, \"Description\": \"\", \"Icon\": \"\"}]",
        });

        ItemVO weapon = GameConfig.GetItemById(1021001);
        ItemVO acce = GameConfig.GetItemById(2011001);
        ItemVO princess = GameConfig.GetItemById(3011002);
        // In all three items, AtlasId is the id's first three digits: 1021001 gives 102, 2011001
        // gives 201 and 3011002 gives 301.
        Assert.Equal(new[] { 102, 1, 2, 2 }, new[] { weapon.AtlasId, weapon.iType, weapon.iKind, weapon.weaponJob });
        Assert.Equal(new[] { 201, 2, 1000 }, new[] { acce.AtlasId, acce.iType, acce.weaponJob });
        Assert.Equal(new[] { 301, 3, 2000 }, new[] { princess.AtlasId, princess.iType, princess.weaponJob });
        // Returns the same object as GetItemById, looked up by atlas id 102.
        Assert.Same(weapon, GameConfig.GetFirstItemByType(102));

        Assert.Equal(2, GameConfig.GetCharacterById(1002).Job);
        // Character 2002 reaches "Archer" through the job row's FollowerId, and hero 1002 gets Job
        // 2 through its HeroId.
        Assert.Equal("Archer", GameConfig.GetCharacterById(2002).JobVO.Name);

        // In "4011001,5#4013002,1", '#' separates the rewards and ',' separates each item id from
        // its amount.
        int[][] rewards = GameConfig.GetFirstBonusByType(GameConfig.BonusType.Level).Rewards;
        Assert.Equal(new[] { 4011001, 5 }, rewards[0]);
        Assert.Equal(new[] { 4013002, 1 }, rewards[1]);

        MissionVO mission = GameConfig.GetMissionById(1);
        Assert.Equal(MissionVO.MissionType.Story, mission.type);
        // The mission's reward is the same ItemVO as item 2011001 from the weapon table.
        Assert.Same(GameConfig.GetItemById(2011001), mission.Reward);
    }

    [Fact]
    public void BattleLayoutReadsTileYAndRanksMonsterLevelsFromTheLevelTable()
    {
        Load(new Dictionary<string, string>
        {
            ["monster"] = "[{\"MonsterId\": 3001, \"EnName\": \"M\", \"MonsterLvlType\": 2, \"MonsterType\": \"normal\", \"AreaId\": \"101\"," +
                          " \"MonsterAbilityId\": \"\", \"Note\": \"\"}]",
            ["monster_lvl_type2"] = "[{\"MonsterLevel\": 3, \"Ap\": 30, \"Hp\": 300, \"Dp\": 3}, {\"MonsterLevel\": 5, \"Ap\": 50, \"Hp\": 500, \"Dp\": 5}]",
        });

        string pos = "{\"PosX\": 1.5, \"PosY\": -2, \"PosZ\": -3}";
        // The monster row names MonsterLvlType 2, so its levels come from monster_lvl_type2. Its
        // AP and HP of 0 are replaced once a rank is applied.
        CfgBattleVO battle = GameConfig.GetCfgBattleVOFromJSON(
            "{\"Version\": \"0.2.1\", \"ResourceId\": 11, \"BgId\": 2, \"MonsterList\": [{\"Id\": 1, \"MonsterId\": 3001, \"PosX\": 8, \"PosY\": -5.5, \"PosZ\": -3, \"Scale\": 1, \"AP\": 0, \"HP\": 0, \"RankLevel\": \"3_5\"}]," +
            " \"ItemList\": [{\"Id\": 1, \"ItemId\": 1, \"PosX\": 4, \"PosY\": -2, \"PosZ\": -3, \"Scale\": 1, \"TileX\": 2, \"TileY\": 3, \"RankLevel\": \"1\"}]," +
            " \"HeroStartPos\": " + pos + ", \"BindPosL\": " + pos + ", \"BindPosR\": " + pos + "}", 11);

        // TileX is 2 and TileY is 3, so reading the wrong one would fail here.
        Assert.Equal(3, battle.ItemList[0].TileY);
        Assert.Equal(new Vector3(1.5f, -2f, -3f), battle.BindPosR.GetPosition());

        CfgMonsterVO monster = battle.MonsterList[0];
        Assert.Equal(new Vector3(8f, -5.5f, -3f), monster.GetPosition());
        // RankLevel "3_5" gives level 3 for rank 1. Rank 2 takes level 5, and InitRankProperty
        // fills AP 50, HP 500 and DP 5 from that level's row.
        Assert.Equal(3, monster.GetLevelByRank(1));
        monster.InitRankProperty(2);
        Assert.Equal(new[] { 5, 50, 500, 5 }, new[] { monster.Level, monster.AP, monster.HP, monster.DP });
    }
}
