/*
 * Runs the hero's special attack. The attack module is created on first use and reused afterwards.
 * Its onActionEnd returns the hero to Idle with the scan target cleared.
 */
using UnityEngine;

public class StateHeroActSPAttack : StateHeroBase {
	private GameObject target;
	private UnitAttackModuleBase attackModule;

	public bool needSearchTarget;
	
	public override void OnStart() {
		model.turnFSM.CurrentState = UnitTurnFSM.States.Start;
		
		// In the editor, no attack runs and the state moves to Idle after 0.1 s.
		if(Config.isEditor){
			rigidbody.Sleep();
			Invoke("OnNext", 0.1f);
			return;
		}
		
		base.OnStart();
		
		if(model.attackModule == null){
			// The as cast yields null if the factory result is not a HeroAttackModule, and that
			// case falls through to Idle.
			model.attackModule = UFactory.CreateUnitAttackModule(model.heroId, gameObject) as HeroAttackModule;
		}
		
		attackModule = model.attackModule;
		
		if(attackModule != null){
			attackModule.Active = true;
			StartSpAttack();
		}else{
			Debug.Log("=======Can't Find Attack Module !!!!");
			OnNext();
		}
	}

	public override void OnNext() {
		changeState((int)HeroActFSM.States.Idle);
	}
	
	private void StartSpAttack(){
		attackModule.onActionEnd = OnSpAttackOver;
		attackModule.StartAction();
	}
	
	private void OnSpAttackOver(){
		attackModule.StopAction();
		attackModule.Active = false;

		model.scanTarget = null;
		OnNext();
	}
}
