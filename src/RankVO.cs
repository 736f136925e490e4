/// <summary>
/// One row of the rank table: one difficulty (Number) of a stage.
/// </summary>
public class RankVO
{
    public int Id;
    public int AreaId;
    public int StageId;
    public int Number;
    public int MissionKickNumber;
    public int MissionCrownNumber;
    public int CrownPrice;
    public int RandomBossExp;
    public int CostEnergy;
    public int CostCoins;
    public int ExpMultiplier;
    public int BigCrownNumber;
    public int CoinMonsterNumber;
    public int CoinMonsterValue;
    /// <summary>The weapon ids the random boss's third chest may hold, joined with '#'.</summary>
    public string RandomBossChest3WeaponId;
    public int BonusAmount;
    public int BonusWId;

    public StageVO Stage
    {
        get { return GameConfig.GetStageById(StageId); }
    }

    public AreaVO Area
    {
        get { return GameConfig.GetAreaById(AreaId); }
    }

    /// <summary>True for a coin-boat stage, whose id is a multiple of 50 (as StageInfoVO.IsBoatStage).</summary>
    public bool isBoat
    {
        get { return StageId % 50 == 0; }
    }

    /// <summary>RandomBossChest3WeaponId as ids; empty when the text is empty.</summary>
    public int[] RnBossWeapons
    {
        get
        {
            if (string.IsNullOrEmpty(RandomBossChest3WeaponId))
            {
                return new int[0];
            }
            string[] ids = RandomBossChest3WeaponId.Split('#');
            int[] result = new int[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                result[i] = int.Parse(ids[i]);
            }
            return result;
        }
    }
}
