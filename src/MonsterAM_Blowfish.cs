/*
 * Each StartAction toggles the monster between a normal state and an attack state. Entering Attack
 * plays "Attack" and switches the idle and hurt clips to their second versions. When that
 * animation ends, the OnScanning coroutine starts and damages every hero inside the box once each
 * scanInterval. The next StartAction leaves Attack: it stops scanning, clears the box's recorded
 * targets, plays "Attack2" and restores the default clips. Both transitions report onActionEnd
 * after their animation.
 */
using UnityEngine;
using System.Collections;
using static Role;

public class MonsterAM_Blowfish : MonsterAttackModule
{
	public enum State{
		Normal,
		Attack
	}
	private State state;
	
	private TriggerBox attackBox;
	/// <summary>
	/// InitModule overwrites this with 1.5 s, so the initializer holds only until then.
	/// </summary>
	public float scanInterval = 1.6f;

	public override void StartAction ()
	{
		base.StartAction();
		ChangeState ();
	}
	
	public override void StopAction ()
	{

	}

	protected override void InitModule()
	{
		base.InitModule ();
		attackRange = 2f;
		attackRate = 1f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		scanInterval = 1.5f;
	}

	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get (HITBOX_PATH);
		obj.name = "AttackBox";
		obj.transform.parent = gameObject.transform;
		obj.transform.localPosition = new Vector3 ( 0f, 0.5f, 0f );
		// The box is parented to this object rather than the body, and its cross-section is
		// attackRange (2) on each side.
		obj.transform.localScale = new Vector3(attackRange, attackRange, 5f );
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}

	private void ChangeState()
	{
		if ( attackBox == null ) {
			attackBox = CreateAttackBox();
		}
		
		float time = 0f;
		
		switch (state) {
		case State.Normal :
			state = State.Attack;
			time = model.PlayAnimation ("Attack");
			model.ANIM_CLIP_IDLE = "Idle2";
			model.ANIM_CLIP_HURT = "Hurt2";
			
			PlaySFX("Monster/Pufferfish ATK");
			
			break;
		case State.Attack :
			// Unity's string overload of StopCoroutine only stops coroutines started by name,
			// which is why AttackEnd starts OnScanning with a string.
			StopCoroutine("OnScanning");
			// Clearing the list drops heroes recorded during the last attack state, so the next
			// one starts with no old targets.
			attackBox.hitTargetList.Clear();
			
			state = State.Normal;
			time = model.PlayAnimation ("Attack2");
			model.ANIM_CLIP_IDLE = "Idle";
			model.ANIM_CLIP_HURT = "Hurt";
			
			break;
		}
		
		Invoke ("AttackEnd", time);
		
	}
	
	private void AttackEnd()
	{
		// Scanning begins only after the attack animation finishes, not when the state changes.
		if ( state == State.Attack ) {
			StartCoroutine("OnScanning");
		}
		
		if ( onActionEnd != null ) {
			onActionEnd ();
		}
	}

	private IEnumerator OnScanning()
	{		
		while ( true ){
			// The loop walks every target the box still holds, so a hero who stays inside is
			// damaged again each interval. Null entries are skipped.
			foreach ( GameObject target in attackBox.hitTargetList ){
				if ( target != null && target.tag == "hero" ){
					model.OnHitHero( attackPoint, target, transform.position );
				}
			}

			yield return new WaitForSeconds( scanInterval );
		}
	}
}
