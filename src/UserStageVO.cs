/*
 * Per-user state for one stage, including rank, clear state, mission entries and event expiry
 * data.
 */
using UnityEngine;
using System;

public class UserStageVO {
	public int stage_id;
    public int open_rank;
    public int cleared;
    public string[] mission;
    public bool is_event;
    public long time_limit;
    public DateTime expiredTime;
    
    public UserStageVO() {
    }
    
    // データベースから取れるStage紐付いてるリソース
    public StageVO stage {
        get {
            // Looked up from GameConfig on every read, not cached.
            return GameConfig.GetStageById(this.stage_id);
        }
    }
}
