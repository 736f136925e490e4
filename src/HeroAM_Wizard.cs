/*
 * Runs the wizard's special attack. From the ground it dashes through the force manager to within
 * attackRange and switches on the full-view scene effect; in the air it attacks at once.
 * StartAttack records the shoot point, and 0.8 s later OnShooting spawns fireballTotalNum
 * fireballs 0.2 s apart above and ahead of that point. Each fireball reports to OnHitTarget, which
 * counts the hits and ends the action 0.5 s after the count reaches the total. Otherwise, unless
 * the hero is the last unit, the action ends 2 s after the last shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroAM_Wizard : HeroAttackModule 
{
	// Skill Value
	private List<int> fireballNumList = new List<int>{1, 3, 5, 7, 10, 13};
	private float fallingAirdrag;
	// Sub Option
	private Vector3 	shootPoint;
	private float 		actInterval;
	private float		shootRang;
	private float 		shootOffsetX;
	private float 		shootOffsetY;
	private int 		fireballHitNum;
	private int 		fireballTotalNum;
	private int			fireballAP;
	private float 		actionWaitingTime = 2f;

	public override void StartAction()
	{
		base.StartAction();
		model.gameObject.rigidbody.Sleep();
		if(model.isLanding)
		{
			Invoke("StartMove", 0.01f);
			model.SetSceneEffect(BattleController.SceneEffect.FullView);
		}
		else
			Invoke("StartAttack", 0.01f);
	}
	public override void StopAction()
	{
		StopCoroutine("OnShooting");
		base.StopAction();
	}
	protected override void InitModule()
	{
		// Skill Basic Value
		skillLevel = model.skillLevel;
		attackRate = model.skillAttackRate;
		attackRange = 3.5f;
		movePowerX = 24f;
		movePowerY = 5f;
		moveTime = 1f;
		fallingAirdrag = 2.8f;
		actInterval = 0.2f;
		shootRang = 6f;
		shootOffsetX = 3.6f;
		shootOffsetY = 4.5f;

		attackPoint = (int)Mathf.Ceil(model.attackValue * attackRate);
		fireballTotalNum = fireballNumList[skillLevel];
		// Each fireball deals 70% of the attack, rounded up; for example 10 gives 7.
		fireballAP = Mathf.CeilToInt(attackPoint * 0.7f);
	}
	private FireBall CreateFireball()
	{
		GameObject box = BattleResourceManager.Instance.CreateUnitSkillEffect("Fireball");
		FireBall comp = box.GetComponent<FireBall>();
		comp.onHitTarget = new FireBall.OnHitTargetDelegate(OnHitTarget);
		return comp;
	}

	private void StartMove()
	{
		Debug.Log (">>>>>>>>>>>>>>>>> Wizard Start Move");
		model.forceManager.movePowerX = this.movePowerX;
		model.forceManager.movePowerY = this.movePowerY;
		model.forceManager.moveTime = this.moveTime;
		// StartAttack runs when the dash ends, and the roll animation plays only if the manager
		// returns -1 or more.
		int tmp = model.forceManager.StartDashMoveRange(this.attackRange, new HeroForceManager.OnMoveEndDelegate(StartAttack), true);
		if(tmp > -1)
			model.PlayAnimation("Roll");
	}

	private void StartAttack()
	{
		model.rigidbody.Sleep();
		model.rigidbody.WakeUp();
		shootPoint = model.transform.position;

		if(!model.isLanding)
		{
			model.isUsingGravity = true;
			// Drag slows the fall while casting in the air; ActionAnimOver and the end of
			// OnShooting clear it.
			model.gameObject.rigidbody.drag = fallingAirdrag;
		}

		float actTime = model.PlayAnimation("SPAttack");
		Invoke("StartShooting", 0.8f);
		Invoke("ActionAnimOver", actTime);

		PlaySFX("Heroes/06 Enchanter ATK");
	}
	private void ActionAnimOver()
	{
		model.PlayAnimation("Idle");
		model.rigidbody.drag = 0f;
	}

	private void StartShooting()
	{
		fireballHitNum = 0;
		StartCoroutine("OnShooting");
	}
	private IEnumerator OnShooting()
	{
		for(int i = 0; i < fireballTotalNum; i++)
		{
			InitFireball(i);
			yield return new WaitForSeconds(actInterval);
		}
		
		StopCoroutine("OnShooting");
		model.gameObject.rigidbody.drag = 0f;
		
		CheckIsLastUnit();
	}

	private void InitFireball(int index)
	{
		FireBall fb = CreateFireball();

		// Example: facing right with shoot point x 10, x is 10 + a random value from 3 to 6 minus
		// 3.6, so 9.4 to 12.4, and y is 4.5 above.
		float fireTargetX = shootPoint.x + bodyDir * Random.Range(3f, shootRang) - bodyDir * shootOffsetX;
		float fireTargetY = shootPoint.y + shootOffsetY;
		float fireTargetZ = shootPoint.z;

		fb.name = "Fireball_" + index;
		fb.transform.parent = model.effectsLayer.transform;
		fb.transform.position = new Vector3(fireTargetX, fireTargetY, fireTargetZ);
		fb.StartMove(bodyDir);
	}

	private void OnAttackEnd()
	{
		if(onActionEnd != null)
			onActionEnd();
		else
			Debug.Log ("========> Can't find Callback!!! ");

	}
	private void CheckIsLastUnit()
	{
		// The last unit gets no timeout, so only OnAllHit ends its action.
		if(!model.isLastUnit)
		{
			Invoke("WaitingTimeover", actionWaitingTime);
		}
	}
	private void WaitingTimeover()
	{
		OnAttackEnd();
	}
	// All Hited Target
	private void OnAllHit()
	{
		if(Active)
		{
			// CancelInvoke with no argument cancels every pending Invoke on this component, not
			// just the wait timer.
			if(IsInvoking("WaitingTimeover"))
				CancelInvoke();

			Invoke("OnAttackEnd", 0.5f);
		}
	}

	// Attack Add Damage
	private void OnHitTarget(GameObject target, Vector3 hitPos)
	{
		switch(target.tag)
		{
			case "monster":
			{
				// Add Attack Damge
				int outputAtk = model.OnHitMonster(fireballAP, target, hitPos);
				break;
			}
			case "weakpoint":
			{
				// Double Attack Damge
				int outputAtk = model.OnHitMonster(fireballAP, target, hitPos, true);
				break;
			}
			case "trap":
			case "item":
			{
				model.OnHitItem(target);
				break;
			}

		}
		// Each callback counts whatever the tag, so item and trap hits also move toward the total.
		fireballHitNum++;
		
		if(fireballHitNum >= fireballTotalNum)
			OnAllHit();
	}
}
