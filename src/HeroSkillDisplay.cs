/*
 * Runs a looping skill showcase for one hero: it picks a per-hero configuration, loads the monster
 * asset bundle, spawns the configured monsters, NPCs and hero, then plays the hero's special
 * attack over and over. Control runs StartScene, CleanScene, InitScene, the bundle callback
 * OnMonsterBundleLoaded, InitAssets, the hero avatar callback, InitAssetEnd and HeroActionStart.
 * After each attack, OnHeroActionEnd, ResetScene and HeroActionStart repeat it through timed
 * Invoke calls. The state field moves from Start to Loading to Display, and a new StartScene is
 * refused only while Loading. sourceLib holds the bundle prefabs, and heroModel, monsterList and
 * npcList are the live objects that CleanScene destroys.
 */
using UnityEngine;
using System.Collections.Generic;

//宠物技能展示，展示时没有配合show

public class HeroSkillDisplay : MonoBehaviour {
    /// <summary>
    /// Loading is set just before the bundle request, and Display only once the hero avatar has
    /// reported ready.
    /// </summary>
    public enum State
    {
        Start,
        Loading,
        Display,
    }

    public Camera gameCamera;
    public GameObject effectsLayer;
    public GameObject heroContainer;
    public GameObject monsterContainer;

    private int heroId;
    private int skillLevel;
    /// <summary>
    /// Built by GetSkillData. It stays null until the first StartScene with a known hero id, and
    /// every Init method reads it.
    /// </summary>
    private HeroSkillDisplayCfg skillInfoData;//帮助信息
    private Hero heroModel;
    private List<Monster> monsterList;
    private List<Hero> npcList;
    /// <summary>
    /// Copied onto each spawned Monster.rankNum; nothing in this class changes it from 1.
    /// </summary>
    private int rankNum = 1;
    private List<string> monsterNameList;
    /// <summary>
    /// Every display monster is looked up by its id text in this single bundle.
    /// </summary>
    private string monsterBundleName = "bundle_monster_1";
    /// <summary>
    /// Bundle prefabs keyed by MonsterId.ToString(). Each InitScene recreates it empty, so prefabs
    /// from a previous hero are not reused.
    /// </summary>
    private Dictionary<string, Object> sourceLib;

    public State state = State.Start;
    private BattleResourceManager resManager;

    /// <summary>
    /// Static, so the name suffix keeps growing across restarts and instances, e.g. Hero[1001]_0
    /// and then Hero[1001]_1.
    /// </summary>
    public static int heroUid = 0;//构建时唯一标识

    /// <summary>
    /// 战场-宠物技能展示，初始化各个模块
    /// </summary>
    private void InitScene ()
    {
        skillInfoData.heroId = heroId;
        skillInfoData.heroSkillLevel = skillLevel;

        sourceLib = new Dictionary<string, Object> ();
        monsterNameList = new List<string>();
        // Every configured monster id is requested, duplicates included. The archer list 3001,
        // 3019, 3019 makes the bundle callback load and store key "3019" twice.
        for (int i = 0, max = skillInfoData.cfgMonsterVoList.Count; i < max; i++ )
        {
            monsterNameList.Add(skillInfoData.cfgMonsterVoList[i].MonsterId.ToString());
        }
        // Set before Load so that a StartScene arriving while the bundle is pending is ignored.
        state = State.Loading;
        // Setup continues in OnMonsterBundleLoaded, which the bundle manager calls back.
        BundleManager.Instance.Load(monsterBundleName,OnMonsterBundleLoaded);
    }

    // ---------------------------------------------------- 初始化英雄和NPC
    private void InitAssets ()
    {
        Debug.Log("------------ InitAssets >>> skillInfoData: " + skillInfoData);
        // Monsters and NPCs are placed before the hero. The hero's ready callback is what leads to
        // HeroActionStart, which aims at monsterList[0].
        InitAllMonsters();
        InitNPC();
        InitHero();
    }

    private void InitAssetEnd ()
    {
        // The only place the state becomes Display. It is reached 0.1 s after the hero avatar
        // reports ready.
        state = State.Display;
        HeroActionStart();
    }

    //根据id实例化skillData
    private HeroSkillDisplayCfg GetSkillData (int heroId)
    {
        HeroSkillDisplayCfg skillData = null;
        // Both ids of each pair, 1001/2001 through 1011/2011, map to the same config class. Any
        // other id leaves skillData null, and the method returns null, which StartScene logs.
        switch (heroId)
        {
            case 1001:
            case 2001:
                // Only the swordman config gets level-dependent placement. It reads the field
                // skillLevel, so StartScene must store that field before calling here.
                skillData = new SkillDisplayCfg_Swordman();
                ((SkillDisplayCfg_Swordman) skillData).SetPosByLevel(skillLevel);
                break;
            case 1002:
            case 2002:
                skillData = new SkillDisplayCfg_Archer();
                break;
            case 1003:
            case 2003:
                skillData = new SkillDisplayCfg_Lancer();
                break;
            case 1004:
            case 2004:
                skillData = new SkillDisplayCfg_Wizard();
                break;
            case 1005:
            case 2005:
                skillData = new SkillDisplayCfg_Samurai();
                break;
            case 1006:
            case 2006:
                skillData = new SkillDisplayCfg_Cowboy();
                break;
            case 1007:
            case 2007:
                skillData = new SkillDisplayCfg_Ripper();
                break;
            case 1008:
            case 2008:
                skillData = new SkillDisplayCfg_Pugilist();
                break;
            case 1009:
            case 2009:
                skillData = new SkillDisplayCfg_Sniper();
                break;
            case 1010:
            case 2010:
                skillData = new SkillDisplayCfg_Priest();
                break;
            case 1011:
            case 2011:
                skillData = new SkillDisplayCfg_Ninja();
                break;
        }
        if (skillData != null) 
        {
            // The id written here is the parameter, so 2001 yields a swordman config whose heroId
            // is 2001. InitHero builds the avatar from that id.
            skillData.heroId = heroId;
            skillData.heroSkillLevel = skillLevel;

            return skillData;
        }
        return null;
    }

    //给heroModel初始化值
    private void InitHero ()
    {
        // The avatar comes from the config's heroId and weaponId. OnHeroInitOver is the callback
        // that goes on to start the attack loop.
        GameObject heroObj = AvatarManager.Instance.CreateHeroAvatar (skillInfoData.heroId, skillInfoData.weaponId, OnHeroInitOver, 0.01f);
        heroObj.name = "Hero[" + skillInfoData.heroId + "]_" + heroUid;
        heroUid++;
        heroObj.transform.parent = heroContainer.transform;
        // ResetScene returns the hero to this same position on every loop.
        heroObj.transform.localPosition = skillInfoData.heroStartPos;
        
        heroModel = heroObj.GetComponent<Hero> ();
        heroModel.SetBodyDirection (Role.Direction.Right);
        heroModel.initState = (int)HeroActFSM.States.Idle;
        heroModel.effectsLayer = effectsLayer;
        
        // Fixed stats: level 1, attack value 0 and 10 of 10 HP. Only skillLevel comes from the
        // caller.
        heroModel.level = 1;
        heroModel.skillLevel = skillLevel;
        heroModel.attackValue = 0;
        heroModel.remainingHp = heroModel.totalHp = 10;
        // Invoked when the hero's action ends, which drives the repeat loop. CleanScene clears it
        // before destroying the hero.
        heroModel.onActionEnd = OnHeroActionEnd;
    }

    private void OnHeroInitOver (GameObject obj)
    {
        // Waits 0.1 s before the first attack. Because it is a string-based Invoke, CleanScene's
        // CancelInvoke can cancel it.
        Invoke ("InitAssetEnd", 0.1f);
    }

    private void InitNPC ()
    {
        // Recreated even when the config has no NPCs, so CleanScene always finds a list to empty.
        npcList = new List<Hero>();
        if (skillInfoData.cfgNPCVoList != null && skillInfoData.cfgNPCVoList.Count > 0)
        {
            HeroSkillDisplayCfg.CfgNPCVO npcVO;
            for (int i = 0, max = skillInfoData.cfgNPCVoList.Count; i < max; i++)
            {
                npcVO = skillInfoData.cfgNPCVoList[i];
                // No ready callback is passed, so NPCs play no part in starting the attack
                // sequence.
                GameObject heroObj = AvatarManager.Instance.CreateHeroAvatar(npcVO.heroId, npcVO.weaponId, null, 0.01f);
                heroObj.name = "NPC[" + npcVO.heroId + "]";
                heroObj.transform.parent = heroContainer.transform;
                heroObj.transform.localPosition = npcVO.startPos;

                Hero hero = heroObj.GetComponent<Hero>();
                hero.level = npcVO.level;
                hero.remainingHp = npcVO.hp;
                hero.totalHp = npcVO.hpTotal;
                hero.SetBodyDirection(Role.Direction.Right);
                hero.isActionUnit = true;
                hero.showStateText = false;
                // Every NPC faces right first and flips only when bodyDir is exactly -1. Any other
                // value, including the default 1, keeps it facing right.
                if (npcVO.bodyDir == -1)
                {
                    hero.SetBodyDirection(Role.Direction.Left);
                }
                // hideStateUILock defaults to true, so NPC state UI stays hidden unless a config
                // sets it to false.
                if (npcVO.hideStateUILock)
                {
                    hero.stateUILock = Hero.StateUILock.KeepHide;
                }
                hero.isActionUnit = true;
                hero.effectsLayer = effectsLayer;
                npcList.Add(hero);
            }
        }

    }

    //给monsterList实例化各个Monster然后赋值
    private void InitAllMonsters ()
    {
        monsterList = new List<Monster> ();
        // A config without a monster list logs and leaves monsterList empty. HeroActionStart then
        // sets no target.
        if (skillInfoData.cfgMonsterVoList == null) 
        {
            Debug.Log(">>> Can't find cfgMonsterVoList on Hero[" + heroId + "] skill display.");
            return;
        }
        CfgMonsterVO monsterVO;
        for (int i = 0, max = skillInfoData.cfgMonsterVoList.Count; i < max; i++)
        {
            monsterVO = skillInfoData.cfgMonsterVoList[i];
            if (monsterVO != null)
            {
                // Returns null when the bundle had no prefab for that id, and the entry is skipped
                // silently. The index in the name still counts skipped entries, e.g. FOE[3019]_2.
                Monster monster = CreateMonsterByVO(monsterVO);
                if (monster != null)
                {
                    monster.name = "FOE["+monsterVO.MonsterId+"]_" + i;
                    monster.transform.parent = monsterContainer.transform;
                    monster.transform.localPosition = monsterVO.GetPosition();
                    // Large HP, which ResetScene refills on every loop.
                    monster.remainingHp = monster.totalHp = 999999;
                    monster.showState = false;
                    monster.SetScale(monsterVO.Scale);
                    monsterList.Add(monster);
                }
            } 
            else 
            {
                Debug.Log(">>> Can't find monsterVO on Hero[" + heroId + "] skill display -> monster[" + i + "]");
            }
        }
    }

    //根据怪物id实例化
    private Monster CreateMonsterByVO (CfgMonsterVO cfgVO)
    {
        int monsterId = cfgVO.MonsterId;
        // The key is the same MonsterId.ToString() text used to fill sourceLib, so both sides must
        // use that format.
        Object source = GetSource (monsterId.ToString());
        GameObject go = source != null ? Instantiate (source) as GameObject : null;
        
        if (go != null)
        {
            go.name = "monster_" + monsterId;
            Monster monster = go.AddComponent<Monster>();
            monster.rankNum = rankNum;
            // ResetScene later reads this config to put the monster back at its home position.
            monster.cfgMonsterVO = cfgVO;
            
            if (go.rigidbody == null)
            {
                go.AddComponent<Rigidbody>();
            }
            // The body is made kinematic, with no gravity, drag or angular drag, and with X and Z
            // position plus all rotation frozen. Only the Y position is left unconstrained.
            go.rigidbody.mass = 10;
            go.rigidbody.angularDrag = 0;
            go.rigidbody.drag = 0;
            go.rigidbody.isKinematic = true;
            go.rigidbody.useGravity = false;
            go.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;

            UFactory.SetMonsterOutline(go);
            
            // Activated explicitly, so a prefab saved inactive still appears.
            go.SetActive(true);
            
            return monster;
        }
        return null;
    }


    //隐藏怪物的state声音等ui
    private void HideAllMonstersStateUI ()
    {
        for (int i = 0, max = monsterList.Count; i < max; i++)
        {
            Monster monster = monsterList[i];
            monster.HideStateUI();
        }
    }

    private Object GetSource (string name)
    {
        // Returns null for ids the bundle did not supply.
        if (sourceLib.ContainsKey (name))
        {
            return sourceLib[name];
        }
        return null;
    }

    //初始化怪物
    private void OnMonsterBundleLoaded (int code, string error, AssetBundle bundle)
    {
        Debug.Log("------------ On Get Monster Bundle: " + code);
        // code and error are only logged. A null bundle ends setup here, and no scene is built.
        if (bundle != null)
        {
            for (int i = 0, max = monsterNameList.Count; i < max; i++ )
            {
                string key = monsterNameList[i];
                // Each requested id is loaded as a GameObject. Names missing from the bundle are
                // left out of sourceLib.
                Object res = bundle.Load(key, typeof(GameObject));
                if (res != null)
                {
                    sourceLib[key] = res;
                }   
            }
            // Unload(false) frees the bundle but keeps the already loaded prefabs usable, and
            // CreateMonsterByVO still instantiates them.
            bundle.Unload (false);
        }
        else 
        {
            Debug.Log("Can't Find Monster Bundle!!");
            return;
        }
        // Reached only after every requested prefab has been read.
        InitAssets();
    }

    //---------------------------------------------------- 循环展示动作

    /// <summary>
    /// 进场结束后，hero进行动作循环SpAttack Hurt猥琐
    /// </summary>
    private void ResetScene ()
    {
        //---------- 重置英雄坐标
        heroModel.transform.localPosition = skillInfoData.heroStartPos;

        //---------- 重置怪物坐标
        for (int i = 0; i < monsterList.Count; i++)
        {
            Monster monster = monsterList[i];
            // Monsters go back to their configured spots with full HP before the next attack.
            monster.transform.localPosition = monster.cfgMonsterVO.GetPosition();
            monster.remainingHp = monster.totalHp = 999999;
        }
        // A half-second pause before the next special attack.
        Invoke("HeroActionStart", 0.5f);
    }
    private void HeroActionStart() 
    {
        Debug.Log("---------HeroActionStart----------");
        Debug.Log("heroName: " + heroModel.gameObject.name);
        heroModel.isLanding = true;
        // The skill aims at the scanned target (a battle's search state sets it): here the display's first monster.
        heroModel.scanTarget = monsterList.Count > 0 ? monsterList[0].gameObject : null;
        heroModel.SpAttack();
    }

    //英雄spa的回调ReselScene
    private void OnHeroActionEnd (GameObject hero)
    {
        Debug.Log("--------Hero Action Over--------------");
        // Stops the attack module, then waits 1 s for ResetScene. Each loop is: attack, stop, wait
        // 1 s, reposition, wait 0.5 s, attack again.
        heroModel.attackModule.StopAction();
        Invoke ("ResetScene", 1);
    }

    //---------------------------------------------------- 启动场景
    /// <summary>
    /// 战场-宠物技能展示，开始 （从主场景进入）
    /// </summary>
    /// <param name="heroId"></param>
    /// <param name="skillLevel"></param>
    public void StartScene (int heroId, int skillLevel)
    {
        if (resManager == null)
        {
            resManager = BattleResourceManager.Instance;
        }
        // Calls made while the bundle is loading are dropped. In Start or Display, the current
        // scene is torn down and rebuilt for the new hero.
        if (state != State.Loading)
        {
            this.heroId = heroId;
            this.skillLevel = skillLevel;
            
            // Must come after the skillLevel assignment, because GetSkillData reads that field.
            skillInfoData = GetSkillData (heroId);
            if (skillInfoData != null)
            {
                // CleanScene runs only for a known id. An unknown id leaves the current scene
                // playing.
                CleanScene();
                InitScene();
            } 
            else 
            {
                Debug.Log("Can't Find SkillInfoVO: " + heroId);
            }
        }
    }

    //---------------------------------------------------- 销毁场景
    /// <summary>
    /// 战场-宠物技能展示，关闭场景
    /// </summary>
    private void CleanScene ()
    {
        Debug.Log("---------Clean Scene--------");
        // Cancels any pending InitAssetEnd, HeroActionStart or ResetScene, so none of them runs
        // against destroyed objects.
        CancelInvoke();

        if (effectsLayer.transform.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so destroying children while iterating
            // the transform does not disturb the loop.
            foreach (Transform effect in effectsLayer.transform) 
            {
                if (effect != null)
                {
                    Destroy(effect.gameObject);
                }
            }
        }

        if (heroModel != null)
        {
            // The callback is cleared first, so the hero being destroyed no longer calls back into
            // this component.
            heroModel.onActionEnd = null;
            Destroy(heroModel.gameObject);
        }
        heroModel = null;

        if (monsterList != null)
        {
            while (monsterList.Count > 0)
            {
                Monster monster = monsterList[0];
                monsterList.RemoveAt(0);
                Destroy(monster.gameObject);
            }
            monsterList.Clear();
        }

        if (npcList != null)
        {
            while (npcList.Count > 0)
            {
                Hero npc = npcList[0];
                npcList.RemoveAt(0);
                Destroy(npc.gameObject);
            }
            npcList.Clear();
        }
        // Asks Unity to free assets that nothing references once the objects above are gone.
        Resources.UnloadUnusedAssets();
    }

    private void OnDisbale ()
    {
        CleanScene();
    }

    private void OnDestroy ()
    {
        // Tears down the spawned hero, NPCs, monsters and effects when this component is
        // destroyed.
        CleanScene ();
    }
}
