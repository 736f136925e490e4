/*
 * Configures the Ripper's skill demo with a weapon id, the hero at x = -1.6 on the default y and
 * z, and three level-200 monsters at scale 0.6. One stands on the default row at x = 1.2, and two
 * share y = -4.6 at x = 2.6 and x = -2.4.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能演示：职业-Ripper技能演示配置.
/// </summary>
public class SkillDisplayCfg_Ripper : HeroSkillDisplayCfg
{
	public SkillDisplayCfg_Ripper()
	{
		weaponId = 1071001;
		heroStartPos = new Vector3(-1.6f, defaultPosY, defaultPosZ);
		
		cfgMonsterVoList = new List<CfgMonsterVO>();
		
		//第一个怪物
		CfgMonsterVO vo = new CfgMonsterVO();
		vo.MonsterId = 3001;
		vo.Level = 200;
		vo.PosX = 1.2f;
		vo.PosY = defaultPosY;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.6f;
		vo.RankLevel = monsterRankLevel;
		
		cfgMonsterVoList.Add(vo);

		//第二个怪物
		vo = new CfgMonsterVO();
		vo.MonsterId = 3019;
		vo.Level = 200;
		vo.PosX = 2.6f;
		vo.PosY = -4.6f;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.6f;
		vo.RankLevel = monsterRankLevel;

		cfgMonsterVoList.Add(vo);

		//第三个怪物
		vo = new CfgMonsterVO();
		vo.MonsterId = 3019;
		vo.Level = 200;
		vo.PosX = -2.4f;
		vo.PosY = -4.6f;
		vo.PosZ = defaultPosZ;
		vo.Scale = 0.6f;
		vo.RankLevel = monsterRankLevel;

		cfgMonsterVoList.Add(vo);
	}
}
