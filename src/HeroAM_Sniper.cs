/*
 * Runs the sniper hero's attack as a chain of timed steps. If the hero is landing it first dashes;
 * otherwise it freezes in the air. It then drops a wide hitbox ahead of the hero and, 0.1s later,
 * groups what the box touched by monster model name and picks the target. After the aim and fire
 * effects it launches a bullet, and when the bullet hits or ends it places a skill-sized hitbox at
 * the target and damages each monster found there once. `targetLib`, `fireTarget` and
 * `currentBullet` carry state between steps, which are chained by string-named `Invoke` calls, so
 * renaming a method breaks the chain silently.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroAM_Sniper : HeroAttackModule
{
	float actTotalTime;
	float inAirAngle;
	float landAngleMax;
	float shootAngleRange;
	float shootPower;
	float shootRangeX;
	float shootBackPower;
	int bulletAp;
	float fallingAirdrag;

	EffectShell fireEffect;
	GameObject fireTarget;
	TriggerBox scanTrigger;
	TriggerBox attackTrigger;
	Hashtable targetLib;

	Bullet currentBullet;

	GameObject scanBoxObj;
	GameObject attackBoxObj;

	/// <summary>
	/// Hit box half-sizes indexed by `skillLevel`, so `skillLevel` must be 0 to 5. Level 0 gives a
	/// 2x2 box; level 3 gives 1.2 x 2 = 2.4 per side.
	/// </summary>
	List< Vector2 > hitRangeList = new List< Vector2 > () {
		Vector2.one,
		(Vector2.one * 0.4f) * 1,
		(Vector2.one * 0.4f) * 2,
		(Vector2.one * 0.4f) * 3,
		(Vector2.one * 0.4f) * 4,
		(Vector2.one * 0.4f) * 5
	};

	public override void StartAction ()
	{
		base.StartAction();
		// A landing hero dashes one frame later and attacks when the dash ends. An airborne hero
		// has its rigidbody put to sleep so it hangs in place while it attacks.
		if (model.isLanding == true) {
			Invoke( "StartMove", Time.deltaTime );
		} else {
			model.rigidbody.Sleep();
			StartAttack();
		}
	}

	public override void StopAction ()
	{
		base.StopAction();
	}

	protected override void InitModule ()
	{
		moveTime			 = 0.04f;
		actTotalTime		 = 1.0f;
		attackRange			 = 5.0f;
		shootPower			 = 0.6f;
		shootRangeX			 = 7.2f;
		shootAngleRange 	 = 2.6f;
		inAirAngle			 = -10.0f;
		landAngleMax		 = 15.0f;
		shootBackPower		 = 5.0f;
		fallingAirdrag		 = 0.0f;
		movePowerX 			 = 24.0f;
		movePowerY 			 = 4.0f;
		moveTime 			 = 0.6f;

		skillLevel = model.skillLevel;
		
		attackRate = model.skillAttackRate;
		// The attack is the rate times the attack value, rounded up and never below 1. For
		// example, rate 1.5 and value 7 give 10.5, which becomes 11; rate 0 gives 1.
		attackPoint = Mathf.Max( 1, Mathf.CeilToInt( attackRate * (float)model.attackValue ) );
		bulletAp = attackPoint;
	}

	TriggerBox CreateScanBox ()
	{
		// Only one scan box lives at a time; a previous one is destroyed before a new one is
		// loaded.
		if (scanBoxObj != null) {
			GameObject.Destroy( scanBoxObj );
		}
		float width 	= 15;
		float height	= 6;
		scanBoxObj = ResourceLoader.Instance.Get( HITBOX_PATH );
		scanBoxObj.name 				= "ScanBox";
		scanBoxObj.transform.parent 	= this.gameObject.transform;
		// The centre sits half the width ahead, so the 15x6 box covers the 15 units in front of
		// the hero on the facing side.
		scanBoxObj.transform.position 	= model.transform.position + new Vector3( bodyDir * width / 2, 0, 0 );
		scanBoxObj.transform.localScale = new Vector3( width, height, 5 );
		
		TriggerBox triggerBox 			= scanBoxObj.GetComponent< TriggerBox >();

		return triggerBox;
	}

	TriggerBox CreateAttackBox ()
	{
		if (attackBoxObj != null) {
			GameObject.Destroy( attackBoxObj );
		}
		// `fireTarget` must be set here. Both callers run only after `OnReadyToFire`, which is
		// scheduled only when a target exists.
		Vector2 size 	= hitRangeList[skillLevel];
		float width 	= size.x * 2;
		float height	= size.y * 2;
		attackBoxObj = ResourceLoader.Instance.Get( HITBOX_PATH );
		attackBoxObj.name 				= "AttackBox";
		attackBoxObj.transform.parent 	= this.transform;
		attackBoxObj.transform.position	= fireTarget.transform.position;
		attackBoxObj.transform.localScale = new Vector3( width, height, 5 );
		
		TriggerBox triggerBox 			= attackBoxObj.GetComponent< TriggerBox >();

		return triggerBox;
	}

	Bullet CreateBullet ()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect( "Bullet" );
		obj.GetComponent< BoxCollider >().size *= 1.2f;//Enlarge the hitbox a little bit for better gameplay experience.
		obj.name = "Bullet";
		Bullet bullet = obj.GetComponent< Bullet >();
		// The bullet's travel distance is measured to the chosen target.
		bullet.flyingDistance = Vector3.Distance( fireTarget.transform.position, obj.transform.position );
		bullet.transform.parent = model.effectsLayer.transform;

		return bullet;
	}

	EffectShell CreateFireEffect ()
	{
		GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect( "SniperFire" );
		
		obj.name = "FireEffect";
		EffectShell effect = obj.AddComponent< EffectShell >();
		effect.isAutoDestroy = true;
		effect.transform.parent = this.gameObject.transform;
		effect.Show( 2 );
		
		return effect;
	}

	GameObject CrateScanEffect ()
	{
		GameObject effObj = BattleResourceManager.Instance.CreateUnitSkillEffect( "SniperScanwave" );
		
		effObj.name 						= "ScanEffect";
		effObj.transform.parent 			= this.gameObject.transform;
		effObj.transform.position 			= model.transform.position + new Vector3( 0, 0, -2 );
		effObj.transform.localScale			= Vector3.zero;
		
		// The wave travels 12 units ahead over 1.5s while growing to 8 within 1.2s. The x scale
		// takes the facing sign so the wave mirrors, and the object is destroyed as the move
		// finishes.
		iTween.MoveTo( effObj, iTween.Hash( 
		                                   "time", 		1.5f, 
		                                   "easeType", 	iTween.EaseType.linear,
		                                   "position", 	effObj.transform.position + new Vector3( 12 * bodyDir, 0, -2 )
		                                   ));
		iTween.ScaleTo( effObj, iTween.Hash( 
		                                    "time", 		1.2f, 
		                                    "easeType", 	iTween.EaseType.easeOutCirc,
		                                    "scale", 	new Vector3( bodyDir * 8, 8, 1 )
		                                    ));
		GameObject.Destroy( effObj, 1.5f);
		return effObj;
	}

	GameObject CrateAimEffect ()
	{
		GameObject effObj = BattleResourceManager.Instance.CreateUnitSkillEffect( "SniperAimMark" );
		
		effObj.name 						= "AimEffect";
		EffectShell frameEff				= effObj.AddComponent<EffectShell>();
		frameEff.isAutoDestroy				= true;
		frameEff.transform.parent 			= this.gameObject.transform;
		// The mark is placed at the target, moved 2 units toward the camera on z so it draws in
		// front.
		frameEff.transform.position 		= fireTarget.transform.position + new Vector3( 0, 0, -2 );
		frameEff.Show(1.2f);
		
		// The frame shrinks from 3x to its normal size over the first 0.5s, then turns to -180
		// degrees over the next 0.5s, within the 1.2s the mark is shown.
		iTween.ScaleFrom( effObj.transform.FindChild("Frame").gameObject, iTween.Hash( 
		                                 "time", 		0.5f, 
		                                 "easeType", 	iTween.EaseType.linear,
		                                 "scale", 	Vector3.one * 3
		                                 ));
		iTween.RotateTo( effObj.transform.FindChild("Frame").gameObject, iTween.Hash( 
		                                       "time", 		0.5f, 
		                                       "delay",		0.5f,
		                                       "easeType", 	iTween.EaseType.linear,
		                                        "z", 	-180
		                                       ));
		return effObj;
	}

	GameObject CrateExplosionEffect ()
	{
		GameObject effObj = BattleResourceManager.Instance.CreateUnitSkillEffect( "SniperExplosion" );
		
		effObj.name 						= "ExplosionEffect";
		EffectShell explosionEff			= effObj.AddComponent<EffectShell>();
		explosionEff.isAutoDestroy			= true;
		explosionEff.transform.parent 		= this.gameObject.transform;
		explosionEff.transform.position 	= fireTarget.transform.position + new Vector3( 0, 0, -2 );
		explosionEff.Show(1.0f);
		
		return effObj;
		
	}

	void StartMove ()
	{
		model.PlayAnimation( "Roll" );

		model.forceManager.movePowerX = movePowerX;
		model.forceManager.movePowerY = movePowerY;
		model.forceManager.moveTime = moveTime;
		// Dashes up to `attackRange` with the configured powers and begins the attack through the
		// callback when the dash ends.
		model.forceManager.StartDashMoveRange( attackRange, StartAttack );
	}

	void StartAttack ()
	{
		model.PlayAnimation( "SPAttack", 0.1f );
		OnScanBegin();
	}

	void OnGetTarget ()
	{
		if ( fireTarget != null && model.isLanding == false ) {
			// The skill view is centred halfway to the target, with a range no smaller than the
			// current camera size. With the hero at x 0, the target at x 10 and a camera size of
			// 4, it centres at x 5 with range 5.
			float projectionDist = (fireTarget.transform.position.x - model.transform.position.x) / 2;
			Vector3 projectionPos = model.transform.position + new Vector3( projectionDist, 0, 0 );
			float cameraRange = (projectionDist < GameCamera.Instance.cameraSize ? GameCamera.Instance.cameraSize : projectionDist);
			model.SetShowUnitSkillRange( projectionPos, cameraRange );
		}
		Debug.Log( "================> OnGetTarget: " + fireTarget );
		PlaySFX( "Heroes/12 Sniper ATK" );
		// Timeline: the scan wave starts now, the aim mark appears at 0.5s and firing begins at
		// 1s. With no target the action simply ends after 2s.
		Invoke( "CrateScanEffect", 0 );
		if ( fireTarget != null ) {
			Invoke( "CrateAimEffect", 0.5f );
			Invoke( "OnReadyToFire", 1f );
		} else {
			Invoke( "AttacEnd", 2f );
		}
	}

	void OnReadyToFire ()
	{
		model.PlayAnimation( "SPAttack" );
		// The muzzle effect and the shot share the 0.8s delay so they appear together.
		Invoke( "StartFireEffect", 0.8f );
		Invoke( "OnShooting", 0.8f );
	}

	void StartFireEffect ()
	{
		if (fireEffect == null) {
			fireEffect = CreateFireEffect();
		}
		// With `bodyDir` 1 this gives -90 degrees and with -1 it gives -270, turning the flash
		// toward the facing side.
		float fireDir = bodyDir * 90 - 180;
		fireEffect.transform.localPosition 	= new Vector3( bodyDir * 0.54f, 0.28f, -bodyDir * 0.2f );
		fireEffect.transform.localRotation	= Quaternion.Euler( new Vector3( 0, fireDir, 0 ) );
		fireEffect.ShowParticleEffect( 1.0f );
	}

	void OnShooting()
	{

		// An airborne shot knocks the hero backward against its facing, turns gravity back on and
		// sets the falling drag; `AttacEnd` later resets drag to 0.
		if ( model.isLanding == false ) {
			Vector3 force = new Vector3(-bodyDir * shootBackPower, 0, 0);
			model.isUsingGravity = true;
			model.rigidbody.AddForce( force, ForceMode.Impulse );
			model.rigidbody.drag = fallingAirdrag;
		}
		PlaySFX( "Heroes/01 Gunman ATK" );
		Vector3 shootPos = model.transform.position + new Vector3( bodyDir * 0.6f, 0.3f, 0);

		currentBullet = CreateBullet();
		
		currentBullet.transform.position = shootPos;
		currentBullet.StartMove( shootPower, fireTarget );
		currentBullet.onHitTarget = OnHitTarget;
		// The bullet reports either a hit or its end. Each handler clears both callbacks before
		// acting, so only one attack box and one round of damage follow.
		currentBullet.onOver = OnBulletOver;
		
	}

	void OnHitTarget ( GameObject target, Vector3 pos )
	{
		// Hits on anything other than the chosen target are ignored, and the bullet keeps flying.
		if (target == fireTarget) {
			currentBullet.onHitTarget = null;
			currentBullet.onOver = null;
			currentBullet.StopMove();
			attackTrigger = CreateAttackBox();
			// The 0.1s wait gives the new trigger box time to collect what it overlaps before it
			// is read.
			Invoke( "GetAllTarget", 0.1f );
		}
	}

	void OnBulletOver ()
	{
		currentBullet.onHitTarget = null;
		currentBullet.onOver = null;
		currentBullet.StopMove();
		attackTrigger = CreateAttackBox();
		Invoke( "GetAllTarget", 0.1f );
	}

	void GetAllTarget ()
	{
		// Replacing `targetLib` drops the scan records, so damage counts only what the attack box
		// touched.
		targetLib = new Hashtable();
		
		foreach ( GameObject target in attackTrigger.hitTargetList ) {
			if (target != null) {
				RecordHitTarget( target );
			}
		}
		DamageTarget();
	}

	void DamageTarget ()
	{
		CrateExplosionEffect();
		CountTargetDamage();
		// The action ends 1s after damage is applied, leaving the explosion time to play.
		Invoke( "AttacEnd", 1 );
	}

	void AttacEnd ()
	{
		model.rigidbody.drag = 0;
		if (onActionEnd != null) {
			onActionEnd();
		}
	}

	void OnScanBegin ()
	{
		// The target is cleared before each scan so a target from an earlier attack cannot carry
		// over.
		fireTarget = null;

		scanTrigger = CreateScanBox();

		Invoke( "OnScanOver", 0.1f );
	}

	void OnScanOver ()
	{
		// Entries are keyed by monster model name, so several colliders of one monster fold into
		// one record.
		targetLib = new Hashtable();

		foreach ( GameObject target in scanTrigger.hitTargetList ) {
			if (target != null) {
				RecordScanTarget( target );
			}
		}

		CountTargetScan();

		OnGetTarget();
	}

	void RecordScanTarget ( GameObject target )
	{
		GameObject modelObj;
		Hashtable infoLib;
		Vector3 heroPos = model.transform.position;

		switch ( target.tag ) {
			case "weakpoint":
				modelObj = model.GetMonsterModelObject( target );
				if ( modelObj != null ) {
					// A weakpoint is stored even if the monster's entry was created by a body hit.
					// Only the first weakpoint seen per monster is kept.
					if ( targetLib.ContainsKey( modelObj.name ) == false ) {
						targetLib[modelObj.name] = new Hashtable();
					}
					infoLib = targetLib[modelObj.name] as Hashtable;
					
					if ( infoLib.ContainsKey( "wp" ) == false ) {
						infoLib["wp"] = target;
						infoLib["wpPos"] = heroPos;
					}
				}
				break;

			case "monster":
				modelObj = model.GetMonsterModelObject( target );
				if ( modelObj != null ) {
					// A body collider is recorded only when the monster has no entry yet. If a
					// weakpoint was seen first, the body is skipped and the weakpoint is used.
					if ( targetLib.ContainsKey( modelObj.name ) == false ) {
						targetLib[modelObj.name] = new Hashtable();
						infoLib = targetLib[modelObj.name] as Hashtable;
						infoLib["mo"] = target;
						infoLib["moPos"] = heroPos;
					}
				}
				break;
		}
	}

	void CountTargetScan ()
	{
		foreach ( DictionaryEntry target in targetLib ) {
			Hashtable infoLib = target.Value as Hashtable;

			// Each monster offers its weakpoint if it has one, else its body. The candidate is
			// taken whenever the current pick is closer to the hero, so the farthest candidate
			// ends up as `fireTarget`.
			if ( infoLib.ContainsKey( "wp" ) && infoLib["wp"] != null ) {
				GameObject wp = infoLib["wp"] as GameObject;
				if ( fireTarget == null || Vector3.Distance( model.transform.position, fireTarget.transform.position ) < Vector3.Distance( model.transform.position, wp.transform.position ) ) {
					fireTarget = wp;
				}

			} else if ( infoLib.ContainsKey( "mo" ) && infoLib["mo"] != null ) {
				GameObject mo = infoLib["mo"] as GameObject;
				if ( fireTarget == null || Vector3.Distance( model.transform.position, fireTarget.transform.position ) < Vector3.Distance( model.transform.position, mo.transform.position ) ) {
					fireTarget = mo;
				}
			}
		}
	}

	void RecordHitTarget ( GameObject target )
	{
		GameObject modelObj;
		Hashtable infoLib;
		Vector3 heroPos = model.transform.position;

		// Applies the same grouping rules as the scan, so hits in the attack box are also folded
		// to one entry per monster.
		switch ( target.tag ) {
		case "weakpoint":
			modelObj = model.GetMonsterModelObject( target );
			if ( modelObj != null ) {
				if ( targetLib.ContainsKey( modelObj.name ) == false ) {
					targetLib[modelObj.name] = new Hashtable();
				}
				infoLib = targetLib[modelObj.name] as Hashtable;

				if ( infoLib.ContainsKey( "wp" ) == false ) {
					infoLib["wp"] = target;
					infoLib["wpPos"] = heroPos;
				}
			}
			break;
			
		case "monster":
			modelObj = model.GetMonsterModelObject( target );
			if ( modelObj != null ) {
				if ( targetLib.ContainsKey( modelObj.name ) == false ) {
					targetLib[modelObj.name] = new Hashtable();
					infoLib = targetLib[modelObj.name] as Hashtable;
					infoLib["mo"] = target;
					infoLib["moPos"] = heroPos;
				}
			}
			break;
		}
	}

	void CountTargetDamage ()
	{
		GameObject target;
		Vector3 hc;
		// This needs `fireTarget` non-null, which holds because damage is reached only through a
		// fired bullet.
		string fireName = model.GetMonsterModelObject(fireTarget).name;

		foreach ( DictionaryEntry item in targetLib ) {
			Hashtable infoLib = item.Value as Hashtable;
			string name = (string)item.Key;

			int ap = attackPoint;

			// Each monster in the box is hit once for `attackPoint`. The last argument to
			// `OnHitMonster` is true when the recorded collider is a weakpoint and false for a
			// body hit.
			if ( infoLib.ContainsKey( "wp" ) && infoLib["wp"] != null ) {
				target = infoLib["wp"] as GameObject;
				hc = target.transform.position;

				model.OnHitMonster( ap, target, hc, true );
				
			} else if ( infoLib.ContainsKey( "mo" ) && infoLib["mo"] != null ) {
				target = infoLib["mo"] as GameObject;
				hc = target.transform.position;	

				model.OnHitMonster( ap, target, hc, false );
			}
		}
	}
}
