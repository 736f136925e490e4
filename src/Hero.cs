/*
 * Hero is a Unity battle-unit component. Init attaches its own act and turn state machines, a
 * state watcher, a force manager and a state UI under the "UINode" child, and Start calls Init
 * unless it has already run. Damage comes in through Hurt, which lowers remainingHp, switches the
 * act state to Hurt or Die, refreshes the HP bar and raises onHeroHpChange. Damage goes out
 * through OnHitMonster, which scales ap by the weak-point and giant multipliers and calls
 * Monster.Hurt. Launches go through GetLaunchForce; FlyingPause and FlyingResume freeze and
 * relaunch the body, and MoveToLaunchPos tweens it sideways with a timeout fallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hero Object
/// </summary>
public class Hero : Role
{
    /// <summary>
    /// Callback signatures for the public fields below; every place in this class that raises one
    /// of these fields checks it for null first.
    /// </summary>
    public delegate void OnGetItemDelegate(GameObject target, Hero hero);
    public delegate void OnHeroHpChangeDelegate(Hero hero);
    public delegate void OnHeroDeadDelegate(Hero hero);
    public delegate void OnFlyingDelegate();
    public delegate void OnSetSceneEffectHandler(BattleController.SceneEffect effect, GameObject target = null, Hashtable param = null);
    public delegate void OnCameraEventHandler(BattleController.CameraEvent type, Hashtable param);
    public delegate void OnFirstSPAttackHandler(Hero hero);

    /// <summary>
    /// Read by Hurt and Heal after the HP bar is updated: Off calls stateUI.Show(), KeepShow calls
    /// stateUI.Show(false), and KeepHide skips showing altogether.
    /// </summary>
    public enum StateUILock
    {
        Off,
        KeepShow,
        KeepHide
    }

    public delegate void OnStopFlyingHandler();
    /// <summary>
    /// Hero mass Addition rate
    /// </summary>
    public const float MassAdditionRate = 1.0f;

    /// <summary>
    /// Hero body width
    /// </summary>
    public const float HERO_BODY_WIDTH = 0.4f;

    /// <summary>
    /// Hero body height
    /// </summary>
    public const float HERO_BODY_HEIGHT = 0.6f;

    /// <summary>
    /// The default Drag
    /// </summary>
    public const float COMMON_DRAG = 2f;

    /// <summary>
    /// The hurting drag
    /// </summary>
    public const float HURT_DRAG = 10f;

    /// <summary>
    /// Body left rotation Y
    /// </summary>
    public const float BodyLeftRotationY = 90;

    /// <summary>
    /// Body right rotation Y
    /// </summary>
    public const float BodyRightRotationY = 270;

    /// <summary>
    /// Weakpoint damage rate
    /// </summary>
    public const float WeakpointDamageRate = 3.0f;

    /// <summary>
    /// Giant damage rate
    /// </summary>
    public const float GiantDamageRate = 1.5f;

    /// <summary>
    /// The giant extends size rate
    /// </summary>
    public const float GiantExtendsSize = 1.8f;

    /// <summary>
    /// The index of the hero
    /// </summary>
    public int heroIndex;
    /// <summary>
    /// The synthetic ID of the skin
    /// </summary>
    public int heroId;

    /// <summary>
    /// The hero's name
    /// </summary>
    public string heroName = string.Empty;


    /// <summary>
    /// Set at the end of Init; Start checks it so that an Init already called by the owner is not
    /// repeated, which would add a second set of components.
    /// </summary>
    private bool initFlag = false;

    public float hitProtectTime = 0.2f;

    private bool _isUsingGravity = false;
    /// <summary>
    /// The setter keeps rigidbody.useGravity and isKinematic opposite. True hands the body to
    /// physics; false makes it kinematic with no gravity, so tweens and direct position changes are
    /// not fought by the physics step.
    /// </summary>
    public bool isUsingGravity
    {
        get { return _isUsingGravity; }
        set
        {
            _isUsingGravity = value;
            rigidbody.useGravity = _isUsingGravity;
            rigidbody.isKinematic = !_isUsingGravity;
        }
    }

    /// <summary>
    /// Hit target
    /// </summary>
    public GameObject hitTarget;

    /// <summary>
    /// Scan target
    /// </summary>
    public GameObject scanTarget;

    /// <summary>
    /// The attack box.
    /// </summary>
    public TriggerBox attackBox;

    /// <summary>
    /// Body object.
    /// </summary>
    public GameObject bodyObject;

    /// <summary>
    /// The damage vo.
    /// </summary>
    public AttackDamageVO damageVo;


    /// <summary>
    /// The weapon transform list.
    /// </summary>
    public List<Transform> weaponTransformList;

    /// <summary>
    /// The effects layer.
    /// </summary>
    public GameObject effectsLayer;

	/// <summary>
	/// The sp attack is enabled
	/// </summary>
	public bool spAttackEnabled = true;

    /// <summary>
    /// Skill attack rate
    /// </summary>
    public float skillAttackRate;

    /// <summary>
    /// The launching position x.
    /// </summary>
    private float launchPosX;

    /// <summary>
    /// Created in Init, which copies initState into it; most state changes in this class go through
    /// actFSM.OnLoadState with a cast HeroActFSM.States value.
    /// </summary>
    public HeroActFSM actFSM;
    public int initState = 0;

    /// <summary>
    /// Turn progress: SpAttack and GetLaunchForce set Start, SetState sets Standby, and Hurt and
    /// OnHitBound move Start to End. Its onTurnEnd is forwarded to onActionEnd.
    /// </summary>
    public UnitTurnFSM turnFSM;

    public OnGetItemDelegate onGetItem;
    public OnHeroHpChangeDelegate onHeroHpChange;
    public OnHeroDeadDelegate onHeroDead;
    public OnFlyingDelegate onFlying;
    public OnSetSceneEffectHandler onSetSceneEffect;
    public OnCameraEventHandler onCameraEvent;
    public OnFirstSPAttackHandler onFirstSPAttack;

    public OnStopFlyingHandler onStopFlying;

    /// <summary>
    /// Whether damage and heal numbers are shown
    /// </summary>
    public bool showStateText = true;

    private bool _isGaint = false;
    /// <summary>
    /// Only the false-to-true change scales HP and plays the flicker. Setting true again does
    /// nothing extra, and setting false does not shrink HP back. It only restores the normal
    /// collider and a scale of 1.
    /// </summary>
    public bool isGaint
    {
        get { return _isGaint; }
        set
        {
            if (!_isGaint && value)
            {
                // Both values are floored after multiplying by 1.5, so the HP ratio roughly
                // survives: 75/100 becomes 112/150.
                remainingHp = Mathf.FloorToInt(remainingHp * GiantDamageRate);
                totalHp = Mathf.FloorToInt(totalHp * GiantDamageRate);
                // The coroutine this starts ends at GiantExtendsSize, so the true path needs no
                // SetScale call of its own.
                ShowGaintEffect();
            }

            _isGaint = value;

            // This must come after _isGaint is assigned, because SetColliderSize reads isGaint to
            // pick the giant or normal box.
            SetColliderSize();

            if (!_isGaint)
            {
                SetScale(1f);
            }
        }
    }

    public bool isLanding = false;
    public bool isFlyingPause = false;
    public bool isActionUnit = false;
    public bool isLastUnit = false;

    public UnitStateUI stateUI;
    /// <summary>
    /// UINode's local Y as found in Init; SetScale multiplies it so the state UI stays above a
    /// resized body.
    /// </summary>
    private float stateUIDefaultHeight;
    private GameObject uiNode;

    public StateUILock stateUILock = StateUILock.Off;

    public HeroAttackModule attackModule;
    public HeroStateWatcher stateWatcher;
    public HeroForceManager forceManager;

    void Start()
    {
        if (!initFlag)
        {
            Init();
        }
    }

    /// <summary>
    /// Requires a child named "UINode" on this object and a rigidbody. The state UI is loaded once
    /// and parented under UINode.
    /// </summary>
    public override void Init()
    {
        actFSM = gameObject.AddComponent<HeroActFSM>();
        actFSM.initState = initState;

        isLanding = false;
        isFlyingPause = false;

        direction = Direction.Right;

        turnFSM = gameObject.AddComponent<UnitTurnFSM>();
        // Turn-end notifications from turnFSM are re-raised through the inherited onActionEnd,
        // carrying the same target.
        turnFSM.onTurnEnd = new UnitTurnFSM.OnTurnEndDelegate(OnUnitTurnEndCallback);

        stateWatcher = gameObject.AddComponent<HeroStateWatcher>();
        stateWatcher.model = this;

        forceManager = gameObject.AddComponent<HeroForceManager>();
        forceManager.model = this;

        // Damage variance used by OnHitMonster: each hit is multiplied by a random factor between
        // 0.95 and 1.05.
        apFloating = 0.05f;

        // With MassAdditionRate at 1.0 the mass is unchanged. GetLaunchForce multiplies launch
        // forces by the same rate.
        gameObject.rigidbody.mass *= MassAdditionRate;

        uiNode = gameObject.transform.Find("UINode").gameObject;
        stateUIDefaultHeight = uiNode.transform.localPosition.y;
        GameObject stateUIObject = ResourceLoader.Instance.Get("Character/Base/UnitStateUI");
        stateUIObject.transform.parent = gameObject.transform.Find("UINode");
        // A local Z of -2 puts the state UI in front of the body relative to UINode.
        stateUIObject.transform.localPosition = new Vector3(0, 0, -2);
        stateUIObject.name = "StateUI";
        stateUI = stateUIObject.GetComponent<UnitStateUI>();
        // The UI starts hidden; Hurt and Heal show it according to stateUILock.
        stateUI.Active = false;

        ResetStateUI();

        initFlag = true;
    }

    private void OnUnitTurnEndCallback(GameObject target)
    {
        if (onActionEnd != null)
        {
            onActionEnd(target);
        }
    }

    private EffectShell runEffect;
    private EffectShell healEffect;

    /// <summary>
    /// Created lazily on the first MoveToLaunchPos and reused afterwards. It is parented to
    /// bodyObject, so it turns with SetBodyDirection. isAutoDestroy is false, so it is toggled with
    /// Active rather than recreated.
    /// </summary>
    private EffectShell CreateRunEffect()
    {
        GameObject effectObject = BattleResourceManager.Instance.CreateUnitSkillEffect("HeroRun");
        effectObject.name = "HeroRunEffect";

        effectObject.transform.parent = bodyObject.transform;
        effectObject.transform.localPosition = new Vector3(0, 0.1f, 0);

        EffectShell effectShell = effectObject.AddComponent<EffectShell>();
        effectShell.isAutoDestroy = false;

        return effectShell;
    }

    /// <summary>
    /// Created on the first delayed ShowHealEffect. It is parented to the root at HERO_BODY_HEIGHT,
    /// so it does not follow body rotation or scale.
    /// </summary>
    private EffectShell CreateHealEffect()
    {
        GameObject effectObject = BattleResourceManager.Instance.CreateUnitSkillEffect("Heal");
        effectObject.name = "HealEffect";

        effectObject.transform.parent = gameObject.transform;
        effectObject.transform.localPosition = new Vector3(0, HERO_BODY_HEIGHT, 0);

        EffectShell effectShell = effectObject.AddComponent<EffectShell>();
        effectShell.isAutoDestroy = false;

        return effectShell;
    }

    private EffectShell hurtEffect;

    /// <summary>
    /// Created on the first non-lethal Hurt, 0.5 above the root, and kept for later hits.
    /// </summary>
    private EffectShell CreateHurtEffect()
    {
        GameObject effectObject = BattleResourceManager.Instance.CreateUnitSkillEffect("HeroHurt");
        effectObject.name = "HeroHurtEffect";

        effectObject.transform.parent = gameObject.transform;
        effectObject.transform.localPosition = new Vector3(0, 0.5f, 0);

        EffectShell effectShell = effectObject.AddComponent<EffectShell>();
        effectShell.isAutoDestroy = false;

        return effectShell;
    }

    /// <summary>
    /// Marks the turn as started before loading the SPAttack state. Unlike SetState, it leaves
    /// attackModule as it is.
    /// </summary>
    public void SpAttack()
    {
        turnFSM.CurrentState = UnitTurnFSM.States.Start;
        actFSM.OnLoadState((int)HeroActFSM.States.SPAttack);
    }

    /// <summary>
    /// Puts the turn in Standby and deactivates any attack module before loading the requested act
    /// state.
    /// </summary>
    public void SetState(HeroActFSM.States state)
    {
        turnFSM.CurrentState = UnitTurnFSM.States.Standby;

        if (attackModule != null)
        {
            attackModule.Active = false;
        }

        actFSM.OnLoadState((int)state);
    }

    public HeroActFSM.States GetState()
    {
        return actFSM.currentState;
    }

    /// <summary>
    /// Only bodyObject is rotated about Y (Front 0, Left 90, Right 270), so the root's BoxCollider
    /// keeps its orientation. Any other Direction value leaves the rotation at 0.
    /// </summary>
    public void SetBodyDirection(Hero.Direction dir)
    {
        direction = dir;

        float rote = 0;
        switch (dir)
        {
            case Direction.Front:
                rote = 0;
                break;
            case Direction.Left:
                rote = BodyLeftRotationY;
                break;
            case Direction.Right:
                rote = BodyRightRotationY;
                break;
        }

        SetBodyRotation(rote);
    }

    public void SetBodyRotation(float rote)
    {
        bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(0, rote, 0));
    }

    /// <summary>
    /// Returns -1 without touching HP when running in the editor, where it only plays the Hurt
    /// state, or when the hero is already in Die. Otherwise it returns HP after the hit, clamped to
    /// 0. With 30 HP, a 10-point hit leaves 20 and plays Hurt with its effect; a 45-point hit
    /// clamps to 0 and loads Die. It does not raise onHeroDead itself.
    /// </summary>
    public int Hurt(AttackDamageVO vo)
    {
        Debug.Log(">>> Hurt State: " + actFSM.currentState);
        if (Config.isEditor)
        {
            actFSM.OnLoadState((int)HeroActFSM.States.Hurt);
            return -1;
        }

        if (actFSM.currentState == HeroActFSM.States.Die)
        {
            return -1;
        }
        // A hit during the hero's own action ends that turn at once.
        if (turnFSM.CurrentState == UnitTurnFSM.States.Start)
        {
            Debug.Log("Hero[" + gameObject.name + "] was Hurt on Action: " + actFSM.currentState);
            turnFSM.CurrentState = UnitTurnFSM.States.End;
        }
        // Kept on the public field; the hit number shown below reads its hitValue.
        damageVo = vo;

        Debug.Log("--------Hero[" + gameObject.name + "] hurt: " + vo.hitValue);

        Debug.Log(">> After State: " + actFSM.currentState);

        remainingHp -= vo.hitValue;
        if (remainingHp > 0)
        {
            actFSM.OnLoadState((int)HeroActFSM.States.Hurt);

            if (hurtEffect == null)
            {
                hurtEffect = CreateHurtEffect();
            }
            hurtEffect.Active = true;
            ShowHurtEffect();
        }
        else
        {
            remainingHp = 0;
            actFSM.OnLoadState((int)HeroActFSM.States.Die);
        }
        
        // Float division, so 20 of 30 HP gives 0.667; a totalHp of 0 yields NaN or infinity rather
        // than an exception.
        float percent = (float)remainingHp / (float)totalHp;
        stateUI.SetHP(percent);

        if (onHeroHpChange != null)
        {
            onHeroHpChange(this);
        }

        switch (stateUILock)
        {
            case StateUILock.Off:
                stateUI.Show();
                break;
            case StateUILock.KeepShow:
                stateUI.Show(false);
                break;
        }
        if (showStateText)
        {
            ShowHitNumText(damageVo.hitValue);
        }
        return remainingHp;
    }

    private void ShowHurtEffect()
    {
        hurtEffect.ShowParticleEffect(1.2f);
    }

    /// <summary>
    /// remainingHp is capped at totalHp, but the shown number is capped only against totalHp, not
    /// against the HP actually gained. At 90/100, healing 30 sets HP to 100 and shows "+30";
    /// healing 250 shows "+100". The heal effect plays 0.2 s later through Invoke by method name.
    /// </summary>
    public void Heal(int value, bool showHpBar)
    {
        remainingHp += value;
        if (remainingHp > totalHp)
        {
            remainingHp = totalHp;
        }
        if (value > totalHp)
        {
            value = totalHp;
        }
        float percent = (float)remainingHp / (float)totalHp;
        stateUI.SetHP(percent);

        switch (stateUILock)
        {
            case StateUILock.Off:
                stateUI.Show();
                break;
            case StateUILock.KeepShow:
                stateUI.Show(false);
                break;
        }
        if (onHeroHpChange != null)
        {
            onHeroHpChange(this);
        }

        if (showStateText)
        {
            ShowHealNumText(value);
        }

        Invoke("ShowHealEffect", 0.2f);
    }

    /// <summary>
    /// Convenience overload that passes true for showHpBar.
    /// </summary>
    public void Heal(int value)
    {
        Heal(value, true);
    }

    /// <summary>
    /// Runs from the delayed Invoke in Heal and creates the heal effect on first use.
    /// </summary>
    private void ShowHealEffect()
    {
        if (healEffect == null)
        {
            healEffect = CreateHealEffect();
        }
        healEffect.Active = true;
        healEffect.Show(1f);
    }

    /// <summary>
    /// Die this instance.
    /// </summary>
    public override void Die()
    {
        // Changes neither HP nor the act state; it only notifies the onHeroDead subscriber.
        if (onHeroDead != null)
        {
            onHeroDead(this);
        }
    }

    /// <summary>
    /// Shows the hit number text.
    /// </summary>
    /// <param name="value">Value.</param>
    private void ShowHitNumText(int value)
    {
        // The number appears within ±1 of the hero's x and 0.2 to 0.7 above its y, so repeated
        // hits do not stack exactly.
        float hitX = x + Random.Range(-1f, 1f);
        float hitY = y + 0.2f + Random.Range(0, 0.5f);
        Vector3 pos = new Vector3(hitX, hitY, 0);
        SceneText text = BattleResourceManager.Instance.GetHitNumText();
        text.Parent = effectsLayer.transform;
        // When the text finishes its action, it is handed back through SaveHitNumText.
        text.onActionEnd = BattleResourceManager.Instance.SaveHitNumText;
        text.SetPosition(pos);
        text.SetColor(SceneText.TextColor.Red);
        text.ShowAniamtion();
        text.text = "-" + value.ToString();
    }

    /// <summary>
    /// Shows the heal number text.
    /// </summary>
    /// <param name="value">Value.</param>
    private void ShowHealNumText(int value)
    {
        // The heal number spreads only ±0.5 in x and sits at the hero's y, in the text's default
        // color.
        float hitX = x + Random.Range(-0.5f, 0.5f);
        float hitY = y;
        Vector3 pos = new Vector3(hitX, hitY, 0);
        SceneText text = BattleResourceManager.Instance.GetHealNumText();
        text.onActionEnd = BattleResourceManager.Instance.SaveHealNumText;
        text.Parent = effectsLayer.transform;
        text.SetPosition(pos);
        text.ShowAniamtion();
        text.text = "+" + value.ToString();
    }

    /// <summary>
    /// Gets the launch force.
    /// </summary>
    /// <param name="force">Force.</param>
    public void GetLaunchForce(Vector3 force)
    {
        // Despite the name, this applies a force rather than returning one. It starts the turn and
        // passes the force, multiplied by MassAdditionRate, to the act FSM's fly loader.
        turnFSM.CurrentState = UnitTurnFSM.States.Start;
        actFSM.OnLoadFly(force * MassAdditionRate);
    }

    /// <summary>
    /// Ons the hit monster.
    /// </summary>
    /// <param name="ap">Ap.</param>
    /// <param name="target">Target.</param>
    public int OnHitMonster(int ap, GameObject target, Vector3 hitPos, bool isWeakPoint)
    {
        // Returns -1 when target has no Monster on itself or an ancestor, 2 when the hit leaves a
        // "boss" monster at 0 HP or less, and 0 otherwise.
        GameObject monsterObject = GetMonsterModelObject(target);
        if (monsterObject == null)
        {
            return -1;
        }
        Monster monster = monsterObject.GetComponent<Monster>();

        float damageRate = 1f;
        if (isWeakPoint)
        {
            damageRate *= WeakpointDamageRate;
        }
        if (isGaint)
        {
            damageRate *= GiantDamageRate;
        }

        // The minimum of 1 is applied before the int cast, so even ap 0 deals 1. With ap 100, a
        // weak point and giant mode, the rate is 3 × 1.5 = 4.5 and damage falls between 427 and
        // 472 after truncation.
        int damage = (int)(Mathf.Max(1f, ((float)ap * damageRate * (1f + Random.Range(-apFloating, apFloating)))));

        // This local hides the damageVo field, so the hero's own last-received hit is not
        // overwritten.
        AttackDamageVO damageVo = new AttackDamageVO();
        damageVo.hitValue = damage;
        damageVo.hostObject = gameObject;
        damageVo.hitSourcePos = hitPos;
        // A weak-point hit always gets the 3× rate, but the weakpoint reference is set only when
        // the collided object itself is tagged "weakpoint".
        if (isWeakPoint)
        {
            if (target.tag == "weakpoint")
            {
                damageVo.weakpoint = target;
            }
        }

        monster.Hurt(damageVo);

        if (monster.monsterType == "boss" && monster.remainingHp <= 0)
        {
            return 2;
        }
        return 0;
    }

    public int OnHitMonster(int ap, GameObject target, Vector3 hitPos)
    {
        return OnHitMonster(ap, target, hitPos, false);
    }

    /// <summary>
    /// Gets the monster model object.
    /// </summary>
    /// <param name="target">Target.</param>
    public GameObject GetMonsterModelObject(GameObject target)
    {
        {
            // Walks from target up through its parents to the root; the nearest Monster found
            // wins, and null means none was found.
            Monster m;
            for (Transform parent = target.transform; parent != null; parent = parent.parent)
            {
                m = parent.GetComponent<Monster>();
                if (m != null)
                {
                    return m.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Ons the hit item.
    /// </summary>
    /// <param name="target">Target.</param>
    public void OnHitItem(GameObject target)
    {
        // Dead heroes ignore items. Touched items are skipped, and so is every item while
        // onGetItem has no subscriber, even though IcePick and Bomb do not use it.
        if (remainingHp <= 0)
        {
            return;
        }

        BattleItem item = target.GetComponent<BattleItem>();
        if (item == null || item.isTouched || onGetItem == null)
        {
            return;
        }

        // Crown, RedHeart and Dount go to the onGetItem subscriber; IcePick and Bomb are handled
        // by the item's own module with this hero as the toucher. Other types do nothing.
        switch (item.type)
        {
            case BattleItem.Type.Crown:
            case BattleItem.Type.RedHeart:
            case BattleItem.Type.Dount:
                if (onGetItem != null)
                {
                    onGetItem(target, this);
                }
                break;
            case BattleItem.Type.IcePick:
            case BattleItem.Type.Bomb:
                item.itemModule.OnTouchItem(gameObject);
                break;
        }
    }

    /// <summary>
    /// Ons the hit bound.
    /// </summary>
    public void OnHitBound()
    {
        // Leaving the arena kills the hero outright: physics is frozen, HP goes to 0, any running
        // turn ends, and both HP-change and death callbacks fire. No Die state is loaded and the
        // HP bar is not refreshed here.
        Debug.Log("======> Hero Hit the bound!!!");
        isUsingGravity = false;
        rigidbody.Sleep();

        remainingHp = 0;
        if (turnFSM.CurrentState == UnitTurnFSM.States.Start)
        {
            turnFSM.CurrentState = UnitTurnFSM.States.End;
        }
        if (onHeroHpChange != null)
        {
            onHeroHpChange(this);
        }
        if (onHeroDead != null)
        {
            onHeroDead(this);
        }
    }

    /// <summary>
    /// Shows the winning action.
    /// </summary>
    public void ShowWinningAction()
    {
        actFSM.OnLoadState((int)HeroActFSM.States.Win);
    }

    /// <summary>
    /// Flyings the pause.
    /// </summary>
    public void FlyingPause()
    {
        // A hero in the Fly state first tells its StateHeroActFly model to stop; in any state the
        // body is then frozen as kinematic and put to sleep.
        if (actFSM.currentState == HeroActFSM.States.Fly)
        {
            StateHeroActFly flyState = actFSM.GetStateModel() as StateHeroActFly;
            if (flyState != null)
            {
                flyState.StopFlying();
            }
        }

        isFlyingPause = true;

        isUsingGravity = false;
        rigidbody.Sleep();
    }

    /// <summary>
    /// Flyings the resume.
    /// </summary>
    /// <param name="force">Force.</param>
    public void FlyingResume(Vector3 force)
    {
        // Gravity is restored and the body woken before the relaunch, because GetLaunchForce
        // restarts the turn and the fly state with the new force.
        isFlyingPause = false;

        isUsingGravity = true;
        rigidbody.WakeUp();

        GetLaunchForce(force);
    }

    /// <summary>
    /// Sets the scale.
    /// </summary>
    /// <param name="scale">Scale.</param>
    public void SetScale(float scale)
    {
        // Scales the body uniformly and lifts UINode in proportion. A default height of 1.0 at
        // scale 1.8 moves it to 1.8. The UI step is skipped when uiNode is null, as after Dispose.
        bodyObject.transform.localScale = Vector3.one * scale;
        if (uiNode != null)
        {
            float x = uiNode.transform.localPosition.x;
            float y = stateUIDefaultHeight * scale;
            float z = uiNode.transform.localPosition.z;
            uiNode.transform.localPosition = new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// Shows the gaint effect.
    /// </summary>
    public void ShowGaintEffect()
    {
        // Started by name so it can also be stopped by name inside the coroutine.
        StartCoroutine("OnGaintEffect");
    }

    /// <summary>
    /// Flickers the scale eight times, as 1, 1.8, 1, 1.8 and so on, ending at 1.8. The wait is
    /// multiplied by Time.timeScale at the start; at timeScale 0.5 each wait is 0.025 scaled
    /// seconds, which is still 0.05 real seconds.
    /// </summary>
    IEnumerator OnGaintEffect()
    {
        bool flag = false;
        float interval = 0.05f * Time.timeScale;
        float sc = GiantExtendsSize;
        for (int i = 0, ln = 8; i < ln; i++)
        {
            sc = 1f;
            if (flag)
            {
                sc = GiantExtendsSize;
            }
            SetScale(sc);
            flag = !flag;
            yield return new WaitForSeconds(interval);
        }
        StopCoroutine("OnGaintEffect");
		SetScale(GiantExtendsSize);
    }

    /// <summary>
    /// Sets the size of the collider.
    /// </summary>
    private void SetColliderSize()
    {
        // Needs a BoxCollider on the root. The giant box, 0.72 × 1.08, is the normal 0.4 × 0.6 box
        // times GiantExtendsSize 1.8, with its center raised to 0.5. The center's Z is kept, while
        // the size's Z is set to 0.
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();

        float x = 0f;
        float y = 0f;
        float z = 0f;

        if (isGaint)
        {
            // isGaint:
            x = 0;
            y = 0.5f;
            z = collider.center.z;
            collider.center = new Vector3(x, y, z);
            x = 0.72f;
            y = 1.08f;
            z = 0;
            collider.size = new Vector3(x, y, z);

        }
        else
        {
            //default: 
            x = 0.05f;
            y = 0.28f; 
            z = collider.center.z;
            collider.center = new Vector3(x, y, z);
            x = HERO_BODY_WIDTH;
            y = HERO_BODY_HEIGHT;
            z = 0;
            collider.size = new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// The title always ends up empty. The HP bar is set from remainingHp/totalHp, and is also
    /// called from Init, so HP must already be set when Init runs.
    /// </summary>
    public void ResetStateUI()
    {
        string statusText = heroName;
        statusText = string.Empty;
        stateUI.SetTitleText(statusText);
        stateUI.SetHP((float)remainingHp / (float)totalHp);
    }

    /// <summary>
    /// Moves to launch position.
    /// </summary>
    public void MoveToLaunchPos(float x)
    {
        // Makes the body kinematic and cancels any iTween on this object before starting the new
        // move, so two moves never overlap.
        isUsingGravity = false;
        iTween.Stop(gameObject);
        launchPosX = x;
        StartMoveToLaunchPos();
    }

    private void StartMoveToLaunchPos()
    {
        // Faces the direction of travel; when the target x equals the current x, the hero faces
        // right.
        if (launchPosX < x)
        {
            SetBodyDirection(Direction.Left);
        }
        else
        {
            SetBodyDirection(Direction.Right);
        }
        PlayAnimation("Run");

        if (runEffect == null)
        {
            runEffect = CreateRunEffect();
        }
        runEffect.StopParticleEffect();
        runEffect.Active = true;

        // The tween lasts 0.4 s, which is the HERO_BODY_WIDTH value, and moves local x linearly.
        // iTween sends OnGetLaunchPos to this object when the tween completes.
        float time = HERO_BODY_WIDTH;
        iTween.MoveTo(gameObject, iTween.Hash("x", launchPosX, "time", time, "easeType", iTween.EaseType.linear,
                                              "onComplete", "OnGetLaunchPos", "islocal", true));
        // If the tween has not finished within 0.8 s, twice its time, the timeout snaps x to the
        // target and finishes the move itself.
        Invoke("OnMoveToPosTimeout", 0.8f);
    }

    /// <summary>
    /// Raises the move to position timeout event.
    /// </summary>
    private void OnMoveToPosTimeout()
    {
        x = launchPosX;
        OnGetLaunchPos();
    }

    /// <summary>
    /// Raises the get launch position event.
    /// </summary>
    private void OnGetLaunchPos()
    {
        // Both the tween and the timeout reach this method; cancelling the pending timeout keeps a
        // completed tween from finishing the move a second time.
        if (IsInvoking("OnMoveToPosTimeout"))
        {
            CancelInvoke("OnMoveToPosTimeout");
        }
        runEffect.Active = false;

        rigidbody.Sleep();
        // A short delay before turning right and playing Idle, so the reset happens after the move
        // has settled.
        Invoke("ResetBodyState", 0.01f);
    }

    private void ResetBodyState()
    {
        SetBodyDirection(Direction.Right);
        PlayAnimation("Idle");
    }

    /// <summary>
    /// Plaies the SFX.
    /// </summary>
    /// <param name="name">Name.</param>
    public void PlaySFX(string name)
    {
        AudioController.Instance.AddSound(name);
    }

    /// <summary>
    /// Plaies the SFX.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="delay">Delay.</param>
    public void PlaySFX(string name, float delay)
    {
        AudioController.Instance.AddSound(name, delay);
    }

    /// <summary>
    /// Plaies the animation.
    /// </summary>
    /// <param name="name">Name.</param>
    public float PlayAnimation(string name)
    {
        return PlayAnimation(name, 1f);
    }

    /// <summary>
    /// Plaies the animation.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="speed">Speed.</param>
    public float PlayAnimation(string name, float speed)
    {
        // Returns the clip length in seconds, or 0 when there is no body, no Animation component
        // or no clip of that name. The length ignores speed: a 1 s clip played at speed 2 still
        // returns 1. PlayMode.StopAll stops the other clips first.
        if (bodyObject == null)
        {
            return 0f;
        }

        if (bodyObject.animation == null)
        {
            return 0f;
        }

        AnimationState animState = bodyObject.animation[name];
        if (animState != null)
        {
            animState.speed = speed;
            bodyObject.animation.Play(name, PlayMode.StopAll);
            return animState.length;
        }
        return 0f;
    }

    /// <summary>
    /// Stops the animation.
    /// </summary>
    /// <param name="name">Name.</param>
    public void StopAnimation(string name)
    {
        if (bodyObject == null)
        {
            return;
        }
        if (bodyObject.animation == null)
        {
            return;
        }
        bodyObject.animation.Stop(name);
    }

    /// <summary>
    /// Stops the animation.
    /// </summary>
    public void StopAnimation()
    {
        StopAnimation(null);
    }

    /// <summary>
    /// Sets the scene effect.
    /// </summary>
    /// <param name="effect">Effect.</param>
    public void SetSceneEffect(BattleController.SceneEffect effect)
    {
        // Does nothing without a subscriber. Slow, Flash and Shake are passed on without a target,
        // FullView passes this hero's object, and other effects are ignored.
        if (onSetSceneEffect == null)
        {
            return;
        }

        switch (effect)
        {
            case BattleController.SceneEffect.Slow:
            case BattleController.SceneEffect.Flash:
            case BattleController.SceneEffect.Shake:
                onSetSceneEffect(effect);
                break;
            case BattleController.SceneEffect.FullView:
                onSetSceneEffect(effect, gameObject);
                break;
        }
    }

    public void SetShowUnitSkillRange(Vector3 pos, float size)
    {
        // Packs the position and size under the keys "pos" and "size", which the camera handler
        // reads from the Hashtable.
        if (onCameraEvent != null)
        {
            Hashtable param;
            param = new Hashtable();
            param.Add("pos", pos);
            param.Add("size", size);
            onCameraEvent(BattleController.CameraEvent.ShowUnitSkillRange, param);
        }
    }

    /// <summary>
    /// Dispose this instance.
    /// </summary>
    public void Dispose()
    {
        // Tears the hero down: it destroys the UI node, drops references and callbacks, disposes
        // the attack module and destroys its object, cleans up the watcher and force manager, and
        // finally destroys the hero. Unity carries out these Destroy calls at the end of the
        // frame.
        Destroy(uiNode);

        hitTarget = null;
        scanTarget = null;
        bodyObject = null;
        effectsLayer = null;
        uiNode = null;

        onGetItem = null;
        onHeroHpChange = null;
        onHeroDead = null;
        onFlying = null;
        onSetSceneEffect = null;
        onCameraEvent = null;

        if (attackModule != null)
        {
            attackModule.Dispose();
            // The attack module lives on its own GameObject, which is destroyed along with it.
            Destroy(attackModule.gameObject);
            attackModule = null;
        }

        if (stateWatcher != null)
        {
            stateWatcher.CleanData();
            Destroy(stateWatcher);
            stateWatcher = null;
        }

        if (forceManager != null)
        {
            // The force manager's links back to the hero are cleared before the component is
            // destroyed.
            forceManager.model = null;
            forceManager.onMoveEnd = null;
            Destroy(forceManager);
            forceManager = null;
        }

        Destroy(gameObject);
    }
}
