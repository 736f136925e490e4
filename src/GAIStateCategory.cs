/*
 * Category strings, one for each tracked feature area, from system and tutorial through to sell.
 */
using UnityEngine;

public static class GAIStateCategory{
	/// <summary>
	/// Every value is lowercase except BOAT's "treasure_Boat", and SKILL's value is the plural
	/// "skills".
	/// </summary>
	public const string SYSTEM = "system";

	//Tutorial
	public const string TUTORIAL = "tutorial";
	
	//Battle
	public const string BATTLE = "battle";
	
	//Evo
	public const string EVOLVE = "evolve";
	
	//Skills
	public const string SKILL = "skills";
	
	//Upgrade
	public const string UPGRADE_MEMBER = "upgrade_member";
	
	//Gacha
	public const string GACHA = "gacha";

	//Equipment
	public const string EQUIPMENT = "equipment";

	//LevelUp
	public const string LEVELUP = "levelup";

	//Bonus
	public const string BONUS = "bonus";

	//Mail
	public const string MAIL = "mail";

	//Mission
	public const string MISSION = "mission";

	//Boat
	public const string BOAT = "treasure_Boat";

	//Sell
	public const string SELL = "sell";
}
