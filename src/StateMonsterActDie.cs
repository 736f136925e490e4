/*
 * Handles a monster's death. It pulls the monster to z = -1.5, disables colliders, fires the
 * drop-item callback, stops an active attack module and asks BattleResourceManager for a death
 * module by monster id. A returned module runs with OnDeadEnd as its completion, and bosses report
 * dm.animTime through onBossDead. Otherwise the default path plays the sound and effect; bosses
 * play the die clip at half speed, while others shrink away and move off screen. OnDeadEnd calls
 * model.Die and hides the GameObject unless keepBody is set.
 */
using UnityEngine;
/************************************************************************/
/* 亡者死亡
/************************************************************************/
public class StateMonsterActDie : StateMonsterBase
{
    private MonsterDeathModule dm;

    /// <summary>
    /// Offset added to the world position after the shrink, which moves the body 1000 units along
    /// -z.
    /// </summary>
    private Vector3 outPos = new Vector3(0f, 0f, -1000f);

    /// <summary>
    /// Decides whether OnDeadEnd deactivates the GameObject; bosses keep theirs.
    /// </summary>
    private bool keepBody;
    public override void OnStart()
    {
        Debug.Log(">>> Monster[" + gameObject.name + "] was Dead!!");

        base.OnStart();
        //取消 Item 遮挡

        float x = transform.localPosition.x;
        float y = transform.localPosition.y;
        float z = -1.5f;
        transform.localPosition = new Vector3(x, y, z);
        model.DisableAllColliders();

        if (model.onDropItem != null)
        {
            model.onDropItem(model);
        }

        if (model.attackModule != null)
        {
            if (model.attackModule.Active)
                model.attackModule.StopAction();
        }

        // The as cast yields null for a module that is not a MonsterDeathModule, which sends
        // control to the default path.
        dm = BattleResourceManager.Instance.CreateUnitDeadthModule(model.monsterId, model.gameObject) as MonsterDeathModule;

        if (dm != null)
        {
            // model must be set before StartAction, because the module's InitModule reads it at
            // once.
            dm.model = model;
            dm.StartAction(OnDeadEnd);
            keepBody = false;
            if (model.monsterType == "boss")
            {
                keepBody = true;
                // dm.animTime is read after StartAction because the module's InitModule sets it
                // there.
                Debug.Log("Boss Dead Anim Time: " + dm.animTime);
                if (model.onBossDead != null)
                {
                    model.onBossDead(model, dm.animTime);
                }
            }
        }
        else
        {
            StartDefaultDeathAction();
        }

    }


    private void StartDefaultDeathAction()
    {
        PlayDeathSFX();

        ShowDeadEffect();

        float animTime = 1;
        if (model.monsterType == "boss")
        {
            model.specSetting.SetEyeXActive(true);
            // PlayAnimation returns the clip length at speed 1, so at speed 0.5 the clip lasts
            // twice that. For a 1.5 s clip, OnDeadEnd runs at 1.5 * 2 + 1 = 4 s. A missing clip
            // returns 0, so it runs at 1 s.
            animTime = PlayAnimation(model.ANIM_CLIP_DIE, 0.5f);
            if (model.onBossDead != null)
            {
                model.onBossDead(model, animTime * 2 + 1);
            }

            keepBody = true;
            Invoke("OnDeadEnd", animTime * 2 + 1);
            return;
        }

        keepBody = false;
        // Non-boss monsters start shrinking after 0.1 s.
        Invoke("SetObjectScale", 0.1f);
    }

    private void SetObjectScale()
    {
        float animTime = PlayAnimation(model.ANIM_CLIP_HURT);
        // The shrink to 0.01 lasts as long as the hurt clip, and OnScaleOver follows 0.05 s after
        // it.
        iTween.ScaleTo(gameObject, Vector3.one * 0.01f, animTime);
        Invoke("OnScaleOver", animTime + 0.05f);
    }

    private void OnScaleOver()
    {
        // The world position is moved, not the local one.
        model.gameObject.transform.position += outPos;
        OnDeadEnd();
    }

    private void OnDeadEnd()
    {
        model.Die();
        // Any tween still running on this object is stopped, and the object is hidden unless
        // keepBody is set.
        iTween.Stop(gameObject);
        if (!keepBody)
        {
            gameObject.SetActive(false);
        }
    }



    private void PlayDeathSFX()
    {
        // A missing or empty deathSFX falls back to the default monster death sound.
        string sfx = model.specSetting.deathSFX;
        if (!string.IsNullOrEmpty(sfx))
        {
            model.PlaySFX(sfx);
        }
        else
        {
            model.PlaySFX("Monster/Monster death 2");
        }
    }

    private void ShowDeadEffect()
    {
        // The DeadEffect part is optional; its MonsterSkillEffect is started only when one is
        // attached.
        GameObject part = model.specSetting.GetPartByName("DeadEffect");
        if (part != null)
        {
            part.SetActive(true);
            MonsterSkillEffect mse = part.GetComponent<MonsterSkillEffect>();
            if (mse != null)
            {
                mse.StartEffect();
            }
        }
    }
}
