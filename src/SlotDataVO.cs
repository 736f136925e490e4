using System;

/// <summary>
/// Slot data VO.
/// </summary>
public class SlotDataVO
{
    /// <summary>
    /// slot and uid start at 0 and user_name at null until filled in.
    /// </summary>
    public Int32 slot;
    public Int32 uid;
    public String user_name;
}
