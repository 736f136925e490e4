/*
 * Holds the sandbox settings used to start test battles. It is a singleton component, found or
 * created under a fixed GameObject name. Its field defaults are overwritten by LoadData from an
 * XML file in the project's data folder, which falls back to a default file when no saved one
 * exists. SaveData writes the fields back into the same loaded document, so LoadData must run
 * first. LoadStageCfg fills a JSON-based stage list for lookups, and InitCustomStageInfo reloads
 * the XML and builds Global.CurrentStageInfo and Global.UserData, with the first two heroes
 * serving as the player and the helper.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml;
using System.Linq;

/// <summary>
/// 沙盒模式：参数初始化
/// </summary>
public class SandBoxBootData : MonoBehaviour {

	public enum BootServers {
		Local_Debug,
		Local_Eric,
		Home_Eric,
		Local_Eric_CN,
	}

	/// <summary>
	/// Entries are indexed by the ordinal of BootServers, so their order must match the enum.
	/// </summary>
	public static string[] BootServerList = {
		"http://192.168.1.112/journey_ios_a/api/checkVersion.php" ,//local develop
		"http://192.168.1.10:9999/pp/bootConfig.txt" ,//local develop
		"http://192.168.0.10:9999/pp/bootConfig.txt" ,//home
		"http://192.168.1.10:9999/pp/bootConfig_cn.txt" ,//local develop
		};

	public string bootServerURL {
		// A bootServer value read from XML that falls outside the list makes this throw
		// IndexOutOfRangeException.
		get { return BootServerList[(int)bootServer]; }
	}

	public const string InstanceName = "[ Boot Data ]";
	public const string DataPath = "/Sandbox/Data/";
	public const string XMLDocFile = "BootData.xml";
	public const string XMLDocDef = "DefBootData.xml";
	public const string StageCfgFile = "stage.txt";

	private XmlDocument xmlDoc;
	

	private static SandBoxBootData _instance;
	public static SandBoxBootData Instance {
		// The instance is created lazily. If an object with InstanceName exists but lacks this
		// component, GetComponent returns null and so does Instance.
		get {
			if( _instance == null ) {
				GameObject go = GameObject.Find( InstanceName );
				if( go == null ) {
					go = new GameObject();
					go.name = InstanceName;
					_instance = go.AddComponent<SandBoxBootData>();
				}
				else {
					_instance = go.GetComponent<SandBoxBootData>();
				}
			}
			return _instance;
		}
	}

	public bool isGameStart = false;

	public BootServers bootServer = BootServers.Local_Eric;

	public bool palySingleBattle = false;
	public bool openMusic = true;
	public bool openSound = true;
	public bool addRnBoss = false;
	public bool useMiniTeam = false;
	
	public int battleExp = 30;
	public int battleChest1 = 6;
	public int battleChest2 = 2;
	public int battleChest3 = 1;

	public int bossExp = 15;
	public int bossChest1 = 4;
	public int bossChest2 = 2;
	public int bossChest3 = 1;

	public int setExp1 = 10;
	public int setExp2 = 6;
	public int setExp3 = 4;

	public int crownPrice = 50;
	public int bigCrownNum = 5;
	public int rareMonsterNum = 2;

	public int rareMonsterCoinPrice = 1000;
	public int premiumTicket = 9999;

	public int stageId = 10101;
	public int battleId = 1;
	public int rankNum = 1;

	public int queenId = 3011002;
	public int friendQueenId = 3011001;

	//hero
	public List<CustomHeroVO> battleHeroList;
	public List<StageVO> stageList;

	public void LoadData(){

		string cfgPath = Application.dataPath + DataPath;
		
		// The folder is created when missing, but the default file is not; if neither XML file
		// exists, Load throws.
		if( !System.IO.Directory.Exists(cfgPath) ) {
			System.IO.Directory.CreateDirectory(cfgPath);
		}

		string url = cfgPath + XMLDocFile;
		xmlDoc = new XmlDocument();
		// With no resolver set, no external resources are fetched while the file loads.
		xmlDoc.XmlResolver = null;
		
		if(System.IO.File.Exists(url)){
			xmlDoc.Load(url);
		}
		else{
			xmlDoc.Load(cfgPath + XMLDocDef);
		}

		XMLToData();
	}
	
	private void XMLToData(){
		
		// FirstChild must be the root element holding Setting and Character, so the file cannot
		// begin with an XML declaration or a comment node.
		XmlNode node = xmlDoc.FirstChild.SelectSingleNode("Setting");
		// Every attribute must be present and parsable. A missing attribute throws
		// NullReferenceException, and a bad value throws FormatException.
		bootServer = (BootServers)int.Parse(node.Attributes["bootServer"].Value);
		palySingleBattle = bool.Parse(node.Attributes["palySingleBattle"].Value);
		openMusic = bool.Parse(node.Attributes["openMusic"].Value);
		openSound = bool.Parse(node.Attributes["openSound"].Value);
		addRnBoss =  bool.Parse(node.Attributes["addRnBoss"].Value);
		useMiniTeam = bool.Parse(node.Attributes["useMiniTeam"].Value);

		battleExp = int.Parse(node.Attributes["battleExp"].Value);
		battleChest1 = int.Parse(node.Attributes["battleChest1"].Value);
		battleChest2 = int.Parse(node.Attributes["battleChest2"].Value);
		battleChest3 = int.Parse(node.Attributes["battleChest3"].Value);

		bossExp = int.Parse(node.Attributes["bossExp"].Value);
		bossChest1 = int.Parse(node.Attributes["bossChest1"].Value);
		bossChest2 = int.Parse(node.Attributes["bossChest2"].Value);
		bossChest3 = int.Parse(node.Attributes["bossChest3"].Value);

		setExp1 = int.Parse(node.Attributes["setExp1"].Value);
		setExp2 = int.Parse(node.Attributes["setExp2"].Value);
		setExp3 = int.Parse(node.Attributes["setExp3"].Value);

		crownPrice = int.Parse(node.Attributes["crownPrice"].Value);
		bigCrownNum = int.Parse(node.Attributes["bigCrownNum"].Value);
		rareMonsterNum = int.Parse(node.Attributes["rareMonsterNum"].Value);

		rareMonsterCoinPrice = int.Parse(node.Attributes["rareMonsterCoinPrice"].Value);
		premiumTicket =  int.Parse(node.Attributes["premiumTicket"].Value);

		queenId = int.Parse(node.Attributes["queenId"].Value);
		friendQueenId = int.Parse(node.Attributes["friendQueenId"].Value);

		stageId = int.Parse(node.Attributes["stageId"].Value);
		battleId = int.Parse(node.Attributes["battleId"].Value);
		rankNum = int.Parse(node.Attributes["rankNum"].Value);

		//hero
		node = xmlDoc.FirstChild.SelectSingleNode("Character");
		
		battleHeroList = new List<CustomHeroVO> ();
		
		// Each child of Character becomes one hero, in document order.
		for(int i=0,count=node.ChildNodes.Count;i<count;i++) {
			
			XmlNode heroNode = node.ChildNodes[i];
			
			CustomHeroVO hero = new CustomHeroVO();
			hero.heroId = int.Parse(heroNode.Attributes["id"].Value);
			hero.ap = int.Parse(heroNode.Attributes["ap"].Value);
			hero.hp = int.Parse(heroNode.Attributes["hp"].Value);
			hero.level = int.Parse(heroNode.Attributes["level"].Value);
			hero.skillLevel = int.Parse(heroNode.Attributes["skillLevel"].Value);
			
			int lv = 1;
			// The weapon level depends only on list position: 0→4, 1→5, 2→1, 3→2, 4→3, 5→4, and
			// any later hero gets 1.
			switch(i){
			case 0:
				lv = 4;
				break;
			case 1:
				lv = 5;
				break;
			case 2:
				lv = 1;
				break;
			case 3:
				lv = 2;
				break;
			case 4:
				lv = 3;
				break;
			case 5:
				lv = 4;
				break;
			}
			hero.weaponId = GetHeroWeaponId(hero.heroId,lv);

			// skillAttackRate is not stored in the XML; it is always reset to 1 on load.
			hero.skillAttackRate = 1;

			battleHeroList.Add(hero);
		}

	}

	private static int GetHeroWeaponId(int heroId,int level){
		// Digits 1 to 3 of the hero id give the weapon series, with values above 11 replaced by 1.
		// Then "1", the two-digit series, the level and "001" are joined. For example, hero
		// 2005001 at level 4 gives "005" → 5 → "1054001". An id with fewer than four digits makes
		// Substring throw.
		string id = heroId.ToString();
		int hId = int.Parse(id.Substring(1,3));
		if(hId>11){
			hId = 1;
		}
		string idStr = "1"+hId.ToString("D2") + level + "001";
		int heroWeaponId = 1011001;
		int.TryParse(idStr, out heroWeaponId);
		return heroWeaponId;
	}

	public void SaveData() {
		// The file is always saved as XMLDocFile, never over the default, so the next LoadData
		// reads the saved file.
		DataToXML();
		string url = Application.dataPath + "/Sandbox/Data/" + XMLDocFile;
		xmlDoc.Save(url);
	}

	private void DataToXML(){
		
		XmlNode node = xmlDoc.FirstChild.SelectSingleNode("Setting");
		node.Attributes["bootServer"].Value = ((int)bootServer).ToString();
		// bool.ToString writes "True" or "False", which bool.Parse reads back on load.
		node.Attributes["palySingleBattle"].Value = palySingleBattle.ToString();
		node.Attributes["openMusic"].Value = openMusic.ToString();
		node.Attributes["openSound"].Value = openSound.ToString();
		node.Attributes["addRnBoss"].Value = addRnBoss.ToString();
		node.Attributes["useMiniTeam"].Value = useMiniTeam.ToString();

		node.Attributes["battleExp"].Value = battleExp.ToString();
		node.Attributes["battleChest1"].Value = battleChest1.ToString();
		node.Attributes["battleChest2"].Value = battleChest2.ToString();
		node.Attributes["battleChest3"].Value = battleChest3.ToString();

		node.Attributes["bossExp"].Value = bossExp.ToString();
		node.Attributes["bossChest1"].Value = bossChest1.ToString();
		node.Attributes["bossChest2"].Value = bossChest2.ToString();
		node.Attributes["bossChest3"].Value = bossChest3.ToString();

		node.Attributes["setExp1"].Value = setExp1.ToString();
		node.Attributes["setExp2"].Value = setExp2.ToString();
		node.Attributes["setExp3"].Value = setExp3.ToString();

		node.Attributes["crownPrice"].Value = crownPrice.ToString();
		node.Attributes["bigCrownNum"].Value = bigCrownNum.ToString();
		node.Attributes["rareMonsterNum"].Value = rareMonsterNum.ToString();

		node.Attributes["rareMonsterCoinPrice"].Value = rareMonsterCoinPrice.ToString();
		node.Attributes["premiumTicket"].Value = premiumTicket.ToString();

		node.Attributes["queenId"].Value = queenId.ToString();
		node.Attributes["friendQueenId"].Value = friendQueenId.ToString();

		node.Attributes["stageId"].Value = stageId.ToString();
		node.Attributes["battleId"].Value = battleId.ToString();
		node.Attributes["rankNum"].Value = rankNum.ToString();

		//hero
		node = xmlDoc.FirstChild.SelectSingleNode("Character");
		
		if(battleHeroList != null && battleHeroList.Count>0) {

			// The loop runs over the XML hero nodes and indexes battleHeroList with the same i, so
			// the list needs at least as many entries as there are nodes. weaponId is not saved,
			// because it is recomputed on load.
			for(int i=0,count=node.ChildNodes.Count;i<count;i++) {

				XmlNode heroNode = node.ChildNodes[i];

				CustomHeroVO hero = battleHeroList[i];

				heroNode.Attributes["id"].Value = hero.heroId.ToString();
				heroNode.Attributes["ap"].Value = hero.ap.ToString();
				heroNode.Attributes["hp"].Value = hero.hp.ToString();
				heroNode.Attributes["level"].Value = hero.level.ToString();
				heroNode.Attributes["skillLevel"].Value = hero.skillLevel.ToString();
			}
		}
		
	}

	//================================================================
	//						STAGE CONFIG
	//================================================================

	public void LoadStageCfg() {
		// The file must hold a JSON array. Each numeric field is turned to text and then parsed,
		// while BattleIdList is kept as raw text.
		string cfgPath = Application.dataPath + DataPath + StageCfgFile;
		string cfgData = System.IO.File.ReadAllText(cfgPath);

		LitJson.JsonData cfgJson = LitJson.JsonMapper.ToObject(cfgData);

		stageList = new List<StageVO> ();

		for(int i=0;i<cfgJson.Count;i++) {
			LitJson.JsonData stageData = cfgJson[i];

			StageVO vo = new StageVO();
			vo.Id = int.Parse( stageData["StageId"].ToString() );
			vo.AreaId = int.Parse( stageData["AreaId"].ToString() );
			vo.Number = int.Parse( stageData["Number"].ToString() );
			vo.strBattleList = stageData["BattleIdList"].ToString();
			vo.BossBattleId = int.Parse( stageData["RandomBossBattleId"].ToString() );

			stageList.Add(vo);
		}
	}

	public StageVO GetStageVOById( int id ) {
		// Returns the first stage with a matching id, or null when there is none.
		var vos = from stage in stageList where stage.Id == id select stage;
		if( vos.Count() > 0 ) {
			return vos.First();
		}
		return null;
	}

	public List<StageVO> GetStageByAreaId( int id ) {
		// Returns null, not an empty list, when no stage lies in the area.
		var vos = from stage in stageList where stage.AreaId == id select stage;
		if( vos.Count() > 0 ) {
			return vos.ToList();
		}
		return null;
	}

	//================================================================
	//						CUSTOM CONFIG
	//================================================================

	public void InitCustomStageInfo(){
		Debug.Log("++++++++++++++++++ InitCustomStageInfo +++++++++++++++++++ ");
		// Reloading the XML discards any field edits made since the last SaveData.
		LoadData();

		StageInfoVO stage_info = new StageInfoVO();
		// rankNum is the rank's number within the stage (BattleController reads it so); rank_id is the rank's id.
		stage_info.rank_id =  GameConfig.GetRankByStageAndLevel(stageId, rankNum).Id;
		stage_info.stage_id = stageId;
		stage_info.exp = battleExp;
		stage_info.chest1 = battleChest1;
		stage_info.chest2 = battleChest2;
		stage_info.chest3 = battleChest3;
		stage_info.rnboss = 0;
		if(addRnBoss) stage_info.rnboss = 1;
		// A random boss is added only when addRnBoss is set and battleId is not 1001.
		if(battleId == 1001) stage_info.rnboss = 0;
		stage_info.set_exp1 = setExp1;
		stage_info.set_exp2 = setExp2;
		stage_info.set_exp3 = setExp3;
		
		// Boss rewards follow addRnBoss alone, so they are still filled in when battleId 1001 has
		// forced rnboss back to 0.
		if(addRnBoss) {
			stage_info.boss_exp = bossExp;
			stage_info.boss_chest1 = bossChest1;
			stage_info.boss_chest2 = bossChest2;
			stage_info.boss_chest3 = bossChest3;
		}
		
		//helper
		UserInfoVO helper = new UserInfoVO();
		// The helper is built from the second loaded hero, so at least two heroes must exist in
		// the XML.
		helper.uid = battleHeroList[1].heroId;
		helper.weapon_id = battleHeroList[1].weaponId;
		helper.princess_id = friendQueenId;
		helper.princess_level = 1;
		
		stage_info.helper = helper;
		
		Global.CurrentStageInfo = stage_info;
		
		UserDataVO user_data = new UserDataVO ();
		LocalUserData local_data = new LocalUserData();
		
		local_data.openMainMusic = 0;
		if(openMusic) local_data.openMainMusic = 1;
		
		local_data.openSoundEffect = 0;
		if(openSound) local_data.openSoundEffect = 1;
		
		user_data.local_data = local_data;
		
		
		user_data.premium_ticket = premiumTicket;
		
		user_data.hero_id = battleHeroList[0].heroId;
		
		UserEquipmentVO equipped = new UserEquipmentVO();
		equipped.acce_id = 2011001;//coin shild
		equipped.princess_id = queenId;
		equipped.weapon_id = battleHeroList[0].weaponId;
		
		user_data.user_equiped = equipped;
		
		Global.UserData = user_data;
	}
	
	/// <summary>
	/// With useMiniTeam set, only the first two heroes are returned in a new list; otherwise the
	/// stored list itself is returned.
	/// </summary>
	public List<CustomHeroVO> CreateBattleHeroVoList(){
		
		if(useMiniTeam){
			
			List<CustomHeroVO> herolist = new List<CustomHeroVO> (){battleHeroList[0],battleHeroList[1]};
			return herolist;
		}
		
		return battleHeroList;
	}
}

/// <summary>
/// Holds one sandbox hero's settings. weaponId is derived at load from the hero id and list
/// position rather than read from the file.
/// </summary>
public class CustomHeroVO {
	public int heroId;
	public int weaponId;

	public int ap;
	public int hp;

	public int level;
	public int skillLevel;

	public float skillAttackRate = 1;
}
