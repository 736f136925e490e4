/*
 * Turns a state index into one of five monster action states, adds that state's component to this
 * GameObject and starts it. It subscribes OnLoadState to the state's changeState event, so each
 * state picks the next one by passing an enum value back in. That makes the Idle, Search, Attack,
 * Hurt and Die components form one loop driven by their own transitions.
 */
using UnityEngine;

public class MonsterActFSM : FSMBase
{
    public enum States
    {
        Idle = 0,
        Search,
        Attack,
        Hurt,
        Die,
    }

    public States currentState;

    public override void OnLoadState(int index)
    {
        base.OnLoadState(index);
        currentState = (States)index;
        switch (currentState)
        {
            case States.Idle:
                state = this.gameObject.AddComponent<StateMonsterActIdle>() as StateBase;
                break;
            case States.Search:
                state = this.gameObject.AddComponent<StateMonsterActSearch>() as StateBase;
                break;
            case States.Attack:
                state = this.gameObject.AddComponent<StateMonsterActAttack>() as StateBase;
                break;
            case States.Hurt:
                state = this.gameObject.AddComponent<StateMonsterActHurt>() as StateBase;
                break;
            case States.Die:
                state = this.gameObject.AddComponent<StateMonsterActDie>() as StateBase;
                break;
        }

        // The hook-up and start only happen when a state was chosen; an index outside the enum
        // matches no case and adds no component.
        if (state != null)
        {
            state.changeState += this.OnLoadState;
            state.OnStart();
        }
    }
}
