using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An area page of the map (prefab Area/Area&lt;id&gt; or Area/AreaEvent&lt;id&gt;): binds a
/// StageView to each stage marker "Stages/&lt;Number&gt;" of its area. stageList holds the markers
/// in stage number order, so stage number n is stageList[n - 1].
/// </summary>
public class AreaView : UIElement
{
    public int areaId;
    public List<GameObject> stageList = new List<GameObject>();

    public Vector3 localPosition
    {
        set { transform.localPosition = value; }
    }

    public override void UpdateData()
    {
        base.UpdateData();
        stageList.Clear();

        List<StageVO> stages = GameConfig.GetStageByAreaId(areaId);
        if (stages == null)
        {
            return;
        }
        stages.Sort((a, b) => a.Number.CompareTo(b.Number));
        foreach (StageVO stage in stages)
        {
            Transform marker = transform.FindChild("Stages/" + stage.Number);
            if (marker == null)
            {
                continue;
            }
            StageView stageView = marker.GetComponent<StageView>();
            if (stageView == null)
            {
                stageView = marker.gameObject.AddComponent<StageView>();
            }
            stageView.stageId = stage.Id;
            stageList.Add(marker.gameObject);
        }
    }
}
