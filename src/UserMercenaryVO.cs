using UnityEngine;

/// <summary>
/// Mercenary entry; LocationIndex sets the display order.
/// </summary>
public class UserMercenaryVO{
    public int Id; //user_memer_id
    public int Uid; //user_id of User_mercenary
    public int Mid; //mercenary_id
    public int Level; //level of member
    public int LocationIndex; //sort index of member
}
