/*
 * Holds bonus-stage data as raw stage ids and BoatStageVO lists, and exposes them as StageVO lists
 * looked up through GameConfig. The constructor starts every array and list empty. CoinStages,
 * ChestStage and BoatStage build a new list on each read and skip null or empty sources.
 * GetBoatByArea searches boat_all_stage by area.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserBonusStageVO
{
    public Int32[] coin_stage;
    public Int32[] chest_stage;
    public Single coin_multiplier;

    //時間制限
    public Int32 time_limit;

    public List<BoatStageVO> boat_stage;
    public List<BoatStageVO> boat_cmooing_stage;
    public List<BoatStageVO> boat_all_stage;


    public UserBonusStageVO()
    {
        coin_stage = new Int32[0];

        chest_stage = new Int32[0];
        boat_stage = new List<BoatStageVO>();

        boat_cmooing_stage = new List<BoatStageVO>();

        boat_all_stage = new List<BoatStageVO>();
    }

    public List<StageVO> CoinStages
    {
        get
        {
            List<StageVO> ret = new List<StageVO>();

            // A null array, which can happen if the public field is reassigned, gives an empty
            // list instead of throwing.
            if (coin_stage != null && coin_stage.Length > 0)
            {
                for (int i = 0; i < coin_stage.Length; i++)
                {
                    ret.Add(GameConfig.GetStageById(coin_stage[i]));
                }
            }

            return ret;
        }
    }

    public List<StageVO> ChestStage
    {
        get
        {
            List<StageVO> ret = new List<StageVO>();

            if (chest_stage != null && chest_stage.Length > 0)
            {
                for (int i = 0; i < chest_stage.Length; i++)
                {
                    ret.Add(GameConfig.GetStageById(chest_stage[i]));
                }
            }

            return ret;
        }
    }

    public List<StageVO> BoatStage
    {
        get
        {
            List<StageVO> ret = new List<StageVO>();

            if (boat_stage != null && boat_stage.Count > 0)
            {
                for (int i = 0; i < boat_stage.Count; i++)
                {
                    // Only each boat's stageId is used here; status and the time fields are
                    // dropped.
                    ret.Add(GameConfig.GetStageById(boat_stage[i].stageId));
                }
            }

            return ret;
        }
    }

    public BoatStageVO GetBoatByArea(int area)
    {

        // The area is the stage id divided by 100 with integer truncation, so stage 1250 is in
        // area 12 and stage 99 is in area 0.
        var result = this.boat_all_stage.Where(boat => boat.stageId / 100 == area);

        // Returns the first match in list order, or null when no boat in boat_all_stage is in that
        // area.
        if (result.Count() > 0)
        {
            return result.First();
        }
        else
        {
            return null;
        }


    }
}
