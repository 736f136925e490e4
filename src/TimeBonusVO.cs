/// <summary>
/// One row of the time_bonus table: the item and amount a clock gives.
/// </summary>
public class TimeBonusVO
{
    public int ClockId;
    public int BonusId;
    public int BonusAmount;
}
