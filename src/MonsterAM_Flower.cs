/*
 * Runs a melee swing timed only by fixed delays: the box opens 0.6 s after "Attack" starts and
 * closes 0.4 s later in AttackOver. So each swing lasts 1.0 s, whatever the animation's length.
 * AttackOver counts swings and either repeats or reports onActionEnd. Bosses swing twice.
 */
using UnityEngine;
using static Role;

public class MonsterAM_Flower : MonsterAttackModule
{
	public int actNumTotal;
	public int actNum;
	
	private float actTime;
	private TriggerBox attackBox;
	
	public override void StartAction ()
	{
		// The count is reset when the action starts, so each action begins counting from zero.
		actNum = 0;
		base.StartAction();
		StartAttack ();
	}
	
	public override void StopAction ()
	{
		base.StopAction();
	}

	protected override void InitModule()
	{
		base.InitModule ();
		
		attackRate = 1f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		actNumTotal = 1;
		if (model.isBoss) {
			actNumTotal = 2;
		}
	}

	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get (HITBOX_PATH);
		obj.name = "AttackBox";
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3 ( 0f, 1f, 1.6f );
		obj.transform.localScale = new Vector3(2f, 2f, 5f);
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}

	private void StartAttack(){
		float actTime = model.PlayAnimation ( "Attack" );
		Invoke ( "ShowAttackBox", 0.6f );
		
		PlaySFX("Monster/Flower ATK", 0.5f);
	}

	private void ShowAttackBox()
	{
		if ( attackBox == null ) {
			attackBox = CreateAttackBox();
		}
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnAttackHitTarget;
		
		// Closing the box here ends the swing 1.0 s after StartAttack.
		Invoke ( "AttackOver", 0.4f );
	}

	private void AttackOver()
	{
		attackBox.Active = false;
		
		actNum ++;
		
		Debug.Log("Flower Attack: " + actNum + "/ " + actNumTotal );
		
		// For a boss, actNumTotal is 2: the first AttackOver logs 1/2 and swings again, and the
		// second logs 2/2 and ends.
		if ( actNum < actNumTotal ) {
			StartAttack();
		}else{
			AttackEnd();
		}
	}
	
	private void AttackEnd()
	{		
		if ( onActionEnd != null ){
			onActionEnd();
		}
	}
	
	private void OnAttackHitTarget( GameObject target, GameObject box )
	{
		if ( target.tag == "hero")
		{
			model.OnHitHero ( attackPoint, target, box.transform.position );
		}
	}
}
