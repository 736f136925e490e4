/*
 * Ninja showcase setup. The hero starts at x -1.7 on the default ground line, and three 3019
 * monsters stand in a row at y -5.7, at x 0.3, 1.8 and 3.3, each 1.5 apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDisplayCfg_Ninja : HeroSkillDisplayCfg {

	public SkillDisplayCfg_Ninja() {
		weaponId = 1111001;
        heroStartPos = new Vector3(-1.7f, defaultPosY, defaultPosZ);
		
		cfgMonsterVoList = new List<CfgMonsterVO>();
		CfgMonsterVO cfgMonster = new CfgMonsterVO();
		// This first, nearest monster is the one the special attack aims at.
		cfgMonster.MonsterId = 3019;
		cfgMonster.Level = 200;
		cfgMonster.PosX = 0.3f;
		cfgMonster.PosY = -5.7f;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.6f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);
		
		cfgMonster = new CfgMonsterVO();
		cfgMonster.MonsterId = 3019;
		cfgMonster.Level = 200;
		cfgMonster.PosX = 1.8f;
		cfgMonster.PosY = -5.7f;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.6f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);
		
		cfgMonster = new CfgMonsterVO();
		cfgMonster.MonsterId = 3019;
		cfgMonster.Level = 200;
		cfgMonster.PosX = 3.3f;
		cfgMonster.PosY = -5.7f;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.6f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);
	}
}
