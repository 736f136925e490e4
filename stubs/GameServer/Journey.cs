// Stand-in of the game server's journey API (api/journey.php): answers each mod/act with the data keys
// the client reads, from per-user state files that start from newuser.json and that the plain acts
// change plainly. Billing answers unpaid (an order opens, its check refuses) unless the host's PaymentsPaid is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Each request to Handle runs under one lock. Handle logs the mod/act name, parses the data
    /// text and loads the user's JSON file when the uid is positive. It brings that user's energy
    /// and time-bonus countdown up to the current time, then clears the shared code and msg fields
    /// before Act sends the request to its handler. A failing handler sets code and msg through
    /// Fail and returns an empty object, and Handle wraps whatever comes back into the reply. The
    /// user is written back only if its file still exists, so an account deleted during the request
    /// stays deleted. The catalog is read once when the object is built, while the config tables
    /// and other users' files are read again from disk on each lookup.
    /// </summary>
    public class Journey
    {
        // Server-side keys of a user's state that are not part of the user payload.
        static readonly string[] Private = { "device_id", "token", "messages", "energy_time", "battle", "last_play_id", "weekly_score", "product", "tb_end", "friends", "password", "mission_id", "login_day", "boat_start" };

        readonly Server server;
        readonly object gate = new object();
        readonly JsonObject catalog;
        int code;
        string msg;
        Random draw;

        public Journey(Server server)
        {
            this.server = server;
            catalog = JsonNode.Parse(File.ReadAllText(Path.Combine(server.DataFolder, "catalog.json"))).AsObject();
        }

        /// <summary>The reply text {code, msg, data, systemTime, version} to one request.</summary>
        public string Handle(string mod, string act, string uidText, string dataText)
        {
            lock (gate)
            {
                server.Acts.Enqueue(mod + "/" + act);
                JsonObject req = string.IsNullOrEmpty(dataText) ? new JsonObject() : JsonNode.Parse(dataText).AsObject();
                int uid;
                int.TryParse(uidText, out uid);
                JsonObject user = uid > 0 ? Load(uid) : null;
                if (user != null)
                    Recover(user);
                code = 0;
                msg = string.Empty;
                JsonNode data = (mod == "user" || mod == "payment") && user == null
                    ? Fail(1001, "no such user: " + uid)
                    : Act(mod + "/" + act, req, user);
                if (user != null && File.Exists(UserFile(uid)))
                    Save(user);
                JsonObject reply = new JsonObject
                {
                    ["code"] = code,
                    ["msg"] = msg,
                    ["data"] = data ?? new JsonObject(),
                    ["systemTime"] = Now(),
                    ["version"] = server.ServerVersion
                };
                return reply.ToJsonString();
            }
        }

        JsonNode Act(string name, JsonObject req, JsonObject user)
        {
            switch (name)
            {
                case "other/getSlotData":
                    return SlotData(req);
                case "other/createNew":
                    return CreateNew(req);
                case "user/getAllInfo":
                    DailyBonus(user);
                    JsonObject all = Payload(user);
                    all["new_achieve"] = Achieve(user);
                    all["mission_data"] = MissionData(user);
                    return all;
                case "other/showShopInfo":
                    return catalog["shop"].DeepClone();
                case "other/showBulletinBoard":
                    return new JsonObject { ["news"] = JsonNode.Parse(catalog["news"].ToJsonString().Replace("{base}", server.BaseUrl)) };
                case "other/showMarketEventGeneral":
                    return catalog["market_events"].DeepClone();
                case "other/saveStats":
                    // The tutorial step the client reports is the only place the server learns it.
                    if (user != null && Str(req["key"]) == "tutorial" && Int(req["param_3"]) > Int(user["user_data"]["tutorial"]))
                        user["user_data"]["tutorial"] = Int(req["param_3"]);
                    return new JsonObject();
                case "user/getFriendRankingInfo":
                    return new JsonObject { ["ranking_data"] = Ranking(Friends(user).Append(user)) };
                case "user/getAllRankingInfo":
                    return new JsonObject { ["all_ranking_data"] = Ranking(AllUsers()) };
                case "user/getHelperInfo":
                    // Other players on this server, then the players the server always has (catalog.json).
                    JsonArray helpers = new JsonArray();
                    foreach (JsonObject other in AllUsers().Where(u => Int(u["user_data"]["uid"]) != Int(user["user_data"]["uid"])))
                        helpers.Add(new JsonObject { ["is_friend"] = FriendIds(user).Contains(Int(other["user_data"]["uid"])) ? 1 : 0, ["get_ticket"] = 0, ["user_data"] = Info(other) });
                    foreach (JsonNode other in catalog["helpers"].AsArray())
                        helpers.Add(new JsonObject { ["is_friend"] = 0, ["get_ticket"] = 0, ["user_data"] = other.DeepClone() });
                    return new JsonObject { ["helper_data"] = new JsonArray(helpers.Take(10).Select(n => n.DeepClone()).ToArray()) };
                case "user/getOverviewInfo":
                    // No such player: an empty list, as the client counts it (its reader leaves an empty object unset).
                    return new JsonObject { ["user_data"] = Player(Int(req["target_uid"])) ?? (JsonNode)new JsonArray() };
                case "user/getMessageInfo":
                    return new JsonObject { ["message_data"] = (user["messages"] ?? new JsonArray()).DeepClone() };
                case "user/refreshSpecialEvent":
                    return SpecialEvent(user);
                case "user/changeName":
                    user["user_data"]["name"] = Str(req["new_name"]);
                    return new JsonObject { ["new_name"] = Str(req["new_name"]) };
                case "user/changeTitle":
                    user["user_data"]["title_id"] = Int(req["new_title_id"]);
                    return new JsonObject();
                // Friends, mail, password, account and share rewards.
                case "user/applyForFriend":
                case "user/acceptForFriend":
                case "user/deleteFriend":
                case "user/sendMessage":
                case "user/removeMessage":
                case "user/getSystemReward":
                case "user/getHelperBonus":
                case "user/getHelperBonusAll":
                case "user/getFBGift":
                case "user/getFBGiftAll":
                case "user/getPassword":
                case "user/winBonusAchieveByPT":
                case "other/changeAccount":
                case "other/deleteAccount":
                    return Social(name, req, user);
                case "user/changeWeapon":
                    return ChangeWeapon(req, user);
                case "user/upgradeItem":
                    return UpgradeItem(req, user);
                case "user/sellItem":
                    return SellItem(req, user);
                case "user/upgradeFollower":
                    return UpgradeFollower(req, user);
                case "user/upgradeHeroSkill":
                    return UpgradeHeroSkill(req, user);
                case "user/changeFollower":
                    foreach (JsonNode c in (req["info"] as JsonArray) ?? new JsonArray())
                    {
                        JsonNode follower = user["user_follower"].AsArray().FirstOrDefault(f => Int(f["follower_id"]) == Int(c["follower_id"]));
                        if (follower == null)
                            return Fail(1019, "no such follower");
                        follower["is_used"] = Int(c["follower_is_used"]);
                        follower["order"] = Int(c["follower_order"]);
                    }
                    return new JsonObject();
                case "user/rateThisGame":
                    // The rating reward is granted once.
                    if (Int(user["user_data"]["rating"]) == 0)
                        user["user_data"]["premium_ticket"] = Int(user["user_data"]["premium_ticket"]) + Int(catalog["rating_bonus"]);
                    user["user_data"]["rating"] = 1;
                    return new JsonObject { ["premium_ticket"] = Int(user["user_data"]["premium_ticket"]) };
                case "user/startTimingBonus":
                    user["user_data"]["tb_running_id"] = Int(req["clock_id"]);
                    user["tb_end"] = Now() + Int(catalog["time_bonus_seconds"][Str(req["clock_id"])]);
                    Recover(user);
                    return new JsonObject { ["tb_running_id"] = Int(req["clock_id"]), ["tb_left_time"] = Int(user["user_data"]["tb_left_time"]) };
                case "user/getTimingBonus":
                    return TimeBonus(req, user);
                case "user/battleStart":
                    return BattleStart(req, user);
                case "user/battleComplete":
                    return BattleComplete(req, user);
                // Energy, gacha and missions.
                case "user/buyEnergy":
                    return BuyEnergy(user);
                case "user/playGacha":
                    return PlayGacha(req, user);
                case "user/startMission":
                    if (Int(req["mission_type"]) == 1 && user["mission_id"] == null)
                        user["mission_id"] = Int(Table("mission_main").First()["MissionId"]);
                    return new JsonObject { ["mission_data"] = MissionData(user) };
                case "user/getMissionReward":
                    return MissionReward(req, user);
                case "payment/buyTicketStep1":
                case "payment/buyTicketStep2":
                case "payment/alipayOrderCheck":
                    return Payment(name, req, user);
            }
            return Fail(1, "not served by the stand-in: " + name);
        }

        JsonNode Fail(int failCode, string text)
        {
            code = failCode;
            msg = text;
            return new JsonObject();
        }

        JsonNode SlotData(JsonObject req)
        {
            JsonArray slots = new JsonArray();
            JsonObject user = FindByDevice(Str(req["device_id"]));
            if (user != null)
                slots.Add(new JsonObject { ["slot"] = 1, ["uid"] = Int(user["user_data"]["uid"]) });
            return new JsonObject
            {
                ["slotdata"] = slots,
                ["token_registered"] = user != null && !string.IsNullOrEmpty(Str(user["token"])) ? 1 : 0
            };
        }

        JsonNode CreateNew(JsonObject req)
        {
            JsonObject user = JsonNode.Parse(File.ReadAllText(Path.Combine(server.DataFolder, "newuser.json"))).AsObject();
            int uid = Int(user["user_data"]["uid"]);
            foreach (JsonObject other in AllUsers())
                uid = Math.Max(uid, Int(other["user_data"]["uid"]) + 1);
            user["user_data"]["uid"] = uid;
            user["device_id"] = Str(req["device_id"]);
            user["energy_time"] = Now();
            user["login_day"] = Now() / 86400;
            user["messages"] = new JsonArray();
            Recover(user);
            Save(user);
            return Payload(user);
        }

        /// <summary>The full user payload of createNew and getAllInfo: the state without its server-side keys.</summary>
        static JsonObject Payload(JsonObject user)
        {
            JsonObject payload = user.DeepClone().AsObject();
            foreach (string key in Private)
                payload.Remove(key);
            return payload;
        }

        /// <summary>Another player's summary as the client reads it (LoadingUserInfo).</summary>
        static JsonObject Info(JsonObject user)
        {
            JsonNode ud = user["user_data"], eq = user["user_equiped"], value = user["chara_basic_value"];
            JsonObject info = new JsonObject
            {
                ["uid"] = Int(ud["uid"]), ["name"] = Str(ud["name"]), ["title_id"] = Int(ud["title_id"]),
                ["level"] = Int(ud["level"]), ["hero_id"] = Int(ud["hero_id"]),
                ["ap"] = Int(value["ap_total"]), ["hp"] = Int(value["hp_total"]),
                ["hero_skill_level"] = user["user_hero"].AsArray().Where(h => Int(h["hero_id"]) == Int(ud["hero_id"])).Select(h => Int(h["hero_skill_level"])).FirstOrDefault(),
                ["facebook_name"] = Str(ud["facebook_name"]), ["facebook_id"] = 0
            };
            foreach (string slot in new[] { "weapon", "acce", "princess" })
            {
                int id = Int(eq[slot + "_id"]);
                JsonNode item = user["item_data"].AsArray().FirstOrDefault(i => Int(i["item_id"]) == id);
                info[slot + "_id"] = id;
                info[slot + "_exp"] = item == null ? 0 : Int(item["item_exp"]);
                info[slot + "_level"] = item == null ? 0 : Int(item["item_level"]);
                info[slot + "_max"] = item == null ? 0 : Int(item["max_flg"]);
            }
            return info;
        }

        /// <summary>The summary of a user of this server or of a catalog player, or null.</summary>
        JsonObject Player(int uid)
        {
            JsonObject user = Load(uid);
            if (user != null)
                return Info(user);
            JsonNode other = catalog["helpers"].AsArray().FirstOrDefault(h => Int(h["uid"]) == uid);
            return other == null ? null : other.DeepClone().AsObject();
        }

        static JsonArray Ranking(IEnumerable<JsonObject> users)
        {
            JsonArray rows = new JsonArray();
            int rank = 1;
            foreach (JsonObject u in users.OrderByDescending(u => Int(u["weekly_score"])))
                rows.Add(new JsonObject { ["rank"] = rank++, ["weekly_score"] = Int(u["weekly_score"]), ["user_data"] = Info(u) });
            return rows;
        }

        /// <summary>Energy comes back one point every energy_recover_seconds up to max_energy.</summary>
        void Recover(JsonObject user)
        {
            JsonNode ud = user["user_data"];
            long now = Now(), since = user["energy_time"] == null ? now : long.Parse(Str(user["energy_time"]));
            int step = Int(catalog["energy_recover_seconds"]), energy = Int(ud["energy"]), max = Int(ud["max_energy"]);
            if (energy < max)
            {
                long gained = Math.Min((now - since) / step, max - energy);
                energy += (int)gained;
                since += gained * step;
            }
            if (energy >= max)
                since = now;
            ud["energy"] = energy;
            ud["energy_recover_sec"] = energy >= max ? 0 : (int)(step - (now - since));
            user["energy_time"] = since;
            ud["tb_left_time"] = user["tb_end"] == null ? 0 : (int)Math.Max(0, long.Parse(Str(user["tb_end"])) - now);
        }

        /// <summary>The running time bonus, once its time is up: its item, or its follower (bonus id = job).</summary>
        JsonNode TimeBonus(JsonObject req, JsonObject user)
        {
            JsonNode ud = user["user_data"];
            int clock = Int(req["clock_id"]);
            JsonNode row = Table("time_bonus").FirstOrDefault(r => Int(r["ClockId"]) == clock);
            if (row == null || Int(ud["tb_running_id"]) != clock)
                return Fail(1113, "no such time bonus");
            if (Int(ud["tb_left_time"]) > 0)
            {
                code = 1112;
                msg = "time bonus not ready";
                return new JsonObject { ["tb_running_id"] = clock, ["tb_left_time"] = Int(ud["tb_left_time"]) };
            }
            JsonArray items = new JsonArray(), followers = new JsonArray();
            int bonus = Int(row["BonusId"]), amount = Int(row["BonusAmount"]);
            if (bonus < 1000)
            {
                JsonNode job = Table("job").FirstOrDefault(j => Int(j["Job"]) == bonus);
                JsonArray owned = user["user_follower"].AsArray();
                if (job != null && owned.All(f => Int(f["follower_id"]) != Int(job["FollowerId"])))
                {
                    owned.Add(new JsonObject { ["follower_id"] = Int(job["FollowerId"]), ["follower_level"] = 1, ["is_used"] = 0, ["order"] = 0, ["follower_plus_level"] = 0 });
                    followers = (JsonArray)owned.DeepClone();
                }
            }
            else
                Grant(user, bonus, amount, items);
            ud["time_bonuses"].AsArray().Add(clock);
            ud["tb_running_id"] = 0;
            user.Remove("tb_end");
            return new JsonObject
            {
                ["data_sync"] = new JsonObject
                {
                    ["coin"] = Int(ud["coin"]), ["common_ticket"] = Int(ud["common_ticket"]), ["premium_ticket"] = Int(ud["premium_ticket"]),
                    ["item_data"] = items, ["user_follower"] = followers, ["user_hero"] = new JsonArray()
                },
                ["clock_id"] = clock
            };
        }

        JsonNode BattleStart(JsonObject req, JsonObject user)
        {
            JsonNode ud = user["user_data"];
            JsonNode rank = Table("rank").FirstOrDefault(r => Int(r["StageId"]) == Int(req["stage_id"]) && Int(r["Number"]) == Int(req["rank_id"]));
            if (rank == null)
                return Fail(1102, "no such rank");
            if (Int(ud["energy"]) < Int(rank["CostEnergy"]))
            {
                code = 1101;
                msg = "not enough energy";
                return new JsonObject { ["energy"] = Int(ud["energy"]), ["energy_recover_sec"] = Int(ud["energy_recover_sec"]) };
            }
            if (Int(ud["coin"]) < Int(rank["CostCoins"]))
                return Fail(1103, "not enough coin");
            if (Int(ud["energy"]) >= Int(ud["max_energy"]))
                user["energy_time"] = Now();
            ud["energy"] = Int(ud["energy"]) - Int(rank["CostEnergy"]);
            ud["coin"] = Int(ud["coin"]) - Int(rank["CostCoins"]);
            Recover(user);
            int playId = Int(user["last_play_id"]) + 1;
            user["last_play_id"] = playId;
            JsonNode chests = catalog["rank_chests"][Str(req["rank_id"])], bossChests = catalog["boss_chests"];
            user["battle"] = new JsonObject { ["play_id"] = playId, ["stage_id"] = Int(req["stage_id"]), ["rank"] = Int(req["rank_id"]), ["chests"] = chests.DeepClone() };
            return new JsonObject
            {
                ["user_data"] = new JsonObject
                {
                    ["coin"] = Int(ud["coin"]), ["energy"] = Int(ud["energy"]), ["energy_recover_sec"] = Int(ud["energy_recover_sec"]),
                    ["ap"] = Int(user["chara_basic_value"]["ap_total"]), ["hp"] = Int(user["chara_basic_value"]["hp_total"])
                },
                ["battle_data"] = new JsonObject
                {
                    ["battle_id"] = playId,
                    // Drawn past the tutorial only (tutorial > 7, as the client counts it): its battles lead on to no boss.
                    ["rnboss"] = Int(ud["tutorial"]) > 7 && Int(Table("stage").First(s => Int(s["StageId"]) == Int(req["stage_id"]))["RandomBossBattleId"]) > 0 && Draw().NextDouble() < (double)catalog["random_boss_chance"] ? 1 : 0,
                    ["drop_chest1"] = Int(chests[0]), ["drop_chest2"] = Int(chests[1]), ["drop_chest3"] = Int(chests[2]),
                    ["drop_boss_chest1"] = Int(bossChests[0]), ["drop_boss_chest2"] = Int(bossChests[1]), ["drop_boss_chest3"] = Int(bossChests[2]),
                    ["drop_exp"] = Int(catalog["battle_exp"]), ["drop_boss_exp"] = Int(rank["RandomBossExp"])
                },
                ["helper"] = new JsonObject { ["user_data"] = Player(Int(req["friend_id"])) ?? new JsonObject { ["uid"] = 0 } }
            };
        }

        JsonNode BattleComplete(JsonObject req, JsonObject user)
        {
            JsonNode battle = user["battle"];
            if (battle == null || Int(battle["play_id"]) != Int(req["battle_id"]))
                return Fail(1104, "no battle in progress");
            user.Remove("battle");
            JsonNode ud = user["user_data"], value = user["chara_basic_value"];
            int result = Int(req["battle_result"]);
            JsonArray changed = new JsonArray(), items = new JsonArray();
            JsonObject detail = new JsonObject { ["chest1"] = new JsonArray(), ["chest2"] = new JsonArray(), ["chest3"] = new JsonArray() };
            ud["premium_ticket"] = Math.Max(0, Int(ud["premium_ticket"]) - Int(req["cost_premium_ticket"]));
            if (result == 0)
            {
                ud["coin"] = Int(ud["coin"]) + Int(req["earn_coin"]);
                user["weekly_score"] = Int(user["weekly_score"]) + Int(req["earn_coin"]);
                // As the experience screen counts them: each orb of a column is worth the rank's ExpMultiplier to the
                // equipped item of that column (weapon, accessory, princess) and as much to the hero, until the item
                // is full at its level; a full item's orb pays ten coins a point instead.
                int stageId = Int(battle["stage_id"]), number = Int(battle["rank"]);
                JsonNode rank = Table("rank").First(r => Int(r["StageId"]) == stageId && Int(r["Number"]) == number);
                int multiplier = Math.Max(1, Int(rank["ExpMultiplier"])), exp = Int(ud["exp"]), level = Int(ud["level"]);
                string[] slots = { "weapon_id", "acce_id", "princess_id" };
                for (int k = 0; k < 3; k++)
                {
                    JsonNode item = user["item_data"].AsArray().FirstOrDefault(it => Int(it["item_id"]) == Int(user["user_equiped"][slots[k]]));
                    JsonNode kind = item == null ? null : Table("weapon").First(w => Int(w["WeaponId"]) == Int(item["item_id"]));
                    for (int orb = 0; orb < Int(req["earn_exp" + (k + 1)]); orb++)
                    {
                        int need = kind == null ? 0 : Int(kind[Int(item["item_level"]) == 0 ? "Exp" : "Exp" + Int(item["item_level"])]);
                        if (item == null || Int(item["item_exp"]) >= need)
                        {
                            ud["coin"] = Int(ud["coin"]) + multiplier * 10;
                            continue;
                        }
                        item["item_exp"] = Math.Min(need, Int(item["item_exp"]) + multiplier);
                        item["max_flg"] = Int(item["item_exp"]) >= need ? 1 : 0;
                        exp += multiplier;
                    }
                    if (item != null && Int(req["earn_exp" + (k + 1)]) > 0)
                        items.Add(item.DeepClone());
                }
                JsonNode row = Level(level);
                while (row != null && Level(level + 1) != null && exp >= Int(row["Xp"]))
                {
                    exp -= Int(row["Xp"]);
                    row = Level(++level);
                }
                ud["exp"] = exp;
                ud["level"] = level;
                if (row != null)
                {
                    value["ap_total"] = Int(value["ap_total"]) + Int(row["ApSum"]) - Int(value["ap_level"]);
                    value["hp_total"] = Int(value["hp_total"]) + Int(row["HpSum"]) - Int(value["hp_level"]);
                    value["ap_level"] = Int(row["ApSum"]);
                    value["hp_level"] = Int(row["HpSum"]);
                }
                JsonNode us = StageOf(user, stageId);
                string mission = Str(req["mission"]), old = Str(us["mission"][number - 1]);
                char[] merged = old.PadRight(mission.Length, '0').ToCharArray();
                for (int i = 0; i < mission.Length; i++)
                    merged[i] = mission[i] == '1' ? '1' : merged[i];
                us["mission"][number - 1] = new string(merged);
                us["cleared"] = 1;
                if (number == Int(us["open_rank"]) && Ranks(stageId) > number)
                    us["open_rank"] = number + 1;
                changed.Add(us.DeepClone());
                JsonNode next = NextStage(stageId);
                if (next != null && user["user_stage"].AsArray().All(s => Int(s["stage_id"]) != Int(next["StageId"])))
                {
                    JsonNode opened = NewStage(Int(next["StageId"]));
                    user["user_stage"].AsArray().Add(opened);
                    changed.Add(opened.DeepClone());
                }
                for (int k = 1; k <= 3; k++)
                {
                    int count = Int(battle["chests"][k - 1]) + (Int(req["win_rnboss"]) == 1 ? Int(catalog["boss_chests"][k - 1]) : 0);
                    for (int i = 0; i < count; i++)
                    {
                        int id = ChestItem(user, k, k == 3 && i >= Int(battle["chests"][2]) ? Str(rank["RandomBossChest3WeaponId"]) : "");
                        Grant(user, id, 1, items);
                        detail["chest" + k].AsArray().Add(id);
                    }
                }
            }
            return new JsonObject
            {
                ["battle_result"] = result,
                ["user_stage"] = changed,
                ["user_data"] = new JsonObject
                {
                    ["exp"] = Int(ud["exp"]), ["level"] = Int(ud["level"]), ["coin"] = Int(ud["coin"]),
                    ["common_ticket"] = Int(ud["common_ticket"]), ["premium_ticket"] = Int(ud["premium_ticket"]),
                    ["energy"] = Int(ud["energy"]), ["energy_recover_sec"] = Int(ud["energy_recover_sec"]),
                    ["max_energy"] = Int(ud["max_energy"]), ["continuous_login"] = Int(ud["continuous_login"])
                },
                ["item_data"] = items,
                ["chara_basic_value"] = new JsonObject { ["ap_level"] = Int(value["ap_level"]), ["hp_level"] = Int(value["hp_level"]) },
                ["get_item_detail"] = detail,
                ["new_achieve"] = Achieve(user),
                ["mission_data"] = MissionData(user)
            };
        }

        /// <summary>The equipped ids; the weapon's effect is the AP of the equipment, the accessory's its HP,
        /// and the weapon's kind names the hero (1000 + the last two digits of its atlas).</summary>
        JsonNode ChangeWeapon(JsonObject req, JsonObject user)
        {
            if (user["user_hero"].AsArray().All(h => Int(h["hero_id"]) != 1000 + Int(req["weapon_id"]) / 10000 % 100))
                return Fail(1018, "no hero for this weapon");
            user["user_equiped"] = new JsonObject { ["weapon_id"] = Int(req["weapon_id"]), ["acce_id"] = Int(req["acce_id"]), ["princess_id"] = Int(req["princess_id"]) };
            JsonNode value = user["chara_basic_value"];
            int ap = Effect(user, Int(req["weapon_id"])), hp = Effect(user, Int(req["acce_id"]));
            value["ap_total"] = Int(value["ap_total"]) + ap - Int(value["ap_equiped"]);
            value["hp_total"] = Int(value["hp_total"]) + hp - Int(value["hp_equiped"]);
            value["ap_equiped"] = ap;
            value["hp_equiped"] = hp;
            user["user_data"]["hero_id"] = 1000 + Int(req["weapon_id"]) / 10000 % 100;
            return new JsonObject { ["mission_data"] = MissionData(user) };
        }

        /// <summary>Evolve: each spent copy gives its SelfPoint (twice for copies of the target) and costs the
        /// target's next EvolveCost through the market event rule (event 13); the points reaching the next
        /// EvolvePoint raise the level, whose exp starts over (max_flg: ready to evolve, or at level 5).</summary>
        JsonNode UpgradeItem(JsonObject req, JsonObject user)
        {
            JsonNode ud = user["user_data"], target = Owned(user, Int(req["target_id"]));
            if (target == null || Int(target["max_flg"]) != 1 || Int(target["item_level"]) >= 5)
                return Fail(1016, "item cannot evolve");
            JsonNode row = Weapon(Int(req["target_id"]));
            int level = Int(target["item_level"]), points = 0, coins = 0;
            JsonArray cost = (req["cost_item_info"] as JsonArray) ?? new JsonArray();
            foreach (JsonNode c in cost)
            {
                JsonNode item = Owned(user, Int(c["item_id"]));
                if (item == null || Int(c["cost_count"]) < 1 || Int(c["cost_count"]) >= Int(item["item_count"]))
                    return Fail(1017, "not enough items");
                points += Int(Weapon(Int(c["item_id"]))["SelfPoint"]) * Int(c["cost_count"]) * (item == target ? 2 : 1);
                coins += Market(13, Int(row["EnvolveCost" + (level + 1)])) * Int(c["cost_count"]);
            }
            if (Int(ud["coin"]) < coins)
                return Fail(1015, "not enough coin");
            ud["coin"] = Int(ud["coin"]) - coins;
            JsonArray changed = new JsonArray();
            foreach (JsonNode c in cost)
            {
                JsonNode item = Owned(user, Int(c["item_id"]));
                item["item_count"] = Int(item["item_count"]) - Int(c["cost_count"]);
                if (item != target)
                    changed.Add(item.DeepClone());
            }
            target["item_point"] = Int(target["item_point"]) + points;
            if (Int(target["item_point"]) >= Int(row["EnvolvePoint" + (level + 1)]))
            {
                target["item_level"] = level + 1;
                target["item_point"] = 0;
                target["item_exp"] = 0;
                target["max_flg"] = level + 1 >= 5 ? 1 : 0;
            }
            changed.Add(target.DeepClone());
            return new JsonObject { ["coin"] = Int(ud["coin"]), ["item_data"] = changed, ["new_achieve"] = Achieve(user), ["mission_data"] = MissionData(user) };
        }

        /// <summary>Sell: each copy brings its SoldPrice; one copy of an item is always kept.</summary>
        JsonNode SellItem(JsonObject req, JsonObject user)
        {
            JsonArray info = (req["info"] as JsonArray) ?? new JsonArray(), changed = new JsonArray();
            foreach (JsonNode c in info)
            {
                JsonNode item = Owned(user, Int(c["item_id"]));
                if (item == null || Int(c["sell_count"]) < 1 || Int(c["sell_count"]) >= Int(item["item_count"]))
                    return Fail(1017, "not enough items");
            }
            JsonNode ud = user["user_data"];
            foreach (JsonNode c in info)
            {
                JsonNode item = Owned(user, Int(c["item_id"]));
                item["item_count"] = Int(item["item_count"]) - Int(c["sell_count"]);
                ud["coin"] = Int(ud["coin"]) + Int(Weapon(Int(c["item_id"]))["SoldPrice"]) * Int(c["sell_count"]);
                changed.Add(item.DeepClone());
            }
            return new JsonObject { ["coin"] = Int(ud["coin"]), ["item_data"] = changed };
        }

        /// <summary>Follower upgrades: each level costs the Cost of its row in follower_&lt;id&gt; and is allowed up to
        /// the player's level (200 at most).</summary>
        JsonNode UpgradeFollower(JsonObject req, JsonObject user)
        {
            JsonNode ud = user["user_data"];
            JsonArray info = (req["info"] as JsonArray) ?? new JsonArray(), changed = new JsonArray();
            int coins = 0;
            foreach (JsonNode c in info)
            {
                JsonNode follower = user["user_follower"].AsArray().FirstOrDefault(f => Int(f["follower_id"]) == Int(c["follower_id"]));
                if (follower == null)
                    return Fail(1019, "no such follower");
                for (int level = Int(follower["follower_level"]) + 1; level <= Int(c["follower_level"]); level++)
                {
                    JsonNode row = Table("follower_" + Int(c["follower_id"])).FirstOrDefault(r => Int(r["Level"]) == level);
                    if (row == null || level > Int(ud["level"]) || level > 200)
                        return Fail(1020, "follower level not allowed");
                    coins += Int(row["Cost"]);
                }
            }
            if (Int(ud["coin"]) < coins)
                return Fail(1015, "not enough coin");
            ud["coin"] = Int(ud["coin"]) - coins;
            foreach (JsonNode c in info)
            {
                JsonNode follower = user["user_follower"].AsArray().First(f => Int(f["follower_id"]) == Int(c["follower_id"]));
                follower["follower_level"] = Math.Max(Int(follower["follower_level"]), Int(c["follower_level"]));
                changed.Add(new JsonObject { ["follower_id"] = Int(follower["follower_id"]), ["follower_level"] = Int(follower["follower_level"]), ["is_used"] = Int(follower["is_used"]), ["order"] = Int(follower["order"]) });
            }
            return new JsonObject { ["coin"] = Int(ud["coin"]), ["follower_data"] = changed, ["new_achieve"] = Achieve(user), ["mission_data"] = MissionData(user) };
        }

        /// <summary>The hero's skill to its next level (5 at most) for the Cost of that level's row in
        /// hero_skill_upgrade, through the market event rule (event 14).</summary>
        JsonNode UpgradeHeroSkill(JsonObject req, JsonObject user)
        {
            JsonNode ud = user["user_data"], hero = user["user_hero"].AsArray().FirstOrDefault(h => Int(h["hero_id"]) == Int(req["hero_id"]));
            JsonNode job = Table("job").FirstOrDefault(j => Int(j["HeroId"]) == Int(req["hero_id"]));
            if (hero == null || job == null || Int(hero["hero_skill_level"]) >= 5)
                return Fail(1021, "skill cannot be upgraded");
            int level = Int(hero["hero_skill_level"]) + 1;
            JsonNode row = Table("hero_skill_upgrade").First(r => Int(r["JobId"]) == Int(job["Job"]) && Int(r["SkillLevel"]) == level);
            int coins = Market(14, Int(row["Cost"]));
            if (Int(ud["coin"]) < coins)
                return Fail(1015, "not enough coin");
            ud["coin"] = Int(ud["coin"]) - coins;
            hero["hero_skill_level"] = level;
            return new JsonObject
            {
                ["coin"] = Int(ud["coin"]), ["hero_data"] = new JsonArray(hero.DeepClone()),
                ["new_achieve"] = Achieve(user), ["mission_data"] = MissionData(user)
            };
        }

        JsonNode Owned(JsonObject user, int itemId)
        {
            return user["item_data"].AsArray().FirstOrDefault(i => Int(i["item_id"]) == itemId);
        }

        /// <summary>A value through the market event of this id in the catalog (=, + or * its offset), as the client
        /// reckons it; the value itself when no such event runs.</summary>
        int Market(int eventId, int value)
        {
            JsonNode e = catalog["market_events"].AsArray().FirstOrDefault(m => Int(m["event_id"]) == eventId);
            double offset = e == null ? 0 : double.Parse(Str(e["offset"]), System.Globalization.CultureInfo.InvariantCulture);
            switch (e == null ? "" : Str(e["calculate"]))
            {
                case "=": return (int)Math.Ceiling(offset);
                case "+": return (int)Math.Ceiling(value + offset);
                case "*": return (int)Math.Ceiling(value * offset);
            }
            return value;
        }

        /// <summary>An owned item's row of the weapon table, and its effect at the item's level.</summary>
        JsonNode Weapon(int itemId)
        {
            return Table("weapon").FirstOrDefault(w => Int(w["WeaponId"]) == itemId);
        }

        int Effect(JsonObject user, int itemId)
        {
            JsonNode item = Owned(user, itemId), row = Weapon(itemId);
            int level = item == null ? 0 : Int(item["item_level"]);
            return row == null ? 0 : Int(row[level == 0 ? "Effect" : "Effect" + level]);
        }

        JsonNode Level(int level)
        {
            return Table("hero_leveling").FirstOrDefault(r => Int(r["Level"]) == level);
        }

        int Ranks(int stageId)
        {
            return Table("rank").Count(r => Int(r["StageId"]) == stageId);
        }

        JsonNode StageOf(JsonObject user, int stageId)
        {
            JsonNode us = user["user_stage"].AsArray().FirstOrDefault(s => Int(s["stage_id"]) == stageId);
            if (us == null)
            {
                us = NewStage(stageId);
                user["user_stage"].AsArray().Add(us);
            }
            return us;
        }

        JsonNode NewStage(int stageId)
        {
            JsonArray mission = new JsonArray();
            for (int i = Math.Max(1, Ranks(stageId)); i > 0; i--)
                mission.Add("000");
            return new JsonObject { ["stage_id"] = stageId, ["open_rank"] = 1, ["cleared"] = 0, ["mission"] = mission };
        }

        /// <summary>The stage after this one in its area, else the first stage of the next area.</summary>
        JsonNode NextStage(int stageId)
        {
            List<JsonNode> stages = Table("stage").ToList();
            JsonNode stage = stages.FirstOrDefault(s => Int(s["StageId"]) == stageId);
            if (stage == null)
                return null;
            int area = Int(stage["AreaId"]), number = Int(stage["Number"]);
            return stages.FirstOrDefault(s => Int(s["AreaId"]) == area && Int(s["Number"]) == number + 1)
                ?? stages.Where(s => Int(s["AreaId"]) > area && Int(s["AreaId"]) < area / 100 * 100 + 100 && Int(s["Number"]) == 1)
                    .OrderBy(s => Int(s["AreaId"])).FirstOrDefault();
        }

        /// <summary>Fills the energy for energy_ticket premium tickets; 1106 when the user has too few.</summary>
        JsonNode BuyEnergy(JsonObject user)
        {
            JsonNode ud = user["user_data"];
            int cost = Int(catalog["energy_ticket"]);
            if (Int(ud["premium_ticket"]) < cost)
                return Fail(1106, "not enough premium tickets");
            ud["premium_ticket"] = Int(ud["premium_ticket"]) - cost;
            ud["energy"] = Math.Max(Int(ud["energy"]), Int(ud["max_energy"]));
            Recover(user);
            return new JsonObject { ["premium_ticket"] = Int(ud["premium_ticket"]), ["energy"] = Int(ud["energy"]), ["energy_recover_sec"] = Int(ud["energy_recover_sec"]) };
        }

        /// <summary>
        /// One draw (or ten and one more) of the gacha type's catalog row, paid in its currency: each result a
        /// follower (job) at the row's follower rate, else an equipment item of the weapon table.
        /// </summary>
        JsonNode PlayGacha(JsonObject req, JsonObject user)
        {
            JsonNode ud = user["user_data"], row = catalog["gacha"][Str(req["gacha_type"])];
            int times = Int(req["draw_times"]);
            if (row == null || (times != 1 && times != 10))
                return Fail(1107, "no such gacha");
            string pay = Str(row["pay"]);
            int cost = Int(row["cost"]) * times;
            if (Int(ud[pay]) < cost)
                return Fail(1106, "not enough " + pay);
            ud[pay] = Int(ud[pay]) - cost;
            Random draw = Draw();
            List<JsonNode> items = Table("weapon").Where(w => Int(w["WeaponId"]) / 1000000 <= 3).ToList(), jobs = Table("job").ToList();
            JsonArray drawnItems = new JsonArray(), drawnJobs = new JsonArray(), changedItems = new JsonArray(), followers = new JsonArray();
            for (int i = times == 10 ? 11 : 1; i > 0; i--)
            {
                if (draw.NextDouble() < (double)row["follower_rate"])
                {
                    JsonNode job = jobs[draw.Next(jobs.Count)];
                    JsonArray owned = user["user_follower"].AsArray();
                    JsonNode follower = owned.FirstOrDefault(f => Int(f["follower_id"]) == Int(job["FollowerId"]));
                    if (follower == null)
                        owned.Add(new JsonObject { ["follower_id"] = Int(job["FollowerId"]), ["follower_level"] = 1, ["is_used"] = 0, ["order"] = 0, ["follower_plus_level"] = 0 });
                    else
                        follower["follower_plus_level"] = Int(follower["follower_plus_level"]) + 1;
                    followers = (JsonArray)owned.DeepClone();
                    drawnJobs.Add(Int(job["Job"]));
                }
                else
                {
                    int id = Int(items[draw.Next(items.Count)]["WeaponId"]);
                    JsonNode item = OwnItem(user, id);
                    item["item_count"] = Int(item["item_count"]) + 1;
                    drawnItems.Add(id);
                }
            }
            foreach (int id in drawnItems.Select(n => Int(n)).Distinct())
                changedItems.Add(user["item_data"].AsArray().First(it => Int(it["item_id"]) == id).DeepClone());
            return new JsonObject
            {
                ["draw_result"] = new JsonObject { ["coin"] = new JsonArray(), ["item"] = drawnItems, ["job"] = drawnJobs },
                ["data_sync"] = new JsonObject
                {
                    ["item_data"] = changedItems, ["user_hero"] = new JsonArray(), ["user_follower"] = followers,
                    ["coin"] = Int(ud["coin"]), ["common_ticket"] = Int(ud["common_ticket"]), ["premium_ticket"] = Int(ud["premium_ticket"])
                },
                ["mission_data"] = MissionData(user)
            };
        }

        /// <summary>The server's draws (gacha, chests, the random boss), fixed by the host's DrawSeed when set.</summary>
        Random Draw()
        {
            return draw ??= server.DrawSeed.HasValue ? new Random(server.DrawSeed.Value) : new Random();
        }

        /// <summary>
        /// What a chest of the given rarity holds: one of the boss weapons ('#'-joined) when given, else a weapon of
        /// that rarity for the user's hero, else any weapon of that rarity.
        /// </summary>
        int ChestItem(JsonObject user, int rarity, string bossWeapons)
        {
            Random draw = Draw();
            if (bossWeapons != "")
            {
                string[] ids = bossWeapons.Split('#');
                return int.Parse(ids[draw.Next(ids.Length)]);
            }
            List<JsonNode> weapons = Table("weapon").Where(w => Str(w["Type"]) == "weapon" && Int(w["Rarity"]) == rarity).ToList();
            List<JsonNode> own = weapons.Where(w => 1000 + Int(w["WeaponId"]) / 10000 % 100 == Int(user["user_data"]["hero_id"])).ToList();
            if (own.Count > 0)
                weapons = own;
            return Int(weapons[draw.Next(weapons.Count)]["WeaponId"]);
        }

        /// <summary>A reward of the weapon table: tickets count as tickets, anything else as items (added to items).</summary>
        void Grant(JsonObject user, int id, int amount, JsonArray items)
        {
            JsonNode ud = user["user_data"];
            string kind = Str(Table("weapon").First(w => Int(w["WeaponId"]) == id)["Type"]);
            if (kind == "ticket")
                ud["common_ticket"] = Int(ud["common_ticket"]) + amount;
            else if (kind == "premium")
                ud["premium_ticket"] = Int(ud["premium_ticket"]) + amount;
            else
            {
                JsonNode item = OwnItem(user, id);
                item["item_count"] = Int(item["item_count"]) + amount;
                items.Add(item.DeepClone());
            }
        }

        /// <summary>
        /// The first login of a day (UTC) counts on from yesterday's (else from 1, after the last day from 1
        /// again) and grants that day's catalog reward; got_daily_bonus tells the client to show it.
        /// </summary>
        void DailyBonus(JsonObject user)
        {
            JsonNode ud = user["user_data"];
            JsonArray days = catalog["daily_bonus"].AsArray();
            long today = Now() / 86400, last = user["login_day"] == null ? 0 : long.Parse(Str(user["login_day"]));
            ud["daily_bonus_detail"] = days.DeepClone();
            ud["got_daily_bonus"] = 0;
            if (last == today)
                return;
            int day = last == today - 1 && Int(ud["continuous_login"]) < days.Count ? Int(ud["continuous_login"]) + 1 : 1;
            JsonNode row = days.First(d => Int(d["day"]) == day);
            Grant(user, Int(row["id"]), Int(row["amount"]), new JsonArray());
            ud["continuous_login"] = day;
            ud["got_daily_bonus"] = 1;
            user["login_day"] = today;
        }

        /// <summary>
        /// The catalog's time event, and the treasure boat: each boat stage (area * 100 + 50) of an area the user
        /// has reached stays its time in every period counted from the user's first look, else is coming.
        /// </summary>
        JsonNode SpecialEvent(JsonObject user)
        {
            JsonObject reply = catalog["special_event"].DeepClone().AsObject();
            JsonNode boat = catalog["boat"];
            if (user["boat_start"] == null)
                user["boat_start"] = Now();
            long period = Int(boat["period"]), phase = (Now() - long.Parse(Str(user["boat_start"]))) % period;
            JsonArray cur = new JsonArray(), coming = new JsonArray();
            foreach (JsonNode b in boat["stages"].AsArray())
            {
                int area = Int(b["area"]), arrive = Int(b["arrive"]), stay = Int(b["stay"]);
                if (user["user_stage"].AsArray().All(st => Int(st["stage_id"]) != area * 100 + 1))
                    continue;
                if (phase >= arrive && phase < arrive + stay)
                    cur.Add(new JsonObject { ["stage_id"] = area * 100 + 50, ["duration"] = arrive + stay - phase });
                else
                    coming.Add(new JsonObject { ["stage_id"] = area * 100 + 50, ["duration"] = (arrive - phase + period) % period });
            }
            reply["treasure_event"] = new JsonObject { ["cur_stage"] = cur, ["coming_stage"] = coming };
            return reply;
        }

        /// <summary>The user's item of this id, added with count 0 when not owned.</summary>
        static JsonNode OwnItem(JsonObject user, int id)
        {
            JsonNode item = user["item_data"].AsArray().FirstOrDefault(i => Int(i["item_id"]) == id);
            if (item == null)
            {
                item = new JsonObject { ["item_id"] = id, ["item_level"] = 0, ["item_count"] = 0, ["item_exp"] = 0, ["item_point"] = 0, ["max_flg"] = 0 };
                user["item_data"].AsArray().Add(item);
            }
            return item;
        }

        /// <summary>
        /// The story mission under way ({} when none): its goal is to clear the stage the catalog names for it.
        /// A finished story keeps mission_id 0.
        /// </summary>
        JsonObject MissionData(JsonObject user)
        {
            int id = Int(user["mission_id"]);
            JsonNode goal = id > 0 ? catalog["missions"][id.ToString()] : null;
            if (goal == null)
                return new JsonObject();
            bool cleared = user["user_stage"].AsArray().Any(st => Int(st["stage_id"]) == Int(goal["stage_id"]) && Int(st["cleared"]) == 1);
            return new JsonObject { ["main_mission"] = new JsonObject { ["mission_id"] = id, ["processing"] = cleared ? 1 : 0, ["goal"] = 1 } };
        }

        /// <summary>The finished story mission's reward (tickets count as tickets, else an item), then the next mission.</summary>
        JsonNode MissionReward(JsonObject req, JsonObject user)
        {
            JsonNode ud = user["user_data"], main = MissionData(user)["main_mission"];
            if (main == null || Int(main["mission_id"]) != Int(req["mission_id"]) || Int(main["processing"]) < Int(main["goal"]))
                return Fail(1108, "mission not finished");
            JsonNode row = Table("mission_main").First(m => Int(m["MissionId"]) == Int(main["mission_id"]));
            JsonArray items = new JsonArray();
            Grant(user, Int(row["RewardId"]), Int(row["RewardAmount"]), items);
            user["mission_id"] = Int(row["NextId"]);
            return new JsonObject
            {
                ["data_sync"] = new JsonObject { ["coin"] = Int(ud["coin"]), ["common_ticket"] = Int(ud["common_ticket"]), ["premium_ticket"] = Int(ud["premium_ticket"]), ["item_data"] = items },
                ["mission_data"] = MissionData(user)
            };
        }

        /// <summary>Step 1 opens an order; the order is never paid unless the host set PaymentsPaid.</summary>
        JsonNode Payment(string name, JsonObject req, JsonObject user)
        {
            if (name == "payment/buyTicketStep1")
            {
                user["product"] = Str(req["product_id"]);
                return new JsonObject { ["nonce"] = Guid.NewGuid().ToString("N") };
            }
            if (!server.PaymentsPaid)
                return Fail(1201, "payment not available");
            JsonNode product = catalog["shop"]["detail"].AsArray().FirstOrDefault(p => Str(p["product_id"]) == Str(req["product_id"] ?? user["product"]));
            if (product == null)
                return Fail(1202, "no such product");
            JsonNode ud = user["user_data"];
            ud["premium_ticket"] = Int(ud["premium_ticket"]) + Int(product["ticket_count"]) + Int(product["ticket_bonus_count"]);
            user.Remove("product");
            return new JsonObject
            {
                ["coin"] = Int(ud["coin"]), ["common_ticket"] = Int(ud["common_ticket"]), ["premium_ticket"] = Int(ud["premium_ticket"]),
                ["new_item"] = new JsonArray(), ["user_hero"] = new JsonArray(), ["user_follower"] = new JsonArray()
            };
        }

        /// <summary>
        /// Friends and mail: a request is a type 1 mail in the other user's list, accepting makes both friends; a
        /// message is a type 2 mail; rewards (4 system, 6 helper bonus, 7 gift) are taken once and leave the list.
        /// The password is sent encrypted as the client decrypts it (DES, ECB, its key).
        /// </summary>
        JsonNode Social(string name, JsonObject req, JsonObject user)
        {
            JsonNode ud = user == null ? null : user["user_data"];
            int uid = user == null ? 0 : Int(ud["uid"]);
            JsonArray box = user == null ? null : (JsonArray)(user["messages"] ??= new JsonArray());
            JsonNode mail = box == null ? null : box.FirstOrDefault(m => Int(m["msg_id"]) == Int(req["msg_id"]));
            JsonObject other = Int(req["friend_id"]) == uid ? null : Load(Int(req["friend_id"]));
            switch (name)
            {
                case "user/applyForFriend":
                    if (other == null)
                        return Player(Int(req["friend_id"])) == null || Int(req["friend_id"]) == uid ? Fail(1301, "no such user") : new JsonObject();
                    if (FriendIds(user).Contains(Int(req["friend_id"])))
                        return Fail(1302, "already friends");
                    JsonArray theirs = (JsonArray)(other["messages"] ??= new JsonArray());
                    if (!theirs.Any(m => Int(m["msg_type"]) == 1 && Int(m["user_data"]["uid"]) == uid))
                        theirs.Add(Mail(1, Info(user), string.Empty, 0, 0));
                    Save(other);
                    return new JsonObject();
                case "user/acceptForFriend":
                    if (mail == null || Int(mail["msg_type"]) != 1)
                        return Fail(1303, "no such request");
                    box.Remove(mail);
                    other = Load(Int(mail["user_data"]["uid"]));
                    if (other != null)
                    {
                        Befriend(user, Int(other["user_data"]["uid"]), true);
                        Befriend(other, uid, true);
                        Save(other);
                    }
                    return new JsonObject { ["ranking_data"] = Ranking(Friends(user).Append(user)) };
                case "user/deleteFriend":
                    Befriend(user, Int(req["friend_id"]), false);
                    if (other != null)
                    {
                        Befriend(other, uid, false);
                        Save(other);
                    }
                    return new JsonObject();
                case "user/sendMessage":
                    if (other == null)
                        return Fail(1301, "no such user");
                    ((JsonArray)(other["messages"] ??= new JsonArray())).Add(Mail(2, Info(user), Str(req["msg_content"]), 0, 0));
                    Save(other);
                    return new JsonObject();
                case "user/removeMessage":
                    if (mail == null)
                        return Fail(1304, "no such mail");
                    box.Remove(mail);
                    return new JsonObject();
                case "user/getSystemReward":
                    if (mail == null || Int(mail["msg_type"]) != 4)
                        return Fail(1304, "no such mail");
                    box.Remove(mail);
                    JsonArray got = new JsonArray();
                    if (Int(mail["msg_reward_id"]) > 0)
                        got.Add(AddItem(user, Int(mail["msg_reward_id"]), Int(mail["msg_value"])));
                    else
                        ud["common_ticket"] = Int(ud["common_ticket"]) + Int(mail["msg_value"]);
                    return new JsonObject
                    {
                        ["new_item"] = got, ["premium_ticket"] = Int(ud["premium_ticket"]),
                        ["common_ticket"] = Int(ud["common_ticket"]), ["coin"] = Int(ud["coin"])
                    };
                case "user/getHelperBonus":
                case "user/getHelperBonusAll":
                case "user/getFBGift":
                case "user/getFBGiftAll":
                    int type = name.StartsWith("user/getHelperBonus") ? 6 : 7;
                    List<JsonNode> taken = name.EndsWith("All") ? box.Where(m => Int(m["msg_type"]) == type).ToList() : new List<JsonNode> { mail };
                    if (taken.Any(m => m == null || Int(m["msg_type"]) != type))
                        return Fail(1304, "no such mail");
                    foreach (JsonNode m in taken)
                    {
                        box.Remove(m);
                        // A gift's value is its kind: 1 energy, 2 a friend ticket, 3 2000 coins (the mail's texts).
                        if (type == 6 || Int(m["msg_value"]) == 2)
                            ud["common_ticket"] = Int(ud["common_ticket"]) + (type == 6 ? Int(m["msg_value"]) : 1);
                        else if (Int(m["msg_value"]) == 1)
                            ud["energy"] = Int(ud["energy"]) + 1;
                        else if (Int(m["msg_value"]) == 3)
                            ud["coin"] = Int(ud["coin"]) + 2000;
                    }
                    Recover(user);
                    return new JsonObject { ["common_ticket"] = Int(ud["common_ticket"]), ["energy"] = Int(ud["energy"]), ["energy_recover_sec"] = Int(ud["energy_recover_sec"]) };
                case "user/getPassword":
                    if (user["password"] == null)
                        user["password"] = Guid.NewGuid().ToString("N").Substring(0, 8);
                    using (DES des = DES.Create())
                    {
                        des.Key = Encoding.UTF8.GetBytes("CHANGEME");
                        byte[] plain = Encoding.UTF8.GetBytes(Str(user["password"]));
                        return new JsonObject { ["password"] = Convert.ToBase64String(des.EncryptEcb(plain, PaddingMode.PKCS7)) };
                    }
                case "user/winBonusAchieveByPT":
                    JsonArray shared = (JsonArray)(user[Str(req["platform"]) + "_achieved"] ??= new JsonArray());
                    if (!ud["achievements"].AsArray().Any(a => Int(a) == Int(req["achieve_id"])) || shared.Any(a => Int(a) == Int(req["achieve_id"])))
                        return Fail(1305, "no share reward for this achievement");
                    shared.Add(Int(req["achieve_id"]));
                    ud["common_ticket"] = Int(ud["common_ticket"]) + Int(catalog["achieve_share_bonus"]);
                    return new JsonObject { ["common_ticket"] = Int(ud["common_ticket"]) };
                case "other/changeAccount":
                    JsonObject target = Load(Int(req["target_uid"]));
                    if (target == null || target["password"] == null || Str(target["password"]) != Str(req["password"]))
                        return Fail(1306, "wrong id or password");
                    foreach (JsonObject u in AllUsers().Where(u => Str(u["device_id"]) == Str(req["device_id"])))
                    {
                        JsonObject same = Int(u["user_data"]["uid"]) == uid ? user : u;
                        same["device_id"] = string.Empty;
                        Save(same);
                    }
                    target = Int(target["user_data"]["uid"]) == uid ? user : target;
                    target["device_id"] = Str(req["device_id"]);
                    Save(target);
                    return new JsonObject();
                case "other/deleteAccount":
                    // The account's file goes, and it leaves its friends' lists (a new user may take its uid).
                    foreach (JsonObject u in AllUsers().Where(u => Str(u["device_id"]) == Str(req["device_id"])))
                    {
                        File.Delete(UserFile(Int(u["user_data"]["uid"])));
                        foreach (JsonObject f in Friends(u))
                        {
                            Befriend(f, Int(u["user_data"]["uid"]), false);
                            Save(f);
                        }
                    }
                    return new JsonObject();
            }
            return Fail(1, "not served by the stand-in: " + name);
        }

        /// <summary>
        /// Grants the open achievements of the table whose condition the user meets (a "stage" cleared, a "level"
        /// reached) and whose prerequisite is held; the ids granted now.
        /// </summary>
        JsonArray Achieve(JsonObject user)
        {
            JsonArray held = user["user_data"]["achievements"].AsArray(), granted = new JsonArray();
            bool more = true;
            while (more)
            {
                more = false;
                foreach (JsonNode a in Table("achievement").Where(a => Int(a["IsOpen"]) == 1 && !held.Any(h => Int(h) == Int(a["Aid"]))))
                {
                    bool met = Str(a["Type"]) == "level" ? Int(user["user_data"]["level"]) >= Int(a["Value"])
                        : Str(a["Type"]) == "stage" && user["user_stage"].AsArray().Any(s => Int(s["stage_id"]) == Int(a["Param"]) && Int(s["cleared"]) == 1);
                    if (met && (Int(a["UnlockAId"]) == 0 || held.Any(h => Int(h) == Int(a["UnlockAId"]))))
                    {
                        held.Add(Int(a["Aid"]));
                        granted.Add(Int(a["Aid"]));
                        more = true;
                    }
                }
            }
            return granted;
        }

        JsonObject Mail(int type, JsonObject from, string content, int rewardId, int value)
        {
            string counter = Path.Combine(server.StateFolder, "last_msg_id");
            int id = (File.Exists(counter) ? int.Parse(File.ReadAllText(counter)) : 0) + 1;
            File.WriteAllText(counter, id.ToString());
            return new JsonObject
            {
                ["msg_id"] = id, ["msg_type"] = type, ["msg_value"] = value, ["msg_reward_id"] = rewardId,
                ["msg_time"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm"), ["msg_content"] = content, ["user_data"] = from
            };
        }

        static List<int> FriendIds(JsonObject user)
        {
            return (user["friends"] ?? new JsonArray()).AsArray().Select(Int).ToList();
        }

        /// <summary>The user's friends that are still on this server.</summary>
        IEnumerable<JsonObject> Friends(JsonObject user)
        {
            return FriendIds(user).Select(Load).Where(f => f != null).ToList();
        }

        static void Befriend(JsonObject user, int friendId, bool add)
        {
            List<int> ids = FriendIds(user).Where(f => f != friendId).ToList();
            if (add)
                ids.Add(friendId);
            user["friends"] = new JsonArray(ids.Select(f => (JsonNode)f).ToArray());
        }

        static JsonNode AddItem(JsonObject user, int itemId, int count)
        {
            JsonNode item = user["item_data"].AsArray().FirstOrDefault(i => Int(i["item_id"]) == itemId);
            if (item == null)
            {
                item = new JsonObject { ["item_id"] = itemId, ["item_level"] = 0, ["item_count"] = 0, ["item_exp"] = 0, ["item_point"] = 0, ["max_flg"] = 0 };
                user["item_data"].AsArray().Add(item);
            }
            item["item_count"] = Int(item["item_count"]) + count;
            return item.DeepClone();
        }

        /// <summary>A config table of bundle_cfg_main, as the client reads it.</summary>
        IEnumerable<JsonNode> Table(string name)
        {
            string file = Path.Combine(server.AssetsFolder, "Bundles", "bundle_cfg_main", name + ".txt");
            return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsArray() : new JsonArray();
        }

        string UserFile(int uid)
        {
            return Path.Combine(server.StateFolder, "user_" + uid + ".json");
        }

        public JsonObject Load(int uid)
        {
            string file = UserFile(uid);
            // Under the gate: a host may read while a request thread writes.
            lock (gate)
                return uid > 0 && File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : null;
        }

        public void Save(JsonObject user)
        {
            lock (gate)
                File.WriteAllText(UserFile(Int(user["user_data"]["uid"])), user.ToJsonString());
        }

        public IEnumerable<JsonObject> AllUsers()
        {
            // Under the gate: a host may read while a request thread writes.
            lock (gate)
                return Directory.GetFiles(server.StateFolder, "user_*.json").Select(f => JsonNode.Parse(File.ReadAllText(f)).AsObject()).ToList();
        }

        public JsonObject FindByDevice(string deviceId)
        {
            return AllUsers().FirstOrDefault(u => Str(u["device_id"]) == deviceId);
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        static int Int(JsonNode n)
        {
            if (n == null) return 0;
            int v;
            return int.TryParse(n.ToString(), out v) ? v : 0;
        }

        static string Str(JsonNode n)
        {
            return n == null ? string.Empty : n.ToString();
        }
    }
}
