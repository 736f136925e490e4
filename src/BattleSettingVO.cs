/// <summary>
/// 一次战斗的设置
/// </summary>
public class BattleSettingVO
{
    /// <summary>
    /// These are the values for one battle. They are picked up through
    /// BattleInfoVO.currentBattleSetting, whose setter copies battleLableType into
    /// currentBattleLabelType.
    /// </summary>
    public int stageId;
    /// <summary>
    /// 战斗id
    /// </summary>
    public int battleId = 1;
    /// <summary>
    /// 是否是随机boss战斗
    /// </summary>
    public bool isRnBossBattle;
    /// <summary>
    /// 是否是最终boss战斗
    /// </summary>
    public bool isFinalBattle;
    /// <summary>
    /// bossid，默认是-1
    /// </summary>
    public int bossId = -1;
    /// <summary>
    /// 怪物总血量
    /// </summary>
    public int monsterTotalHp = 0;
    /// <summary>
    /// Boss等级
    /// </summary>
    public int bossLevel = 1;
    /// <summary>
    /// 大冠冠数量
    /// </summary>
    public int bigCrownNum;
    /// <summary>
    /// cfg战斗对象
    /// </summary>
    public CfgBattleVO cfgBattleVO;
    /// <summary>
    /// 战斗业务数据对象
    /// </summary>
    public BattleVO battleVO;
    /// <summary>
    /// 战斗样式类型
    /// </summary>
    public BattleController.BattleLabelType battleLableType;

    /// <summary>
    /// Boss介绍类型
    /// </summary>
    public BattleController.BossIntroType bossIntroType;
}
