/*
 * Flat profile record of a user, with level, experience, hero and three equipment slots stored as
 * separate id, level, exp and max fields. The weapon, acce and princess properties rebuild a fresh
 * UserWeaponVO from those fields on every read. The princess effect properties pick the item's
 * effect column by princess_level. Title and Character resolve ids through GameConfig.
 */
using UnityEngine;

public class UserInfoVO {
    public int uid;
    public string name;
    public long facebook_id;
    /// <summary>
    /// Both display names default to "--" until they are set.
    /// </summary>
    public string facebook_name = "--";
    public string twitter_name = "--";
    public int title_id;
    public int level;
    public int exp;
    public int hero_id;
    public int weapon_id;
    public int weapon_exp;
    public int weapon_level;
    public int weapon_max;
    public int acce_id;
    public int acce_exp;
    public int acce_level;
    public int acce_max;
    public int princess_id;
    public int princess_exp;
    public int princess_level;
    public int princess_max;
    public int ap;
    public int hp;
    public int hero_skill_level;
    
    public UserInfoVO() {
    }
    
    /// <summary>
    /// Each read returns a new object, so changes made to it are not written back to these fields.
    /// </summary>
    public UserWeaponVO weapon {
        get {
            return new UserWeaponVO() {
                item_id = this.weapon_id,
                item_level = this.weapon_level,
                item_exp = this.weapon_exp,
                max_flg = this.weapon_max
            };
        }
    }
    
    public UserWeaponVO acce {
        get {
            return new UserWeaponVO() {
                item_id = this.acce_id,
                item_level = this.acce_level,
                item_exp = this.acce_exp,
                max_flg = this.acce_max
            };
        }
    }
    
    public UserWeaponVO princess {
        get {
            return new UserWeaponVO() {
                item_id = this.princess_id,
                item_level = this.princess_level,
                item_exp = this.princess_exp,
                max_flg = this.princess_max
            };
        }
    }
    
    public string Title {
        get {
            // Title id 0 and an id with no matching achievement both yield an empty string.
            if(this.title_id == 0) {
                return string.Empty;
            }
            
            AchievementVO achieve = GameConfig.GetAchievementById(this.title_id);
            if(achieve == null) {
                return string.Empty;
            }
            return achieve.Title;
        }
    }

    public string PrincessEffect
    {
        get
        {
            // An unknown princess item yields an empty string.
            ItemVO vo = GameConfig.GetItemById(this.princess_id);
            if(vo == null) {
                return string.Empty;
            }
            int effect = 0;
            // Levels 0 to 5 select Effect through Effect5; any other level leaves effect at 0,
            // e.g. level 6 passes 0 to the formatter.
            switch(this.princess_level)
            {
            case 0:
                effect = vo.Effect;
                break;
            case 1:
                effect = vo.Effect1;
                break;
            case 2:
                effect = vo.Effect2;
                break;
            case 3:
                effect = vo.Effect3;
                break;
            case 4:
                effect = vo.Effect4;
                break;
            case 5:
                effect = vo.Effect5;
                break;
            }

			//プリンセスのバッジ表示
			return UFactory.PrincessEffect(vo.Type,effect);            
        }
    }

    /// <summary>
    /// Uses the same level-to-column choice as PrincessEffect but returns the raw number, and 0
    /// when the item is unknown, e.g. level 2 returns Effect2.
    /// </summary>
    public int PrincessEffectNumber
    {
        get
        {
            ItemVO vo = GameConfig.GetItemById(this.princess_id);
            int effect = 0;
            if(vo != null)
            {
                switch(this.princess_level)
                {
                case 0:
                    effect = vo.Effect;
                    break;
                case 1:
                    effect = vo.Effect1;
                    break;
                case 2:
                    effect = vo.Effect2;
                    break;
                case 3:
                    effect = vo.Effect3;
                    break;
                case 4:
                    effect = vo.Effect4;
                    break;
                case 5:
                    effect = vo.Effect5;
                    break;
                }
            }

            return effect;
        }
    }
       
    
    /// <summary>
    /// Looked up from GameConfig on each read, with no caching.
    /// </summary>
    public CharacterVO Character {
        get {
            return GameConfig.GetCharacterById(this.hero_id);
        }
    }
}
