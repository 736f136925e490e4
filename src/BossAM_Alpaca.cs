/*
 * Runs one attack per action for a boss whose monster id picks a knock, kick or swipe attack.
 * InitModule resolves the three hitboxes and two effects from the spec setting, and StartAction
 * dispatches through StartAttack. Knock and kick share the timed path: SetAttackSchedule shows the
 * current hitbox and effect, then hides them. Swipe instead polls HBSwipe's target list a fixed
 * number of times. Every path ends in AttackEnd, which clears the hitbox and raises onActionEnd.
 * The shared fields attackBox and attackEffect hold whichever attack is running, and they must be
 * assigned before the schedule fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossAM_Alpaca : BossAttackModule {
	private int actNum = 1;
	
	private TriggerBox attackBox;
	private MonsterSkillEffect attackEffect;
	private string attackSFXName;

	/// <summary>
	/// Each hitbox is found by collider name. The names map as HB1 to knock, HB2 to swipe and HB3
	/// to kick.
	/// </summary>
	private TriggerBox HBKick;
	private TriggerBox HBKnock;
	private TriggerBox HBSwipe;

	private MonsterSkillEffect attackEffectKnock;
	private MonsterSkillEffect attackEffectKick;

	private int swipeTimes;
	private int swipeAp;

	public override void StartAction (){
		base.StartAction();
		StartAttack();
	}
	
	public override void StopAction (){
		base.StopAction();
	}

	protected override void InitModule(){
		attackRate = 1.0f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);

		HBKnock = model.specSetting.GetColliderByName("HB1").GetComponent<TriggerBox>();
		HBSwipe =  model.specSetting.GetColliderByName("HB2").GetComponent<TriggerBox>();
		HBKick = model.specSetting.GetColliderByName("HB3").GetComponent<TriggerBox>();
		HBKick.Active = false;
		HBSwipe.Active = false;

		attackEffectKnock = model.specSetting.GetPartByName("KnockEffect").GetComponent<MonsterSkillEffect>();
		attackEffectKick = model.specSetting.GetPartByName("KickEffect").GetComponent<MonsterSkillEffect>();

		if(attackEffectKnock != null){
			attackEffectKnock.Active = false;
		}

		if(attackEffectKick != null){
			attackEffectKick.Active = false;
		}

		// The swipe deals its damage in six ticks. With an attack value of 60, each tick deals 10.
		swipeTimes = 6;
		swipeAp = Mathf.CeilToInt((float)(model.attackValue / 6));
	}

	/// <summary>
	/// Any monster id other than the three listed starts no attack, so onActionEnd is never raised
	/// for it.
	/// </summary>
	protected override void StartAttack(){
		model.specSetting.SetEyeXActive(false);
		
		switch(model.monsterId){
		case 3145:
			StartKnockAttack();
			break;

		case 3146:
			StartSwipeAttack();
			break;

		case 3147:
			StartKickAttack();
			break;
		}
	}

	private void ShowAttackAssets(){
		SetHitBox(true);
		
		if(attackEffect == null)
			return;
		
		attackEffect.Active = true;
		attackEffect.StartEffect();
	}

	private void HideAttackAssets(){
		SetHitBox(false);
		
		if(attackEffect == null)
			return;
		
		attackEffect.StopEffect();
		attackEffect.Active = false;
	}

	/// <summary>
	/// Both delays are measured from the call, so length is the hide time and not a duration. For
	/// knock with a 2.0 s animation, the hitbox shows at 0.8 s and hides at 1.8 s, and AttackEnd
	/// runs at 2.6 s.
	/// </summary>
	private void SetAttackSchedule(float startDelay, float length){
		Invoke("ShowAttackAssets", startDelay);
		Invoke("HideAttackAssets", length);
	}

	/// <summary>
	/// Binding onHitTarget only while the box is active limits damage to the scheduled window.
	/// Clearing it on hide drops any hits that arrive late.
	/// </summary>
	private void SetHitBox(bool isActive){
		if(attackBox != null){
			if(isActive){
				attackBox.onHitTarget = OnHitTarget;
				attackBox.Active = true;
			}else{
				attackBox.Active = false;
				attackBox.onHitTarget = null;
			}
		}
	}

	#region StartKickAttack
	private void StartKickAttack(){
		attackBox = HBKick;
		
		float attackTime = model.PlayAnimation("Attack2");
		attackEffect = attackEffectKick;

		Debug.Log("Swipe Time: " + attackTime);
		SetAttackSchedule(1.8f, attackTime-0.2f);
		Invoke("AttackEnd", attackTime + 0.6f);

		PlaySFX("Monster/E3 Alpaca Kick", 0.75f);
	}
	#endregion
	
	#region StartKnockAttack
	private void StartKnockAttack(){
		attackBox = HBKnock;
		attackEffect = attackEffectKnock;

		float attackTime = model.PlayAnimation("Attack3");
		SetAttackSchedule(0.8f, attackTime-0.2f);
		Invoke("AttackEnd", attackTime + 0.6f);

		PlaySFX("Monster/E3 Alpaca Jump", 1f);
	}
	#endregion

	#region StartSwipeAttack
	/// <summary>
	/// The swipe never binds onHitTarget, so damage comes only from the polling in OnShooting.
	/// attackBox is still set so that AttackEnd switches HBSwipe off.
	/// </summary>
	private void StartSwipeAttack(){
		Debug.Log ("--------------KickAttack-------------");

		attackBox = HBSwipe;

		float attackTime = model.PlayAnimation("Attack1");
		Invoke("StartSwipeAction", 1.0f);
		Invoke("AttackEnd", attackTime + 1.0f);
		
		PlaySFX("Monster/E3 Alpaca Attack", 0.55f);
	}

	private void StartSwipeAction(){
		HBSwipe.Active = true;
		StartCoroutine("OnShooting");
	}

	/// <summary>
	/// The six checks are spread over 1.2 s, one every 0.2 s. A hero who stays inside the box is
	/// hit on every tick.
	/// </summary>
	private IEnumerator OnShooting(){
		float interval = 1.2f / swipeTimes;

		for(int i=0; i<swipeTimes; i++){
			CheckSwipeHit();

			yield return new WaitForSeconds(interval);
		}

		StopCoroutine("OnShooting");
		HBSwipe.Active = false;
	}

	private void CheckSwipeHit(){
		for(int i=0, total=HBSwipe.hitTargetList.Count; i<total; i++){
			GameObject target = HBSwipe.hitTargetList[i] as GameObject;
			
			if(target != null){
				if(target.tag.Equals("hero")){
					OnSwipeHitTarget(target, HBSwipe.transform.position);
				}
			}
		}
	}
	#endregion

	private void AttackEnd(){
		SetHitBox(false);
		
		if(onActionEnd != null){
			onActionEnd();
		}
	}

	/// <summary>
	/// Only targets tagged hero take damage. The hit position is the box's position.
	/// </summary>
	private void OnHitTarget(GameObject target, GameObject box){
		switch(target.tag) {
		case "hero":
			model.OnHitHero(attackPoint, target, box.transform.position);
			break;
		}
	}

	private void OnSwipeHitTarget(GameObject target, Vector3 hitPos){
		model.OnHitHero(swipeAp, target, hitPos);
	}
}
