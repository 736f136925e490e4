/*
 * Throws a nut from above the monster in the direction it faces, and ends the action 1.0 s after
 * the throw. StartAttack plays the animation and throws 0.3 s in. Each throw creates a new nut
 * under the effects layer, and only hits on objects tagged hero deal attackPoint damage.
 */
using UnityEngine;

public class MonsterAM_Mole : MonsterAttackModule
{
	private float 		thrownPower;

	private float 		actTime;

	public override void StartAction()
	{
		base.StartAction();
		StartAttack();

	}

	public override void StopAction()
	{
		base.StopAction();

	}

	protected override void InitModule()
	{
		base.InitModule();

		attackRange = 4.0f;
		attackRate = 1.0f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		thrownPower = 10.0f;
	}

	private OakNut CreateThrownNuts()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect("ThrownNuts");
		obj.name = "Nuts";

		float scale = model.bodyObject.transform.localScale.x;
		// The throw height scales with body size. At scale 1.0 the nut starts 2.4 above the
		// monster's position; at 0.5 it starts 1.2 above.
		float thrownHeight = scale * 2.4f;

		obj.transform.parent = model.effectsLayer.transform;
		obj.transform.position = model.transform.position + new Vector3(0.0f, thrownHeight, -1.0f);
		obj.transform.localScale = new Vector3(scale, scale, 1.0f);

		OakNut item = obj.GetComponent<OakNut>();

		return item;
	}

	private void StartAttack()
	{
		actTime = model.PlayAnimation("Attack");
		Invoke("ThrowNut", 0.3f);

		PlaySFX("Monster/Mole ATK");
	}

	private void ThrowNut()
	{
		OakNut nut = CreateThrownNuts();
		nut.onHitTarget = OnAttackHitTarget;
		// thrownPower is set to 10 by InitModule, and bodyDir gives the sign of the throw
		// direction.
		nut.FlatLaunch(thrownPower, bodyDir);

		Invoke("AttackEnd", 1.0f);
	}
	
	private void AttackEnd()
	{
		if (onActionEnd != null)
		{
			onActionEnd.Invoke();
		}
	}

	private void OnAttackHitTarget(GameObject target, Vector3 pos)
	{	
		if (target.tag == "hero")
		{
			model.OnHitHero(attackPoint, target, pos);
		}
	}
}
