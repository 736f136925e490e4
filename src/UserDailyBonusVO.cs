using System;

/// <summary>
/// User daily bonus VO.
/// </summary>
public class UserDailyBonusVO
{
    /// <summary>
    /// All three fields start at 0 and are PascalCase, like the API subclasses.
    /// </summary>
    public Int32 Day;
    public Int32 ItemId;
    public Int32 Count;
}
