/// <summary>
/// One row of the mission_main table. Every row of that table is a story mission.
/// </summary>
public class MissionVO
{
    public enum MissionType
    {
        Story,
        Sub,
        Daily
    }

    public enum MissionStatus
    {
        Accept,
        Complete
    }

    public int Id;
    public int NextId;
    public int RewardId;
    public int RewardAmount;
    public string Description;
    public string Icon;
    public MissionType type = MissionType.Story;

    /// <summary>The reward item (RewardId), or null.</summary>
    public ItemVO Reward
    {
        get { return GameConfig.GetItemById(RewardId); }
    }
}
