/*
 * Normal-attack state: damages the hero's current hit target once, holds the hero still for 0.1 s,
 * gives it back to gravity, and after the attack animation changes to Idle.
 */
using UnityEngine;

public class StateHeroActAttack : StateHeroBase 
{
	public StateHeroActAttack()
	{

	}

	private int attackPoint;
	private Vector3 hitForce;

	private float actionTime;
	private float reboundForceX = -20;


	
	public override void OnStart()
	{
		base.OnStart();
		
		attackPoint = model.attackValue;

		OnHitTarget();


		// Read before the body is put to sleep, which would clear the velocity.
		hitForce = base.rigidbody.velocity;

		model.isUsingGravity = false;
		model.rigidbody.Sleep();

		actionTime = PlayAnimation("Attack");

		Invoke("OnAttackOver", 0.1f);

		PlayHitSFX();
	}
	private void OnAttackOver()
	{
		float resistence = -0.8f;
		float x_inc = hitForce.x * resistence;

		float y_inc = hitForce.y;
		model.isUsingGravity = true;
		model.rigidbody.WakeUp();

		// Waits the full animation length after the 0.1 s hold before going to Idle.
		Invoke("OnNext", actionTime);
	}
	public override void OnNext()
	{
		base.OnNext();
		changeState((int)HeroActFSM.States.Idle);
	}

	private void OnHitTarget()
	{
		if(model.hitTarget != null)
		{
			switch(model.hitTarget.tag)
			{
			case "monster":
				model.OnHitMonster(attackPoint, model.hitTarget, transform.position);
				break;
			case "weakpoint":
				model.OnHitMonster(attackPoint, model.hitTarget, transform.position, true);
				break;
			case "item":
			case "trap":
				model.OnHitItem(model.hitTarget);
				break;
			}
		}

		// Cleared so the same target is not damaged again by a later attack state.
		model.hitTarget = null;

	}

	// Hitmonster Successful
	private void PlayHitSFX()
	{
		AudioController.Instance.AddSound ("Battle/08 Hero impact", 0.18f);
	}

}
