using System.Collections.Generic;

/// <summary>
/// One row of the stage table.
/// </summary>
public class StageVO
{
    public int Id;
    public int AreaId;
    public int Number;
    /// <summary>The battle ids of the stage in order, joined with '#', e.g. "1#2#3".</summary>
    public string strBattleList;
    public int BossBattleId;

    private List<BattleVO> battleList;

    /// <summary>
    /// The battles of strBattleList, built on first read; ids with no battle row are left out.
    /// A list set here replaces it.
    /// </summary>
    public List<BattleVO> BattleList
    {
        get
        {
            if (battleList == null)
            {
                battleList = new List<BattleVO>();
                if (!string.IsNullOrEmpty(strBattleList))
                {
                    string[] ids = strBattleList.Split('#');
                    for (int i = 0; i < ids.Length; i++)
                    {
                        BattleVO battle = GameConfig.GetBattleById(int.Parse(ids[i]));
                        if (battle != null)
                        {
                            battleList.Add(battle);
                        }
                    }
                }
            }
            return battleList;
        }
        set { battleList = value; }
    }

    /// <summary>The bundle_stage row of this stage, or null.</summary>
    public BundleStageVO Bundle
    {
        get { return GameConfig.GetBundleStageByStageId(Id); }
    }

    public AreaVO area
    {
        get { return GameConfig.GetAreaById(AreaId); }
    }
}
