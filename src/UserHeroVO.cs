/*
 * Hero id and skill level; Character is looked up from GameConfig on each read.
 */
using UnityEngine;

public class UserHeroVO {
	public int hero_id;
	public int hero_skill_level;
    
    public CharacterVO Character {
        get {
            return GameConfig.GetCharacterById(this.hero_id);
        }
    }
}
