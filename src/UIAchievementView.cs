/*
 * Achievement list screen: Init builds one UIAchiChild tile per achievement the player may see and
 * lays them out in a two column grid. Tapping a tile opens an UIAchievementInfoView popup for that
 * Id, and closing the screen notifies GUIController.
 */
using UnityEngine;

public class UIAchievementView : UIContainer {

    public GameObject listObject;

    private GameObject popAchiInfoObject;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        // Title and background are added before base.Init runs.
        AddTitle(L("TitleAchievement"));

        AddBackground();

        base.Init();

        // Counts placed tiles only, so hidden achievements leave no gaps in the grid.
        int count = 0;

        for (int i = 0; i < GameConfig.achiList.Count; i++) 
        {
            AchievementVO vo = GameConfig.achiList[i];

            // Achievements with Id 1 or lower are never listed.
            if (vo.Id > 1) 
            {
                // Shown when already earned, or when IsOpen is 1 and either there is no
                // prerequisite (UnlockAId 0) or the prerequisite is earned.
                if (Global.UserData.IsAchievement(vo.Id) || 
                    ((vo.UnlockAId == 0 && vo.IsOpen == 1) || 
                     (vo.UnlockAId > 0 && Global.UserData.IsAchievement(vo.UnlockAId) && vo.IsOpen == 1))) 
                {
                    GameObject go = CreateGameObject("UI/UIAchiChild");
                    go.transform.parent = listObject.transform.FindChild("DragList");
                    // Columns at x -210 and 210, rows 150 apart from y 180: count 3 gives x 210, y
                    // 30.
                    go.transform.localPosition = new Vector3(-210 + 420 * (count%2), 180 - 150 * (count/2), -0.5f);

                    UIAchiChild child = go.GetComponent<UIAchiChild>();
                    child.vo = vo;
                    child.onTap += OnAchiTap;
                    child.UpdateData();
                    count++;
                }
            }
        }
    }

    public override void Open()
    {
        base.Open();

        MoveIn();
    }

    public override void Closed()
    {
        base.Closed();

        GUIController.Instance.OnAchievementClose();
    }

    void OnAchiTap(System.Object obj)
    {
        int achiId = (int)obj;

        // Only one popup at a time; once the popup destroys itself, Unity's null check on the
        // destroyed object lets a new one open.
        if (popAchiInfoObject == null)
        {
            popAchiInfoObject = UIGameRoot.Add("UI/UIAchievementInfo");

            UIAchievementInfoView popAchiInfo = popAchiInfoObject.GetComponent<UIAchievementInfoView>();

            popAchiInfo.vo = GameConfig.GetAchievementById(achiId);

            popAchiInfo.Open();
        }
    }
}
