using UnityEngine;

/// <summary>
/// A state machine on a GameObject: Start loads initState; OnLoadState ends and removes the current
/// state before a subclass adds the new one.
/// </summary>
public class FSMBase : UBehaviour
{
    public int initState;

    public StateBase state;

    protected virtual void Start()
    {
        OnLoadState(initState);
    }

    /// <summary>
    /// Ends the current state and destroys its component; subclasses then add the state for index.
    /// </summary>
    public virtual void OnLoadState(int index)
    {
        if (state != null)
        {
            state.OnEnd();
            Destroy(state);
        }
        state = null;
    }
}
