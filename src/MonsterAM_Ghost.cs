/*
 * Runs a two-sided swoop. StartAttack records the current position as the centre and places left
 * and right targets 0.5 units to each side and fallHight lower. Chained iTween moves then run: a
 * left swoop, back to the centre, a right swoop, and back to the centre. Each leg's completion
 * callback starts the next leg, so iTween, not Invoke, sets the order. In each swoop the box opens
 * at showABTime (0.55 s) for 0.2 s and the slash effect plays, and after the final return
 * AttackEnd reports onActionEnd.
 */
using UnityEngine;
using static Role;

public class MonsterAM_Ghost : MonsterAttackModule
{
	private TriggerBox attackBox;
	private float actTime;
	private float showABTime;
	private float fallHight = 2f;
	
	private Vector3 movePosC = Vector3.zero;
	private Vector3 movePosL = Vector3.zero;
	private Vector3 movePosR = Vector3.zero;
	
	private MonsterSlashEffect attackEffect;
	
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
		
		attackRange = 4f;
		attackRate = 1f;
		attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
		
		showABTime = 0.55f;
	}
	
	private TriggerBox CreateAttackBox()
	{
		GameObject obj = ResourceLoader.Instance.Get (HITBOX_PATH);
		obj.name = "AttackBox";
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3 ( 0f, -0.4f, 1f);
		obj.transform.localScale = new Vector3(2.6f, 2f, 5f);
		TriggerBox box = obj.GetComponent<TriggerBox>();
		
		return box;
	}

	
	private MonsterSlashEffect CreateAttackEffect()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect( "GhostSlash" );
		obj.transform.parent = model.bodyObject.transform;
		obj.transform.localPosition = new Vector3 ( 0f, 0.35f, 1.4f );
		obj.transform.localRotation = Quaternion.Euler(new Vector3 ( 0f, 90f, 0f ));
		
		MonsterSlashEffect skillEft = obj.GetComponent<MonsterSlashEffect>();
		
		return skillEft;
	}
	
	private void StartAttack(){
		
		movePosC = new Vector3 ( model.x, model.y, model.z );
		// For example, a centre of (3, 5, 0) gives left (2.5, 3, 0) and right (3.5, 3, 0).
		movePosL = new Vector3 ( movePosC.x - 0.5f, movePosC.y - fallHight, movePosC.z );
		movePosR = new Vector3 ( movePosC.x + 0.5f, movePosC.y - fallHight, movePosC.z );
		
		StartAttackLeft();
		
	}
	
	private void ShowAttackBox( )
	{
		Debug.Log("------> Mosnter ShowAttackBox");
		if ( attackBox == null ) {
			attackBox = CreateAttackBox();
		}
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnAttackHitTarget;
		
		Invoke ("HideAttackBox", 0.2f);
		
		ShowAttackEffect ();
	}
	
	private void ShowAttackEffect(){
		if ( attackEffect == null ) {
			attackEffect = CreateAttackEffect();
		}
		
		attackEffect.Active = true;
		attackEffect.StartEffect(0.1f);
	}
	
	private void HideAttackBox()
	{
		attackBox.Active = false;
	}

	private void StartAttackLeft()
	{
		// The left leg is fixed at 0.5 s, and OnGetPosL reuses this value for the return. The
		// right leg instead lasts the animation's length.
		actTime = 0.5f;
		
		model.PlayAnimation("Attack");
		// The left move takes 0.5 s, so the box opening at 0.55 s lands during the return to the
		// centre.
		Invoke( "ShowAttackBox", showABTime );
		
		model.SetBodyDirection( Direction.Left );
		
		iTween.MoveTo ( model.gameObject, iTween.Hash("x", movePosL.x, "y", movePosL.y, "time", actTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnGetPosL", "oncompletetarget", gameObject));

		// ShowAttackBox already starts the effect at 0.55 s; this call restarts it at 0.75 s.
		Invoke ( "ShowAttackEffect", showABTime + 0.2f );
		
		PlaySFX("Monster/Ghost ATK", 0.2f);
	}

	private void OnGetPosL()
	{
		iTween.MoveTo ( model.gameObject, iTween.Hash("x", movePosC.x, "y", movePosC.y, "time", actTime, "easetype", iTween.EaseType.linear, "oncomplete", "StartAttackRight", "oncompletetarget", gameObject));

	}
	
	private void StartAttackRight()
	{
		// Here actTime becomes the clip length, which sets how long the right leg takes.
		actTime = model.PlayAnimation("Attack");
		Invoke( "ShowAttackBox", showABTime );
		
		model.SetBodyDirection( Direction.Right );
		
		iTween.MoveTo ( model.gameObject, iTween.Hash("x", movePosR.x, "y", movePosR.y, "time", actTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnGetPosR", "oncompletetarget", gameObject));
		
		Invoke ( "ShowAttackEffect", showABTime + 0.2f );
		
		PlaySFX("Monster/Ghost ATK", 0.2f);
	}
	
	private void OnGetPosR()
	{
		// The final return always takes 0.5 s, no matter how long the right leg took.
		iTween.MoveTo ( model.gameObject, iTween.Hash("x", movePosC.x, "y", movePosC.y, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "OnBackPosC", "oncompletetarget", gameObject));
	}

	private void OnBackPosC()
	{
		// Facing is reset to Left after the swoop.
		model.SetBodyDirection( Direction.Left );
		AttackEnd();
	}

	private void AttackEnd()
	{
		// Both objects exist by now, because ShowAttackBox ran during the left return leg, before
		// the chain reaches here.
		attackBox.Active = false;
		attackEffect.Active = false;
		
		if ( onActionEnd != null){
			onActionEnd();
		}
	}
	
	private void OnAttackHitTarget( GameObject target, GameObject box )
	{
		if ( target.tag == "hero")
		{
			// Only objects tagged "hero" take damage, and the box's world position is passed as
			// the hit point.
			model.OnHitHero ( attackPoint, target, box.transform.position );
		}
	}
}
