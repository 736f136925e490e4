/// <summary>
/// Whether the game runs or is paused (Global.GameState).
/// </summary>
public class GameState
{
    public enum State
    {
        GameStart,
        GamePause
    }
}
