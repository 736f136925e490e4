/*
 * Runs the swordsman's special attack as a chain of timed steps on the hero model. From the ground
 * it either jumps straight at a nearby target or first rolls forward and then jumps; in the air it
 * does a short hop instead, and every path ends in StartAttack. StartAttack arms a trigger box on
 * the sword and moves the body down a fixed step per frame until it reaches the land position
 * reported by the state watcher. A hit on ground, monster or weakpoint gathers the touched
 * monsters into hitTargetLib, lands at once and applies damage shortly after. Landing shows the
 * skill effect, and after the end animation plus a short delay AttackEnd disables the box and
 * calls onActionEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroAM_SwordMan : HeroAttackModule 
{
	// Skill Value
	private List<float> jumpHeightList = new List<float>{1f, 1.5f, 2f, 2.6f, 3.2f, 4.6f};
	private List<float> flyingDistanceList = new List<float>{1f, 0.4f, 0.6f, 0.8f, 1.2f, 1.6f};
	/// <summary>
	/// Also sizes the attack box and is added to the flying distance to get the reach of a jump
	/// attack.
	/// </summary>
	private float swordRange = 1.4f;
	private float dashDistanceMax = 1.2f;
	/// <summary>
	/// Seconds the roll may last before the jump starts anyway (see DashTimeout).
	/// </summary>
	private float dashTimeLimit = 1;
	// Sub Option
	private float flyingDistance;
	private float dashDistance;
	private float jumpHeight;

	private float actionEndDelay = 0.3f;

	// Falling Down
	private float fallingInc;
	/// <summary>
	/// Set by StartAttack before falling starts; the fall stops here and the skill effect is placed
	/// from its x.
	/// </summary>
	private Vector3	landPos;
	private float	landBottomY;
	private string fallingAnimationName;

	// Sub Resource
	private SwordmanSkillEffect skillEffect;
	private TriggerBox attackBox;
	/// <summary>
	/// Per-attack record, keyed by monster object name, of which monster or weakpoint was touched
	/// and where.
	/// </summary>
	private Hashtable hitTargetLib;

	public override void StartAction()
	{
		base.StartAction();
		// Grounded: choose between a direct jump and a roll followed by a jump, based on
		// horizontal distance to the scanned target.
		if(model.isLanding)
		{
			float tmpSR = swordRange;
			
			// With no scanned target the distance stays 0, so the hero jumps in place.
			float tmpTargetDistance = 0f;
			if(model.scanTarget != null)
				tmpTargetDistance = Mathf.Abs(model.scanTarget.transform.position.x - model.x);

			float tmpflyingDistanceList = flyingDistanceList[skillLevel];
			float tmpAreaAttackRange = tmpflyingDistanceList + tmpSR;

			// Example at level 1: reach is 0.4 + 1.4 = 1.8. A target 1.0 away gives -0.4, clamped
			// to 0, so a jump in place. A target 2.5 away is beyond reach, so it rolls 2.5 - 1.8 +
			// 0.1 = 0.8 and then jumps 0.4. A target farther than 3.0 gives the full 1.2 roll.
			if(tmpTargetDistance <= tmpAreaAttackRange)
			{
				flyingDistance = tmpTargetDistance - tmpSR;
				if(flyingDistance < 0f)
					flyingDistance = 0f;
				StartJump();
			}else
			{
				flyingDistance = tmpflyingDistanceList;

				if(tmpTargetDistance <= tmpAreaAttackRange + dashDistanceMax)
					dashDistance = tmpTargetDistance - tmpAreaAttackRange + 0.1f;
				else
					dashDistance = dashDistanceMax;
				Invoke("StartMove", 0.01f);
			}
		}else
		{
			// Airborne: stop the body so the short hop in SkillInAir starts from rest.
			model.rigidbody.Sleep();
			Invoke("SkillInAir", 0.01f);
		}
	}
	public override void StopAction()
	{
		// Ends any running tween so a cancelled action does not later reach StartAttack through
		// onComplete.
		iTween.Stop(gameObject);
		base.StopAction();
	}
	protected override void InitModule()
	{
		// Gravity stays off while the scripted tweens and per-frame falling move the body.
		model.gameObject.rigidbody.Sleep();
		model.isUsingGravity = false;
		fallingInc = 0.4f;
		movePowerX = 30;
		movePowerY = 10;
		moveTime = 0.6f;
		attackRange = model.skillAttackRate;
		attackRate = model.skillAttackRate;

		// Get Values
		skillLevel = model.skillLevel;
		jumpHeight = jumpHeightList[model.skillLevel];
		// Never below 1; for example a rate of 0.5 and an attack value of 3 give ceil(1.5) = 2.
		attackPoint = Mathf.Max(1, Mathf.CeilToInt(attackRate * model.attackValue));

	}
	private TriggerBox CreateAttackBox()
	{
		GameObject box = ResourceLoader.Instance.Get(HITBOX_PATH);
		box.name = "AttackBox";
		box.transform.parent = model.bodyObject.transform;
		// With range 1.4 the box is 1.4 square and centred 0.6 above the body origin, so it spans
		// about -0.1 to 1.3 in local y.
		box.transform.localPosition = new Vector3(0f, swordRange * 0.5f - 0.1f, -0.5f);
		box.transform.localScale =  new Vector3(swordRange, swordRange, 5f);
		TriggerBox comp = box.GetComponent<TriggerBox>();
		return comp;
	}
	private EffectShell CreateBurstEffect(Vector3 pos)
	{
		GameObject fx = BattleResourceManager.Instance.CreateUnitSkillEffect("BurstEffect");
		fx.name= "BurstEffect";
		fx.transform.parent = model.effectsLayer.transform;
		fx.transform.position = pos + new Vector3(0f, -0.5f, -15f);
		// Auto-destroyed after its 0.8 s show, so callers need not keep the result.
		EffectShell comp = fx.AddComponent<EffectShell>();
		comp.isAutoDestroy = true;
		comp.Show(0.8f);
		return comp;
	}
	private SwordmanSkillEffect CreateSkillEffect()
	{
		GameObject fx = BattleResourceManager.Instance.CreateUnitSkillEffect("SwordmanSkill");
		fx.name= "SkillEffect";
		int direct = (model.direction == Role.Direction.Right)?1:-1;

		fx.transform.parent = model.effectsLayer.transform;
		// Placed 0.5 ahead in the facing direction and on the bottom line, so landPos and
		// landBottomY from GetLandPos must already be set.
		float fxX = landPos.x + direct * 0.5f;
		float fxY = landBottomY;
		float fxZ = model.effectsLayer.transform.position.z - 15f;
		fx.transform.position = new Vector3(fxX, fxY, fxZ);
		SwordmanSkillEffect comp = fx.GetComponent<SwordmanSkillEffect>();

		return comp;
	}
	private void StartMove()
	{
		model.isUsingGravity = true;
		model.PlayAnimation("Roll");

		// One impulse starts the roll; gravity was just enabled so the hero arcs and comes back
		// down.
		Vector3 moveForce = new Vector3(bodyDir * movePowerX, movePowerY, 0f) * 1f;
		model.gameObject.rigidbody.AddForce(moveForce, ForceMode.Impulse);

		// Sub Reference
		float toX = model.x + bodyDir * dashDistance;

		// Start Watching the Device move distance
		StartCoroutine("CheckDashDistance", toX);

		// Calculate Dash Time for protect overperforming by PC
		// the count will be stop by CheckDashDistance()
		Invoke("DashTimeout", dashTimeLimit);
	}

	/// <summary>
	/// Fallback if the roll never crosses its target x; it stops the distance watcher so StartJump
	/// runs only once.
	/// </summary>
	private void DashTimeout()
	{
		model.rigidbody.Sleep();
		StopCoroutine("CheckDashDistance");
		StartJump();
	}
	/// <summary>
	/// Polls each frame until the hero passes toX in the facing direction, then cancels the timeout
	/// and jumps.
	/// </summary>
	private IEnumerator CheckDashDistance(float toX)
	{
		bool dashFlag = true;
		while(dashFlag)
		{
			if(bodyDir > 0)
			{
				if(model.x > toX)
				{
					dashFlag = false;	
				}
			}else
			{
				if(model.x < toX)
				{
					dashFlag = false;	
				}
			}
			yield return null;
		}
		if(IsInvoking("DashTimeout"))
			CancelInvoke("DashTimeout");
		StopCoroutine("CheckDashDistance");
		StartJump();
	}

	private void StartJump()
	{
		// The jump is tweened, so physics is switched off for it.
		model.isUsingGravity = false;
		model.isLanding = false;
		model.rigidbody.Sleep();

		model.PlayAnimation("Jump");

		// StartAttack plays whichever falling animation the last jump or hop chose.
		fallingAnimationName = "SPAttack";

		float jumpTime 	= 0.8f;					// jump time to jumpHeight
		float toX 		= model.x + bodyDir * flyingDistance;
		float toY 		= model.y + jumpHeight;	// jump to height
		// Pulls the x target back so the tween stops short of ground blocking the path at the peak
		// height.
		float toXAdjust = GetDashPosX(toY, toX);

		iTween.Stop(model.gameObject);
		// The tween calls StartAttack on this object when it finishes, which begins the falling
		// strike.
		iTween.MoveTo(model.gameObject, iTween.Hash (
			"x", toXAdjust, "y", toY, "time", jumpTime,
			"onComplete", "StartAttack", "onCompleteTarget", gameObject,
			"easetype", iTween.EaseType.easeOutCirc
			));
	}
	private void SkillInAir()
	{
		model.isUsingGravity = false;
		model.isLanding = false;
		float animTime = model.PlayAnimation("Roll");
		
		fallingAnimationName = "Fall";
		
		// A small hop, 0.2 forward and 0.4 up, timed to the length of the roll animation.
		float toX 			= model.x + bodyDir * 0.2f;												// jump to the posX
		float toY 			= model.y + 0.4f;							// jump to height
		float toXAddjust 	= GetDashPosX(toY, toX);
		
		iTween.Stop(gameObject);
		iTween.MoveTo(model.gameObject, iTween.Hash (
			"x", toXAddjust, "y", toY, "time", animTime,
			"onComplete", "StartAttack", "onCompleteTarget", gameObject,
			"easetype", iTween.EaseType.easeOutCirc
			));
	}
	private void StartAttack()
	{
		// A fresh table per attack, so hits from an earlier use are never damaged again.
		hitTargetLib = new Hashtable();
		iTween.Stop(gameObject);

		// Created once and reused on later attacks.
		if(attackBox == null)
			attackBox = CreateAttackBox();

		attackBox.onHitTarget = new TriggerBox.OnHitTargetDelegate(OnAttackHitTargetSum);
		model.PlayAnimation(fallingAnimationName);
		
		// Raised by 0.01 so the last falling step stops just above the detected ground.
		landPos = GetLandPos() + new Vector3(0f, 0.01f, 0f);
		StartFallingDownByMove();
	}

	// General Falling
	private void StartFallingDownByMove()
	{
		attackBox.Active = true;
		Vector3 moveInc = new Vector3(0f, -fallingInc, 0f);
		StartCoroutine("OnMoveFallingDown", moveInc);
	}
	private IEnumerator OnMoveFallingDown(Vector3 moveInc)
	{
		// Moving Check for shoot position arrived on ground
		while(model.y + moveInc.y > landPos.y)
		{
			model.gameObject.transform.position += moveInc;
			yield return null;
		}
		
		StopCoroutine("OnMoveFallingDown");

		model.y = landPos.y;
		OnMoveAttackLanding();
	}
	private void StopMoveFallingDown()
	{
		StopCoroutine("OnMoveFallingDown");
		model.rigidbody.Sleep();
		// Hands the body back to physics once the scripted fall is over.
		model.isUsingGravity = true;
		model.rigidbody.WakeUp();
	}
	/// <summary>
	/// Reached either when the fall hits the land height or from a hit through OnHitTargetStop;
	/// stopping the coroutine first keeps it from landing a second time.
	/// </summary>
	private void OnMoveAttackLanding()
	{
		// Reset Move Falling IEnumerator 
		StopMoveFallingDown();

		// Free AttackBox
		attackBox.Active = false;

		// Start Attack Effect
		ShowAttackEffect();
		PlaySFX("Heroes/02 Swordsman ATK");
		// Animations
		float endTime = model.PlayAnimation("SPAttackEnd");
		
		// AttackEnd waits for the end animation plus actionEndDelay.
		Invoke ("AttackEnd", endTime + actionEndDelay);
	}

	// General Falling
	private void StartFallingDownByForce()
	{
		Debug.Log ("============ Force Falling Down ===========");

		attackBox.onHitTarget = new TriggerBox.OnHitTargetDelegate(OnAttackHitTarget);

		Vector3 moveForce = new Vector3(0f, -10f, 0f);

		model.rigidbody.AddForce(moveForce, ForceMode.Impulse);

		RigidbodyConstraints tmpConstraints = model.rigidbody.constraints;

		StartCoroutine("OnFallingCheck");;
	}
	private IEnumerator OnFallingCheck()
	{
		// Predicts the next height by adding the current vertical speed to y and stops once that
		// falls to the land height or below.
		while(model.rigidbody.velocity.y + model.y > landPos.y)
		{
			Debug.Log ("SpeedY: " + model.rigidbody.velocity.y);
			Debug.Log ("model.y: " + model.y);
			Debug.Log ("PosY: " + model.rigidbody.velocity.y + model.y);
			Debug.Log ("LandY: " + landPos.y);
			Debug.Log ("Flag: " + (model.rigidbody.velocity.y + model.y > landPos.y));
			Debug.Log ("----------------In Range----------------");
			yield return null;
		}


		Debug.Log ("--------------------Out Ranged--------------");
		StopCoroutine("OnFallingCheck");
		model.y = landPos.y;
		model.rigidbody.Sleep();
		yield return null;
		OnForceAttackLanding();
	}
	private void OnForceAttackLanding()
	{
		// Reset Move Falling IEnumerator 
		StopCoroutine("OnFallingCheck");
		
		// Free AttackBox
		attackBox.Active = false;
		
		// Reset to 0 again in AttackEnd.
		model.rigidbody.drag = 0.5f;
		
		// Start Attack Effect
		ShowAttackEffect();
		PlaySFX("Heroes/02 Swordsman ATK");
		// Animations
		float endTime = model.PlayAnimation("SPAttackEnd");
		
		Invoke ("AttackEnd", endTime + actionEndDelay);
	}
	private void AddHitStop()
	{
		Debug.Log ("++++++++++++++++++++++++++");
		Vector3 moveForce = new Vector3(0f, 10f, 0f);
		
		model.rigidbody.AddForce(moveForce, ForceMode.Impulse);
	}
	private void ShowAttackEffect()
	{
		skillEffect = CreateSkillEffect();
		skillEffect.isGaint = model.isGaint;
		skillEffect.StartEffect(skillLevel);
	}

	private void OnAttackHitTarget(GameObject target, GameObject box)
	{
		string hitTag = target.tag;
		switch(hitTag)
		{
		case "ground":
		{
			// Only ground below the hero ends the fall; walls or ceilings touched on the way are
			// ignored.
			if(target.transform.position.y < model.y)
			{
				OnMoveAttackLanding();
			}
			
			break;
		}
		case "monster":
		{
			int outAtk = this.model.OnHitMonster(attackPoint, target, box.transform.position);

			OnMoveAttackLanding();

			CreateBurstEffect(model.bodyObject.transform.position);
			break;
		}
		case "weakpoint":
		{
			int outAtk = this.model.OnHitMonster(attackPoint, target, box.transform.position, true);
			
			OnMoveAttackLanding();

			CreateBurstEffect(model.bodyObject.transform.position);
			break;
		}
		case "item":
		{
			model.OnHitItem(target.gameObject);
			break;
		}
		case "trap":
		{
			model.OnHitItem(target.gameObject);
			break;
		}
		}
	}
	private void RecordHitTarget(GameObject target, GameObject box)
	{
		Vector3 hitPos = box.transform.position;
		switch(target.tag)
		{
		case "monster":
		{
			GameObject moObj = model.GetMonsterModelObject(target);
			if(moObj != null && !hitTargetLib.ContainsKey(moObj.name))
			{
				hitTargetLib[moObj.name] = new Hashtable();
				Hashtable hbm = hitTargetLib[moObj.name] as Hashtable;
				hbm["mo"] = moObj;
				hbm["moPos"] = hitPos;
			}
			
			break;
		}
		case "weakpoint":
		{
			GameObject moObj = model.GetMonsterModelObject(target);
			if(moObj != null)
			{
				if(!hitTargetLib.ContainsKey(moObj.name))
				{
					hitTargetLib[moObj.name] = new Hashtable();
				}
				Hashtable hbm = hitTargetLib[moObj.name] as Hashtable;
				if(!hbm.ContainsKey(hbm))
				{
					hbm["wp"] = target;
					hbm["wpPos"] = hitPos;
				}
			}
		
			break;
		}
		case "item":
		{
			model.OnHitItem(target);
			break;
		}
		case "trap":
		{
			break;
		}
		}
	}
	/// <summary>
	/// Applies damage once per recorded monster, using the weakpoint entry with the weakpoint flag
	/// when one exists and otherwise the body entry.
	/// </summary>
	private void CountAllTargetDamage()
	{
		foreach( DictionaryEntry entry in hitTargetLib)
		{
			Hashtable monsterHitBlock = entry.Value as Hashtable ;

			if(monsterHitBlock.ContainsKey("wp") &&  monsterHitBlock["wp"] != null)
			{
				GameObject woObj = monsterHitBlock["wp"] as GameObject;
				Vector3 hitPos = (Vector3)monsterHitBlock["wpPos"];
				model.OnHitMonster(attackPoint, woObj, hitPos, true);
				CreateBurstEffect(hitPos);
			}else if(monsterHitBlock.ContainsKey("mo") && monsterHitBlock["mo"] != null)
			{
				GameObject moObj = monsterHitBlock["mo"] as GameObject;
				Vector3 hitPos = (Vector3)monsterHitBlock["moPos"];
				model.OnHitMonster(attackPoint, moObj, hitPos, false);
				CreateBurstEffect(hitPos);
			}
		}
	}

	/// <summary>
	/// Active callback for the falling strike: ground, monster or weakpoint ends the fall, while
	/// items and traps are only collected and the fall goes on.
	/// </summary>
	private void OnAttackHitTargetSum(GameObject target, GameObject box)
	{
		string hitTag = target.tag;
		switch(hitTag)
		{
		case "ground":
		{
			OnHitTargetStop();
			break;
		}
		case "monster":
		{
			OnHitTargetStop();
			CreateBurstEffect(model.bodyObject.transform.position);
			break;
		}
		case "weakpoint":
		{
			OnHitTargetStop();
			CreateBurstEffect(model.bodyObject.transform.position);
			break;
		}
		case "item":
		{
			model.OnHitItem(target.gameObject);
			break;
		}
		case "trap":
		{
			model.OnHitItem(target.gameObject);
			break;
		}
		}
	}
	/// <summary>
	/// Records every active object currently in the box, using the box position as the hit point,
	/// then lands at once and leaves the damage to CountAllTargetDamage.
	/// </summary>
	private void OnHitTargetStop()
	{
		GameObject hitTarget;
		Vector3 hitPos = attackBox.transform.position;
		for (int i = 0, i_max = attackBox.hitTargetList.Count; i < i_max; i++)
		{
			hitTarget = attackBox.hitTargetList [i];
			if(hitTarget != null && hitTarget.activeSelf)
			{
				switch(hitTarget.tag)
				{
					case "weakpoint":
					{
						GameObject moObj = model.GetMonsterModelObject(hitTarget);
						if(moObj != null)
						{
							if(!hitTargetLib.ContainsKey(moObj.name))
							{
								hitTargetLib[moObj.name] = new Hashtable();
							}
							Hashtable hbm = hitTargetLib[moObj.name] as Hashtable;
							if(!hbm.ContainsKey(hbm))
							{
								hbm["wp"] = hitTarget;
								hbm["wpPos"] = hitPos;
							}
						}

						break;
					}
					case "monster":
					{
						GameObject moObj = model.GetMonsterModelObject(hitTarget);
						if(moObj != null)
						{
							if(!hitTargetLib.ContainsKey(moObj.name))
							{
								hitTargetLib[moObj.name] = new Hashtable();
							}
							Hashtable hbm = hitTargetLib[moObj.name] as Hashtable;
							if(!hbm.ContainsKey(hbm))
							{
								hbm["mo"] = hitTarget;
								hbm["moPos"] = hitPos;
							}
						}

						break;
					}
				}
			}
		}

		// Damage runs 0.05 s later, and only one call is ever queued at a time.
		if(!IsInvoking("CountAllTargetDamage"))
		{
			Invoke("CountAllTargetDamage", 0.05f);
		}

		OnMoveAttackLanding();
	}

	/// <summary>
	/// Asks the state watcher to rescan and stores its bottom line for the skill effect before
	/// returning the land position.
	/// </summary>
	private Vector3 GetLandPos()
	{
		model.stateWatcher.ScanAllLandPos();
		
		this.landBottomY = model.stateWatcher.bottomLine;

		return model.stateWatcher.GetLandPos();
	}
	/// <summary>
	/// Casts 100 units along the facing direction at height dy and returns at the first ground hit
	/// in the result array that is nearer than the default x, keeping a 0.24 margin. Example:
	/// facing right, default 5 and ground at 3 give 2.76.
	/// </summary>
	private float GetDashPosX(float dy, float defualtX)
	{
		float toX = defualtX;

		float dirVec = 100;
		Vector3 startPos = new Vector3( model.x, dy, model.z);
		
		RaycastHit[] hits = Physics.RaycastAll(startPos, new Vector3(bodyDir, 0, 0), dirVec);
		if (hits != null && hits.Length > 0)
		{
			for(int i = 0, i_max = hits.Length; i < i_max; i++)
			{
				RaycastHit hit = hits[i];
				string groundTag  = hit.transform.tag;

				if (groundTag == "ground") {
					if(bodyDir == -1)
					{
						float getLandX = (hit.point.x + 0.24f);
						if(getLandX > toX)
						{
							toX = getLandX;
							return toX;
						}
					}else if(bodyDir == 1)
					{
						float getLandX = (hit.point.x - 0.24f);
						if(getLandX < toX)
						{
							toX = getLandX;
							return toX;
						}
					}
				}
			}
		}	
		return toX;
	}
	private void AttackEnd()
	{
		// Clears any drag left by the force-landing path.
		model.rigidbody.drag = 0f;
		// Remove Collider
		attackBox.Active = false;

		if (onActionEnd != null) {
						onActionEnd();
				} else {
						Debug.Log ("Swordman can't find onActionEnd callback: " + gameObject.name);
				}
	}
}
