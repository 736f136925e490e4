/*
 * The search state plays Idle and asks TargetScanner for the nearest object tagged "hero". If that
 * hero is on the side the body is not facing, the body turns over 0.5 s and direction is updated,
 * and Attack follows the turn. When there is no target or the body already faces it, the state
 * goes straight to Attack.
 */
using UnityEngine;
/************************************************************************/
/* 扫描最近,并转身背对
/************************************************************************/
public class StateMonsterActSearch : StateMonsterBase
{

    public override void OnStart()
    {
        base.OnStart();
        PlayAnimation("Idle");
        // OnFindTarget is passed as the callback; the turn and the move to Attack both begin from
        // it.
        TargetScanner.Instance.ScanTargetByTag(gameObject, "hero", this.OnFindTarget, TargetScanner.PickMode.Nearest);
    }


    public override void OnNext()
    {
        // Tweens on this object, its children and the body are stopped so no turn keeps running
        // into the Attack state.
        iTween.Stop(gameObject, true);
        iTween.Stop(model.bodyObject);
        base.OnNext();
        changeState((int)MonsterActFSM.States.Attack);
    }

    private void OnFindTarget(GameObject target)
    {
        if (target == null)
        {
            // With no target found, the turn is skipped and Attack begins directly.
            OnNext();
            return;
        }

        float time = 0.5f;

        if (model.direction== Role.Direction.Left)
        {
            if (target.transform.position.x > gameObject.transform.position.x)
            {
                iTween.RotateTo(model.bodyObject, iTween.Hash("y", model.BodyRightRotationY, "time", time, "onComplete", "OnRoteEnd", "oncompletetarget", gameObject));
                
                // direction changes as the tween starts, before the body has finished turning.
                model.direction = Role.Direction.Right;
                return;
            }

        }
        else if (model.direction == Role.Direction.Right)
        {
            if (target.transform.position.x < gameObject.transform.position.x)
            {
                iTween.RotateTo(model.bodyObject, iTween.Hash("y", model.BodyLeftRotationY, "time", time, "onComplete", "OnRoteEnd", "oncompletetarget", gameObject));
              
                model.direction = Role.Direction.Left;
                return;
            }
        }

        OnNext();
    }

     private void OnRoteEnd()
    {
        iTween.Stop(gameObject, true);
        iTween.Stop(model.bodyObject);
        // OnNext is deferred by a tiny Invoke, so Attack starts on a later frame, after iTween's
        // completion callback has returned.
        Invoke("OnNext", 0.001f);
    }
}
