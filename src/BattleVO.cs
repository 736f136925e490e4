/// <summary>
/// One row of the battle table: the scene bundle, background and scene prefab of a battle.
/// </summary>
public class BattleVO
{
    public int Id;
    public int BundleId;
    public int BgId;
    public int ResourceId;
}
