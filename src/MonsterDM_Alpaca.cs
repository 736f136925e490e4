/*
 * Plays the death sequence for alpaca monsters, chosen by monster id when StartAction runs. Ids
 * 3145 and 3146 escape: the body flickers between full and reduced scale, turns to y = 90, runs 20
 * units along local x and is then deactivated before OnActionEnd. Id 3147 plays the Die clip with
 * a timed death effect and ends when the clip length has passed. Each step is chained through
 * iTween completion callbacks or Invoke by method name. animTime is set per id, and the Die state
 * reads it for bosses.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 羊驼死亡动作
/// </summary>
public class MonsterDM_Alpaca : MonsterDeathModule
{

   
    /// <summary>
    /// These values are only reported through animTime; the real timing comes from the tweens and
    /// clip lengths below.
    /// </summary>
    private const float ANIM_TIME_D1 = 4.0f;
    private const float ANIM_TIME_D2 = 4.0f;
    private const float ANIM_TIME_D3 = 3.0f;
  
    private GameObject saddleObj;
    private GameObject bandageObj;

    private BossAM_Lizard am;
    private bool isUnderGroud;
    private float _totalTime;

    private GameObject deathEffect;
    /// <summary>
    /// Scale the body is left at once the flicker in MiniBodySize ends.
    /// </summary>
    private float mimScale = 0.6f;

	// Use this for initialization
	private void Start () {

	}

    private void InitModule()
    {
        bandageObj = model.specSetting.GetPartByName("Bandage");
        saddleObj = model.specSetting.GetPartByName("Saddle");

        // Hiding the state UI is deferred by 0.1 s through Invoke rather than done at once.
        Invoke("HideStateUI", 0.1f);

        model.DisableAllColliders();

        // For an id other than the three below, no sequence starts and animTime stays 0.
        animTime = 0;
        switch (model.monsterId)
        {
            case 3145:
                animTime = ANIM_TIME_D1;
                model.specSetting.SetEyeXActive(true);
                saddleObj.SetActive(false);
                bandageObj.SetActive(false);
                StartEscapeAction();
                break;
            case 3146:
                animTime = ANIM_TIME_D2;
                model.specSetting.SetEyeXActive(true);
                saddleObj.SetActive(false);
                // The bandage gets its shader reset and a 0.03 outline before it is shown.
                UFactory.ResetObjectShader(bandageObj);
                UFactory.SetObjectOutLine(bandageObj, 0.03f);
                bandageObj.SetActive(true);
                StartEscapeAction();
                break;
            case 3147:
                animTime = ANIM_TIME_D3;
                StartDeadthAction();
                break;
        }
    }
    private void HideStateUI()
    {
        model.HideStateUI();
    }

    /// <summary>
    /// With time 0.8 and 11 steps the interval is about 0.073 s. The flag flips before the check,
    /// so the scale goes 1, mimScale, 1 and so on. The eleventh step lands on 1, and the final
    /// SetScale leaves the body shrunk.
    /// </summary>
    private IEnumerator MiniBodySize(float time)
    {
        bool flag = false;
        int i = 0;
        int ln = 11;
        float interval = time / ln;
        while (i < ln)
        {
            flag = !flag;
            if (flag)
            {
                model.SetScale(1);
            }
            else
            {
                model.SetScale(mimScale);
            }
            i++;
            yield return new WaitForSeconds(interval);
        }

        model.SetScale(mimScale);
        StopCoroutine("MiniBodySize");
    }


    /// <summary>
    /// The eye X is hidden first. The body then turns to y = 90 over 0.6 s after the given delay,
    /// and iTween calls OnRoteOver by name on this GameObject when the turn ends.
    /// </summary>
    private void StartRotation(float time)
    {
        model.specSetting.SetEyeXActive(false);
        iTween.RotateTo(model.bodyObject, iTween.Hash("delay", time, "time", 0.6f, "y", 90, "onCompleteTarget", gameObject, "onComplete", "OnRoteOver"));
    }

    private void OnRoteOver()
    {
        Debug.Log("On Rote Over");
        StartEscapeOut();
    }



    private void StartEscapeOut()
    {
        model.PlayAnimation("Run",1.5f);
        model.PlayLoopSFX("Monster/E3 Alpaca Walk",1.0f);
        float time = 2f;
        // The target is 20 units past the current local x, reached linearly in 2 s, after which
        // OnEscapeOver runs.
        float x = model.gameObject.transform.localPosition.x + 20f;
        iTween.MoveTo(model.gameObject, iTween.Hash("time", time, "x", x, "isLocal", true, "easeType", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "OnEscapeOver"));
    
    }

    
    private void OnEscapeOver()
    {
        // The model is deactivated before OnActionEnd is called, so it leaves the scene as the
        // action ends.
        model.Active = false;
        OnActionEnd();
    }



    private void StartEscapeAction()
    {
        float time = 0.8f;
        // The rotation delay is 1.1 s, so the turn starts 0.3 s after the 0.8 s flicker. The
        // flicker runs from 0 to 0.8 s, the turn from 1.1 to 1.7 s and the run from 1.7 to 3.7 s.
        StartRotation(time + 0.3f);
        StartCoroutine("MiniBodySize", time);
        model.PlaySFX("Monster/E3 Alpaca Hurt");
    
    }


    private void StopRun()
    {
    
    }

    private void StartDeadthAction()
    {
        // The effect is shown at 0.8 s and hidden at 2.0 s. OnActionEnd waits for the full length
        // of the Die clip.
        deathEffect = model.specSetting.GetPartByName("DeadEffect");
        model.specSetting.SetEyeXActive(true);
        float time = model.PlayAnimation("Die");
        Invoke("OnActionEnd", time);
        model.PlaySFX("Monster/E3 Alpaca Death");
        Invoke("ShowDeathEffect", 0.8f);
        Invoke("HideDeathEffect", 2.0f);
    }

    private void ShowDeathEffect()
    {
        deathEffect.SetActive(true);
    }

    private void HideDeathEffect()
    {
        deathEffect.SetActive(false);
    }
    public override void StartAction(UnitDeathModuleBase.OnDeathActionOverDelegate callback)
    {
        // The base call runs before InitModule, so the callback is passed on before any sequence
        // starts.
        base.StartAction(callback);
        InitModule();
    }
}
