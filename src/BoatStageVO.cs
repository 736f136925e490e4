/*
 * Holds a boat's stage id, status and timing values; the stage property looks up the matching
 * StageVO through GameConfig on every read.
 */
using System;

public class BoatStageVO
{
    public Int32 stageId;
    public BoatStatus status;
    public Int32 levelTime;
    public Int32 reachTime;
    public DateTime leftTime;

    public StageVO stage
    {
        get { return GameConfig.GetStageById(stageId); }
    }

    public enum BoatStatus
    {
        Reach = 0,
        NotReach = 1
    }
}
