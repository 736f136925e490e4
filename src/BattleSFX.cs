/// <summary>
/// Empty class whose parameterless constructor does nothing.
/// </summary>
public class BattleSFX
{
    public BattleSFX() {
	}
}
