/*
 * Holds static state shared across the game: cameras, the current stage, boot and battle
 * configuration, slot and user data, rankings and purchase status. Main's load sequence writes the
 * slot data, rankings, new-user flag, market event and current stage here. PurchaseAndroid writes
 * the purchase instance and IAB flag. MainAtlas loads a Resources prefab on every read and returns
 * its UISprite's atlas, with no caching.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Global {
	//global Camera
	public static Camera GameCamera;
	public static Camera GUICamera;
	public static Camera AreaCamera;
	public static Camera EffectCamera;

	//global var
    public static UIAtlas MainAtlas
    {
        get
        {
            return ((GameObject)Resources.Load("AtlasLink/MainAtlas")).GetComponent<UISprite>().atlas;
        }
    }
    public static StageInfoVO CurrentStageInfo;
    public static GameObject GameUIRoot;
    public static GameState.State GameState;
	//统计当日胜利的场次
	public static int todayWinBattleCount = 0;
	
	public static string ChannelId;
	
	//ç³»ç»Ÿå¸¸ç”¨æ•°æ®
	public static BootDataVO BootData;
	public static BattleConfigLib BattleCfgLib;
	public static List<SlotDataVO> SlotData;
	public static bool isNotificationToken;

	//ç”¨æˆ·ä¿¡æ¯
	public static UserDataVO UserData;
	
	//ç”¨æˆ·æŽ’è¡Œæ•°æ®
	public static List<FriendVO> Ranking;
	public static List<FriendVO> FriendRanking;
	
	public static bool isNewuser = false;
	public static bool syncBundles;
	
	//æ”¯ä»˜ç›¸å…³
	public static bool isSupportIAB = false;//æ˜¯å¦æ”¯æŒIAB
	public static Purchase purchase;
	public static List<object> skuInfo;
	public static List<object> currentPurchase;
	
	//user event list
	public static UserMarketEventVO matketEvent;

}
