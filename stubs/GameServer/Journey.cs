// Stand-in of the game server's journey API (api/journey.php): answers each mod/act with the data keys
// the client reads, from per-user state files that start from newuser.json and that the plain acts
// change plainly. Billing answers unpaid unless the host's PaymentsPaid is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Journey
    {
        // Server-side keys of a user's state that are not part of the user payload.
        static readonly string[] Private = { "device_id", "token", "messages", "energy_time", "battle", "last_play_id", "weekly_score", "product", "tb_end", "friends", "password" };

        readonly Server server;
        readonly object gate = new object();
        readonly JsonObject catalog;
        int code;
        string msg;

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
                    JsonObject all = Payload(user);
                    all["new_achieve"] = Achieve(user);
                    all["mission_data"] = new JsonObject();
                    return all;
                case "other/showShopInfo":
                    return catalog["shop"].DeepClone();
                case "other/showBulletinBoard":
                    return new JsonObject { ["news"] = JsonNode.Parse(catalog["news"].ToJsonString().Replace("{base}", server.BaseUrl)) };
                case "other/updateIosToken":
                    if (user != null)
                        user["token"] = Str(req["token"]);
                    // The client hands this reply to the bulletin-board callback.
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
                    return catalog["special_event"].DeepClone();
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
                    user["user_equiped"] = new JsonObject { ["weapon_id"] = Int(req["weapon_id"]), ["acce_id"] = Int(req["acce_id"]), ["princess_id"] = Int(req["princess_id"]) };
                    return new JsonObject { ["mission_data"] = new JsonObject() };
                case "user/rateThisGame":
                    user["user_data"]["rating"] = 1;
                    user["user_data"]["premium_ticket"] = Int(user["user_data"]["premium_ticket"]) + Int(catalog["rating_bonus"]);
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
            {
                JsonNode item = user["item_data"].AsArray().FirstOrDefault(i => Int(i["item_id"]) == bonus);
                if (item == null)
                {
                    item = new JsonObject { ["item_id"] = bonus, ["item_level"] = 0, ["item_count"] = 0, ["item_exp"] = 0, ["item_point"] = 0, ["max_flg"] = 0 };
                    user["item_data"].AsArray().Add(item);
                }
                item["item_count"] = Int(item["item_count"]) + amount;
                items.Add(item.DeepClone());
            }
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
            user["battle"] = new JsonObject { ["play_id"] = playId, ["stage_id"] = Int(req["stage_id"]), ["rank"] = Int(req["rank_id"]) };
            return new JsonObject
            {
                ["user_data"] = new JsonObject
                {
                    ["coin"] = Int(ud["coin"]), ["energy"] = Int(ud["energy"]), ["energy_recover_sec"] = Int(ud["energy_recover_sec"]),
                    ["ap"] = Int(user["chara_basic_value"]["ap_total"]), ["hp"] = Int(user["chara_basic_value"]["hp_total"])
                },
                ["battle_data"] = new JsonObject
                {
                    ["battle_id"] = playId, ["rnboss"] = 0,
                    ["drop_chest1"] = 0, ["drop_chest2"] = 0, ["drop_chest3"] = 0,
                    ["drop_boss_chest1"] = 0, ["drop_boss_chest2"] = 0, ["drop_boss_chest3"] = 0,
                    ["drop_exp"] = Int(catalog["battle_exp"]) * Math.Max(1, Int(rank["ExpMultiplier"])), ["drop_boss_exp"] = 0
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
            JsonArray changed = new JsonArray();
            ud["premium_ticket"] = Math.Max(0, Int(ud["premium_ticket"]) - Int(req["cost_premium_ticket"]));
            if (result == 0)
            {
                ud["coin"] = Int(ud["coin"]) + Int(req["earn_coin"]);
                user["weekly_score"] = Int(user["weekly_score"]) + Int(req["earn_coin"]);
                int exp = Int(ud["exp"]) + Int(req["earn_exp1"]) + Int(req["earn_exp2"]) + Int(req["earn_exp3"]), level = Int(ud["level"]);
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
                int stageId = Int(battle["stage_id"]), number = Int(battle["rank"]);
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
                ["item_data"] = new JsonArray(),
                ["chara_basic_value"] = new JsonObject { ["ap_level"] = Int(value["ap_level"]), ["hp_level"] = Int(value["hp_level"]) },
                ["get_item_detail"] = new JsonObject { ["chest1"] = new JsonArray(), ["chest2"] = new JsonArray(), ["chest3"] = new JsonArray() },
                ["new_achieve"] = new JsonArray(),
                ["mission_data"] = new JsonObject()
            };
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

        /// <summary>Billing is not available unless the host set PaymentsPaid.</summary>
        JsonNode Payment(string name, JsonObject req, JsonObject user)
        {
            if (!server.PaymentsPaid)
                return Fail(1201, "payment not available");
            if (name == "payment/buyTicketStep1")
            {
                user["product"] = Str(req["product_id"]);
                return new JsonObject { ["nonce"] = Guid.NewGuid().ToString("N") };
            }
            JsonNode product = catalog["shop"]["detail"].AsArray().FirstOrDefault(p => Str(p["product_id"]) == Str(req["product_id"] ?? user["product"]));
            if (product == null)
                return Fail(1202, "no such product");
            JsonNode ud = user["user_data"];
            ud["premium_ticket"] = Int(ud["premium_ticket"]) + Int(product["ticket_count"]) + Int(product["ticket_bonus_count"]);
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
