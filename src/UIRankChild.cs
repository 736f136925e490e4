using UnityEngine;

/// <summary>
/// One rank of the rank panel: its number, energy cost and mission stars, locked above the stage's
/// open rank. A tap on an open rank goes on to the helper choice (AreaController.OnRankChoose).
/// </summary>
public class UIRankChild : UIElement
{
    public RankVO vo;

    public UILabel numberLab;
    public UILabel energyLab;
    public UISprite star1Sprite;
    public UISprite star2Sprite;
    public UISprite star3Sprite;
    public GameObject lockObject;

    private bool isLock;

    void Awake()
    {
        Init();
        AddButtonMessage(gameObject, "OnTap");
    }

    public override void UpdateData()
    {
        base.UpdateData();
        numberLab.text = vo.Number.ToString();
        energyLab.text = vo.CostEnergy.ToString();

        // The first rank of a stage is always open; the others open as the stage's open_rank rises.
        UserStageVO userStage = Global.UserData.GetUserStage(vo.StageId);
        isLock = vo.Number > 1 && (userStage == null || vo.Number > userStage.open_rank);
        lockObject.SetActive(isLock);

        // Mission holds a three-character string of stars per rank, "0" for a star not earned.
        string stars = "000";
        if (userStage != null && userStage.mission != null && userStage.mission.Length >= vo.Number)
        {
            stars = userStage.mission[vo.Number - 1];
        }
        star1Sprite.spriteName = stars.Substring(0, 1) == "0" ? "StarDark" : "StarLight";
        star2Sprite.spriteName = stars.Substring(1, 1) == "0" ? "StarDark" : "StarLight";
        star3Sprite.spriteName = stars.Substring(2, 1) == "0" ? "StarDark" : "StarLight";
    }

    public void OnTap()
    {
        if (!isLock)
        {
            GameController.Instance.areaController.OnRankChoose(vo.Id);
        }
    }
}
