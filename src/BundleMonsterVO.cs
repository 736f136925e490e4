/// <summary>
/// One row of the bundle_monster table: the bundle that holds a monster's prefab.
/// </summary>
public class BundleMonsterVO
{
    public int MonsterId;
    public int BundleId;
}
