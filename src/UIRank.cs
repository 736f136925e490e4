using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The rank panel of the home screen (UIMainview.rankObject), slid in by UIMainview.OnRankOpen for
/// the tapped stage: one UIRankChild per rank of that stage, in rank order.
/// </summary>
public class UIRank : UIElement
{
    public int stageId;
    public GameObject contentObject;
    public List<GameObject> ranksObject = new List<GameObject>();

    public override void UpdateData()
    {
        base.UpdateData();

        foreach (GameObject rankObject in ranksObject)
        {
            Destroy(rankObject);
        }
        ranksObject.Clear();

        for (int number = 1; GameConfig.GetRankByStageAndLevel(stageId, number) != null; number++)
        {
            GameObject rankObject = CreateGameObject("UI/UIRankChild");
            rankObject.transform.parent = contentObject.transform;
            rankObject.transform.localPosition = new Vector3(180 * (number - 1), 0, 0);
            rankObject.transform.localScale = Vector3.one;

            UIRankChild child = rankObject.GetComponent<UIRankChild>();
            child.vo = GameConfig.GetRankByStageAndLevel(stageId, number);
            child.UpdateData();
            ranksObject.Add(rankObject);
        }
    }
}
