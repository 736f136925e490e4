/// <summary>
/// One row of the bonus table. TotalProgress is the table's Value column.
/// </summary>
public class BonusVO
{
    public int BonusId;
    public int Type;
    public string Title;
    public string Name;
    public string Contect;
    /// <summary>Reward pairs "item id,amount" joined with '#', e.g. "4011001,5#4013002,1".</summary>
    public string Reward;
    public int UnlockId;
    public int IsOpen;
    public int TotalProgress;

    /// <summary>
    /// Reward parsed into pairs {item id, amount}; an empty Reward gives no pairs.
    /// </summary>
    public int[][] Rewards
    {
        get
        {
            if (string.IsNullOrEmpty(Reward))
            {
                return new int[0][];
            }
            string[] pairs = Reward.Split('#');
            int[][] result = new int[pairs.Length][];
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] parts = pairs[i].Split(',');
                result[i] = new int[] { int.Parse(parts[0]), int.Parse(parts[1]) };
            }
            return result;
        }
    }
}
