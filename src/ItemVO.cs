/// <summary>
/// One row of the weapon table: a weapon, accessory, princess or other item. The seven-digit id
/// holds the item's place: its first three digits are the atlas (e.g. 1011001 → 101), whose
/// hundreds digit is the item type and whose last two digits the kind (for weapons, the hero and
/// job number).
/// </summary>
public class ItemVO
{
    public int Id;
    public string Type;
    public string Name;
    public int Rarity;
    public int Effect;
    public int Effect1;
    public int Effect2;
    public int Effect3;
    public int Effect4;
    public int Effect5;
    public int Exp;
    public int Exp1;
    public int Exp2;
    public int Exp3;
    public int Exp4;
    public int Exp5;
    public int EvolveCost1;
    public int EvolveCost2;
    public int EvolveCost3;
    public int EvolveCost4;
    public int EvolveCost5;
    public int SelfPoint;
    public int EvolvePoint1;
    public int EvolvePoint2;
    public int EvolvePoint3;
    public int EvolvePoint4;
    public int EvolvePoint5;
    public int SoldPrice;
    public int MaxApPoint;
    public int MaxHpPoint;

    /// <summary>The atlas (bundle_ui_weapon_&lt;AtlasId&gt;): the first three digits of Id.</summary>
    public int AtlasId
    {
        get { return Id / 10000; }
    }

    /// <summary>1 weapon, 2 accessory, 3 princess, 4 other items.</summary>
    public int iType
    {
        get { return AtlasId / 100; }
    }

    /// <summary>The kind within the type; for a weapon, the number of its hero (1000 + kind) and job.</summary>
    public int iKind
    {
        get { return AtlasId % 100; }
    }

    /// <summary>
    /// The weapon_type job of the item: the kind for a weapon, 1000 for an accessory, 2000 for a
    /// princess (the equipment value rows show AP below 1000, HP at 1000 and both at 2000).
    /// </summary>
    public int weaponJob
    {
        get { return iType == 1 ? iKind : (iType - 1) * 1000; }
    }
}
