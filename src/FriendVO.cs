using System;

/// <summary>
/// Friend VO.
/// </summary>
public class FriendVO
{
    public Int32 rank;
    public Int32 weekly_score;
    /// <summary>
    /// There is no constructor here, so user_info stays null until assigned.
    /// </summary>
    public UserInfoVO user_info;
}
