/*
 * Holds one player's account state: scalar counters, lists of owned heroes, weapons, followers,
 * stages, friends, helpers, messages and missions, and lookup helpers over those lists. Most
 * helpers filter the lists with LINQ, and several join them to catalog data from GameConfig to
 * build placeholder entries for things the player does not own. The constructor runs Init, so
 * every list except unlockAreas exists as soon as an instance does. Some members work on
 * Global.UserData and Global.FriendRanking instead of this instance. GetFollowerByOrder and
 * AddMyScore change shared state as they run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UserDataVO
{

	public int uid;		// user id
	public string name;		// user name
	public string facebook_name;     // facebook name
	public string twitter_name;     // twitter name
	public string password;		// user password
	public int title_id;	// current title id
	public int exp;			// user exp
	public int level;		// user level
	public int coin;		// coin
	public int common_ticket;		// ticket
	public int premium_ticket;		// premium ticket
	public int energy;		// energy
	public int max_energy;  // max energy
	public int energy_recover_sec;  // energy recover seconds
	public int hero_id;		// hero id

	public int continuous_login;	// continuous login
	public int got_daily_bonus;		// daily bonus
	public int unlock_stage;    // unlock_stage
	public int tutorial;    // tutorial

	public List<UserHeroVO> user_hero;		// user hero list
	public List<UserWeaponVO> user_weapon;		// user weapon list
	public List<UserFollowerVO> user_follower;	// user follower list
	public UserValueVO user_value;			// user value
	public UserEquipmentVO user_equiped;	// user equipment
	public List<UserStageVO> user_stage;    // user stage
	public List<UserStageVO> user_event_stage;    // user event stage
	/// <summary>
	/// Init does not allocate this list. It stays null until CheckUnlockArea rebuilds it.
	/// </summary>
	public List<int> unlockAreas;   // unlocked areas
	public List<int> fb_achieved;   // facebook achieved
	public List<int> social1_achieved;   // social1 achieved
	public List<int> social2_achieved;   // social2 achieved
	public List<FriendVO> user_friend;    // user friend
	public List<HelperVO> user_helper;    // user helper
	public List<MessageVO> user_message;    // user message
	public List<UserDailyBonusVO> user_daily_bonus;    // 30day bonus
	public List<int> achievements;     // achievements
	public LocalUserData local_data;    // local user data
	public UserBonusStageVO bonus_stage;  // bonus stage
	public Dictionary<string, string> nonces; // 이전에 한번이라도 처리한 nonce와 local_nonce
	public int rating;  // rating
	public List<int> user_complete_bonus;    // 읽은 bonusId;
	public List<int> user_boat_areas;    // 탐색한 보트 지역;
	public UserTimeBonus user_time_bonus;  // timer bonus 정보
	public List<UserMissionVO> user_missions;	// user mission data

    public UserDataVO()
    {
        // Init runs here, so lookups on a new instance enumerate empty lists instead of null ones.
        Init();
    }

    /// <summary>
    /// Replaces every collection with a new empty one and drops any contents. Scalar fields and
    /// unlockAreas are left unchanged.
    /// </summary>
    public void Init()
    {
        user_hero = new List<UserHeroVO>();
        user_weapon = new List<UserWeaponVO>();
        user_value = new UserValueVO();
        user_equiped = new UserEquipmentVO();
        user_follower = new List<UserFollowerVO>();
        user_stage = new List<UserStageVO>();
        user_event_stage = new List<UserStageVO>();
        user_friend = new List<FriendVO>();
        user_helper = new List<HelperVO>();
        user_message = new List<MessageVO>();
        achievements = new List<int>();
        user_daily_bonus = new List<UserDailyBonusVO>();
        bonus_stage = new UserBonusStageVO();
        nonces = new Dictionary<string, string>();
        fb_achieved = new List<int>();
        social1_achieved = new List<int>();
        social2_achieved = new List<int>();
        user_complete_bonus = new List<int>();
        user_boat_areas = new List<int>();
        user_time_bonus = new UserTimeBonus();
        user_missions = new List<UserMissionVO>();

        // An existing local_data survives repeated Init calls. Only a null one is replaced.
        if (this.local_data == null)
        {
            this.local_data = new LocalUserData();
        }
    }

    //  ====== USER ARMORY ======

    public UserWeaponVO GetUserWeaponById(int id)
    {
        // Returns the first weapon whose item_id matches and ignores any duplicates after it.
        // Returns null when the player owns no such item.
        var q = user_weapon.Where(weapon => weapon.item_id == id);
        if (q.Count() > 0)
        {
            return q.First();
        }
        return null;
    }

	/// <summary>
	/// Type 0 collects all three atlas ranges, and 1, 2 or 3 collect a single range. Any other
	/// value returns an empty list. Each inner list holds one atlas id's weapons, sorted by item
	/// id. Atlas ids with no weapons are skipped, so the outer index does not track the atlas id.
	/// For example, owning weapons only in atlas 101 and 105 gives two inner lists at type 1.
	/// </summary>
	public List<List<UserWeaponVO>> GetUserWeapons(int type = 0)
	{
		List<List<UserWeaponVO>> list = new List<List<UserWeaponVO>>();

		if (type == 0 || type == 1)
		{
			for (int i = 101; i < 120; i++)
			{
				var q = from vo in user_weapon where vo.Item.AtlasId == i orderby vo.Item.Id select vo;
				if (q.Count() > 0)
				{
					list.Add(q.ToList());
				}
			}
		}

		if (type == 0 || type == 2)
		{
			for (int i = 201; i < 203; i++)
			{
				var q = from vo in user_weapon where vo.Item.AtlasId == i orderby vo.Item.Id select vo;
				if (q.Count() > 0)
				{
					list.Add(q.ToList());
				}
			}
		}

		if (type == 0 || type == 3)
		{
			for (int i = 301; i < 302; i++)
			{
				var q = from vo in user_weapon where vo.Item.AtlasId == i orderby vo.Item.Id select vo;
				if (q.Count() > 0)
				{
					list.Add(q.ToList());
				}
			}
		}

		return list;
	}

	/// <summary>
	/// Groups weapons by atlas id like GetUserWeapons(0), scanning atlas ids 101–119, 201–202 and
	/// 301–302. It keeps only weapons with item_count above 1 and leaves each group unsorted.
	/// </summary>
	public List<List<UserWeaponVO>> GetUserSellWeapons()
	{
		List<List<UserWeaponVO>> list = new List<List<UserWeaponVO>>();

		for (int i = 101; i < 120; i++)
		{
            var q = from vo in user_weapon where vo.Item.AtlasId == i && vo.item_count > 1 select vo;
			if (q.Count() > 0)
			{
				list.Add(q.ToList());
			}
		}

		for (int i = 201; i < 203; i++)
		{
            var q = from vo in user_weapon where vo.Item.AtlasId == i && vo.item_count > 1 select vo;
			if (q.Count() > 0)
			{
				list.Add(q.ToList());
			}
		}

		for (int i = 301; i < 303; i++)
		{
            var q = from vo in user_weapon where vo.Item.AtlasId == i && vo.item_count > 1 select vo;
			if (q.Count() > 0)
			{
				list.Add(q.ToList());
			}
		}

		return list;
	}

    /// <summary>
    /// Walks the whole GameConfig catalog for the type in catalog order. It returns the owned
    /// weapon where one exists and a new entry with item_count 0 otherwise. The new entries are not
    /// added to user_weapon. A null catalog gives an empty list.
    /// </summary>
    public List<UserWeaponVO> GetUserWeaponByType(int type)
    {
        List<ItemVO> allItem = GameConfig.GetItemByType(type);
        List<UserWeaponVO> returnList = new List<UserWeaponVO>();
        if(allItem != null)
        {
            for (int i = 0; i < allItem.Count; i++)
            {
                ItemVO tempVO = allItem[i];
                UserWeaponVO uvo = null;
                uvo = GetUserWeaponById(tempVO.Id);
                if (uvo == null)
                {
                    uvo = new UserWeaponVO();
                    uvo.item_id = tempVO.Id;
                    uvo.item_count = 0;
                }
                returnList.Add(uvo);
            }
        }

        return returnList;
    }

	public List<UserWeaponVO> GetUserWeaponsByType(int type)
	{
        // Filters on AtlasId equal to the argument, not on a catalog type. Results are sorted by
        // Rarity, ascending.
        var q = from vo in user_weapon where vo.Item.AtlasId == type orderby vo.Item.Rarity select vo;
		if (q.Count() > 0)
		{
			return q.ToList();
		}

		return new List<UserWeaponVO>();
	}

	//  ====== USER FOLLOWERS ======

	public UserFollowerVO GetFollowerByOrder(int order)
	{
		// A single follower holding this slot is returned straight away. No match or duplicate
		// matches fall through to the renumbering below, which rewrites order values in
		// user_follower as a side effect.
		var q = from follower in user_follower where follower.order == order select follower;
		if (q.Count() == 1)
		{
			return q.First();
		}

		UserFollowerVO result = null;

		// 4명을 초과해서 편성 불가능하기 때문에 보정한다
		q = from follower in user_follower where follower.order > 0 orderby follower.order select follower;
		// With at least four followers in slots, the first four by current order are packed into
		// slots 1–4. All later ones drop to 0. For example, orders 1,2,5,7,9 become 1,2,3,4,0.
		if (q.Count() >= 4)
		{
			List<UserFollowerVO> list = q.ToList();
			
			for (int i = 0; i < list.Count; i++)
			{
				if (i < 4)
				{
					list[i].order = i + 1;
					if (order == i + 1)
					{
						result = list[i];
					}
				}
				else
				{
					list[i].order = 0;
				}
			}
		}
		else
		{
			// With fewer than four slotted followers, the whole list is renumbered by list
			// position, which can pull order-0 followers into slots. For example, [A:0, B:3, C:0]
			// asked for order 1 becomes A=1, B=2, C=3 and returns A. The result stays null when
			// the order is outside 1–4 or no follower reaches it.
			for (int i = 0; i < user_follower.Count; i++)
			{
				if (i < 4)
				{
					user_follower[i].order = i + 1;
					if (order == i + 1)
					{
						result = user_follower[i];
					}
				}
				else
				{
					user_follower[i].order = 0;
				}
			}
		}

		return result;
	}

	// 팔로워가 플레이중(order>0)인지 확인한다
	public bool IsFollowerPlaying(int followerId)
	{
		// Each check goes through GetFollowerByOrder, so calling this can renumber follower slots.
		bool result = false;

		for (int i = 1; i <= 4; i++)
		{
			UserFollowerVO follower = GetFollowerByOrder(i);

			if (follower != null)
			{
				if (follower.follower_id == followerId)
				{
					result = true;
					break;
				}
			}
		}

		return result;
	}

	public List<UserFollowerVO> GetFollowerByPresence()
	{
		// Reads order values as stored, without the renumbering GetFollowerByOrder does, and keeps
		// list order.
		var q = from follower in user_follower where follower.order > 0 && follower.order <= 4 select follower;
		return q.ToList();
	}

	public UserFollowerVO GetFollowerById(int followerId)
	{
		var q = from follower in this.user_follower where follower.follower_id == followerId select follower;

		if (q.Count() > 0)
		{
			return q.First();
		}
		
		return null;
	}

    public UserFollowerVO GetFollowerByJob(int job)
    {
        // Returns the first owned follower whose character has this job, or null.
        var q = from follower in user_follower where follower.Character.Job == job select follower;
        
        if (q.Count() > 0)
        {
            return q.First();
        }
        
        return null;
    }

	public UserFollowerVO GetFollowerInfoById(int followerId)
	{
		// Unlike GetFollowerById, this never returns null. An unowned id gets a new level-0 entry
		// with not_get set, which is not added to user_follower.
		var q = from f in this.user_follower where f.follower_id == followerId select f;

		if (q.Count() > 0)
		{
			return q.First();
		}

		UserFollowerVO follower = new UserFollowerVO();
		follower.follower_id = followerId;
		follower.follower_level = 0;
		follower.is_used = 0;
		follower.order = 0;
		follower.not_get = true;

		return follower;
	}

	public List<UserFollowerVO> GetAllFollowers()
	{
		List<UserFollowerVO> list = new List<UserFollowerVO>();
		// Builds one entry per follower in the GameConfig list, in that list's order. It looks
		// ownership up through Global.UserData, not this instance.
		List<CharacterVO> vos = GameConfig.GetFollowerList();
		
		for (int i = 0; i < vos.Count; i++)
		{
			UserFollowerVO uvo = Global.UserData.GetFollowerById(vos[i].Id);
			if (uvo == null)
			{
				uvo = new UserFollowerVO();
				uvo.follower_id = vos[i].Id;
				uvo.follower_level = 0;
				uvo.not_get = true;
			}
			list.Add(uvo);
		}

		return list;
	}

	// 팔로워 레벨업
	public UserFollowerVO UpgradeFollower(int followerId)
	{
		// The follower must be owned. Levels stop rising at 200, and Leveling is cleared whenever
		// the level does rise.
		UserFollowerVO vo = GetFollowerById(followerId);

		if (vo.follower_level < 200)
		{
			vo.follower_level++;
			vo.Leveling = null;
		}

		return vo;
	}

	//  ====== USER STAGE ======

	// areaId, number로 stage 검색
	public UserStageVO GetUserStage(int area, int number)
	{
		// Turns the area and number into a stage id through GameConfig, then searches the owned
		// stages by that id.
		int stageId = GameConfig.GetStageByAreaIdAndNumber(area, number).Id;
		return GetUserStage(stageId);
	}

	// stageId로 stage 검색
	public UserStageVO GetUserStage(int stageId)
	{
		var q = from UserStageVO v in this.user_stage where v.stage_id == stageId select v;

		if (q.Count() > 0)
		{
			UserStageVO vo = q.First();

			return vo;
		}

		return null;
	}

	// areaId, number로 stage 검색
	public UserStageVO GetUserStageByAreaAndNumber(int areaId, int number)
	{
		// Matches on each owned stage's own AreaId and Number instead of going through a
		// GameConfig lookup.
		var q = from UserStageVO s in this.user_stage where s.stage.AreaId == areaId && s.stage.Number == number select s;

		if (q.Count() > 0)
		{
			UserStageVO vo = q.First();

			return vo;
		}

		return null;
	}
	
	// unlocked area 지원
	public void CheckUnlockArea()
	{
		// Rebuilds the list from scratch on each call. Only stage ids below 20000 count, and each
		// area is added once. Two stages in one area add that area once, and a stage with id 20005
		// is ignored.
		unlockAreas = new List<int>();
		foreach (UserStageVO svo in user_stage)
		{
			// 일반 stage중에
			if (svo.stage_id < 20000 && !UTools.InArray(svo.stage.AreaId, this.unlockAreas))
			{
				unlockAreas.Add(svo.stage.AreaId);
			}
		}
	}

	// 이벤트 스테이지
	public List<UserStageVO> GetEventStages()
	{
		// Returns null, not an empty list, when no owned stage is flagged as an event.
		var q = from UserStageVO s in this.user_stage where s.is_event select s;
		if (q.Count() > 0)
		{
			return q.ToList();
		}

		return null;
	}

	// 이벤트 스테이지중 area만 들고옴
	public bool IsEventAreaOpen(int areaId)
	{
		var q = from UserStageVO s in this.user_stage where s.is_event && s.stage.AreaId == areaId select s;

		if (q.Count() > 0)
		{
			return true;
		}

		return false;
	}
	
	// area로 stage 검색
	public List<UserStageVO> GetUserStageByAreaId(int areaId)
	{
		List<UserStageVO> list = new List<UserStageVO>();
		
		foreach (UserStageVO vo in this.user_stage)
		{
			if (vo != null)
			{
				if (vo.stage == null)
				{
					Debug.Log(vo.stage_id);
				}

				// Only stages numbered 10 or lower in the area are returned. The result is an
				// empty list, never null.
				if (vo.stage.AreaId == areaId && vo.stage.Number <= 10)
				{
					list.Add(vo);
				}
			}
		}

		return list;
	}

	// event area로 stage 검색
	public List<UserStageVO> GetUserEventStageByAreaId(int areaId)
	{
		// Searches user_event_stage, a separate list from the is_event flag in user_stage. Returns
		// null when nothing matches.
		var q = from UserStageVO vo in this.user_event_stage where vo.stage.AreaId == areaId select vo;

		if (q.Count() > 0)
		{
			return q.ToList();
		}

		return null;
	}

	//  ====== USER BONUS ======
	
	// area로 coin stage 검색
	public List<StageVO> GetBonusCoinStageByArea(int areaId)
	{
		// Returns null when the area has no coin bonus stage.
		var q = from StageVO s in this.bonus_stage.CoinStages where s.AreaId == areaId select s;
		if (q.Count() > 0)
		{
			return q.ToList();
		}
		
		return null;
	}

	// area로 chest stage 검색
	public List<StageVO> GetBonusChestStageByArea(int areaId)
	{
		// Returns null when the area has no chest bonus stage.
		var q = from StageVO s in this.bonus_stage.ChestStage where s.AreaId == areaId select s;
		if (q.Count() > 0)
		{
			return q.ToList();
		}
		
		return null;
	}

	// area로 boat stage 검색
	public StageVO GetBonusBoatStageByArea(int areaId)
	{
		// Returns only the first boat stage for the area, or null.
		var q = from StageVO s in this.bonus_stage.BoatStage where s.AreaId == areaId select s;
		if (q.Count() > 0)
		{
			return q.First();
		}
		
		return null;
	}
	//  ====== USER FRIEND ======
	
	// user_info.uid로 friend 검색
	public FriendVO GetFriendByUid(int uid)
	{
		var q = from FriendVO f in this.user_friend where f.user_info.uid == uid select f;
		if (q.Count() > 0)
		{
			return q.First();
		}
		
		return null;
	}	

	// 게임중인 facebook friend
	public List<FriendVO> GetFBFriendInGame()
	{
		// Keeps every friend with a non-negative facebook_id, which includes 0. Returns null when
		// none qualify.
		var q = from FriendVO f in this.user_friend where f.user_info.facebook_id >= 0 select f;
		if (q.Count() > 0)
		{
			return q.ToList();
		}
		
		return null;
	}

	// user_info.uid로 friend 유무 확인
	public bool CheckFriendByUid(int uid)
	{
		foreach (FriendVO f in this.user_friend)
		{
			if (f.user_info.uid == uid)
			{
				return true;
			}
		}
		
		return false;
	}	

	// FB id로 게임을 하는지 체크
	public bool IsFriendInGameByFacebookId(long fid)
	{
		// A fid of 0 never matches because of the second condition.
		var q = from FriendVO f in this.user_friend where f.user_info.facebook_id == fid && f.user_info.facebook_id != 0 select f;
		if (q.Count() > 0)
		{
			return true;
		}
		
		return false;
	}

	//  ====== USER HELPER ======

	// 사용한 helper 제거
	public void RemoveHelperByUid(int uid)
	{
		// A uid of 0 or less is ignored. Otherwise a helper with this uid must exist. Only the
		// first match is flagged as used, and it stays in user_helper.
		if (uid > 0)
		{
			HelperVO vo = user_helper.Where(h => h.user_info.uid == uid).First();
			vo.is_used = true;
		}
	}

	// 사용하지 않은 helper를 level 순으로 추린다
	public List<HelperVO> GetAvailableHelpers()
	{
		// Unused helpers only, highest user level first.
		var q = from h in user_helper where h.is_used == false orderby h.user_info.level descending select h;

		return q.ToList();
	}

	// helper helper 중에서 type에 맞는 것중에 효과가 높은것부터
	public List<HelperVO> GetAvailableHelpers(int type)
	{
		// Unused helpers whose princess item type suits the requested effect come first, then the
		// other unused helpers. Each group is sorted by PrincessEffectNumber, descending. For
		// example, with type 3, X (cloth_gold, 5) and Y (cloth_hp, 9) give [X, Y]. Any other type
		// falls back to level order.
		List<HelperVO> helperList = null;
		List<HelperVO> notHelperList = null;

		//effect					apply
		//coin,gold 획득량 증가		coin
		//exp 획득량 증가 			exp
		//ap 획득량 증가 			passive skill
		//hp 획득량 증가 			passive skill

		switch (type)
		{
		case 1: // ap, Auto Passive Skill
			helperList = user_helper.Where(h => h.is_used == false && h.user_info.princess.Item.Type == "cloth_ap").OrderByDescending(h => h.user_info.PrincessEffectNumber).ToList();
			notHelperList = user_helper.Where(h => h.is_used == false && h.user_info.princess.Item.Type != "cloth_ap").OrderByDescending(h => h.user_info.PrincessEffectNumber).ToList();
			helperList.AddRange(notHelperList);
			break;
		case 2: // hp, Auto Support Skill
			helperList = user_helper.Where(h => h.is_used == false && h.user_info.princess.Item.Type == "cloth_hp").OrderByDescending(h => h.user_info.PrincessEffectNumber).ToList();
			notHelperList = user_helper.Where(h => h.is_used == false && h.user_info.princess.Item.Type != "cloth_hp").OrderByDescending(h => h.user_info.PrincessEffectNumber).ToList();
			helperList.AddRange(notHelperList);
			break;
        case 3: // gold/coin, Gold Up
            helperList = user_helper.Where(h => h.is_used == false && (h.user_info.princess.Item.Type == "cloth_coin" || h.user_info.princess.Item.Type == "cloth_gold")).OrderByDescending(h => h.user_info.PrincessEffectNumber).ToList();
            notHelperList = user_helper.Where(h => h.is_used == false && (h.user_info.princess.Item.Type != "cloth_coin" && h.user_info.princess.Item.Type != "cloth_gold")).OrderByDescending(h => h.user_info.PrincessEffectNumber).ToList();
            helperList.AddRange(notHelperList);
            break;
		default: // everything else like being not used
			helperList = GetAvailableHelpers();
			break;
		}

		return helperList;
	}

	// 친구가 아닌 사용하지 않은 helper
	public List<HelperVO> GetAvailableRandomHelpers()
	{
		// Unused helpers with is_friend equal to 0, in list order.
		var q = from h in user_helper where h.is_used == false && h.is_friend == 0 select h;
		
		return q.ToList();
	}

	//  ====== USER MESSAGE ======

	// 메시지 타입에 맞는 메시지 검색
	//
	// ex) var msglist = GetMessageByType (string.empty) ;  //  user_message의 모든 메시지를 List<MessageVO> 로 반환
	//     var msglist = GetMessageByType ("2");  //  user_message의 모든 MSG_TYPE_FRIEND(2) 타입 메시지를 List<MessageVO> 로 반환
	//     var msglist = GetMessageByType ("12");  //  user_message의 모든 MSG_TYPE_FRIEND(1), MSG_TYPE_BONUS(2) 타입 메시지를 List<MessageVO> 로 반환
	//
	// 조건을 잘못 쓰면 exception error , GetMessageByTypeCount 참조
	public List<MessageVO> GetMessageByType(string type)
	{
		IEnumerable<MessageVO> q;

		// With a null or empty type, only messages still marked new and not hidden are returned.
		if (string.IsNullOrEmpty(type))
		{
			q = from MessageVO message in this.user_message where message.is_new == true && message.is_hide == false select message;
		}
		else
		{			
			// The match is a substring test of the type string against the message type's digits.
			// "12" matches types 1, 2 and 12, but not 21. The result is never null.
			q = from MessageVO message in this.user_message where type.Contains(message.msg_type.ToString()) == true && message.is_hide == false select message;
		}
			
		if (q.Count() > 0)
		{
			return q.ToList();
		}

		return new List<MessageVO>();
	}

	// 메시지 타입에 맞는 새 메시지 개수 검색
	//
	// ex) var msgcount = GetMessageByType ("2");  //  user_message의 모든 MSG_TYPE_FRIEND(2) 타입 메시지의 개수를 int 로 반환
	//     var msgcount = GetMessageByType ("12");  //  user_message의 모든 MSG_TYPE_FRIEND(1), MSG_TYPE_BONUS(2) 타입 메시지의 개수를 int 로 반환
	//
	// 조건을 잘못 쓰면 exception error , GetMessageByTypeCount 참조
	public int GetMessageByTypeAndNewCount(string type)
	{
		// Unlike GetMessageByType, a null or empty type counts nothing and returns 0.
		if (string.IsNullOrEmpty(type))
		{
			return 0;
		}

		var q = from MessageVO message in this.user_message where type.Contains(message.msg_type.ToString()) == true && message.is_new == true && message.is_hide == false select message;

		if (q.Count() > 0)
		{
			return q.Count();
		}

		return 0;
	}

	//  ====== RANKING ======
	
	// 내 랭킹 가져오기
	public FriendVO GetMyRanking()
	{		
		// Looks this instance's uid up in the shared Global.FriendRanking list. Returns null when
		// it is absent.
		var q = from FriendVO f in Global.FriendRanking where f.user_info.uid == this.uid select f;
		if (q.Count() > 0)
		{
			return q.First();
		}
		
		return null;
	}

    //  현재 의상 효과를 가져온다
    public string PrincessEffect
	{
		get
		{			
			// A missing or unowned princess item yields an empty string.
			UserWeaponVO vo = GetUserWeaponById(user_equiped.princess_id);

			if (vo == null)
			{
				return string.Empty;
			}

			// The effect text comes from UFactory, using the item's type and the owned weapon's
			// effect value.
			return GetPrincessEffect(vo);
		}
	}

	public int PrincessEffectNumber
	{
		get
		{	
			// Gives 0 when the equipped princess item is not among the owned weapons.
			UserWeaponVO vo = GetUserWeaponById(user_equiped.princess_id);

			if (vo != null)
			{
				return vo.effect;
			}
			return 0;			
		}
	}

	//  의상으로 효과 문자열을 계산한다
	public string GetPrincessEffect(UserWeaponVO vo)
	{
		return UFactory.PrincessEffect(vo.Item.Type, vo.effect);
	}

	//  의상템과 수치로 효과 문자열을 계산한다
	public string GetPrincessEffect(ItemVO vo, int effect)
	{
		// Works from a catalog item and an explicit effect value, so it can describe items the
		// player does not own.
		return UFactory.PrincessEffect(vo.Type, effect);
	}

	//  현재 선택된 유저의 영웅을 리턴
	public UserHeroVO Hero
	{
		get
		{
			// The selected hero_id must be among user_hero. First() throws when it is not.
			var q = from vo in this.user_hero where vo.hero_id == this.hero_id select vo;
			return q.First();
		}
	}

	//  어떤 무기 charging 가능한 영웅을 가지고 있는지 체크
	public bool ChargeHeroByWeapon(int weaponId)
	{
		bool result = false;
		// The weapon must be owned. A hero qualifies when the last two digits of its hero_id equal
		// those of the weapon's AtlasId, so hero 102 matches atlas 202.
		UserWeaponVO vo = GetUserWeaponById(weaponId);

		foreach (UserHeroVO heroVo in this.user_hero)
		{
			if (heroVo.hero_id % 100 == vo.Item.AtlasId % 100)
			{
				result = true;
				break;
			}
		}

		return result;
	}

	//  업적을 가지고 있는지 검사
	public bool IsAchievement(int achiId)
	{
		// True when achiId appears anywhere in the achievements list.
		var q = from int i in this.achievements where i == achiId select i;
		if (q.Count() > 0)
		{
			return true;
		}

		return false;
	}
	//  내 점수를 추가한다
	public void AddMyScore(int score)
	{
		//  데이터가 없다면 공간을 만든다
		if (Global.FriendRanking == null)
		{
			Global.FriendRanking = new List<FriendVO>();
		}

		// 랭킹에서 내 정보를 찾는다
		var q = from r in Global.FriendRanking where r.user_info.uid == Global.UserData.uid select r;
		FriendVO vo = null;

		if (q.Count() > 0)
		{
			vo = q.First();
			vo.weekly_score += score;

            vo.user_info = GameAPI.LoadingMyInfo();
		}
		else
		{
			vo = new FriendVO();

            vo.user_info = GameAPI.LoadingMyInfo();

			vo.weekly_score = score;
			Global.FriendRanking.Add(vo);
		}

		// 랭킹 rank를 재조정한다
		Global.FriendRanking = Global.FriendRanking.OrderByDescending(r => r.weekly_score).ToList();

		for (int i = 0; i < Global.FriendRanking.Count; i++)
		{
			Global.FriendRanking[i].rank = i + 1;
		}
	}


	//  타이틀명
	public string Title
	{
		get
		{
			// A title_id of 0, or one missing from GameConfig, gives an empty title.
			if (this.title_id == 0)
			{
				return string.Empty;
			}

			AchievementVO vo = GameConfig.GetAchievementById(this.title_id);

			if (vo == null)
			{
				return string.Empty;
			}

			return vo.Title;
		}
	}

	//  ====== USER BONUS ======

	//  유저의 좌측 타이머 bonus 목록
	public List<BonusVO> GetUserBonusList()
	{
		// The highest Type among open bonuses sets the loop bound, so at least one open bonus must
		// exist. Types from 1 up to that bound are all scanned, even ones not in the open list.
		List<BonusVO> list = new List<BonusVO>();
		List<BonusVO> openList = GameConfig.GetBonusByOpen();
		BonusVO last = openList.OrderByDescending(b => b.Type).First();

		for(int i = 1; i <= last.Type; i++)
		{
			List<BonusVO> bonusList = GameConfig.GetBonusByType(i);

			if(bonusList != null)
			{
				// A type with a single entry is always listed. Otherwise the first entry with
				// UnlockId 0, or not yet in user_complete_bonus, is taken. For example, [B1
				// completed, B2 not completed] yields B2. A type whose entries are all completed
				// adds nothing.
				if(bonusList.Count == 1)
				{
					list.Add(bonusList[0]);
				}
				else
				{
					for(int j = 0; j < bonusList.Count ; j ++)
					{
						if(bonusList[j].UnlockId == 0)
						{
							list.Add(bonusList[j]);
							break;
						}
						else if(!UTools.InArray(bonusList[j].BonusId, this.user_complete_bonus))
						{
							list.Add(bonusList[j]);
							break;
						}
					}				
				}
			}
		}

		return list;
	}

	//  유저가 미션을 클리어했는지 체크
	public bool CheckUserBonusById(int bonusId)
	{
		bool result = false;

		// True only when bonusId is in user_complete_bonus.
		result = UTools.InArray(bonusId, this.user_complete_bonus);

		return result;
	}

	//  ====== User Mission ======

	//  userMission 가져오기
	public UserMissionVO GetUserMissionById(int missionId)
	{
		// Returns the first mission with this id, or null.
		var q = from m in this.user_missions where m.missionId == missionId select m;
		if (q.Count() > 0)
		{
			return q.First();			
		}

		return null;
	}

	//  userMission 가져오기
	public List<UserMissionVO> GetUserMissionByType(MissionVO.MissionType type)
	{
		// Returns null, not an empty list, when no mission has this type.
		var q = from m in this.user_missions where m.Mission.type == type select m;
		if (q.Count() > 0)
		{
			return q.ToList();			
		}
		
		return null;	
	}

	//  userMission 가져오기
	public List<UserMissionVO> GetUserMissionByStatus(MissionVO.MissionStatus status)
	{
		// Returns null, not an empty list, when no mission has this status.
		var q = from m in this.user_missions where m.status == status select m;
		if (q.Count() > 0)
		{
			return q.ToList();			
		}
		
		return null;		
	}

	//  status 상관없이 미션종류가 Story인 userMission 가져오기
	public UserMissionVO GetUserStoryMission()
	{
		// Never returns null. Without a story mission the caller gets a new empty UserMissionVO,
		// which is not added to user_missions.
		UserMissionVO vo = new UserMissionVO();

		IEnumerable<UserMissionVO> q = from m in this.user_missions where m.Mission.type == MissionVO.MissionType.Story select m;
		if (q.Count() > 0)
		{
			vo = q.First();			
		}
		
		return vo;		
	}
}
