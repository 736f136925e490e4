/*
 * Treasure boat map. Each of the first five points stands for a chapter: it shows only when the
 * user has that chapter's first stage, and carries a UIBoatChild when bonus stage data has a boat
 * for its area. Boats are kept per point in boats, created on demand and destroyed when their area
 * has none. Open and the bonus_stage_update event both rerun this check through UpdateData.
 */
using UnityEngine;
using System;

public class UIBoatView : UIContainer {

    public GameObject[] points;
    public GameObject[] boats;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        AddTitle(L("titleBoat"),UITitle.TitleType.None);

        base.Init();

        RegistEvents();

        InitBoat();
    }

    public override void Open()
    {
        base.Open();

        UpdateData();

        MoveIn();

        GAIState.Send("treasure_Boat", "open");
    }

    public override void UpdateData()
    {
        base.UpdateData();

        CheckPoints();
    }

    public override void Closed()
    {
        base.Closed();

        GUIController.Instance.OnBoatClose();
    }

    private void InitBoat()
    {
        // Replaces any inspector value with an empty array the size of points; slot i holds the
        // boat on point i.
        boats = new GameObject[points.Length];
    }

    private void CheckPoints()
    {
        // Only the first five points are checked, so points needs at least five entries.
        for (int i = 0; i < 5; i++)
        {
            GameObject p = points[i];
            // i = 2 gives area 103 and stage 10301.
            int area = Int32.Parse("10" + (i + 1).ToString());
            int stage = Int32.Parse("10" + (i + 1).ToString() + "01");
            int chap = i + 1;

            UserStageVO us = Global.UserData.GetUserStage(stage);

            // No record for the stage hides the point, and with it any boat parented to it.
            if (us != null)
            {
                p.SetActive(true);

                Transform tp = p.transform.FindChild("Point/Background");

                UISprite pointSprite = tp.GetComponent<UISprite>();

                // A boat for the area shows sprite "Point" and a created or reused boat; none
                // shows "Point2" and destroys the slot's boat.
                BoatStageVO vo = Global.UserData.bonus_stage.GetBoatByArea(area);

                if (vo != null)
                {
                    pointSprite.spriteName = "Point";

                    GameObject b = CrateBoatToPoint(i);
                    UIBoatChild boat = b.GetComponent<UIBoatChild>();
                    boat.vo = vo;
                    boat.UpdateData();
                }
                else
                {
                    pointSprite.spriteName = "Point2";

                    if (boats[i] != null)
                    {
                        GameObject.Destroy(boats[i]);
                        boats[i] = null;
                    }
                }
            }
            else
            {
                p.SetActive(false);
            }
        }
    }

    private GameObject CrateBoatToPoint(int pointIndex)
    {
        GameObject boat = boats[pointIndex];

        // Reuses the slot's boat so repeated refreshes don't stack copies.
        if (boat == null)
        {
            boat = CreateGameObject("UI/Boat/UIBoatChild");
            boat.transform.parent = points[pointIndex].transform;
            boat.transform.localScale = Vector3.one;
            boat.transform.localPosition = Vector3.one;

            boats[pointIndex] = boat;
        }

        return boat;
    }
	
	private void RegistEvents()
    {
        // Every bonus_stage_update event reruns UpdateData.
        AddListener("bonus_stage_update", _UpdateBoat);
    }

    private void _UpdateBoat(System.Object obj)
    {
        UpdateData();
    }
}
