/*
 * Plays the death sequence for lizard monsters, chosen by monster id. Ids 3112 and 3113 escape:
 * the scale flickers between 1 and 0.4 for 0.8 s (3112 also blinks the part "ci"), then the body
 * turns to y = 90, runs 20 units along local x, is deactivated and ends the action. Id 3114 reads
 * the under-ground flag from its attack module. If that flag is set, Attack3 plays first; either
 * way, OnActionEnd comes after the Die clip.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 沙虫死亡动作
/// </summary>
public class MonsterDM_Lizard : MonsterDeathModule
{

   
    private const float ANIM_TIME_D1 = 4.0f;
    private const float ANIM_TIME_D2 = 4.0f;
    private const float ANIM_TIME_D3 = 3.0f;

    private GameObject stingObj; 

    private BossAM_Lizard am;
    private bool isUnderGroud;
    private float _totalTime;
    /// <summary>
    /// Scale the body is left at once the flicker ends.
    /// </summary>
    private float mimScale = 0.4f;

	// Use this for initialization
	private void Start () {

	}

    private void InitModule()
    {
        Invoke("HideStateUI", 0.1f);

        model.DisableAllColliders();

       // For an id other than the three below, no sequence starts and animTime stays 0.
       animTime = 0;
        switch (model.monsterId)
        {
            case 3112:
                animTime = ANIM_TIME_D1;
                model.specSetting.SetEyeXActive(true);
                stingObj = model.specSetting.GetPartByName("ci");//刺
                StartEscapeAction();
                break;
            case 3113:
                animTime = ANIM_TIME_D2;
                model.specSetting.SetEyeXActive(true);
                stingObj = null;//已经被吃掉了
                StartEscapeAction();
                break;
            case 3114:
                isUnderGroud = false;
                // The as cast gives null when the attack module is another type; isUnderGroud then
                // stays false.
                am = model.attackModule as BossAM_Lizard;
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
    /// The part is set before the flag flips, so it is visible while the body is at mimScale. After
    /// 11 steps, of about 0.073 s each for 0.8 s, it is hidden and the body stays shrunk.
    /// </summary>
    private IEnumerator MiniBodySize(float time)
    {
        bool flag = false;
        int i = 0;
        int ln = 11;
        float interval = time / ln;
        while (i < ln)
        {
            if (stingObj != null)
            {
                stingObj.SetActive(flag);
            }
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

        if(stingObj!=null)
        {
             stingObj.SetActive(false);
        }
        model.SetScale(mimScale);
        StopCoroutine("MiniBodySize");
    }


    private void StartRotation(float time)
    {
        // The turn starts after the given delay and takes 0.6 s to reach y = 90 before OnRoteOver.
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
        float time = 2f;
        // The target is 20 units past the current local x, reached linearly over 2 s.
        float x = model.gameObject.transform.localPosition.x + 20f;
        iTween.MoveTo(model.gameObject, iTween.Hash("time", time, "x", x, "isLocal", true, "easeType", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "OnEscapeOver"));
    }


   
    private void OnEscapeOver()
    {
        // The model is deactivated before OnActionEnd is called.
        model.Active = false;
        OnActionEnd();
    }



    private void StartEscapeAction()
    {
        float time = 0.8f;
        // The turn is delayed by the flicker time, so it starts at 0.8 s and the run starts at 1.4
        // s.
        StartRotation(time);
        StartCoroutine("MiniBodySize", time);
        model.PlaySFX("Monster/E2 Lizard hurt");
       
    }



    private void StartDeadthAction()
    {

        if (am != null)
        {
            isUnderGroud = am.isUnderGroud;
        }



        if (isUnderGroud)
        {
            float time = model.PlayAnimation("Attack3", 2f);
            // Attack3 runs at speed 2, and Die starts after 30% of the time PlayAnimation
            // returned.
            Invoke("ShowDeathAnim", time * 0.3f);
        }
        else
        {
            ShowDeathAnim();
        }
    }

    private void ShowDeathAnim()
    {
        model.specSetting.SetEyeXActive(true);
        float time = model.PlayAnimation("Die");
        // OnActionEnd waits for the length of the Die clip.
        Invoke("OnActionEnd", time);
        model.PlaySFX("Monster/E2 Lizard death");
    }
    public override void StartAction(UnitDeathModuleBase.OnDeathActionOverDelegate callback)
    {
        base.StartAction(callback);
        InitModule();
    }
}
