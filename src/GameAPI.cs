/*
 * Static gateway between game screens and the game server. Each public method builds a request
 * object, serialises it to JSON with LitJson and sends it through API.CallAPI, together with the
 * stored uid, the device identifier and the channel id. Before sending, the caller's delegate is
 * queued under the request's module/action pair. The matching private *_CallBack handler copies
 * the reply's JsonData into shared Global state (user data, rankings, shop and config lists), then
 * hands the reply to the queued delegate and drops it, so a caller's delegate can already read the
 * updated state. LoadUserData is the full-state loader and sets the uid that later calls send,
 * while LoadLocalData and SaveLocalData keep a small per-user settings file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using System.Linq;

public class GameAPI {

	/// <summary>
	/// User id sent with every request. It stays at the int default of 0 until LoadUserData copies
	/// it from the server's user_data, so requests made before that carry 0.
	/// </summary>
	public static int uid;

	/// <summary>
	/// Pending caller delegates, each tagged with the mod/act pair of the request that saved it.
	/// The list is created lazily by either SaveRequest or GetRequest, and an entry leaves it once
	/// APICallBack has invoked it.
	/// </summary>
	private static List<GameAPIInfo> requestList;
	
	/// <summary>
	/// Single exit point for outgoing requests. del is always one of this class's own handlers (or
	/// null for requests whose reply is ignored), never the caller's delegate, which waits in
	/// requestList instead.
	/// </summary>
	private static void CallAPI(string mod, string act, string data, API.ReturnDelegate del)
	{
		API.CallAPI(uid,SystemInfo.deviceUniqueIdentifier,Global.ChannelId,mod, act, data, del);
	}

	
	/// <summary>
	/// A null delegate is not stored. Repeated calls with the same mod/act append separate entries
	/// in call order rather than replacing the earlier one.
	/// </summary>
	private static void SaveRequest(string mod, string act, API.ReturnDelegate del)
	{
		if(del != null)
		{
			if(requestList == null)
			{
				requestList = new List<GameAPIInfo>();
			}

			GameAPIInfo api = new GameAPIInfo();
			api.mod = mod;
			api.act = act;
			api.del = del;

			requestList.Add(api);
		}
	}

	
	/// <summary>
	/// Returns the oldest pending entry for the pair, or null when none exists. Example: two
	/// pending "user"/"sellItem" requests A then B: the first reply finds A and the second finds B,
	/// because matching is by mod and act only, in insertion order.
	/// </summary>
	private static GameAPIInfo GetRequest(string mod, string act)
	{
		GameAPIInfo api = null;

		if(requestList == null)
		{
			requestList = new List<GameAPIInfo>();
		}


		IEnumerable<GameAPIInfo> enumerate = from GameAPIInfo api1 in requestList where api1.mod == mod && api1.act == act select api1;
		if(enumerate.Count() > 0)
		{
			api = enumerate.First();
		}
		

		return api;
	}
	
	/// <summary>
	/// Last step of every handler that notifies a caller. When no delegate was saved for the pair
	/// (for example the caller passed null), nothing happens. The delegate runs before Remove, so a
	/// delegate that issues the same request again adds a new entry and Remove still takes out the
	/// one just used, since it removes by reference.
	/// </summary>
	private static void APICallBack(string mod, string act, APIInfo info)
	{
		GameAPIInfo api = GetRequest(mod, act);


		if(api != null)
		{
			api.del(info);

		
			// Remove this key
			requestList.Remove(api);
		}
	}
	
	#region Other API
	/// <summary>
	/// Asks for the list of account slots tied to this device. The request carries OS version, a
	/// network address from UTools, a generated GUID and the channel id, and the reply is turned
	/// into Global.SlotData by GetSlotData_CalBack.
	/// </summary>
	public static void GetSlotData(string deviceId, API.ReturnDelegate del)
	{
		const string mod = "other";
		const string act = "getSlotData";
	
		SaveRequest(mod, act, del);						// Save this request
		
		// Parameters
		APIVO.GetSlotData vo = new APIVO.GetSlotData();
		vo.platform = "android";
		vo.platform_version = SystemInfo.operatingSystem;
		vo.mac =  UTools.DisplayTypeAndAddress();
		vo.device_id = UTools.GetGuid();
		vo.channel_id = Global.ChannelId.ToString();
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), GetSlotData_CalBack);
	}
	
	private static void GetSlotData_CalBack(APIInfo info)
	{
		// Global.SlotData is replaced with a fresh list on both branches, so after this handler it
		// is never null. A failed call leaves it empty rather than keeping the previous result.
		if(info.code == 0 && info.jsonData != null)
		{
			Global.SlotData = new List<SlotDataVO>();
			for(int i = 0; i < info.jsonData["slotdata"].Count;i++)
			{
					
				JsonData data = info.jsonData["slotdata"][i];
				
				SlotDataVO vo = new SlotDataVO();
				// int.TryParse writes 0 into its out target when the text is not a number, so a
				// malformed slot or uid becomes 0 instead of throwing.
				int.TryParse(data["slot"].ToString(), out  vo.slot);
				int.TryParse(data["uid"].ToString(), out  vo.uid);
					
				Global.SlotData.Add(vo);
			}
			// token_registered is optional. When present it must be numeric, since int.Parse
			// throws otherwise; 1 sets isNotificationToken true and any other number sets it
			// false.
			if(info.jsonData["token_registered"] != null && info.jsonData["token_registered"].GetJsonType() != JsonType.None) 
				Global.isNotificationToken = (int.Parse(info.jsonData["token_registered"].ToString()) == 1)?true:false;
		}
		else
		{
			Global.SlotData = new List<SlotDataVO>();
		}

			
		const string mod = "other";
		const string act = "getSlotData";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Copies a full account snapshot from the reply into Global.UserData. It is used by both
	/// account creation and the full info refresh. Sections are read in a fixed order: profile
	/// fields, achievements, heroes, items, followers, stat values, equipment, event stages, normal
	/// stages, daily bonus, then derived bonus lists and time bonus. The lists are only appended to
	/// here, so their starting contents come from the UserDataVO constructor or Init.
	/// </summary>
	private static void LoadUserData(APIInfo info)
	{
		JsonData userData = info.jsonData["user_data"];
		JsonData itemData = info.jsonData["item_data"];
		JsonData charaData = info.jsonData["chara_basic_value"];
		JsonData equiped = info.jsonData["user_equiped"];
		JsonData heroData = info.jsonData["user_hero"];
		JsonData followerData = info.jsonData["user_follower"];
		JsonData stageData = info.jsonData["user_stage"];
		JsonData eventStageData = info.jsonData["user_event_stage"];
		JsonData achieve1 = info.jsonData["fb_achieved"];
		JsonData achieve2 = info.jsonData["wb_achieved"];
		JsonData achieve3 = info.jsonData["wx_achieved"];
		
		// A first load creates the object. Later loads reuse it after Init, so references other
		// code holds to Global.UserData stay valid.
		if(Global.UserData == null)
		{
			Global.UserData = new UserDataVO();
		}
		else 
		{
			Global.UserData.Init();
		}
		
		// Each TryParse overwrites the target field. A missing or non-numeric value sets it to 0
		// rather than keeping an older value.
		int.TryParse(userData["uid"].ToString(), out 				Global.UserData.uid);
		Global.UserData.name = userData["name"].ToString();
		int.TryParse(userData["title_id"].ToString(), out 			Global.UserData.title_id);
		int.TryParse(userData["exp"].ToString(), out 				Global.UserData.exp);
		int.TryParse(userData["level"].ToString(), out 				Global.UserData.level);
		int.TryParse(userData["coin"].ToString(), out 				Global.UserData.coin);
		int.TryParse(userData["common_ticket"].ToString(), out 		Global.UserData.common_ticket);
		int.TryParse(userData["premium_ticket"].ToString(), out 	Global.UserData.premium_ticket);
		int.TryParse(userData["energy"].ToString(), out 			Global.UserData.energy);
		int.TryParse(userData["energy_recover_sec"].ToString(), out Global.UserData.energy_recover_sec);
		int.TryParse(userData["max_energy"].ToString(), out 		Global.UserData.max_energy);
		int.TryParse(userData["hero_id"].ToString(), out			Global.UserData.hero_id);
		int.TryParse(userData["continuous_login"].ToString(), out	Global.UserData.continuous_login);
		int.TryParse(userData["got_daily_bonus"].ToString(), out	Global.UserData.got_daily_bonus);
		int.TryParse(userData["tutorial"].ToString(), out			Global.UserData.tutorial);
		// rating is optional. When it is absent, the field keeps whatever the constructor or Init
		// gave it.
		if(userData["rating"] != null)
			int.TryParse(userData["rating"].ToString(), out				Global.UserData.rating);
		// An empty name is stored as "--". The bonus check further down and other readers treat
		// "--" as "no linked account name".
		if(userData["facebook_name"]!= null)
		{
			string facebook_name = userData["facebook_name"].ToString();
			if(string.IsNullOrEmpty(facebook_name))
				Global.UserData.facebook_name = "--";
			else
				Global.UserData.facebook_name = facebook_name;
		}
			

			
		// Each achievement id is parsed independently, and a non-numeric entry is added as 0.
		for(int i = 0 ; i < userData["achievements"].Count ; i++)
		{
			int achievement = 0;
			int.TryParse(userData["achievements"][i].ToString(), out achievement);
			Global.UserData.achievements.Add( achievement );
		}
		
		// One UserHeroVO per entry, holding only the hero id and its skill level.
		for(int i = 0 ; i < heroData.Count ; i ++)
		{
			// Current hero
			JsonData item = heroData[i];
			
			
			UserHeroVO vo = new UserHeroVO();
			int.TryParse(item["hero_id"].ToString(), out vo.hero_id);
			int.TryParse(item["hero_skill_level"].ToString(), out vo.hero_skill_level);
			
			Global.UserData.user_hero.Add(vo);
		}
		

		


		// Builds the owned item list. Weapons, accessories and princess items all live in
		// user_weapon, keyed by item_id, which LoadingMyInfo later looks up for each equipped
		// slot.
		for(int i = 0 ; i < itemData.Count ; i++)
		{
			// Current item
			JsonData item = itemData[i];


			UserWeaponVO vo = new UserWeaponVO();
			int.TryParse(item["item_id"].ToString(), out 		vo.item_id);
			int.TryParse(item["item_level"].ToString(), out 	vo.item_level);
			int.TryParse(item["item_count"].ToString(), out 	vo.item_count);
			int.TryParse(item["item_exp"].ToString(), out 		vo.item_exp);
			int.TryParse(item["item_point"].ToString(), out 	vo.item_point);
			int.TryParse(item["max_flg"].ToString(), out vo.max_flg );
			Global.UserData.user_weapon.Add(vo);
		}

		
		// follower_plus_level is optional. When it is missing, plus_level keeps the UserFollowerVO
		// default.
		for(int i = 0 ; i < followerData.Count ; i ++)
		{
			// Current follower
			JsonData item = followerData[i];
			
			UserFollowerVO vo = new UserFollowerVO();
			int.TryParse(item["follower_id"].ToString(), out 		vo.follower_id);
			int.TryParse(item["follower_level"].ToString(), out 	vo.follower_level);
			int.TryParse(item["is_used"].ToString(), out 			vo.is_used);
			int.TryParse(item["order"].ToString(), out 				vo.order);
			if(item["follower_plus_level"] != null)
				int.TryParse(item["follower_plus_level"].ToString(), out 	vo.plus_level);
			Global.UserData.user_follower.Add(vo);
		}
		
		

		// User value
		int.TryParse(charaData["ap_total"].ToString(), out 			Global.UserData.user_value.ap_total);
		int.TryParse(charaData["hp_total"].ToString(), out 			Global.UserData.user_value.hp_total);
		int.TryParse(charaData["ap_equiped"].ToString(), out 		Global.UserData.user_value.ap_equiped);
		int.TryParse(charaData["hp_equiped"].ToString(), out 		Global.UserData.user_value.hp_equiped);
		int.TryParse(charaData["ap_level"].ToString(), out			Global.UserData.user_value.ap_level);
		int.TryParse(charaData["hp_level"].ToString(), out			Global.UserData.user_value.hp_level);

		// Per-job stat contributions, each holding a job number, a display name and ap/hp values.
		for(int i = 0 ; i < charaData["equipment_value"].Count ; i ++)
		{
			UserEquipmentValueVO vo = new UserEquipmentValueVO();
			int.TryParse(charaData["equipment_value"][i]["job"].ToString(), out 	vo.job);
			vo.name = charaData["equipment_value"][i]["name"].ToString();
			int.TryParse(charaData["equipment_value"][i]["ap"].ToString(), out 		vo.ap);
			int.TryParse(charaData["equipment_value"][i]["hp"].ToString(), out 		vo.hp);
			Global.UserData.user_value.equipment_value.Add(vo);
		}
		
		
		// User equiped
		int.TryParse(equiped["weapon_id"].ToString(), out 		Global.UserData.user_equiped.weapon_id);
		int.TryParse(equiped["acce_id"].ToString(), out 		Global.UserData.user_equiped.acce_id);
		int.TryParse(equiped["princess_id"].ToString(), out 	Global.UserData.user_equiped.princess_id);


		// Event stages are added before normal ones, and the same object goes into both user_stage
		// and user_event_stage. A change made through one list is therefore seen through the
		// other. Event entries carry no "cleared" value.
		for(int i = 0 ; i < eventStageData.Count ; i ++)
		{
			// current Stage
			JsonData stage = eventStageData[i];
			
			UserStageVO vo = new UserStageVO();
			int.TryParse(stage["stage_id"].ToString(), out 		vo.stage_id);
			int.TryParse(stage["open_rank"].ToString(), out 	vo.open_rank);

			vo.mission = new string[stage["mission"].Count];
			for(int j = 0 ; j < stage["mission"].Count ; j ++)
			{
				vo.mission[j] = stage["mission"][j].ToString();
			}
			vo.is_event = true;
			// time_limit is a count of seconds from now. Example: 3600 gives an expiredTime one
			// hour after this reply was parsed, by the device clock.
			long.TryParse(stage["time_limit"].ToString(), out vo.time_limit);
			vo.expiredTime = DateTime.Now.AddSeconds(vo.time_limit);
			Global.UserData.user_stage.Add(vo);
			Global.UserData.user_event_stage.Add(vo);
		}
		
		// Normal stages follow the event stages in user_stage, each with its clear flag and
		// mission strings.
		for(int i = 0 ; i < stageData.Count ; i ++)
		{
			// current Stage
			JsonData stage = stageData[i];
			
			UserStageVO vo = new UserStageVO();
			int.TryParse(stage["stage_id"].ToString(), out 		vo.stage_id);
			int.TryParse(stage["open_rank"].ToString(), out 	vo.open_rank);
			int.TryParse(stage["cleared"].ToString(), out 		vo.cleared);
			
			vo.mission = new string[stage["mission"].Count];
			for(int j = 0 ; j < stage["mission"].Count ; j ++)
			{
				vo.mission[j] = stage["mission"][j].ToString();
			}
			Global.UserData.user_stage.Add(vo);
		}

		// daily_bonus_detail is optional. The list is always recreated, so a reply without it
		// leaves an empty list rather than the previous one.
		JsonData loginBonus = userData["daily_bonus_detail"]; 
		Global.UserData.user_daily_bonus = new List<UserDailyBonusVO>();
		if(loginBonus != null)
		{
			for(int i = 0 ; i < loginBonus.Count ; i ++)
			{
				UserDailyBonusVO vo = new UserDailyBonusVO();
				int.TryParse(loginBonus[i]["day"].ToString(), out vo.Day);
				int.TryParse(loginBonus[i]["id"].ToString(), out vo.ItemId);
				int.TryParse(loginBonus[i]["amount"].ToString(), out vo.Count);
				Global.UserData.user_daily_bonus.Add(vo);
			}
		}
		
		// update uid
		uid = Global.UserData.uid;

		// Runs after the stage list is complete, since unlocking is derived from the stages just
		// loaded.
		Global.UserData.CheckUnlockArea();
		
		// The settings file belongs to a different account (or to none). The last stage and
		// read-message ids are reset and the file is rewritten. SaveLocalData then rebuilds
		// readMessage from the current user_message list.
		if(Global.UserData.local_data.uid != Global.UserData.uid)
		{
			Global.UserData.local_data.uid = Global.UserData.uid;
			Global.UserData.local_data.lastStage = 0;
			Global.UserData.local_data.readMessage = string.Empty;
			
			SaveLocalData();
			AudioController.Instance.MainMusic = true;
		}

		// Rebuilt on each load. Any continuous_login of 0 or more adds the daily bonus id, so only
		// a negative value leaves it out; for example 0 adds it and -1 does not.
		Global.UserData.user_complete_bonus = new List<int>();
		if(Global.UserData.continuous_login >= 0)
			Global.UserData.user_complete_bonus.Add(GameConfig.GetFirstBonusByType(GameConfig.BonusType.DailyBonus).BonusId);
		// The login bonus counts as done only for a real linked name. The "--" placeholder set
		// above does not count.
		if(!string.IsNullOrEmpty(Global.UserData.facebook_name) && !Global.UserData.facebook_name.Equals("--"))
			Global.UserData.user_complete_bonus.Add(GameConfig.GetFirstBonusByType(GameConfig.BonusType.FBLogin).BonusId);
		// Matches Rating_CallBack, which sets rating to 1 and adds the same bonus id after the
		// player rates.
		if(Global.UserData.rating == 1)
			Global.UserData.user_complete_bonus.Add(GameConfig.GetFirstBonusByType(GameConfig.BonusType.Rating).BonusId);

		// wb_achieved feeds social1_achieved and wx_achieved feeds social2_achieved. Both keys are
		// optional.
		if(achieve2 != null)
		{
			for(int i = 0 ; i < achieve2.Count ; i ++)
			{
				int achieve2id =0;int.TryParse(achieve2[i].ToString(),out achieve2id);
				Global.UserData.social1_achieved.Add(achieve2id);
			}
		}
		
		if(achieve3 != null)
		{
			for(int i = 0 ; i < achieve3.Count ; i ++)
			{
				int achieve3id = 0;int.TryParse(achieve3[i].ToString(),out achieve3id);
				Global.UserData.social2_achieved.Add(achieve3id);
			}
		}
		
		// Completed time bonus ids are kept as one comma-separated string. Example: [3, 0, 5]
		// gives "3,5", because ids of 0 or less (including unparsable ones) are skipped.
		Global.UserData.user_time_bonus = new UserTimeBonus();
		JsonData timeBonus = userData["time_bonuses"];
		if(timeBonus != null && timeBonus.Count > 0)
		{
			for(int i = 0 ; i < timeBonus.Count ; i ++)
			{
				int completeId = 0;int.TryParse(timeBonus[i].ToString(), out completeId);
				if(completeId > 0)
				{
					if(string.IsNullOrEmpty(Global.UserData.user_time_bonus.completeTimeBonus))
						Global.UserData.user_time_bonus.completeTimeBonus = completeId.ToString();
					else
						Global.UserData.user_time_bonus.completeTimeBonus += "," + completeId.ToString();
				}
			}
		}
		
		// The running bonus and its remaining time are read from the user_data section here, but
		// from the reply root in the time bonus handlers.
		UpdateTimeBonus(userData);
	}
	
	/// <summary>
	/// Rebuilds two lists from one ranking array. user_friend gets every entry except the player,
	/// and FriendRanking gets entries with a positive weekly score plus the player's own entry
	/// whatever the score. Example: player (score 0), A (score 10), B (score 0) gives user_friend
	/// [A, B] and FriendRanking [player, A].
	/// </summary>
	private static void LoadUserFriends(APIInfo info)
	{
		Global.UserData.user_friend = new List<FriendVO>();
		Global.FriendRanking = new List<FriendVO>();
		JsonData list = info.jsonData["ranking_data"];
		
		for(int i = 0 ; i < list.Count ; i ++)
		{
			JsonData item = list[i];
			
			FriendVO friend = new FriendVO();
			// int.Parse throws on a missing or non-numeric rank or score, unlike the TryParse
			// calls used for most fields.
			friend.rank = int.Parse(item["rank"].ToString());
			friend.weekly_score = int.Parse(item["weekly_score"].ToString());
			
			friend.user_info = LoadingUserInfo(item["user_data"]);
			
			if(friend.user_info.uid != Global.UserData.uid)
			{
				Global.UserData.user_friend.Add(friend);
			}

			if(friend.weekly_score > 0 || friend.user_info.uid == Global.UserData.uid)
			{
				Global.FriendRanking.Add(friend);
			}
		}
	}

	/// <summary>
	/// Global ranking list, kept in server order, with the player's own entry included.
	/// </summary>
	private static void LoadRanking(APIInfo info)
	{
		Global.Ranking = new List<FriendVO>();
		JsonData list = info.jsonData["all_ranking_data"];
		
		for(int i = 0 ; i < list.Count ; i ++)
		{
			JsonData item = list[i];
			
			FriendVO friend = new FriendVO();
			friend.rank 			= int.Parse(item["rank"].ToString());
			friend.weekly_score 	= int.Parse(item["weekly_score"].ToString());
			
			friend.user_info 		= LoadingUserInfo(item["user_data"]);
			
			Global.Ranking.Add(friend);
		}
	}

	/// <summary>
	/// Ids above 0 are added to the achievement list and queued on AchievementController for the
	/// reward display. No membership check is made, so an id sent again is added again.
	/// </summary>
	private static void UpdateNewAchievements(JsonData data)
	{
		for(int i = 0 ; i < data.Count ; i++)
		{
			int achievementId = 0;
			int.TryParse(data[i].ToString(), out  achievementId);
			
			if(achievementId > 0)
			{
				Global.UserData.achievements.Add(achievementId);
				AchievementController.Instance.rewrdList.Enqueue(achievementId);
			}
		}
	}
	
	/// <summary>
	/// tb_running_id is optional, while tb_left_time is parsed unconditionally. Example: 90 sets
	/// expiryTime to 90 seconds after this call by the device clock.
	/// </summary>
	private static void UpdateTimeBonus(JsonData data)
	{
		JsonData bonus = data["tb_running_id"];
		if(bonus != null)
			int.TryParse(bonus.ToString(),out Global.UserData.user_time_bonus.runTimeBonus);
		
		JsonData expiry = data["tb_left_time"];
		
		Global.UserData.user_time_bonus.expiryTime = DateTime.Now.AddSeconds(int.Parse(expiry.ToString()));
	}

	/// <summary>
	/// Writes the per-user settings file named "LocalData". readMessage is rebuilt from the current
	/// message list rather than appended to. Example: messages 4 (read), 7 (new) and 9 (read) store
	/// "4,9", and ids of messages no longer listed drop out. Serialisation or write errors are only
	/// logged, and the method returns true in both cases.
	/// </summary>
	public static bool SaveLocalData()
	{
		Global.UserData.local_data.uid = Global.UserData.uid;
		Global.UserData.local_data.readMessage = string.Empty;
		
		for(int index = 0; index < Global.UserData.user_message.Count; index ++)
		{
			// Global.UserData.user_message must be filled before this runs. LoadUserData calls it
			// only when the account changes, and MessageList_CallBack calls it after rebuilding
			// the list.
			MessageVO vo = Global.UserData.user_message[index] as MessageVO;
			if(!vo.is_new)
			{
				if(string.IsNullOrEmpty(Global.UserData.local_data.readMessage))
					Global.UserData.local_data.readMessage += vo.msg_id.ToString();
				else
					Global.UserData.local_data.readMessage += "," + vo.msg_id.ToString();
			}
		}
		
		try
		{
			string data = JsonMapper.ToJson(Global.UserData.local_data);
		
			UFile.SaveJsonFile("LocalData", data);
		}
		catch(Exception e)
		{
			Debug.Log ("!!!!!!!!!!!!!! Save Local Data Error:" + e.Message);
		}
		return true;
	}

	/// <summary>
	/// Replaces local_data with a fresh LocalUserData and then fills it from the file. A missing
	/// file, a file without "uid", or a parse error leaves the constructor defaults in place,
	/// except for fields set before the error, which keep their parsed values.
	/// </summary>
	public static void LoadLocalData()
	{
		if(Global.UserData == null)
		{
			Global.UserData = new UserDataVO();
		}		
		
		Global.UserData.local_data = new LocalUserData();
		
		string data = UFile.ReadJsonFile("LocalData", "File/Data");
		
		if(!string.IsNullOrEmpty(data))
		{
			try
			{
				JsonData json = JReader.Get(data);
				if(json["uid"] != null)
				{
					Global.UserData.local_data.uid = int.Parse(json["uid"].ToString());
		
					JsonData msgList = json["readMessage"];
					// An array here is treated as no read messages. Otherwise the stored value is
					// taken as the comma-separated id string that SaveLocalData writes.
					if(msgList.GetJsonType() == JsonType.Array)
						Global.UserData.local_data.readMessage = string.Empty;
					else
						Global.UserData.local_data.readMessage = msgList.ToString();
					
					JsonData helpList = json["readHelp"];
					// Only an explicit "0" turns music or sound off. A missing key or any other
					// value turns it on (1).
					if(json["openMainMusic"] !=null && json["openMainMusic"].ToString() == "0")
						Global.UserData.local_data.openMainMusic = 0;
					else
						Global.UserData.local_data.openMainMusic = 1;
					if(json["openSoundEffect"] != null && json["openSoundEffect"].ToString() == "0")
						Global.UserData.local_data.openSoundEffect = 0;
					else
						Global.UserData.local_data.openSoundEffect = 1;
					if(json["language"] != null)
					{
						string lang = json["language"].ToString();
						Global.UserData.local_data.language = lang;
						// In Manually mode the saved code picks the language: "CN" selects CN and
						// anything else EN. When CN or EN is already chosen, the saved code is
						// overwritten to match it, so the file does not change the active
						// language.
						switch(Lang.CurrentLang)
						{
						case Lang.Language.Manually:
							switch(lang)
							{
							case "CN":
								Lang.CurrentLang = Lang.Language.CN;
								break;
							default:
								Lang.CurrentLang = Lang.Language.EN;
								break;
							}
							break;
						case Lang.Language.CN:
							Global.UserData.local_data.language = "CN";
							break;
						case Lang.Language.EN:
							Global.UserData.local_data.language = "EN";
							break;
						}
					}
					// Both keys are optional, but when present they must be numeric, since
					// int.Parse throws and the catch above ends the load.
					if(json["Shortcuts"] != null)
						Global.UserData.local_data.Shortcuts = int.Parse(json["Shortcuts"].ToString());
					if(json["lastStage"] != null)
						Global.UserData.local_data.lastStage = int.Parse(json["lastStage"].ToString());
				}
					
			}
			catch(Exception e)
			{
				Debug.Log ("!!!!!!!!!!!!!!!!!!!!!! Load Local Data Error: "+e.Message);
			}
		}
	}
	/// <summary>
	/// Builds the player's own profile card from in-memory data. Each equipped slot's exp, level
	/// and max flag are read from its user_weapon entry via GetUserWeaponById, and exp here is the
	/// player's real value, whereas LoadingUserInfo sets it to 0 for other players.
	/// </summary>
	public static UserInfoVO LoadingMyInfo()
	{
		UserInfoVO userInfo = new UserInfoVO(){
								uid 				= Global.UserData.uid,
								name 				= Global.UserData.name,
								facebook_name 		= Global.UserData.facebook_name,
								twitter_name 		= Global.UserData.twitter_name,
								title_id 			= Global.UserData.title_id,
								level 				= Global.UserData.level,
								exp 				= Global.UserData.exp,
								hero_id 			= Global.UserData.hero_id,
								// Weapon
								weapon_id 			= Global.UserData.user_equiped.weapon_id,
								weapon_exp 			= Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.weapon_id).item_exp,
								weapon_level 		= Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.weapon_id).item_level,
								weapon_max 			= Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.weapon_id).max_flg,
								// Acce
								acce_id 			= Global.UserData.user_equiped.acce_id,
								acce_exp 			= Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.acce_id).item_exp,
								acce_level 			= Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.acce_id).item_level,
								acce_max 			= Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.acce_id).max_flg,
								// Princess
								princess_id 		= Global.UserData.user_equiped.princess_id,
								princess_exp 		= Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.princess_id).item_exp,
								princess_level 		= Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.princess_id).item_level,
								princess_max 		= Global.UserData.GetUserWeaponById(Global.UserData.user_equiped.princess_id).max_flg,
								
								ap 					= Global.UserData.user_value.ap_total,
								hp 					= Global.UserData.user_value.hp_total,
								
								hero_skill_level 	= Global.UserData.Hero.hero_skill_level
		};
		
		return userInfo;
	}
	
	/// <summary>
	/// Builds another player's profile from a user_data object. When uid is missing, non-numeric or
	/// not above 0, only uid is set and every other field keeps its default.
	/// </summary>
	private static UserInfoVO LoadingUserInfo(JsonData data)
	{
		UserInfoVO userInfo = new UserInfoVO();
		
		int.TryParse(data["uid"].ToString(), out userInfo.uid);
		
		if(userInfo.uid > 0 )
		{
			userInfo.name = 					data["name"].ToString();
			int.TryParse(data["title_id"].ToString(), out 		userInfo.title_id);
			int.TryParse(data["level"].ToString(), out 			userInfo.level);
			// Other players' exp is never read from the reply. It is fixed at 0.
			userInfo.exp = 0;
			int.TryParse(data["hero_id"].ToString(), out 		userInfo.hero_id);
			// Weapon
			int.TryParse(data["weapon_id"].ToString(), out 		userInfo.weapon_id);
			int.TryParse(data["weapon_exp"].ToString(), out 	userInfo.weapon_exp);
			int.TryParse(data["weapon_level"].ToString(), out 	userInfo.weapon_level);
			int.TryParse(data["weapon_max"].ToString(), out 	userInfo.weapon_max);
			// Acce
			int.TryParse(data["acce_id"].ToString(), out 		userInfo.acce_id);
			int.TryParse(data["acce_exp"].ToString(), out 		userInfo.acce_exp);
			int.TryParse(data["acce_level"].ToString(), out 	userInfo.acce_level);
			int.TryParse(data["acce_max"].ToString(), out 		userInfo.acce_max);
			// Princess
			int.TryParse(data["princess_id"].ToString(), out 	userInfo.princess_id);
			int.TryParse(data["princess_exp"].ToString(), out 	userInfo.princess_exp);
			int.TryParse(data["princess_level"].ToString(), out userInfo.princess_level);
			int.TryParse(data["princess_max"].ToString(), out 	userInfo.princess_max);

			int.TryParse(data["ap"].ToString(), out 		userInfo.ap);
			int.TryParse(data["hp"].ToString(), out 		userInfo.hp);
			
			int.TryParse(data["hero_skill_level"].ToString(), out 	userInfo.hero_skill_level);

			// Same "--" placeholder rule as the player's own name in LoadUserData. facebook_id,
			// when present, must parse as a long.
			if(data["facebook_name"]!=null){
				string facebook_name = data["facebook_name"].ToString();
				if(string.IsNullOrEmpty(facebook_name))
					userInfo.facebook_name = "--";
				else
					userInfo.facebook_name = facebook_name;
			}
			if(data["facebook_id"]!=null){
				userInfo.facebook_id = long.Parse(data["facebook_id"].ToString());
			}

		}
		
		return userInfo;
	}

	/// <summary>
	/// Merges an item array into user_weapon by item_id. Known items are updated in place, unknown
	/// ones are appended, and items missing from the array are left untouched. Example: local [1,
	/// 2] merged with [2, 3] updates 2, adds 3 and keeps 1.
	/// </summary>
	private static void UpdateItemData(JsonData data)
	{
		for(int i = 0 ; i < data.Count ; i ++)
		{
			JsonData item = data[i];
			
			int itemId = int.Parse(item["item_id"].ToString());
			
			// At most one entry per item_id is expected. When several match, only the first is
			// updated.
			IEnumerable<UserWeaponVO> enumerate = from UserWeaponVO vo in Global.UserData.user_weapon where vo.item_id == itemId select vo;
			
			UserWeaponVO userWeapon = new UserWeaponVO();
			
			if(enumerate.Count() > 0)
			{
				// Item already have
				userWeapon = enumerate.First();
				
				int.TryParse(item["item_level"].ToString(), out 	userWeapon.item_level);
				int.TryParse(item["item_count"].ToString(), out 	userWeapon.item_count);
				int.TryParse(item["item_exp"].ToString(), out 		userWeapon.item_exp);
				int.TryParse(item["item_point"].ToString(), out 	userWeapon.item_point);
				int.TryParse(item["max_flg"].ToString(), out 		userWeapon.max_flg);
			}
			else
			{
				// Add new item
				userWeapon.item_id = itemId;
				
				int.TryParse(item["item_level"].ToString(), out 	userWeapon.item_level);
				int.TryParse(item["item_count"].ToString(), out 	userWeapon.item_count);
				int.TryParse(item["item_exp"].ToString(), out 		userWeapon.item_exp);
				int.TryParse(item["item_point"].ToString(), out 	userWeapon.item_point);
				int.TryParse(item["max_flg"].ToString(), out 		userWeapon.max_flg);
				
				Global.UserData.user_weapon.Add(userWeapon);
			}
		}
	}
	
	/// <summary>
	/// Unlike the item merge, a non-empty array replaces the whole hero list. An empty array keeps
	/// the current list unchanged.
	/// </summary>
	private static void UpdateHeroData(JsonData data)
	{
		if(data.Count > 0)
		{
			Global.UserData.user_hero = new List<UserHeroVO>();
			
			for(int i = 0 ; i < data.Count ; i ++)
			{
				JsonData item = data[i];
				
				UserHeroVO vo = new UserHeroVO();
				int.TryParse(item["hero_id"].ToString(), out		vo.hero_id);
				int.TryParse(item["hero_skill_level"].ToString(), out vo.hero_skill_level);
				
				Global.UserData.user_hero.Add(vo);
			}
		}
	}
	
	/// <summary>
	/// Same replace-when-non-empty rule as heroes. Followers absent from a non-empty array
	/// disappear from the local list.
	/// </summary>
	private static void UpdateFollowerData(JsonData data)
	{
		
		if(data.Count > 0)
		{
			Global.UserData.user_follower = new List<UserFollowerVO>();
			
			for(int i = 0 ; i < data.Count ; i ++)
			{
				JsonData item = data[i];
				
				UserFollowerVO vo = new UserFollowerVO();
				
				int.TryParse(item["follower_id"].ToString(), out 		vo.follower_id);
				int.TryParse(item["follower_level"].ToString(), out 	vo.follower_level);
				int.TryParse(item["is_used"].ToString(), out 			vo.is_used);
				int.TryParse(item["order"].ToString(), out 				vo.order);
				if(item["follower_plus_level"] != null)
					int.TryParse(item["follower_plus_level"].ToString(), out 	vo.plus_level);
				Global.UserData.user_follower.Add(vo);
				
			}
		}
	}
	#endregion
	
	#region User API
	/// <summary>
	/// Creates a new account for this device. The request carries a generated GUID, the device
	/// model and the boot access id, and a successful reply is loaded like a full info refresh.
	/// </summary>
	public static void CrateNew(string deviceId, API.ReturnDelegate del)
	{

		const string mod = "other";
		const string act = "createNew";
		
		SaveRequest(mod, act, del);						// Save this request
		
		// Parameters
		APIVO.CreateNew vo = new APIVO.CreateNew();
		vo.device_id = UTools.GetGuid();
		vo.user_mode = SystemInfo.deviceModel;
		vo.access_id = Global.BootData.AccessId.ToString();
		
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), CrateNew_CalBack);
	}
	
	private static void CrateNew_CalBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// Load user data
			LoadUserData(info);
		}

		const string mod = "other";
		const string act = "createNew";
		
		APICallBack(mod, act, info);
	}

	/// <summary>
	/// Full refresh of the current account. It sends the same CreateNew request shape, and its
	/// handler also processes new achievements and missions.
	/// </summary>
	public static void GetAllInfo(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getAllInfo";
		
		SaveRequest(mod, act, del);						// Save this request
		
		// Parameters
		APIVO.CreateNew vo = new APIVO.CreateNew();
		vo.device_id = UTools.GetGuid();
		vo.user_mode = SystemInfo.deviceModel;
		vo.access_id = Global.BootData.AccessId.ToString();
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), GetAllInfo_CalBack);
	}
	
	private static void GetAllInfo_CalBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// Load user data
			LoadUserData(info);
			UpdateNewAchievements(info.jsonData["new_achieve"]);
			// UpdateUserMission replaces user_missions before it checks its argument. A reply
			// without mission_data therefore leaves the mission list empty rather than unchanged.
			if(info.jsonData.GetJsonType() != JsonType.None)
			{
				UpdateUserMission(info.jsonData["mission_data"]);
			}
		}
		
		const string mod = "user";
		const string act = "getAllInfo";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Sends the full set of three equipped ids, so changing one slot still needs the other two.
	/// </summary>
	public static void ChangeWeapon(API.ReturnDelegate del, int weapon, int acce, int princess)
	{
		const string mod = "user";
		const string act = "changeWeapon";
		
		SaveRequest(mod, act, del);						// Save this request
		
		// Parameters
		APIVO.ChangeWeapon vo = new APIVO.ChangeWeapon();
		vo.weapon_id = weapon;
		vo.acce_id = acce;
		vo.princess_id = princess;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), ChangeWeapon_CallBack);
	}
	
	/// <summary>
	/// Re-sends the equipment currently held in Global.UserData.user_equiped.
	/// </summary>
	public static void ChangeWeapon(API.ReturnDelegate del)
	{
		ChangeWeapon(del, Global.UserData.user_equiped.weapon_id, Global.UserData.user_equiped.acce_id, Global.UserData.user_equiped.princess_id);
	}
	
	/// <summary>
	/// The handler only refreshes missions. It does not write the equipment ids into
	/// Global.UserData, so the caller keeps that in step.
	/// </summary>
	private static void ChangeWeapon_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			if(info.jsonData.GetJsonType() != JsonType.None)
			{
				UpdateUserMission(info.jsonData["mission_data"]);
			}
		}
		
		const string mod = "user";
		const string act = "changeWeapon";

		APICallBack(mod, act, info);
	}
	
	
	public static void UpgradeHeroSkill(int heroId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "upgradeHeroSkill";
		
		APIVO.UpgradeHeroSkill vo = new APIVO.UpgradeHeroSkill();
		vo.hero_id = heroId;
		
		SaveRequest(mod, act, del);						// Save this request
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), UpgradeHeroSkill_CallBack);
	}
	
	private static void UpgradeHeroSkill_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.coin = int.Parse(info.jsonData["coin"].ToString());
			// Only the first hero_data entry is applied. When its hero_id matches no local hero,
			// the skill levels stay as they were, but coin is still updated.
			JsonData item = info.jsonData["hero_data"][0];
			foreach(UserHeroVO vo in Global.UserData.user_hero)
			{
				if(vo.hero_id == int.Parse(item["hero_id"].ToString()))
				{
					vo.hero_skill_level = int.Parse(item["hero_skill_level"].ToString());
					break;
				
				}
			}
			UpdateNewAchievements(info.jsonData["new_achieve"]);
			if(info.jsonData.GetJsonType() != JsonType.None)
			{
				UpdateUserMission(info.jsonData["mission_data"]);
			}
		}
		
		const string mod = "user";
		const string act = "upgradeHeroSkill";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Sells the items listed in list. The reply carries the new coin total and item data, which is
	/// merged into user_weapon.
	/// </summary>
	public static void SellItem(List<APIVO.SellItemChild> list, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "sellItem";
		
		APIVO.SellItem vo = new APIVO.SellItem();
		vo.info = list;
		
		SaveRequest(mod, act, del);						// Save this request
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), SellItem_CallBack);
	}
	
	private static void SellItem_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.coin = int.Parse(info.jsonData["coin"].ToString());
			
			UpdateItemData(info.jsonData["item_data"]);
		}
		
		const string mod = "user";
		const string act = "sellItem";
		
		APICallBack(mod, act, info);
	}
	
	public static void UpgradeFollower(List<APIVO.UpgradeFollowerChild> list, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "upgradeFollower";
		
		APIVO.UpgradeFollower vo = new APIVO.UpgradeFollower();
		vo.info = list;
		
		SaveRequest(mod, act, del);						// Save this request
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), UpgradeFollower_CallBack);
	}
	
	/// <summary>
	/// The coin total is taken from the reply, and each follower_data entry updates level, is_used
	/// and order of a follower already held. Ids not found locally are skipped here, unlike
	/// UpdateItemData, which would add them, and plus_level is not touched.
	/// </summary>
	private static void UpgradeFollower_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.coin = int.Parse(info.jsonData["coin"].ToString());
			
			for(int i = 0 ; i < info.jsonData["follower_data"].Count ; i ++)
			{
				JsonData item = info.jsonData["follower_data"][i];
				
				int itemId = int.Parse(item["follower_id"].ToString());
				
				IEnumerable<UserFollowerVO> enumerate = from UserFollowerVO vo in Global.UserData.user_follower where vo.follower_id == itemId select vo;
				
				UserFollowerVO userFollower = new UserFollowerVO();
				
				if(enumerate.Count() > 0)
				{
					// Item already have
					userFollower = enumerate.First();
					
					int.TryParse(item["follower_level"].ToString(), out 	userFollower.follower_level);
					int.TryParse(item["is_used"].ToString(), out 	userFollower.is_used);
					int.TryParse(item["order"].ToString(), out 		userFollower.order);
				}
			}
			UpdateNewAchievements(info.jsonData["new_achieve"]);
			if(info.jsonData.GetJsonType() != JsonType.None)
			{
				UpdateUserMission(info.jsonData["mission_data"]);
			}
			
		}
		
		const string mod = "user";
		const string act = "upgradeFollower";
		
		APICallBack(mod, act, info);
	}
	
	public static void ChangeFollower(List<APIVO.ChangeFollowerChild> list, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "changeFollower";
		
		APIVO.ChangeFollower vo = new APIVO.ChangeFollower();
		vo.info = list;
		
		SaveRequest(mod, act, del);						// Save this request
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), ChangeFollower_CallBack);
	}
	
	/// <summary>
	/// No local state changes here. The caller's delegate receives the reply as is.
	/// </summary>
	private static void ChangeFollower_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
		}
		
		const string mod = "user";
		const string act = "changeFollower";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Upgrades the target item using the listed cost items. The reply's coin total and merged item
	/// data replace the local values.
	/// </summary>
	public static void UpgradeItem(int itemId, List<APIVO.UpgradeItemChild> list, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "upgradeItem";
		
		APIVO.UpgradeItem vo = new APIVO.UpgradeItem();
		vo.target_id = itemId;
		vo.cost_item_info = list;
		
		SaveRequest(mod, act, del);						// Save this request
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), UpgradeItem_CallBack);
	}
	
	private static void UpgradeItem_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.coin = int.Parse(info.jsonData["coin"].ToString());
			
			UpdateItemData(info.jsonData["item_data"]);
			UpdateNewAchievements(info.jsonData["new_achieve"]);
			if(info.jsonData.GetJsonType() != JsonType.None)
			{
				UpdateUserMission(info.jsonData["mission_data"]);
			}
		}
		
		const string mod = "user";
		const string act = "upgradeItem";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Starts a stage run at the given rank, with friendId as the chosen helper. A successful reply
	/// fills Global.CurrentStageInfo for the battle.
	/// </summary>
	public static void BattleStart(int stageId, int rankId, int friendId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "battleStart";
		
		APIVO.BattleStart vo = new APIVO.BattleStart();
		vo.stage_id = stageId;
		vo.rank_id = rankId;
		vo.friend_id = friendId;
		
		SaveRequest(mod, act, del);						// Save this request
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), BattleStart_CallBack);
	}
	
	private static void BattleStart_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// TryParse keeps these updates tolerant of malformed numbers, writing 0 instead of
			// throwing.
			int.TryParse(info.jsonData["user_data"]["coin"].ToString(), out Global.UserData.coin);
			int.TryParse(info.jsonData["user_data"]["energy"].ToString(), out Global.UserData.energy);
			int.TryParse(info.jsonData["user_data"]["energy_recover_sec"].ToString(), out Global.UserData.energy_recover_sec);
			
			// Battle id, boss flag, chest drops and exp rewards for this run are taken from
			// battle_data.
			int.TryParse(info.jsonData["battle_data"]["battle_id"].ToString(), out Global.CurrentStageInfo.play_id);
			int.TryParse(info.jsonData["battle_data"]["rnboss"].ToString(), out Global.CurrentStageInfo.rnboss);
			
			
			int.TryParse(info.jsonData["battle_data"]["drop_chest1"].ToString(), out 	Global.CurrentStageInfo.chest1);
			int.TryParse(info.jsonData["battle_data"]["drop_chest2"].ToString(), out 	Global.CurrentStageInfo.chest2);
			int.TryParse(info.jsonData["battle_data"]["drop_chest3"].ToString(), out 	Global.CurrentStageInfo.chest3);
			
			int.TryParse(info.jsonData["battle_data"]["drop_boss_chest1"].ToString(), out 	Global.CurrentStageInfo.boss_chest1);
			int.TryParse(info.jsonData["battle_data"]["drop_boss_chest2"].ToString(), out 	Global.CurrentStageInfo.boss_chest2);
			int.TryParse(info.jsonData["battle_data"]["drop_boss_chest3"].ToString(), out 	Global.CurrentStageInfo.boss_chest3);
			
			int.TryParse(info.jsonData["battle_data"]["drop_exp"].ToString(), out 	Global.CurrentStageInfo.exp);
			int.TryParse(info.jsonData["battle_data"]["drop_boss_exp"].ToString(), out 	Global.CurrentStageInfo.boss_exp);

			// Tutorial steps 1 and 2 get fixed preset values for set_exp1 to set_exp3. Any other
			// tutorial value sets all three to 0.
			switch (Global.UserData.tutorial)
			{
			case 1:
				Global.CurrentStageInfo.set_exp1 = 2;
				Global.CurrentStageInfo.set_exp2 = 0;
				Global.CurrentStageInfo.set_exp3 = 0;
				break;
			case 2:
			Global.CurrentStageInfo.set_exp1 = 3;
			Global.CurrentStageInfo.set_exp2 = 1;
			Global.CurrentStageInfo.set_exp3 = 1;
				break;
			default:
				Global.CurrentStageInfo.set_exp1 = 0;
				Global.CurrentStageInfo.set_exp2 = 0;
				Global.CurrentStageInfo.set_exp3 = 0;
				break;
			}
			// Cleared before the battle so that only BattleComplete can report a newly unlocked
			// stage.
			Global.UserData.unlock_stage = 0;
			
			Global.CurrentStageInfo.helper = LoadingUserInfo(info.jsonData["helper"]["user_data"]);
			
			SetValuesForSecurity(info);
			
		}
		else if(info.code == 1101)
		{
			// On this error code the energy values are read from the reply root instead of
			// user_data, and the caller's delegate is still notified below.
			Global.UserData.energy = int.Parse(info.jsonData["energy"].ToString());
			Global.UserData.energy_recover_sec = int.Parse(info.jsonData["energy_recover_sec"].ToString());
		}
		
		const string mod = "user";
		const string act = "battleStart";
		
		APICallBack(mod, act, info);
	}

	/// <summary>
	/// The per-battle ap and hp come from the battle start reply when present, otherwise from the
	/// current totals. CleanValuesForSecurity sets both back to 0 after a winning BattleComplete.
	/// </summary>
	private static void SetValuesForSecurity(APIInfo info)
	{
		if(info.jsonData["user_data"]["ap"] != null)
		{
			Global.UserData.user_value.ap_for_battle = int.Parse(info.jsonData["user_data"]["ap"].ToString());
		}
		else
		{
			Global.UserData.user_value.ap_for_battle = Global.UserData.user_value.ap_total;
		}
		
		if(info.jsonData["user_data"]["hp"] != null)
		{
			Global.UserData.user_value.hp_for_battle = int.Parse(info.jsonData["user_data"]["hp"].ToString());
		}
		else
		{
			Global.UserData.user_value.hp_for_battle = Global.UserData.user_value.hp_total;
		}
	}
	
	/// <summary>
	/// The caller builds the whole result object, which is serialised as is.
	/// </summary>
	public static void BattleComplete(APIVO.BattleComplete vo, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "battleComplete";
		
		
		SaveRequest(mod, act, del);						// Save this request


		CallAPI(mod, act, JsonMapper.ToJson(vo), BattleComplete_CallBack);
	}
	
	private static void BattleComplete_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// Only a result of 0 updates local state. Any other result leaves everything
			// unchanged, and the caller is still notified.
			int result = int.Parse(info.jsonData["battle_result"].ToString());
			if(result == 0)
			{
				Global.UserData.unlock_stage = 0;
				
				JsonData datas = info.jsonData["user_stage"];
				
				for(int i = 0 ; i < datas.Count ; i ++)
				{
					int stage_id = int.Parse(datas[i]["stage_id"].ToString());
					
					// Known stages are updated in place and unknown ones are appended.
					// unlock_stage ends as the id of the last new stage in the array. Example: [5
					// (known), 6 (new)] sets unlock_stage to 6, while no new stage leaves it 0.
					UserStageVO vo = Global.UserData.GetUserStage(stage_id);
					
					if(vo != null)
					{
						int.TryParse(datas[i]["open_rank"].ToString(), out 	vo.open_rank);
						int.TryParse(datas[i]["cleared"].ToString(), out 	vo.cleared);
						
						vo.mission = new string[datas[i]["mission"].Count];
						for(int j = 0 ; j < datas[i]["mission"].Count ; j ++)
						{
							vo.mission[j] = datas[i]["mission"][j].ToString();
						}
						
					}
					else
					{
						vo = new UserStageVO();
						
						vo.stage_id = stage_id;
						
						int.TryParse(datas[i]["open_rank"].ToString(), out 	vo.open_rank);
						int.TryParse(datas[i]["cleared"].ToString(), out 	vo.cleared);
						
						vo.mission = new string[datas[i]["mission"].Count];
						for(int j = 0 ; j < datas[i]["mission"].Count ; j ++)
						{
							vo.mission[j] = datas[i]["mission"][j].ToString();
						}
						
						Global.UserData.user_stage.Add(vo);
						
						Global.UserData.unlock_stage = stage_id;
					}
				}
				
				JsonData userData = info.jsonData["user_data"];
				
				// int.Parse throws on a missing field, so user_data must include all of these.
				Global.UserData.exp = int.Parse(userData["exp"].ToString());
				Global.UserData.level = int.Parse(userData["level"].ToString());
				Global.UserData.coin = int.Parse(userData["coin"].ToString());
				Global.UserData.common_ticket = int.Parse(userData["common_ticket"].ToString());
				Global.UserData.premium_ticket = int.Parse(userData["premium_ticket"].ToString());

				Global.UserData.energy = int.Parse(userData["energy"].ToString());
				Global.UserData.energy_recover_sec = int.Parse(userData["energy_recover_sec"].ToString());
				Global.UserData.max_energy = int.Parse(userData["max_energy"].ToString());
				Global.UserData.continuous_login = int.Parse(userData["continuous_login"].ToString());
				
				UpdateItemData(info.jsonData["item_data"]);
				
				JsonData charaData = info.jsonData["chara_basic_value"];
				// The stat totals rise by the same amount as the levels. Example: local ap_level
				// 10 and server 12 give add = 2, so ap_total and ap_level both grow by 2.
				int add = int.Parse(charaData["ap_level"].ToString()) - Global.UserData.user_value.ap_level;
				int adh = int.Parse(charaData["hp_level"].ToString()) - Global.UserData.user_value.hp_level;
				Global.UserData.user_value.ap_total += add;
				Global.UserData.user_value.ap_level += add;
				Global.UserData.user_value.hp_total += adh;
				Global.UserData.user_value.hp_level += adh;
				
				JsonData chestData = info.jsonData["get_item_detail"];
				// Each chest's item array is sized from the reply, so an empty chest yields a
				// zero-length array rather than null.
				Global.CurrentStageInfo.chest1Items = new int[chestData["chest1"].Count];
				Global.CurrentStageInfo.chest2Items = new int[chestData["chest2"].Count];
				Global.CurrentStageInfo.chest3Items = new int[chestData["chest3"].Count];
				for(int i = 0 ; i < chestData["chest1"].Count ; i++)
				{
					Global.CurrentStageInfo.chest1Items[i] = int.Parse(chestData["chest1"][i].ToString());
				}
				for(int i = 0 ; i < chestData["chest2"].Count ; i++)
				{
					Global.CurrentStageInfo.chest2Items[i] = int.Parse(chestData["chest2"][i].ToString());
				}
				for(int i = 0 ; i < chestData["chest3"].Count ; i++)
				{
					Global.CurrentStageInfo.chest3Items[i] = int.Parse(chestData["chest3"][i].ToString());
				}
				
				// Runs after the stage list and level are updated, so unlocking uses the new
				// state.
				Global.UserData.CheckUnlockArea();
				UpdateNewAchievements(info.jsonData["new_achieve"]);
				
				
				// update mission
				
				if(info.jsonData.GetJsonType() != JsonType.None)
				{
					UpdateUserMission(info.jsonData["mission_data"]);
				}
				
				CleanValuesForSecurity();
			}
		}
		
		const string mod = "user";
		const string act = "battleComplete";
		
		APICallBack(mod, act, info);
	}

	private static void CleanValuesForSecurity()
	{
		Global.UserData.user_value.ap_for_battle = 0;
		Global.UserData.user_value.hp_for_battle = 0;
	}
	
	/// <summary>
	/// No request body. The reply's ranking_data rebuilds both friend lists through
	/// LoadUserFriends.
	/// </summary>
	public static void FriendList(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getFriendRankingInfo";
		
		SaveRequest(mod, act, del);						// Save this request

		
		CallAPI(mod, act, null, FriendList_CallBack);
	}

	private static void FriendList_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			LoadUserFriends(info);
		}
		
		const string mod = "user";
		const string act = "getFriendRankingInfo";
		
		APICallBack(mod, act, info);
	}

	public static void RankingList(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getAllRankingInfo";
		
		SaveRequest(mod, act, del);						// Save this request
		
		
		// No request body. The reply's all_ranking_data replaces Global.Ranking.
		CallAPI(mod, act, null, RankingList_CallBack);
	}

	private static void RankingList_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			LoadRanking(info);
		}
		
		const string mod = "user";
		const string act = "getAllRankingInfo";
		
		APICallBack(mod, act, info);
	}
	
	public static void HelperList(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getHelperInfo";
		
		SaveRequest(mod, act, del);						// Save this request
		
		
		CallAPI(mod, act, null, HelperList_CallBack);
	}
	
	/// <summary>
	/// Rebuilds the helper list from helper_data, then orders it.
	/// </summary>
	private static void HelperList_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.user_helper = new List<HelperVO>();
			
			JsonData  list = info.jsonData["helper_data"];
			
			for(int i = 0 ; i < list.Count ; i ++)
			{
				JsonData item = list[i];
				
				HelperVO helper = new HelperVO();
				helper.is_friend = int.Parse(item["is_friend"].ToString());
				helper.get_ticket = int.Parse(item["get_ticket"].ToString());
				
				helper.user_info = LoadingUserInfo(item["user_data"]);

				Global.UserData.user_helper.Add(helper);
			}
			// OrderByDescending is stable, so helpers with a higher is_friend come first and keep
			// their server order inside each group. Example: [A(0), B(1), C(0)] becomes [B, A, C].
			Global.UserData.user_helper = Global.UserData.user_helper.OrderByDescending(h => h.is_friend).ToList();
		}
		
		const string mod = "user";
		const string act = "getHelperInfo";
		
		APICallBack(mod, act, info);
	}
	
	public static void MessageList(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getMessageInfo";
		
		SaveRequest(mod, act, del);						// Save this request

		CallAPI(mod, act, null, MessageList_CallBack);
	}
	
	/// <summary>
	/// Rebuilds user_message. A message whose id appears in the saved comma-separated readMessage
	/// is marked not new, and SaveLocalData then rewrites the saved ids from this list.
	/// </summary>
	private static void MessageList_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			List<int> list = new List<int>();
			Global.UserData.user_message = new List<MessageVO>();
			JsonData  messages = info.jsonData["message_data"];
			
			if(messages != null)
			{
				for(int i = 0 ; i < messages.Count ; i ++)
				{
					MessageVO message = new MessageVO();
					
					int.TryParse(messages[i]["msg_id"].ToString(), out message.msg_id);
					int.TryParse(messages[i]["msg_value"].ToString(), out message.msg_value);
					int.TryParse(messages[i]["msg_type"].ToString(), out message.msg_type);
					
					message.msg_time = messages[i]["msg_time"].ToString();
					message.msg_content = messages[i]["msg_content"].ToString();
					
					if(messages[i]["msg_reward_id"] != null)
					{
						int.TryParse(messages[i]["msg_reward_id"].ToString(), out message.msg_reward_id);
					}
					
					// Sender details are loaded only for a uid above 0. Otherwise user_info is
					// null, so readers must check it.
					if(messages[i]["user_data"]["uid"] != null && (int.Parse(messages[i]["user_data"]["uid"].ToString()) > 0))
					{
						message.user_info = LoadingUserInfo(messages[i]["user_data"]);
					}
					else
					{
						message.user_info = null;
					}
					// The saved string is split on commas and compared as text. Example: "4,9"
					// marks messages 4 and 9 as read.
					if(UTools.InArray(message.msg_id.ToString(), Global.UserData.local_data.readMessage.Split(new char[]{','})))
					{
						list.Add(message.msg_id);
						message.is_new = false;
					}
					else
					{
						message.is_new = true;
					}
					
					Global.UserData.user_message.Add(message);
				}
			}
			SaveLocalData();
		}
		
		const string mod = "user";
		const string act = "getMessageInfo";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// The parameter hides the static uid only inside this method. CallAPI still sends the
	/// logged-in uid, and the target goes in target_uid.
	/// </summary>
	public static void GetUserInfo(int uid, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getOverviewInfo";
		
		SaveRequest(mod, act, del);						// Save this request
		
		APIVO.GetUserInfo vo = new APIVO.GetUserInfo();
		vo.target_uid = uid;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), GetUserInfo_CallBack);
		
	}
	
	private static void GetUserInfo_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			UserInfoVO data = null;
			JsonData item = info.jsonData["user_data"];

			// An empty user_data object puts null under "UserData" for the caller.
			if(item.Count > 0)
			{
				data = LoadingUserInfo(item);
			}
			else 
			{
				data = null;
			}
			
			// This handler writes into info.customParameters without creating it first.
			info.customParameters["UserData"] = data;
		}
		
		const string mod = "user";
		const string act = "getOverviewInfo";
		
		APICallBack(mod, act, info);
	}
	
	public static void ApplyForFriend(int friendId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "applyForFriend";
		
		SaveRequest(mod, act, del);						// Save this request

		APIVO.OperateFriend vo = new APIVO.OperateFriend();
		vo.friend_id = friendId;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), ApplyForFriend_CallBack);
		
	}
	
	private static void ApplyForFriend_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
		}
		
		const string mod = "user";
		const string act = "applyForFriend";
		
		APICallBack(mod, act, info);
	}
	
	public static void AcceptForFriend(int messageId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "acceptForFriend";
		
		SaveRequest(mod, act, del);						// Save this request
		
		APIVO.OperateMessage vo = new APIVO.OperateMessage();
		vo.msg_id = messageId;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), AcceptForFriend_CallBack);
	}
	
	/// <summary>
	/// A successful reply carries ranking_data, which rebuilds both friend lists as in FriendList.
	/// </summary>
	private static void AcceptForFriend_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			LoadUserFriends(info);
		}
		
		const string mod = "user";
		const string act = "acceptForFriend";
		
		APICallBack(mod, act, info);
	}
	
	public static void CancelForFriend(int messageId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "cancelForFriend";
		
		SaveRequest(mod, act, del);						// Save this request
		
		APIVO.OperateMessage vo = new APIVO.OperateMessage();
		vo.msg_id = messageId;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), CancelForFriend_CallBack);
	}
	
	private static void CancelForFriend_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
		}
		
		const string mod = "user";
		const string act = "cancelForFriend";
		
		APICallBack(mod, act, info);
	}
	
	public static void DeleteFriend(int friend_id, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "deleteFriend";
		
		SaveRequest(mod, act, del);						// Save this request
		
		APIVO.OperateFriend vo = new APIVO.OperateFriend();
		vo.friend_id = friend_id;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), DeleteFriend_CallBack);
	}
	
	private static void DeleteFriend_CallBack(APIInfo info)
	{
		const string mod = "user";
		const string act = "deleteFriend";
		
		APICallBack(mod, act, info);
	}
	
	public static void SendMessage(int friend_id, string info, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "sendMessage";
		
		SaveRequest(mod, act, del);						// Save this request
		
		APIVO.SendMessage vo = new APIVO.SendMessage();
		vo.friend_id = friend_id;
		vo.msg_content = info;
		
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), SendMessage_CallBack);
	}
	
	private static void SendMessage_CallBack(APIInfo info)
	{
		const string mod = "user";
		const string act = "sendMessage";
		
		APICallBack(mod, act, info);
	}

	public static void RemoveMessage(int messageId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "removeMessage";
		
		SaveRequest(mod, act, del);						// Save this request
		
		APIVO.OperateMessage vo = new APIVO.OperateMessage();
		vo.msg_id = messageId;
		
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), RemoveMessage_CallBack);
	}
	
	private static void RemoveMessage_CallBack(APIInfo info)
	{
		const string mod = "user";
		const string act = "removeMessage";
		
		APICallBack(mod, act, info);
	}
	
	public static void ChangeName(string name, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "changeName";
		
		SaveRequest(mod, act, del);						// Save this request
		
		APIVO.ChangeName vo = new APIVO.ChangeName();
		vo.new_name = name;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), ChangeName_CallBack);
	}
	
	private static void ChangeName_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// The accepted name is passed back to the caller under "name". Global.UserData.name is
			// not changed here.
			info.customParameters["name"] = info.jsonData["new_name"].ToString();
		}

		const string mod = "user";
		const string act = "changeName";
		
		APICallBack(mod, act, info);
	}
	
	public static void GetHelperBonus(int messageId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getHelperBonus";
		
		SaveRequest(mod, act, del);						// Save this request
		
		APIVO.OperateMessage vo = new APIVO.OperateMessage();
		vo.msg_id = messageId;
		
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), GetHelperBonus_CallBack);
	}
	
	/// <summary>
	/// Only the common ticket count is refreshed from the reply.
	/// </summary>
	private static void GetHelperBonus_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.common_ticket = int.Parse(info.jsonData["common_ticket"].ToString());
		}

		const string mod = "user";
		const string act = "getHelperBonus";
		
		APICallBack(mod, act, info);
	}
	
	public static void GetHelperBonusAll(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getHelperBonusAll";
		
		SaveRequest(mod, act, del);						// Save this request
		
		
		CallAPI(mod, act, null, GetHelperBonusAll_CallBack);
	}
	
	private static void GetHelperBonusAll_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.common_ticket = int.Parse(info.jsonData["common_ticket"].ToString());
		}

		const string mod = "user";
		const string act = "getHelperBonusAll";
		
		APICallBack(mod, act, info);
	}

	public static void GetPassword(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getPassword";
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, null, GetPassword_CallBack);
	}
	
	private static void GetPassword_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// The returned password field goes through Crypto3DES.Decrypt3DES before it is stored
			// in Global.UserData.password.
			Global.UserData.password = Crypto3DES.Decrypt3DES(info.jsonData["password"].ToString(), string.Empty);
		}
		
		const string mod = "user";
		const string act = "getPassword";
		
		APICallBack(mod, act, info);
	}
	
	public static void PlayGacha(int type, int count, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "playGacha";
		
		SaveRequest(mod, act, del);
		
		APIVO.Gacha vo = new APIVO.Gacha();
		vo.gacha_type = type;
		vo.draw_times = count;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), PlayGacha_CallBack);
	}
	
	/// <summary>
	/// Turns draw_result into one display list: coins first (type 1, with gain in value), then
	/// items (type 2), then jobs (type 3). index numbers the entries across all groups. Example:
	/// two coins and one item give indexes 0, 1 and 2. Coin and item stars come from the item's
	/// configured rarity, while jobs get 6 without a lookup.
	/// </summary>
	private static void PlayGacha_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			List<UserGachaVO> list = new List<UserGachaVO>();
			

			JsonData coins 	= info.jsonData["draw_result"]["coin"];
			for(int i = 0 ; i < coins.Count ; i ++)
			{
				UserGachaVO vo = new UserGachaVO();
				vo.type = 1;
				vo.index = list.Count();
				vo.target_id = int.Parse(coins[i]["id"].ToString());
				vo.value = int.Parse(coins[i]["gain"].ToString());
				vo.star = GameConfig.GetItemById(vo.target_id).Rarity;
				list.Add(vo);
			}
			
			JsonData item 	= info.jsonData["draw_result"]["item"];
			for(int i = 0 ; i < item.Count ; i ++)
			{
				UserGachaVO vo = new UserGachaVO();
				vo.type = 2;
				vo.index = list.Count();
				vo.target_id = int.Parse(item[i].ToString());
				vo.star = GameConfig.GetItemById(vo.target_id).Rarity;
				list.Add(vo);
			}
			
			JsonData job 	= info.jsonData["draw_result"]["job"];
			for(int i = 0 ; i < job.Count ; i ++)
			{
				UserGachaVO vo = new UserGachaVO();
				vo.type = 3;
				vo.index = list.Count();
				vo.target_id = int.Parse(job[i].ToString());
				vo.star = 6;
				list.Add(vo);
			}
			
			// With exactly 11 results, the first ten are shuffled with UTools.GetRandomList and
			// the eleventh stays last. index keeps its pre-shuffle value, so it no longer matches
			// list position after the shuffle.
			if(list.Count == 11)
			{
				List<UserGachaVO> temp = new List<UserGachaVO>();
				
				for(int i = 0 ; i < list.Count - 1 ; i ++)
				{
					temp.Add(list[i]);
				}
				
				temp = UTools.GetRandomList(temp);
				
				temp.Add(list[list.Count -1]);
				
				list = temp;
			}
			
			info.customParameters["Gacha"] = list;
		
		
			// data_sync carries the new inventory state. Items are merged, while heroes and
			// followers are replaced only when their arrays are non-empty.
			UpdateItemData(info.jsonData["data_sync"]["item_data"]);
			UpdateHeroData(info.jsonData["data_sync"]["user_hero"]);
			UpdateFollowerData(info.jsonData["data_sync"]["user_follower"]);
			Global.UserData.coin = int.Parse(info.jsonData["data_sync"]["coin"].ToString());
			Global.UserData.common_ticket = int.Parse(info.jsonData["data_sync"]["common_ticket"].ToString());
			Global.UserData.premium_ticket = int.Parse(info.jsonData["data_sync"]["premium_ticket"].ToString());
			
			if(info.jsonData.GetJsonType() != JsonType.None)
			{
				UpdateUserMission(info.jsonData["mission_data"]);
			}
		}
		
		const string mod = "user";
		const string act = "playGacha";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Fire-and-forget: no delegate is saved, the reply is ignored, and the local title_id is not
	/// changed here.
	/// </summary>
	public static void ChangeTitle(int title)
	{
		const string mod = "user";
		const string act = "changeTitle";
		
		APIVO.ChangeTilte vo = new APIVO.ChangeTilte();
		vo.new_title_id = title;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), null);
	}
	
	/// <summary>
	/// Switches this device to another account. The string uid parameter hides the static field in
	/// this method, and the handler only notifies the caller, so the new account is loaded by a
	/// later request.
	/// </summary>
	public static void ChangeAccount(string uid, string pwd, API.ReturnDelegate del)
	{
		const string mod = "other";
		const string act = "changeAccount";
		
		SaveRequest(mod, act, del);
		
		APIVO.ChangeAccount vo = new APIVO.ChangeAccount();
		vo.device_id = UTools.GetGuid();
		vo.target_uid = uid;
		vo.password = pwd;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), ChangeAccount_CallBack);
	}
	
	private static void ChangeAccount_CallBack(APIInfo info)
	{
		const string mod = "other";
		const string act = "changeAccount";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Sends only the device GUID. The handler changes no local state.
	/// </summary>
	public static void DeleteAccount(API.ReturnDelegate del)
	{
		const string mod = "other";
		const string act = "deleteAccount";
		
		SaveRequest(mod, act, del);
		
		APIVO.DeleteAccount vo = new APIVO.DeleteAccount();
		vo.device_id = UTools.GetGuid();
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), DeleteAccount_CallBack);
	}
	
	private static void DeleteAccount_CallBack(APIInfo info)
	{
		const string mod = "other";
		const string act = "deleteAccount";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// The reply's premium ticket and energy values replace the local ones.
	/// </summary>
	public static void BuyEnergy(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "buyEnergy";
		
		SaveRequest(mod, act, del);
		
		
		CallAPI(mod, act, null, BuyEnergy_CallBack);
	}
	
	private static void BuyEnergy_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.premium_ticket = int.Parse(info.jsonData["premium_ticket"].ToString());
			Global.UserData.energy = int.Parse(info.jsonData["energy"].ToString());
			Global.UserData.energy_recover_sec = int.Parse(info.jsonData["energy_recover_sec"].ToString());
		}
		
		const string mod = "user";
		const string act = "buyEnergy";
		
		APICallBack(mod, act, info);
	}
	#endregion
	#region Event API
	public static void SpecialBonusStage(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "refreshSpecialEvent";
		
		SaveRequest(mod, act, del);						// Save this request
		
		
		CallAPI(mod, act, null, SpecialBonusStage_CallBack);
	}
	
	/// <summary>
	/// Replaces the bonus stage data with a new object on each successful refresh. Coin and chest
	/// stage ids become arrays, empty when none are listed.
	/// </summary>
	private static void SpecialBonusStage_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.bonus_stage = new UserBonusStageVO();
			
			JsonData coin_stage = info.jsonData["time_event"]["coin_stage"];
			JsonData chest_stage = info.jsonData["time_event"]["chest_stage"];
			JsonData cur_stage = info.jsonData["treasure_event"]["cur_stage"];
			JsonData coming_stage = info.jsonData["treasure_event"]["coming_stage"];
			
			if(coin_stage.Count > 0)
			{
				Global.UserData.bonus_stage.coin_stage = new int[coin_stage.Count];
				for(int i = 0 ; i < coin_stage.Count ; i ++)
				{
					Global.UserData.bonus_stage.coin_stage[i] = int.Parse(coin_stage[i].ToString());
				}
			}
			else
			{
				Global.UserData.bonus_stage.coin_stage = new int[0];
			}
			
			if(chest_stage.Count > 0)
			{
				Global.UserData.bonus_stage.chest_stage = new int[chest_stage.Count];
				for(int i = 0 ; i < chest_stage.Count ; i ++)
				{
					Global.UserData.bonus_stage.chest_stage[i] = int.Parse(chest_stage[i].ToString());
				}
			}
			else
			{
				Global.UserData.bonus_stage.chest_stage = new int[0];
			}
			
			Global.UserData.bonus_stage.coin_multiplier = float.Parse(info.jsonData["time_event"]["coin_multiplier"].ToString());
			Global.UserData.bonus_stage.time_limit = int.Parse(info.jsonData["time_event"]["time_limit"].ToString());
			Global.UserData.bonus_stage.boat_all_stage = new List<BoatStageVO>();
			
			// Upcoming stages are NotReach with leftTime set to now plus their duration, and
			// current stages are Reach with levelTime as duration. boat_all_stage holds both,
			// upcoming first. The two separate lists are created only when their arrays are
			// non-empty, otherwise they keep UserBonusStageVO's defaults.
			if(coming_stage.Count > 0)
			{
				Global.UserData.bonus_stage.boat_cmooing_stage = new List<BoatStageVO>();
				for(int i = 0 ; i < coming_stage.Count ; i ++)
				{
					BoatStageVO vo = new BoatStageVO();
					vo.stageId 		= int.Parse(coming_stage[i]["stage_id"].ToString());
					vo.status		= BoatStageVO.BoatStatus.NotReach;
					vo.reachTime	= int.Parse(coming_stage[i]["duration"].ToString());
					vo.levelTime	= 0;
					vo.leftTime		= DateTime.Now.AddSeconds(vo.reachTime);
					Global.UserData.bonus_stage.boat_cmooing_stage.Add(vo);
					Global.UserData.bonus_stage.boat_all_stage.Add(vo);
				}
			}
			
			if(cur_stage.Count > 0)
			{
				Global.UserData.bonus_stage.boat_stage = new List<BoatStageVO>();
				for(int i = 0 ; i < cur_stage.Count ; i ++)
				{
					BoatStageVO vo = new BoatStageVO();
					vo.stageId 		= int.Parse(cur_stage[i]["stage_id"].ToString());
					vo.status		= BoatStageVO.BoatStatus.Reach;
					vo.reachTime	= 0;
					vo.levelTime 	= int.Parse(cur_stage[i]["duration"].ToString());
					vo.leftTime		= DateTime.Now.AddSeconds(vo.levelTime);
					Global.UserData.bonus_stage.boat_stage.Add(vo);
					Global.UserData.bonus_stage.boat_all_stage.Add(vo);
				}
			}
		}
		
		const string mod = "user";
		const string act = "refreshSpecialEvent";
		
		APICallBack(mod, act, info);
	}
	
	public static void Rating(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "rateThisGame";
		
		SaveRequest(mod, act, del);
		
		
		CallAPI(mod, act, null, Rating_CallBack);
	}
	
	/// <summary>
	/// Mirrors LoadUserData's rating rule: rating becomes 1 and the rating bonus id is added right
	/// away.
	/// </summary>
	private static void Rating_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.rating = 1;
			Global.UserData.premium_ticket = int.Parse(info.jsonData["premium_ticket"].ToString());
			Global.UserData.user_complete_bonus.Add( GameConfig.GetFirstBonusByType(GameConfig.BonusType.Rating).BonusId );
		}
		
		const string mod = "user";
		const string act = "rateThisGame";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Fire-and-forget stats record under the fixed key "tutorial", with the current uid as its
	/// first parameter.
	/// </summary>
	public static void SaveStats(int param2, int param3)
	{
		const string mod = "other";
		const string act = "saveStats";
		
		APIVO.Stats vo = new APIVO.Stats();
		vo.key = "tutorial";
		vo.param_1 = Global.UserData.uid;
		vo.param_2 = param2;
		vo.param_3 = param3;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), null);
	}
	
	public static void SystemReward(int messageId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getSystemReward";
		
		APIVO.SystemReward vo = new APIVO.SystemReward();
		vo.msg_id = messageId;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), SystemReward_CallBack);
	}
	
	private static void SystemReward_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// new_item is merged only when it is an array. The three currency totals are always
			// read.
			if(info.jsonData["new_item"].GetJsonType() == JsonType.Array)
			{
				UpdateItemData(info.jsonData["new_item"]);
			}
			Global.UserData.premium_ticket = int.Parse(info.jsonData["premium_ticket"].ToString());
			Global.UserData.common_ticket = int.Parse(info.jsonData["common_ticket"].ToString());
			Global.UserData.coin = int.Parse(info.jsonData["coin"].ToString());
		}
		
		const string mod = "user";
		const string act = "getSystemReward";
		
		APICallBack(mod, act, info);
	}
	
	public static void MarketEvents(API.ReturnDelegate del)
	{
		const string mod = "other";
		const string act = "showMarketEventGeneral";
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, null, MarketEvents_CallBack);
	}
	
	/// <summary>
	/// The reply root itself is the event array. Each event is stored in events and also applied to
	/// its matching entry from GetTargetById. recordTime uses Time.time, which counts seconds since
	/// the game started rather than wall-clock time.
	/// </summary>
	private static void MarketEvents_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.matketEvent = new UserMarketEventVO();
			JsonData events = info.jsonData;
			Global.matketEvent.eventCount = events.Count;
			Global.matketEvent.events = new MarketEventVO[events.Count];
			int index = 0;
			
			for(int i = 0 ; i < events.Count ; i ++)
			{
				JsonData item = events[i];
				int eventId = int.Parse(item["event_id"].ToString());
				MarketEventVO vo = new MarketEventVO();
				vo.event_id 	= eventId;
				vo.note 		= item["note"].ToString();
				vo.calculate 	= item["calculate"].ToString();
				vo.offset 		= float.Parse(item["offset"].ToString());
				vo.time_limit 	= int.Parse(item["time_limit"].ToString());
				vo.recordTime	= UnityEngine.Time.time;
				
				Global.matketEvent.events[index] = vo;
				index++;
				
				UserMarketEventVO.BaseMarketEventVO matketEvent = Global.matketEvent.GetTargetById(eventId);
				matketEvent.isOpen = true;
				matketEvent.offset = vo.offset;
				matketEvent.limitTime = vo.time_limit;
				matketEvent.recordTime = vo.recordTime;
				// Maps the symbol to an operation: "=" is Equal, "*" is Multiply and "+" is Plus.
				// Any other text becomes None.
				switch(vo.calculate)
				{
				case "=":
					matketEvent.calculate = UserMarketEventVO.Calculate.Equal;
					break;
				case "*":
					matketEvent.calculate = UserMarketEventVO.Calculate.Multiply;
					break;
				case "+":
					matketEvent.calculate = UserMarketEventVO.Calculate.Plus;
					break;
				default:
					matketEvent.calculate = UserMarketEventVO.Calculate.None;
					break;
				}
			}
		}
		
		const string mod = "other";
		const string act = "showMarketEventGeneral";
		
		APICallBack(mod, act, info);
	}

	#endregion
	#region Born Time API
	
	/// <summary>
	/// Starts the timed bonus with the given clock id. The reply's running id and remaining seconds
	/// are applied through UpdateTimeBonus.
	/// </summary>
	public static void StartTimeBonus(int bonusId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "startTimingBonus";
		
		APIVO.StartTimeBonus vo = new APIVO.StartTimeBonus();
		vo.clock_id = bonusId;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), StartTimeBonus_CallBack);
	}
	
	private static void StartTimeBonus_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			UpdateTimeBonus(info.jsonData);
		}
		
		const string mod = "user";
		const string act = "startTimingBonus";
		
		APICallBack(mod, act, info);
	}
	
	public static void GetTimeBonus(int bonusId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getTimingBonus";
		
		APIVO.StartTimeBonus vo = new APIVO.StartTimeBonus();
		vo.clock_id = bonusId;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), GetTimeBonus_CallBack);
		
		// Sent as soon as the request is issued, whatever the reply. Example: bonus id 4 gives the
		// label "4-claim".
		GAIState.Send("bonus", "%num%-claim".Replace("%num%", vo.clock_id.ToString()));
	}
	
	private static void GetTimeBonus_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// Currency totals come from data_sync. Items are merged, and followers and heroes are
			// replaced only when non-empty.
			JsonData data = info.jsonData["data_sync"];
			int.TryParse(data["coin"].ToString(),out Global.UserData.coin);
			int.TryParse(data["common_ticket"].ToString(),out Global.UserData.common_ticket);
			int.TryParse(data["premium_ticket"].ToString(),out Global.UserData.premium_ticket);
			
			UpdateItemData(data["item_data"]);
			UpdateFollowerData(data["user_follower"]);
			UpdateHeroData(data["user_hero"]);
			
			// Replaces any existing customParameters with a new table holding only bonus_id.
			info.customParameters = new Hashtable();
			info.customParameters["bonus_id"] = int.Parse(info.jsonData["clock_id"].ToString());
			
			// The bonus is no longer running, and its id is appended to the comma-separated
			// completed list, starting it when empty.
			Global.UserData.user_time_bonus.runTimeBonus = 0;
			if( string.IsNullOrEmpty(Global.UserData.user_time_bonus.completeTimeBonus) )
				Global.UserData.user_time_bonus.completeTimeBonus = info.jsonData["clock_id"].ToString();
			else
				Global.UserData.user_time_bonus.completeTimeBonus += "," + info.jsonData["clock_id"].ToString();
		}
		else if(info.code == 1112)
		{
			// On this error code only the running id and remaining time are refreshed from the
			// reply.
			UpdateTimeBonus(info.jsonData);
		}
		
		const string mod = "user";
		const string act = "getTimingBonus";
		
		APICallBack(mod, act, info);
	}
	#endregion
	#region Mission API
	/// <summary>
	/// Always starts from an empty mission list, and only main_mission is read. It must be a
	/// non-empty object, since an array is skipped. Progress is capped at the goal: processing 7
	/// with goal 5 becomes 5/5 and Complete, while 3/5 stays Accept.
	/// </summary>
	private static void UpdateUserMission(JsonData data)
	{
		Global.UserData.user_missions = new List<UserMissionVO>();
		
		if(data != null && data.GetJsonType() != JsonType.None && data.Count > 0)
		{
			
			JsonData mission = data["main_mission"];
			if(mission != null && mission.GetJsonType() !=JsonType.Array && mission.Count > 0)
			{
				UserMissionVO vo = new UserMissionVO();
				vo.missionId = int.Parse(mission["mission_id"].ToString());
				vo.currentProgress = int.Parse(mission["processing"].ToString());
				vo.totalProgress = int.Parse(mission["goal"].ToString());
				if(vo.currentProgress > vo.totalProgress)
					vo.currentProgress = vo.totalProgress;
				Global.UserData.user_missions.Add(vo);
				if(vo.currentProgress == vo.totalProgress)
				{
					vo.status = MissionVO.MissionStatus.Complete;
				}
				else
				{
					vo.status = MissionVO.MissionStatus.Accept;
				}
			}
		}
	}
	
	/// <summary>
	/// Story maps to 1, Sub to 2 and Daily to 3. Any other enum value keeps the default 1.
	/// </summary>
	public static void StartMission(MissionVO.MissionType mission_type, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "startMission";
		
		APIVO.StartMission vo = new APIVO.StartMission();
		int type = 1;
		switch (mission_type) {
		case MissionVO.MissionType.Story:
			type = 1;
			break;
		case MissionVO.MissionType.Sub:
			type = 2;
			break;
		case MissionVO.MissionType.Daily:
			type = 3;
			break;
		}
		vo.mission_type = type;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), StartMission_CallBack);
	}
	
	private static void StartMission_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null && info.jsonData.GetJsonType() != JsonType.None)
		{
			UpdateUserMission(info.jsonData["mission_data"]);
		}
		
		const string mod = "user";
		const string act = "startMission";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Uses the same type mapping as StartMission. The reply's currencies, merged items and
	/// missions update local state.
	/// </summary>
	public static void GetMissionReward(MissionVO.MissionType mission_type, int missionId, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getMissionReward";
		
		APIVO.GetMissionReward vo = new APIVO.GetMissionReward();
		int type = 1;
		switch (mission_type) {
		case MissionVO.MissionType.Story:
			type = 1;
			break;
		case MissionVO.MissionType.Sub:
			type = 2;
			break;
		case MissionVO.MissionType.Daily:
			type = 3;
			break;
		}
		vo.mission_type = type;
		vo.mission_id = missionId;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), GetMissionReward_CallBack);
	}
	
	private static void GetMissionReward_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			JsonData data = info.jsonData["data_sync"];
			int.TryParse(data["coin"].ToString(),out Global.UserData.coin);
			int.TryParse(data["common_ticket"].ToString(),out Global.UserData.common_ticket);
			int.TryParse(data["premium_ticket"].ToString(),out Global.UserData.premium_ticket);
			
			UpdateItemData(data["item_data"]);
			if(info.jsonData.GetJsonType() != JsonType.None)
			{
				UpdateUserMission(info.jsonData["mission_data"]);
			}
		}
		
		const string mod = "user";
		const string act = "getMissionReward";
		
		APICallBack(mod, act, info);
	}
	#endregion
	#region Social API
	/// <summary>
	/// No delegate is saved, and FBLogin_CallBack does not call APICallBack, so the only effect is
	/// the premium ticket update on success.
	/// </summary>
	public static void FBLogin(string facebook_id,string facebook_name)
	{
		const string mod = "user";
		const string act = "fbLogin";
		
		APIVO.FBLogin vo = new APIVO.FBLogin();
		vo.facebook_id = facebook_id;
		vo.facebook_name = facebook_name;
		vo.device_id = UTools.GetGuid();
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), FBLogin_CallBack);
	}
	
	private static void FBLogin_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.premium_ticket = int.Parse(info.jsonData["premium_ticket"].ToString());
		}
		else if(info.code == 1110)
		{
			// On this error code nothing changes locally, and a message is only logged.
			Debug.Log("This account has been bind");
		}

	}
	
	/// <summary>
	/// Fire-and-forget sync of the linked friend list, with the reply ignored.
	/// </summary>
	public static void FBFriend(string facebook_id)
	{
		const string mod = "user";
		const string act = "syncFbFriend";
		
		APIVO.FBFriend vo = new APIVO.FBFriend();
		vo.facebook_id = facebook_id;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), null);
	}
	
	public static void FBAchievement(int achieve_id, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "winBonusAchieveFB";
		
		APIVO.FBAchievement vo = new APIVO.FBAchievement();
		vo.achieve_id = achieve_id;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), FBAchievement_CallBack);
	}
	
	private static void FBAchievement_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.common_ticket = int.Parse(info.jsonData["common_ticket"].ToString());
		}
		
		const string mod = "user";
		const string act = "winBonusAchieveFB";
		
		APICallBack(mod, act, info);
	}
	
	public static void FBGiftFriends(API.ReturnDelegate del)
	{
		
		const string mod = "user";
		const string act = "getFBGiftsInfo";
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, null, FBGiftFriends_CallBack);
	}
	
	/// <summary>
	/// An empty reply root yields an empty friend list and gift type 0. The results go to the
	/// caller in a new customParameters table under "gift_type" and "fb_info".
	/// </summary>
	private static void FBGiftFriends_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			List<FBFriend> fbFriends = new List<FBFriend>();
			int giftType = 0;
			if(info.jsonData.Count > 0)
			{
				if(info.jsonData["fb_info"] != null)
				{
					JsonData fbInfos = info.jsonData["fb_info"];
					for(int i = 0 ; i < fbInfos.Count ; i ++)
					{
						// Each facebook_id must parse as a long, since long.Parse throws
						// otherwise.
						FBFriend fb = new FBFriend(long.Parse(fbInfos[i]["facebook_id"].ToString()), fbInfos[i]["facebook_name"].ToString());
						fbFriends.Add(fb);
					}
				}
				if(info.jsonData["gift_type"] != null)
				{
					giftType = int.Parse(info.jsonData["gift_type"].ToString());
				}
			}
			
			info.customParameters = new Hashtable();
			info.customParameters["gift_type"] = giftType;
			info.customParameters["fb_info"] = fbFriends;
		}
		
		const string mod = "user";
		const string act = "getFBGiftsInfo";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Sends the chosen gift type to every id in fb_id. The handler changes no local state.
	/// </summary>
	public static void FBSendGift(List<long> fb_id, int gift_type, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "sendFBGifts";
		
		APIVO.FBSendGift vo = new APIVO.FBSendGift();
		vo.fb_id = fb_id;
		vo.gift_type = gift_type;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), FBSendGift_CallBack);
	}
	
	private static void FBSendGift_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
		}
		
		const string mod = "user";
		const string act = "sendFBGifts";
		
		APICallBack(mod, act, info);
	}
	
	public static void FBAcceptGift(int msg_id, API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getFBGift";
		
		APIVO.FBAcceptGift vo = new APIVO.FBAcceptGift();
		vo.msg_id = msg_id;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), FBAcceptGift_CallBack);
	}
	
	/// <summary>
	/// The common tickets and energy from the reply replace the local values.
	/// </summary>
	private static void FBAcceptGift_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.common_ticket = int.Parse(info.jsonData["common_ticket"].ToString());
			Global.UserData.energy = int.Parse(info.jsonData["energy"].ToString());
			Global.UserData.energy_recover_sec = int.Parse(info.jsonData["energy_recover_sec"].ToString());
		}
		
		const string mod = "user";
		const string act = "getFBGift";
		
		APICallBack(mod, act, info);
	}
	
	public static void FBAcceptAllGift(API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "getFBGiftAll";
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, null, FBAcceptAllGift_CallBack);
	}
	
	private static void FBAcceptAllGift_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.common_ticket = int.Parse(info.jsonData["common_ticket"].ToString());
			Global.UserData.energy = int.Parse(info.jsonData["energy"].ToString());
			Global.UserData.energy_recover_sec = int.Parse(info.jsonData["energy_recover_sec"].ToString());
		}
		
		const string mod = "user";
		const string act = "getFBGiftAll";
		
		APICallBack(mod, act, info);
	}
	
	
	/// <summary>
	/// Reports an achievement on the given platform string. Only the common ticket count is
	/// refreshed from the reply.
	/// </summary>
	public static void SocialAchievement(int achieve_id, string platform,API.ReturnDelegate del)
	{
		const string mod = "user";
		const string act = "winBonusAchieveByPT";
		
		APIVO.SocialAchievement vo = new APIVO.SocialAchievement();
		vo.achieve_id = achieve_id;
		vo.platform = platform;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), SocialAchievement_CallBack);
	}
	
	private static void SocialAchievement_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.common_ticket = int.Parse(info.jsonData["common_ticket"].ToString());
		}
		
		const string mod = "user";
		const string act = "winBonusAchieveByPT";
		
		APICallBack(mod, act, info);
	}
	#endregion
	#region Config API
	/// <summary>
	/// The list is emptied before the request is sent, so until a reply arrives readers see no
	/// messages. A failed call also leaves it empty.
	/// </summary>
	public static void CfgMessage(API.ReturnDelegate del)
	{
		GameConfig.sysMessageList	= new List<SystemMessageVO>();
		
		const string mod = "other";
		const string act = "showBulletinBoard";
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, null, CfgMessage_CalBack);
	}
	
	
	private static void CfgMessage_CalBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			GameConfig.sysMessageList	= new List<SystemMessageVO>();

			for(int i = 0 ; i < info.jsonData["news"].Count ; i ++)
			{
				JsonData data = info.jsonData["news"][i];
				SystemMessageVO vo = new SystemMessageVO();
				vo.Title = data["title"].ToString();
				vo.Content = data["content"].ToString();
				// img_url is optional. Title, content and a numeric type are required.
				if(data["img_url"] != null)
					vo.ImgUrl = data["img_url"].ToString();
				vo.Type = int.Parse(data["type"].ToString());
				GameConfig.sysMessageList.Add(vo);
			}
		}
		
		const string mod = "other";
		const string act = "showBulletinBoard";
		
		APICallBack(mod, act, info);
	}
	/// <summary>
	/// Same pattern as CfgMessage: the shop list is empty from the request until a successful reply
	/// refills it.
	/// </summary>
	public static void CfgShop(API.ReturnDelegate del)
	{
		GameConfig.shopList			= new List<ShopVO>();
		
		const string mod = "other";
		const string act = "showShopInfo";
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, null, CfgShop_CalBack);
	}
	
	
	private static void CfgShop_CalBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// One time_limit applies to every product. Example: 600 gives each product 600 seconds
			// left and an expiryTime ten minutes after parsing.
			int timeLimit = int.Parse(info.jsonData["time_limit"].ToString());
			
			GameConfig.shopList			= new List<ShopVO>();
			
			for(int i = 0 ; i < info.jsonData["detail"].Count ; i ++)
			{
				JsonData data = info.jsonData["detail"][i];
				ShopVO vo = new ShopVO();
				vo.ProductId = data["product_id"].ToString();
				int.TryParse(data["ticket_count"].ToString(), out  vo.TicketCount);
				int.TryParse(data["ticket_bonus_id"].ToString(), out  vo.BonusId);
				int.TryParse(data["ticket_bonus_count"].ToString(), out  vo.TicketBonusCount);
				int.TryParse(data["ticket_bonus_type"].ToString(), out  vo.BonusType);
				vo.BonusLeftTime = timeLimit;
				vo.expiryTime = DateTime.Now.AddSeconds(timeLimit);
				vo.Price = data["price"].ToString();
				
				GameConfig.shopList.Add(vo);
			}
		}
			const string mod = "other";
			const string act = "showShopInfo";
			
			APICallBack(mod, act, info);
	}
	#endregion

	#region ApplePay API
	/// <summary>
	/// No reply is handled. No delegate is saved for this request.
	/// </summary>
	public static void PushNotification(string token)
	{
		const string mod = "other";
		const string act = "updateIosToken";
		
		APIVO.PushNotification vo = new APIVO.PushNotification();
		vo.token = token;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), null);
	}
	#endregion
	#region PlatformCN API
	public static void LimeiScore(string udid, string idfa, API.ReturnDelegate del)
	{
		const string mod = "platformcn";
		const string act = "limeiGo";
		
		APIVO.LimeiScore vo = new APIVO.LimeiScore();
		vo.udid = udid;
		vo.idfa = idfa;
		
		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), LimeiScore_CallBack);
	}
	
	/// <summary>
	/// Creates customParameters when it is missing, then passes reduce_score back under "score".
	/// </summary>
	private static void LimeiScore_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			Global.UserData.premium_ticket = int.Parse(info.jsonData["premium_ticket"].ToString());
			if(info.customParameters == null)
				info.customParameters = new Hashtable();
			info.customParameters["score"] = int.Parse(info.jsonData["reduce_score"].ToString());
		}
		
		const string mod = "platformcn";
		const string act = "limeiGo";
		
		APICallBack(mod, act, info);
	}
	
	#endregion
	#region Payment Apple
	/// <summary>
	/// Uses the same mod/act as PaymentAndroidStep1, so both share one pending-request key. A reply
	/// goes to the oldest pending delegate of either.
	/// </summary>
	public static void PaymentStep1(string productId, API.ReturnDelegate del)
	{
		const string mod = "payment";
		const string act = "buyTicketStep1";
		
		SaveRequest(mod, act, del);
		
		APIVO.PaymentStep1 vo = new APIVO.PaymentStep1();
		vo.product_id = productId;
		vo.platform = 2;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), PaymentStep1_CallBack);
	}
	
	private static void PaymentStep1_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			// The nonce from step one is passed back to the caller under "nonce".
			info.customParameters["nonce"] = info.jsonData["nonce"].ToString();
		}
		
		const string mod = "payment";
		const string act = "buyTicketStep1";
		
		APICallBack(mod, act, info);
	}
	
	public static void PaymentStep2(APIVO.PaymentStep2 vo, API.ReturnDelegate del)
	{
		const string mod = "payment";
		const string act = "buyTicketStep2";

		SaveRequest(mod, act, del);
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), PaymentStep2_CallBack);
	}
	
	/// <summary>
	/// Currencies come from the reply root. Items are merged, and heroes and followers are replaced
	/// only when their arrays are non-empty.
	/// </summary>
	private static void PaymentStep2_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			int.TryParse(info.jsonData["coin"].ToString(), out  Global.UserData.coin);
			int.TryParse(info.jsonData["common_ticket"].ToString(), out Global.UserData.common_ticket);
			int.TryParse(info.jsonData["premium_ticket"].ToString(), out Global.UserData.premium_ticket);
			UpdateItemData(info.jsonData["new_item"]);
			UpdateHeroData(info.jsonData["user_hero"]);
			UpdateFollowerData(info.jsonData["user_follower"]);
		}
		
		const string mod = "payment";
		const string act = "buyTicketStep2";
		
		APICallBack(mod, act, info);
	}
	#endregion
	#region Payment Android
	public static void PaymentAndroidStep1(string productId, int channel ,API.ReturnDelegate del)
	{
		const string mod = "payment";
		const string act = "buyTicketStep1";
		
		SaveRequest(mod, act, del);
		
		APIVO.PaymentAndroidStep1 vo = new APIVO.PaymentAndroidStep1();
		vo.product_id = productId;
		vo.channel = channel;
		vo.platform = 2;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), PaymentAndroidStep1_CallBack);
	}
	
	private static void PaymentAndroidStep1_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			info.customParameters["nonce"] = info.jsonData["nonce"].ToString();
		}
		
		const string mod = "payment";
		const string act = "buyTicketStep1";
		
		APICallBack(mod, act, info);
	}
	
	/// <summary>
	/// Checks an order by the nonce that the step one reply returned.
	/// </summary>
	public static void PaymentAndroidCheck(string nonce, API.ReturnDelegate del)
	{
		const string mod = "payment";
		const string act = "alipayOrderCheck";
		
		SaveRequest(mod, act, del);
		
		APIVO.PaymentAndroidCheck vo = new APIVO.PaymentAndroidCheck();
		vo.nonce = nonce;
		
		CallAPI(mod, act, JsonMapper.ToJson(vo), PaymentAndroidCheck_CallBack);
	}
	
	/// <summary>
	/// Applies the same inventory sync as PaymentStep2_CallBack.
	/// </summary>
	private static void PaymentAndroidCheck_CallBack(APIInfo info)
	{
		if(info.code == 0 && info.jsonData != null)
		{
			int.TryParse(info.jsonData["coin"].ToString(),out Global.UserData.coin);
			int.TryParse(info.jsonData["common_ticket"].ToString(),out Global.UserData.common_ticket);
			int.TryParse(info.jsonData["premium_ticket"].ToString(),out Global.UserData.premium_ticket);
			UpdateItemData(info.jsonData["new_item"]);
			UpdateHeroData(info.jsonData["user_hero"]);
			UpdateFollowerData(info.jsonData["user_follower"]);
		}
		
		const string mod = "payment";
		const string act = "alipayOrderCheck";
		
		APICallBack(mod, act, info);
	}
	#endregion
}
