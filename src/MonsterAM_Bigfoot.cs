/*
 * Runs one melee action for a monster. StartAction plays "Attack" and uses Invoke to schedule
 * three calls: the hit box opens at 0.5 s, the slash effect starts at 0.55 s, and OnActionEnd runs
 * when the animation's returned length has passed. The box and the effect are built on first use,
 * parented to the body and reused after that. OnActionEnd repeats the swing until actNumTotal is
 * reached, then reports completion through onActionEnd.
 */
using UnityEngine;
using static Role;

public class MonsterAM_Bigfoot : MonsterAttackModule
{
	private float actTime;
	private TriggerBox attackBox;
	private MonsterSlashEffect attackEffect;
	private int actNum;
	private int actNumTotal;

	public override void StartAction ()
	{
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
		// Damage is the model's attack value times attackRate, rounded up. For example, an
		// attackValue of 12.3 with rate 1 gives 13.
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		actNum = 0;
		// Bosses swing twice per action and other monsters once. actNum counts the swings already
		// done in the current action.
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
		obj.transform.localPosition = new Vector3 ( 0f, 1.2f, 2.5f );
		obj.transform.localScale = new Vector3(2.5f, 3f, 5f);
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}

	private MonsterSlashEffect CreateAttackEffect()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect( "BigfootSlash" );
		obj.name = "AttackEffect";
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3 ( 0.8f, 1.6f, 1.5f );
		obj.transform.localRotation = Quaternion.Euler(new Vector3 ( 0f, 90f, 0f ));
		obj.transform.localScale = Vector3.one;
		MonsterSlashEffect skillEft = obj.GetComponent<MonsterSlashEffect>();
		
		return skillEft;
	}
	
	private void StartAttack(){
		
		// Every Invoke delay is measured from this call, and the end of the swing is tied to the
		// clip length that PlayAnimation returns.
		actTime = model.PlayAnimation( "Attack" );
		Invoke ( "ShowAttackBox", 0.5f );
		Invoke( "ShowAttackEffect", 0.55f );
		Invoke( "OnActionEnd", actTime );
		
		PlaySFX ("Monster/Big ATK", 0.5f);
	}
	
	private void ShowAttackBox( )
	{
		Debug.Log("------> Mosnter ShowAttackBox");
		if ( attackBox == null ) {
			attackBox = CreateAttackBox();
		}
		
		attackBox.Active = true;
		attackBox.SetDeactiveDelay(0.2f);
		// The callback is set again on every swing; assigning the same single delegate each time
		// has no extra effect.
		attackBox.onHitTarget = OnAttackHitTarget;
	}
	
	private void ShowAttackEffect( )
	{
		if ( attackEffect == null ) {
			attackEffect = CreateAttackEffect();
		}
		
		attackEffect.Active = true;
		attackEffect.StartEffect(0.1f);
	}
	
	private void OnActionEnd()
	{
		// This dereferences attackBox, so ShowAttackBox must already have run, which it has when
		// the clip lasts at least 0.5 s.
		attackBox.Active = false;
		
		actNum++;
		
		if( actNum < actNumTotal ){
			StartAttack();
		}else{
			// For a boss, the first swing makes actNum 1, which is below 2, so the swing repeats;
			// the second makes it 2, which resets the count and ends the action.
			actNum = 0;
			AttackEnd();
		}
		
	}
	
	private void AttackEnd()
	{
		attackBox.Active = false;
		
		if ( onActionEnd != null){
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
