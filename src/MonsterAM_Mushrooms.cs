/*
 * Swings the monster back and forth on the spot, with one hitbox open for the whole swing, then
 * ends the action. A coroutine plays the begin animation and waits a third of its returned time.
 * It then shows the hit effect and schedules the box 0.1 s later. Next it runs actNumTotal sweeps
 * of 0.8 s each, then plays the end animation and schedules AttackEnd to close the box and raise
 * onActionEnd.
 */
using UnityEngine;
using System.Collections;

public class MonsterAM_Mushrooms : MonsterAttackModule
{
	private TriggerBox 		attackBox;
	
	private int				actNum;
	
	private int				actNumTotal;

	private GameObject		skillEffect;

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
		// Normal monsters make two sweeps and bosses make three, so the sweep phase lasts 1.6 s or
		// 2.4 s.
		actNumTotal = 2;
		if (model.isBoss)
		{
			actNumTotal = 3;
		}

		if (skillEffect == null)
		{
			skillEffect = model.specSetting.GetPartByName("mushrooms_hit");
		}
	}

	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get(HITBOX_PATH);
		obj.name = "AttackBox";
		
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		obj.transform.localScale = new Vector3(3.5f, 2.0f, 5.0f);
		
		TriggerBox box = obj.GetComponent<TriggerBox>();
		return box;

	}

	private void StartAttack()
	{
		StartCoroutine("OnContinuousAttack");
		PlaySFX("Monster/Mushrooms ATK");
	}

	private IEnumerator OnContinuousAttack()
	{
		float time = model.PlayAnimation("Attack_Begin", 3.0f);
		// The wait divides the returned time by the same 3.0 that was passed in, so a returned 1.5
		// waits 0.5 s.
		yield return new WaitForSeconds(time / 3.0f);
		skillEffect.SetActive(true);

		// Every sweep is measured from the position at the start, so each one ends at the same
		// spot.
		Vector3 initPosition = model.transform.position;

		Invoke("ShowAttackBox", 0.1f);
		model.PlayAnimation("Rotate");
		for (int i=0; i<actNumTotal; i++)
		{
			actNum++;
			// Each sweep queues three iTween moves: 0.8 to the left over 0.2 s, then to 0.8 right
			// over 0.4 s starting at 0.2 s, then back to the start over 0.2 s starting at 0.6 s.
			// The last move finishes at 0.8 s, matching the wait below.
			iTween.MoveTo(model.gameObject, 
				iTween.Hash( "position", initPosition + new Vector3(-0.8f, 0.0f, 0.0f), 
				"easeType", iTween.EaseType.linear, 
		     	"time", 0.2f));
			iTween.MoveTo(model.gameObject, 
				iTween.Hash( "position", initPosition + new Vector3(0.8f, 0.0f, 0.0f), 
				"easeType", iTween.EaseType.linear, 
		     	"time", 0.4f,
				"delay", 0.2f));
			iTween.MoveTo(model.gameObject, 
				iTween.Hash( "position", initPosition, 
				"easeType", iTween.EaseType.linear, 
		     	"time", 0.2f,
				"delay", 0.6f));
			
			yield return new WaitForSeconds(0.8f);
		}

		time = model.PlayAnimation("Attack_End", 2.0f);
		// The effect is hidden as soon as the end animation starts, but the box stays open until
		// AttackEnd. With a returned 2.0, AttackEnd runs 1.3 s later.
		Invoke("AttackEnd", time / 2.0f + 0.3f);
		skillEffect.SetActive(false);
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
