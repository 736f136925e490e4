/*
 * The idle state hides the eye X and plays the idle clip unless it is already current. If the turn
 * FSM is at Start, which Attack sets, it moves it to End; a Standby turn is left as is.
 */
using System;
using UnityEngine;
/************************************************************************/
/* 亡者待机
/************************************************************************/
public class StateMonsterActIdle : StateMonsterBase
{
    public override void OnStart()
    {
        base.OnStart();

        model.specSetting.SetEyeXActive(false);

        //UFactory.SetObjectOutLine 会调用动画层的接口，此接口之前就调用会导致异常
        if (!model.currntAnimName.Equals(model.ANIM_CLIP_IDLE))
            PlayAnimation(model.ANIM_CLIP_IDLE);

        switch (model.turnFSM.CurrentState)
        {
            case UnitTurnFSM.States.Standby:
                break;
            case UnitTurnFSM.States.Start:
                model.turnFSM.CurrentState = UnitTurnFSM.States.End;
                break;

        }
    }

}
