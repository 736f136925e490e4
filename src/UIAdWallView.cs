/*
 * Free ticket screen whose get button asks LiMeiManager for an ad wall; closing it notifies
 * GUIController.
 */
using UnityEngine;

public class UIAdWallView : UIContainer {

    public GameObject getObject;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        AddTitle("免费奖券",UITitle.TitleType.None);

        base.Init();

        this.AddButtonMessage(getObject,"OnGetTap");
    }

    public override void Open()
    {
        base.Open();

        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();

        GUIController.Instance.OnAdWallClose();
    }

    protected override void OnMoveInFinish(UITweener tweener)
    {
        base.OnMoveInFinish(tweener);
    }

    void OnGetTap()
    {
        // Only sends the request; no result is handled here.
        LiMeiManager.Instance.RequestAdWall();
    }
}
