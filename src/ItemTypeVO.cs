/// <summary>
/// One row of the weapon_type table: the display name of an equipment job.
/// </summary>
public class ItemTypeVO
{
    public int Job;
    public string WeaponType;
    public string DisplayName;
}
