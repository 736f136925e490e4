/*
 * The hurt state plays a hurt sound right away. After 0.05 s it plays the hurt clip, sets the turn
 * to Standby and shows the HurtEffect part. It then returns to Idle after 0.8 s, or after the hurt
 * clip length for bosses. Bosses show the eye X while hurt and hide it again on exit.
 */
using UnityEngine;

public class StateMonsterActHurt : StateMonsterBase
{

    public override void OnStart()
    {
        base.OnStart();
        PlayHurtSFX();
        if (model.isBoss)
        {
            model.specSetting.SetEyeXActive(true);
        }
        // The clip and effect start 0.05 s after the sound.
        Invoke("OnHurtAction", 0.05f);
    }

    public override void OnNext()
    {
        if (model.isBoss)
        {
            model.specSetting.SetEyeXActive(false);
        }
        model.PlayAnimation("Idle");
        base.OnNext();
        changeState((int)MonsterActFSM.States.Idle);
    }


    private void OnHurtAction()
    {
        // Played at speed 1, so the returned length equals its play time.
        float time = PlayAnimation(model.ANIM_CLIP_HURT);

        model.turnFSM.CurrentState = UnitTurnFSM.States.Standby;
        GameObject part = model.specSetting.GetPartByName("HurtEffect");
        if (part != null)
        {
            part.SetActive(true);
            MonsterSkillEffect mse = part.GetComponent<MonsterSkillEffect>();
            if (mse != null)
            {
                mse.StartEffect();
            }
        }

        float delay = 0.8f;
        if (model.isBoss)
        {
          // A boss waits the full hurt clip before returning to Idle; a missing clip gives 0 and a
          // near-immediate exit.
          delay = time;
        }
        Invoke("OnNext", delay);
    }
    /// <summary>
    /// 设置面朝方向
    /// </summary> 
    private void SetFaceDirection()
    {
         // Faces the hit source: a source left of this object turns the body Left, otherwise
         // Right. The direction is changed only when it is currently the opposite, and a missing
         // damageVo or a locked direction leaves it unchanged.
         if(model.damageVo==null)
         {
             Debug.Log("Can't find DamageVO!!");
             return;
         }

        if (model.specSetting.lockDirection)
        {
            return;
        }
        if (model.damageVo.hitSourcePos.x < this.gameObject.transform.position.x)
        {
            if (model.direction ==Role.Direction.Right)
            {
                model.SetBodyDirection(Role.Direction.Left);
            }
        }
        else
        {
            if (model.direction== Role.Direction.Left)
            {
                model.SetBodyDirection(Role.Direction.Right);
            }
        }
    }

    private void PlayHurtSFX()
    {
        // A missing or empty hurtSFX falls back to the default hit sound.
        string sfx = model.specSetting.hurtSFX;
        if (!string.IsNullOrEmpty(sfx))
        {
            model.PlaySFX(sfx);
        }
        else
        {
            model.PlaySFX("Heroes/10 Hit");
        }
    }

}
