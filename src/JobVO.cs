/// <summary>
/// One row of the job table: the hero and the follower of a job.
/// </summary>
public class JobVO
{
    public int Id;
    public int HeroId;
    public int FollowerId;
    public string Name;
}
