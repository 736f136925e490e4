/// <summary>
/// The type of a bulletin-board message (SystemMessageVO.Type); the news view reads type 1.
/// </summary>
public enum SystemMessageType
{
    Gacha = 2
}
