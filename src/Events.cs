/*
 * Holds string names for game events as constants, grouped into game flow, user data, stage play,
 * heroes and followers, UI roles, battlefield setup, popups, audio settings and tutorial steps.
 * Most values are the lower case form of their constant's name.
 */
using UnityEngine;

public class Events 
{
	/// <summary>
	/// Code that raises an event and code that listens for it must use the same string, so use
	/// these constants rather than the literals.
	/// </summary>
	public const string GAME_START = "game_start";
	public const string GAME_PAUSE = "game_pause";
	public const string GAME_CONTINOUE = "game_continue";
	
	public const string UPDATE_USER_DATA = "update_user_data";
	public const string UPDATE_UI_ITEM = "update_ui_item";
	public const string AREA_BEGIN = "area_begin";
	
	// 每关
	public const string STAGE_OVER = "stage_over";
	/// <summary>
	/// Stage events cover a stage beginning, rounds changing, taps, monster deaths and the stage
	/// ending, plus quitting or retrying a battle.
	/// </summary>
	public const string STAGE_ROUND_CHANGE = "stage_round_change";
	public const string STAGE_MONSTER_DEAD = "stage_monster_dead";
	public const string STAGE_BEGIN = "stage_begin";
	public const string STAGE_TAP = "stage_tap";
	public const string BONUS_STAGE_UPDATE = "bonus_stage_update";
	public const string QUIT_BATTLE = "quit_battle";
	public const string RETRY_BATTLE = "retry_battle";
	
	public const string WEAPON_SELECTED = "weapon_selected";
	public const string FOLLOWER_UPGRADE = "follower_upgrade";
	public const string EVOLVE_WEAPON = "evolve_weapon";
	
	public const string UPDATE_BATTLE_INFO = "update_battle_info";
	
	/// <summary>
	/// The begin and end names mark the two ends of moving a role in the UI.
	/// </summary>
	public const string MOVE_UI_ROLE_BEGIN = "move_ui_role_begin";
	public const string MOVE_UI_ROLE_END = "move_ui_role_end";
	public const string UPDATE_UI_ROLE = "update_ui_role";
	
	// 各种战场布阵的事件
	public const string INIT_LAUNCH_LIST = "init_launch_list";
	/// <summary>
	/// Battlefield setup events: building the launch list, launching a hero, and playing or pausing
	/// animation.
	/// </summary>
	public const string LAUNCH_HERO = "launch_hero";
	public const string PLAY_ANIMATION = "play_animation";
	public const string PAUSE_ANIMATION = "pause_animation";
	
	/// <summary>
	/// Open and close events for popups, followed by the music and sound setting events.
	/// </summary>
	public const string POPUP_OPEN = "popup_open";
	public const string POPUP_CLOSE = "popup_close";
	
	public const string SET_MUSIC = "set_music";
	public const string SET_SOUND = "set_sound";
	
	// 教程相关
	public const string TUTORIAL_CHECK_FRIEND = "tutorial_check_friend";
	/// <summary>
	/// Tutorial events are named for the screen or step that opens, closes or completes;
	/// TUTORIAL_EQUIP has no such suffix.
	/// </summary>
	public const string TUTORIAL_AREA_INIT_COMPLETE = "tutorial_area_init_complete";
	public const string TUTORIAL_COVER_CLOSE = "tutorial_cover_close";
	public const string TUTORIAL_BATTLE_OVER_EXP_OPEN = "tutorial_battle_over_exp_open";
	public const string TUTORIAL_MENU_OPEN = "tutorial_menu_open";
	public const string TUTORIAL_MENU_HERO_OPEN = "tutorial_menu_hero_open";
	public const string TUTORIAL_MENU_FOLLOWER_OPEN = "tutorial_menu_follower_open";
	public const string TUTORIAL_HERO_OPEN = "tutorial_hero_open";
	public const string TUTORIAL_EQUIPMENT_OPEN = "tutorial_equipment_open";	
	public const string TUTORIAL_HERO_CLOSE = "tutorial_hero_close";
	public const string TUTORIAL_GACHA_OPEN = "tutorial_gacha_open";
	public const string TUTORIAL_GACHA_INFO_OPEN = "tutorial_gacha_info_open";
	public const string TUTORIAL_GACHA_CALLBACK = "tutorial_gacha_callback";
	public const string TUTORIAL_CHOOSE_HELPER_OPEN = "tutorial_choose_helper_open";
	public const string TUTORIAL_BATTLE_OVER_CHEST_OPEN = "tutorial_battle_over_chest_open";
	public const string TUTORIAL_EVOLVE_OPEN = "tutorial_evolve_open";
	public const string TUTORIAL_EVOLVE_STUFF_INFO_OPEN = "tutorial_evolve_stuff_info_open";
	public const string TUTORIAL_EVOLVE_CONFIRM_OPEN = "tutorial_evolve_confirm_open";
	public const string TUTORIAL_FOLLOWER_UPGRADE_OPEN = "tutorial_follower_upgrade_open";
	public const string TUTORIAL_SUMMON_CARD_READY = "tutorial_summon_card_ready";
	public const string TUTORIAL_MISSION_CLOSE = "tutorial_mission_close";
	public const string TUTORIAL_EQUIP = "tutorial_equip";
}
