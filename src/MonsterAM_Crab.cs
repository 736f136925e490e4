/*
 * Runs a melee swing. StartAttack plays "Attack"; at 0.5 s it opens the hit box (which also plays
 * the attack sound) and starts the "CrabSlash" effect. OnActionEnd runs at the animation's length
 * and either repeats for a boss or reports onActionEnd. The box and effect are built on first use,
 * parented to the body, and reused.
 */
using UnityEngine;
using static Role;

public class MonsterAM_Crab : MonsterAttackModule
{
	private MonsterSlashEffect attackEffect;
	private TriggerBox attackBox;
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
		// Damage is attackValue times 1, rounded up, so an attackValue of 7.2 deals 8.
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		actNum = 0;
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
		obj.transform.localPosition = new Vector3 ( 0f, 1f, 2.5f );
		obj.transform.localScale = new Vector3(3f, 2f, 5f);
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}

	private MonsterSlashEffect CreateAttackEffect()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect( "CrabSlash" );
		obj.name = "AttackEffect";
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3 ( 0.8f, 1.8f, 1.3f );
		obj.transform.localRotation = Quaternion.Euler(new Vector3 ( 0f, 90f, 0f ));
		MonsterSlashEffect skillEft = obj.GetComponent<MonsterSlashEffect>();

		return skillEft;
	}
	
	private void StartAttack(){
		
		float actTime = model.PlayAnimation (  "Attack" );
		Invoke ( "ShowAttackBox",0.5f );
		// The effect is scheduled at the same moment as the box so the visual lines up with the
		// damage window.
		Invoke ( "ShowAttackEffect", 0.5f ); 
		Invoke( "OnActionEnd", actTime );
	}
	
	private void ShowAttackBox( )
	{
		Debug.Log("------> Mosnter ShowAttackBox");
		
		// The sound plays when the box opens, so it matches the hit rather than the start of the
		// animation.
		PlaySFX("Monster/Crab ATK");
		
		if ( attackBox == null ) {
			attackBox = CreateAttackBox();
		}
		
		attackBox.Active = true;
		attackBox.SetDeactiveDelay(0.10f);
		attackBox.onHitTarget = OnAttackHitTarget;
	}
	
	private void AttackEnd()
	{
		// attackBox is non-null here because ShowAttackBox runs at 0.5 s, before the swing ends.
		attackBox.Active = false;
		
		if ( onActionEnd != null){
			onActionEnd();
		}
	}
	
	private void ShowAttackEffect( )
	{
		if ( attackEffect == null ) {
			attackEffect = CreateAttackEffect();
		}
		
		attackEffect.Active = true;
		attackEffect.StartEffect(0.2f);
	}
	
	private void OnActionEnd()
	{
		actNum ++;
		// For a boss, actNum goes 1 then 2; the first pass starts another swing and the second
		// resets the count and ends the action.
		if ( actNum < actNumTotal ) {
			StartAttack();
		}else{
			actNum = 0;
			AttackEnd();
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
