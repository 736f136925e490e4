/*
 * Runs a melee swing paired with a rising push collider. Each swing plays "Attack" and opens the
 * hit box from 0.4 s to 0.5 s. It also plays the optional "AttackEffect" part found in InitModule
 * and uses iTween to raise a kinematic PushBox from below the monster. OnActionEnd runs at the
 * animation length: it closes the box, cancels and resets the push, then either starts a boss's
 * second swing or reports onActionEnd.
 */
using UnityEngine;
using static Role;

public class MonsterAM_Clam : MonsterAttackModule
{
	private MonsterSkillEffect attackEffect;
	private TriggerBox attackBox;
	private GameObject pushBox;
	private int actNum;
	private int actNumTotal;
	
	public override void StartAction ()
	{
		base.StartAction();
		StartAttack ();
	}
	
	public override void StopAction ()
	{
		base.StopAction();
	}

	protected override void InitModule()
	{
		base.InitModule ();
		
		attackRange = 5f;
		attackRate = 1f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		// Special
		GameObject effectObj = model.specSetting.GetPartByName("AttackEffect");
		// The effect part is optional: if it is absent, attackEffect stays null and ShowAttackBox
		// skips it. It starts hidden so it appears only during an attack.
		if ( effectObj != null )
		{
			effectObj.SetActive(false);
			attackEffect = effectObj.GetComponent<MonsterSkillEffect>();
		}
		
		actNum = 0;
		actNumTotal = 1;
		if (model.isBoss) {
			actNumTotal = 2;
		}
	}
	
	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get (HITBOX_PATH);
		obj.name = "AttackBox";
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3 ( 0f, 1.2f, 3.2f );
		obj.transform.localScale = new Vector3(attackRange, attackRange, 5f );
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}

	private GameObject CreatePushBox()
	{
		GameObject obj = new GameObject( "PushBox" );
		// A kinematic, gravity-free body lets the collider move by its transform (driven by
		// iTween) instead of by physics simulation.
		obj.AddComponent<Rigidbody>();
		obj.rigidbody.isKinematic = true;
		obj.rigidbody.useGravity = false;
		BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3 ( 1f, 1f, 4f );
		obj.transform.parent = gameObject.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.localRotation = Quaternion.Euler(new Vector3 (0f, 0f, 45f ));
		return obj;
	}
	
	private void StartAttack(){
		
		float actTime = model.PlayAnimation ("Attack");
		Invoke ("ShowAttackBox", 0.4f);
		// The damage window lasts 0.1 s. HideAttackBox needs the box that ShowAttackBox creates,
		// and the 0.4 s call always comes first.
		Invoke ("HideAttackBox", 0.5f);
		Invoke ("OnActionEnd", actTime);
		
		PlaySFX("Monster/Seal ATK");
		
		StartPushAction();
	}
	
	private void ShowAttackBox()
	{
		Debug.Log("------> Mosnter ShowAttackBox");
		if ( attackBox == null ) {
			attackBox = CreateAttackBox();
			attackBox.onHitTarget = OnAttackHitTarget;
			
			// The callback and delay are set only when the box is created, because that same box
			// is reused on later swings.
			attackBox.SetDeactiveDelay(0.1f);
		}
		
		attackBox.Active = true;
		
		// skillEffect
		if( attackEffect != null )
		{
			attackEffect.Active = true;
			attackEffect.StartEffect(1.0f);
		}
	}
	
	private void HideAttackBox()
	{
		attackBox.Active = false;
	}
	
	private void AttackEnd()
	{
		attackBox.Active = false;
		
		if ( onActionEnd != null){
			onActionEnd();
		}
	}
	
	private void OnActionEnd()
	{
		attackBox.Active = false;
		
		// StopPushAction calls OnPushActionEnd directly, so the box returns to local y -0.2 and
		// hides whether or not the 1.5 s tween has finished.
		StopPushAction();
		
		actNum++;
		
		if( actNum < actNumTotal ){
			StartAttack();
		}else{
			actNum = 0;
			AttackEnd();
		}
		
	}
	
	private void StartPushAction()
	{
		if ( pushBox == null ) {
			pushBox = CreatePushBox ();
		}
		
		// The start position is reset before activation so every push rises from local y -0.2 to
		// 1.5 over 1.5 s.
		pushBox.transform.localPosition = new Vector3 ( 0f, -0.2f, 0f );
		pushBox.SetActive ( true );
		
		float time = 1.5f;
		// The onComplete method is looked up by name on this object. If the tween finishes first,
		// the box is already hidden, and StopPushAction only resets it again.
		iTween.MoveTo ( pushBox.gameObject, iTween.Hash( "y", 1.5f, "islocal", true, "time", time, "onCompleteTarget", gameObject, "onComplete", "OnPushActionEnd" ));
		
	}
	
	private void StopPushAction()
	{
		if ( pushBox != null ) {
			iTween.Stop( pushBox.gameObject );
			OnPushActionEnd();
		}
	}
	
	private void OnPushActionEnd()
	{
		// Called from both the tween's completion and StopPushAction; either way the box ends at
		// its start position and inactive.
		pushBox.transform.localPosition = new Vector3 ( 0f, -0.2f, 0f );
		pushBox.SetActive ( false );
	}
	
	private void OnAttackHitTarget( GameObject target, GameObject box )
	{
		if ( target.tag == "hero")
		{
			model.OnHitHero ( attackPoint, target, box.transform.position );
		}
	}
}
