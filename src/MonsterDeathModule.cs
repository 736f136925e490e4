using UnityEngine;

/// <summary>
/// Base of the monsters' death sequences (MonsterDM_*); StateMonsterActDie sets the monster.
/// </summary>
public class MonsterDeathModule : UnitDeathModuleBase
{
	public Monster model;
}
