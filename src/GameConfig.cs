/*
 * Loads the game's fixed configuration tables into shared static lists and answers lookups over
 * them. Init stores the softLoading flag and a completion callback, then the Loading coroutine
 * runs the table loaders one after another. Each loader fetches JSON text by name from
 * Global.BootData, parses it with JReader and builds one value object per row; with softLoading on
 * it yields every intervalNumber rows so the work spreads over frames. Once the JSON tables are
 * loaded, a shop request and then a system-message request are chained through GameAPI callbacks,
 * and the last callback invokes the stored callback with true. The static Get methods scan the
 * loaded lists linearly, so they are usable only after the matching loader has run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using LitJson;

/// <summary>
/// The tables live in static fields shared by every caller; an instance is needed only to run the
/// coroutines and to receive the last server callback through Instance.
/// </summary>
public class GameConfig : UBehaviour {
    /// <summary>
    /// Row interval for yielding when softLoading is on: the test i % intervalNumber == 0 is true
    /// for rows 0, 50, 100 and so on, so a 120-row table yields three times inside its loop, plus
    /// once right after the JSON is parsed.
    /// </summary>
    public const int intervalNumber = 50;
    /// <summary>
    /// Each list stays null until its loader runs; a lookup before then hands a null source to
    /// LINQ's Where, which throws ArgumentNullException.
    /// </summary>
    public static List<BattleItemVO> battleItemList;
    public static List<CharacterVO> characterList;
    public static List<AreaVO> areaList;
    public static List<StageVO> stageList;
    public static List<BattleVO> battleList;
    public static List<HeroLevelingVO> levelingList;
    public static List<ItemTypeVO> itemTypeList;
    public static List<MonsterVO> monsterList;
    public static List<MonsterLevelVO> monsterLevelList;
    public static List<MonsterAbilityVO> monsterAbilityList;
    public static List<InboxVO> inboxList;
    public static List<SkillVO> skillList;
    public static List<JobVO> jobList;
    public static List<EventVO> eventList;
    public static List<HelpVO> helpList;
    public static List<TipsVO> tipsList;
    public static List<BonusVO> bonusList;
    public static List<ShareVO> shareList;
    public static List<TimeBonusVO> timeBonusList;
    public static List<MissionVO> missionList;
    public static List<RankVO> rankList;
    /// <summary>
    /// Keyed by the follower number taken from the file name (2001 to 2011), not by the CId column;
    /// each value holds that file's rows in file order.
    /// </summary>
    public static Dictionary<int, List<FollowerLevelVO>> followerLevelList;
    public static List<ItemVO> itemList;
    public static List<AchievementVO> achiList;
    public static List<MemberPlusLevelVO> memberPlusList;
    public static List<BundleMonsterVO> bundleMonsterList;
    public static List<BundleStageVO> bundleStageList;
    public static List<ShopVO> shopList;
    public static List<SystemMessageVO> sysMessageList;


    /// <summary>
    /// Set by Init before any loader starts; every loader reads this static field at each of its
    /// yield checks.
    /// </summary>
    public static bool softLoading = false;        //是否分次读取，试用资料分开读取
    /// <summary>
    /// Reads the battle_item table. Id goes through int.Parse, so a non-numeric ItemId throws and
    /// ends this loader; Ap and Hp use TryParse, which leaves 0 for a blank or non-numeric cell.
    /// </summary>
    private static IEnumerator LoadingBattleItemList()
    {
        battleItemList = new List<BattleItemVO>();
        string fileName = "battle_item";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        // This yield comes after the whole text is parsed and before any row is built, so parsing
        // itself is never split across frames.
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            BattleItemVO item = new BattleItemVO();
            item.Id = int.Parse( data["ItemId"].ToString() );
            item.Name = data["Name"].ToString();
            item.Type = data["Type"].ToString();
            int.TryParse(data["Ap"].ToString(),out item.Ap);
            int.TryParse(data["Hp"].ToString(),out item.Hp);
            battleItemList.Add(item);
            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }

    }

    /// <summary>
    /// Returns the first row in file order whose Id matches, or null when none does; the filter is
    /// run twice, once by Count and once by First.
    /// </summary>
    public static BattleItemVO GetBattleItemById(int id)
    {
        IEnumerable<BattleItemVO> list = battleItemList.Where(item => item.Id == id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads the character table. CId is parsed strictly, while AreaId uses TryParse and becomes 0
    /// when the cell is blank or not a number.
    /// </summary>
    private static IEnumerator LoadingCharacterList()
    {
        characterList = new List<CharacterVO>();
        string fileName = "character";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            CharacterVO character = new CharacterVO();
            character.Id = int.Parse(data["CId"].ToString());
            character.Type = data["Type"].ToString();
            character.Name = data["Name"].ToString();
            character.SkillName = data["SkillName"].ToString();
            int.TryParse(data["AreaId"].ToString(), out character.AreaId);
            characterList.Add(character);
            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }

    }

    /// <summary>
    /// Returns the first character whose Id matches the CId column, or null when no row matches.
    /// </summary>
    public static CharacterVO GetCharacterById(int id)
    {
        IEnumerable<CharacterVO> list = characterList.Where(character => character.Id == id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Exact, case-sensitive comparison with "hero"; when no row matches the result is an empty
    /// list, not null, unlike GetStageByAreaId.
    /// </summary>
    public static List<CharacterVO> GetHeroList()
    {
        return characterList.Where(character => character.Type == "hero").ToList();
    }

    /// <summary>
    /// Same as GetHeroList but for Type "follower"; an empty list when none match.
    /// </summary>
    public static List<CharacterVO> GetFollowerList()
    {
        return characterList.Where(character => character.Type == "follower").ToList();
    }

    /// <summary>
    /// Reads the area table; AreaId and LevelLock must both be numeric or int.Parse throws.
    /// </summary>
    private static IEnumerator LoadingAreaList()
    {
        areaList = new List<AreaVO>();
        string fileName = "area";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            AreaVO area = new AreaVO();
            area.Id = int.Parse( data["AreaId"].ToString() );
            area.LevelLock = int.Parse( data["LevelLock"].ToString() );
            area.Name = data["Name"].ToString();

            areaList.Add(area);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    public static AreaVO GetAreaById(int id)
    {
        IEnumerable<AreaVO> list = areaList.Where(area => area.Id == id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads the stage table. The BattleIdList column is stored unparsed in strBattleList, and
    /// BossBattleId comes from the RandomBossBattleId column; the other three numbers are parsed
    /// strictly.
    /// </summary>
    private static IEnumerator LoadingStageList()
    {
        stageList = new List<StageVO>();
        string fileName = "stage";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            StageVO stage = new StageVO();
            stage.Id = int.Parse( data["StageId"].ToString() );
            stage.AreaId = int.Parse(data["AreaId"].ToString());
            stage.Number = int.Parse(data["Number"].ToString());
            stage.strBattleList = data["BattleIdList"].ToString();
            stage.BossBattleId = int.Parse(data["RandomBossBattleId"].ToString());
            stageList.Add(stage);
            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First stage with the given StageId, or null.
    /// </summary>
    public static StageVO GetStageById(int id)
    {
        IEnumerable<StageVO> list = stageList.Where(stage => stage.Id == id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Returns every stage in the area in file order, but null rather than an empty list when the
    /// area has none, so callers must check for null before iterating.
    /// </summary>
    public static List<StageVO> GetStageByAreaId(int id)
    {
        IEnumerable<StageVO> list = stageList.Where(stage => stage.AreaId == id);
        if (list.Count() > 0)
            return list.ToList();

        return null;
    }

    /// <summary>
    /// Looks a stage up by its area and its Number inside that area; if the table holds two rows
    /// with the same pair, the earlier row wins.
    /// </summary>
    public static StageVO GetStageByAreaIdAndNumber(int areaId,int number)
    {
        IEnumerable<StageVO> list = stageList.Where(stage => stage.AreaId == areaId && stage.Number == number);
        if (list.Count() > 0)
            return list.First();

        return null;
    }


    /// <summary>
    /// Reads the battle table; BattleId, BundleId, BgId and ResourceId are all parsed strictly.
    /// </summary>
    private static IEnumerator LoadingBattleList()
    {
        battleList = new List<BattleVO>();
        string fileName = "battle";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            BattleVO battle = new BattleVO();
            battle.Id = int.Parse(data["BattleId"].ToString());
            battle.BundleId = int.Parse(data["BundleId"].ToString());
            battle.BgId = int.Parse(data["BgId"].ToString());
            battle.ResourceId = int.Parse(data["ResourceId"].ToString());
            battleList.Add(battle);
            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First battle with the given BattleId, or null.
    /// </summary>
    public static BattleVO GetBattleById(int id)
    {
        IEnumerable<BattleVO> list = battleList.Where(battle => battle.Id == id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads hero_leveling rows, keeping per-level bonuses and running sums exactly as stored; all
    /// six columns must be numeric.
    /// </summary>
    private static IEnumerator LoadingLevelingList()
    {
        levelingList = new List<HeroLevelingVO>();
        string fileName = "hero_leveling";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            HeroLevelingVO level = new HeroLevelingVO();
            level.Level = int.Parse(data["Level"].ToString());
            level.Xp = int.Parse(data["Xp"].ToString());
            level.ApBonus = int.Parse(data["ApBonus"].ToString());
            level.HpBonus = int.Parse(data["HpBonus"].ToString());
            level.ApSum = int.Parse(data["ApSum"].ToString());
            level.HpSum = int.Parse(data["HpSum"].ToString());

            levelingList.Add(level);
            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// Matches on the Level column, not on list position, so gaps or reordering in the table do not
    /// shift results.
    /// </summary>
    public static HeroLevelingVO GetLevelingByLevel(int level)
    {
        IEnumerable<HeroLevelingVO> list = levelingList.Where(leveling => leveling.Level == level);
        if (list.Count() > 0)
            return list.First();

        return null;
    }


    /// <summary>
    /// Reads the weapon_type file into ItemTypeVO rows keyed by Job, with WeaponType and
    /// DisplayName kept as text.
    /// </summary>
    private static IEnumerator LoadingItemTypeList()
    {
        itemTypeList = new List<ItemTypeVO>();
        string fileName = "weapon_type";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            ItemTypeVO item = new ItemTypeVO();
            item.Job = int.Parse(data["Job"].ToString());
            item.WeaponType = data["WeaponType"].ToString();
            item.DisplayName = data["DisplayName"].ToString();
            itemTypeList.Add(item);
            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// Despite the parameter name, this compares against the Job column and returns the first
    /// match, or null.
    /// </summary>
    public static ItemTypeVO GetItemTypeByJob(int Id)
    {
        IEnumerable<ItemTypeVO> list = itemTypeList.Where(item => item.Job == Id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads the monster table. AreaId and MonsterAbilityId stay strings, and MonsterLvlType picks
    /// which monster_lvl_type file GetMonsterLevelByLevel searches.
    /// </summary>
    private static IEnumerator LoadingMonsterList()
    {
        monsterList = new List<MonsterVO>();
        string fileName = "monster";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            MonsterVO monster = new MonsterVO();
            monster.MonsterId = int.Parse(data["MonsterId"].ToString());
            monster.EnName = data["EnName"].ToString();
            monster.MonsterLvlType = int.Parse(data["MonsterLvlType"].ToString());
            monster.MonsterType = data["MonsterType"].ToString();
            monster.AreaId = data["AreaId"].ToString();
            monster.MonsterAbilityId = data["MonsterAbilityId"].ToString();
            monster.Note = data["Note"].ToString();

            monsterList.Add(monster);
            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// FirstOrDefault gives null when no MonsterId matches.
    /// </summary>
    public static MonsterVO GetMonsterById(int id)
    {
        return monsterList.Where(l => l.MonsterId == id).FirstOrDefault();
    }

    /// <summary>
    /// Matching is by whole token, not substring: AreaId "1#13" matches areaId 1 and 13 but not 3.
    /// The result is an empty list when nothing matches.
    /// </summary>
    public static List<MonsterVO> GetMonsterByAreaId(int areaId)
    {
        // AreaId is kept as a string, a '#'-joined list of area ids.
        return monsterList.Where(monster => monster.AreaId.Split('#').Contains(areaId.ToString())).ToList();
    }

    /// <summary>
    /// Reads six files, monster_lvl_type1 to monster_lvl_type6, into one list; each row is tagged
    /// with its file number so rows from different files with the same MonsterLevel stay
    /// distinguishable.
    /// </summary>
    private static IEnumerator LoadingMonsterLevel()
    {
        monsterLevelList = new List<MonsterLevelVO>();

        for (int i = 1; i <= 6; i++)
        {
            string fileName = "monster_lvl_type" + i;
            string jsonTxt = string.Empty;

            jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

            JsonData jsonData = JReader.Get(jsonTxt);
            if (softLoading)
                yield return null;

            // The row counter j restarts at 0 for each file, so with softLoading the 50-row yields
            // are counted per file.
            for (int j = 0; j < jsonData.Count; j++)
            {
                JsonData data = jsonData[j];

                MonsterLevelVO level = new MonsterLevelVO();
                level.MonsterLevel = int.Parse(data["MonsterLevel"].ToString());
                int.TryParse(data["Ap"].ToString(), out level.AP);
                int.TryParse(data["Hp"].ToString(), out level.HP);
                // Dp is read only when the cell is non-null; otherwise DP keeps the value the new
                // MonsterLevelVO started with.
                if (data["Dp"] != null)
                    int.TryParse(data["Dp"].ToString(), out level.DP);
                // i is the file number, 1 to 6, that MonsterVO.MonsterLvlType is compared against.
                level.Type = i;
                monsterLevelList.Add(level);

                if (j % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                    yield return null;
            }
            // An extra yield between files when softLoading is on, so each file starts in a new
            // frame.
            if (softLoading)
                yield return null;
        }//end of for
    }

    /// <summary>
    /// Two lookups: the monster by MonsterId, then its level row; null if either the monster is
    /// unknown or no row matches.
    /// </summary>
    public static MonsterLevelVO GetMonsterLevelByLevel(int monsterId,int level)
    {
        MonsterVO vo = GetMonsterById(monsterId);
        if (vo != null)
        {
            // The monster's MonsterLvlType picks which monster_lvl_type file the level row must
            // come from; null when that file has no row for this level.
            return monsterLevelList.Where(l => l.Type == vo.MonsterLvlType && l.MonsterLevel == level).FirstOrDefault();
        }
        return null;
    }

    /// <summary>
    /// Reads monster_ability; all three values use TryParse or plain text, so bad cells give 0
    /// instead of stopping the load.
    /// </summary>
    private static IEnumerator LoadingMonsterAbility()
    {
        monsterAbilityList = new List<MonsterAbilityVO>();
        string fileName = "monster_ability";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int j = 0; j < jsonData.Count; j++)
        {
            JsonData data = jsonData[j];

            MonsterAbilityVO vo = new MonsterAbilityVO();
            int.TryParse(data["MonsterAbilityId"].ToString(), out vo.MonsterAbilityId);
            float.TryParse(data["MultiplierValue"].ToString(), out vo.MultiplierValue);
            vo.MultiplierType = data["MultiplierType"].ToString();
            monsterAbilityList.Add(vo);

            if (j % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// Compares against an int id, while MonsterVO holds MonsterAbilityId as a string, so that
    /// value has to be turned into an int before it can be passed here. Returns the first match or
    /// null.
    /// </summary>
    public static MonsterAbilityVO GetMonsterAbilityByAId(int aId)
    {
        IEnumerable<MonsterAbilityVO> list = monsterAbilityList.Where(ability => ability.MonsterAbilityId == aId);
        if (list.Count() > 0)
            return list.First();

        return null;
    }


    /// <summary>
    /// Reads the inbox table, keeping Type as the only numeric column.
    /// </summary>
    private static IEnumerator LoadingInboxList()
    {
        inboxList = new List<InboxVO>();
        string fileName = "inbox";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            InboxVO vo = new InboxVO();
            int.TryParse(data["Type"].ToString(), out vo.Type);
            vo.Title = data["Title"].ToString();
            vo.Content = data["Content"].ToString();
            inboxList.Add(vo);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// The id argument is compared against the Type column; the first inbox row of that type is
    /// returned, or null.
    /// </summary>
    public static InboxVO GetInboxById(int id)
    {
        IEnumerable<InboxVO> list = inboxList.Where(l => l.Type == id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads hero_skill_upgrade into SkillVO rows; JobId, SkillLevel and Cost are ints and Effect
    /// is a float, all via TryParse.
    /// </summary>
    private static IEnumerator LoadingSkillList()
    {
        skillList = new List<SkillVO>();
        string fileName = "hero_skill_upgrade";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            SkillVO vo = new SkillVO();
            
            int.TryParse(data["JobId"].ToString(),out vo.JobId);
            int.TryParse(data["SkillLevel"].ToString(),out vo.SkillLevel);
            int.TryParse(data["Cost"].ToString(),out vo.Cost);
            float.TryParse(data["Effect"].ToString(), out vo.Effect);

            skillList.Add(vo);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// A skill row is identified by the pair of job and skill level; returns the first row with
    /// both, or null.
    /// </summary>
    public static SkillVO GetSkillByJobAndLevel(int job,int level)
    {
        IEnumerable<SkillVO> list = skillList.Where(l => l.JobId == job && l.SkillLevel == level);
        if (list.Count() > 0)
            return list.First();

        return null;
    }


    /// <summary>
    /// Reads the job table; Id comes from the Job column and Name from JobName, and each job links
    /// one HeroId and one FollowerId.
    /// </summary>
    private static IEnumerator LoadingJobList()
    {
        jobList = new List<JobVO>();
        string fileName = "job";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            JobVO vo = new JobVO();
            int.TryParse(data["Job"].ToString(), out vo.Id);
            int.TryParse(data["HeroId"].ToString(), out vo.HeroId);
            int.TryParse(data["FollowerId"].ToString(), out vo.FollowerId);
            vo.Name = data["JobName"].ToString();

            jobList.Add(vo);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First job with the given Id, or null.
    /// </summary>
    public static JobVO GetJobById(int job)
    {
        IEnumerable<JobVO> list = jobList.Where(l => l.Id == job);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reverse lookup from a hero character id to its job; if several jobs share the hero, the
    /// earliest row wins.
    /// </summary>
    public static JobVO GetJobByHero(int hero)
    {
        IEnumerable<JobVO> list = jobList.Where(l => l.HeroId == hero);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reverse lookup from a follower character id to its job, first row wins, null when none.
    /// </summary>
    public static JobVO GetJobByFollower(int follower)
    {
        IEnumerable<JobVO> list = jobList.Where(l => l.FollowerId == follower);
        if (list.Count() > 0)
            return list.First();

        return null;
    }


    /// <summary>
    /// Reads the event table, one row per StageId carrying a FollowerLimit and a note.
    /// </summary>
    private static IEnumerator LoadingEventList()
    {
        eventList = new List<EventVO>();
        string fileName = "event";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            EventVO vo = new EventVO();
            int.TryParse(data["StageId"].ToString(), out vo.StageId);
            int.TryParse(data["FollowerLimit"].ToString(), out vo.FollowerLimit);
            vo.Note = data["Note"].ToString();

            eventList.Add(vo);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First event for the stage, or null when the stage has none.
    /// </summary>
    public static EventVO GetEventByStageId(int stageId)
    {
        IEnumerable<EventVO> list = eventList.Where(l => l.StageId == stageId);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads the help table and numbers each row's position inside runs of equal HelpType and of
    /// equal UiType, stored in order and ui_order. The numbering depends on file order, so rows of
    /// one type must be contiguous to form one run.
    /// </summary>
    private static IEnumerator LoadingHelpList()
    {
        helpList = new List<HelpVO>();
        string fileName = "help";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        // Counters start at 0 so that a first row whose type is also 0 still gets 1 through the
        // increment branch.
        int order = 0;
        int ui_order = 0;
        int helpType = 0;
        int uiType = 0;
        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            HelpVO vo = new HelpVO();
            int.TryParse(data["HelpId"].ToString(), out vo.HelpId);
            int.TryParse(data["HelpType"].ToString(), out vo.HelpType);
            int.TryParse(data["UiType"].ToString(), out vo.UiType);
            int.TryParse(data["PicId"].ToString(), out vo.PicId);
            vo.Title = data["Title"].ToString();
            vo.Message = data["Message"].ToString();

            // Example: HelpType values 1,1,2,2,2,1 get order 1,2,1,2,3,1. A type that comes back
            // after another type starts a new run at 1.
            if (helpType != vo.HelpType)
            {
                helpType = vo.HelpType;
                order = 1;
            }
            else
            {
                order++;
            }

            // UiType runs are counted independently of HelpType runs, so one row can start a
            // UiType run while being in the middle of a HelpType run.
            if(uiType != vo.UiType)
            {
                uiType = vo.UiType;
                ui_order = 1;
            }
            else
            {
                ui_order++;
            }

            vo.order = order;
            vo.ui_order = ui_order;
            helpList.Add(vo);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First help row with the given HelpId, or null.
    /// </summary>
    public static HelpVO GetHelpById(int helpId)
    {
        IEnumerable<HelpVO> list = helpList.Where(l => l.HelpId == helpId);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// All rows with the HelpType in file order, or null when there are none.
    /// </summary>
    public static List<HelpVO> GetHelpByType(int type)
    {
        IEnumerable<HelpVO> list = helpList.Where(l => l.HelpType == type);
        if (list.Count() > 0)
            return list.ToList();

        return null;
    }

    /// <summary>
    /// Returns the first row of each HelpType run, one per type when each type is contiguous; a
    /// type split into two runs appears twice.
    /// </summary>
    public static List<HelpVO> GetHelpOrderType()
    {
        IEnumerable<HelpVO> list = helpList.Where(l => l.order == 1);
        if (list.Count() > 0)
            return list.ToList();

        return null;
    }

    /// <summary>
    /// All rows with the UiType in file order, or null when there are none.
    /// </summary>
    public static List<HelpVO> GetHelpByUIType(int type)
    {
        IEnumerable<HelpVO> list = helpList.Where(l => l.UiType == type);
        if (list.Count() > 0)
            return list.ToList();

        return null;
    }

    /// <summary>
    /// First row of each UiType run, built the same way as GetHelpOrderType.
    /// </summary>
    public static List<HelpVO> GetHelpOrderUIType()
    {
        IEnumerable<HelpVO> list = helpList.Where(l => l.ui_order == 1);
        if (list.Count() > 0)
            return list.ToList();

        return null;
    }

    /// <summary>
    /// Reads the tips table; Id comes from the TipId column via TryParse.
    /// </summary>
    private static IEnumerator LoadingTipsList()
    {
        tipsList = new List<TipsVO>();
        string fileName = "tips";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            TipsVO vo = new TipsVO();
            int.TryParse(data["TipId"].ToString(), out vo.Id);
            vo.Title = data["Title"].ToString();
            vo.Content = data["Content"].ToString();

            tipsList.Add(vo);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First tip with the given Id, or null.
    /// </summary>
    public static TipsVO GetTipsById(int id)
    {
        IEnumerable<TipsVO> list = tipsList.Where(l => l.Id == id);
        if (list.Count() > 0)
            return list.First();

        return null;

    }

    /// <summary>
    /// Values are compared to BonusVO.Type as ints: Level is 1, and the members after it take 2, 3,
    /// 4, 5 and 6 in order, so inserting a member shifts all the later numbers.
    /// </summary>
    public enum BonusType
    {
        None = 0,
        Level = 1,
        Purchase,
        FBLogin,
        Rating,
        FBLike,
        DailyBonus
    }

    /// <summary>
    /// Reads the bonus table. When the bonus text is null or empty the parse is skipped and
    /// bonusList stays an empty list, so bonus lookups still work.
    /// </summary>
    private static IEnumerator LoadingBonusList()
    {
        bonusList = new List<BonusVO>();
        string fileName = "bonus";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        if (!string.IsNullOrEmpty(jsonTxt))
        {
            JsonData jsonData = JReader.Get(jsonTxt);
            if (softLoading)
                yield return null;

            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData data = jsonData[i];

                BonusVO vo = new BonusVO();
                vo.BonusId = int.Parse(data["BonusId"].ToString());
                vo.Type = int.Parse(data["Type"].ToString());
                vo.Title = data["Title"].ToString();
                vo.Name = data["Name"].ToString();
                vo.Contect = data["Contect"].ToString();
                vo.Reward = data["Reward"].ToString();
                vo.UnlockId = int.Parse(data["UnlockId"].ToString());
                vo.IsOpen = int.Parse(data["IsOpen"].ToString());
                // TotalProgress is filled from the Value column.
                vo.TotalProgress = int.Parse(data["Value"].ToString());

                bonusList.Add(vo);

                if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                    yield return null;
            }
        }
    }

    /// <summary>
    /// Every open bonus (IsOpen == 1) in file order; an empty list when none are open.
    /// </summary>
    public static List<BonusVO> GetBonusByOpen()
    {
        return bonusList.Where(b => b.IsOpen == 1).ToList();
    }

    /// <summary>
    /// Open bonuses of one type sorted by BonusId ascending, or null when there are none.
    /// </summary>
    public static List<BonusVO> GetBonusByType(int type)
    {
        IEnumerable<BonusVO> list = bonusList.Where(b => b.IsOpen == 1 && b.Type == type).OrderBy(b => b.BonusId);

        if (list.Count() > 0)
            return list.ToList();

        return null;
    }

    /// <summary>
    /// Unlike the other lookups this never returns null: with no open bonus of the type it returns
    /// a fresh BonusVO, and with several it returns the earliest in file order, not the lowest
    /// BonusId.
    /// </summary>
    public static BonusVO GetFirstBonusByType(BonusType type)
    {
        IEnumerable<BonusVO> list = bonusList.Where(b => b.Type == (int)type && b.IsOpen == 1);

        if (list.Count() > 0)
            return list.First();

        return new BonusVO();
    }

    /// <summary>
    /// Reads the share table; like bonus, empty text leaves shareList empty instead of parsing.
    /// </summary>
    private static IEnumerator LoadingShareList()
    {
        shareList = new List<ShareVO>();
        string fileName = "share";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        if (!string.IsNullOrEmpty(jsonTxt))
        {
            JsonData jsonData = JReader.Get(jsonTxt);
            if (softLoading)
                yield return null;

            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData data = jsonData[i];

                ShareVO vo = new ShareVO();
                vo.ShareId = int.Parse(data["ShareId"].ToString());
                vo.ShareType = int.Parse(data["ShareType"].ToString());
                vo.Value1 = data["Value1"].ToString();
                vo.Content = data["Content"].ToString();
                vo.PicUrl = data["PicUrl"].ToString();

                shareList.Add(vo);

                if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                    yield return null;
            }
        }
    }

    /// <summary>
    /// First share with the given ShareId, or null.
    /// </summary>
    public static ShareVO GetShareById(int shareId)
    {
        IEnumerable<ShareVO> list = shareList.Where(s => s.ShareId == shareId);

        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// All shares of one ShareType in file order, or null when there are none.
    /// </summary>
    public static List<ShareVO> GetShareByType(int type)
    {
        IEnumerable<ShareVO> list = shareList.Where(s => s.ShareType == type);

        if (list.Count() > 0)
            return list.ToList();

        return null;
    }

    /// <summary>
    /// Picks one share at random among those whose type and Value1 both match; Value1 is compared
    /// as a string, so "1" and "01" differ.
    /// </summary>
    public static ShareVO GetShareByTypeAndValue(int type,string value)
    {
        IEnumerable<ShareVO> list = shareList.Where(s => s.ShareType == type && s.Value1 == value);

        if (list.Count() > 0)
        {
            // This local shareList hides the static field of the same name inside this block.
            List<ShareVO> shareList = list.ToList();
            // Random.Range with int arguments excludes the upper bound, so for 3 matches the index
            // is 0, 1 or 2.
            return shareList[UnityEngine.Random.Range(0,shareList.Count)];
        }

        return null;
    }


    //---------------time bonus-----------------
    private static IEnumerator LoadingTimeBonusList()
    {
        // Reads time_bonus rows pairing a ClockId with a bonus id and amount; empty text leaves
        // the list empty.
        timeBonusList = new List<TimeBonusVO>();
        string fileName = "time_bonus";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        if (!string.IsNullOrEmpty(jsonTxt))
        {
            JsonData jsonData = JReader.Get(jsonTxt);
            if (softLoading)
                yield return null;

            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData data = jsonData[i];

                TimeBonusVO vo = new TimeBonusVO();
                vo.ClockId = int.Parse(data["ClockId"].ToString());
                vo.BonusId = int.Parse(data["BonusId"].ToString());
                vo.BonusAmount = int.Parse(data["BonusAmount"].ToString());

                timeBonusList.Add(vo);

                if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                    yield return null;
            }
        }
    }

    /// <summary>
    /// First time bonus with the given ClockId, or null.
    /// </summary>
    public static TimeBonusVO GetTimeBonusByClockId(int id)
    {
        IEnumerable<TimeBonusVO> list = timeBonusList.Where(s => s.ClockId == id);

        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads mission_main; each mission names its successor through NextId, and all four numeric
    /// columns are parsed strictly.
    /// </summary>
    private static IEnumerator LoadingMissionList()
    {
        missionList = new List<MissionVO>();
        string fileName = "mission_main";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        if (!string.IsNullOrEmpty(jsonTxt))
        {
            JsonData jsonData = JReader.Get(jsonTxt);
            if (softLoading)
                yield return null;

            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData data = jsonData[i];

                MissionVO vo = new MissionVO();
                vo.Id = int.Parse(data["MissionId"].ToString());
                vo.NextId = int.Parse(data["NextId"].ToString());
                vo.RewardId = int.Parse(data["RewardId"].ToString());
                vo.RewardAmount = int.Parse(data["RewardAmount"].ToString());
                vo.Description = data["Description"].ToString();
                vo.Icon = data["Icon"].ToString();

                missionList.Add(vo);

                if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                    yield return null;
            }
        }
    }

    /// <summary>
    /// First mission with the given Id, or null.
    /// </summary>
    public static MissionVO GetMissionById(int id)
    {
        IEnumerable<MissionVO> list = missionList.Where(s => s.Id == id);

        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads the rank table. Every numeric column goes through int.Parse, so one blank cell in any
    /// of fifteen numeric fields throws and ends the loader.
    /// </summary>
    private static IEnumerator LoadingRankList()
    {
        rankList = new List<RankVO>();
        string fileName = "rank";
        string jsonTxt = string.Empty;


        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            RankVO rank = new RankVO();
            rank.Id = int.Parse(data["RankId"].ToString());
            rank.AreaId = int.Parse(data["AreaId"].ToString());
            rank.StageId = int.Parse(data["StageId"].ToString());
            rank.Number = int.Parse(data["Number"].ToString());
            rank.MissionKickNumber = int.Parse(data["MissionKickNumber"].ToString());
            rank.MissionCrownNumber = int.Parse(data["MissionCrownNumber"].ToString());
            rank.CrownPrice = int.Parse(data["CrownPrice"].ToString());
            rank.RandomBossExp = int.Parse(data["RandomBossExp"].ToString());

            rank.CostEnergy = int.Parse(data["CostEnergy"].ToString());
            rank.CostCoins = int.Parse(data["CostCoins"].ToString());
            rank.ExpMultiplier = int.Parse(data["ExpMultiplier"].ToString());
            rank.BigCrownNumber = int.Parse(data["BigCrownNumber"].ToString());
            rank.CoinMonsterNumber= int.Parse(data["CoinMonsterNumber"].ToString());
            rank.CoinMonsterValue = int.Parse(data["CoinMonsterValue"].ToString());

            // Kept as raw text, unlike the other rank columns.
            rank.RandomBossChest3WeaponId = data["RandomBossChest3WeaponId"].ToString();
            rank.BonusAmount = int.Parse(data["BonusAmount"].ToString());
            rank.BonusWId= int.Parse(data["BonusWId"].ToString());

            rankList.Add(rank);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First rank with the given RankId, or null.
    /// </summary>
    public static RankVO GetRankById(int id)
    {
        IEnumerable<RankVO> list = rankList.Where(rank => rank.Id == id);

        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// The level argument is matched against the Number column of a rank within a stage; first
    /// match or null.
    /// </summary>
    public static RankVO GetRankByStageAndLevel(int stageId,int level)
    {
        IEnumerable<RankVO> list = rankList.Where(rank => rank.StageId == stageId && rank.Number == level);

        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Tries one file per follower number from 2001 to 2011, eleven in all, and builds one row list
    /// per file found.
    /// </summary>
    private static IEnumerator LoadingFollowerLevelList()
    {
        followerLevelList = new Dictionary<int, List<FollowerLevelVO>>();

        for (int i = 2001; i <= 2011; i++)
        {
            string fileName = "follower_" + i;
            string jsonTxt = string.Empty;

            jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

            // A number whose file text is empty or missing is skipped, so the dictionary may hold
            // fewer than eleven keys.
            if (!string.IsNullOrEmpty(jsonTxt) )
            {
                // The key is the loop number, so a CId column that disagrees with the file name
                // does not change where the rows are stored.
                int cId = i;
                List<FollowerLevelVO> child = new List<FollowerLevelVO>();

                JsonData jsonData = JReader.Get(jsonTxt);
                if (softLoading)
                    yield return null;

                for (int j = 0; j < jsonData.Count; j++)
                {
                    JsonData data = jsonData[j];

                    FollowerLevelVO level = new FollowerLevelVO();
                    level.Cid = int.Parse(data["CId"].ToString());
                    level.Level = int.Parse(data["Level"].ToString());
                    level.Ap = int.Parse(data["Ap"].ToString());
                    level.Hp = int.Parse(data["Hp"].ToString());
                    level.Skill = int.Parse(data["Skill"].ToString());
                    level.WeaponId = int.Parse(data["WeaponId"].ToString());
                    // Cost uses TryParse and becomes 0 when blank; every other column is parsed
                    // strictly.
                    int.TryParse(data["Cost"].ToString(), out level.Cost);

                    child.Add(level);

                    if (j % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                        yield return null;
                }

                // Dictionary.Add throws on a duplicate key; each loop number is added once and the
                // dictionary is rebuilt at the start of this loader.
                followerLevelList.Add(cId, child);
                if (softLoading)
                    yield return null;
            }//end of if

        }// end of for

    }

    /// <summary>
    /// Walks the dictionary entries and returns the list stored under cId, or null when the
    /// follower has no file.
    /// </summary>
    public static List<FollowerLevelVO> GetFollowerLevelByCId(int cId)
    {
        foreach(KeyValuePair<int,List<FollowerLevelVO>> pair in followerLevelList)
        {
            if (pair.Key == cId)
                return pair.Value;
        }

        return null;
    }

    /// <summary>
    /// Returns the row for one level of one follower. An unknown follower logs the two ids before
    /// returning null; a known follower without that level returns null without logging.
    /// </summary>
    public static FollowerLevelVO GetFollowerLevelByCIdAndLevel(int cId,int level)
    {
        List<FollowerLevelVO> vo = GetFollowerLevelByCId(cId);
        if (vo != null)
        {
            IEnumerable<FollowerLevelVO> list = vo.Where(child => child.Level == level);

            if (list.Count() > 0)
                return list.First();

            return null;
        }

        Debug.Log(cId + " " + level);
        return null;
    }

    //--------------------满足人偶吃道具进化相关-------------

    private static IEnumerator LoadingItemList()
    {
        // Reads the weapon file into ItemVO rows; every numeric column goes through int.Parse, so
        // each cell must hold a number.
        itemList = new List<ItemVO>();
        string fileName = "weapon";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            ItemVO item = new ItemVO();
            item.Id = int.Parse(data["WeaponId"].ToString());
            item.Type = data["Type"].ToString();
            item.Name = data["Name"].ToString();
            item.Rarity = int.Parse(data["Rarity"].ToString());
            item.Effect = int.Parse(data["Effect"].ToString());

            item.Effect1 = int.Parse(data["Effect1"].ToString());
            item.Effect2 = int.Parse(data["Effect2"].ToString());
            item.Effect3 = int.Parse(data["Effect3"].ToString());
            item.Effect4 = int.Parse(data["Effect4"].ToString());
            item.Effect5 = int.Parse(data["Effect5"].ToString());

            item.Exp = int.Parse(data["Exp"].ToString());
            item.Exp1 = int.Parse(data["Exp1"].ToString());
            item.Exp2 = int.Parse(data["Exp2"].ToString());
            item.Exp3 = int.Parse(data["Exp3"].ToString());
            item.Exp4 = int.Parse(data["Exp4"].ToString());
            item.Exp5 = int.Parse(data["Exp5"].ToString());

            // The JSON keys here are EnvolveCost and, below, EnvolvePoint, while the fields are
            // EvolveCost and EvolvePoint; the key strings must match the data files exactly.
            item.EvolveCost1= int.Parse(data["EnvolveCost1"].ToString());
            item.EvolveCost2 = int.Parse(data["EnvolveCost2"].ToString());
            item.EvolveCost3 = int.Parse(data["EnvolveCost3"].ToString());
            item.EvolveCost4 = int.Parse(data["EnvolveCost4"].ToString());
            item.EvolveCost5 = int.Parse(data["EnvolveCost5"].ToString());

            item.SelfPoint = int.Parse(data["SelfPoint"].ToString());

            item.EvolvePoint1 = int.Parse(data["EnvolvePoint1"].ToString());
            item.EvolvePoint2 = int.Parse(data["EnvolvePoint2"].ToString());
            item.EvolvePoint3 = int.Parse(data["EnvolvePoint3"].ToString());
            item.EvolvePoint4 = int.Parse(data["EnvolvePoint4"].ToString());
            item.EvolvePoint5 = int.Parse(data["EnvolvePoint5"].ToString());

            item.SoldPrice= int.Parse(data["SoldPrice"].ToString());
            item.MaxApPoint = int.Parse(data["MaxApPoint"].ToString());
            item.MaxHpPoint = int.Parse(data["MaxHpPoint"].ToString());

            itemList.Add(item);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First item with the given WeaponId, or null.
    /// </summary>
    public static ItemVO GetItemById(int Id)
    {
        IEnumerable<ItemVO> list = itemList.Where(weapon => weapon.Id == Id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Filters on AtlasId and sorts by Id ascending; null when nothing matches.
    /// </summary>
    public static List<ItemVO> GetItemByType(int type)
    {
        IEnumerable<ItemVO> list = itemList.Where(item => item.AtlasId == type).OrderBy(item => item.Id);
        if (list.Count() > 0)
            return list.ToList();

        return null;
    }

    /// <summary>
    /// Same filter as GetItemByType but returns only the item with the lowest Id, or null.
    /// </summary>
    public static ItemVO GetFirstItemByType(int type)
    {
        IEnumerable<ItemVO> list = itemList.Where(item => item.AtlasId == type).OrderBy(item => item.Id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads the achievement table; Id comes from the Aid column, and every numeric column uses
    /// TryParse, so bad cells become 0.
    /// </summary>
    private static IEnumerator LoadingAchievementList()
    {
        achiList = new List<AchievementVO>();
        string fileName = "achievement";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            AchievementVO vo = new AchievementVO();
            int.TryParse(data["Aid"].ToString(), out vo.Id);
            vo.AchievementName = data["AchievementName"].ToString();
            vo.AchievementDescription = data["AchievementDescription"].ToString();
            vo.Type = data["Type"].ToString();
            vo.Title = data["Title"].ToString();
            vo.Name = data["Name"].ToString();
            int.TryParse(data["UnlockAId"].ToString(), out vo.UnlockAId);
            int.TryParse(data["Param"].ToString(), out vo.Param);
            int.TryParse(data["Value"].ToString(), out vo.Value);
            int.TryParse(data["IsOpen"].ToString(), out vo.IsOpen);

            int.TryParse(data["Icon"].ToString(), out vo.Icon);

            achiList.Add(vo);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First achievement with the given Id, or null.
    /// </summary>
    public static AchievementVO GetAchievementById(int titleId)
    {
        IEnumerable<AchievementVO> list = achiList.Where(l => l.Id == titleId);
        if (list.Count() > 0)
            return list.First();

        return null;

    }

    //--------------------------------------------
    private static IEnumerator LoadingMemberPlusList()
    {
        // Reads member_plus_level, per-level Ap and Hp rows for each follower; empty text leaves
        // the list empty.
        memberPlusList = new List<MemberPlusLevelVO>();
        string fileName = "member_plus_level";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        if (!string.IsNullOrEmpty(jsonTxt))
        {
            JsonData jsonData = JReader.Get(jsonTxt);
            if (softLoading)
                yield return null;

            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData data = jsonData[i];

                MemberPlusLevelVO vo = new MemberPlusLevelVO();
                vo.PlusId = int.Parse(data["PlusId"].ToString());
                vo.FollowerId = int.Parse(data["FollowerId"].ToString());
                vo.Level = int.Parse(data["Level"].ToString());
                vo.Ap = int.Parse(data["Ap"].ToString());
                vo.Hp = int.Parse(data["Hp"].ToString());

                memberPlusList.Add(vo);

                if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                    yield return null;
            }
        }
    }

    /// <summary>
    /// Looks up the row for a follower at one level; first match or null.
    /// </summary>
    public static MemberPlusLevelVO GetMemberPlusByLevel(int followerId,int level)
    {
        IEnumerable<MemberPlusLevelVO> list = memberPlusList.Where(l => l.FollowerId == followerId && l.Level == level);

        if (list.Count() >0 )
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads bundle_monster, mapping each MonsterId to a BundleId.
    /// </summary>
    private static IEnumerator LoadingBundleMonster()
    {
        bundleMonsterList = new List<BundleMonsterVO>();
        string fileName = "bundle_monster";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            BundleMonsterVO vo = new BundleMonsterVO();

            vo.MonsterId = int.Parse(data["MonsterId"].ToString());
            vo.BundleId = int.Parse(data["BundleId"].ToString());

            bundleMonsterList.Add(vo);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First bundle row for the monster, or null.
    /// </summary>
    public static BundleMonsterVO GetBundleMonsterByMonsterId(int id)
    {
        IEnumerable<BundleMonsterVO> list = bundleMonsterList.Where(item => item.MonsterId == id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }

    /// <summary>
    /// Reads bundle_stage. Each bundle column holds '#'-joined ids that are turned into an int
    /// array per stage.
    /// </summary>
    private static IEnumerator LoadingBundleStage()
    {
        bundleStageList = new List<BundleStageVO>();
        string fileName = "bundle_stage";
        string jsonTxt = string.Empty;

        jsonTxt = Global.BootData.GetConfigJSONByName(fileName);

        JsonData jsonData = JReader.Get(jsonTxt);
        if (softLoading)
            yield return null;

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];

            BundleStageVO vo = new BundleStageVO();

            vo.StageId = int.Parse(data["StageId"].ToString());

            // info and j are reused for each of the five columns in turn.
            string info = string.Empty;
            int j = 0;
            info = data["BundleBattle"].ToString();
            // Example: "3#5#8" becomes {3, 5, 8}, and an empty cell gives an empty array. A token
            // that is not a number, such as the empty token left by a trailing '#', makes
            // int.Parse throw.
            if (!string.IsNullOrEmpty(info))
            {
                string[] infoList = info.Split('#');
                vo.BundleBattle= new int[infoList.Length];
                for (j = 0; j < infoList.Length; j++)
                {
                    vo.BundleBattle[j] = int.Parse(infoList[j]);
                }
            }
            else
                vo.BundleBattle= new int[0];

            info = data["BundleBattleBoss"].ToString();
            if (!string.IsNullOrEmpty(info))
            {
                string[] infoList = info.Split('#');
                vo.BundleBattleBoss = new int[infoList.Length];
                for (j = 0; j < infoList.Length; j++)
                {
                    vo.BundleBattleBoss[j] = int.Parse(infoList[j]);
                }
            }
            else
                vo.BundleBattleBoss = new int[0];

            info = data["BundleIntro"].ToString();
            if (!string.IsNullOrEmpty(info))
            {
                string[] infoList = info.Split('#');
                vo.BundleIntro = new int[infoList.Length];
                for (j = 0; j < infoList.Length; j++)
                {
                    vo.BundleIntro[j] = int.Parse(infoList[j]);
                }
            }
            else
                vo.BundleIntro= new int[0];

            info = data["BundleMonster"].ToString();
            if (!string.IsNullOrEmpty(info))
            {
                string[] infoList = info.Split('#');
                vo.BundleMonster = new int[infoList.Length];
                for (j = 0; j < infoList.Length; j++)
                {
                    vo.BundleMonster[j] = int.Parse(infoList[j]);
                }
            }
            else
                vo.BundleMonster = new int[0];

            // BundleAnimation is optional: a null cell gives an empty array, the same as an empty
            // string.
            if (data["BundleAnimation"] != null)
            {
                info = data["BundleAnimation"].ToString();
                if (!string.IsNullOrEmpty(info))
                {
                    string[] infoList = info.Split('#');
                    vo.BundleAnimation = new int[infoList.Length];
                    for (j = 0; j < infoList.Length; j++)
                    {
                        vo.BundleAnimation[j] = int.Parse(infoList[j]);
                    }
                }
                else
                    vo.BundleAnimation = new int[0];
            }
            else
                vo.BundleAnimation = new int[0];

            bundleStageList.Add(vo);

            if (i % intervalNumber == 0 && softLoading)         //每间隔50次释放控制权
                yield return null;
        }
    }

    /// <summary>
    /// First bundle stage with the given StageId, or null.
    /// </summary>
    public static BundleStageVO GetBundleStageByStageId(int id)
    {
        IEnumerable<BundleStageVO> list = bundleStageList.Where(item => item.StageId == id);
        if (list.Count() > 0)
            return list.First();

        return null;
    }
    //---------------------------------------------------
    private static void LoadingShopList()
    {
        // Resets shopList to an empty list before requesting the shop data from the server.
        shopList = new List<ShopVO>();

        // Begins the server chain: the shop request's callback starts the system-message request,
        // so the two requests never run at the same time.
        GameAPI.CfgShop(LoadingShopList_CallBack);
    }

    /// <summary>
    /// The info argument is not read here; the chain moves on to system messages whatever the
    /// response holds.
    /// </summary>
    private static void LoadingShopList_CallBack(APIInfo info)
    {
        LoadingSystemMessageList();
    }

    /// <summary>
    /// True when at least one shop entry has a BonusId above 0; false for an empty shop list.
    /// </summary>
    public static bool ShopIsIncentives()
    {
        IEnumerable<ShopVO> list = shopList.Where(l => l.BonusId > 0);
        if (list.Count() > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Matches the string ProductId exactly, case included; first match or null.
    /// </summary>
    public static ShopVO GetShopById(string productId)
    {
        IEnumerable<ShopVO> list = shopList.Where(s => s.ProductId == productId);
        if (list.Count() > 0)
            return list.First();

        return null;
    }
    //---------------------------------------------------
    private static void LoadingSystemMessageList()
    {
        // Resets sysMessageList to an empty list before asking the server for system messages.
        sysMessageList = new List<SystemMessageVO>();
        GameAPI.CfgMessage(LoadingSystemMessageList_CallBack);
    }

    /// <summary>
    /// Last link of the chain: goes through Instance to fire the stored load callback.
    /// </summary>
    private static void LoadingSystemMessageList_CallBack(APIInfo info)
    {
        Instance.LoadConfigAPIEnd();
    }

    /// <summary>
    /// All system messages of one type in list order, or null when there are none.
    /// </summary>
    public static List<SystemMessageVO> GetSystemMessageByType(int type)
    {
        IEnumerable<SystemMessageVO> list = sysMessageList.Where(l => l.Type == type);
        if (list.Count() > 0)
            return list.ToList();

        return null;
    }

    /// <summary>
    /// Builds one battle's layout from separate JSON text rather than from BootData. Version,
    /// ResourceId, BgId, RankLevel and TileX/TileY are optional and fall back to defaults;
    /// MonsterList, ItemList, HeroStartPos, BindPosL and BindPosR must be present.
    /// </summary>
    public static CfgBattleVO GetCfgBattleVOFromJSON(string jsonTxt,int battleId)
    {
        int i = 0;
        int child = 0;
        int count = 0;

        CfgBattleVO cfgBattle = new CfgBattleVO();

        JsonData data = JReader.Get(jsonTxt);
        cfgBattle.BattleId = battleId;
        // A layout without a Version field is reported as "0.0.0".
        if (data["Version"] == null)
        {
            cfgBattle.Version = "0.0.0";
        }
        else
        {
            cfgBattle.Version = data["Version"].ToString();
        }

        // ResourceId defaults to the battle id. If the field is present but not a number, TryParse
        // writes 0 over that default.
        cfgBattle.ResourceId = cfgBattle.BattleId;
        if (data["ResourceId"] != null)
        {
            int.TryParse(data["ResourceId"].ToString(), out cfgBattle.ResourceId);
        }

        // BgId defaults to 1; a present but non-numeric field becomes 0 in the same way.
        cfgBattle.BgId = 1;
        if (data["BgId"] != null)
        {
            int.TryParse(data["BgId"].ToString(), out cfgBattle.BgId); 
        }

        List<CfgMonsterVO> cfgMonsterList = new List<CfgMonsterVO>();
        // The row count is read once, before the loop starts.
        for (i = 0, count = data["MonsterList"].Count; i < count; i++)
        {
            JsonData subData = data["MonsterList"][i];

            CfgMonsterVO cfgMonster = new CfgMonsterVO();
            int.TryParse(subData["Id"].ToString(), out cfgMonster.Id);
            int.TryParse(subData["MonsterId"].ToString(), out cfgMonster.MonsterId);
            double.TryParse(subData["PosX"].ToString(), out cfgMonster.PosX);
            double.TryParse(subData["PosY"].ToString(), out cfgMonster.PosY);
            double.TryParse(subData["PosZ"].ToString(), out cfgMonster.PosZ);
            double.TryParse(subData["Scale"].ToString(), out cfgMonster.Scale);
            int.TryParse(subData["AP"].ToString(), out cfgMonster.AP);
            int.TryParse(subData["HP"].ToString(), out cfgMonster.HP);

            // Monsters without RankLevel get the default list from CfgMonsterVO, turned into text
            // by UTools.IntListToString so every entry stores RankLevel the same way.
            if (subData["RankLevel"] != null)
            {
                cfgMonster.RankLevel  =subData["RankLevel"].ToString();
            }
            else
            {
                cfgMonster.RankLevel = UTools.IntListToString(CfgMonsterVO.GetDefaultRankLevelList());
            }

            cfgMonsterList.Add(cfgMonster);
        }
        cfgBattle.MonsterList = cfgMonsterList;

        List<CfgItemVO> cfgItemList = new List<CfgItemVO>();
        for (i = 0, count = data["ItemList"].Count; i < count; i++)
        {
            JsonData subData = data["ItemList"][i];

            CfgItemVO cfgItem = new CfgItemVO();
            int.TryParse(subData["Id"].ToString(), out cfgItem.Id);
            int.TryParse(subData["ItemId"].ToString(), out cfgItem.ItemId);
            double.TryParse(subData["PosX"].ToString(), out cfgItem.PosX);
            double.TryParse(subData["PosY"].ToString(), out cfgItem.PosY);
            double.TryParse(subData["PosZ"].ToString(), out cfgItem.PosZ);
            double.TryParse(subData["Scale"].ToString(), out cfgItem.Scale);

            // TileX and TileY are optional; when present they go through int.Parse and must be
            // integers.
            if (subData["TileX"] != null)
            {
                cfgItem.TileX = int.Parse(subData["TileX"].ToString());
            }
            if (subData["TileY"] != null)
            {
                cfgItem.TileY= int.Parse(subData["TileY"].ToString());
            }

            if (subData["RankLevel"] != null)
            {
                cfgItem.RankLevel = subData["RankLevel"].ToString();
            } else
            {
                // Items without RankLevel get CfgItemVO's default list, in the same text form as
                // the monster entries.
                cfgItem.RankLevel = UTools.IntListToString(CfgItemVO.GetDefaultRankLevelList());
            }

            cfgItemList.Add(cfgItem);
        }
        cfgBattle.ItemList = cfgItemList;

        // These three position objects are read without a null check, so each layout must contain
        // them.
        CfgPosVO cfgHeroStartPos = new CfgPosVO();
        double.TryParse(data["HeroStartPos"]["PosX"].ToString(), out cfgHeroStartPos.PosX);
        double.TryParse(data["HeroStartPos"]["PosY"].ToString(), out cfgHeroStartPos.PosY);
        double.TryParse(data["HeroStartPos"]["PosZ"].ToString(), out cfgHeroStartPos.PosZ);
        cfgBattle.HeroStartPos = cfgHeroStartPos;

        CfgPosVO cfgBindPosL = new CfgPosVO();
        double.TryParse(data["BindPosL"]["PosX"].ToString(), out cfgBindPosL.PosX);
        double.TryParse(data["BindPosL"]["PosY"].ToString(), out cfgBindPosL.PosY);
        double.TryParse(data["BindPosL"]["PosZ"].ToString(), out cfgBindPosL.PosZ);
        cfgBattle.BindPosL = cfgBindPosL;

        CfgPosVO cfgBindPosR = new CfgPosVO();
        double.TryParse(data["BindPosR"]["PosX"].ToString(), out cfgBindPosR.PosX);
        double.TryParse(data["BindPosR"]["PosY"].ToString(), out cfgBindPosR.PosY);
        double.TryParse(data["BindPosR"]["PosZ"].ToString(), out cfgBindPosR.PosZ);
        cfgBattle.BindPosR = cfgBindPosR;

        return cfgBattle;
    }


    /// <summary>
    /// Creates the instance on first access by adding a GameConfig component to the GameObject
    /// named "Main". GameObject.Find only returns active objects, so that object must exist and be
    /// active the first time this is read.
    /// </summary>
    public static GameConfig Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("Main");

                instance = go.AddComponent<GameConfig>();
            }

            return instance;
        }
    }

    private static GameConfig instance;

    /// <summary>
    /// Entry point: stores the flag and callback, then starts the table loading on this component.
    /// The callback fires only after every table and both server requests have finished.
    /// </summary>
    public void Init(Main.LoadCompleteDelegate callback, bool softLoading = false)
    {
        // Set before the coroutine starts so the very first loader already sees the chosen mode.
        GameConfig.softLoading = softLoading;

        this.callback = callback;
        // The loaders check the static softLoading field set above, not the parameter passed to
        // Loading.
        StartCoroutine(Loading(false));
    }

    public Main.LoadCompleteDelegate callback;

    /// <summary>
    /// Each yield return StartCoroutine waits for the loader to finish, so the tables load strictly
    /// one after another and every list is built before the server requests begin.
    /// </summary>
    private IEnumerator Loading(bool softLoading = false)
    {
        yield return StartCoroutine(LoadingBattleItemList());
        yield return StartCoroutine(LoadingBattleItemList());
        yield return StartCoroutine(LoadingCharacterList());
        yield return StartCoroutine(LoadingAreaList());
        yield return StartCoroutine(LoadingStageList());
        yield return StartCoroutine(LoadingBattleList());
        yield return StartCoroutine(LoadingLevelingList());
        yield return StartCoroutine(LoadingSkillList());
        yield return StartCoroutine(LoadingInboxList());
        yield return StartCoroutine(LoadingJobList());
        yield return StartCoroutine(LoadingEventList());
        yield return StartCoroutine(LoadingHelpList());
        yield return StartCoroutine(LoadingItemTypeList());
        yield return StartCoroutine(LoadingMonsterList());
        yield return StartCoroutine(LoadingMonsterLevel());
        yield return StartCoroutine(LoadingMonsterAbility());
        yield return StartCoroutine(LoadingTipsList());
        yield return StartCoroutine(LoadingBonusList());
        yield return StartCoroutine(LoadingShareList());
        yield return StartCoroutine(LoadingTimeBonusList());
        yield return StartCoroutine(LoadingMissionList());
        yield return StartCoroutine(LoadingRankList());
        yield return StartCoroutine(LoadingFollowerLevelList());
        yield return StartCoroutine(LoadingAchievementList());
        yield return StartCoroutine(LoadingItemList());
        yield return StartCoroutine(LoadingMemberPlusList());
        yield return StartCoroutine(LoadingBundleMonster());
        yield return StartCoroutine(LoadingBundleStage());

        // Runs only after the last JSON table is loaded, handing over to the callback-driven
        // server chain.
        LoadConfigAPIBegin();
    }

    /// <summary>
    /// Starts with the shop request; the system-message request follows from the shop callback.
    /// </summary>
    public void LoadConfigAPIBegin()
    {
        //读取配置
        LoadingShopList();
    }

    /// <summary>
    /// Reports success to the stored callback; when Init got a null callback, loading ends without
    /// any notice.
    /// </summary>
    public void LoadConfigAPIEnd()
    {
        if (callback != null)
        {
            callback(true);
        }
    }
}
