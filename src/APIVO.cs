using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Container only: it has no instance fields, so subclasses carry just their own members. The
/// nested types are request payloads, and their lowercase field names are kept exactly as they are.
/// </summary>
public class APIVO
{
    /// <summary>
    /// Gets the slot data.
    /// </summary>
	public class GetSlotData
    {
        public string device_id;
        public string idfa;
        public string channel_id;
        public string mac;
        public string idfv;
        public string platform;
        public string platform_version;
    }

    /// <summary>
    /// Creates the new.
    /// </summary>
    public class CreateNew
    {
        public string device_id;
        public string user_mode;
        public string access_id;
    }
    /// <summary>
    /// Changes the weapon.
    /// </summary>
    public class ChangeWeapon
    {
        public int weapon_id;
        public int acce_id;
        public int princess_id;
    }

    public class UpgradeHeroSkill
    {
        public int hero_id;
    }

    /// <summary>
    /// Sells the item.
    /// </summary>
    public class SellItem
    {
        /// <summary>
        /// One entry per item to sell. This type does not check the list for null, empty or
        /// duplicate item_id values.
        /// </summary>
        public List<SellItemChild> info;
    }

    public class SellItemChild
    {
        public int item_id;
        public int sell_count;
    }

    public class UpgradeFollower
    {
        public List<UpgradeFollowerChild> info;
    }

    public class UpgradeFollowerChild
    {
        public int follower_id;
        public int follower_level;
    }


    /// <summary>
    /// Changes the followers.
    /// </summary>
    public class ChangeFollower
    {
        public List<ChangeFollowerChild> info;
    }

    public class ChangeFollowerChild
    {
        public int follower_id;
        public int follower_is_used;
        public int follower_order;
    }
    /// <summary>
    /// Upgrades the item.
    /// </summary>
    public class UpgradeItem
    {
        public int target_id;
        public List<UpgradeItemChild> cost_item_info;
    }

    public class UpgradeItemChild
    {
        public int item_id;
        public int cost_count;
    }
    /// <summary>
    /// Battles the start.
    /// </summary>
    public class BattleStart
    {
        public int stage_id;
        public int rank_id;
        public int friend_id;
    }

    /// <summary>
    /// Battles the complete.
    /// </summary>
    public class BattleComplete
    {
        /// <summary>
        /// The exp, coin, crown and premium ticket fields mirror StageInfoVO results. kick_times
        /// and win_rnboss are named kick_number and win_boss there.
        /// </summary>
        public int battle_id;
        public int earn_coin;
        /// <summary>
        /// A string, unlike the numeric fields around it.
        /// </summary>
        public string mission;
        public int earn_exp1;
        public int earn_exp2;
        public int earn_exp3;
        public int cost_premium_ticket;
        public int win_rnboss;
        public int battle_result;
        public int kick_times;
        public int crown_number;
    }
    /// <summary>
    /// Gets the user info.
    /// </summary>
    public class GetUserInfo
    {
        public int target_uid;
    }
    /// <summary>
    /// Friend action.
    /// </summary>
    public class OperateFriend
    {
        public int friend_id;
    }
    /// <summary>
    /// Operates the message.
    /// </summary>
    public class OperateMessage
    {
        public int msg_id;
    }
    /// <summary>
    /// Sends a message to a friend.
    /// </summary>
    public class SendMessage
    {
        public int friend_id;
        public string msg_content;
    }
    /// <summary>
    /// 修改名字
    /// </summary>
    public class ChangeName
    {
        public string new_name;
    }
    /// <summary>
    /// ガチャを引く
    /// </summary>
    public class Gacha
    {
        public int gacha_type;
        public int draw_times;
    }
    /// <summary>
    /// 称号変更
    /// </summary>
    public class ChangeTilte
    {
        public int new_title_id;
    }
    /// <summary>
    /// 支付第1个阶段
    /// </summary>
    public class PaymentStep1
    {
        /// <summary>
        /// platform is an int here but a string in GetSlotData and SocialAchievement.
        /// </summary>
        public string product_id;
        public int platform;
    }
    /// <summary>
    /// 支付第2个阶段
    /// </summary>
    public class PaymentStep2
    {
        /// <summary>
        /// Every field is a string, including quantity and purchase_time. snake_case and camelCase
        /// names are mixed, so keep each spelling exactly as written.
        /// </summary>
        public string nonce;
        public string product_id;
        public string order_id;
        public string purchase_state;
        public string developer_payload;
        public string package_name;
        public string type;
        public string purchase_time;
        public string purchase_token;
        public string signature;
        public string originalJson;
        public string productIdentifier;
        public string transactionIdentifier;
        public string quantity;
        public string transaction;
    }
    /// <summary>
    /// Android決済の第1段階
    /// </summary>
    public class PaymentAndroidStep1
    {
        public string product_id;
        public int platform;
        public int channel;
    }
    /// <summary>
    /// Android決済のチェック
    /// </summary>
    public class PaymentAndroidCheck
    {
        public string nonce;
    }
    /// <summary>
    /// 変更アカウント
    /// </summary>
    public class ChangeAccount
    {
        public string device_id;
        /// <summary>
        /// target_uid is a string here but an int in GetUserInfo.
        /// </summary>
        public string target_uid;
        public string password;
    }
    /// <summary>
    /// 削除アカウント
    /// </summary>
    public class DeleteAccount
    {
        public string device_id;
    }
    /// <summary>Facebookのログイン
    /// </summary>
    public class FBLogin
    {
        public string facebook_id;
        public string facebook_name;
        public string device_id;
    }
    /// <summary>
    /// FBランキング情報の取得
    /// </summary>
    public class FBFriend
    {
        public string facebook_id;
    }
    /// <summary>
    /// FBアチーブメント送信
    /// </summary>
    public class FBAchievement
    {
        public int achieve_id;
    }
    /// <summary>
    /// フェイスブック/ Twitterの実績処理
    /// </summary>
    public class SocialAchievement
    {
        public int achieve_id;
        public string platform;
    }
    /// <summary>
    /// 統計
    /// </summary>
    public class Stats
    {
        public string key;
        public int param_1;
        public int param_2;
        public int param_3;
    }
    /// <summary>
    /// システム報酬
    /// </summary>
    public class SystemReward
    {
        public int msg_id;
    }
    /// <summary>
    /// FBギフトを送信
    /// </summary>
    public class FBSendGift
    {
        /// <summary>
        /// Facebook ids are a list of longs here but a string in FBLogin and FBFriend.
        /// </summary>
        public List<long> fb_id;
        public int gift_type;
    }
    /// <summary>
    /// FBギフトを受け取る
    /// </summary>
    public class FBAcceptGift
    {
        public int msg_id;
    }
    /// <summary>
    /// ライムウェイスコア
    /// </summary>
    public class LimeiScore
    {
        public string udid;
        public string idfa;
    }
    /// <summary>
    /// 時間ボーナス開始
    /// </summary>
    public class StartTimeBonus
    {
        public int clock_id;
    }
    /// <summary>
    /// ミッション開始
    /// </summary>
    public class StartMission
    {
        public int mission_type;
    }
    /// <summary>
    /// ゲットミッション報酬
    /// </summary>
    public class GetMissionReward
    {
        public int mission_type;
        public int mission_id;
    }
    /// <summary>
    /// プッシュ通知
    /// </summary>
    public class PushNotification
    {
        public string token;
    }
}
