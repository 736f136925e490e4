/*
 * Describes one owned follower and derives its attack and hit-point figures. Character and
 * Leveling are looked up from GameConfig by follower_id and cached on first read. The ap sums add
 * the level stat, the effect of the level's WeaponId item, the job and accessory bonus entries
 * from the user's value record, and an optional plus bonus; the hp sums use the stored hp_equiped
 * instead.
 */
using UnityEngine;

public class UserFollowerVO {
	public int follower_id;
	public int follower_level;
	public int is_used;
	public int order;
    public bool not_get;
    
    private CharacterVO character;
    private FollowerLevelVO leveling;
    
    /// <summary>
    /// Unlike ap_equiped, which is computed from the level's item, this is a plain field that the
    /// hp sums read as stored.
    /// </summary>
    public int hp_equiped;
    
    /** Plus **/   
    public int plus_level;
    
    public UserFollowerVO() {
        
    }

	/// <summary>
	/// キャラクター
	/// </summary>	
    public CharacterVO Character {
        get {
            if(this.character == null) {
                this.character = GameConfig.GetCharacterById(this.follower_id);
            }
            return this.character;
        }
    }

	/// <summary>
	/// キャラクタレベル
	/// </summary>	
    public FollowerLevelVO Leveling {
        get {
            // Cached after the first lookup, so changing follower_level later has no effect here
            // until the setter assigns a new value; assigning null makes the next read look it up
            // again.
            if(this.leveling == null) {
                this.leveling = GameConfig.GetFollowerLevelByCIdAndLevel(this.follower_id, this.follower_level);
            }
            return this.leveling;
        } 
        set {
			this.leveling = value;
        }
    }

	public int ap_total
	{
		get
		{
			return this.ap_level + this.ap_equiped + this.ap_weapon_max + this.ap_acce_max + this.ap_plus;
		}
	}

	public int ap_for_battle
	{
		get
		{
			return this.ap_level + this.ap_equiped + this.ap_weapon_max + this.ap_acce_max + this.ap_plus;
		}
	}

	public int ap_base
	{
		get
		{
			// ap_total without the plus bonus, e.g. level 10, item 5, weapon 3, accessory 2 and
			// plus 4 give 20 here and 24 in ap_total.
			return this.ap_level + this.ap_equiped + this.ap_weapon_max + this.ap_acce_max;
		}
	}
    
	public int hp_total
	{
		get
		{
			return this.hp_level + this.hp_equiped + this.hp_weapon_max + this.hp_acce_max + this.hp_plus;
		}
	}
    
	public int hp_for_battle
	{
		get
		{
			return this.hp_level + this.hp_equiped + this.hp_weapon_max + this.hp_acce_max + this.hp_plus;
		}
	}
	
	public int hp_base
	{
		get
		{
			return this.hp_level + this.hp_equiped + this.hp_weapon_max + this.hp_acce_max;
		}
	}
	
	public int ap_equiped
	{
		get
		{
            return GameConfig.GetItemById(this.Leveling.WeaponId).Effect;
		}
	}

	public int ap_level
	{
		get
		{
            return this.Leveling.Ap;
		}
	}

	public int hp_level
	{
		get
		{
            return this.Leveling.Hp;
		}
	}

	public int ap_weapon_max
	{
		get
		{
            return this.weapon_max.ap;
		}
	}

	public int hp_weapon_max
	{
		get
		{
            return this.weapon_max.hp;
		}
	}
	
	public int ap_acce_max
	{
		get
		{
            return this.acce_max.ap;
		}
	}

	public int hp_acce_max
	{
		get
		{
            return this.acce_max.hp;
		}
	}

	public int ap_plus
	{
		get
		{
			// A missing plus entry for this follower and plus_level counts as 0.
			if(this.plus == null)
			{
				return 0;
			}
			return this.plus.Ap;
		}
	}

	public int hp_plus
	{
		get
		{
			if(this.plus == null)
			{
				return 0;
			}
			return this.plus.Hp;
		}
	}

	public MemberPlusLevelVO plus
	{
		get
		{
			return GameConfig.GetMemberPlusByLevel(this.follower_id,plus_level);
		}
	}

    public UserEquipmentValueVO weapon_max
    {
        get
        {
            // Picks the user's bonus entry for this follower's job; GetEquipValue returns a zero
            // entry when none is stored.
            return Global.UserData.user_value.GetEquipValue(Character.Job);
        }
    }
    
    public UserEquipmentValueVO acce_max
    {
        get
        {
            // Uses the fixed job key 1000 rather than the character's job.
            return Global.UserData.user_value.GetEquipValue(1000);
        }
    }
    
}
