/*
 * Drives the tutorial as a state machine whose states are step components added to this
 * GameObject. OnLoadState maps a step index to its component, makes it the base class's current
 * state, subscribes OnLoadState to the step's changeState event so the step can load the next one,
 * and starts it with OnStart.
 */
using UnityEngine;

public class TutorialFSM : FSMBase {
	public enum States
	{
		None = 0	//無狀態
		,Step1 = 1
		,Step2 = 2
		,Step3 = 3
		,Step4 = 4
		,Step5 = 5
		,Step6 = 6
		,Step7 = 7
	}
		
	/// <summary>
	/// 當前狀態
	/// </summary>
	public States currentState = States.None;
	public StateTutorialBase currentStateScript = null;
	
	
	#region MonoBehaviour			//=============================================
	
	// Use this for initialization
	protected override void Start () {				//初始化
	}
	
	#endregion
	
	#region OnState					//===============================================
	
	/// <summary>
	/// Ons the load state.載入指定狀態(從外部呼叫)
	/// </summary>
	/// <param name="index">Index.</param>
	public override void OnLoadState(int index)
	{       
		base.OnLoadState(index);
	
		// Any int is cast to States without a check, so an undefined value falls through to the
		// default branch.
		currentState = (States)index;
		switch (currentState)
		{
		case States.Step1:
			currentStateScript = gameObject.AddComponent<StateTutorialStep1>();
			break;
		case States.Step2:
			currentStateScript = gameObject.AddComponent<StateTutorialStep2>();
			break;
		case States.Step3:
			currentStateScript = gameObject.AddComponent<StateTutorialStep3>();
			break;
		case States.Step4:
			currentStateScript = gameObject.AddComponent<StateTutorialStep4>();
			break;
		case States.Step5:
			currentStateScript = gameObject.AddComponent<StateTutorialStep5>();
			break;
		case States.Step6:
		// Steps 6 and 7 both use the Step6 component.
		case States.Step7:
			currentStateScript = gameObject.AddComponent<StateTutorialStep6>();
			break;
			
		default:
			// None or any unmapped index starts no step and leaves state as it was.
			currentStateScript = null;
			break;
		}
		
		if (currentStateScript != null)
		{
			state = currentStateScript;
			currentStateScript.changeState += OnLoadState;
			currentStateScript.OnStart();			//Turn on
		}
		
	}

	#endregion
}
