/*
 * Holds the ids of the three equipped items and resolves each one to the player's owned item
 * record through Global.UserData on every read, with no caching.
 */
using UnityEngine;

public class UserEquipmentVO {
    public int weapon_id;
    public int acce_id;
    public int princess_id;

    public UserEquipmentVO() {
    }

    public UserWeaponVO weapon {
        get {
            return Global.UserData.GetUserWeaponById(weapon_id);
        }
    }
    
    public UserWeaponVO acce {
        get {
            return Global.UserData.GetUserWeaponById(acce_id);
        }
    }
    
    public UserWeaponVO princess {
        get {
            return Global.UserData.GetUserWeaponById(princess_id);
        }
    }
}
