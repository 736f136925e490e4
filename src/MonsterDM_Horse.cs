/*
 * Plays the death sequence for horse monsters, chosen by monster id. Ids 3148 and 3149 escape: the
 * body flickers between full and 0.4 scale while a part blinks, then turns to y = 90. Escape type
 * 1 (3148) flies, first rising 1 unit and then moving 20 along x and 2 up. Type 2 (3149) runs 20
 * along x. Both deactivate the model and call OnActionEnd. Id 3150 plays the Dead clip and ends
 * after its length.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 马死亡动作
/// </summary>
public class MonsterDM_Horse : MonsterDeathModule
{
   
    private const float ANIM_TIME_D1 = 4.0f;
    private const float ANIM_TIME_D2 = 4.0f;
    private const float ANIM_TIME_D3 = 3.0f;

    private GameObject stingObj; 

    private BossAM_Lizard am;
    private bool isUnderGroud;
    private float _totalTime;
    private float mimScale = 0.4f;

    /// <summary>
    /// 1 picks the fly-out in OnRoteOver and any other value the ground run; StartEscapeAction
    /// overwrites it.
    /// </summary>
    private int currentEscapeType = 1;
 

    private void Start () {

	}

    private void InitModule()
    {
        Invoke("HideStateUI", 0.1f);

        model.DisableAllColliders();

        animTime = 0;
        // For an id other than the three below, no sequence starts and animTime stays 0.
        switch (model.monsterId)
        {
            case 3148:
                animTime = ANIM_TIME_D1;
                model.specSetting.SetEyeXActive(true);
                stingObj = model.specSetting.GetPartByName("A");//Sting  A
                StartEscapeAction();
                break;
            case 3149:
                animTime = ANIM_TIME_D2;
                model.specSetting.SetEyeXActive(true);
                stingObj = model.specSetting.GetPartByName("Fly");//Sting  Fly
                StartEscapeAction(2);
                break;
            case 3150:
                isUnderGroud = false;
                am = model.attackModule as BossAM_Lizard;
                animTime = ANIM_TIME_D3;
                stingObj = null;
                StartDeadthAction();
                break;
        }
    }
    private void HideStateUI()
    {
        model.HideStateUI();
    }

    /// <summary>
    /// The part is set before the flag flips, so it shows the opposite of the scale. Step one hides
    /// it at scale 1, step two shows it at 0.4, and so on. After 11 steps, of about 0.073 s each
    /// for 0.8 s, it is hidden and the body is left at mimScale.
    /// </summary>
    private IEnumerator MiniBodySize(float time)
    {
        bool flag = false;
        int i = 0;
        int ln = 11;
        float interval = time / ln;
        while (i < ln)
        {
            // The blink is skipped when stingObj is null; the scaling still runs.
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

        if (stingObj != null)
        {
            stingObj.SetActive(false);
        }
        model.SetScale(mimScale);
        StopCoroutine("MiniBodySize");
    }


    private void StartRotation(float time)
    {
        // The turn starts after the given delay and takes 0.6 s to reach y = 90, then OnRoteOver
        // picks the exit path.
        iTween.RotateTo(model.bodyObject, iTween.Hash("delay", time, "time", 0.6f, "y", 90, "onCompleteTarget", gameObject, "onComplete", "OnRoteOver"));
    }

    private void OnRoteOver()
    {
        Debug.Log("On Rote Over");
        if (currentEscapeType == 1)
        {
            StartEscapeFlyOut();
        }
        else
        {
            StartEscapeOut();
        }
    }




    private void StartEscapeOut()
    {
        // Enter3 plays at speed 6 during the 2 s, 20 unit linear move.
        model.PlayAnimation("Enter3", 6f);
        float time = 2f;
        float x = model.gameObject.transform.localPosition.x + 20f;
        iTween.MoveTo(model.gameObject, iTween.Hash("time", time, "x", x, "isLocal", true, "easeType", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "OnEscapeOver"));
    }

    private void OnEscapeOver()
    {
        model.Active = false;
        OnActionEnd();
    }

    private void StartEscapeFlyOut()
    {
        model.PlayAnimation("Enter1", 1.5f);
        float time = 0.5f;
        // First leg of the fly-out: 1 unit up in 0.5 s, then OnFlyup.
        float y = model.gameObject.transform.localPosition.y + 1f;
        iTween.MoveTo(model.gameObject, iTween.Hash("time", time, "y", y, "isLocal", true, "easeType", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "OnFlyup"));
    }

    /// <summary>
    /// Second leg, starting from the raised position: +20 on x and +2 on y over 2 s, so the total
    /// rise is 3 units. Enter1 is restarted for this leg.
    /// </summary>
    private void OnFlyup()
    {
        model.PlayAnimation("Enter1", 1.5f);
        float time = 2f;
        float x = model.gameObject.transform.localPosition.x + 20f;
        float y = model.gameObject.transform.localPosition.y + 2f;
        iTween.MoveTo(model.gameObject, iTween.Hash("time", time, "x", x, "y", y, "isLocal", true, "easeType", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "OnEscapeOver"));
    }

    private void StartEscapeAction(int escapeType = 1)
    {
        // Stored before the turn starts, because OnRoteOver reads it about 1.4 s later (0.8 s
        // delay plus 0.6 s turn).
        currentEscapeType = escapeType;
        float time = 0.8f;
        StartRotation(time);
        StartCoroutine("MiniBodySize", time);
        model.PlaySFX("Monster/E303 BOSS Hurt");
       
    }

    private void StartDeadthAction()
    {
        model.specSetting.SetEyeXActive(true);
        float time = model.PlayAnimation("Dead");
        // OnActionEnd waits for the length of the Dead clip.
        Invoke("OnActionEnd", time);
        model.PlaySFX("Monster/E303 BOSS Death");
    }
    public override void StartAction(UnitDeathModuleBase.OnDeathActionOverDelegate callback)
    {
        // The base call runs before InitModule, so the callback is passed on before any sequence
        // starts.
        base.StartAction(callback);
        InitModule();
    }
}
