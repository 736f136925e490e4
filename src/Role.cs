/*
 * Base for battle units: holds HP, level and combat stats, facing, and the action-end and death
 * events, with helpers to parent objects, take damage, die and heal. Every coroutine and Invoke on
 * the component is stopped when it is disabled or destroyed.
 */
using UnityEngine;

public class Role : UBehaviour
{
	public delegate void OnActionEndDelegate(GameObject target);
	public OnActionEndDelegate onActionEnd;

	public delegate void OnRoleDeadDelegate(GameObject roleObject);
	public OnRoleDeadDelegate onRoleDead;

	public int index;
	public int totalHp;
	public int remainingHp;
	public int level;
	public int skillLevel;
	public int attackValue;
	public int defenseValue;
	public float apFloating;

	public enum Direction{
		Left,
		Right,
		Front,
		Back
	}

	public Direction direction = Direction.Front;

	/// <summary>
	/// Boss ids whose attack is chosen by id (src/UnitIDLib.cs: lizards 3112-3114, turtles 3151-3153).
	/// </summary>
	public enum MonsterId
	{
		Boss_SLizard_Shock = 3112,
		Boss_SLizard_Spout = 3113,
		Boss_SLizard_Knock = 3114,
		Boss_SAgaras_Hammer_Bash = 3151,
		Boss_SAgaras_Cannon_Barrage = 3152,
		Boss_SAgaras_Wreaking_Roulette = 3153
	}

	public void AddChildObject( GameObject obj )
	{
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
	}
	
	public void AddToParentObject( GameObject obj )
	{
		transform.parent = obj.transform;
		transform.localPosition = Vector3.zero;
	}

	// Melee Role call hp
	public virtual void Hurt(int hpValue){
		// Damage to 0 or below calls Die, which clamps HP to 0; Monster.Hurt(AttackDamageVO) is a
		// separate overload and does not pass through here.
		remainingHp = remainingHp - hpValue;
		if( remainingHp > 0 ){
			//Hurt
		} else {
			Die();
		}
	}

	public virtual void Die(){
		remainingHp = 0;
		
		if(onRoleDead != null)
		{
			onRoleDead(gameObject);
		}
	}

	public virtual void RestoreHP(int hpValue){
		// Healing caps at totalHp: 90 plus 30 with a maximum of 100 gives 100.
		remainingHp += hpValue;
		
		if(remainingHp > totalHp ) remainingHp = totalHp;
	}

	#region UNITY methods

	void OnDisable()
	{
		CleanAllInvokeFuncs();
	}

	void OnDestroy()
	{
		CleanAllInvokeFuncs();
	}

	protected virtual void CleanAllInvokeFuncs()
	{
		// This is what ends Monster's beat loop and its pending hit-text reset when the unit is
		// disabled or destroyed.
		StopAllCoroutines();
		CancelInvoke();
	}
	#endregion
}
