/*
 * Loads one guided walkthrough at a time as a component on this GameObject, chosen by step index,
 * and routes any later index change raised by the loaded step back into OnLoadState.
 */
using UnityEngine;
using KGFAPI;
using KGFUtils;
using KGFTools;

/// <summary>
/// 教学用状态机
/// </summary>
public class THelpFSM : FSMBase {

    /// <summary>
    /// Indices map to values: None is 0, and Step1 to Step6 are 1 to 6.
    /// </summary>
    public enum States {
        None,
        Step1,
        Step2,
        Step3,
        Step4,
        Step5,
        Step6
    }

    public States currentState;
    public StateTutorialBase currentStateScript;


    /// <summary>
    /// This empty override means the base Start body doesn't run for this FSM.
    /// </summary>
    protected override void Start() {


    }

    public override void OnLoadState(int index) {
        base.OnLoadState(index);
        // The int is cast without a range check; 0 or any value outside 1 to 6 falls to default
        // and loads no script.
        currentState = (States)index;
        switch (currentState) {
            case States.Step1:
                currentStateScript = gameObject.AddComponent<StateTHelpStep1>();
                break;
            case States.Step2:
                currentStateScript = gameObject.AddComponent<StateTHelpStep2>();
                break;
            case States.Step3:
                currentStateScript = gameObject.AddComponent<StateTHelpStep3>();
                break;
            case States.Step4:
                currentStateScript = gameObject.AddComponent<StateTHelpStep4>();
                break;
            case States.Step5:
                currentStateScript = gameObject.AddComponent<StateTHelpStep5>();
                break;
            case States.Step6:
                currentStateScript = gameObject.AddComponent<StateTHelpStep6>();
                break;
            default:
                currentStateScript = null;
                break;
        }

        // The previous script isn't removed here; the StateTHelp steps destroy themselves in
        // OnEnd. OnStart runs only after state and the changeState subscription are set, so a step
        // that changes state during OnStart is already wired.
        if (currentStateScript != null) {
            state = currentStateScript;
            currentStateScript.changeState += OnLoadState;
            currentStateScript.OnStart();
        }
    }
}
