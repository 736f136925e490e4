/*
 * Controls the queen unit. Init, run from Start, adds a QueenActFSM seeded with initState and a
 * UnitTurnFSM left in Standby, whose end of turn is forwarded to onActionEnd. Charge and punch run
 * through both machines: SetChargeScale enters RockOut and records the charge, CancelCharge
 * returns the turn to Standby, and StartPunch stores the angle and hit callback before loading
 * Punch and starting the turn. The other methods set facing, play body animations and switch the
 * rigidbody between gravity and kinematic.
 */
using UnityEngine;

public class Queen : Role
{
	public int queenId;
	public int initState;

	public QueenActFSM actFSM;
	public UnitTurnFSM turnFSM;

	public GameObject bodyObject;
	
	public const float CHARGE_DISTANCE = 3f;
	public const float BodyLeftAngle = 90f;
	public const float BodyRightAngle = -90f;
	
	public float chargeScale;

	private bool _isUseGravity;

	public Vector3 battleStartPos;

	public float punchAngle;

	#region delegate
	public delegate void OnPunchHitDelegate();
	public OnPunchHitDelegate onPunchHit;
	#endregion

	public bool isOnAreaMap = false;

	public bool isUseGravity{
		get{
			return _isUseGravity;
		}

		// Gravity on makes the rigidbody dynamic; off makes it kinematic, so physics no longer
		// moves it.
		set{
			_isUseGravity = value;
			gameObject.rigidbody.useGravity = _isUseGravity;
			gameObject.rigidbody.isKinematic = !_isUseGravity;
		}
	}

	#region UNITY methods
	void Start()
	{
		Init();
	}
	
	public override void Init ()
	{
		// initState must be set before Init, since it is copied into the new state machine here.
		actFSM = gameObject.AddComponent<QueenActFSM>();

		actFSM.initState = initState;

		#region 初始化角色
		direction = Role.Direction.Right;
		#endregion

		turnFSM = gameObject.AddComponent<UnitTurnFSM>();
		
		turnFSM.CurrentState = UnitTurnFSM.States.Standby;
		turnFSM.onTurnEnd = OnUnitTurnEndCallback;
	}

	private void OnUnitTurnEndCallback(GameObject target){
		if(onActionEnd != null)
		{
			onActionEnd(target);
		}
	}
	#endregion

	private void ReturnIdleState()
	{
		actFSM.OnLoadState( (int)QueenActFSM.States.Idle );
	}
	
	public void SetChargeScale(float scale)
	{
		// Outside Charge this loads RockOut on every call; the scale is stored either way.
		if(actFSM.currentState != QueenActFSM.States.Charge)
		{
			actFSM.OnLoadState((int)QueenActFSM.States.RockOut);
		}

		chargeScale = scale;
	}
	
	public void CancelCharge()
	{
		chargeScale = 0;
		
		turnFSM.CurrentState = UnitTurnFSM.States.Standby;
	}

	public void StartPunch(float angle, OnPunchHitDelegate callback)
	{
		// The angle and callback are stored before Punch loads, so that state can read them.
		punchAngle = angle;
		onPunchHit = callback;

		actFSM.OnLoadState((int)QueenActFSM.States.Punch);

		turnFSM.CurrentState = UnitTurnFSM.States.Start;
	}

	/**
	 * [LOGIC] 設定女王角色狀態 
	 */
	public void SetState(QueenActFSM.States state){
		actFSM.OnLoadState( (int)state );
	}

	/**
	 * [VIEW] 
	 */
	public void SetBodyDirection( Role.Direction dir ){
		direction = dir;
		float angle = 0;

		// Back leaves the angle at 0, like Front.
		switch(dir)
		{
		case Role.Direction.Front:
			angle = 0;
			break;
		case Role.Direction.Left:
			angle = BodyLeftAngle;
			break;
		case Role.Direction.Right:
			angle = BodyRightAngle;
			break;
		}

		SetBodyRotation(angle);
	}

	public void SetBodyRotation(float rote){
		bodyObject.transform.localRotation = Quaternion.Euler(new Vector3(0, rote, 0));
	}
	
	/**
	 * 播Animation
	 */
	public float PlayAnimation(string name){
		// Returns the clip length in seconds, or 0 when the body or its Animation is missing.
		if( bodyObject == null ){
			return 0;
		}
		if( bodyObject.animation == null ){
			return 0;
		}

		bodyObject.animation.Play( name );
		
		return bodyObject.animation[name].length;
	}

	public void ShowWinningAction(){
		actFSM.OnLoadState((int)QueenActFSM.States.WinningAction);
	}
}
