/*
 * Hops forward actNumTotal times, then hops back to where it started. The hitbox and the jump
 * effect open at the landing of each hop. One coroutine drives the whole sequence. Each hop plays
 * the front animation, moves the body, waits for the landing, opens the box for the rest of the
 * hop and then closes it. The return hop does the same with the back animation, and then calls
 * AttackEnd directly.
 */
using UnityEngine;
using System.Collections;

public class MonsterAM_Rabbit : MonsterAttackModule
{
	private TriggerBox 		attackBox;
	
	private int				actNum;
	
	private int				actNumTotal;

	private MonsterSkillEffect skillEffect;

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

		attackRate = 1.0f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);

		actNum = 0;
		// Normal monsters hop twice and bosses hop three times.
		actNumTotal = 2;
		if (model.isBoss)
		{
			actNumTotal = 3;
		}

		// The null check keeps a second MonsterSkillEffect from being added if InitModule runs
		// again.
		if (skillEffect == null)
		{
			GameObject skillObj = model.specSetting.GetPartByName("rabbit_jump");
			skillEffect = skillObj.AddComponent<MonsterSkillEffect>();
		}
	}

	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get(HITBOX_PATH);
		obj.name = "AttackBox";
		
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		obj.transform.localScale = new Vector3(3.0f, 2.0f, 5.0f);
		
		TriggerBox box = obj.GetComponent<TriggerBox>();
		return box;

	}

	private void StartAttack()
	{
		StartCoroutine("OnContinuousAttack");
		PlaySFX("Monster/Rabbit ATK");
	}

	private IEnumerator OnContinuousAttack()
	{
		yield return new WaitForSeconds(0.1f);

		float time = 0.0f;

		Vector3 initPosition = model.transform.position;
		for (int i=0; i<actNumTotal; i++)
		{
			actNum++;
			time = model.PlayAnimation("Attack_Front", 1.5f);
			// The returned time is divided by the 1.5 passed in. Each hop then splits it into 70%
			// before landing and 30% with the box open.
			time /= 1.5f;
			// Hop i targets an offset from the start point, not from the last hop: bodyDir * 1.2 *
			// (i+1). Facing right, hops land at 1.2, 2.4 and 3.6. The move starts at 20% of the
			// hop, takes 50% of it and ends at 70%, when the wait ends.
			iTween.MoveTo(model.gameObject, 
				iTween.Hash( "position", initPosition + new Vector3(bodyDir * 0.4f * 3.0f * (i+1), 0.0f, 0.0f), 
					"easeType", iTween.EaseType.linear, 
			     	"time", time * 0.5f,
					"delay", time * 0.2f));
			yield return new WaitForSeconds(time * 0.7f);

			skillEffect.gameObject.SetActive(true);
			skillEffect.StartEffect();

			ShowAttackBox();
			yield return new WaitForSeconds(time * 0.3f);
			HideAttackBox();
		}

		
		time = model.PlayAnimation("Attack_Back", 1.5f);
		time /= 1.5f;
		// The move home starts at 30% of the hop and ends at 80%, when the box opens for the last
		// 20%.
		iTween.MoveTo(model.gameObject, 
			iTween.Hash( "position", initPosition, 
			"easeType", iTween.EaseType.linear, 
			"time", time * 0.5f,
			"delay", time * 0.3f));
		yield return new WaitForSeconds(time * 0.8f);
		
		ShowAttackBox();
		skillEffect.gameObject.SetActive(true);
		skillEffect.StartEffect();
		yield return new WaitForSeconds(time * 0.2f);
		HideAttackBox();

		AttackEnd();
	}

	private void ShowAttackBox()
	{
		if (attackBox == null)
		{
			attackBox = CreateAttackBox();			
		}
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnAttackHitTarget;
	}
	
	private void HideAttackBox()
	{
		if (attackBox != null)
		{
			attackBox.Active = false;
			// The handler is unbound while the box is closed, and ShowAttackBox binds it again
			// each time the box opens.
			attackBox.onHitTarget = null;
		}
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
