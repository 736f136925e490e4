using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A monster placed in a battle layout file. RankLevel holds the monster's level for each rank
/// of the stage (rank 1 first), in the form UTools.IntListToString writes.
/// </summary>
public class CfgMonsterVO
{
    public int Id;
    public int MonsterId;
    public double PosX, PosY, PosZ;
    public double Scale = 1;
    public int AP;
    public int HP;
    public int DP;
    /// <summary>The lowest level of the monster_lvl tables unless set: a monster built without a layout (the boss intro's) has a level row.</summary>
    public int Level = 1;
    public string RankLevel;
    public bool IsRareMonster;

    private BattleDropItemVO dropItemVO;

    public Vector3 GetPosition()
    {
        return new Vector3((float)PosX, (float)PosY, (float)PosZ);
    }

    /// <summary>
    /// The level for a rank (1 = first entry of RankLevel); Level when RankLevel is empty or has
    /// no entry for the rank.
    /// </summary>
    public int GetLevelByRank(int rank)
    {
        if (string.IsNullOrEmpty(RankLevel))
        {
            return Level;
        }
        List<int> list = UTools.StringToIntList(RankLevel);
        if (rank < 1 || rank > list.Count)
        {
            return Level;
        }
        return list[rank - 1];
    }

    /// <summary>
    /// Sets Level to the rank's level and AP, HP and DP to the monster's row for that level.
    /// </summary>
    public void InitRankProperty(int rankNum)
    {
        Level = GetLevelByRank(rankNum);
        MonsterLevelVO vo = GameConfig.GetMonsterLevelByLevel(MonsterId, Level);
        if (vo != null)
        {
            AP = vo.AP;
            HP = vo.HP;
            DP = vo.DP;
        }
    }

    public void SetDropItemVO(BattleDropItemVO vo)
    {
        dropItemVO = vo;
    }

    public BattleDropItemVO GetDropItemVO()
    {
        return dropItemVO;
    }

    /// <summary>The default rank levels of the current stage's area, as CfgItemVO's.</summary>
    public static List<int> GetDefaultRankLevelList()
    {
        int areaId = BattleController.Instance.stageVO.AreaId;
        return UFactory.GetDefualtUnitRankLevelList(areaId);
    }

    /// <summary>
    /// A copy of the placement and stats without the id, rare flag and drop items.
    /// </summary>
    public CfgMonsterVO GetCopyVO()
    {
        CfgMonsterVO vo = new CfgMonsterVO();
        vo.MonsterId = MonsterId;
        vo.PosX = PosX;
        vo.PosY = PosY;
        vo.PosZ = PosZ;
        vo.Scale = Scale;
        vo.AP = AP;
        vo.HP = HP;
        vo.DP = DP;
        vo.Level = Level;
        vo.RankLevel = RankLevel;
        return vo;
    }
}
