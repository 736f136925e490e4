/*
 * Plays the death sequence for elephant monsters, chosen by monster id. Ids 3115 and 3116 escape:
 * for about 0.8 s the model swaps between two part sets (tooth pairs for 3115, two body meshes for
 * 3116) through onBodySetChange. Meanwhile the body turns to y = 90, then runs 20 units along
 * local x and is deactivated before OnActionEnd. Id 3117 plays Die, preceded by Attack3 when the
 * stored attack module reports it is under ground, and ends 1 s after the clip. The swap handler
 * is assigned before the coroutine that calls it starts.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 大象死亡动作
/// </summary>
public class MonsterDM_Elephant : MonsterDeathModule
{
    /// <summary>
    /// A true flag shows the first part set and hides the second; false does the reverse.
    /// </summary>
    public delegate void OnBodySetChangeHandler(bool flag);

    private const string TOOTH_1_NAME = "tooth_1";
    private const string TOOTH_2_NAME = "tooth_2";
    private const string TOOTH_3_NAME = "tooth_3";
    private const string TOOTH_4_NAME = "tooth_4";

    private const string BODY_1_NAME = "Elephant";
    private const string BODY_2_NAME = "Elephant1";

    private const float ANIM_TIME_D1 = 4.0f;
    private const float ANIM_TIME_D2 = 4.0f;
    private const float ANIM_TIME_D3 = 3.0f;

    private GameObject tooth1;
    private GameObject tooth2;
    private GameObject tooth3;
    private GameObject tooth4;

    private GameObject body1;
    private GameObject body2;

    private BossAM_Lizard am;
    private bool isUnderGroud;
    private float _totalTime;

    /// <summary>
    /// Set by StartBodySet_1 or StartBodySet_2; ShowBodyChange calls it with no null check, so it
    /// must be assigned first.
    /// </summary>
    private OnBodySetChangeHandler onBodySetChange;

    private float mimScale = 0.4f;
    // Use this for initialization
    void Start()
    {

    }

    private void InitModule()
    {
        Invoke("HideStateUI", 0.1f);

        model.DisableAllColliders();

        // The eye X is turned on for every id before the switch.
        model.specSetting.SetEyeXActive(true);
        // For an id other than the three below, no sequence starts and animTime stays 0.
        animTime = 0;
        switch (model.monsterId)
        {
            case 3115:
                StartBodySet_1();
                break;
            case 3116:
                StartBodySet_2();
                break;
            case 3117:
                animTime = ANIM_TIME_D3;
                StartDeadthAction();
                break;
        }
    }


    private void HideStateUI()
    {
        model.HideStateUI();
    }


    private void StartBodySet_1()
    {
        animTime = ANIM_TIME_D1;
        tooth1 = model.specSetting.GetPartByName(TOOTH_1_NAME);
        tooth2 = model.specSetting.GetPartByName(TOOTH_2_NAME);

        tooth3 = model.specSetting.GetPartByName(TOOTH_3_NAME);
        tooth4 = model.specSetting.GetPartByName(TOOTH_4_NAME);

        onBodySetChange = OnBodySetChange_1;
        StartEscapeAction();
    }

    /// <summary>
    /// true shows tooth_1 and tooth_2 and hides tooth_3 and tooth_4; false leaves only tooth_3 and
    /// tooth_4 visible.
    /// </summary>
    private void OnBodySetChange_1(bool flag)
    {
        tooth1.SetActive(flag);
        tooth2.SetActive(flag);
        tooth3.SetActive(!flag);
        tooth4.SetActive(!flag);
    }

    private void StartBodySet_2()
    {
        animTime = ANIM_TIME_D2;
        body1 = model.specSetting.GetPartByName(BODY_1_NAME);
        body2 = model.specSetting.GetPartByName(BODY_2_NAME);
        // Elephant1 is switched on only while the outline is applied, then hidden until the swap
        // shows it.
        body2.SetActive(true);
        UFactory.SetMonsterOutline(body2);
        body2.SetActive(false);

        onBodySetChange = OnBodySetChange_2;
        StartEscapeAction();
    }

    private void OnBodySetChange_2(bool flag)
    {
        Debug.Log("-----------SetBodyChange: " + flag);
        body1.SetActive(flag);
        // false hides Elephant and shows Elephant1, which is the state left at the end.
        body2.SetActive(!flag);
    }

    /// <summary>
    /// With time 0.8 and 11 steps the interval is about 0.073 s. The flags run true, false and so
    /// on, ending on true. After two more intervals (about 0.145 s) a final false leaves the second
    /// part set showing, for about 0.95 s in total.
    /// </summary>
    private IEnumerator ShowBodyChange(float time)
    {
        bool flag = false;
        int i = 0;
        int ln = 11;
        float interval = time / ln;
        while (i < ln)
        {
            flag = !flag;
            onBodySetChange(flag);
            i++;
            yield return new WaitForSeconds(interval);
        }

        yield return new WaitForSeconds(interval * 2);
        onBodySetChange(false);
        StopCoroutine("ShowBodyChange");
    }


    private void StartRotation(float time)
    {
        // The turn starts after the delay, while ShowBodyChange is still in its last wait. It
        // takes 0.6 s to reach y = 90 and then calls OnRoteOver.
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
        float x = model.gameObject.transform.localPosition.x + 20f;
        // The run moves 20 local units along x, linearly over 2 s, then calls OnEscapeOver.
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
        // The same 0.8 s is both the rotation delay and the swap duration, so the turn begins once
        // the 11 swaps are done.
        StartRotation(time);
        StartCoroutine("ShowBodyChange", time);
    }



    private void StartDeadthAction()
    {

        // When am is null, isUnderGroud keeps its current value.
        if (am != null)
        {
            isUnderGroud = am.isUnderGroud;
        }



        if (isUnderGroud)
        {
            float time = model.PlayAnimation("Attack3", 2f);
            // Attack3 plays at speed 2, and Die starts after 30% of the time PlayAnimation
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
        // OnActionEnd waits 1 s beyond the Die clip length.
        Invoke("OnActionEnd", time + 1f);
    }

    public override void StartAction(OnDeathActionOverDelegate callback)
    {
        base.StartAction(callback);
        InitModule();
    }
}
