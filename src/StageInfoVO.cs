/*
 * Holds the state of one stage play: ids, chest and experience values, and the result figures
 * written after a battle. The constructor gives the reference fields empty defaults, and Stage and
 * Rank look up their objects through GameConfig on each read.
 */
using System;

public class StageInfoVO
{
    public Int32 play_id;
    public Int32 stage_id;
    public Int32 rank_id;
    public Int32 rnboss;
    public Int32 chest1;
    public Int32 chest2;
    public Int32 chest3;
    public Int32 boss_chest1;
    public Int32 boss_chest2;
    public Int32 boss_chest3;
    public Int32 exp;
    public Int32 boss_exp;
    public UserInfoVO helper;


    public BattleVO current_battle;

    //獲得ゴールド倍率
    public Single coin_multiplier = 1.0f;

    //リザルト
    public Int32 set_exp1; //前回経験値情報
    public Int32 set_exp2;
    public Int32 set_exp3;
    public Int32 earn_exp1; //当該獲得経験値の情報
    public Int32 earn_exp2;
    public Int32 earn_exp3;

    public Int32 earn_coin; //当該獲得ゴールト

    public Int32 battle_result; //戦闘スコア

    public Int32 kick_number; //敵を倒した数
    public Int32 kick_number_max; //最大体
    public Int32 crown_number; //王冠の数
    public Int32 boss_crown_number; //ボス戦の王冠の数
    public Int32 cost_premium_ticket; //消費ガチャチケット
    public Int32 win_boss; //縄張りのボスを倒したか否か

    public Int32[] chest1Items;
    public Int32[] chest2Items;
    public Int32[] chest3Items;

    public BattleOverTempVO tempData;

    //海賊船がいる階層
    public StageVO boatStayStage;
    //ボスがいる階層
    public Boolean hasAreaBoss;

    /// <summary>
    /// Gives helper, tempData and the three chest item arrays non-null empty values, so reading a
    /// chest array's Length right after construction gives zero instead of throwing.
    /// </summary>
    public StageInfoVO()
    {
        helper = new UserInfoVO();
        tempData = new BattleOverTempVO();

        chest1Items = new Int32[0];
        chest2Items = new Int32[0];
        chest3Items = new Int32[0];
    }



    public StageVO Stage
    {
        get { return GameConfig.GetStageById(stage_id); }
    }

    public RankVO Rank
    {
        get { return GameConfig.GetRankById(rank_id); }
    }

    public Boolean IsBoatStage
    {
        // A stage counts as a boat stage when its id is a multiple of 50: 100 gives true, 125
        // gives false, and 0 also gives true.
        get { return ( (stage_id % 50 == 0) ? true : false); }
    }
}
