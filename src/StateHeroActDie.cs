/*
 * Death state: plays the death animation, stops any running special attack, shows a reused death
 * effect and sound, hides the state bar after 0.5 s, and after 3.5 s ends the unit's turn if it
 * was in progress, calls Die and deactivates the hero unless isKeepBody is set.
 */
using UnityEngine;

public class StateHeroActDie : StateHeroBase 
{
	public StateHeroActDie()
	{

	}
	private HeroDeathEffect deathEffect;
	private bool isKeepBody = false;

	public override void OnStart()
	{

		base.OnStart();

		PlayAnimation("Die");

		model.rigidbody.Sleep();
		model.rigidbody.drag = 0f;
		model.rigidbody.WakeUp();
		// Stops a running special attack so its pending steps do not keep moving the body.
		if(model.attackModule != null && model.attackModule.Active)
		{
			model.attackModule.StopAction();
		}

		if(deathEffect == null)
		{
			deathEffect = CreateDeathEffect();
		}
		deathEffect.Active = true;
		deathEffect.Show(0.6f);

		model.PlaySFX("Heroes/09 Death");

		Invoke("OnDeadEnd", 3.5f);
		Invoke("HideStateBar", 0.5f);
	}
	private void HideStateBar()
	{
		model.stateUI.Hide();
	}

	public void OnDeadEnd()
	{
		model.rigidbody.drag = 0f;
		// A hero that dies during its own turn ends that turn here.
		if(model.turnFSM.CurrentState == UnitTurnFSM.States.Start)
		{
			model.turnFSM.CurrentState = UnitTurnFSM.States.End;
		}

		model.Die();

		if(isKeepBody)
		{
			return;
		}

		// Remove GameObject
		model.gameObject.SetActive(false);
	}

	private HeroDeathEffect CreateDeathEffect()
	{
		GameObject tombObj = BattleResourceManager.Instance.CreateUnitSkillEffect("HeroDeath");
		tombObj.name = "HeroDeathEffect";
		tombObj.transform.parent = gameObject.transform;
		tombObj.transform.localPosition = new Vector3(0f, 1.2f, -5f);
		HeroDeathEffect comp = tombObj.GetComponent<HeroDeathEffect>();

		return comp;;
	}
}
