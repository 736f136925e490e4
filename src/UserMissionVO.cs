/*
 * Tracks a user's progress on one mission, with its status and skip option.
 */
using UnityEngine;

public class UserMissionVO
{
    public int missionId;
    public int currentProgress;
    public int totalProgress;
    public MissionVO.MissionStatus status;
    
    public bool skipable;
    public int skipPrice;

    public UserMissionVO()
    {
        
    }
    
    // database resource
    public MissionVO Mission {
        get {
            // Resolved from GameConfig on every read, not cached.
            return GameConfig.GetMissionById(this.missionId);
        }
    }
}
