/*
 * Base data for a skill showcase. Each subclass constructor fills in the weapon, the hero start
 * position and the monster and NPC lists, and HeroSkillDisplay reads these fields and sets heroId
 * and heroSkillLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroSkillDisplayCfg {

    protected string monsterRankLevel = "200_200_200_200_200_200_200_200_200_200";
    protected float defaultPosZ = -10f;
    protected float defaultPosY = -7.63f;

	public int heroId;
	public int weaponId;
	public Vector3 heroStartPos;
	public int heroSkillLevel;
	
	public List<CfgNPCVO> cfgNPCVoList;
	public List<CfgMonsterVO> cfgMonsterVoList;

	
    public class CfgNPCVO {
        public int heroId;
        public int weaponId;
        public Vector3 startPos;
        public int bodyDir = 1;
        public int hp = 10;
        public int hpTotal = 10;
        public int level = 1;
        public bool hideStateUILock = true;
    }
    
}
