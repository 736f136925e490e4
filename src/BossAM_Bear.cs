/*
 * Runs the boss's attacks, choosing among ice throw, knock and spout by action id. InitModule
 * reads the action id list and prepares the hitboxes, effects and ice damage. StartAction hides
 * both hitboxes and then starts the attack. Knock turns its hitbox on after a delay and deals
 * damage through the trigger callback. Spout polls its hitbox several times, and the throw
 * launches ten IcePiece objects over two seconds. Each path schedules AttackEnd, which turns off
 * attackBox and raises onActionEnd. attackBox is shared, so it refers to whichever hitbox the last
 * knock or spout assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossAM_Bear : BossAttackModule {
	private string icePiecePath = "Effect/UnitSkill/IcePiece";
	

	private TriggerBox attackBox;
	
	private TriggerBox HBSpout;
	private TriggerBox HBKnock;

	private float actTime;
	private float hbActiveTime;
	
	/// <summary>
	/// This is the number of damage ticks in a spout attack.
	/// </summary>
	private int actNum;

	private int iceNum;
	private int iceAP;
	private float launchPower;

	private MonsterSkillEffect attackEffect1;
	private MonsterSkillEffect attackEffect2;
	private MonsterSkillEffect attackEffect3;

	public override void StartAction (){
		base.StartAction();
		
		HBSpout.gameObject.SetActive(false);
		HBKnock.gameObject.SetActive(false);

		StartAttack();
	}
	
	public override void StopAction (){
		base.StopAction();
	}

	protected override void InitModule(){
		attackRate = 1.0f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		actionIndex = 0;
		actionIdList = model.specSetting.BossActionIdList;
		
		actNum = 4;

		iceNum = 10;
		launchPower = 5.0f;
		// This is integer division, so 95 attack points give 9 per piece.
		iceAP = attackPoint / iceNum;

		HBSpout = model.specSetting.GetColliderByName("HBSpout").GetComponent<TriggerBox>();
		HBKnock = model.specSetting.GetColliderByName("HBKnock").GetComponent<TriggerBox>();

		attackEffect1 = model.specSetting.GetPartByName("AttackEffect1").GetComponent<MonsterSkillEffect>();
		attackEffect2 = model.specSetting.GetPartByName("AttackEffect2").GetComponent<MonsterSkillEffect>();
		attackEffect3 = model.specSetting.GetPartByName("AttackEffect3").GetComponent<MonsterSkillEffect>();

		attackEffect1.Active = false;
		attackEffect2.Active = false;
		attackEffect3.Active = false;
	}

	/// <summary>
	/// Each piece is parented to the effects layer and spawned 1.2 up and 2 back from the boss.
	/// </summary>
	private IcePiece CreateIcePiece(){
		GameObject rsc = ResourceLoader.Instance.Get(icePiecePath);
		rsc.name = "Ice";
		rsc.transform.parent = model.effectsLayer.transform;
		rsc.transform.position = model.transform.position + new Vector3(0, 1.2f, -2);
		
		IcePiece piece = rsc.GetComponent<IcePiece>();
		return piece;
	}
	
	protected override void OnAttackAction (int actionId) {
		switch(actionId){
		case 1:
			StartThrownAttack();
			PlaySFX("Monster/A4 Bear swing");
			break;

		case 2:
			StartKnockAttack();
			PlaySFX("Monster/A4 Bear jump ATK", 0.6f);
			break;

		case 3:
			StartSpoutAttack();
			PlaySFX("Monster/A4 Bear Roar", 0.8f);
			break;
		}
	}

	#region StartSpoutAttack
	/// <summary>
	/// The hitbox turns on 1.0 s after the animation starts, through ShowSpoutAttackBox.
	/// </summary>
	private void StartSpoutAttack(){
		attackBox = HBSpout;
		
		actTime = model.PlayAnimation("Attack3");

		hbActiveTime = 1.0f;
		attackBox.SetDeactiveDelay(0.53f);

		Invoke("ShowSpoutAttackBox", hbActiveTime);
	}

	#endregion
	
	#region StartKnockAttack
	private void StartKnockAttack(){
		attackBox = HBKnock;
		Debug.Log("HBKnock" + HBKnock);
		
		actTime = model.PlayAnimation("Attack2");
		Debug.Log("Knock Act Time " + actTime);

		// AttackEnd is scheduled from the activation time. With a 2.4 s animation, the box turns
		// on at 1.6 s and AttackEnd runs 1.3 s later, at 2.9 s.
		hbActiveTime = 1.6f;
		attackBox.SetDeactiveDelay(0.4f);

		Invoke("OnKnockHitboxActived", hbActiveTime);
	}
	#endregion

	#region StartThrownAttack
	/// <summary>
	/// The idle animation resumes when the wind-up animation ends, while the ice keeps launching in
	/// the coroutine.
	/// </summary>
	private void StartThrownAttack(){
		float wakeTime = model.PlayAnimation("Attack1");
		StartCoroutine("OnThrowingIce");
		attackEffect1.Active = true;
		attackEffect1.StartEffect(wakeTime - 0.2f);

		Invoke("BackToIdle", wakeTime);
	}

	/// <summary>
	/// This builds ten angles from 60 to 114 degrees in 6-degree steps. Each launch draws and
	/// removes a random one, so every angle is used exactly once, in random order. Launches are 0.2
	/// s apart, and AttackEnd follows 2.5 s after the last wait.
	/// </summary>
	private IEnumerator OnThrowingIce(){
		int i = 0;
		float interval = 2.0f/iceNum;

		List<float> angleList = new List<float>();
		float aInc = 60.0f/iceNum;

		while( i < iceNum ){
			float agl = 60.0f + i*aInc;
			angleList.Add(agl);
			i++;
		}

		i = 0;
		while(i < iceNum){
			int id = Random.Range(0, angleList.Count);
			float angle = angleList[id];
			angleList.Remove(angle);

			IcePiece ice = CreateIcePiece();
			ice.onHitTarget = OnIcePieceHitTarget;
			ice.Launch(launchPower, angle);

			yield return new WaitForSeconds(interval);
			i++;
		}

		StopCoroutine("OnThrowingIce");
		Invoke("AttackEnd", 2.5f);
	}
	#endregion

	/// <summary>
	/// Unlike the Alpaca module, the box is switched on and off through its GameObject's active
	/// state.
	/// </summary>
	private void SetHitBox(bool isActive){
		if(attackBox != null){
			if(isActive){
				attackBox.onHitTarget = OnHitTarget;
				attackBox.gameObject.SetActive(true);
			}else{
				attackBox.gameObject.SetActive(false);
				attackBox.onHitTarget = null;
			}
		}
	}

	private void OnKnockHitboxActived(){
		SetHitBox(true);
		Invoke("AttackEnd", actTime - hbActiveTime + 0.5f);

		attackEffect2.Active = true;
		attackEffect2.StartEffect(1.0f);
	}

	private void AttackEnd(){
		SetHitBox(false);

		if(onActionEnd != null){
			onActionEnd();
		}
	}

	#region ShowSpoutAttackBox
	/// <summary>
	/// onHitTarget is cleared so the trigger callback adds no damage on top of the polling ticks.
	/// </summary>
	private void ShowSpoutAttackBox(){
		attackBox.onHitTarget = null;
		attackBox.gameObject.SetActive(true);
		
		float offTime = 0.6f; 
		
		StartCoroutine("OnContinuousAttack", offTime);

		attackEffect3.Active = true;
		attackEffect3.StartEffect(1.5f);
	}

	/// <summary>
	/// With 0.6 s and four ticks, each hero in the box takes full attackPoint every 0.15 s, up to
	/// four times. The hit position is the boss's position, and AttackEnd follows 1.2 s later.
	/// </summary>
	private IEnumerator OnContinuousAttack(float totalTime){
		float interval = totalTime / actNum;
		
		for(int i=0; i<actNum; i++){
			foreach(GameObject target in attackBox.hitTargetList){
				if(target.tag == "hero"){
					model.OnHitHero(attackPoint, target, model.transform.position);
				}
			}
			
			yield return new WaitForSeconds(interval);
		}

		StopCoroutine("OnContinuousAttack");
		
		float time = 1.2f;
		Invoke("AttackEnd", time);
	}
	#endregion

	private void BackToIdle(){
		model.PlayAnimation("Idle");
	}


	private void OnHitTarget(GameObject target, GameObject box){
		switch(target.tag) {
		case "hero":
			model.OnHitHero(attackPoint, target, box.transform.position);
			break;
		}
	}

	/// <summary>
	/// Ice damage uses the per-piece share iceAP and the position reported by the piece.
	/// </summary>
	private void OnIcePieceHitTarget(GameObject target, Vector3 pos){
		switch(target.tag) {
		case "hero":
			model.OnHitHero(iceAP, target, pos);
			break;
		}
	}
}
