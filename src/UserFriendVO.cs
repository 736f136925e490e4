/*
 * Plain data record for a friend entry: identity, title, level, chosen hero, equipment ids and
 * stored ap and hp.
 */
using UnityEngine;

public class UserFriendVO {
	public int id;
	public string name;
	public int title_id;
    public int last_time;
	public int level;
    public int hero_id;
    public int hero_skill_level;
    public int weapon_id;
    public int acce_id;
    public int princess_id;
    public int ap;
    public int hp;
}
