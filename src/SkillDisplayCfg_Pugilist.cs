/*
 * Configures the Pugilist's skill demo with a weapon id, the hero start at x = -1.6 on the default
 * row, and two level-200 monsters at scale 0.6. One stands on the default row at x = -0.4, the
 * other at x = 2 with its own y of -5.7.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能演示：职业-拳击手技能演示配置.
/// </summary>
public class SkillDisplayCfg_Pugilist : HeroSkillDisplayCfg
{
    public SkillDisplayCfg_Pugilist()
    {
        weaponId = 1081001;
        heroStartPos = new Vector3(-1.6f, defaultPosY, defaultPosZ);

        cfgMonsterVoList = new List<CfgMonsterVO>();

        CfgMonsterVO vo = new CfgMonsterVO();
        vo.MonsterId = 3001;
        vo.Level = 200;
        vo.PosX = -0.4f;
        vo.PosY = defaultPosY;
        vo.PosZ = defaultPosZ;
        vo.Scale = 0.6f;
        vo.RankLevel = monsterRankLevel;
        cfgMonsterVoList.Add(vo);

        vo = new CfgMonsterVO();
        vo.MonsterId = 3019;
        vo.Level = 200;
        vo.PosX = 2;
        vo.PosY = -5.7f;
        vo.PosZ = defaultPosZ;
        vo.Scale = 0.6f;
        vo.RankLevel = monsterRankLevel;
        cfgMonsterVoList.Add(vo);
    }
}
