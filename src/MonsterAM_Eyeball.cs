/*
 * Runs a flying laser attack. StartAction asks the flying module to move, then calls StartAttack.
 * "Attack" plays, and at 0.3 s a tilted hit box opens and the "Laser" part shows for 0.72 s. At
 * the animation's length the monster idles, flies back, and reports onActionEnd. Heroes hit take
 * damage and, if they have a rigidbody, an impulse knockback. The action is a single swing with no
 * boss repeat.
 */
using UnityEngine;
using static Role;

public class MonsterAM_Eyeball : MonsterAttackModule
{
	private TriggerBox attackBox;
	private float actTime;
	private Vector3 hitForce;
	private GameObject laserObject;
	private MonsterFlyingModule fm;
	
	public override void StartAction ()
	{
		base.StartAction();
		fm.StartAirMove(0f, -1f, StartAttack );
	}
	
	public override void StopAction ()
	{
		base.StopAction();
		
	}

	protected override void InitModule()
	{
		base.InitModule ();
		
		attackRange = 4f;
		attackRate = 1f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		// The part may be absent; every use of laserObject checks for null.
		laserObject = model.specSetting.GetPartByName( "Laser" );
		
		fm = model.flyingModule;
	}
	
	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get (HITBOX_PATH);
		obj.name = "AttackBox";
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3 ( 0.6f, -0.8f, 2.5f );
		// The 36-degree pitch about x tilts the box's forward axis downward, so it reaches below
		// and ahead of the flying body.
		obj.transform.localRotation = Quaternion.Euler(new Vector3(36f, 0f, 0f));
		obj.transform.localScale = new Vector3(5f, 2.8f, 7f );
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}
	
	private void StartAttack(){

		actTime = model.PlayAnimation("Attack");
		Invoke ("ShowAttackBox", 0.3f );
		Invoke ("OnActionOver", actTime);
		
		PlaySFX("Monster/Owl ATK");
	}
	
	private void ShowAttackBox()
	{
		Debug.Log("------> Mosnter ShowAttackBox");
		
		if ( attackBox == null ) {
			attackBox = CreateAttackBox();
		}
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnAttackHitTarget;
		
		if ( laserObject != null )
			laserObject.SetActive(true);

		// The box closes 0.72 s after opening, which is 1.02 s after StartAttack.
		Invoke( "HideAttackBox", 0.72f );
	}

	private void HideAttackBox()
	{
		attackBox.Active = false;
		
		if( laserObject != null )
			laserObject.SetActive(false);
	}
	
	private void OnActionOver()
	{
		model.PlayAnimation("Idle");
		// onActionEnd is reported only once the return flight completes.
		fm.StartAirReturn( AttackEnd );
	}
	
	private void AttackEnd()
	{
		if ( onActionEnd != null){
			onActionEnd();
		}
	}
	
	private void OnAttackHitTarget( GameObject target, GameObject box )
	{
		if ( target.tag == "hero")
		{
			model.OnHitHero ( attackPoint, target, box.transform.position );

			if ( target.rigidbody != null )
			{
				// The knockback points along bodyDir, so the hero is thrown away from the
				// monster in its facing direction, plus 30 upward.
				hitForce = new Vector3 ( bodyDir * 20f, 30f, 0f );
				// An impulse changes the velocity at once; heroes without a Rigidbody take damage
				// but no knockback.
				target.rigidbody.AddForce( hitForce, ForceMode.Impulse );
			}
		}
	}
}
