using UnityEngine;

/// <summary>
/// Hero group.
/// </summary>
public class HeroGroup : UBehaviour
{
    /// <summary>
    /// Holds the hero and queen and drives the group FSM.
    /// </summary>
    public delegate void OnStateEndDelegate(HeroGroupActFSM.States state);

    /// <summary>
    /// The hero.
    /// </summary>
    public Hero hero;

    /// <summary>
    /// The queen.
    /// </summary>
    public Queen queen;

    /// <summary>
    /// The act FSM.
    /// </summary>
    public HeroGroupActFSM actFSM;

    /// <summary>
    /// The init state.
    /// </summary>
    public int initState = 0;

    /// <summary>
    /// The current state.
    /// </summary>
    private HeroGroupActFSM.States currentState;

    /// <summary>
    /// The on state end.
    /// </summary>
    public OnStateEndDelegate onStateEnd;
    /// <summary>
    /// Gets or sets the state of the current.
    /// </summary>
    /// <value>The state of the current.</value>
    public HeroGroupActFSM.States CurrentState
    {
        get
        {
            return currentState;
        }
        // The value is stored even before actFSM exists, but no state loads in that case.
        set
        {
            currentState = value;
            if (actFSM != null)
            {
                actFSM.OnLoadState((int)currentState);
            }
        }
    }

    /// <summary>
    /// Sets the state.
    /// </summary>
    /// <param name="state">State.</param>
    public void SetState(HeroGroupActFSM.States state)
    {
        CurrentState = state;
    }

	/// <summary>
	/// Is the hero group on area map?
	/// </summary>
	/// <value>The isOnAreaMap.</value>
	public bool isOnAreaMap
	{
		// Forwards to the queen; throws if queen is not assigned.
		get { return queen.isOnAreaMap;}
		set { queen.isOnAreaMap = value;}
	}

    // Use this for initialization
	void Start ()
    {
        Init();
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override void Init()
    {
        actFSM = gameObject.AddComponent<HeroGroupActFSM>();
        actFSM.initState = initState;

	}
}
