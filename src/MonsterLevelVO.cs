/// <summary>
/// One row of a monster_lvl_type file; Type is the file's number (1-6).
/// </summary>
public class MonsterLevelVO
{
    public int MonsterLevel;
    public int AP;
    public int HP;
    public int DP;
    public int Type;
}
