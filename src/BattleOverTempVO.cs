/// <summary>
/// Battle over temp VO.
/// </summary>
public class BattleOverTempVO
{
    public int exp;
    public int level;
    public int coin;
    public int ap;
    public int hp;
    public int pre_exp;
	public UserWeaponVO weaponVO;
	public UserWeaponVO acceVO;
	public UserWeaponVO princessVO;

	/// <summary>
	/// Creates all three UserWeaponVO holders up front, so they are non-null right after
	/// construction and callers can set their fields directly.
	/// </summary>
	public BattleOverTempVO() {
		weaponVO = new UserWeaponVO();
		acceVO = new UserWeaponVO();
		princessVO = new UserWeaponVO();
	}

}
