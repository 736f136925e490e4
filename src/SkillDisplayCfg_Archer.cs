/*
 * Archer showcase setup. The hero starts at x -2.8 on the default ground line, one monster 3001
 * stands at x 2.5 on that line, and two 3019 monsters are placed higher, at y -4.4 and -5.7.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDisplayCfg_Archer : HeroSkillDisplayCfg {

	public SkillDisplayCfg_Archer() {
		weaponId = 1021001;
        heroStartPos = new Vector3(-2.8f, defaultPosY, defaultPosZ);
		
		cfgMonsterVoList = new List<CfgMonsterVO>();
		CfgMonsterVO cfgMonster = new CfgMonsterVO();
		// The first entry becomes monsterList[0], which HeroActionStart makes the target of the
		// special attack.
		cfgMonster.MonsterId = 3001;
		cfgMonster.Level = 200;
		cfgMonster.PosX = 2.5;
		cfgMonster.PosY = defaultPosY;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.6f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);
		
		cfgMonster = new CfgMonsterVO();
        cfgMonster.MonsterId = 3019;
		cfgMonster.Level = 200;
		cfgMonster.PosX = -1.9f;
		cfgMonster.PosY = -4.4f;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.6f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);
		
		cfgMonster = new CfgMonsterVO();
		cfgMonster.MonsterId = 3019;
		cfgMonster.Level = 200;
		cfgMonster.PosX = -0.2f;
		cfgMonster.PosY = -5.7f;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.6f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);



	}
}
