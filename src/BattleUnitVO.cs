/// <summary>
///战斗中的单位对象
/// </summary>
public class BattleUnitVO {
    /// <summary>
    /// Battle unit state: base character data plus attack, health, reward values and rare or boss
    /// flags.
    /// </summary>
    public CharacterVO characterVO;
    public int Ap;
    public int AttackType;

    public float SkillApRate;
    public int Hp;
    public int MaxHp;
    public int Exp;
    public int Coin;
    
    public bool isRare;
    public bool isBoss;
}
