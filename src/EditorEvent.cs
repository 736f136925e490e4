/*
 * Event-name strings for the level editor: showing and hiding UI, adding, selecting and deleting
 * monsters and items, saving, starting battles, restarting, start positions, and actions on one or
 * many selected objects. Only the string values exist at runtime, because C# constants compile to
 * their values.
 */
using UnityEngine;

public static class EditorEvent{
	public const string SHOW_UI = "show_ui";
	public const string HIDE_UI = "hide_ui";

	public const string ADD_MONSTER = "add_monster";
	public const string SELECT_MONSTER_ID = "select_monster_id";
	public const string DELETE_MONSTER = "delete_monster";

	public const string ADD_ITEM = "add_item";
	public const string SELECT_ITEM_ID = "select_item_id";
	public const string DELETE_ITEM = "delete_item";

	public const string SAVE_CONFIG = "save_config";
	public const string START_EDIT_BATTLE = "start_edit_battle";
	public const string START_EDIT_BOSS_BATTLE = "start_edit_boss_battle";
	public const string RESTART_GAME = "restart_game";

	public const string SELECT_MONSTER_OBJECT = "select_monster_object";
	public const string SELECT_ITEM_OBJECT = "select_item_object";

	/// <summary>
	/// The value is "lost_drag_item", not a form of the name LOST_DRAG_TARGET.
	/// </summary>
	public const string LOST_DRAG_TARGET = "lost_drag_item";

	public const string SHOW_START_POS = "show_start_pos";
	public const string SELECT_START_POS_OBJECT = "select_start_pos_object";
	/// <summary>
	/// The value is "save_start_pos", so code that matches raw strings must use that value and not
	/// the word "submit".
	/// </summary>
	public const string SUBMIT_START_POS = "save_start_pos";

	public const string DELETE_SELECTED_OBJECT = "delete_selected_object";
	public const string DUPLICATE_SELECTED_OBJECT = "duplicate_selected_object";
	public const string RESET_SELECTED_OBJECT = "reset_selected_object";

	public const string SELECT_MULTI_OBJECTS = "select_multi_objects";
	public const string CANCEL_SELECTED_OBJECTS = "cancel_selected_objects";
	public const string DELETE_ALL_SELECTED_OBJECTS = "delete_all_selected_objects";

}
