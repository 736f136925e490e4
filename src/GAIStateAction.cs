/*
 * Action strings for tracked game states, grouped by feature: a fixed tutorial sequence, then
 * templates for battles, evolving, skills, upgrades, gacha and equipment, plus short level-up,
 * bonus, mail, mission, boat and sell values. Templates carry %token% placeholders that callers
 * must replace, because nothing here substitutes them; LEVEL_UP with 5, for instance, becomes just
 * "5". The battle, evolve, skill, upgrade, gacha and equipment constants come in pairs whose
 * values differ only by an "NU_" prefix. Several values repeat across features, so a value alone
 * does not always show which feature it came from.
 */
using UnityEngine;

public static class GAIStateAction{
	public const string LOGIN = "login";

	//Tutorial
	public const string NU_01 = "NU-01-loading-end";
	/// <summary>
	/// Each tutorial value carries its step number, 01 to 39, in the same order as the constant
	/// names.
	/// </summary>
	public const string NU_02 = "NU-02-tap-to-start";
	
	public const string NU_03 = "NU-03-startcomic";
	public const string NU_04 = "NU-04-end-comic";
	
	public const string NU_05 = "NU-05-startloadingbeforetutorial";
	public const string NU_06 = "NU-06-endloadingbeforetutorial";
	
	public const string NU_07 = "NU-07-battle1-dialog1";
	public const string NU_08 = "NU-08-battle1-dialog2";
	public const string NU_09 = "NU-09-battle1-dialog3";
	
	/// <summary>
	/// Battles 1 to 9 each get a start step and an end step; a stage star step follows every third
	/// battle, and a chest step follows stages 2 and 3.
	/// </summary>
	public const string NU_10 = "NU-10-battle1-start";
	public const string NU_11 = "NU-11-battle1-end";
	
	public const string NU_12 = "NU-12-battle2-start";
	public const string NU_13 = "NU-13-battle2-end";
	
	public const string NU_14 = "NU-14-battle3-start";
	public const string NU_15 = "NU-15-battle3-end";
	
	public const string NU_16 = "NU-16-stage1-getstar";
	
	public const string NU_17 = "NU-17-new-spearman-dialog1";
	public const string NU_18 = "NU_18-new-spearman-dialog2";
	
	public const string NU_19 = "NU-19-battle4-start";
	public const string NU_20 = "NU-20-battle4-end";
	
	public const string NU_21 = "NU-21-battle5-start";
	public const string NU_22 = "NU-22-battle5-end";
	
	public const string NU_23 = "NU-23-battle6-start";
	public const string NU_24 = "NU-24-battle6-end";
	
	public const string NU_25 = "NU-25-stage2-getstar";
	public const string NU_26 = "NU-26-stage2-getchest";
	
	public const string NU_27 = "NU-27-changeweapon-start";
	public const string NU_28 = "NU-28-changeweapon-end";
	
	public const string NU_29 = "NU-29-battle7-start";
	public const string NU_30 = "NU-30-battle7-end";
	
	public const string NU_31 = "NU-31-battle8-start";
	public const string NU_32 = "NU-32-battle8-end";
	
	public const string NU_33 = "NU-33-battle9-start";
	public const string NU_34 = "NU-34-battle9-end";
	
	public const string NU_35 = "NU-35-stage3-getstar";
	public const string NU_36 = "NU-36-stage3-getchest";
	
	public const string NU_37 = "NU-37-change-name";
	
	public const string NU_38 = "NU-38-gacha-1";
	public const string NU_39 = "NU-39-gacha-2";

	//Battle
	public const string BATTLE_NU_START = "NU_%stage%_%rank%_start";
	/// <summary>
	/// Example: stage 3 and rank 2 turn BATTLE_START into "3_2_start" and BATTLE_NU_START into
	/// "NU_3_2_start".
	/// </summary>
	public const string BATTLE_START = "%stage%_%rank%_start";

	/// <summary>
	/// Win, lose and giveup use the same two tokens; only the final word changes.
	/// </summary>
	public const string BATTLE_NU_WIN = "NU_%stage%_%rank%_win";
	public const string BATTLE_WIN = "%stage%_%rank%_win";

	public const string BATTLE_NU_LOSE = "NU_%stage%_%rank%_lose";
	public const string BATTLE_LOSE = "%stage%_%rank%_lose";

	public const string BATTLE_NU_GIVEUP = "NU_%stage%_%rank%_giveup";
	public const string BATTLE_GIVEUP = "%stage%_%rank%_giveup";

	//Evo
	public const string EVO_NU_WEAPON = "NU_weapon_%raity%_%number%";
	/// <summary>
	/// Replacing %raity% and %number% with 4 and 12 gives "weapon_4_12"; the token must be spelled
	/// exactly as written here.
	/// </summary>
	public const string EVO_WEAPON = "weapon_%raity%_%number%";

	public const string EVO_NU_ACCESSORY = "NU_accessory_%raity%_%number%";
	public const string EVO_ACCESSORY = "accessory_%raity%_%number%";

	public const string EVO_NU_DRESS = "NU_dress_%raity%_%number%";
	public const string EVO_DRESS = "dress_%raity%_%number%";

	//Skills
	public const string SKL_NU = "NU_%job%_%level%";
	/// <summary>
	/// These two values equal UPG_NU_MEMBER and UPG_MEMBER below, so the strings alone cannot tell
	/// a skill report from an upgrade report.
	/// </summary>
	public const string SKL = "%job%_%level%";

	//Upgrade
	public const string UPG_NU_MEMBER = "NU_%job%_%level%";
	public const string UPG_MEMBER = "%job%_%level%";

	//Gacha
	public const string GACHA_NU_SINGLE_FRIEND = "NU_single_friend_summon_click";
	/// <summary>
	/// Each click value has a matching success value below that differs only by ending in
	/// "_success".
	/// </summary>
	public const string GACHA_SINGLE_FRIEND = "single_friend_summon_click";

	public const string GACHA_NU_10_FRIEND = "NU_10+1_friend_summon_click";
	public const string GACHA_10_FRIEND = "10+1_friend_summon_click";

	public const string GACHA_NU_SINGLE_PREMIUM = "NU_single_premium_summon_click";
	public const string GACHA_SINGLE_PREMIUM = "single_premium_summon_click";

	public const string GACHA_NU_10_PREMIUM = "NU_10+1_premium_summon_click";
	public const string GACHA_10_PREMIUM = "10+1_premium_summon_click";

	//Gacha Summon Success
	public const string GACHA_NU_SINGLE_FRIEND_SU = "NU_single_friend_summon_success";
	public const string GACHA_SINGLE_FRIEND_SU = "single_friend_summon_success";
	
	public const string GACHA_NU_10_FRIEND_SU = "NU_10+1_friend_summon_success";
	public const string GACHA_10_FRIEND_SU = "10+1_friend_summon_success";
	
	public const string GACHA_NU_SINGLE_PREMIUM_SU = "NU_single_premium_summon_success";
	public const string GACHA_SINGLE_PREMIUM_SU = "single_premium_summon_success";
	
	public const string GACHA_NU_10_PREMIUM_SU = "NU_10+1_premium_summon_success";
	public const string GACHA_10_PREMIUM_SU = "10+1_premium_summon_success";

	//Equipment
	public const string EQUIP_CHANGE_WEAPON = "change_weapon_success";
	/// <summary>
	/// Here the plain constant is declared before its NU_ partner, the reverse of the groups above.
	/// </summary>
	public const string EQUIP_NU_CHANGE_WEAPON = "NU_change_weapon_success";
	public const string EQUIP_CHANGE_ACCE = "change_acce_success";
	public const string EQUIP_NU_CHANGE_ACCE = "NU_change_acce_success";
	public const string EQUIP_CHANGE_DRESS = "change_dress_success";
	public const string EQUIP_NU_CHANGE_DRESS = "NU_change_dress_success";

	public const string EQUIP_CHANGE_WEAPON_OPEN = "change_weapon_open";
	public const string EQUIP_NU_CHANGE_WEAPON_OPEN = "NU_change_weapon_open";
	public const string EQUIP_CHANGE_ACCE_OPEN = "change_acce_open";
	public const string EQUIP_NU_CHANGE_ACCE_OPEN = "NU_change_acce_open";
	public const string EQUIP_CHANGE_DRESS_OPEN = "change_dress_open";
	public const string EQUIP_NU_CHANGE_DRESS_OPEN = "NU_change_dress_open";

	// LevelUp
	public const string LEVEL_UP = "%num%";

	// Bonus
	public const string BONUS = "%num%-claim";

	//Mail
	public const string MAIL_CLICK = "click";

	//Mission
	public const string MISSION_OPEN = "open";
	/// <summary>
	/// MISSION_OPEN, BOAT_OPEN and SELL_OPEN all hold "open": identical strings for different
	/// features.
	/// </summary>
	public const string MISSION_CLAIM = "claim";

	//Boat
	public const string BOAT_OPEN = "open";

	//Sell
	public const string SELL_OPEN = "open";
	/// <summary>
	/// SELL_SUCCESS is a bare "success" with no token and no prefix.
	/// </summary>
	public const string SELL_SUCCESS = "success";
}
