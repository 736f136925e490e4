/*
 * Configures the Sniper's skill demo with a weapon id, the hero at x = -2.7, and three level-200
 * monsters of one id on the default row. They stand one unit apart at x = 2.7, 1.7 and 0.7 and are
 * drawn at scale 0.3.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能演示：职业-神枪手技能演示配置.
/// </summary>
public class SkillDisplayCfg_Sniper : HeroSkillDisplayCfg
{
	public SkillDisplayCfg_Sniper()
	{
		//神枪手的英雄坐标不同！
		weaponId = 1091001;
		heroStartPos = new Vector3(-2.7f, defaultPosY, defaultPosZ);
		
		cfgMonsterVoList = new List<CfgMonsterVO>();
		
		//第一个怪物
		CfgMonsterVO vo = new CfgMonsterVO();
		vo.MonsterId = 3001;
		vo.Level = 200;
		vo.PosX = 2.7f;
		vo.PosY = defaultPosY;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.3f;
		vo.RankLevel = monsterRankLevel;
		
		cfgMonsterVoList.Add(vo);
		
		//第二个怪物
		vo = new CfgMonsterVO();
		vo.MonsterId = 3001;
		vo.Level = 200;
		vo.PosX = 1.7f;
		vo.PosY = defaultPosY;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.3f;
		vo.RankLevel = monsterRankLevel;
		
		cfgMonsterVoList.Add(vo);

        //第三个怪物
        vo = new CfgMonsterVO();
        vo.MonsterId = 3001;
        vo.Level = 200;
        vo.PosX = 0.7f;
        vo.PosY = defaultPosY;
        vo.PosZ = defaultPosZ;
        vo.Scale = 0.3f;
        vo.RankLevel = monsterRankLevel;

        cfgMonsterVoList.Add(vo);
	}
	
}
