/*
 * Battle configuration: battle and resource ids, monster and item placements, hero start and two
 * bind positions, and a background id.
 */
using System.Collections.Generic;

/// <summary>
/// 战斗的配置文件对象
/// </summary>
public class CfgBattleVO {
    public string Version;
    public int BattleId;
    public int ResourceId;
    public List<CfgMonsterVO> MonsterList;
    public List<CfgItemVO> ItemList;
    public CfgPosVO HeroStartPos;
    public CfgPosVO BindPosL;
    public CfgPosVO BindPosR;

    public int BgId;

    /// <summary>
    /// Creates empty lists and positions so a new config has no null members apart from Version.
    /// </summary>
    public CfgBattleVO() {
        BattleId = 0;
        ResourceId = 0;//资源id

        MonsterList = new List<CfgMonsterVO>();
        ItemList = new List<CfgItemVO>();
        HeroStartPos = new CfgPosVO();
        BindPosL = new CfgPosVO();
        BindPosR = new CfgPosVO();
    }
}
