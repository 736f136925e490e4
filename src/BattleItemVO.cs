/// <summary>
/// One row of the battle_item table: a crown, bomb, trap or block placed in a battle.
/// </summary>
public class BattleItemVO
{
    public int Id;
    public string Name;
    /// <summary>"item", "trap" or "block".</summary>
    public string Type;
    public int Ap;
    public int Hp;
}
