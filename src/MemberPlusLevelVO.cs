/// <summary>
/// One row of the member_plus_level table: a follower's extra stats at a plus level.
/// </summary>
public class MemberPlusLevelVO
{
    public int PlusId;
    public int FollowerId;
    public int Level;
    public int Ap;
    public int Hp;
}
