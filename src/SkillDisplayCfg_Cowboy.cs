/*
 * Cowboy showcase setup: a single monster 3001 at x 2.7 faces the hero at x -2.7, both at the base
 * class's default ground height and depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDisplayCfg_Cowboy : HeroSkillDisplayCfg {

	public SkillDisplayCfg_Cowboy() {
		weaponId = 1061001;
        heroStartPos = new Vector3(-2.7f, defaultPosY, defaultPosZ);
		
		cfgMonsterVoList = new List<CfgMonsterVO>();
		CfgMonsterVO cfgMonster = new CfgMonsterVO();
		cfgMonster.MonsterId = 3001;
		cfgMonster.Level = 200;
		cfgMonster.PosX = 2.7f;
		cfgMonster.PosY = defaultPosY;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.6f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);
	}
}
