/*
 * Runs a two-spout attack with one hitbox placed under the body's Root part and reused.
 * StartAttack disarms the box and plays the animation. 0.5 s later the left spout fires and opens
 * the box, 1.2 s after that the right spout fires and opens it again, and 1.0 s later AttackEnd
 * closes the box and raises onActionEnd. A full action takes about 2.7 s from StartAttack.
 */
using UnityEngine;

public class MonsterAM_Jellyfish : MonsterAttackModule
{
	private float 		actTime;

	private TriggerBox	attackBox;

	private MonsterSkillEffect spoutEffectL;

	private MonsterSkillEffect spoutEffectR;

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

		attackRange = 2.0f;
		attackRate = 1.0f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		GameObject effectL = model.specSetting.GetPartByName("EffectL");
		spoutEffectL = effectL.GetComponent<MonsterSkillEffect>();
		// Both spout effects start inactive, so each one shows only when its side of the attack
		// fires.
		spoutEffectL.Active = false;

		GameObject effectR = model.specSetting.GetPartByName("EffectR");
		spoutEffectR = effectR.GetComponent<MonsterSkillEffect>();
		spoutEffectR.Active = false;
	}

	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get(HITBOX_PATH);
		obj.name = "AttackBox";
		
		GameObject root = model.specSetting.GetPartByName("Root");
		obj.transform.parent = root.transform;
		obj.transform.localPosition = new Vector3(0.0f, -3.2f, 0.0f);
		obj.transform.localScale = new Vector3(2.0f, 6.0f, 3.0f);
		
		TriggerBox box = obj.GetComponent<TriggerBox>();
		return box;

	}

	private void StartAttack()
	{
		if (attackBox == null)
		{
			// The box is created on the first attack and kept for every later one.
			attackBox = CreateAttackBox();
		}

		// Each start sets the box inactive and rebinds the hit handler, so a box left on by the
		// previous action cannot hit during the wind-up.
		attackBox.Active = false;
		attackBox.onHitTarget = OnAttackHitTarget;
		attackBox.SetDeactiveDelay(0.2f);

		actTime = model.PlayAnimation("Attack");
		Invoke("ShowAttackBoxLeft", 0.5f);
	}

	private void ShowAttackBoxLeft()
	{
		PlaySFX("Monster/Clam ATK");
	
		spoutEffectL.Active = true;
		spoutEffectL.StartEffect(0.8f);

		attackBox.Active = true;
		// The box is re-enabled for each spout, and a 0.6 deactivation delay is set on it after
		// Active is set.
		attackBox.SetDeactiveDelay(0.6f);

		Invoke("ShowAttackBoxRight", 1.2f);
	}

	private void ShowAttackBoxRight()
	{
		PlaySFX("Monster/Clam ATK");
	
		spoutEffectR.Active = true;
		spoutEffectR.StartEffect(0.8f);

		attackBox.Active = true;
		attackBox.SetDeactiveDelay(0.6f);

		Invoke("AttackEnd", 1.0f);
	}
	
	private void AttackEnd()
	{
		attackBox.Active = false;

		if (onActionEnd != null)
		{
			onActionEnd.Invoke();
		}
	}

	private void OnAttackHitTarget(GameObject target, GameObject box)
	{	
		if (target.tag == "hero")
		{
			model.OnHitHero(attackPoint, target, box.transform.position);
		}
	}
}
