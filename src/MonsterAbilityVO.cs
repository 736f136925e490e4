/// <summary>
/// One row of the monster_ability table.
/// </summary>
public class MonsterAbilityVO
{
    public int MonsterAbilityId;
    public float MultiplierValue;
    public string MultiplierType;
}
