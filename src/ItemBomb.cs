/*
 * Bomb item: the first touch arms it, 0.4 seconds later it explodes, and 1.5 seconds after that it
 * destroys itself. While exploding, its hit box damages heroes and monsters with one damage value
 * rolled at Start.
 */
using UnityEngine;

public class ItemBomb : ItemModuleBase {

	BattleItemVO itemVO;

	BoxCollider boxCollider;
	float effectTime;
	
	TriggerBox attackBox;
	GameObject attackEffect;
	
	GameObject bodyObject;
	
	bool isTouched;

	int attackValue;
	
	float apFloat = .15f;

	// Use this for initialization
	void Start () {
		isTouched = false;
		effectTime = 1.5f;
		
		boxCollider = GetComponent<BoxCollider>();
		boxCollider.isTrigger = false;
		
		attackBox = transform.Find("HitBox").GetComponent<TriggerBox>();
		attackEffect = transform.Find("AttackEffect").gameObject;
		bodyObject = transform.Find("Body").gameObject;
		
		itemVO = GameConfig.GetBattleItemById(itemId);
		// Ap is scaled by a random factor between 0.85 and 1.15 and floored, e.g. Ap 100 × 1.149
		// gives 114; every target hit gets this same value.
		attackValue = Mathf.FloorToInt(itemVO.Ap * Random.Range(1-apFloat, 1+apFloat));
	}
	
	// 爆炸
	void StartExplosion() {
		// The solid collider is disabled and the rigidbody made kinematic, so the bomb stays put
		// while the hit box takes over.
		boxCollider.enabled = false;
		
		rigidbody.useGravity		= false;
		rigidbody.isKinematic		= true;
		rigidbody.Sleep();
		
		bodyObject.SetActive(false);
		
		attackBox.Active = true;
		attackBox.onHitTarget = OnHitTarget;
		
		attackEffect.SetActive(true);
		
		Invoke("OnAttackEnd", effectTime);
		
		model.PlaySFX("Monster/Boom");
	}
	
	void OnHitTarget(GameObject target, GameObject box) {
		
		Debug.Log(" Bomb Hit Target: " + target.name);
		
		// Only hero and monster tags take damage; other tags are logged and ignored.
		switch(target.tag) {
			case "hero":
				Hero hero = target.GetComponent<Hero>();
				Debug.Log(">>> Hit HERO: " + hero.name);
				
				AttackDamageVO vo = new AttackDamageVO();
				vo.hitValue = attackValue;
				vo.hitSourcePos = attackBox.transform.position;
				
				vo.hostObject = this.gameObject;
				
				hero.Hurt(vo);
				break;
			
			case "monster":
				Monster mm = BattleController.GetMonsterModel(target);
				Debug.Log(">>> Hit MONSTER: " + mm.name);
				
				AttackDamageVO attackVO = new AttackDamageVO();
				attackVO.hitValue = attackValue;
				attackVO.hitSourcePos = attackBox.transform.position;
				
				attackVO.hostObject = this.gameObject;
				attackVO.weakpoint = null;
				
				mm.Hurt(attackVO);
				break;
		}
	}
	
	void OnAttackEnd() {
		// Clearing the callback detaches OnHitTarget before the object is destroyed.
		attackBox.onHitTarget = null;
		attackBox.Active = false;
		attackEffect.SetActive(false);
		
		Destroy(this.gameObject);
	}
	
	// 碰到道具，開始爆炸
	override public void OnTouchItem(GameObject host) {
		// isTouched makes repeat touches no-ops; only the first schedules an explosion.
		if (isTouched == false) {
			isTouched = true;
			Invoke("StartExplosion", 0.4f);
		}
	}
}
