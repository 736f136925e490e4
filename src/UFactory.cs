/*
 * Static helpers that build objects and data for battles and menus. They cover battle configs
 * loaded from a file, Resources or defaults; items, attack modules and hero-with-princess groups;
 * weapons parented to hand bones; and the _Outline shader width. They also set UI sprites, atlases
 * and effects, compute rank level lists and derive asset bundle names from ids. The outline
 * setters share SetObjectOutLine, and CreateItem attaches a BattleItem with its cfgItemVO but does
 * not set its itemId.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public static class UFactory {
    
    /// <summary>
    /// Default _Outline widths; FG, HERO and MONSTER are what the one-argument outline setters
    /// pass, and HERO_AVATAR is used by the two avatar creators.
    /// </summary>
    public const float  OUTLINE_SIZE_FG =               0.03f;
    public const float  OUTLINE_SIZE_HERO =             0.01f;
    public const float  OUTLINE_SIZE_HERO_AVATAR =      0.01f;
    public const float  OUTLINE_SIZE_WEAPON_AVATAR =    0.01f;
    public const float  OUTLINE_SIZE_MONSTER =          0.03f;
    public const float  OUTLINE_SIZE_CHEST =            0.02f;
    public const float  OUTLINE_SIZE_BOAT =             0.09f;
    
    private static Dictionary<string, int> ve;

    /// <summary>
    /// Tries UFile.ReadFile for battle_&lt;id&gt; (extension txt) under File/bundle_cfg_battle/,
    /// then the Resources TextAsset BattleCFG/battle_&lt;id&gt;; e.g. id 12 looks for battle_12.
    /// With neither, it builds a default with background 1, ResourceId equal to the id and the
    /// Config start and bind positions. BattleId is written again at the end so a parsed config
    /// always carries the requested id.
    /// </summary>
    public static CfgBattleVO CreateCfgBattleVOFromFile(int battleId) {
        string jsonStr = UFile.ReadFile("battle_" + battleId, "txt", "File/bundle_cfg_battle/");
        if (string.IsNullOrEmpty(jsonStr)) {
            // Resources paths start below Assets/Resources/ (where the stage editor saves as "Resources/BattleCFG/").
            UnityEngine.Object obj = Resources.Load("BattleCFG/battle_" + battleId);
            if (obj != null) {
                jsonStr = (UnityEngine.Object.Instantiate(obj) as TextAsset).text;
            }
        }
        CfgBattleVO vo;
        if (!string.IsNullOrEmpty(jsonStr)) {
            vo = GameConfig.GetCfgBattleVOFromJSON(jsonStr, battleId);

        } else {
            vo = new CfgBattleVO();
            vo.BattleId = battleId;
            vo.ResourceId = battleId;
            vo.BgId = 1;
            vo.HeroStartPos.SetPostion(Config.DefaultHeroStartPos);
            vo.BindPosL.SetPostion(Config.DefaultBindPosL);
            vo.BindPosR.SetPostion(Config.DefaultBindPosR);
        }
        vo.BattleId = battleId;
        return vo;
    }

    /// <summary>
    /// An unknown type leaves the label empty, so effect 5 yields just " +5"; an effect of 0 or
    /// less replaces the whole text with the inNoEffect string.
    /// </summary>
    public static string PrincessEffect(string type, int effect){
        string prefix = string.Empty;

        switch(type){
            case "cloth_coin":
                prefix = Lang.Get("inPrincessIncreaseCoins"); break;
            case "cloth_hp":
                prefix = Lang.Get("inPrincessTeamHP"); break;
            case "cloth_ap":
                prefix = Lang.Get("inPrincessTeamAP"); break;
            case "cloth_gold":
                prefix = Lang.Get("inPrincessChestDrop"); break;
        }

        if(effect>0){
            prefix += " +" + effect;
        }else{
            prefix = Lang.Get("inNoEffect");    
        }
        return prefix;
    }

    /// <summary>
    /// Falls back to Item/0 when Item/&lt;ItemId&gt; is missing; the result is tagged item and
    /// carries a BattleItem holding vo, but the itemId setter that builds its module is not called
    /// here.
    /// </summary>
    public static GameObject CreateItem(CfgItemVO vo){
        GameObject obj = ResourceLoader.Instance.Get("Item/" + vo.ItemId);
        
        if (obj == null) {
            Debug.Log("Can't Find Item: Item/" + vo.ItemId);
            obj = ResourceLoader.Instance.Get("Item/0");
        }

        obj.tag = "item";
        BattleItem model = obj.GetComponent<BattleItem>();
        if (model == null) {
            model = obj.AddComponent<BattleItem>();
        }
        model.cfgItemVO = vo;

        return obj;
    }

    /// <summary>
    /// Ids 2000 to 2999 reuse the 1000-range module: 2003 * 0.001 floors to 2, so
    /// Character/AttackModule/1003 is loaded.
    /// </summary>
    public static UnitAttackModuleBase CreateUnitAttackModule(int characterId, GameObject hostObject){
        string objUrl = "Character/AttackModule/" + characterId;
        if (Mathf.FloorToInt(characterId * 0.001f) == 2) {
            objUrl = "Character/AttackModule/" + (characterId - 1000);
        }

        // Null when the resource is missing; without a host the module object stays unparented and
        // keeps its loaded name.
        GameObject moduleObj = ResourceLoader.Instance.Get(objUrl);
        UnitAttackModuleBase module = null;
        if (moduleObj != null) {
            module = moduleObj.GetComponent<UnitAttackModuleBase>();
            module.hostObject = hostObject;
            if (hostObject != null) {
                moduleObj.transform.parent = hostObject.transform;
                moduleObj.transform.localPosition = Vector3.zero;
                moduleObj.name = "AttackModule";
            }
        }
        return module;
    }

    public static GameObject CreateHeroAvatar(int heroId, int weaponId) {
        return AvatarManager.Instance.CreateHeroAvatar(heroId, weaponId, null, OUTLINE_SIZE_HERO_AVATAR);
    }
    public static GameObject CreateQueenAvatar(int princessId) {
        return AvatarManager.Instance.CreatePrincessAvatar(princessId, null, OUTLINE_SIZE_HERO_AVATAR);
    }

    /// <summary>
    /// Uses width 0.006, the same as the ranking and area variants.
    /// </summary>
    public static GameObject CreateHeroGroup(int heroId, int weaponId, int queenId) {
        float outLine = 0.006f;
        return CreateHeroGroup(heroId, weaponId, queenId, outLine);
    }

    /// <summary>
    /// Creates an empty HeroGroup parent, places the hero and princess avatars at fixed local poses
    /// and stores their Hero and Queen components on it. outLine is also written to one renderer
    /// under each Body child and to every weapon renderer.
    /// </summary>
    public static GameObject CreateHeroGroup(int heroId, int weaponId, int queenId, float outLine) {
        GameObject heroGroup = new GameObject();
        heroGroup.name = "HeroGroup";

        HeroGroup groupModel = heroGroup.AddComponent<HeroGroup>();
        
        GameObject heroObj = AvatarManager.Instance.CreateHeroAvatar(heroId, weaponId, outLine);
        heroObj.name = "Hero[" + heroId + "]";
        heroObj.transform.parent = heroGroup.transform;
        heroObj.transform.localPosition = new Vector3(0.15f, 0.041f, 0.69f);
        heroObj.transform.localRotation = Quaternion.Euler(new Vector3(357, 340, 358));
        groupModel.hero = heroObj.GetComponent<Hero>();
        // Walks Body's children from last to first and sets the width only on the first one with a
        // renderer. Reading renderer.material gives that renderer its own material instance, so
        // the shared asset is not changed.
        int i = 0;
        Transform heroBodyTransform = heroObj.transform.FindChild("Body");
        if (heroBodyTransform != null) {
            i = heroBodyTransform.transform.childCount;
            while (i > 0) {
                i--;
                Transform child = heroBodyTransform.transform.GetChild(i);
                if (child != null && child.renderer != null) {
                    child.renderer.material.SetFloat("_Outline", outLine);
                    break;
                }
            }
        }

        //设置武器的描边
        List<Transform> weaponList = heroObj.GetComponent<Hero>().weaponTransformList;
        // Unlike the body search, every listed weapon with a renderer is updated; this is the
        // field BindWeaponToHero assigns.
        if (weaponList != null && weaponList.Count > 0) {
            i = weaponList.Count;
            while (i > 0) {
                i--;
                Transform weaponTrans = weaponList[i];
                if (weaponTrans.renderer != null) {
                    weaponTrans.renderer.material.SetFloat("_Outline", outLine);
                }
            }
        }


        GameObject queenObj = AvatarManager.Instance.CreatePrincessAvatar(queenId, outLine);
        queenObj.name = "Queen[" + queenId + "]";
        queenObj.transform.parent = heroGroup.transform;
        queenObj.transform.localPosition = new Vector3(-0.22f, 0.05f, 0);
        queenObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 350, 0));
        groupModel.queen = queenObj.GetComponent<Queen>();
        // Same last-to-first search, applied to the princess's Body child.
        Transform queenBodyTransform = groupModel.queen.transform.FindChild("Body");
        if (queenBodyTransform != null) {
            i = queenBodyTransform.transform.childCount;
            while (i > 0) {
                i--;
                Transform child = queenBodyTransform.transform.GetChild(i);
                if (child.renderer != null) {
                    child.renderer.material.SetFloat("_Outline", outLine);
                    break;
                }
            }
        }
        
        return heroGroup;
    }

    /// <summary>
    /// Reuses the standard group with width 0.006, scales it 300 times and overrides the hero and
    /// princess poses CreateHeroGroup set.
    /// </summary>
    public static GameObject CreateRankingGroup(int heroId, int weaponId, int queenId) {
        float outLine = 0.006f;
        GameObject areaGroup = UFactory.CreateHeroGroup(heroId, weaponId, queenId, outLine);
        areaGroup.transform.localScale = Vector3.one * 300;
        areaGroup.name = "RankingGroup";

        HeroGroup areaGroupModel = areaGroup.GetComponent<HeroGroup>();

        GameObject heroObj = areaGroupModel.hero.gameObject;
        heroObj.transform.localPosition = new Vector3(0.15f, 0.024f, -0.3f);
        heroObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 343, 0));

        GameObject queenObj = areaGroupModel.queen.gameObject;
        queenObj.transform.localPosition = new Vector3(-0.14f, 0.05f, 0);
        queenObj.transform.localRotation = Quaternion.Euler(new Vector3(357, 350, 0));
        return areaGroup;
    }

    /// <summary>
    /// Same group as CreateHeroGroup, flagged isOnAreaMap.
    /// </summary>
    public static GameObject CreateAreaHeroGroup(int heroId, int weaponId, int queenId) {
        float outLine = 0.006f;
        GameObject heroGroup = UFactory.CreateHeroGroup(heroId, weaponId, queenId, outLine);
        
        HeroGroup groupModel = heroGroup.GetComponent<HeroGroup>();
        groupModel.isOnAreaMap = true;
        
        return heroGroup;
    }

    /// <summary>
    /// Depending on heroId, parents the weapon to the left hand, right hand, both hands or the hero
    /// root. Each bound piece gets outline 0.01, and the bound transforms replace
    /// hero.weaponTransformList. A null hero or weapon returns with no change.
    /// </summary>
    public static void BindWeaponToHero(Hero hero, GameObject weaponObject){

        if (hero == null || hero.gameObject == null) {
            return;
        }

        if (weaponObject == null) {
            return;
        }

        int heroId = hero.heroId;

        List<Transform> weaponTransformList = new List<Transform>();

        //drag weapon model to hero bone
        Transform handR = hero.bodyObject.transform.Find("Root/Body/Arm_R/Arm_R_M/Arm_R_End");
        Transform handL = hero.bodyObject.transform.Find("Root/Body/Arm_L/Arm_L_M/Arm_L_End");

        switch (heroId) {
            // Each 2xxx id shares the hand of its 1xxx counterpart.
            case 1001:
            case 1002:
            case 1004:
            case 1005:
            case 2001:
            case 2002:
            case 2004:
            case 2005:
                weaponObject.transform.parent = handL;
                SetWeaponOutline(weaponObject);
                weaponTransformList.Add(weaponObject.transform);
                break;
            case 1003:
            case 1007:
            case 1009:
            case 1010:
            case 1011:
            case 2003:
            case 2007:
            case 2009:
            case 2010:
            case 2011:
                Debug.Log("weaponObject: " + weaponObject);
                Debug.Log("handR: " + handR);
                weaponObject.transform.parent = handR;
                SetWeaponOutline(weaponObject);
                weaponTransformList.Add(weaponObject.transform);
                break;
            // The root's children are split by name: one containing L goes to the left hand,
            // otherwise one containing R to the right, the last match winning. They are moved only
            // after the loop, since reparenting while enumerating would change the child list
            // being walked. The emptied root is then destroyed; a root without children binds
            // nothing and leaves the list empty.
            case 1006:
            case 1008:
            case 2006:
            case 2008:
                int count = weaponObject.transform.childCount;
                if (weaponObject.transform.childCount > 0) {
                    Transform weapon_L = null;
                    Transform weapon_R = null;
                    foreach (Transform subWeapon in weaponObject.transform) {
                        if (subWeapon.name.Contains("L")) {
                            weapon_L = subWeapon;
                        } else if (subWeapon.name.Contains("R")) {
                            weapon_R = subWeapon;
                        }
                    }

                    if (weapon_L != null) {
                        weapon_L.parent = handL;
                        weaponTransformList.Add(weapon_L);
                        SetWeaponOutline(weapon_L.gameObject);
                    }
                    if (weapon_R != null) {
                        weapon_R.parent = handR;
                        weaponTransformList.Add(weapon_R);
                        SetWeaponOutline(weapon_R.gameObject);
                    }
                    //把武器的Root模型删除
                    GameObject.Destroy(weaponObject);

                }
                break;
            // Unlisted heroes get the whole weapon under the hero root instead of a hand bone.
            default:
                weaponObject.transform.parent = hero.transform;
                SetWeaponOutline(weaponObject);
                weaponTransformList.Add(weaponObject.transform);
                break;
        }

        hero.weaponTransformList = weaponTransformList;
    }

    /// <summary>
    /// Left unparented, so its zero local position is the world origin; BoatModel applies width
    /// 0.01.
    /// </summary>
    public static GameObject CreateCoinBoat() {
        string bundlePath = "CoinBoat/CoinBoatMap";
        GameObject obj = (UnityEngine.Object.Instantiate(Resources.Load(bundlePath)) as GameObject);
        obj.name = "CoinBoat";
        BoatModel boat = obj.GetComponent<BoatModel>();
        boat.SetOutlineSize(0.01f);
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }

    #region Shader

    /// <summary>
    /// Reassigns each material's shader to what Shader.Find returns for the same name, rebinding it
    /// to the shader available at runtime; no outline value changes.
    /// </summary>
    public static void ResetObjectShader(GameObject obj) {
        if (obj.renderer != null && obj.renderer.materials.Length > 0) {
			for (int i = 0, length = obj.renderer.materials.Length; i < length; i++) {
				Material mat = obj.renderer.materials[i];
                string shaderName = mat.shader.name;
				mat.shader = Shader.Find(shaderName);
			}
		}
    }

    /// <summary>
    /// Does nothing without a renderer or materials; otherwise each per-renderer material copy from
    /// renderer.materials is rebound by shader name, as in ResetObjectShader, and then gets the
    /// width.
    /// </summary>
    public static void SetObjectOutLine(GameObject obj, float value) {

        if (obj.renderer == null) {
            return;
        }
        if (obj.renderer.materials.Length == 0) {
            return;
        }
        foreach (Material mat in obj.renderer.materials) {
            string shaderName = mat.shader.name;
            mat.shader = Shader.Find(shaderName);
            mat.SetFloat("_Outline", value);
        }
    }

    /// <summary>
    /// Default weapon width is 0.01.
    /// </summary>
    public static void SetWeaponOutline(GameObject obj) {
        float outLine = 0.01f;
        SetWeaponOutline(obj, outLine);
    }

    public static void SetWeaponOutline(GameObject obj, float value) {
        SetObjectOutLine(obj, value);
    }

    /// <summary>
    /// Only the first child in order that is active and has a renderer is outlined; an object with
    /// no children is only logged.
    /// </summary>
    public static void SetHeroOutLine(GameObject obj, float value) {

        Transform tran = obj.transform;
        if (tran.childCount > 0) {
            for (int i = 0; i < tran.childCount; i++) {
                Transform child = tran.GetChild(i);
                if (child.gameObject.activeSelf && child.renderer != null) {
                    SetObjectOutLine(child.gameObject, value);
                    break;
                }
            }

        } else {
            Debug.Log("Find Hero Body Error: " + obj.name);
        }
    }
    public static void SetHeroOutLine(GameObject obj) {
        SetHeroOutLine(obj, OUTLINE_SIZE_HERO);
    }

    /// <summary>
    /// Expects fgObj to have a renderer; each of its materials is rebound and gets the width.
    /// </summary>
    public static void SetFGOutline(GameObject fgObj, float value) {

        Material[] mats = fgObj.renderer.materials;
        if (mats == null) {
            return;
        }
        int i = 0;
        int count = mats.Length;
        if (count > 0) {
            for (; i < count; i++) {
                Material mat = mats[i];
                string shaderName = mat.shader.name;
                mat.shader = Shader.Find(shaderName);
                mat.SetFloat("_Outline", value);
            }
        }
    }
    public static void SetFGOutline(GameObject fgObj) {
        SetFGOutline(fgObj, OUTLINE_SIZE_FG);
    }

    /// <summary>
    /// Covers every skinned and plain mesh renderer under obj, obj included;
    /// GetComponentsInChildren without includeInactive skips inactive ones.
    /// </summary>
    public static void SetMonsterOutline(GameObject obj, float size) {

        SkinnedMeshRenderer[] skinMeshRenList = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

        if (skinMeshRenList != null && skinMeshRenList.Length > 0) {
            int i = 0;
            for (; i < skinMeshRenList.Length; i++) {
                SetObjectOutLine(skinMeshRenList[i].gameObject, size);
            }
        }

        MeshRenderer[] meshRenList = obj.GetComponentsInChildren<MeshRenderer>();

        if (meshRenList != null && meshRenList.Length > 0) {
            int i = 0;
            for (; i < meshRenList.Length; i++) {
                SetObjectOutLine(meshRenList[i].gameObject, size);
            }
        }
    }
    public static void SetMonsterOutline(GameObject obj) {
        SetMonsterOutline(obj, OUTLINE_SIZE_MONSTER);
    }

    #endregion

    #region Icon

    /// <summary>
    /// Types 2 and 3 share IconMsg, 4 is IconGift, 6 IconHelp, and 7 picks by msg_value (value 3
    /// gives IconCoins); 1, 5 or any other type fall back to IconInbox. MakePixelPerfect then
    /// resizes the sprite to the chosen image.
    /// </summary>
    public static void BindMessageIconSprite(UISprite sprite, MessageVO vo){
        string spriteName = string.Empty;
        switch (vo.msg_type) {
            case 1:
            default:
                spriteName = "IconInbox"; break;
            case 2:
            case 3:
                spriteName = "IconMsg"; break;
            case 4:
                spriteName = "IconGift"; break;
            case 6:
                spriteName = "IconHelp"; break;
            case 7:
                switch (vo.msg_value) {
                    case 1:
                        spriteName = "IconEnergy"; break;
                    case 2:
                        spriteName = "IconFriendTicket"; break;
                    case 3:
                        spriteName = "IconCoins"; break;
                    default:
                        spriteName = "IconInbox"; break;
                }
                break;
        }
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
    }

	/// <summary>
	/// A null bundle or one without a UIAtlas on the named GameObject leaves the main atlas's
	/// ItemUnload sprite shown.
	/// </summary>
	public static void BindAnimationAtlas(UISprite sprite, string atlasName, string spriteName, AssetBundle bundle) {
        if(bundle != null){
            UnityEngine.Object obj = bundle.Load(atlasName, typeof(GameObject));
            // If the bundle has no GameObject with this name, obj is null and the fallback below
            // is used.
            GameObject atlasObj = obj as GameObject;
            UIAtlas atlas = atlasObj != null ? atlasObj.GetComponent<UIAtlas>() : null;
            if (atlas != null) {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;
                return;
            }
        }
        sprite.atlas = Global.MainAtlas;
		sprite.spriteName = "ItemUnload";
    }

    /// <summary>
    /// True only when Weapon&lt;AtlasId&gt; exists as a GameObject, whose UIAtlas and the sprite
    /// named by the item id are used. A missing resource first shows the rarity background. In that
    /// case, and when the resource is not a GameObject, a UIItemAutoLoad with sprite and vo is
    /// attached and initialised, and false is returned. An existing UIItemAutoLoad is left as it
    /// is, vo included.
    /// </summary>
    public static bool BindItemAtlas(UISprite sprite, ItemVO vo){
        if (vo == null) {
            return false;
        }
        string bundleName = "Weapon"+vo.AtlasId;
        UnityEngine.Object prefab = Bundle2DController.Instance.GetResourceByName(bundleName);
        if (prefab != null) {
            GameObject gobj = prefab as GameObject;
            if (gobj != null) {
                sprite.atlas = gobj.GetComponent<UIAtlas>();
                sprite.spriteName = vo.Id.ToString();
                return true;
            }
        } else {
            BindDefaultItemAtlas(sprite, vo.Rarity);
        }
        UIItemAutoLoad autoLoad = sprite.GetComponent<UIItemAutoLoad>();
        if (autoLoad == null) {
            autoLoad = sprite.gameObject.AddComponent<UIItemAutoLoad>();
            autoLoad.sprite = sprite;
            autoLoad.vo = vo;
            autoLoad.Init();
        }
        return false;

    }

    public static void UnBindItemAtlas(UISprite sprite){
        sprite.atlas = Global.MainAtlas;
        sprite.spriteName = "ItemUnload";
    }

    /// <summary>
    /// Below 3, including 0 or negative, gives the common background; e.g. 2 is common and 7 clamps
    /// to 5, premium.
    /// </summary>
    public static void BindDefaultItemAtlas(UISprite sprite, int rarity){
        if (rarity > 5) {
            rarity = 5;
        }
        sprite.atlas = Global.MainAtlas;
        if (rarity < 3) {
            sprite.spriteName = "EmptyBackgroundCommon";
        } else {
            sprite.spriteName = "EmptyBackgroundPremium";
        }
    }

    /// <summary>
    /// True whenever anything loads at Texture/Help/&lt;name&gt;; if it is not a Texture2D,
    /// mainTexture becomes null yet true is still returned.
    /// </summary>
    public static bool BindHelpTexture(UITexture texture, string name){
        UnityEngine.Object obj = Resources.Load("Texture/Help/" + name);
        if (obj != null) {
            texture.mainTexture = obj as Texture2D;
            return true;
        } else {
            return false;
        }
    }

    #endregion

    #region Ranking Tool

    /// <summary>
    /// Level i (0 to 4) is firstLevel + (areaBaseLevel + 1) * (int)2^(i - 1); for i = 0 the 0.5
    /// power casts to 0, so the list starts at firstLevel. Areas below 200 take the digits after
    /// the first (105 gives 5), others use 1. Area 105 from 1 gives 1, 7, 13, 25, 49; area 300
    /// gives 1, 3, 5, 9, 17.
    /// </summary>
    public static List<int> GetUnitRankLevelListByFormula(int areaId, int firstLevel) {
        int counter = 5;
        int areaBaseLevel = 1;
        if (areaId < 200) {
            areaBaseLevel = int.Parse(areaId.ToString().Substring(1));
        }
        List<int> retList = new List<int>();

        for (int i = 0, n = counter; i < n; i++) {
            int level = firstLevel + (areaBaseLevel + 1) * (int)Mathf.Pow(2, i - 1);
            retList.Add(level);
        }
        return retList;
    }

	/// <summary>
	/// Rank level list = 5 ranks started with 1 and 5 ranks started with 20, combine them togehter
	/// </summary>
	/// <returns>The defualt unit rank level list.</returns>
	public static List<int> GetDefualtUnitRankLevelList(int areaId) {
        int firstFiveStart = 1;
        int secondFiveStart = 20;
        List<int> firstFiveLevel = GetUnitRankLevelListByFormula(areaId, firstFiveStart);
        List<int> secondFiveLevel = GetUnitRankLevelListByFormula(areaId, secondFiveStart);

        // The lists are joined, not sorted: area 105 gives 1, 7, 13, 25, 49, 20, 26, 32, 44, 68.
        firstFiveLevel.AddRange(secondFiveLevel);
        return firstFiveLevel;
    }
    #endregion

    #region UIEffect

    /// <summary>
    /// Calls Over on any UIDigitalEffect already present, then adds another one and starts it
    /// toward targetNumber over time.
    /// </summary>
    public static void DigitalEffect(GameObject target, int targetNumber, float time){
        UIDigitalEffect effect = target.GetComponent<UIDigitalEffect>();
        if (effect != null) {
            effect.Over();
        }
        effect = target.AddComponent<UIDigitalEffect>();
        effect.Begin(targetNumber, time);
    }

    public static void SliderEffect(GameObject target, float targetNumber) {
        SliderEffect(target, targetNumber, 1f);
    }

    /// <summary>
    /// Unlike DigitalEffect, keeps a single UISliderEffect: an existing one is stopped with Over,
    /// then gets the new speed and restarts.
    /// </summary>
    public static void SliderEffect(GameObject target, float targetNumber, float speed) {
        UISliderEffect model = target.GetComponent<UISliderEffect>();
        if (model == null) {
            model = target.AddComponent<UISliderEffect>();
        } else {
            model.Over();
        }
        model.speed = speed;
        model.Begin(targetNumber);
    }



    #endregion

    #region Bundle Name TOOL

    /// <summary>
    /// Keeps the last three digits, so 1003 and 2003 both give bundle_hero_3.
    /// </summary>
    public static string GetHeroBundleNameById(int heroId) {
        int tmp = heroId % 1000;
        string bundle = "bundle_hero_" + tmp;
        return bundle;
    }

    /// <summary>
    /// Reads the second and third digits as suit and the fourth as skin, so the id needs at least
    /// four digits; e.g. 1052 gives 05 and 2, so bundle_weapon_5_2 after int.Parse drops the zero.
    /// </summary>
    public static string GetWeaponBundleNameById(int weaponId) {
        int suitNumber = int.Parse((weaponId).ToString().Substring(1, 2));
        
        int skinNumber = int.Parse((weaponId).ToString().Substring(3, 1));
        string bundle =  "bundle_weapon_" + suitNumber + "_" + skinNumber;
        return bundle;
    }

    /// <summary>
    /// Only 3011002 maps to bundle_princess_base; all other ids use bundle_princess_1.
    /// </summary>
    public static string GetPrincessBundleNameById(int princessId) {
        string bundle = "bundle_princess_1";
        if (princessId == 3011002) {
            bundle = "bundle_princess_base";
        }
        return bundle;
    }

    /// <summary>
    /// Looks up the monster's bundle id in GameConfig, then the bundle name in the boot data; a
    /// missing bundle entry is logged and gives null.
    /// </summary>
    public static string GetMonsterBundleNameById(int monsterId) {
        BundleMonsterVO vo = GameConfig.GetBundleMonsterByMonsterId(monsterId);
        BundleInfoVO infoVO = Global.BootData.GetBundleInfoById(vo.BundleId);
        if (infoVO != null) {
            return infoVO.bundleName;
        } else {
            Debug.Log(">>>> Can't Find Bundle Info for Monster: " + monsterId + " with bundleId: " + vo.BundleId);
        }
        return null;
    }

    /// <summary>
    /// Null with a log for an unknown battle, and null without one when its bundle entry is
    /// missing.
    /// </summary>
    public static string GetBattleBundleNameById(int battleId) {
        BattleVO battle = GameConfig.GetBattleById(battleId);
        if (battle == null) {
            Debug.Log("Can't Find BattleVO [" + battleId + "]");
            return null;
        }
        BundleInfoVO vo = Global.BootData.GetBundleInfoById(battle.BundleId);
        if (vo != null) {
            return vo.bundleName;
        }
        return null;
    }
    
    /// <summary>
    /// E.g. area 105 gives bundle_bossintro_105.
    /// </summary>
    public static string GetBossIntroBundleNameById(int areaId){
        return "bundle_bossintro_" + areaId;
    }
    #endregion
}
