/// <summary>
/// One row of a follower_&lt;id&gt; table: a follower's stats and upgrade cost at a level.
/// </summary>
public class FollowerLevelVO
{
    public int Cid;
    public int Level;
    public int Ap;
    public int Hp;
    public int Skill;
    public int WeaponId;
    public int Cost;
}
