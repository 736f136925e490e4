/*
 * Subclass of APIVO holding three public integers: Index, UheroId and UweaponId.
 */
using System;

public class APIHeroChangeWeaponVO : APIVO
{
    public Int32 Index;
    public Int32 UheroId;
    public Int32 UweaponId;
}
