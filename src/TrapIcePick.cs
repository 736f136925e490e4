/*
 * Falling ice trap: the first touch shakes it, then it drops under gravity, and on landing it
 * shows its effect and damages what its hit box reaches for 1.5 seconds before destroying itself.
 * Damage is the item's Ap with no random spread.
 */
using UnityEngine;
using System.Collections;

public class TrapIcePick : ItemModuleBase
{
	BattleItemVO itemVO;

	BoxCollider boxCollider;

	float effectTime;
	
	TriggerBox attackBox;
	GameObject attackEffect;
	
	GameObject bodyObject;
	
	bool isFalling;
		
	// Use this for initialization
	void Start ()
	{
		isFalling 	= false;
		effectTime  = 1.5f;
		
		boxCollider = GetComponent<BoxCollider>();
		boxCollider.isTrigger = false;
				
		attackBox = transform.Find("HitBox").GetComponent<TriggerBox>();
		attackEffect = transform.Find("AttackEffect").gameObject;
		bodyObject = transform.Find("Body").gameObject;
		
		itemVO = GameConfig.GetBattleItemById(itemId);
	}
	
	/// <summary>
	/// Eight steps 0.04 seconds apart alternate +0.03 and -0.03 in x around the start position,
	/// about 0.32 seconds in all, then restore that position and schedule the fall one second
	/// later.
	/// </summary>
	System.Collections.IEnumerator OnShaking () {
		int i					= 0;
		int length				= 8;
		float shakeInterval		= 0.04f;
		
		float eachDeltaX		= 0.03f;
		int dir					= 1;
		
		Vector3 pos		= transform.position;

		while(i<length) {
			transform.position = pos + new Vector3(dir * eachDeltaX, 0, 0);
			dir *= -1;
			i++;
			yield return new WaitForSeconds(shakeInterval);
		}
		
		StopCoroutine("OnShaking");
		
		transform.position = pos;
		Invoke("StartFalling", 1.0f);
	}

	// 崩落
	void StartFalling() {
		// Becoming a trigger is what lets OnTriggerEnter detect landing.
		boxCollider.isTrigger = true;

		float x = boxCollider.size.x;
		float y = boxCollider.size.y;
		float z = boxCollider.size.z;

		// Shrinks the box to 80% width and 60% height, e.g. 1 by 1 becomes 0.8 by 0.6.
		boxCollider.size = new Vector3(x * 0.8f, y * 0.6f, z);

		rigidbody.isKinematic	= false;
		rigidbody.useGravity 	= true;
	}
	
	void OnTriggerEnter(Collider target) {
		// Any other tag passes through without landing.
		switch(target.tag) {
			case "ground":
			case "hero":
			case "monster":			
			case "bound":
				Debug.Log("==============> OnLand Over: " + target.name);
				OnLandOver();
				break;
		}
	}
	
	void OnLandOver() {
		// Disabling the collider stops further trigger events, so landing is handled once.
		boxCollider.enabled = false;
		
		rigidbody.useGravity		= false;
		rigidbody.isKinematic		= true;
		rigidbody.Sleep();
		
		bodyObject.SetActive(false);
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnHitTarget;
		
		attackEffect.SetActive(true);
				
		Invoke("OnAttackEnd", effectTime);
	}
	
	void OnAttackEnd() {
		attackBox.onHitTarget = null;
		attackBox.Active = false;
		attackEffect.SetActive(false);
		
		Destroy(this.gameObject);
	}
	
	void OnHitTarget(GameObject target, GameObject box) {
		
		Debug.Log(" Ice Pick Hit Target: " + target.name);
		
		switch(target.tag) {
			case "hero":
				Hero hero = target.GetComponent<Hero>();
				Debug.Log(">>> Hit HERO: " + hero.name);
				
				AttackDamageVO vo = new AttackDamageVO();
				// Unlike the bomb, the raw Ap is used for every hit.
				vo.hitValue = itemVO.Ap;
				vo.hitSourcePos = attackBox.transform.position;
				
				vo.hostObject = this.gameObject;

				hero.Hurt(vo);
				break;
				
			case "monster":
				Monster mm = BattleController.GetMonsterModel(target);
				Debug.Log(">>> Hit MONSTER: " + mm.name);
				
				AttackDamageVO attackVO = new AttackDamageVO();
				attackVO.hitValue = itemVO.Ap;
				attackVO.hitSourcePos = attackBox.transform.position;
				
				attackVO.hostObject = this.gameObject;
				attackVO.weakpoint = null;
				
				mm.Hurt(attackVO);
				break;
		}
	}

	// 碰到道具，開始崩塌
	override public void OnTouchItem(GameObject host) {
		// isFalling turns later touches into no-ops, so the shake starts once.
		if (isFalling == false) {
			StartCoroutine("OnShaking");	
			isFalling = true;
		}
	}
}
