using System;

/// <summary>
/// Helper VO.
/// </summary>
public class HelperVO
{

    /// <summary>
    /// is_friend is an Int32 flag, while is_used is a Boolean.
    /// </summary>
    public Int32 is_friend;
    public Int32 get_ticket;
    public UserInfoVO user_info;

    public Boolean is_used;

}
