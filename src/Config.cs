/*
 * Holds the game's shared settings in one static class: enums for environment, platform, update
 * path, run mode and config source, fixed camera and layer layout numbers, mutable runtime fields,
 * server URL building, and audio resource keys. Entrance.Awake writes the run mode, environment,
 * version, platform, update path, asset code and ServerUrl from its inspector fields, so the URL
 * properties give the intended hosts only after that has run. baseUrl picks a host from those
 * fields on every read and passes it through OnServer. The version, API and boot URL properties
 * then append fixed paths to it.
 */
using UnityEngine;

/// <summary>
/// config 变量配置 , 游戏基础运行环境
/// </summary>
public static class Config
{
	/// <summary>
	/// Entrance.Awake turns Singapore, Taiwan and China into the UI language; VISA has no case
	/// there, so choosing it leaves Lang.CurrentLang as it was.
	/// </summary>
	public enum OperatingEnvironment	// 运行环境
	{
		Singapore,
		China,
		Taiwan,
        VISA,
	}
	
	/// <summary>
	/// Copied from Entrance.Platform into RunningPlatform; baseUrl does not read it and tests
	/// Application.platform instead.
	/// </summary>
	public enum Platform	// 运行平台
	{
		Web,						
		Android,
		IPhone
	}

	/// <summary>
	/// Chooses between the two host families in baseUrl, and only on Android or in the Windows
	/// editor; other platforms pick their host by GameVersion.
	/// </summary>
	public enum VersionPath	// 更新路径
	{
		Path_A,				
		Path_B
	}

	// 远程服务器模式
	public enum RunModel
	{
		/// <summary>
		/// Manually matches no branch of baseUrl, so the host stays empty; Entrance shows a run
		/// mode picker and replaces the mode before Init runs.
		/// </summary>
		Manually,				
		/// <summary>
		/// Debug is the only mode that ignores platform and version and uses the fixed local
		/// network host with the journey folder added.
		/// </summary>
		Debug,	
		AdHoc,
		Release,
        QATest,
	}

    /// <summary>
    /// Within this class, only the ConfigSource field below uses this enum.
    /// </summary>
    public enum ConfigFileSource // config 文件来源
    {
        File,
        Bundle
    }
    #region Constant

	public const string WEIBOURL = "http://weibo.com/0000000000"; // 公司微博地址
	
	/// <summary>
	/// 教程步骤数
	/// </summary>
	public const int MaxTutorialStep = 7;
	
	/// <summary>
	/// 关卡战斗场景中的相机位置Z轴（屏幕正面）
	/// </summary>
	public const float BattleCameraPosZ = -100f;
	
	/// <summary>
	/// 摄像机最小尺寸（平板）
	/// </summary>
	public static float CameraSizeMin = 5.5f;
	/// <summary>
	/// 摄像机最小尺寸（手机样机）
	/// </summary>
	public const float CameraSizeMinIPhone = 4f;
	
	// 摄像机最大尺寸
	public const float CameraSizeMax = 10f;
	
	// BOSS战时摄像机尺寸
	public const float CameraSizeBoss = 5f;
	// 屏幕高度（摄像机最大尺寸时）
	public const float ScreenHeight = 20f;
	
	/// <summary>
	/// 像素比例
	/// </summary>
	public const float PixelRate = 0.026201503f;
	
		
	// 第一至第四层X坐标
	// 全景相机到X=0时的裁剪宽度（背景内容必须包含这部分）,hardcode
	public const float B1 = 47.686737f;   // 去除左右裁剪 留50个像素给出屏幕显示（Ipad）
	/// <summary>
	/// BG equals LayerWidth, and B1 to B4 grow with each layer: B2 and B3 are each 48 PixelRate
	/// above the one before, and B4 is 49 PixelRate above B3.
	/// </summary>
	public const float B2 = 48.94441f;
	public const float B3 = 50.20208f;
	public const float B4 = 51.485954f;
	
	// 全景相机到X=0时的裁剪宽度（背景内容必须包含这部分）
	public const float BG =  53.66068f;  // FG的高度按照背景的高度  最下部的草坪在地面上拉高10个像素
 	// Y轴偏移量 固定值 hardcode
	public const float FG = 39.302254f;
	
	/// <summary>
	/// 层宽度（160 PixelRate）
	/// </summary>
	public const float LayerWidth = 53.66068f;
	
	/// <summary>
	/// 场景中心到场景坐标0点的偏移量
	/// </summary>
	public const float CenterOffsetX = 20.30454f;
	
	// 触点左边界安全区域
	public const float SafeBoundLeft = 10f;
	// 触点右边界安全区域
	public const float SafeBoundRight = 0.1f;
	
	// UI排版 战斗中 界面高度 整体UI界面比例
	public const float BattleLayoutHeightRate = 0.2383135f;
	
	/// <summary>
	/// 最大排名
	/// </summary>
	public const int MaxRankNum = 10;
	
	#endregion
	

    /// <summary>
    /// Runtime flags; unlike the constants above these can be reassigned, and they keep these
    /// defaults until some other code sets them.
    /// </summary>
    public static bool isEditor = false;

    public static bool isSandBox = false;

    public static bool useLocalBattleConfig = true;
    
	/// <summary>
	/// shortName labels the Android home screen shortcut that Entrance.Init adds on first run.
	/// </summary>
	public static string shortName = "公主走你";
	public static string GameName = "公主走你";
	/// <summary>
	/// Replaced by Entrance.Version in Awake; off Android and the Windows editor, baseUrl matches
	/// this string exactly to choose a host.
	/// </summary>
	public static string GameVersion = "1.0.0";
	public static string IconURL = "http://publisher.example/knight/assets/icon.png";

	/// <summary>
	/// Vector3 is a struct, so each read returns a copy; changing a read value leaves the default
	/// as it was, and only assigning the field changes it.
	/// </summary>
	public static Vector3 DefaultHeroStartPos = new Vector3(-12.43f, -7.36f, -3f);
	public static Vector3 DefaultBindPosL = new Vector3(-10.3f, -5.7f, -10f);
	public static Vector3 DefaultBindPosR = new Vector3(8.6f, -5.7f, -10f);

	#region 云端配置服务器
	/// <summary>
	/// These three defaults hold only until Entrance.Awake overwrites them with its inspector
	/// values.
	/// </summary>
	public static RunModel GameRunMode = RunModel.Debug;									//服务器模式
	public static Platform RunningPlatform = Platform.Android;								//当前运行平台
	public static OperatingEnvironment GameOperatingEnvironment = OperatingEnvironment.Singapore;	//运行环境
	public static string ServerUrl;		// Entrance.serverUrl (or a side scene entrance's); replaces the host of the fixed URLs below when set (OnServer)
	// A fixed server URL (the run mode's, or a side scene's test server), moved onto ServerUrl (same path) when ServerUrl is set.
	public static string OnServer(string url) { return string.IsNullOrEmpty(ServerUrl) ? url : ServerUrl + new System.Uri(url).PathAndQuery.Substring(1); }
	/// <summary>
	/// Recomputed on every read with no caching, so a change to GameRunMode, GameVersionPath,
	/// GameVersion or ServerUrl shows in the next URL built. Every non-empty host ends in a slash,
	/// so the derived properties append paths without a leading one. A mode with no matching
	/// branch, such as Manually, yields an empty host.
	/// </summary>
	public static string baseUrl {
		get{
			string url = string.Empty;
			string fold = string.Empty;
			
			// fold is added only in the Debug branch; the other hosts are used as they stand.
			fold = "journey_cn_a/";
			
			if( GameRunMode == RunModel.Debug )			{url =  "http://192.168.1.112/" + fold;}
			else
			{
				// The Windows editor follows the Android rules, so editor runs get the Android
				// hosts; iPhone, web and every other platform go to the version switch below.
				if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor )
				{
					// Path_B hosts differ from the Path_A ones only by an extra subdomain prefix,
					// with the same three run modes.
					switch (GameVersionPath)
					{
					case VersionPath.Path_A:
						if( GameRunMode == RunModel.AdHoc )				{url = "http://princessand-st.studio.example/";}
						else if( GameRunMode == RunModel.QATest )		{url = "http://princessand-qa.studio.example/";}
						else if( GameRunMode == RunModel.Release ) 		{url = "http://princessand.studio.example/";}
						break;
					case VersionPath.Path_B:
						if( GameRunMode == RunModel.AdHoc )				{url = "http://b.princessand-st.studio.example/";}
						else if( GameRunMode == RunModel.QATest )		{url = "http://b.princessand-qa.studio.example/";}
						else if( GameRunMode == RunModel.Release ) 		{url = "http://b.princessand.studio.example/";}
						break;
					}
				}
				else
				{
					// Exact string match: 1.0.0 and 1.0.1 share hosts, 1.1.0 and 1.1.2 have their
					// own, and any other version, such as 1.1.1, falls to default.
					switch (GameVersion)
					{
					case "1.0.0":
					case "1.0.1":
						if( GameRunMode == RunModel.AdHoc )				{url = "http://v2.princess-st.studio.example/";}
						else if( GameRunMode == RunModel.QATest )		{url = "http://v2.princess-qa.studio.example/";}
						else if( GameRunMode == RunModel.Release ) 		{url = "http://v2.princess.studio.example/";}
						break;
					case "1.1.0":
						if( GameRunMode == RunModel.AdHoc )				{url = "http://v3.princess-st.studio.example/";}
						else if( GameRunMode == RunModel.QATest )		{url = "http://v3.princess-qa.studio.example/";}
						else if( GameRunMode == RunModel.Release ) 		{url = "http://v3.princess.studio.example/";}
						break;
					case "1.1.2":
						if( GameRunMode == RunModel.AdHoc )				{url = "http://v4.princess-st.studio.example/";}
						else if( GameRunMode == RunModel.QATest )		{url = "http://v4.princess-qa.studio.example/";}
						else if( GameRunMode == RunModel.Release ) 		{url = "http://v4.princess.studio.example/";}
						break;
					default:
						if( GameRunMode == RunModel.AdHoc )				{url = "http://princess-st.studio.example/";}
						else if( GameRunMode == RunModel.QATest )		{url = "http://princess-qa.studio.example/";}
						else if( GameRunMode == RunModel.Release ) 		{url = "http://princess.studio.example/";}
						break;
					}
				}
			}
			// OnServer keeps url when ServerUrl is empty; otherwise it drops the first slash from
			// url's path and query and appends the rest to ServerUrl. For example, a host with
			// path /a/ and a ServerUrl ending in :8080/ give that ServerUrl followed by a/.
			// ServerUrl must end in a slash for this join, and url must then parse as an absolute
			// URI, since System.Uri rejects an empty string.
			return OnServer(url);
		}
	}
	
	/// <summary>
	/// Set from Entrance.versionPath in Awake; baseUrl reads it only in the Android and Windows
	/// editor branch.
	/// </summary>
	public static VersionPath GameVersionPath = VersionPath.Path_A;							// 当前更新路径
	/// <summary>
	/// Each of these URL properties calls baseUrl anew, so each one reflects the settings at the
	/// moment it is read.
	/// </summary>
	public static string VersionPostUrl {get{return baseUrl +  "api/checkConfig.php?is_md5=1";}}
	public static string VersionFileUrl {get{return baseUrl +  "config/var/";}}				//游戏设计配置 目录
	
	public static string APIUrl { get { return baseUrl + "api/journey.php"; } }				//Journey API地址
	public static string BootUrl {get{ return baseUrl + "api/checkVersion.php";} }
	
	/// <summary>
	/// Entrance.Awake replaces this with assetServerCode as text, so 4000 becomes "4000".
	/// </summary>
	public static string GameAssetServerCode = "0000";
	#endregion

    /// <summary>
    /// Defaults to Bundle; nothing in this class reads it.
    /// </summary>
    public static ConfigFileSource ConfigSource = ConfigFileSource.Bundle;
    #region Audio
    // 音乐
    //键来自Global/Global Audio 的音乐名称字段
    public const string V_MUSIC_ALL = "Audio/Music/01 ALL";
    public const string V_MUSIC_UI = "Audio/Music/02 UI";
    public const string V_MUSIC_AREA1 = "Audio/Music/03 Area1";
    public const string V_MUSIC_AREA2 = "Audio/Music/05 Area2";
    public const string V_MUSIC_AREA3 = "Audio/Music/06 Area3";
    public const string V_MUSIC_AREA4 = "Audio/Music/07 Area4";
    public const string V_MUSIC_AREA5 = "Audio/Music/08 Area5";
    /// <summary>
    /// File numbers do not follow the constant order: the boss theme is 04, between Area1 at 03 and
    /// Area2 at 05.
    /// </summary>
    public const string V_MUSIC_RNBOSS = "Audio/Music/04 Boss battle 1";

    // 映射音效

    //键来自BATTLE SE的C2字段

    //战斗音效
    public const string V_BATTLE_WIN = "Battle/01 Win";
    /// <summary>
    /// These effect keys, like all keys below, have no Audio/ prefix, unlike the music paths above,
    /// and start with their folder name.
    /// </summary>
    public const string V_BATTLE_LOSE = "Battle/02 Lose";
    public const string V_BATTLE_WARNING = "Battle/03 Warning loop";
    public const string V_BATTLE_CHANGE_PERSON = "Battle/04 Change person";
    public const string V_BATTLE_PACE = "Battle/05 Pace";
    public const string V_BATTLE_CROWN = "Battle/06 Crown";
    public const string V_BATTLE_BIGGER = "Battle/07 Bigger";

    /// <summary>
    /// Heart is file 15, placed here out of numeric order; files 08 to 14 follow.
    /// </summary>
    public const string V_BATTLE_HEART = "Battle/15 Heart";

    public const string V_BATTLE_HERO_IMPACT = "Battle/08 Hero impact";
    public const string V_BATTLE_LEVELUP_BIG = "Battle/09 level up or receive item BIG";
    public const string V_BATTLE_LEVELUP_MED = "Battle/10 level up or receive item MED";
    public const string V_BATTLE_LEVELUP_SMALL = "Battle/11 level up or receive item SMALL";
    public const string V_BATTLE_PRINCESS_KICK = "Battle/12 Princess Kick";
    public const string V_BATTLE_PRINCESS_RUN = "Battle/13 Princess run";
    public const string V_BATTLE_AROUND_SPIN = "Battle/14 Around spin";

    //UI音效
    public const string V_UI_FOLLOWER_UPGRADE = "UI/04 Member level up";
    public const string V_UI_SKILL_UPGRADE = "UI/05 Power up";
    public const string V_UI_SPARKLE = "UI/06 Comet sparkle";
    public const string V_UI_PREMIUM_TICKET = "UI/07 Prem gacha";
    public const string V_UI_COMMON_TICKET = "UI/08 Normal gacha";
                                                                          //秒返福袋用的两个声音
    public const string V_UI_SCORE = "UI/10 Score";
    public const string V_UI_SCORE_END = "UI/11 Score end";

    public const string V_UI_STAGE_CLEAR = "UI/12 Stage clear";
    public const string V_UI_Flip = "UI/13 Flip";
    public const string V_UI_Flip_Stop = "UI/14 Flip stop";

    //英雄ATK
    public const string V_HEROES_COWBOY_ATK = "Heroes/01 Gunman ATK";
    /// <summary>
    /// Constant names and file names do not always match, for example COWBOY plays 01 Gunman and
    /// RIPPER plays 03 Sickle, so search by value when looking for a sound.
    /// </summary>
    public const string V_HEROES_SWORDMAN_ATK = "Heroes/02 Swordsman ATK";
    public const string V_HEROES_RIPPER_ATK = "Heroes/03 Sickle ATK";
    public const string V_HEROES_ARCHER_ATK = "Heroes/04 Archer ATK";
    public const string V_HEROES_LANCER_ATK = "Heroes/05 Spearman ATK";
    public const string V_HEROES_WIZARD_ATK = "Heroes/06 Enchanter ATK";
    public const string V_HEROES_SAMURAI_ATK = "Heroes/07 Samurai ATK";
    public const string V_HEROES_BOXER_ATK = "Heroes/08 Boxer ATK";
    public const string V_HEROES_DEATH = "Heroes/09 Death";
    /// <summary>
    /// V_UNIT_HIT lives in the Heroes folder, though its name has no HEROES part.
    /// </summary>
    public const string V_UNIT_HIT = "Heroes/10 Hit";

    public const string V_HEROES_PRIEST_ATK = "Heroes/11 Minister ATK";
    public const string V_HEROES_SNIPER_ATK = "Heroes/12 Sniper ATK";

    //怪物AI
    public const string V_MONSTERS_TREX_HURT = "Monster/A1 Dinosaur hurt";
    /// <summary>
    /// Boss keys keep an area code in the file name (A1 to A5, E1 to E3, E303, E304), while the
    /// verb may differ from the constant, such as DASH playing jump and TAIL playing Spin.
    /// </summary>
    public const string V_MONSTERS_TREX_DEATH = "Monster/A1 Dinosaur death";
    public const string V_MONSTERS_TREX_DASH = "Monster/A1 Dinosaur jump";
    public const string V_MONSTERS_TREX_ROAR = "Monster/A1 Dinosaur Roar";
    public const string V_MONSTERS_TREX_TAIL = "Monster/A1 Dinosaur Spin";
    public const string V_MONSTERS_TREX_STEP = "Monster/A1 Dinosaur step";

    /// <summary>
    /// Ordinary monsters have one attack file each, with no area code.
    /// </summary>
    public const string V_MONSTERS_BEE_ATK = "Monster/Bee ATK";
    public const string V_MONSTERS_OWL_ATK = "Monster/Owl ATK";
    public const string V_MONSTERS_FLOWER_ATK = "Monster/Flower ATK";

    public const string V_MONSTERS_MONKFISH_HURT = "Monster/A2 Monkfish hurt";
    public const string V_MONSTERS_MONKFISH_DEATH = "Monster/A2 Monkfish death";
    public const string V_MONSTERS_MONKFISH_KNOCK = "Monster/A2 Monkfish Front";
    public const string V_MONSTERS_MONKFISH_JET = "Monster/A2 Monkfish Roar";
    public const string V_MONSTERS_MONKFISH_DASH = "Monster/A2 Monkfish spin";
    public const string V_MONSTERS_MONKFISH_STEP = "Monster/A2 Monkfish step";

    public const string V_MONSTERS_CLAM_ATK = "Monster/Clam ATK";
    public const string V_MONSTERS_CRAB_ATK = "Monster/Crab ATK";
    public const string V_MONSTERS_BLOWFISH_ATK = "Monster/Pufferfish ATK";
    public const string V_MONSTERS_SQUID_ATK = "Monster/Squid ATK";

    public const string V_MONSTERS_CACTUS_HURT = "Monster/A3 Cactus hurt";
    public const string V_MONSTERS_CACTUS_DEATH = "Monster/A3 Cactus death";
    public const string V_MONSTERS_CACTUS_KNOCK = "Monster/A3 Cactus ATK";
    public const string V_MONSTERS_CACTUS_THRON = "Monster/A3 Cactus kneel";
    public const string V_MONSTERS_CACTUS_RANGE = "Monster/A3 Cactus spins";

    public const string V_MONSTERS_EYE_ATK = "Monster/Eye ATK";
    public const string V_MONSTERS_MOLE_ATK = "Monster/Mole ATK";
    public const string V_MONSTERS_PIG_ATK = "Monster/Pig ATK";
    public const string V_MONSTERS_GHOST_ATK = "Monster/Ghost ATK";

    public const string V_MONSTERS_BEAR_HURT = "Monster/A4 Bear hurt";
    public const string V_MONSTERS_BEAR_DEATH = "Monster/A4 Bear death";
    public const string V_MONSTERS_BEAR_KNOCK = "Monster/A4 Bear jump ATK";
    public const string V_MONSTERS_BEAR_RAOR = "Monster/A4 Bear Roar";
    public const string V_MONSTERS_BEAR_THROWN = "Monster/A4 Bear swing";
    public const string V_MONSTERS_BEAR_STEP = "Monster/A4 Bear step";

    public const string V_MONSTERS_BIGFOOT_ATK = "Monster/Big ATK";
    public const string V_MONSTERS_PENGUIN_ATK = "Monster/Penguin ATK";
    public const string V_MONSTERS_SEAL_ATK = "Monster/Seal ATK";

    public const string V_MONSTERS_BIGMOUTH_ATK = "Monster/A5 BigMouth ATK";
    public const string V_MONSTERS_BIGMOUTH_DEATH = "Monster/A5 BigMouth death";
    public const string V_MONSTERS_BIGMOUTH_FLY = "Monster/A5 BigMouth fly";
    public const string V_MONSTERS_BIGMOUTH_HURT = "Monster/A5 BigMouth hurt";
    public const string V_MONSTERS_BIGMOUTH_ROAR = "Monster/A5 BigMouth roar";
    public const string V_MONSTERS_BIGMOUTH_SPIN = "Monster/A5 BigMouth Spin";

    public const string V_MONSTERS_CLOUD_ATK = "Monster/Cloud ATK";
    public const string V_MONSTERS_BALLOON_ATK = "Monster/Hot Air Balloon ATK";
    public const string V_MONSTERS_MUSHROOM_ATK = "Monster/Mushrooms ATK";
    public const string V_MONSTERS_RABBIT_ATK = "Monster/Rabbit ATK";

    public const string V_MONSTERS_LIZARD_BIG = "Monster/E2 Lizard big";
    public const string V_MONSTERS_LIZARD_DEATH = "Monster/E2 Lizard death";
    public const string V_MONSTERS_LIZARD_SHOCK = "Monster/E2 Lizard Electricity";
    public const string V_MONSTERS_LIZARD_HURT = "Monster/E2 Lizard hurt";
    public const string V_MONSTERS_LIZARD_JUMP = "Monster/E2 Lizard jump";
    public const string V_MONSTERS_LIZARD_ROAR = "Monster/E2 Lizard Roar";
    public const string V_MONSTERS_LIZARD_STEP = "Monster/E2 Lizard step";

    public const string V_MONSTERS_ELEPHANT_DEATH = "Monster/E1 Elephant death";
    public const string V_MONSTERS_ELEPHANT_FLY = "Monster/E1 Elephant fly";
    public const string V_MONSTERS_ELEPHANT_HURT = "Monster/E1 Elephant hurt";
    public const string V_MONSTERS_ELEPHANT_NOSE = "Monster/E1 Elephant Nose";
    public const string V_MONSTERS_ELEPHANT_RUSH = "Monster/E1 Elephant rush";
    public const string V_MONSTERS_ELEPHANT_KNOCK = "Monster/E1 Elephant squat";
    public const string V_MONSTERS_ELEPHANT_STEP = "Monster/E1 Elephant step";

    public const string V_MONSTERS_ALPACA_DEATH = "Monster/E3 Alpaca Death";
    public const string V_MONSTERS_ALPACA_KNOCK = "Monster/E3 Alpaca Jump";
    public const string V_MONSTERS_ALPACA_SWIPE = "Monster/E3 Alpaca Attack";
    public const string V_MONSTERS_ALPACA_KICK = "Monster/E3 Alpaca Kick";
    public const string V_MONSTERS_ALPACA_WALK = "Monster/E3 Alpaca Walk";
    public const string V_MONSTERS_ALPACA_HURT = "Monster/E3 Alpaca Hurt";

    /// <summary>
    /// The HORSE keys all point at the E303 BOSS files.
    /// </summary>
    public const string V_MONSTERS_HORSE_DEATH = "Monster/E303 BOSS Death";
    public const string V_MONSTERS_HORSE_KNOCK = "Monster/E303 BOSS Jump";
    public const string V_MONSTERS_HORSE_FLY = "Monster/E303 BOSS Fly";
    public const string V_MONSTERS_HORSE_ROAR = "Monster/E303 BOSS Roar";
    public const string V_MONSTERS_HORSE_RUSH = "Monster/E303 BOSS Rush";
    public const string V_MONSTERS_HORSE_WIND = "Monster/E303 BOSS Wind";
    public const string V_MONSTERS_HORSE_HURT = "Monster/E303 BOSS Hurt";

    public const string V_MONSTERS_TURTLE_DEATH = "Monster/E304 Turtle Death";
    public const string V_MONSTERS_TURTLE_SPIN = "Monster/E304 Turtle Spin";
    public const string V_MONSTERS_TURTLE_ROAR = "Monster/E304 Turtle Roar";
    public const string V_MONSTERS_TURTLE_STEP = "Monster/E304 Turtle Step";
    public const string V_MONSTERS_TURTLE_FIRE = "Monster/E304 Turtle Fire";
    public const string V_MONSTERS_TURTLE_HURT = "Monster/E304 Turtle Hurt";

    //战斗怪物通用
    public const string V_MONSTERS_DEATH_1 = "Monster/Monster death 1";

    /// <summary>
    /// Two generic death sounds share the Monster folder with the bosses' own death sounds.
    /// </summary>
    public const string V_MONSTERS_DEATH_2 = "Monster/Monster death 2";

    public const string V_MONSTERS_BOOM = "Monster/Boom";

    //抽卡

    public const string V_UI_SUMMON_BLAST = "UI/Summon/Blast";
    /// <summary>
    /// Summon keys sit one folder deeper, under UI/Summon.
    /// </summary>
    public const string V_UI_SUMMON_NARROW = "UI/Summon/Narrow";
    public const string V_UI_SUMMON_OPEN = "UI/Summon/Open";
    #endregion
}
