/*
 * Configures the Wizard's skill demo with a weapon id, the hero at x = -2.8 on the default y and
 * z, and three level-200 monsters of one id at scale 0.6 on the default row. They stand two units
 * apart at x = -0.8, 1.2 and 3.2.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能演示：职业-法师技能演示配置.
/// </summary>
public class SkillDisplayCfg_Wizard : HeroSkillDisplayCfg
{
	public SkillDisplayCfg_Wizard()
	{
		//法师的英雄坐标不同！
		weaponId = 1041001;
		heroStartPos = new Vector3(-2.8f, defaultPosY, defaultPosZ);
		
		cfgMonsterVoList = new List<CfgMonsterVO>();
		
		//第一个怪物
		CfgMonsterVO vo = new CfgMonsterVO();
		vo.MonsterId = 3001;
		vo.Level = 200;
		vo.PosX = -0.8f;
		vo.PosY = defaultPosY;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.6f;
		vo.RankLevel = monsterRankLevel;
		
		cfgMonsterVoList.Add(vo);
		
		//第二个怪物
		vo = new CfgMonsterVO();
		vo.MonsterId = 3001;
		vo.Level = 200;
		vo.PosX = 1.2f;
		vo.PosY = defaultPosY;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.6f;
		vo.RankLevel = monsterRankLevel;
		
		cfgMonsterVoList.Add(vo);

		//第三个怪物
		vo = new CfgMonsterVO();
		vo.MonsterId = 3001;
		vo.Level = 200;
		vo.PosX = 3.2f;
		vo.PosY = defaultPosY;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.6f;
		vo.RankLevel = monsterRankLevel;
		
		cfgMonsterVoList.Add(vo);

	}
	
}
