/// <summary>
/// One row of the monster table. MonsterType is "normal", "elite", "boss" or "chest";
/// MonsterLvlType picks the monster_lvl_type file of its level rows.
/// </summary>
public class MonsterVO
{
    public int MonsterId;
    public string EnName;
    public int MonsterLvlType;
    public string MonsterType;
    public string AreaId;
    public string MonsterAbilityId;
    public string Note;
}
