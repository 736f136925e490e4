using UnityEngine;

/// <summary>
/// One state of an FSMBase machine: a component on the machine's object. A state asks its machine
/// for the next state through changeState(index).
/// </summary>
public class StateBase : UBehaviour
{
    public delegate void OnChangeState(int index);

    public OnChangeState changeState;

    public virtual void OnStart()
    {
    }

    public virtual void OnNext()
    {
    }

    public virtual void OnEnd()
    {
    }
}
