/// <summary>
/// Equipment slots, also the indices of the equipment views' slot arrays.
/// </summary>
public static class WeaponType
{
    public const int Weapon = 0;
    public const int Acces = 1;
    public const int Princess = 2;
}
