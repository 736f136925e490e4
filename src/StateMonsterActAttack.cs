/*
 * The attack state marks the turn as Start and creates the attack module for this monster id if
 * none exists yet. It then activates and runs the module. When the module signals onActionEnd, it
 * is stopped, its callback is cleared and the state returns to Idle. With no module, the state
 * goes straight to Idle.
 */
using UnityEngine;
public class StateMonsterActAttack : StateMonsterBase
{
    private GameObject target;
    private UnitAttackModuleBase attckModule;

    public override void OnStart()
    {
        base.OnStart();

        model.turnFSM.CurrentState = UnitTurnFSM.States.Start;

      
        if (model.attackModule == null)
        {
            model.attackModule = UFactory.CreateUnitAttackModule(model.monsterId, gameObject);
        }
        attckModule = model.attackModule;
        if (attckModule != null)
        {
            attckModule.Active = true;
            attckModule.onActionEnd = OnAttackEnd;
            attckModule.StartAction();
        }
        else
        {
            OnNext();
        }
    }
    public override void OnNext()
    {
        base.OnNext();
        changeState((int)MonsterActFSM.States.Idle);
    }
 
    private void OnAttackEnd()
    {
        attckModule.StopAction();
        // The callback is cleared so that a later run of the same module does not call back into
        // this finished state.
        attckModule.onActionEnd = null;
        OnNext();
    }
}
