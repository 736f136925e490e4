using UnityEngine;

/// <summary>
/// A stage marker on an area page (child "Stages/&lt;Number&gt;"), shown once the user has the
/// stage. A tap moves the party there (event stage_tap, AreaController) and opens the rank panel,
/// or first the follower check of an event stage that asks for a follower.
/// </summary>
public class StageView : UIElement
{
    public StageVO vo;

    private Vector3 baseScale;

    public int stageId
    {
        set
        {
            vo = GameConfig.GetStageById(value);
            UpdateData();
        }
    }

    void Awake()
    {
        baseScale = transform.localScale;
        AddButtonMessage(gameObject, "OnTap");
    }

    public override void UpdateData()
    {
        base.UpdateData();
        gameObject.SetActive(Global.UserData.GetUserStage(vo.Id) != null);
    }

    public void OnTap()
    {
        if (Global.UserData.GetUserStage(vo.Id) == null)
        {
            return;
        }
        SendEvent("stage_tap", vo.Id);

        EventVO eventVO = GameConfig.GetEventByStageId(vo.Id);
        if (eventVO != null && eventVO.FollowerLimit > 0)
        {
            GUIController.Instance.OnEventFollowerOpen(vo.Id);
        }
        else
        {
            GUIController.Instance.mainObject.GetComponent<UIMainview>().OnRankOpen(vo.Id);
        }
    }

    /// <summary>
    /// Brings a newly unlocked stage up, enlarged.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        TweenScale.Begin(gameObject, 0.3f, baseScale * 1.3f);
    }

    public void ReturnToScale()
    {
        TweenScale.Begin(gameObject, 0.3f, baseScale);
    }
}
