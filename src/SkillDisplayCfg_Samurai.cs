/*
 * Configures the Samurai's skill demo with a weapon id, the hero further left at x = -2.7, and two
 * level-200 monsters of the same id at scale 0.6 on the default row, at x = -0.6 and x = 1.4.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能演示：职业-武士技能演示配置.
/// </summary>
public class SkillDisplayCfg_Samurai : HeroSkillDisplayCfg
{
	public SkillDisplayCfg_Samurai()
	{
		//武士的英雄坐标不同！
		weaponId = 1051001;
		heroStartPos = new Vector3(-2.7f, defaultPosY, defaultPosZ);
		
		cfgMonsterVoList = new List<CfgMonsterVO>();
		
		//第一个怪物
		CfgMonsterVO vo = new CfgMonsterVO();
		vo.MonsterId = 3001;
		vo.Level = 200;
		vo.PosX = -0.6f;
		vo.PosY = defaultPosY;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.6f;
		vo.RankLevel = monsterRankLevel;
		
		cfgMonsterVoList.Add(vo);
		
		//第二个怪物
		vo = new CfgMonsterVO();
		vo.MonsterId = 3001;
		vo.Level = 200;
		vo.PosX = 1.4f;
		vo.PosY = defaultPosY;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.6f;
		vo.RankLevel = monsterRankLevel;
		
		cfgMonsterVoList.Add(vo);
	}
}
