/*
 * Priest showcase setup. Besides the hero at x -1, it adds one NPC, hero id 1001, at x 0.5 in
 * front of three monsters: two smaller 3001s at x 1.7 and 3 on the ground line, and a 3019 at x
 * 0.3, y -5.7.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDisplayCfg_Priest : HeroSkillDisplayCfg {

	public SkillDisplayCfg_Priest() {
		weaponId = 1101001;
        heroStartPos = new Vector3(-1, defaultPosY, defaultPosZ);
		
		cfgNPCVoList = new List<CfgNPCVO>();
        // The NPC's other fields keep the CfgNPCVO defaults: facing right, 10 of 10 HP, level 1
        // and state UI hidden.
        CfgNPCVO npc = new CfgNPCVO();
		npc.heroId = 1001;
		npc.weaponId = 1011001;
		npc.startPos = new Vector3(0.5f, defaultPosY, defaultPosZ);
		cfgNPCVoList.Add(npc);
		
		cfgMonsterVoList = new List<CfgMonsterVO>();
		CfgMonsterVO cfgMonster = new CfgMonsterVO();
		cfgMonster.MonsterId = 3001;
		cfgMonster.Level = 200;
		cfgMonster.PosX = 1.7f;
		cfgMonster.PosY = defaultPosY;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.4f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);
		
		cfgMonster = new CfgMonsterVO();
		cfgMonster.MonsterId = 3001;
		cfgMonster.Level = 200;
		cfgMonster.PosX = 3;
		cfgMonster.PosY = defaultPosY;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.4f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);
		
		cfgMonster = new CfgMonsterVO();
		cfgMonster.MonsterId = 3019;
		cfgMonster.Level = 200;
		cfgMonster.PosX = 0.3f;
		cfgMonster.PosY = -5.7f;
		cfgMonster.PosZ = defaultPosZ;
		cfgMonster.Scale = 0.6f;
		cfgMonster.RankLevel = monsterRankLevel;
		cfgMonsterVoList.Add(cfgMonster);

	}
}
