/*
 * Base class for monster action states. It looks up the Monster component on the same GameObject
 * and caches it, and offers helpers that play or stop clips on the legacy Animation of the model's
 * bodyObject.
 */
using UnityEngine;
/************************************************************************/
/* 亡者状态基础
/************************************************************************/
public class StateMonsterBase : StateBase
{
    private Monster _model;

    public Monster model
    {
        get
        {
            // The lookup runs on first use and again only while the cached value is null.
            if (_model == null)
            {
                _model = gameObject.GetComponent<Monster>();
            }
            return _model;
        }
    }
    /// <summary>
    /// A missing clip returns 0 and leaves the current animation playing. Otherwise every clip is
    /// stopped, this one plays at the given speed, and the clip length at speed 1 is returned. For
    /// example, a 2 s clip played at speed 0.5 still returns 2.
    /// </summary>
    protected float PlayAnimation(string name, float speed)
    {
        
        AnimationState animState = model.bodyObject.animation[name];
        if (animState != null)
        {
            model.bodyObject.animation.Stop();
            model.bodyObject.animation.Play(name);
            animState.speed = speed;
            return animState.length;
        }
        return 0;
    }

    protected float PlayAnimation(string name)
    {
        return PlayAnimation(name, 1);
    }

    protected void StopAnimation()
    {
        model.bodyObject.animation.Stop();
    }
}
