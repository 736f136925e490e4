/// <summary>
/// Event record: stage id, follower limit and a note.
/// </summary>
public class EventVO
{
    /// <summary>地图ID</summary>
    public int StageId;
    /// <summary>伙伴限制数量</summary>
    public int FollowerLimit;
    
    public string Note;
}
