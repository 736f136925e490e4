/// <summary>
/// One row of the hero_leveling table: the experience and stat bonus of a player level.
/// </summary>
public class HeroLevelingVO
{
    public int Level;
    public int Xp;
    public int ApBonus;
    public int HpBonus;
    public int ApSum;
    public int HpSum;
}
