/*
 * Models one battle monster on top of Role. The cfgMonsterVO setter copies level and HP/AP/DP from
 * config, or uses fixed fallback stats. Init, run from Unity's Start, adds the action and turn
 * state machines, weakpoints, state UI, scale, sounds and an optional flying module. Hurt is the
 * damage path: it interrupts an active turn, feeds weakpoint hits to MonsterWeakpoint, applies
 * defense, raises onLostHp and loads the Hurt or Die state, then updates the HP bar and floating
 * texts. Set rankNum before cfgMonsterVO, and cfgMonsterVO before Init runs, because each step
 * reads what the earlier one wrote.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Monster : Role
{
	#region Consts
	/// <summary>
	/// These are compared against monsterType; the chest value only affects isRare here, while
	/// chest behaviour comes from ChestMonsterIdList.
	/// </summary>
	public const string MONSTER_TYPE_NORMAL = "normal";
	public const string MONSTER_TYPE_ELITE  = "elite";
	public const string MONSTER_TYPE_BOSS   = "boss";
	public const string MONSTER_TYPE_CHEST  = "chest";

	/// <summary>
	/// 能力-攻擊力
	/// </summary>
	public const string ABILITY_AP = "ap";
	/// <summary>
	/// 能力-HP
	/// </summary>
	public const string ABILITY_HP = "hp";
	/// <summary>
	/// 能力-防禦
	/// </summary>
	public const string ABILITY_DP = "dp";
	/// <summary>
	/// 怪物等級最大值
	/// </summary>
	public const int LEVEL_MAX = 200;
	/// <summary>
	/// 擊倒稀有怪物會掉落的硬幣數
	/// </summary>
	public const int DropCoinNum_RareMonster = 8;
	/// <summary>
	/// 破壞寶箱怪物會掉落的硬幣數
	/// </summary>
	public const int DropCoinNum_ChestMonster = 8;
	#endregion

	public int monsterId;
	public string monsterType;
	public bool isBoss;
	public bool isChest;
	public bool isTough;
	public bool isRare;

	public bool useScanner;

	public GameObject effectsLayer;

	/// <summary>
	/// Rank passed to CfgMonsterVO.InitRankProperty when cfgMonsterVO is assigned, so it must
	/// already hold its value at that moment.
	/// </summary>
	public int rankNum;

	#region M3R3_2 怪物兩波
	/// <summary>
	/// Raised by Hurt with the HP actually removed, which on the killing blow is capped at the HP
	/// that was left.
	/// </summary>
	public delegate void OnLostHpDelegate(int lostHp, bool isHitWeakpoint, Monster monster);
	public OnLostHpDelegate onLostHp;
	#endregion

	private CfgMonsterVO _cfgMonsterVO;

	public MonsterActFSM actFSM;
	public UnitTurnFSM turnFSM;

	private GameObject _bodyObject;
	public TriggerBox attackBox;
	/// <summary>
	/// Last damage record passed to Hurt; its hitValue is the number the floating hit text shows.
	/// </summary>
	public AttackDamageVO damageVo;
	
	public UnitAttackModuleBase attackModule;

	public SpecSetting specSetting;
	public List<int> bossActionList;
	public MonsterWeakpoint wpModule;
	public BattleDropItemVO dropItemVO;

	public UnitStateUI stateUI;
	/// <summary>
	/// UINode height divided by the body's initial x scale, so SetScale can keep the HP bar at the
	/// same height relative to the body.
	/// </summary>
	private float stateUIDefaultHeight;

	private GameObject uiNode;

	#region Events
	public delegate void OnDropItemDelegate(Monster monster);
	/** 怪物死亡掉落偵測 */
	public OnDropItemDelegate onDropItem;

	
	public delegate void OnBossDeadDelegate(Monster monster, float time);
	/** Boss怪死亡 */
	public OnBossDeadDelegate onBossDead;

	public delegate void OnCameraEventHandler(BattleController.CameraEvent type, Hashtable param);
	/// <summary>
	/// 攝影機effect
	/// </summary>
	public OnCameraEventHandler onCameraEvent;

	public delegate void OnSetSceneEffectHandler(BattleController.SceneEffect effect, GameObject target = null, Hashtable param = null);
	/**
	 * 場景特效
	 */
	public OnSetSceneEffectHandler onSetSceneEffect;
	#endregion

	/// <summary>
	/// Monster ids that Init marks as chests; a chest loses exactly 1 HP per hit whatever the
	/// damage.
	/// </summary>
	private static List<int> ChestMonsterIdList = new List<int>() {
		3109,
		3110,
		3111
	};

	public CfgMonsterVO cfgMonsterVO{
		get{
			return _cfgMonsterVO;
		}
		// Without GameConfig.monsterLevelList the monster gets fixed fallback stats: 50 HP, 10
		// attack, 0 defense and the normal type; otherwise the rank is applied to the config
		// object before its HP, AP and DP are read.
		set{
			_cfgMonsterVO = value;
			monsterId = _cfgMonsterVO.MonsterId;
			level     = _cfgMonsterVO.Level;

			if(GameConfig.monsterLevelList != null)
			{
				_cfgMonsterVO.InitRankProperty( rankNum );

				totalHp 	  = remainingHp = _cfgMonsterVO.HP;
				attackValue   = _cfgMonsterVO.AP;
				defenseValue  = _cfgMonsterVO.DP;

				monsterType = GameConfig.GetMonsterById( monsterId ).MonsterType;
				
			} else {
				totalHp 	  = remainingHp = 50;
				attackValue   = 10;
				defenseValue  = 0;
				monsterType   = MONSTER_TYPE_NORMAL;
			}
		}
	}

	public GameObject bodyObject {
		get {
			if(_bodyObject == null)
			{
				// Looked up once on first access and cached afterwards; this needs a direct child
				// named Body.
				_bodyObject = gameObject.transform.Find( "Body" ).gameObject;			
			}

			return _bodyObject;
		}
	}
	
	private GameObject weakpointHodler;
	private Dictionary<string, WeakpointMark> wpMarkDic;

	/**
	 * [LOGIC] 怪物受傷
	 */
	public int Hurt(AttackDamageVO dmg){
		// Hurt returns the HP left after the hit, or -1 when the hit is ignored; in the editor a
		// hit only plays the Hurt state and leaves HP untouched.
		if(Config.isEditor)
		{
			actFSM.OnLoadState( (int)MonsterActFSM.States.Hurt );
			return -1;
		}

		// A monster already in Die ignores the hit; one hit while searching or attacking has its
		// running turn forced to End, cutting its action short.
		switch(actFSM.currentState)
		{
		case MonsterActFSM.States.Die:
			
			return -1;

		case MonsterActFSM.States.Search:
		case MonsterActFSM.States.Attack:
			
			if(turnFSM.CurrentState == UnitTurnFSM.States.Start)
			{
				turnFSM.CurrentState = UnitTurnFSM.States.End;
			}

			break;
		} 

		bool hitWeakpoint = false;
		damageVo = dmg;

		int hitValue = dmg.hitValue;
		int lostHp   = 0;

		#region M3R3_2 怪物兩波
		// A weakpoint hit is reported to MonsterWeakpoint with the raw hitValue, before defense;
		// when that reports the weakpoint destroyed, the mark with the weakpoint object's name is
		// disabled so ShowAllWeakpointMark no longer shows it.
		if(damageVo.weakpoint != null)
		{
			hitWeakpoint = true;
			
			if(wpModule != null)
			{
				bool destroyed = wpModule.OnHitWeakpoint(dmg.weakpoint, hitValue);

				if(destroyed)
				{
					WeakpointMark mark = FindWeakpointMarkByName(dmg.weakpoint.name);

					if(mark != null)
					{
						mark.isEnabled = false;
					}
				}
			}
		}
		#endregion
		
		if(isChest){
			// 寶箱怪物一律扣1血
			hitValue = 1;
			
			damageVo.hitValue = 1;
			
		} else {
			// Defense is subtracted only when the hit exceeds it: 30 against 10 removes 20, while
			// 5 or 10 against 10 removes 1. Only this floor case and the chest case rewrite
			// damageVo.hitValue, so otherwise the floating number shows the value before defense.
			if(hitValue > defenseValue)
			{
				hitValue -= defenseValue;
			} else {
				hitValue = 1;
				
				damageVo.hitValue = 1;
			}
		}

		// At 0 HP outside the Die state the hit changes nothing and 0 is returned.
		if(remainingHp > 0)
		{
			if(remainingHp - hitValue > 0)
			{
				remainingHp -= hitValue;

				lostHp = hitValue;

				#region M3R3_2 怪物兩波
				if(onLostHp != null)
				{
					onLostHp(lostHp, hitWeakpoint, this);
				}
				#endregion

				actFSM.OnLoadState( (int)MonsterActFSM.States.Hurt );
			} else {
				// The killing hit records only the HP that was left; a 40 hit on 15 HP reports 15.
				// It then stops the attack module and returns the turn to Standby before loading
				// Die.
				lostHp = remainingHp;
				remainingHp = 0;
				
				Debug.Log(">>>>>>>>>>>>[" + gameObject.name + "] Last Demage: " + lostHp);

				#region M3R3_2 怪物兩波
				if(onLostHp != null)
				{
					onLostHp(lostHp, hitWeakpoint, this);
				}
				#endregion
				
				if(attackModule != null)
				{
					attackModule.Active = false;
				}
				
				turnFSM.CurrentState = UnitTurnFSM.States.Standby;
				actFSM.OnLoadState( (int)MonsterActFSM.States.Die );
			}
			
			// Bar fraction is remaining over total, e.g. 30 of 120 HP gives 0.25; the bar and hit
			// number appear only while showState is on, but the weakpoint text below shows
			// regardless.
			if(showState && stateUI != null)
			{
				float scale = (float)remainingHp / (float)totalHp;
				
				stateUI.SetHP( scale ) ;
				stateUI.Show();
				
				ShowHitNumText(damageVo);
			}
			
			if(hitWeakpoint)
			{
				ShowWeakpointText(damageVo.weakpoint.transform.position);
			}
		}
		
		return remainingHp;
	}

	/**
	 * [LOGIC] 怪物回血
	 */
	public void Heal(int value){
	}

	/**
	 * 開打
	 */
	public void Attack(){
		// The turn is marked Start before the action state loads; Hurt checks this state to cut a
		// turn short.
		turnFSM.CurrentState = UnitTurnFSM.States.Start;
		// A locked monster attacks as it faces; the others first turn to the nearest hero (Search).
		if( specSetting.lockDirection ){
			actFSM.OnLoadState( (int)MonsterActFSM.States.Attack );	
		} else {
			actFSM.OnLoadState( (int)MonsterActFSM.States.Search );	
		}

	}

	/**
	 * [VIEW] 取Animation
	 */
	public new Animation GetAnimation(){
		return bodyObject.animation;
	}
	
	public string currntAnimName = string.Empty;

	/**
	 * [VIEW] 播Animation
	 * @return 傳回秒數
	 */
	public float PlayAnimation(string name, float speed){
		// Returns the clip length in seconds, not scaled by speed, or 0 when the body, its
		// Animation or the named clip is missing; a found clip is played after stopping all others
		// and remembered in currntAnimName.
		Debug.Log("CurAnimation: " + currntAnimName);

		if( bodyObject == null ){
			
			return 0;
		}

		if( bodyObject.animation == null ){
			
			return 0;
		}
		
		AnimationState clip = bodyObject.animation[ name ];

		if((AnimationState)clip != null)
		{
			bodyObject.animation.Stop();
			bodyObject.animation.Play(name, PlayMode.StopAll);
			currntAnimName = name;
			clip.speed = speed;

			return clip.length;
		} else {
			return 0;
		}
	}
	public float PlayAnimation(string name){
		return PlayAnimation(name, 1f);
	}

	public string ANIM_CLIP_IDLE = "Idle";
	public string ANIM_CLIP_ATTACK = "Attack";
	public string ANIM_CLIP_HURT = "Hurt";
	public string ANIM_CLIP_DIE = "Die";

	/**
	 * [VIEW] 讓怪物角色原地轉身
	 */
	public void SetBodyDirection( Role.Direction dir ){
		// Front and Back leave the rotation at 0; Left and Right use the angles Init copies from
		// SpecSetting.
		direction = dir;
		float rote = 0;
		
		switch(dir)
		{
		case Role.Direction.Left:
			rote = BodyLeftRotationY;
			break;
		case Role.Direction.Right:
			rote = BodyRightRotationY;
			break;
		}
		
		SetBodyRotation(rote);
	}

	public void SetBodyRotation(float rote){
		bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, rote, 0f));
	}

	/// <summary>
	/// Defaults only until Init replaces them with SpecSetting.LeftAngle and RightAngle.
	/// </summary>
	public float BodyLeftRotationY = 270.0f;
	public float BodyRightRotationY = 90.0f;

	/**
	 * 播放 SFX
	 */
	public void PlaySFX(string name){
		AudioController.Instance.AddSound(name);
	}
	public void PlaySFX(string name, float delay){
		AudioController.Instance.AddSound(name, delay);
	}
	public void PlayLoopSFX(string name, float duration){
		AudioController.Instance.AddSound(name, true, 0, duration);
	}
	public void StartBeatSound(string path, float interval = 5.5f, float duration = 0f){
		// A coroutine started by name takes one argument, so path and interval travel together in
		// a Hashtable.
		Hashtable ht = new Hashtable();
		ht["path"] = path;
		ht["interval"] = interval;
		// Starting by name lets StopCoroutine("OnBeating") stop it, and stopping first keeps a
		// single beat loop. A duration of 0 or less loops until StopBeatSound or Role's cleanup
		// runs.
		StopCoroutine("OnBeating");
		StartCoroutine("OnBeating", ht);

		if(duration > 0){
			Invoke("StopBeatSound", duration);
		}

	}

	public void StopBeatSound(){
		// Also cancels a pending timed stop, so an older duration cannot cut a later beat loop
		// short.
		if(IsInvoking("StopBeatSound"))
		{
			CancelInvoke("StopBeatSound");
		}

		StopCoroutine("OnBeating");
	}

	/**
	 * 心跳聲
	 */
	IEnumerator OnBeating(Hashtable arg){
		// Plays at once and then every interval seconds without end; interval was stored as a
		// float, so the unboxing cast holds.
		string path   = arg["path"].ToString();
		float interval = (float)arg["interval"];

		while (true) {
			PlaySFX(path);
			yield return new WaitForSeconds(interval);
		}
	}

	#region Monster.Hero.Weapon相剋
	/// <summary>
	/// Damages a hero struck by this monster; non-heroes, dead heroes and heroes that are not
	/// action units are skipped.
	/// </summary>
	public void OnHitHero(int ap, GameObject target, Vector3 hitPos){
		Hero h = target.GetComponent<Hero>();
		
		if (h == null) return;
		if (h.remainingHp <= 0) return;
		if (!h.isActionUnit) return;
		
		// Attack varies by up to plus or minus apFloating, which Init sets to 0.1, is at least 1
		// and is rounded up: ap 10 with a roll of 0.05 gives 10.5, so 11; ap 0 gives 1.
		int hitValue = Mathf.CeilToInt(Mathf.Max(1, ap * (1 + Random.Range(-apFloating, apFloating))));
		
		AttackDamageVO vo = new AttackDamageVO();
		vo.hitValue = hitValue;
		vo.hostObject = gameObject;
		vo.hitSourcePos = hitPos;
		
		h.Hurt(vo);
	}
	#endregion

	public void DisableAllColliders(){
		// Null entries are skipped; weakpoint objects are switched off along with the colliders.
		foreach(GameObject o in specSetting.Colliders){
			if( o != null )
			{
				o.SetActive( false );
			}
		}

		foreach(GameObject o in specSetting.Weakpoints){
			if( o != null )
			{
				o.SetActive( false );
			}
		}
	}
	
	public void SetScale(float scale){
		// Rare monsters are drawn at 60%, so scale 1.5 becomes 0.9. The UINode then moves to
		// stateUIDefaultHeight times that final scale, e.g. default 2 at 0.9 puts it at y 1.8,
		// keeping x and z.
		float SCA = scale;

		if(isRare)
		{
			SCA = scale * 0.6f;
		}

		bodyObject.transform.localScale = Vector3.one * SCA;

		#region stateUI
		if(stateUI != null)
		{
			float x = uiNode.transform.localPosition.x;
			float y = stateUIDefaultHeight * SCA;
			float z = uiNode.transform.localPosition.z;
			
			uiNode.transform.localPosition = new Vector3(x, y, z);
		}
		#endregion
	}
	
	public void SetScale(double scale){
		SetScale( (float)scale );
	}

	public void ShowStateUI(float stayTime)
	{
		// A positive stayTime uses the timed Show and 0 or less the plain Show; elite and boss
		// monsters also reveal their live weakpoint marks.
		if(stayTime > 0)
		{
			stateUI.Show( stayTime );
		} else {
			stateUI.Show();
		}

		if(monsterType == MONSTER_TYPE_ELITE || monsterType == MONSTER_TYPE_BOSS)
		{
			ShowAllWeakpointMark();
		}
	}
	
	public void ShowStateUI()
	{
		ShowStateUI( 0 );
	}
	
	public void HideStateUI()
	{
		if(stateUI != null)
		{
			stateUI.Hide();
		} else {
			Debug.Log("----Can't Find StateUI !!!");
		}

		// Elite and boss monsters hide their weakpoint marks together with the bar.
		if(monsterType == MONSTER_TYPE_ELITE || monsterType == MONSTER_TYPE_BOSS)
		{
			HideAllWeakpointMark();
		}
	}
	
	/// <summary>
	/// When false, Init hides the bar at spawn and Hurt skips the bar and hit numbers.
	/// </summary>
	public bool showState = true;

	#region 弱點標記相關
	private void InitWeakpointMark()
	{
		// Marks live under one holder child at the monster's origin, one per SpecSetting
		// weakpoint, keyed by the weakpoint's name, so a repeated name makes Dictionary.Add throw.
		// Each mark sits at its weakpoint's x/y offset from the monster with z -3.
		weakpointHodler = new GameObject("WeakpointHolder");

		weakpointHodler.transform.parent = gameObject.transform;
		weakpointHodler.transform.localPosition = Vector3.zero;

		wpMarkDic = new Dictionary<string, WeakpointMark>();

		foreach(GameObject o in specSetting.Weakpoints)
		{
			Vector3 pos = o.transform.position - gameObject.transform.position;

			GameObject markObj = BattleResourceManager.Instance.CreateMonsterWeakpointMark();

			WeakpointMark mark = markObj.GetComponent<WeakpointMark>();
			mark.name = o.name;
			mark.isEnabled = true;
			mark.targetWPObject = o;

			mark.transform.parent = weakpointHodler.transform;
			mark.transform.localPosition = new Vector3(pos.x, pos.y, -3);
			
			wpMarkDic.Add( o.name, mark );
		}
	}

	private void ShowAllWeakpointMark()
	{
		// Offsets are recomputed from current world positions on each show; marks disabled by
		// Hurt, or whose weakpoint object is missing or inactive, are left untouched.
		foreach(KeyValuePair<string, WeakpointMark> pair in wpMarkDic)
		{
			WeakpointMark mark = pair.Value;
			GameObject wp = mark.targetWPObject;
			
			if( mark.isEnabled && wp != null && wp.activeSelf )
			{
				Vector3 pos = wp.transform.position - gameObject.transform.position;
				
				mark.transform.localPosition = new Vector3(pos.x, pos.y, -3);
				
				mark.Active = true;
			}
		}
	}
	
	private void HideAllWeakpointMark()
	{
		// wpMarkDic exists only after InitWeakpointMark has run for an elite or boss.
		if(wpMarkDic != null && wpMarkDic.Count > 0)
		{
			foreach(KeyValuePair<string, WeakpointMark> pair in wpMarkDic)
			{
				WeakpointMark mark = pair.Value;
				
				mark.Active = false;
			}
		}
	}
	
	private WeakpointMark FindWeakpointMarkByName(string name)
	{
		if(wpMarkDic.ContainsKey(name))
		{
			return wpMarkDic[name];
		}
		
		return null;
	}
	#endregion

	private void InitMonsterSpecSFX(){
		// Overrides SpecSetting's hurt and death sound paths for the listed id groups; any other
		// id keeps the prefab's values. In the 3112 to 3114 group only 3114 also gets the death
		// sound.
		switch(monsterId)
		{
		case 3025:
		case 3026:
		case 3027:
			specSetting.hurtSFX = "Monster/A1 Dinosaur hurt";
			specSetting.deathSFX = "Monster/A1 Dinosaur death";
			break;
		case 3052:
		case 3053:
		case 3054:
			specSetting.hurtSFX = "Monster/A2 Monkfish hurt";
			specSetting.deathSFX = "Monster/A2 Monkfish death";
			break;
		case 3079:
		case 3080:
		case 3081:
			specSetting.deathSFX = "Monster/A3 Cactus death";
			specSetting.hurtSFX = "Monster/A3 Cactus hurt";
			break;
		case 3106:
		case 3107:
		case 3108:
			specSetting.hurtSFX = "Monster/A4 Bear hurt";
			specSetting.deathSFX = "Monster/A4 Bear death";
			break;
		case 3112:
		case 3113:
		case 3114:
			specSetting.hurtSFX = "Monster/E2 Lizard hurt";
			if ( monsterId == 3114 )
				specSetting.deathSFX = "Monster/E2 Lizard death";
			break;
		case 3142:
		case 3143:
		case 3144:
			specSetting.hurtSFX = "Monster/A5 BigMouth hurt";
			specSetting.deathSFX = "Monster/A5 BigMouth death";
			break;
		case 3145:
		case 3146:
		case 3147:
			specSetting.hurtSFX = "Monster/E3 Alpaca Hurt";
			specSetting.deathSFX = "Monster/E3 Alpaca Death";
			break;
		case 3148:
		case 3149:
		case 3150:
			specSetting.hurtSFX = "Monster/E303 BOSS Hurt";
			specSetting.deathSFX = "Monster/E303 BOSS Death";
			break;
		case 3151:
		case 3152:
		case 3153:
			specSetting.hurtSFX = "Monster/E304 Turtle Hurt";
			specSetting.deathSFX = "Monster/E304 Turtle Death";
			break;
		}
	}

	public MonsterFlyingModule flyingModule;

	private MonsterFlyingModule GetFlyingModule()
	{
		// Adds a new MonsterFlyingModule on each call and points it back at this monster; Init
		// calls it once when isFlyingMonster is true.
		MonsterFlyingModule o = gameObject.AddComponent<MonsterFlyingModule>();
		o.model = this;

		return o;
	}

	public bool isFlyingMonster{
		get{
			switch(monsterId)
			{
			case 3061:
			case 3062:
			case 3063:
			case 3064:
			case 3065:
			case 3066:
			case 3067:
			case 3068:
			case 3069:
			case 3070:
			case 3071:
			case 3072:
			case 3007:
			case 3008:
			case 3009:
			case 3010:
			case 3011:
			case 3012:
			case 3124:
			case 3125:
			case 3126:
			case 3127:
			case 3128:
			case 3129:
				return true;
				
			default:
				return false;
			}
		}
	}

	/// <summary>
	/// Counts hit numbers shown close together so they can be stacked; reset by
	/// ClearHurtTextPosTemp.
	/// </summary>
	private int hurtTextIndex = 0;
	private float hurtTextPosIncY = 0.6f;
	private void ShowHitNumText(AttackDamageVO dmgVo)
	{
		// Each rapid hit is raised 0.6 per earlier one: the third hit in the window sits 1.2 above
		// the base, which is 0.6 above the monster or, for bosses, the hit source position. x
		// jitters by up to 1 either way.
		float x = this.x + Random.Range(-1f, 1f);
		float y = this.y + 0.6f + hurtTextIndex * hurtTextPosIncY;

		if(isBoss)
		{
			x = dmgVo.hitSourcePos.x + Random.Range(-1f, 1f);
			y = dmgVo.hitSourcePos.y + hurtTextIndex * hurtTextPosIncY;
		}

		Vector3 pos = new Vector3(x, y, 0);

		// The text is taken from BattleResourceManager and handed to SaveHitNumText when its
		// action ends.
		SceneText st = BattleResourceManager.Instance.GetHitNumText();
		st.onActionEnd = BattleResourceManager.Instance.SaveHitNumText;
		st.Parent = effectsLayer.transform;
		st.SetPosition(pos);
		st.SetColor(SceneText.TextColor.White);
		st.ShowAniamtion();
		st.text = "-" + dmgVo.hitValue;

		hurtTextIndex++;

		// Restarting the timer means the stack resets 0.5 s after the last hit, not the first.
		if(IsInvoking("ClearHurtTextPosTemp"))
		{
			CancelInvoke("ClearHurtTextPosTemp");
		}

		Invoke("ClearHurtTextPosTemp", 0.5f);
	}

	private void ClearHurtTextPosTemp(){
		hurtTextIndex = 0;
	}
	
	private void ShowWeakpointText(Vector3 wpPos)
	{
		float x = wpPos.x + Random.Range(-0.5f, 0.5f);
		float y = wpPos.y + Random.Range(0f, 0.5f);
		float z = -20f;

		CriticalWord cw = BattleResourceManager.Instance.GetCriticalWord();
		cw.onActionEnd = BattleResourceManager.Instance.SaveCriticalWord;
		cw.transform.parent = effectsLayer.transform;
		cw.SetPosition(new Vector3(x, y, z));
		cw.Active = true;
		cw.ShowAnimation();
	}

	public MonsterActFSM.States GetState(){
		return actFSM.currentState;
	}
	
	public void SetState(MonsterActFSM.States state){
		actFSM.OnLoadState( (int)state );
	}

	public void SetSceneEffect(BattleController.SceneEffect effect)
	{
		// With no listener nothing happens; Slow, Flash and Shake pass no target, FullView passes
		// this monster, and other effects are ignored.
		if(onSetSceneEffect == null)
		{
			return;
		}

		switch(effect)
		{
		case BattleController.SceneEffect.Slow:
		case BattleController.SceneEffect.Flash:
		case BattleController.SceneEffect.Shake:

			onSetSceneEffect(effect);
			break;

		case BattleController.SceneEffect.FullView:

			onSetSceneEffect(effect, this.gameObject);
			break;
		}
	}
	#region 釋放怪物角色
	public void Dispose()
	{
		// Destroys the UI node, clears every event so no listener is called afterwards, disposes
		// the attack module and destroys its GameObject, then destroys the monster, whose
		// Role.OnDestroy stops coroutines and invokes.
		Destroy(uiNode);

		effectsLayer = null;
		uiNode = null;

		onDropItem = null;
		onLostHp = null;
		onBossDead = null;
		onSetSceneEffect = null;
		onCameraEvent = null;

		if(attackModule != null)
		{
			attackModule.Dispose();
			
			Destroy(attackModule.gameObject);
			
			attackModule = null;
		}

		Destroy(gameObject);
	}
	#endregion

	#region UNITY methods
	void Start()
	{
		Init();
	}
	
	public override void Init ()
	{
		// Stats and monsterType must already come from cfgMonsterVO, and the UINode height is
		// measured below before SetScale changes the body's scale.
		base.Init();
		#region 初始化角色
		
		actFSM  = gameObject.AddComponent<MonsterActFSM>();
		turnFSM = gameObject.AddComponent<UnitTurnFSM>();

		turnFSM.onTurnEnd = OnUnitTurnEndCallback;

		gameObject.tag = "monster";
		
		apFloating = 0.1f;
		
		// Uses the default left angle; SetBodyDirection at the end reapplies left facing with
		// SpecSetting's angle.
		bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(0, BodyLeftRotationY, 0));
		
		specSetting = gameObject.GetComponent<SpecSetting>();

		BodyLeftRotationY = specSetting.LeftAngle;
		BodyRightRotationY = specSetting.RightAngle;
		
		// Normal monsters switch weakpoints off; elite and boss keep them and set isBoss; only
		// bosses get a MonsterWeakpoint module, initialised with total HP.
		switch(monsterType)
		{
		case MONSTER_TYPE_NORMAL:
			
			SetWeakPoint(false);
			
			isBoss = false;
			
			break;
			
		case MONSTER_TYPE_ELITE:
			
			SetWeakPoint( true );
			
			isBoss = true;
			
			break;
			
		case MONSTER_TYPE_BOSS:
			
			SetWeakPoint( true );
			
			wpModule = gameObject.GetComponent<MonsterWeakpoint>();
			wpModule.Init(totalHp);
			
			isBoss = true;
			
			break;
		}
			
		//初始化寶箱怪物
		isChest = false;

		// Chest status comes from the id list, not from monsterType.
		if(ChestMonsterIdList.Contains(monsterId))
		{
			isChest = true;
		}
		
		string stateMsg = "Lv." + level;
		
		uiNode = gameObject.transform.Find( "UINode" ).gameObject;

		float bodyScale = bodyObject.transform.localScale.x;
		// E.g. UINode y 3 with body scale 1.5 gives a default height of 2.
		stateUIDefaultHeight = uiNode.transform.localPosition.y / bodyScale;

		GameObject ui = null;
		
		// Bosses load a separate state UI prefab; either is placed at z -2 under UINode.
		if(monsterType == MONSTER_TYPE_BOSS)
		{
			ui = ResourceLoader.Instance.Get("Character/Base/BossStateUI");
		} else {
			ui = ResourceLoader.Instance.Get("Character/Base/UnitStateUI");
		}
		ui.transform.parent = uiNode.transform;
		ui.transform.localPosition = new Vector3(0, 0, -2f);
		ui.name = "StateUI";
		stateUI = ui.GetComponent<UnitStateUI>();
		
		stateUI.SetTitleText( stateMsg );
		stateUI.SetHP( (float)remainingHp / (float)totalHp );
		
		if(isTough)
		{
			stateUI.SetTitleColor(Color.red);
		}
		
		//稀有怪
		if(cfgMonsterVO != null)
		{
			isRare = cfgMonsterVO.IsRareMonster;
		}
		
		// Rarity from config is cleared for chest, elite and boss types; elite and boss also build
		// their weakpoint marks and keep them hidden until ShowStateUI.
		switch(monsterType)
		{
		case MONSTER_TYPE_CHEST:
			isRare = false;

			break;

		case MONSTER_TYPE_ELITE:
		case MONSTER_TYPE_BOSS:
			
			isRare = false;

			stateUI.isBossMonster = true;
			
			InitWeakpointMark();
			
			HideAllWeakpointMark();
			
			break;
		}
		
		stateUI.isRareMonster = isRare;
		
		SetScale( cfgMonsterVO.Scale );
		
		// With showState on, the bar shows for 5 seconds at spawn.
		if( showState ) {
			stateUI.Show( 5.0f );
		} else {
			stateUI.Hide();
		}
		
		InitMonsterSpecSFX();
		
		if(isFlyingMonster)
		{
			flyingModule = GetFlyingModule();
		}

		#endregion
		
		SetBodyDirection( Role.Direction.Left );
	}

	private void SetWeakPoint(bool active){
		if(specSetting != null){
			foreach(GameObject o in specSetting.Weakpoints){
				o.SetActive(active);
			}
		}
	}

	private void OnUnitTurnEndCallback(GameObject target){
		// Forwards the turn machine's end of turn to Role.onActionEnd listeners.
		if(onActionEnd != null)
		{
			onActionEnd(target);
		}
	}
	#endregion
}
