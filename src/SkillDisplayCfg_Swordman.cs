/*
 * Configures the Swordman's skill demo with a weapon id and one level-200 monster at x = 1.2. The
 * hero position is left unset until SetPosByLevel picks it from the skill level.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能演示：职业-剑客技能演示配置.
/// </summary>
public class SkillDisplayCfg_Swordman : HeroSkillDisplayCfg
{
    //X坐标值：
    private List<float> xPosList = new List<float>()
    {
        0,//没有技能前的0级值
        -0.5f, -0.7f, -1.0f, -1.2f, -1.4f
    };

	public SkillDisplayCfg_Swordman()
	{
		weaponId = 1011001;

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
	}

    /// <summary>
    /// 按技能等级设置英雄的位置.
    /// </summary>
    /// <param name="level">Level.</param>
    public void SetPosByLevel(int level)
    {
        //职业站位的偏移量是：0.5f
        float xPos = xPosList[level] - 0.5f;
        // level must be 0 to 5 to index the table; level 2 gives -0.7 - 0.5 = -1.2 as the hero's
        // x.
        heroStartPos = new Vector3(xPos, defaultPosY, defaultPosZ);
    }
}
