using UnityEngine;

public class UserRankVO
{
	public int Id; // user_rank_id
	public int Uid; // user_id of User_Rank
    public int RankId; // rank_id
    public int CreateTime; // create_time
    public int FinishTime; // finish_time
    public int TotalScore; // Total score of compitition
}
