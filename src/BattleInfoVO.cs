/*
 * Holds the running state of one battle session: reward and kick counters, crown totals, coin
 * pricing, boss positions, hero bonuses and the battle settings list. The coin count is never
 * stored as is; it is kept offset by a random key, so it must be read and written only through
 * SetCoinNum, GetCoinNum and AddCoinNum.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleInfoVO
{
    /// <summary>int 类型的随机数与coinNum的结果相减，防止内存搜索</summary>
    private int coinNum;
    /// <summary>
    /// Random key mixed into coinNum; zero counts as unset, and each coin method draws a new key
    /// when it is zero.
    /// </summary>
    private int randomCount = 0;

    public int exp1Num;
    public int exp2Num;
    public int exp3Num;

    public int chest1Num;
    public int chest2Num;
    public int chest3Num;

    public int kickNum;
    public int kickNumMax;


    /// <summary>战斗中获得冠冠的个数</summary>
    public int crownNum;
    /// <summary>如果战斗成功，获得冠冠的个数</summary>
    public int battleCrownTotalNum;
    /// <summary>如果boss战斗成功，获得冠冠的个数</summary>
    public int bossCrownTotalNum;


    public int crownCoinPrice;
    /// <summary>金币价格与稀有怪产生加成的价格</summary>
    public int rareMonsterCoinPriceTotal;
    /// <summary>金币价格与角色技能产生加成的价格</summary>
    public int princessCoinPriceBonus;
    /// <summary>地图业务数据提供的每张地图基础倍率值</summary>
    public float mapCoinPriceRate = 1f;


    /// <summary>战斗进行了几个</summary>
    public int battleTotalNum;

    /// <summary>消耗的门票</summary>
    public int ticketCost;

    /// <summary>表示对应的公主列表索引</summary>
    public int currentHeroIndex;

    /// <summary>当前选择的公主列表</summary>
    public List<GameObject> currentLaunchList;

    /// <summary>总怪物血量</summary>
    public int allMonsterHp = 1;

    /// <summary>怪物总血量,包含被杀死的怪物</summary>
    public int allMonsterHpTotal = 1;
    /// <summary>boss id,如果有，默认-1</summary>
    public int bossId = -1;
    /// <summary>随机boss id,如果有，默认-1</summary>
    public int rnBossId = -1;
    /// <summary>boss的位置索引</summary>
    public int bossBattleIndex = -1;
    /// <summary>随机boss的位置索引</summary>
    public int rnBossBattleIndex = -1;
    public int finalBattleIndex = -1;

    public CfgBattleVO rndBossCfgBattleVO;
    public int rnBossLevel = 1;

    /// <summary>战斗的次数</summary>
    public int battleNum = 0;
    public int rnBossWin = 0;

    public int heroHPBonus = 0;
    public int heroAPBonus = 0;

    /// <summary>战斗标签类型</summary>
    public BattleController.BattleLabelType currentBattleLabelType;

    /// <summary>战斗设置列表</summary>
    public List<BattleSettingVO> battleSettingList;

    /// <summary>当前的战斗设置</summary>
    private BattleSettingVO _curBattleSetting = null;
    /// <summary>
    /// Setting needs a non-null value, because the setter copies its label type into
    /// currentBattleLabelType.
    /// </summary>
    public BattleSettingVO currentBattleSetting
    {
        set
        {
            _curBattleSetting = value;
            currentBattleLabelType = _curBattleSetting.battleLableType;
        }
        get
        {
            // When nothing is selected yet, the first listed setting becomes current through the
            // setter, so the label type follows; battleSettingList must be non-null here, and an
            // empty list gives null.
            if (_curBattleSetting == null && battleSettingList.Count > 0)
            {
                currentBattleSetting = battleSettingList[0];
            }
            return _curBattleSetting;
        }
    }

    public BattleInfoVO()
    {
        randomCount = Random.Range(-1000, 1000);
        SetCoinNum(0);
    }
    public void SetCoinNum(int count)
    {
        if (randomCount == 0)
        {
            randomCount = Random.Range(-1000, 1000);
        }
        // Stores the key minus the count: key 300 and count 50 give 250.
        coinNum = -count + randomCount; //-- 随机数
    }

    public int GetCoinNum()
    {
        if (randomCount == 0)
        {
            randomCount = Random.Range(-1000, 1000);
        }
        // Reverses the encoding: key 300 and stored 250 give -(250 - 300) = 50.
        return -(coinNum - randomCount); //-- 随机数
    }

    public void AddCoinNum(int count)
    {
        if (randomCount == 0)
        {
            randomCount = Random.Range(-1000, 1000);
        }
        // Lowering the stored value raises the decoded count: 250 minus 20 is 230, which decodes
        // to 70.
        coinNum = coinNum - count; //-- 随机数
    }
}
