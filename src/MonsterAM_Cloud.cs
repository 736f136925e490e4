/*
 * Runs a flying attack. StartAction asks the flying module to move and starts StartAttack only
 * when that move completes. A swing plays "Attack_Begin", then shows the "cloud_attack" effect for
 * 2 s. One second after the effect starts, the hit box opens and "Attack_End" plays. The box lasts
 * 2 s and is destroyed, not disabled, so each swing builds a new one. After actNumTotal swings the
 * monster idles and flies back, and AttackEnd reports onActionEnd.
 */
using UnityEngine;
using static Role;

public class MonsterAM_Cloud : MonsterAttackModule
{
	private TriggerBox attackBox;
	private float actTime;
	private Vector3 hitForce;
	private MonsterFlyingModule fm;
	private int actNum;
	private int actNumTotal;
	private MonsterSkillEffect skillEffect;
	
	public override void StartAction ()
	{
		base.StartAction();
		fm.StartAirMove(0f, -1f, StartAttack );
	}
	
	public override void StopAction ()
	{
		base.StopAction();
		
	}

	protected override void InitModule()
	{
		base.InitModule ();
		
		attackRange = 4f;
		attackRate = 1f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		fm = model.flyingModule;
		
		actNum = 0;
		actNumTotal = 1;
		if (model.isBoss) {
			actNumTotal = 2;
		}
		
		if ( skillEffect == null)
		{
			GameObject effObj = model.specSetting.GetPartByName( "cloud_attack" );
			// MonsterSkillEffect is added at runtime to the part named "cloud_attack"; the hit box
			// is later parented to that part's parent.
			skillEffect = effObj.AddComponent<MonsterSkillEffect>();
		}
	}
	
	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get (HITBOX_PATH);
		obj.name = "AttackBox";
		// Sharing the effect part's parent keeps the box positioned together with the visual
		// effect.
		obj.transform.parent = skillEffect.transform.parent;
		obj.transform.localPosition = new Vector3 ( 1.4f, -1.3f, -2.5f );
		obj.transform.localRotation = Quaternion.Euler(new Vector3(347f, 50f, 330f));
		obj.transform.localScale = new Vector3(6f, 2.5f, 7f );
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}

	
	private void StartAttack(){
		
		actTime = model.PlayAnimation("Attack_Begin");
		Invoke("OverAttackBegin", actTime);
		
		PlaySFX("Monster/Cloud ATK");
	}
	
	private void OverAttackBegin()
	{
		skillEffect.gameObject.SetActive(true);
		skillEffect.StartEffect(2f);
		
		Invoke ("ShowAttackBox", 1f );
		// Both calls fire 1 s after the effect starts, so the box opens just as the end animation
		// begins.
		Invoke ("OverAttack", 1f );
	}
	
	private void OverAttack()
	{
		actTime = model.PlayAnimation("Attack_End");
		Invoke ("OnActionOver", actTime);
	}
	
	private void ShowAttackBox()
	{
		
		if ( attackBox == null ) {
			attackBox = CreateAttackBox();
		}
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnAttackHitTarget;
		
		Invoke("HideAttackBox", 2f);
		
	}
	
	private void HideAttackBox()
	{
		if ( attackBox != null ) {
			attackBox.onHitTarget = null;
			// After Destroy, attackBox compares equal to null under Unity's object equality, so
			// the next ShowAttackBox creates a new box.
			Destroy( attackBox.gameObject );
		}
		
		if( skillEffect != null )
			skillEffect.gameObject.SetActive(false);
		
	}
	
	private void OnActionOver()
	{
		actNum ++;
		if ( actNum < actNumTotal ) {
			StartAttack();
		}else{
			actNum = 0;
			model.PlayAnimation("Idle");
			// AttackEnd runs only after the return flight finishes.
			fm.StartAirReturn( AttackEnd );
		}
	}

	private void AttackEnd()
	{
		// The null check covers a box already destroyed by HideAttackBox.
		if ( attackBox != null ) {
			Destroy( attackBox.gameObject );
		}
		
		if ( onActionEnd != null){
			onActionEnd();
		}
	}
	
	private void OnAttackHitTarget( GameObject target, GameObject box )
	{
		if ( target.tag == "hero")
		{
			model.OnHitHero ( attackPoint, target, box.transform.position );
		}
	}
}
