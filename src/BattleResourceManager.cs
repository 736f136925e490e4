/*
 * Keeps one lazily created manager object that loads battle assets and builds battle objects from
 * them. Callers first register ids with AddAssetBuildInfo, which groups asset names under their
 * bundle name. PreloadBattleBundles then turns those groups into a load list, optionally loads a
 * boss intro bundle first, and queues the rest through BundleManager. Each loaded bundle copies
 * its listed assets into sourceDic under their id string before it is unloaded. The Create and Get
 * methods then clone from sourceDic or from Resources paths, and small effects are recycled
 * through keyed pools until CleanAll clears everything.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using KGFUtils.Asset.AssetBundles;

public class BattleResourceManager : GameAssetBuilderBase
{
	/// <summary>
	/// Chooses which UFactory lookup AddAssetBuildInfo uses to find a bundle name; BossIntro gets
	/// no bundle name there, so registering it only logs a message.
	/// </summary>
	public enum AssetType
	{
		Hero,
		Princess,
		Weapon,
		Monster,
		Battle,
		BossIntro
	}
	
	public delegate void OnBattleObjectInitOverDelegate();
	public delegate void OnBundlesLoadingDelegate(float precent);
	public delegate void OnBundlesLoadedDelegate(int code, string msg);
	public delegate void OnActionEndDelegate(GameObject obj);
	
	/// <summary>
	/// The _PATH constants are Resources paths passed to GetResourceObject or Resources.Load, while
	/// the _KEY constants name pools in cachePool and must match between a Get method and its Save
	/// method.
	/// </summary>
	public const string UNIT_SKILL_PATH = "Prefab/Effect/UnitSkill/";
	public const string UNIT_SHELL_PATH = "Prefab/Character/Base/UnitShell";
	public const string BATTLE_BG_PATH = "Prefab/BattleAssets/BG";
	
	public const string DROP_ITEM_PATH = "Prefab/BattleAssets/DropItem";
	public const string MONSTER_WEAKPOINT_PATH = "Prefab/BattleAssets/WeakpointMark";
	public const string HITBOX_PATH = "Character/Base/HitBox";
	public const string HITBOX_KEY = "HitBox";
	public const string BATTLE_COIN_PATH = "Prefab/BattleAssets/BattleCoin";
	public const string BATTLE_COIN_KEY = "BattleCoin";
	public const string COIN_TEXT_PATH = "Prefab/BattleAssets/CoinText";
	public const string COIN_TEXT_KEY = "CoinText";
	public const string HEAL_TEXT_PATH = "Prefab/BattleAssets/HealText";
	public const string HEAL_TEXT_KEY = "HealText";
	public const string HIT_TEXT_PATH = "Prefab/BattleAssets/HitText";
	public const string HIT_TEXT_KEY = "HitText";
	public const string CRITICAL_WORD_PATH = "Prefab/BattleAssets/CriticalWord";
	public const string CRITICAL_WORD_KEY = "CriticalWord";
	public const string DEFAULT_OBJCT_PATH = "Prefab/BattleAssets/DefaultObject";
	
	/// <summary>
	/// CreateBattleObject loads the stage path from Resources instead of sourceDic when the battle
	/// resource id is 1001.
	/// </summary>
	public const string COIN_BOAT_STAGE_PATH = "CoinBoat/Stage";
	public const string COIN_BOAT_MODEL_PATH = "CoinBoat/Boat";
	
	
	public const string UNIT_AM_PATH = "Prefab/Character/AttackModule/";			//AM路径
	public const string UNIT_DM_PATH = "Prefab/Character/DeathModule/";				//DM路径
	public const string BATTLE_ITEM_PLACEHOLDER = "Prefab/BattleItem/ph";			//Item路径
	
	public const string FGPM_ICE_PATH = "PMaterial/FGPM_Ice";		//冰地 材质路径
	public const string FGPM_CLOUD_PATH = "PMaterial/FGPM_Cloud";	//云上 材质路径
	
	public const string LOOPBG_ALPACA = "LoopBG/AlpacaLoopBG";
	public const string FINGER_HINT_PATH = "Prefab/BattleAssets/FingerHint";
	public const string HERO_TOMB_PATH = "Prefab/BattleAssets/HeroTombStone";
	

	/// <summary>
	/// Besides naming a bundle, Bundle_CfgBattle_Name is also the folder name inside the local path
	/// read by CreateCfgBattleVOFromLocal.
	/// </summary>
	public const string Bundle_CfgBattle_Name = "bundle_cfg_battle";
	public const string Bundle_Princess_Name = "bundle_princess";
	public const string Bundle_Monster_1_Name = "bundle_monster_1";
	public const string Bundle_Monster_2_Name = "bundle_monster_2";
	public const string Bundle_Monster_3_Name = "bundle_monster_3";
	public const string Bundle_Monster_4_Name = "bundle_monster_4";
	public const string Bundle_Monster_5_Name = "bundle_monster_5";
	public const string Bundle_Monster_Chest_Name = "bundle_monster_chest";
	
	public const int CoinBoat_stageNumber = 50;
	/// <summary>
	/// SetGroundPMByAreaId matches these ids: 104 gets the ice material, and 105, 303 and 351 all
	/// get the cloud material.
	/// </summary>
	public const int AREA_ICE = 104;		//冰雪乡
	public const int AREA_CLOUD = 105;		//虚无之境
	public const int AREA_ALPACA = 351;		//羊驼乡
	public const int AREA_UNICORN = 303;	//森灵仙境
	
	private GameObject _effectObject;
	/// <summary>
	/// Until another object is assigned, this property returns the manager's own GameObject;
	/// assigning null brings that fallback back on the next read.
	/// </summary>
	public GameObject effectObject{
		get{
			if(_effectObject == null)
			{
				_effectObject = gameObject;
			}
			return _effectObject; 
		}
		set{ _effectObject = value;}
	}
	
	private static BattleResourceManager instance;
	/// <summary>
	/// The first read builds the manager through InitManager, so Init has already run on any
	/// instance returned here.
	/// </summary>
	public static BattleResourceManager Instance
	{
		get
		{
			if(instance == null)
			{
				InitManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Creates a new named GameObject, adds this component to it, and runs Init before the instance
	/// is handed out.
	/// </summary>
	static void InitManager(){
		GameObject go = new GameObject();
		go.name = "[Battle Resource Manager]";
		instance = go.AddComponent<BattleResourceManager>();
		instance.Init();
	}
	
	/// <summary>
	/// This must be assigned before a boss intro bundle arrives, because OnGetBossIntroBundle reads
	/// battleInfoVO from it.
	/// </summary>
	public BattleController battleController;
	public BundleManager bundleManager;
	public OnBundlesLoadingDelegate onBundleLoading;//allBundlesLoading
	public OnBundlesLoadedDelegate onAllBundlesLoaded;
	public OnBattleObjectInitOverDelegate onBattleObjectInitOver;
	
	/// <summary>
	/// Maps an asset name to its loaded object: bundle assets sit under their id string and
	/// Resources assets under their full path.
	/// </summary>
	Dictionary<string, UnityEngine.Object> sourceDic;
	ObjectCachePool cachePool;
	/// <summary>
	/// Pooled objects are parked under this transform by RestoreGameObject.
	/// </summary>
	Transform cacheContainer;
		
	StageVO stageVO;
	int areaId;
	int stageId;
	
	int loadIndex;		
	int loadTotal;
	List<string> loadList;
	int retryTime;
	private int retryMax = 3;
	int lastLoadCode;
	
	AssetBundle battleCfgBundle;
	BootDataVO bootData;
	/// <summary>
	/// Filled by AddAssetBuildInfo, read by GetBundleLoadList and SaveSourceFromBundle, and emptied
	/// by ClearAssetBuildInfo; each list holds a name only once.
	/// </summary>
	Dictionary<string, List<string>> sourceInfoDic;	//用于保存和bundle中要读取的target. Dictionary<BundleName, List<ResManName>>
	
	BossIntroSceneBase bossIntro;
	
	/// <summary>
	/// Runs once from InitManager and creates the dictionaries, the pool reference and the cache
	/// container that the other methods use.
	/// </summary>
	void Init()
	{
		loader = BundleLoader.GetLoader("BattleAssetLoader");
		AddChildObject(loader.gameObject);
		
		if(bundleManager == null) 
		{
			bundleManager = BundleManager.Instance;
		}
		
		sourceDic = new Dictionary<string, UnityEngine.Object>();
		cachePool = ObjectCachePool.Instance;
		
		sourceInfoDic = new Dictionary<string, List<string>>();
		GameObject cache = new GameObject();
		cache.name = "Cache";
		cacheContainer = cache.transform;
		cacheContainer.parent = this.gameObject.transform;
		// Parked objects are reset to local zero under this container, so they rest 1000 units
		// above the manager.
		cacheContainer.localPosition = new Vector3(0, 1000, 0);
	}

	private BundleLoader loader;
	
	/**开始批量加载资源 在战斗前一个阶段调用（准备战斗开始）*/
	public void PreloadBattleBundles(StageVO stageVO, OnBundlesLoadedDelegate onLoadedCallback, OnBundlesLoadingDelegate onLoadingCallback = null)
	{
		this.stageVO = stageVO;
		this.areaId = stageVO.AreaId;
		this.stageId = stageVO.Id;
		bootData = Global.BootData;
		Debug.Log("Prepare Load Battle Resource:  Area["+areaId+"] Stage["+stageId+"]");	//显示当前正在加载的stageVo
		
		this.onBundleLoading = onLoadingCallback;		//设定批量加载处理
		this.onAllBundlesLoaded = onLoadedCallback;		//设定加载结束处理
		
		GetBundleLoadList();
		
		InitBossIntro();
	}
	
	private void InitBossIntro()
	{
		// The intro bundle is requested only when the stage lists at least one intro bundle and
		// the current stage has an area boss; only the first listed id is used.
		if(stageVO.Bundle.BundleIntro != null && stageVO.Bundle.BundleIntro.Length > 0 && Global.CurrentStageInfo.hasAreaBoss) 
		{
			int bundleId = stageVO.Bundle.BundleIntro[0];
			bundleManager.Load(bundleId, OnGetBossIntroBundle);
		} else {
			this.StartAssetsQueueLoad();
		}
	}
	
	/// <summary>
	/// If the load fails or the bundle is null, the intro is skipped but the main queue still
	/// starts. Boss ids above zero are collected from the battle settings: settings with bossId 0,
	/// 2001 and 0 give the list [2001]. The bundle is unloaded with false even if no intro scene
	/// was created, so objects already extracted from it stay alive.
	/// </summary>
	void OnGetBossIntroBundle( int code, string msg, AssetBundle bundle)
	{
		Debug.Log("------OnGetBossIntroBundle: "+code + " Bundle: "+bundle);
		if(code == 0 && bundle != null) 
		{
			bossIntro = CreateBossIntroScene();
			if(bossIntro != null)
			{
				bossIntro.Init();
				List<int> bossIds = new List<int>();
				BattleInfoVO battleInfoVO = battleController.battleInfoVO;
				Debug.Log("------------------------- Init Intro Assets----------------------------");
				Debug.Log("bossId: "+battleInfoVO.bossId);
				Debug.Log("rnBossId: "+battleInfoVO.rnBossId);
				for(int i=0, len=battleInfoVO.battleSettingList.Count; i<len; i++) 
				{
					BattleSettingVO item = battleInfoVO.battleSettingList[i] as BattleSettingVO;
					if(item.bossId > 0) {
						Debug.Log("Add Boss Data =====================> "+item.bossId);
						bossIds.Add(item.bossId);
					}
				}
				bossIntro.ExtractBundle(bossIds, bundle);
			} 
			bundle.Unload(false);
		}
		this.StartAssetsQueueLoad();
	}
	
	void StartAssetsQueueLoad()
	{
		// The per-bundle handler is set on the shared BundleManager before the queue starts, so
		// every bundle in this queue passes through OnGetBundle; this replaces any handler set
		// earlier.
		bundleManager.onQueueBundleLoaded = this.OnGetBundle;
		bundleManager.LoadQueue(loadList.ToArray(), this.OnPreloadOver, this.OnPreloading, 0f);	//载入所有需要的bundle
	}
	
	/**当一个bundle加载完毕*/
	void OnGetBundle( AssetBundle bundle)
	{
		SaveSourceFromBundle(bundle);	//将必须的资源从载入的bundles中，存放到自己的字典里
		bundle.Unload(false);
		Resources.UnloadUnusedAssets();
	}
	
	/**当整个加载过程一直进行时，回调*/
	void OnPreloading( float per )
	{
		if(onBundleLoading != null) 
		{
			onBundleLoading( per );
		}
	}

	/**在载入的队列资源全部完毕后，回调，都是在这个方法中调用方法*/
	void OnPreloadOver(int code, string error, AssetBundle[] bundles) 
	{
		if(onAllBundlesLoaded != null) 
		{
			onAllBundlesLoaded(code, error);
		}
	}
	
	/**从Resources载入资源，并存放到字典里*/
	public UnityEngine.Object GetResourceObject(string name)
	{
		if(sourceDic == null) 
		{
			sourceDic = new Dictionary<string, UnityEngine.Object>();
		}
		UnityEngine.Object source = GetSource(name);
		source = Resources.Load(name) as UnityEngine.Object;
		if(source != null) 
		{
			sourceDic[name] = source;
			return source;
		}
		return null;
	}
	
	/**从字典里获得object，载入bundle后可用*/
	public UnityEngine.Object GetSource(string name)
	{
		if(sourceDic.ContainsKey(name)) 
		{
			return sourceDic[name];
		}
		return null;
	}
	
	//获取战斗场景背景物体
	public GameObject GetBattleBgObject()
	{
		return Instantiate(GetResourceObject(BATTLE_BG_PATH)) as GameObject;
	}
	
	//获取战斗场景物体
	public GameObject CreateBattleObject( int resId)
	{
		UnityEngine.Object battleResource;
		if(resId == 1001)	//藏宝船的战斗场景
		{
			battleResource = GetResourceObject(COIN_BOAT_STAGE_PATH);
			Debug.Log(">>>> Treasure Boat Stage: "+battleResource);
		}
		else
		{
			battleResource = GetSource(resId.ToString());
			Debug.Log(">>>> Get Battle["+resId+"] Object: "+battleResource);	//battleResourceId
		}
		if(battleResource != null)
		{
			GameObject battleObject = Instantiate(battleResource) as GameObject;
			return battleObject;
		}
		Debug.Log("Can't Find Battle Object SRC: ["+resId+"]");
		return null;
	}
	

	/**[战斗场景中的物品] 金币*/
	public BattleCoin GetBattleCoin()
	{
		BattleCoin battleCoin = null;
		GameObject go = (GameObject)cachePool.Get(BATTLE_COIN_KEY);
		if(go != null) 
		{
			go.SetActive(true);
			go.rigidbody.WakeUp();
			battleCoin = go.GetComponent<BattleCoin>();
			return battleCoin;
		} 
		UnityEngine.Object orgSrc = GetResourceObject(BATTLE_COIN_PATH);
		battleCoin = (Instantiate(orgSrc) as GameObject).GetComponent<BattleCoin>();
		return battleCoin;
	}
		
	public void SaveBattleCoin( GameObject obj )
	{
		// Puts the rigidbody to sleep, matching the WakeUp that GetBattleCoin calls when it reuses
		// the coin.
		obj.rigidbody.Sleep ();
		RestoreGameObject(BATTLE_COIN_KEY, obj);
	}
#region
	/**场景中的文字，可以随时间更新*/
	public SceneText GetCoinNumText()
	{
		SceneText text = null;		//一个text类型的变量；
		GameObject go = (GameObject)cachePool.Get(COIN_TEXT_KEY);
		UnityEngine.Object orgSrc;
		if(go != null) 
		{
			go.SetActive(true);
			text = go.GetComponent<SceneText>();		//获取这个变量身上的这个组件；
			text.ResetTextAlpha ();
			return text;
		}
		orgSrc = GetResourceObject(COIN_TEXT_PATH);
		orgSrc.name = "Text[CoinText]";
		text = (Instantiate(orgSrc) as GameObject).GetComponent<SceneText>();
		return text;
	}

	/*保存场景中的文字*/
	public void SaveCoinNumText( GameObject obj )
	{
		RestoreGameObject(COIN_TEXT_KEY, obj);
	}

	/**场景中的文字，可以随时间更新*/
	public SceneText GetHitNumText()
	{
		SceneText text = null;
		GameObject go = (GameObject)cachePool.Get(HIT_TEXT_KEY);
		if(go != null) 
		{
			go.SetActive(true);
			text = go.GetComponent<SceneText>();
			text.ResetTextAlpha ();
			return text;
		}  
		UnityEngine.Object orgSrc = GetResourceObject(HIT_TEXT_PATH);
		text = (Instantiate(orgSrc) as GameObject).GetComponent<SceneText>();
		text.name = "Text[HitText]";
		return text;
	}
	
	public void SaveHitNumText( GameObject obj )
	{
		RestoreGameObject(HIT_TEXT_KEY, obj);
	}

	
	/// <summary>
	/// Unlike the SceneText getters, a reused CriticalWord is only reactivated, with no alpha
	/// reset.
	/// </summary>
	public CriticalWord GetCriticalWord()
	{
		CriticalWord text = null;
		GameObject go = (GameObject)cachePool.Get(CRITICAL_WORD_KEY);
		if(go != null) 
		{
			go.SetActive(true);
			text = go.GetComponent<CriticalWord>();
			return text;
		}  
		UnityEngine.Object orgSrc = GetResourceObject(CRITICAL_WORD_PATH);
		text = (Instantiate(orgSrc) as GameObject).GetComponent<CriticalWord>();
		text.name = "Critcal [CriticalWord]";
		return text;
	}
	
	public void SaveCriticalWord( GameObject obj )
	{
		RestoreGameObject(CRITICAL_WORD_KEY, obj);
	}
	
	/// <summary>
	/// Same pooling pattern under HEAL_TEXT_KEY; return the object with SaveHealNumText.
	/// </summary>
	public SceneText GetHealNumText()
	{
		SceneText text = null;
		GameObject go = (GameObject)cachePool.Get(HEAL_TEXT_KEY);
		UnityEngine.Object orgSrc;
		if(go != null) 
		{
			go.SetActive(true);
			text = go.GetComponent<SceneText>();
			text.ResetTextAlpha ();
			return text;
		}
		orgSrc = GetResourceObject(HEAL_TEXT_PATH);
		orgSrc.name = "Text[HealText]";
		text = (Instantiate(orgSrc) as GameObject).GetComponent<SceneText>();
		return text;
	}

	/*保存场景中的文字*/
	public void SaveHealNumText( GameObject obj )
	{
		RestoreGameObject(HEAL_TEXT_KEY, obj);
	}

#endregion


	/// <summary>
	/// Reads a text file named from the battle id: id 12 gives "battle_12" under
	/// "File/bundle_cfg_battle/". When the read gives null or empty text, it builds defaults
	/// instead: ResourceId 0, BgId 1, and start and bind positions from Config.
	/// </summary>
	public CfgBattleVO CreateCfgBattleVOFromLocal(int battleId)
	{
		string fileName = "battle_"+battleId;
		string basePath = "File/"+Bundle_CfgBattle_Name+"/";
		string cfgjson = UFile.ReadLocalFile(fileName, basePath, "txt");
		CfgBattleVO cfgBattleVO;
		if(!string.IsNullOrEmpty(cfgjson)) 
		{
			Debug.Log("+++++++ Load Battle From: "+basePath+fileName);
			cfgBattleVO = GameConfig.GetCfgBattleVOFromJSON(cfgjson, battleId);	//获取CfgBattleJson中对应 battleId 的字符串
		} else {
			Debug.Log(">>>> Can't Find Local Json: "+fileName);
			cfgBattleVO = new CfgBattleVO();
			cfgBattleVO.BattleId = battleId;
			cfgBattleVO.ResourceId = 0;
			cfgBattleVO.BgId = 1;
			cfgBattleVO.HeroStartPos.SetPostion( Config.DefaultHeroStartPos );
			cfgBattleVO.BindPosL.SetPostion( Config.DefaultBindPosL );
			cfgBattleVO.BindPosR.SetPostion( Config.DefaultBindPosR );
		} 
		// Set again after both branches, so the returned BattleId always equals the argument.
		cfgBattleVO.BattleId = battleId;
		return cfgBattleVO;
	}
	
	
	//HeroUnitShell
	public static GameObject GetUnitShell()
	{
		return Instantiate(Resources.Load(UNIT_SHELL_PATH)) as GameObject;
	}
	
	//角色死亡模式
	public UnitDeathModuleBase CreateUnitDeadthModule( int characterId, GameObject hostObject)
	{
		string src = UNIT_DM_PATH + characterId;
		UnityEngine.Object orgSrc = GetResourceObject(src);
		if(orgSrc != null) 
		{
			GameObject go = Instantiate(orgSrc) as GameObject;
			go.name = "DM";
			if(hostObject != null)
			{
				go.transform.parent = hostObject.transform;
				go.transform.localPosition = Vector3.zero;
			}
			UnitDeathModuleBase dm = go.GetComponent<UnitDeathModuleBase>();
			return dm;
		}
		return null;
	}
	
	//获取Hero对象和武器对象
	public Hero CreateHero(int heroId, int weaponId)
	{
		Hero hero = CreateHeroObject(heroId);
		GameObject weapon = CreateWeaponObject(weaponId);
		
		if(weapon != null)
		{
			UFactory.BindWeaponToHero(hero, weapon);

		}
		return hero;
	}
	
	/// <summary>
	/// The body comes from sourceDic under the hero id string, which AddAssetBuildInfo with
	/// AssetType.Hero must have registered. It is parented as "Body" at local zero inside a unit
	/// shell tagged "hero", and the Hero component goes on the shell. The shell's BoxCollider is
	/// reused or added, then given a fixed center and a size with zero depth.
	/// </summary>
	public Hero CreateHeroObject(int heroId)
	{		
		GameObject go;
		UnityEngine.Object orgSrc = GetSource(heroId.ToString());
		if(orgSrc == null) 
		{
			Debug.Log("Can't find hero: "+heroId);
			return null;
		}
		go = Instantiate(orgSrc) as GameObject;
		GameObject rootObject = GetUnitShell();
		rootObject.tag = "hero";
		go.name = "Body";
		go.transform.parent = rootObject.transform;
		go.transform.localPosition = Vector3.zero;
		Hero hero = rootObject.AddComponent<Hero>();
		hero.heroId = heroId;
		hero.bodyObject = go;
		hero.SetBodyDirection( Role.Direction.Front );
		BoxCollider collider = rootObject.GetComponent<BoxCollider>();
		if(collider == null)
			collider = rootObject.AddComponent<BoxCollider>();
		collider.center = new Vector3(0.05f,  0.28f, 0f);
		collider.size = new Vector3(0.4f, 0.6f, 0f);
		collider.isTrigger = false;
		UFactory.SetHeroOutLine(go);
		return hero;
	}
	
	//获取武器对象
	public GameObject CreateWeaponObject(int weaponId)
	{
		string weaponName = weaponId.ToString();
		UnityEngine.Object orgSrc = GetSource(weaponName);
		
		if(orgSrc == null) 
		{
			Debug.Log("Can't find Weapon: "+weaponId);
			return null;
		}
		GameObject go = Instantiate(orgSrc) as GameObject;
		return go;
	}
	
	private GameObject CreateWeaponPlaceHolder( int weaponId )
	{
		// The name includes the id, so weapon 7 gives "WeaponHolder[7]".
		string src = "Prefab/Character/Base/WeaponPlaceHolder";
		GameObject weaponHolder = Instantiate(GetResourceObject(src)) as GameObject;
		weaponHolder.name = "WeaponHolder["+weaponId+"]";
		return weaponHolder;
	}
	
	
	/// <summary>
	/// Follows the hero pattern, but also resets the body scale to one, sets no tag, and uses a
	/// narrower collider with some depth.
	/// </summary>
	public Queen CreateQueenObject( int princessId)
	{
		GameObject rootObject = GetUnitShell();
		UnityEngine.Object orgSrc = GetSource(princessId.ToString());
		if(orgSrc == null) 
		{
			Debug.Log("Can't Find Princess Source: "+princessId);
			return null;
		}
		GameObject go = Instantiate(orgSrc) as GameObject;
		UFactory.SetHeroOutLine(go);
		go.name = "Body";
		go.transform.parent = rootObject.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		Queen queen = rootObject.AddComponent<Queen>();	//添加queen.cs的脚本
		queen.queenId = princessId;
		queen.bodyObject = go;
		BoxCollider collider = rootObject.GetComponent<BoxCollider>();
		if(collider == null)
			collider = rootObject.AddComponent<BoxCollider>();
		collider.center = new Vector3(0.05f,  0.28f, -0.02f);	//碰撞体属性→中心点
		collider.size = new Vector3(0.2f, 0.6f, 0.1f);		//碰撞体属性→尺寸
		collider.isTrigger = false;
		return queen;
	}
	
	public Queen CreateQueen( int queenId )
	{
		// CreateQueenObject returns null when the princess asset is missing, and then null is
		// returned here too.
		Queen queen = CreateQueenObject( queenId );
		// initState is set to 1 only on this path; CreateQueenObject leaves it unchanged.
		if(queen != null) queen.initState = 1;
		return queen;
	}
	
	/// <summary>
	/// The id-only overloads wrap the id in a fresh CfgMonsterVO, and the overloads without a rank
	/// use rank 1.
	/// </summary>
	public GameObject CreateMonsterObject(int monsterId)
	{
		CfgMonsterVO vo = new CfgMonsterVO();
		vo.MonsterId = monsterId;
		return CreateMonsterObject( vo );
	}
	
	public GameObject CreateMonsterObject( int monsterId, int rankNum)
	{
		CfgMonsterVO vo = new CfgMonsterVO();
		vo.MonsterId = monsterId;
		return CreateMonsterObject( vo, rankNum );
	}
	
	public GameObject CreateMonsterObject( CfgMonsterVO cfgVo)
	{
		return CreateMonsterObject(cfgVo, 1);
	}
	
	/// <summary>
	/// The source comes from sourceDic under the monster id string. The rigidbody is reused or
	/// added, then made kinematic without gravity, with rotation and X/Z position frozen. Monsters
	/// whose type is "chest" get a 0.02 outline instead of 0.03.
	/// </summary>
	public GameObject CreateMonsterObject(CfgMonsterVO cfgVO, int rankNum) 
	{
		int monsterId = cfgVO.MonsterId;
		UnityEngine.Object orgSrc = GetSource(monsterId.ToString());
		GameObject go = orgSrc != null ? Instantiate(orgSrc) as GameObject : null;
		// The object is named inside the null test, so a missing monster source returns null.
		if(go != null) 
		{
			go.name = "monster_"+monsterId;
			Monster monster = go.AddComponent<Monster>();
			monster.rankNum = rankNum;
			monster.cfgMonsterVO = cfgVO;
			//添加Rigidbody
			if(go.rigidbody == null) go.AddComponent<Rigidbody>();
			go.rigidbody.mass = 10;
			go.rigidbody.angularDrag = 0;
			go.rigidbody.drag = 0;
			go.rigidbody.isKinematic = true;
			go.rigidbody.useGravity = false;
			go.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
			float outlineSize = 0.03f;
			if(monster.monsterType == "chest") {
				outlineSize = 0.02f;
			}
			UFactory.SetMonsterOutline(go, outlineSize);
			AddMonsterAditionalAssets(monster);
			go.SetActive(true);
		}
		return go;
	}

	//生成并刷怪物
	public GameObject CreateMonsterObjectEmpty(int monsterId)
	{
		UnityEngine.Object orgSrc = GetSource(monsterId.ToString());
		GameObject monsterObject = Instantiate(orgSrc) as GameObject;
		CfgMonsterVO cfgMonsterVO = new CfgMonsterVO();
		cfgMonsterVO.MonsterId = monsterId;
		cfgMonsterVO.Scale = 1;
		Monster monster = monsterObject.AddComponent<Monster>();
		monster.cfgMonsterVO = cfgMonsterVO;
		UFactory.SetMonsterOutline(monsterObject);
		return monsterObject;
	}

	/// <summary>
	/// The id is read from the Monster component. Ids 3109 to 3111 get a treasure box watcher, 3100
	/// to 3105 a penguin watcher, and any other id gets nothing.
	/// </summary>
	private void AddMonsterAditionalAssets(Monster monster) 	//创建特殊怪物（宝箱和企鹅）
	{
		int id = monster.monsterId;
		switch(id) 
		{
		case 3109:		//TREASURE BOX
		case 3110:
		case 3111:
			monster.gameObject.AddComponent<StateWatcher_TreasureBox>();
			break;
		case 3100:	//PENGUIN
		case 3101:
		case 3102:
		case 3103:
		case 3104:
		case 3105:
			monster.gameObject.AddComponent<StateWatcher_Penguin>();
			break;
		}
	}
	
	public GameObject CreateMonsterWeakpointMark()
	{
		UnityEngine.Object orgSrc = GetResourceObject(MONSTER_WEAKPOINT_PATH);
		GameObject go = Instantiate(orgSrc) as GameObject;
		return go;
	}

	//战斗场景中的掉落物
	public GameObject CreateItem( CfgItemVO vo )	//根据CfgItemVO中的id，生成GameObject
	{
		UnityEngine.Object itemRes = GetResourceObject("Prefab/BattleItem/"+vo.ItemId);
		if(itemRes == null)
		{
			Debug.Log(">>>>>>>>>> Can't Find Item: "+vo.ItemId.ToString());
			itemRes = GetResourceObject(BATTLE_ITEM_PLACEHOLDER);
		}
		
		GameObject go = Instantiate(itemRes) as GameObject;
		
		//Add Item Logic
		BattleItem bi = go.AddComponent<BattleItem>();
		bi.cfgItemVO = vo;
		return go;
	}
	
	/// <summary>
	/// Every drop type clones the same prefab, and only the type field and the name, such as
	/// "DropItem[Type]", tell them apart. The result is null when the prefab is missing.
	/// </summary>
	public BattleDropItem CreateBattleDropItem( BattleDropItem.Type type ) 	//生成可拾取掉落物（红宝石，蛋，宝箱，翅膀）
	{
		BattleDropItem dropItem = null;
		UnityEngine.Object orgSrc = GetResourceObject(DROP_ITEM_PATH);
		if(orgSrc != null) 
		{
			dropItem = (Instantiate(orgSrc) as GameObject).GetComponent<BattleDropItem>();
			dropItem.name = "DropItem["+type+"]";
			dropItem.type = type;
		}
		return dropItem;
	}
	/// <summary>
	/// Loads the intro prefab by area id and places it at local y 5000. The returned component can
	/// be null if the prefab lacks BossIntroSceneBase.
	/// </summary>
	private BossIntroSceneBase CreateBossIntroScene()
	{
		string bossIntroPath = "Prefab/BossIntro/"+areaId;
		UnityEngine.Object orgSrc = GetResourceObject(bossIntroPath);
		if(orgSrc != null) {
			GameObject bossIntro = Instantiate(orgSrc) as GameObject;
			bossIntro.name = "BossIntro_"+areaId;
			bossIntro.transform.localPosition = new Vector3(0, 5000, 0);
			BossIntroSceneBase bossIntroScene = bossIntro.GetComponent<BossIntroSceneBase>();
			return bossIntroScene;
		}
		return null;
	}
	
	/// <summary>
	/// Stays null until an intro scene has been created from the boss intro bundle, and again after
	/// CleanAll.
	/// </summary>
	public BossIntroSceneBase GetBossIntroScene() {
		return bossIntro;
	}
#region
	//创建技能特效
	public GameObject CreateUnitSkillEffect( string name)
	{
		string skillEffectPath = UNIT_SKILL_PATH + name;
		UnityEngine.Object orgSrc = GetResourceObject(skillEffectPath);
		if(orgSrc != null) 
		{
			return Instantiate(orgSrc) as GameObject;
		}
		return null;
	}
#endregion

#region
	/// <summary>
	/// Deactivates the object, parks it under the cache container at local zero, and saves it under
	/// the key; the matching Get method reactivates it.
	/// </summary>
	private void RestoreGameObject(string key, GameObject obj)
	{
		obj.SetActive(false);
		obj.transform.parent = cacheContainer;
		obj.transform.localPosition = Vector3.zero;
		cachePool.Save(key, obj);
	}
	
	
	/******With Ground of the battle******/
	public void SetGroundPMByAreaId( GameObject target, int areaId) {
		string matPath = string.Empty;
		switch(areaId) {
		case AREA_ICE:
			matPath = FGPM_ICE_PATH;
			break;
		case AREA_CLOUD:
		case AREA_UNICORN:
		case AREA_ALPACA:
			matPath = FGPM_CLOUD_PATH;
			break;
		}
		SetPMByPath(target, matPath);
	}
	
	/// <summary>
	/// The collider keeps its current material unless both the collider and a PhysicMaterial at the
	/// path are found.
	/// </summary>
	public void SetPMByPath(GameObject target, string path) {
		Collider col = target.collider;
		PhysicMaterial mat = GetResourceObject(path) as PhysicMaterial;
		if(col != null && mat != null) 
		{
			col.material = mat;
		}
	}
#endregion	
	
	/// <summary>
	/// bgName is a full Resources path, such as LOOPBG_ALPACA, and the result is null when nothing
	/// loads.
	/// </summary>
	public GameObject GetLoopBG( string bgName)
	{
		UnityEngine.Object orgSrc = GetResourceObject(bgName);
		if(orgSrc != null) 
		{
			return Instantiate(orgSrc) as GameObject;
		}
		return null;
	}
	
	public FingerHint GetFingerHint()
	{
		UnityEngine.Object orgSrc = GetResourceObject(FINGER_HINT_PATH);
		if(orgSrc != null) 
		{
			return (Instantiate(orgSrc) as GameObject).GetComponent<FingerHint>();
		}
		return null;
	}
	
	public HeroTombStone GetHeroTombStone()
	{
		UnityEngine.Object orgSrc = GetResourceObject(HERO_TOMB_PATH);
		if(orgSrc != null) 
		{
			return (Instantiate(orgSrc) as GameObject).GetComponent<HeroTombStone>();
		}
		return null;
	} 
	
	/// <summary>
	/// Disposes the pool and the boss intro and empties both dictionaries, so the next battle must
	/// register its assets again before PreloadBattleBundles. OnDestroy also calls this.
	/// </summary>
	public void CleanAll()
	{
		if(cachePool != null) 
		{
			cachePool.Dispose ();
		}
		
		if(sourceDic != null) 
		{
			sourceDic.Clear ();
		}
		if(bossIntro != null) {
			bossIntro.Dispose();
			bossIntro = null;
		}
		ClearAssetBuildInfo();	//清除所有BundleALLName和存储的ResName的Dic总和
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Values are queued before Clear so the dictionary is not changed during enumeration; each
	/// queued asset is then unloaded.
	/// </summary>
	void CleanSourceDic()
	{
		if(sourceDic.Count > 0) {
			Queue<UnityEngine.Object> cleanQueue = new Queue<UnityEngine.Object>();
			foreach(KeyValuePair<string, UnityEngine.Object> pair in sourceDic) {
				cleanQueue.Enqueue(pair.Value);
			}
			sourceDic.Clear();
			while(cleanQueue.Count > 0) 
			{
				Resources.UnloadAsset(cleanQueue.Dequeue());
			}
			cleanQueue = null;
		}
	}
	
	void OnDestroy()
	{
		CleanAll();
	}
	
	#region
	/// <summary>
	/// The asset name is normally the id string. For battles it is the resource id instead, which
	/// the editor scene replaces when Config.isEditor is set. Names are grouped under their bundle
	/// without repeats: ids 101 and 102 in one bundle give that bundle the list ["101","102"]. An
	/// id whose bundle name comes back null or empty is only logged.
	/// </summary>
	public void AddAssetBuildInfo( int id, AssetType type) 
	{
		string bundleName = string.Empty;
		string sourceName = id.ToString();
		
		switch(type) {
		case AssetType.Hero:
			bundleName = UFactory.GetHeroBundleNameById(id);
			break;
		case AssetType.Weapon:
			bundleName = UFactory.GetWeaponBundleNameById(id);
			sourceName = id.ToString();
			break;
		case AssetType.Princess:
			bundleName = UFactory.GetPrincessBundleNameById(id);
			break;
		case AssetType.Monster:
			bundleName = UFactory.GetMonsterBundleNameById(id);
			break;
		case AssetType.Battle:
			int battleResId = GameConfig.GetBattleById(id).ResourceId;
			if(Config.isEditor) {
				battleResId = EditorConfig.sceneVO.resourceId;
			}
			bundleName = UFactory.GetBattleBundleNameById(battleResId);
			Debug.Log("+++++++++++++Add Battle Bundle Id ["+id+"] by resId["+battleResId+"]: \n"+bundleName);
			sourceName = battleResId.ToString();
			break;
			
		case AssetType.BossIntro:
			break;
		}
			
			
		
		if(!string.IsNullOrEmpty(bundleName)) 
		{
			if(!sourceInfoDic.ContainsKey( bundleName )) 
			{	//如果不包含这个bundleName，就增加sourceInfo
				sourceInfoDic[bundleName] = new List<string>();
			}
			List<string> list = sourceInfoDic[bundleName];
			if(!list.Contains(sourceName)) 
			{	//如果<BundleALLName>不包含这个资源名称，则增加它
				list.Add(sourceName);
			}
		} else {
			Debug.Log(">>> Can't find BundleName For ["+type+"]: "+ id);
		}
	}
	
	/**当退出场景时，清除暂存中的assetBuildInfo*/
	public void ClearAssetBuildInfo()
	{
		if(sourceInfoDic != null) sourceInfoDic.Clear();
	}
	#endregion
	
	/// <summary>
	/// Dictionary keys are already unique, so the list is simply the registered bundle names in
	/// enumeration order.
	/// </summary>
	void GetBundleLoadList()		/**获取当前需要加载的列表，即sourceInfoDic中的key，进行了去重*/
	{
		loadList = new List<string>();
		
		loadList.Clear();
		foreach(KeyValuePair<string, List<string>> pair in sourceInfoDic) 
		{
			string bundleName = pair.Key;
				
				if(!loadList.Contains(bundleName)) 
				{
					loadList.Add(bundleName);
				}
		}
	}

	/// <summary>
	/// The bundle is matched by name against the registered groups, and each listed name is loaded
	/// as a GameObject. Because every type is keyed by its bare id string, a later asset with the
	/// same id replaces the earlier entry in sourceDic. Names that fail to load are only logged.
	/// </summary>
	void SaveSourceFromBundle(AssetBundle bundle) 
	{
		string bundleName = bundle.name;
		
		if(sourceInfoDic.ContainsKey(bundle.name)) 
		{	// 如果 sourceInfoDic 包含在 bundleName
			List<string> list = sourceInfoDic[bundleName];
			for(int i=0, len=list.Count; i<len; i++) 
			{
				string name = list[i];
				UnityEngine.Object source = bundle.Load(name, typeof(GameObject));
				
				if(source != null) 
				{
					sourceDic[name] = source;		//将种类列表转移到sourceDic中
				} else {
					UnityEngine.Debug.Log("Error: >>> Load Source ["+name+"] from Bundle ["+bundleName+"] Fail !!!!");
				}
			}
		} else {
			UnityEngine.Debug.Log("Error: >>> Can't Find ["+bundleName+"] in AssetsDic !!");
		}		
	}
}
