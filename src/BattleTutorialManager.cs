/*
 * Runs a scripted tutorial inside battles. When a battle begins, OnBattleBegin picks a sub-step
 * from the battle id of a stage not yet played, and the matching Init method fills shared fields:
 * launch angle and force, a stop position, hint flags and a trace prefab. The launcher then runs a
 * locked launch and reports touch, confirm and cancel back here. A launched hero is paused at
 * setPosX through its onFlying callback, where a tap hint or a help popup appears; closing the
 * popup or starting the special attack moves the step on, and OnStepComplete clears the shared
 * state. Delayed steps are started by method name through Invoke, so renaming those methods
 * silently breaks them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BattleTutorialManager : MonoBehaviour
{
    /// <summary>
    /// Help popup ids passed to GUIController through ShowUIPopup; the weakpoint, donut, heart and
    /// hole steps each show one of them.
    /// </summary>
    public const int POPUP_ID_WEAKPOINT = 1;
    public const int POPUP_ID_DONUT = 2;
    public const int POPUP_ID_HEART = 3;
    public const int POPUP_ID_HOLE = 4;

    private const string FINGER_HINT_PATH = "Prefab/BattleAssets/FingerHint";
    private const string SKILL_HINT_PATH = "Prefab/Tutorial/SkillHint";
    private const string EXCELLENT_HINT_PATH = "Prefab/Tutorial/ExcellentHint";
    /// <summary>
    /// A prefix that InitTraceObject completes with a number; for example, 2.2f gives
    /// LaunchTrace_2.2.
    /// </summary>
    private const string TRACE_OBJECT_PATH = "Prefab/Tutorial/LaunchTrace_";

    public delegate void OnStepOverHandler();

    /// <summary>
    /// The order of values matters: GetSubStepByBattleSetting compares their int values with
    /// finishedStep, so a step starts only if its value is higher than the last one started.
    /// </summary>
    public enum SubStep
    {
        None = 0,
        Launch,
        SPAttack,
        FirstBossBattle,
        Weakpoint,
        Dount,
        Heart,
        Hole,
    }

    public SubStep subStep;
    public BattleController battleController;

    private static BattleTutorialManager instance;

    /// <summary>
    /// While true, OnBattleBegin returns at once and sets no tutorial state for that battle.
    /// </summary>
    public bool isLocked = false;

    /// <summary>
    /// 0 during the first of the two SPAttack launches and 1 during the second; OnHeroSPAttackBegin
    /// reads it to decide whether to start the second launch.
    /// </summary>
    private int launchIndex = 0;

	/// <summary>
	/// Static, so it outlives any one component: the int value of the last sub-step started. It
	/// starts at -1 so the first check passes for any sub-step.
	/// </summary>
	private static int finishedStep = -1;
 
    private List<int> subStepList;

    public OnStepOverHandler onStepOver;
    public Launcher launcher;
    public Hero hero;

    /// <summary>
    /// Set by each Init method; after CheckSubStep, OnBattleBegin does nothing more unless this is
    /// true.
    /// </summary>
    public bool isTutorialTurn = false;
    /// <summary>
    /// Copied inverted into hero.spAttackEnabled at launch; together with a stop position it also
    /// makes OnHeroLaunced hook OnHeroFlying.
    /// </summary>
    public bool heroSPAttackLock = false;
    /// <summary>
    /// Hero x at which OnHeroFlying pauses the flight; OUT_POS_X means there is no stop.
    /// </summary>
    private float setPosX = 0;
    public bool isShowLauncherPointerHint = false;
    public bool isShowLauncherDragHint = false;
    /// <summary>
    /// Angle and force handed to Launcher.SetTutorialLaunch. ResetParams leaves them alone;
    /// OnStepComplete and InitHoleTeach set them to zero.
    /// </summary>
    public float setAngle = 0;
    public Vector3 setForce = Vector3.zero;

    /// <summary>
    /// Created inactive by InitTraceObject, shown together with the pointer hint, and destroyed
    /// when the launch is confirmed.
    /// </summary>
    private GameObject traceObject;
    // 만약 전투마다 다른오브젝트를 만들어야하면 이곳을 통해서만 생성 시키기
    private FingerHint _fingerHint;
    public FingerHint fingerHint
    {
        // Instantiates the prefab on first read and caches it; if Resources.Load finds nothing,
        // the getter returns null.
        get
        {
            if (_fingerHint == null)
            {
                UnityEngine.Object prefab = Resources.Load(FINGER_HINT_PATH);
                if (prefab != null)
                {
                    _fingerHint = (Instantiate(prefab) as GameObject).GetComponent<FingerHint>();
                    _fingerHint.name = "FingerHint";
                }
            }

            return _fingerHint;
        }
        set
        {
            _fingerHint = value;
        }
    }

    private SkillHint skillHint;

    private Transform currentBattleTF;

    private List<int> hideHeroIDList = null;

    /// <summary>
    /// Adds the component to obj only the first time; later calls ignore obj and return the
    /// existing static instance.
    /// </summary>
    public static BattleTutorialManager CreateInstance(GameObject obj)
    {
        if (instance == null)
        {
            instance = obj.AddComponent<BattleTutorialManager>();
        }
        return instance;
    }

    /// <summary>
    /// Branches only the donut step: false makes its first stop show the popup, and OnDonutTeachEnd
    /// sets it true so the second stop shows the tap hint.
    /// </summary>
    private bool isPopupShown = false;

    // 로직 데이터
    private Vector3 SET_FORCE_1 = new Vector3(79f, 52f, 0);
    /// <summary>
    /// The suffix of each value matches the battle id whose Init method uses it (1, 2, 3, 6, 9,
    /// 12). The _2 values serve the second SPAttack launch or, in battles 9 and 12, the resumed
    /// flight after the popup.
    /// </summary>
    private float SET_ANGLE_1 = 27f;

    private Vector3 SET_FORCE_2 = new Vector3(76.2f, 56.2f, 0);
    private float SET_ANGLE_2 = 29.7f;
    private float SET_POSX_2 = 2.3f;

    private float SET_ANGLE_2_2 = 46f;
    private Vector3 SET_FORCE_2_2 = new Vector3(61.1f, 72.7f, 0);
    private float SET_POSX_2_2 = 5.7f;

    private Vector3 SET_FORCE_3 = new Vector3(67.6f, 66.7f, 0);
    private float SET_ANGLE_3 = 38f;
    private float SET_POSX_3 = 5.5f;

    private Vector3 SET_FORCE_6 = new Vector3(75.3f, 57.9f, 0);
    private float SET_ANGLE_6 = 33.5f;
    private float SET_POSX_6 = 1.2f;

    private Vector3 SET_FORCE_9 = new Vector3(79f, 52f, 0);
    private Vector3 SET_FORCE_9_2 = new Vector3(79f, 10f, 0);
    private float SET_ANGLE_9 = 27f;
    private float SET_POSX_9 = -4.5f;
    private float SET_POSX_9_2 = -2.3f;

    private Vector3 SET_FORCE_12 = new Vector3(64.7f, 69.6f, 0);
    private Vector3 SET_FORCE_12_2 = new Vector3(62f, 22f, 0);
    private float SET_ANGLE_12 = 40f;
    private float SET_POSX_12 = -5f;

    /// <summary>
    /// Marks "no stop position"; OnHeroLaunced hooks OnHeroFlying only when setPosX is greater than
    /// this.
    /// </summary>
    private float OUT_POS_X = -1000;

    public void Init()
    {

    }

    /// <summary>
    /// Clears the per-battle flags. setAngle, setForce, launchIndex, isPopupShown and traceObject
    /// are kept.
    /// </summary>
    private void ResetParams()
    {
        subStep = SubStep.None;
        isTutorialTurn = false;
        heroSPAttackLock = false;
        isShowLauncherDragHint = false;
        isShowLauncherPointerHint = false;
        setPosX = OUT_POS_X;
        hideHeroIDList = null;
    }

    private bool IsNewStage(int stageId)
    {
        // The stage counts as new when it has no user record, no mission array or an empty one, or
        // when the first mission entry equals "000"; any other first entry means not new.
        UserStageVO us = Global.UserData.GetUserStage(stageId);
        if (us != null && us.mission != null && us.mission.Length > 0)
        {
            string firstTime = us.mission[0];
            if (firstTime.Equals("000"))
            {
                return true;
            }
        }
        else
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Returns null for stages that are not new. Otherwise it returns a list that is empty, except
    /// for stage 10101, which gets hero id 2003.
    /// </summary>
    public List<int> GetHeroIdFilterList(int stageId)
    {
        if (!IsNewStage(stageId))
        {
            return null;
        }
        List<int> result = new List<int>();
        switch (stageId)
        {
            case 10101:
                result.Add(2003); // 구름 숨기기
                break;
        }

        return result;
    }

    // 아이디를 이용해 튜토리얼 체크
    private void CheckSubStep(BattleSettingVO settingVO)
    {
        // GetSubStepByBattleSetting also updates finishedStep, so a second call for the same
        // battle returns None.
        subStep = GetSubStepByBattleSetting(settingVO);
        if (subStep == SubStep.None) return;

        switch (subStep)
        {
            case SubStep.Launch:
                InitLauncherTeach();
                break;
            case SubStep.SPAttack:
                InitSPAttackTeach();
                break;
            case SubStep.FirstBossBattle:
                InitFirstBossBattle();
                break;
            case SubStep.Weakpoint:
                InitWeakpointTeach();
                break;
            case SubStep.Dount:
                InitDonutTeach();
                break;
            case SubStep.Heart:
                InitRedHeartTeach();
                break;
            case SubStep.Hole:
                InitHoleTeach();
                break;
        }
    }

    // 배틀 셋팅 id 를 이용해 튜토리얼 서브 스텝 확인
    private SubStep GetSubStepByBattleSetting(BattleSettingVO settingVo)
    {
        SubStep result = SubStep.None;
        if (!IsNewStage(settingVo.stageId)) return result;

        // Battle ids other than those listed leave result at None.
        switch (settingVo.battleId)
        {
            case 1:
                result = SubStep.Launch;
                break;
            case 2:
                result = SubStep.SPAttack;
                break;
            case 3:
                result = SubStep.FirstBossBattle;
                break;
            case 6:
                result = SubStep.Weakpoint;
                break;
            case 9:
                result = SubStep.Dount;
                break;
            case 12:
                result = SubStep.Heart;
                break;
            case 14:
                result = SubStep.Hole;
                break;
        }

        // Example: once battle 6 has started Weakpoint (4), finishedStep is 4, and a later battle
        // 3 (FirstBossBattle, 3) returns None. An unknown id gives None (0), which also returns
        // None once finishedStep is 0 or more.
        if (finishedStep >= (int)result)
        {
            return SubStep.None;
        }

        finishedStep = (int)result;
        return result;

    }

	/// <summary>
	/// Must run before the player launches: it stores the launcher, resets state, picks the
	/// sub-step, then gives the launcher the locked angle, the force and the three callbacks.
	/// </summary>
	public void OnBattleBegin(Launcher launcher, BattleSettingVO settingVO, GameObject battleObject)
	{
		if (isLocked)
		{
			return;
		}
		this.launcher = launcher;

		// When battleObject is null, currentBattleTF keeps its earlier value, and InitTraceObject
		// parents to that value or to battleController.
		if (battleObject != null)
		{
			currentBattleTF = battleObject.transform;
		}
		else
		{
			Debug.Log("TM >>>>>>>>>> Can't Find Battle Object");
		}
		
		// ResetParams must come before CheckSubStep, or it would wipe the values the Init method
		// just set.
		ResetParams();

		CheckSubStep(settingVO);

		if (!isTutorialTurn) return;


		// The Hole step sets setAngle to 0, so it gets no locked launch.
		if (setAngle > 0)
		{
			launcher.SetTutorialLaunch(setAngle, setForce,
				new Launcher.OnTutorialTouchedHandler(OnLauncherTouched),
				new Launcher.OnTutorialLaunchedHandler(OnLauncherConfirmed),
				new Launcher.OnTutorialCanceledHandler(OnLauncherCanceled));
		}

		if (isShowLauncherPointerHint)
		{
			launcher.ShowPointerHint(setAngle, 1f);
			if (traceObject != null)
			{
				traceObject.SetActive(true);
			}
		}

		if (isShowLauncherDragHint)
		{
			// The parent setter zeroes local position, so the hint is moved onto the launcher
			// afterwards. The bottom UI stays hidden until OnLauncherConfirmed.
			fingerHint.parent = battleController.transform;
			fingerHint.TF.position = launcher.transform.position;
			fingerHint.ShowDragHint();
			battleController.HideUIBottom();
		}

		// The Hole step has no flight stop, so its popup appears as soon as the battle starts.
		if (subStep == SubStep.Hole)
		{
			ShowHolePopup();
		}
	}

	#region 발사 이벤트 핸들링
    /// <summary>
    /// Touch callback for the launcher: hides the drag hint while the player drags.
    /// </summary>
    public void OnLauncherTouched()
    {
        fingerHint.HideDragHint();
    }

    /// <summary>
    /// Confirm callback: removes the hints, restores the bottom UI and ends the locked launch. Once
    /// the trace object is destroyed, a later cancel has no trace to show.
    /// </summary>
    public void OnLauncherConfirmed()
    {
        fingerHint.HideDragHint();
        launcher.HidePointHinter();

        battleController.ShowUIBottom();
        launcher.StopTutorialLaunch();
        Destroy(traceObject);
        traceObject = null;
    }

    /// <summary>
    /// Cancel callback: shows the pointer hint, trace and drag hint again, using the flags and
    /// setAngle of the current step.
    /// </summary>
    public void OnLauncherCanceled()
    {

        if (isShowLauncherPointerHint)
        {
            launcher.ShowPointerHint(setAngle, 1f);
            if (traceObject != null)
            {
                traceObject.SetActive(true);
            }
        }

        if (isShowLauncherDragHint)
        {
            fingerHint.ShowDragHint();
        }
    }
	#endregion

    /// <summary>
    /// Ends the step. Besides ResetParams, it clears the references and launch values that
    /// ResetParams keeps. subStep becomes None, so later callbacks in this battle take no
    /// step-specific branch.
    /// </summary>
    private void OnStepComplete()
    {
        ResetParams();
        hero = null;
        launcher = null;

        isTutorialTurn = false;
        setAngle = 0;
        setForce = Vector3.zero;
    }

	#region 히어로 액션 핸들링
	/// <summary>
	/// Called when a hero leaves the launcher. Outside a tutorial, heroSPAttackLock is false and
	/// the attack stays enabled. The Launch step ends here; locked steps with a stop position get
	/// OnHeroFlying as the flight callback.
	/// </summary>
	public void OnHeroLaunced(Hero hero)
    {
        this.hero = hero;
        hero.spAttackEnabled = !heroSPAttackLock;

        if (subStep == SubStep.Launch)
        {
            OnStepComplete();
        }
        else if (heroSPAttackLock && setPosX > OUT_POS_X)
        {
            hero.onFlying = OnHeroFlying;
        }
    }

    /// <summary>
    /// Pauses the flight once hero.x reaches setPosX and unhooks itself, so it fires once per stop.
    /// Donut example: the stop at x -4.5 shows the popup; OnDonutTeachEnd resumes the flight with a
    /// new stop at -2.3, and that second stop shows the tap hint.
    /// </summary>
    public void OnHeroFlying()
    {
        if (hero.x >= setPosX)
        {
            hero.FlyingPause();
            hero.onFlying = null;

            if (subStep == SubStep.SPAttack || subStep == SubStep.FirstBossBattle)
            {
                ShowSPAttackTapHint();
            }
            else if (subStep == SubStep.Weakpoint)
            {
                ShowWeakpointPopup();
            }
            else if (subStep == SubStep.Dount)
            {
                if (!isPopupShown)
                {
                    ShowDonutPopup();
                }
                else
                {
                    ShowSPAttackTapHint();
                }
            }
            else if (subStep == SubStep.Heart)
            {
                ShowHeartPopup();
            }
        }
    }

    private void ShowSPAttackTapHint()
    {
        // The finger is placed just right of and below the paused hero (x+0.8, y-0.8); the skill
        // hint goes to its left.
        fingerHint.TF.position = new Vector3(hero.x + 0.8f, hero.y - 0.8f, -15);
        fingerHint.ShowTapHint();

        if (subStep == SubStep.SPAttack || subStep == SubStep.FirstBossBattle || subStep == SubStep.Dount)
        {
            // After Dispose in OnHeroSPAttackBegin, the destroyed hint compares equal to null in
            // Unity, so a new one is instantiated here.
            if (skillHint == null)
            {
                skillHint = GetSkillHint();
            }

            skillHint.TF.localPosition = new Vector3(hero.x - 1.7f, hero.y - 0.9f, -15);
            skillHint.ShowHint();
        }

        // The special attack unlocks 0.5 s after the hints appear, through its method name; hero
        // must still be set when it fires.
        Invoke("EnableHeroSPAttack", 0.5f);
    }

    private void EnableHeroSPAttack()
    {
        hero.spAttackEnabled = true;
    }
	
	/// <summary>
	/// Called when the hero starts its special attack: removes both hints and ends the step. The
	/// exception is the first SPAttack launch (launchIndex 0), which sets up the second launch
	/// instead.
	/// </summary>
	public void OnHeroSPAttackBegin()
    {
		Debug.Log("TM>>>>>>>>>>>>>>>>>>>>>>> OnHeroSPAttackBegin");

        hero = null;

        fingerHint.HideTapHint();

        if (skillHint != null)
        {
            skillHint.HideHint();
            skillHint.Dispose();
        }
        if (subStep == SubStep.SPAttack)
        {
            Debug.Log("BTM>>>>>>>>>>>>>>>>> SPAttack: " + launchIndex);
            if (launchIndex == 0)
            {
                InitSPAttackLaunch2();
                return;
            }
            else
            {
                OnStepComplete();
            }
        }
        else
        {
            OnStepComplete();
        }
    }
	#endregion



    // ui popup 보여주기
    // popupid 는 로컬라이징 데이터에 따름.
    private void ShowUIPopup(int popupId = POPUP_ID_WEAKPOINT, GUIController.BtnCallBack callback = null)
    {
        GUIController.Instance.OnHelpChildOpen(popupId, false, callback, true);
    }

    /// <summary>
    /// Popup close callback: after 0.5 s it continues the step by method name. Weakpoint goes on to
    /// the tap hint, the donut step resumes the flight, and the heart and hole steps end; any other
    /// step does nothing.
    /// </summary>
    private void OnPopupClosed(System.Object data)
    {
        float delay = 0.5f;

        switch (subStep)
        {
            case SubStep.SPAttack:
            case SubStep.Weakpoint:
                Invoke("ShowSPAttackTapHint", delay);
                break;
            case SubStep.Dount:
                Invoke("OnDonutTeachEnd", delay);
                break;
            case SubStep.Heart:
                Invoke("OnHeartTeachEnd", delay);
                break;
            case SubStep.Hole:
                Invoke("OnHoleTeachEnd", delay);
                break;
            default:
                break;
        }
    }

    // 타곳 오브젝트 초기화
    private void InitTraceObject(float num)
    {
        if (traceObject != null)
        {
            Destroy(traceObject);
        }

        // The number is formatted with the invariant culture, so 2.2f gives LaunchTrace_2.2 in
        // every locale.
        UnityEngine.Object resource = Resources.Load(TRACE_OBJECT_PATH + num.ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (resource != null)
        {
            traceObject = Instantiate(resource) as GameObject;
            traceObject.name = "LaunchTrace_" + num;
            if (currentBattleTF != null)
            {
                traceObject.transform.parent = currentBattleTF;
            }
            else
            {
                traceObject.transform.parent = battleController.transform;
            }
            // Starts hidden; OnBattleBegin, OnLauncherCanceled or ShowSPStepTrack2 activate it.
            traceObject.SetActive(false);
        }
    }

    // 스킬 있트 오브젝트 초기화
    private SkillHint GetSkillHint()
    {
        UnityEngine.Object resource = Resources.Load(SKILL_HINT_PATH);
        GameObject obj = Instantiate(resource) as GameObject;
        SkillHint hint = obj.GetComponent<SkillHint>();
        hint.Init();

        return hint;
    }

    // excellent 초기화
    private ExcellentHint GetExcellentHint()
    {
        UnityEngine.Object resource = Resources.Load(EXCELLENT_HINT_PATH);
        GameObject obj = Instantiate(resource) as GameObject;
        ExcellentHint hint = obj.GetComponent<ExcellentHint>();
        hint.Init();

        return hint;
    }

    /// <summary>
    /// Sets no stop position (setPosX stays OUT_POS_X from ResetParams), so the hero flies through
    /// and the step ends at launch.
    /// </summary>
    private void InitLauncherTeach()
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>>Start Launch Tech");
        isTutorialTurn = true;
        heroSPAttackLock = true;
        isShowLauncherDragHint = true;
        isShowLauncherPointerHint = true;
        setAngle = SET_ANGLE_1;
        setForce = SET_FORCE_1;
        InitTraceObject(1);
    }

    /// <summary>
    /// The first of two SPAttack launches; launchIndex 0 makes OnHeroSPAttackBegin start the
    /// second.
    /// </summary>
    private void InitSPAttackTeach()
    {
        isTutorialTurn = true;
        heroSPAttackLock = true;
        isShowLauncherDragHint = true;
        isShowLauncherPointerHint = true;
        setAngle = SET_ANGLE_2;
        setForce = SET_FORCE_2;
        setPosX = SET_POSX_2;
        launchIndex = 0;
        InitTraceObject(2);
    }

    /// <summary>
    /// Runs mid-battle from OnHeroSPAttackBegin, so it repeats OnBattleBegin's launcher and hint
    /// setup itself; the new trace appears 2 s later.
    /// </summary>
    private void InitSPAttackLaunch2()
    {
        isTutorialTurn = true;
        heroSPAttackLock = true;
        isShowLauncherDragHint = true;
        isShowLauncherPointerHint = true;
        launchIndex = 1;
        setAngle = SET_ANGLE_2_2;
        setForce = SET_FORCE_2_2;
        setPosX = SET_POSX_2_2;
        launcher.SetTutorialLaunch(setAngle, setForce,
            new Launcher.OnTutorialTouchedHandler(OnLauncherTouched),
            new Launcher.OnTutorialLaunchedHandler(OnLauncherConfirmed),
            new Launcher.OnTutorialCanceledHandler(OnLauncherCanceled));

        Invoke("ShowSPStepTrack2", 2f);

        launcher.ShowPointerHint(setAngle, 1f);

        fingerHint.TF.position = launcher.transform.position;
        fingerHint.ShowDragHint();
        battleController.HideUIBottom();
    }

    private void ShowSPStepTrack2()
    {
        // Clears the track points left by the first launch before the second trace is shown.
        battleController.CleanTrackPoints();

        InitTraceObject(2.2f);
        traceObject.SetActive(true);
    }

    private void InitFirstBossBattle()
    {
        isTutorialTurn = true;
        heroSPAttackLock = true;
        isShowLauncherDragHint = true;
        isShowLauncherPointerHint = true;
        setAngle = SET_ANGLE_3;
        setForce = SET_FORCE_3;
        setPosX = SET_POSX_3;
        InitTraceObject(3);
    }

    /// <summary>
    /// The hero stops at x 1.2 and the weakpoint popup appears; closing it leads to the tap hint.
    /// </summary>
    private void InitWeakpointTeach()
    {
        isTutorialTurn = true;
        heroSPAttackLock = true;
        isShowLauncherDragHint = true;
        isShowLauncherPointerHint = true;
        setAngle = SET_ANGLE_6;
        setForce = SET_FORCE_6;
        setPosX = SET_POSX_6;

        InitTraceObject(6);
    }

    private void ShowWeakpointPopup()
    {
        ShowUIPopup(POPUP_ID_WEAKPOINT, OnPopupClosed);
    }

    private void InitDonutTeach()
    {
        // Reset here so the first stop of this step shows the popup.
        isPopupShown = false;
        isTutorialTurn = true;
        heroSPAttackLock = true;
        isShowLauncherDragHint = true;
        isShowLauncherPointerHint = true;
        setAngle = SET_ANGLE_9;
        setForce = SET_FORCE_9;
        setPosX = SET_POSX_9;
        InitTraceObject(9);
    }

    private void ShowDonutPopup()
    {
        ShowUIPopup(POPUP_ID_DONUT, OnPopupClosed);
    }

    /// <summary>
    /// Lowers the paused hero by 0.3, resumes the flight with SET_FORCE_9_2, then hooks
    /// OnHeroFlying again with a stop at -2.3 for the tap hint.
    /// </summary>
    private void OnDonutTeachEnd()
    {
        isPopupShown = true;
        hero.y -= 0.3f;
        hero.FlyingResume(SET_FORCE_9_2);

        setPosX = SET_POSX_9_2;
        hero.onFlying = OnHeroFlying;
    }

    private void InitRedHeartTeach()
    {
        isPopupShown = false;
        isTutorialTurn = true;
        heroSPAttackLock = true;
        isShowLauncherDragHint = true;
        isShowLauncherPointerHint = true;
        setAngle = SET_ANGLE_12;
        setForce = SET_FORCE_12;
        setPosX = SET_POSX_12;
        InitTraceObject(12);
    }

    private void ShowHeartPopup()
    {
        ShowUIPopup(POPUP_ID_HEART, OnPopupClosed);
    }

    /// <summary>
    /// Unlike the donut step, there is no second stop: the flight resumes, the attack is enabled at
    /// once and the step ends.
    /// </summary>
    private void OnHeartTeachEnd()
    {
        if(hero != null) 
        {
            hero.y -= 0.3f;
            hero.FlyingResume(SET_FORCE_12_2);
            hero.spAttackEnabled = true;
            hero = null;
        }
        OnStepComplete();

    }

    /// <summary>
    /// No locked launch, hints or stop; OnBattleBegin shows the hole popup, and closing it ends the
    /// step.
    /// </summary>
    private void InitHoleTeach()
    {
        isTutorialTurn = true;
        heroSPAttackLock = false;
        isShowLauncherDragHint = false;
        isShowLauncherPointerHint = false;
        setAngle = 0f;
        setForce = Vector3.zero;
    }

    private void ShowHolePopup()
    {
        ShowUIPopup(POPUP_ID_HOLE, OnPopupClosed);
    }

    private void OnHoleTeachEnd()
    {
        OnStepComplete();
    }

    public void Dispose()
    {
        // Pending Invoke calls are cancelled first, so none fire after the references are cleared.
        CancelInvoke();

        battleController = null;
        hero = null;
        launcher = null;

        Destroy(this);
    }
}
