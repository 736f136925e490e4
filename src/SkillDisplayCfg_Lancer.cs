/*
 * Lancer showcase setup: the hero at x -1 and a single monster 3001 at x 1, two units apart at the
 * default ground height and depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDisplayCfg_Lancer : HeroSkillDisplayCfg {

	public SkillDisplayCfg_Lancer() {
		weaponId = 1031001;
        heroStartPos = new Vector3(-1, defaultPosY, defaultPosZ);
		
		cfgMonsterVoList = new List<CfgMonsterVO>();
		CfgMonsterVO cfgMonster = new CfgMonsterVO();
		cfgMonster.MonsterId = 3001;
		cfgMonster.Level = 200;
		cfgMonster.PosX = 1;
		cfgMonster.PosY = defaultPosY;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.6f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);
	}
}
