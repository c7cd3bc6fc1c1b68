// Stand-in for the game's HTTP server: a plain in-memory server on 127.0.0.1 that answers the client's menu tasks; its
// battle side (Battle.cs) relays the match rooms over websockets on the same port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
    public static class Server
    {
        public static string BaseUrl { get; private set; }
        // The ws:// address of the battle side (the same port): rooms name it as their websocketUrl.
        public static string SocketUrl { get; private set; }
        // What the server holds besides its users; a test or the start may change it before or while it runs.
        //   config: the data of the config task ({version, skillDatas, ...}); unset = the config task answers an error.
        //   marquee: {lan: text}; noticeTabs: the notice board's tabs; noticeVersion; noticeRewards: {actBussId: {coin, diamond}}
        //   updateTips: the update notice's data ({clientVersion, title, content, quantum, channelDownload}); unset = none
        //   coinPacks: {pid: coins}; coinsPerDiamond; videosPerDay; weekCardDiamonds; newUserCoin; newUserDiamond;
        //   qualifyingDan (tier table as JSON text); qualifyingOpenTime; qualifyingMatchTimeOut; pollsToMatch; mapId
        //   qualifyingScoreChange (default 20) and qualifyingCoin: what a ranked match adds at its settlement
        //   qualifyingUserCount (default 5): the players a side of a ranked room; qualifyingKilledNum (default 20): its kills to win
        //   seasonReward: {season, coin, diamond, skin} that each user may take once a season; unset = none
        //   signIn: the sign-in event {start, end (ms), days: [{type, num, heroId}] (day 1, 2, ...), totals: [{total, type, num, heroId}]};
        //     reward type 1 coins, 2 diamonds, 3 a hero; unset = no event
        //   limitHero: the limited hero offer {heroId, productCode, start, end (ms)}; unset = none
        //   roomNet: fields added to each room's data (the socket diagnosis settings: diagnoseOpen, delayTolerate, ...)
        //   firstChargeSkin (default 137) and firstChargeDiamond (default 120): the first-charge offer
        //   battleSeconds: the roomOpenTime of the timed match rooms (default 180); toxicSmog: the royale rooms' gas table
        public static JsonObject Settings = DefaultSettings();
        // Every request taken, as "path key=<task>", for tests.
        public static readonly System.Collections.Concurrent.ConcurrentQueue<string> Received = new System.Collections.Concurrent.ConcurrentQueue<string>();
        // The content of every delay report taken (its JSON batch), for tests.
        public static readonly System.Collections.Concurrent.ConcurrentQueue<string> Reports = new System.Collections.Concurrent.ConcurrentQueue<string>();

        static HttpListener listener;
        static readonly object gate = new object();
        static readonly Dictionary<int, Func<JsonObject, JsonNode>> handlers = new Dictionary<int, Func<JsonObject, JsonNode>>();
        static readonly Dictionary<int, JsonObject> users = new Dictionary<int, JsonObject>();
        static readonly Dictionary<string, JsonObject> teams = new Dictionary<string, JsonObject>();
        static readonly Dictionary<int, JsonObject> royaleQueue = new Dictionary<int, JsonObject>();
        // Team invitations waiting for the invited player's next message-list poll.
        static readonly List<JsonObject> invites = new List<JsonObject>();
        static int nextUserId = 100000, nextId = 1;
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static JsonObject DefaultSettings()
        {
            return new JsonObject
            {
                ["marquee"] = new JsonObject(), ["noticeVersion"] = "1", ["noticeRewards"] = new JsonObject(),
                ["coinPacks"] = new JsonObject { ["coin1"] = 1000, ["coin2"] = 6000 }, ["coinsPerDiamond"] = 100, ["videosPerDay"] = 5, ["weekCardDiamonds"] = 20,
                ["newUserCoin"] = 0, ["newUserDiamond"] = 0, ["qualifyingDan"] = "[[0,100,200],[300,450,600],[800,1000,1200]]",
                ["qualifyingOpenTime"] = "0", ["qualifyingMatchTimeOut"] = 60000, ["pollsToMatch"] = 2, ["mapId"] = 1, ["battleSeconds"] = 180,
                ["qualifyingUserCount"] = 5, ["qualifyingKilledNum"] = 20,
                ["toxicSmog"] = JsonNode.Parse("[{\"type\":0,\"st\":0,\"wt\":45,\"radius\":90},{\"type\":1,\"st\":45,\"wt\":15,\"radius\":50},{\"type\":0,\"st\":60,\"wt\":40,\"radius\":50},{\"type\":1,\"st\":100,\"wt\":10,\"radius\":35}]"),
            };
        }

        public static string Start(int port = 0)
        {
            Stop();
            if (port == 0) port = FreePort();
            SocketUrl = "ws://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            BaseUrl = "http://127.0.0.1:" + port;
            if (handlers.Count == 0) Register();
            HttpListener l = listener;
            new Thread(() => Serve(l)) { IsBackground = true, Name = "GameServer" }.Start();
            return BaseUrl;
        }

        public static void Stop()
        {
            if (listener == null) return;
            try { listener.Close(); } catch (Exception) { }
            listener = null;
        }

        static int FreePort()
        {
            TcpListener t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        static void Serve(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        static void Answer(HttpListenerContext ctx)
        {
            if (ctx.Request.IsWebSocketRequest) { Battle.Accept(ctx); return; }
            int status = 200;
            string reply;
            try
            {
                string raw = ctx.Request.RawUrl ?? "/";
                int q = raw.IndexOf('?');
                string path = q < 0 ? raw : raw.Substring(0, q);
                Dictionary<string, string> args = ParseQuery(q < 0 ? "" : raw.Substring(q + 1));
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                if (body.Length > 0) foreach (KeyValuePair<string, string> kv in ParseQuery(body)) args[kv.Key] = kv.Value;
                string key;
                args.TryGetValue("key", out key);
                lock (gate)
                {
                    Received.Enqueue(path + " key=" + key);
                    reply = Dispatch(path, key, args, ref status);
                }
            }
            catch (Exception e)
            {
                status = 500;
                reply = Error(-1, "server error: " + e.Message).ToJsonString(json);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        static string Dispatch(string path, string key, Dictionary<string, string> args, ref int status)
        {
            // the player's feedback form (NetConfig.FeedbackUrl) is taken and answered; delay reports come to /arrowAgent/report
            if (path == "/report") return new JsonObject { ["code"] = 0, ["message"] = "feedback taken" }.ToJsonString(json);
            if (path.EndsWith("/report"))
            {
                Reports.Enqueue(args.TryGetValue("content", out string report) ? report : "");
                return new JsonObject { ["code"] = 0, ["message"] = "reported" }.ToJsonString(json);
            }
            if (!path.EndsWith("/operation") && path != "/gamep")
            {
                status = 404;
                return Error(-404, "no such path " + path).ToJsonString(json);
            }
            int task;
            Func<JsonObject, JsonNode> handler;
            if (!int.TryParse(key, out task) || !handlers.TryGetValue(task, out handler))
                return Error(-1, "task " + key + " is not served by the stand-in").ToJsonString(json);
            JsonObject request = ParseContent(args.TryGetValue("content", out string content) ? content : "");
            if (!request.ContainsKey("userId") && args.TryGetValue("user", out string user) && int.TryParse(user, out int uid)) request["userId"] = uid;
            JsonNode answer = handler(request);
            JsonObject o = answer as JsonObject;
            if (o == null || !o.ContainsKey("code")) o = new JsonObject { ["code"] = 0, ["data"] = answer };
            o["key"] = task;
            if (!o.ContainsKey("message")) o["message"] = "";
            return o.ToJsonString(json);
        }

        // The content holds raw JSON that may itself carry '&': it runs up to the task tail "&key=".
        static Dictionary<string, string> ParseQuery(string q)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            int c = q.StartsWith("content=") ? 0 : q.IndexOf("&content=") + 1;
            if (c > 0 || q.StartsWith("content="))
            {
                int end = q.IndexOf("&key=", c);
                if (end < 0) end = q.Length;
                args["content"] = Unescape(q.Substring(c + 8, end - c - 8));
                q = q.Substring(0, Math.Max(0, c - 1)) + q.Substring(end);
            }
            foreach (string part in q.Split('&'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0) args[part.Substring(0, eq)] = Unescape(part.Substring(eq + 1)).Trim('"');
            }
            return args;
        }

        static string Unescape(string s) { try { return Uri.UnescapeDataString(s); } catch (Exception) { return s; } }

        static JsonObject ParseContent(string content)
        {
            if (string.IsNullOrWhiteSpace(content)) return new JsonObject();
            try { return JsonNode.Parse(content) as JsonObject ?? new JsonObject(); }
            catch (JsonException) { }
            try { return JsonNode.Parse(Regex.Replace(content, @"([{,]\s*)([A-Za-z_]\w*)\s*:", "$1\"$2\":")) as JsonObject ?? new JsonObject(); }
            catch (JsonException) { return new JsonObject(); }
        }

        static JsonObject Error(int code, string message) { return new JsonObject { ["code"] = code, ["message"] = message }; }
        static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        static int Int(JsonNode n, int dflt = 0)
        {
            JsonValue v = n as JsonValue;
            if (v == null) return dflt;
            if (v.TryGetValue(out int i)) return i;
            if (v.TryGetValue(out long l)) return (int)l;
            if (v.TryGetValue(out double d)) return (int)d;
            if (v.TryGetValue(out string s)) return int.TryParse(s, out i) ? i : dflt;
            if (v.TryGetValue(out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetDouble(out d)) return (int)d;
            return dflt;
        }
        static string Str(JsonNode n) { return n == null ? "" : n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString(); }
        static JsonNode Copy(JsonNode n) { return n == null ? null : JsonNode.Parse(n.ToJsonString()); }

        static JsonObject User(JsonObject req)
        {
            JsonObject u;
            return users.TryGetValue(Int(req["userId"], -1), out u) ? u : null;
        }

        static void Register()
        {
            handlers[10] = Login;
            handlers[63] = r => Settings["config"] is JsonObject cfg ? Copy(cfg) : Error(-1, "the stand-in holds no game config");
            handlers[40] = SyncUser;
            handlers[41] = r => Balance(r, "coin");
            handlers[23] = r => Balance(r, "diamond");
            handlers[24] = r => WithUser(r, u => new JsonObject { ["a_times"] = VideosLeft(u), ["diamond"] = Int(u["diamond"]), ["utc"] = Now() });
            handlers[66] = r => WithUser(r, u => new JsonObject
            {
                ["perpetual"] = Int(u["perpetual"]), ["common"] = Int(u["common"]), ["commonRemain"] = Int(u["commonRemain"], -1),
                ["advance"] = Int(u["advance"]), ["advanceRemain"] = Int(u["advanceRemain"], -1),
            });
            handlers[65] = WeekCardReward;
            // gift box after a match: the day's coin limit (Settings battleDayLimit), and a box of boxCoins coins (twice that for a video)
            handlers[61] = r => WithUser(r, u => new JsonObject { ["coinLimit"] = Int(Settings["battleDayLimit"], 500), ["coinDayNum"] = Int(u["battleCoins"]), ["upperLimit"] = Int(u["battleCoins"]) >= Int(Settings["battleDayLimit"], 500) });
            handlers[60] = r => WithUser(r, u =>
            {
                int add = Int(Settings["boxCoins"], 50) * (Int(r["video"]) == 1 ? 2 : 1);
                u["coin"] = Int(u["coin"]) + add;
                u["battleCoins"] = Int(u["battleCoins"]) + add;
                return new JsonObject { ["reward"] = 1, ["coinRewardNum"] = add, ["coin"] = Int(u["battleCoins"]), ["coinLimit"] = Int(Settings["battleDayLimit"], 500) };
            });
            // the old player's award: oldUserDiamond diamonds (default 200), once
            handlers[38] = r => WithUser(r, u =>
            {
                if (u["awardTaken"] != null) return Error(-1, "award already taken");
                u["awardTaken"] = true;
                u["diamond"] = Int(u["diamond"]) + Int(Settings["oldUserDiamond"], 200);
                return new JsonObject { ["diamond"] = Int(u["diamond"]) };
            });
            handlers[35] = r => new JsonObject { ["value"] = Str((Settings["marquee"] as JsonObject)?[Str(r["lan"])]) };
            handlers[82] = r => new JsonObject { ["version"] = Str(Settings["noticeVersion"]), ["tabs"] = Copy(Settings["noticeTabs"]) };
            handlers[83] = NoticeReward;
            handlers[64] = r => Settings["updateTips"] is JsonObject tips ? Copy(tips) : null;
            handlers[20] = r => true;
            handlers[21] = r => { lock (invites) invites.Add(new JsonObject { ["toUser"] = Str(r["toUser"]), ["fromUser"] = Int(r["fromUser"]), ["fromUserName"] = Str(r["fromUserName"]), ["fromTeamId"] = Str(r["fromTeamId"]) }); return true; };
            handlers[22] = r =>
            {
                JsonArray mine = new JsonArray();
                lock (invites)
                {
                    foreach (JsonObject m in invites.Where(m => Str(m["toUser"]) == Str(r["userId"])).ToList()) { invites.Remove(m); mine.Add(m); }
                }
                return new JsonObject { ["msessage"] = mine.ToJsonString(json) };
            };
            handlers[15] = RoomTeam;
            handlers[16] = RoomTeamOp;
            handlers[17] = RoomTeamStart;
            // the quit of a match: the player leaves the battle room
            handlers[19] = r => { Battle.Leave(Int(r["roomId"]), Int(r["eid"])); return true; };
            handlers[12] = r => WithUser(r, u => Battle.Join(Int(r["pairType"]), Int(u["userId"]), Str(Member(u, r)["nick"]), Int(r["skinId"], Int(u["skinId"]))) is JsonObject joined
                ? new JsonObject { ["code"] = 0, ["data"] = joined } : Room(new List<JsonObject> { Member(u, r) }, Int(r["pairType"])));
            handlers[30] = r => WithUser(r, u => TeamJson(FindTeam(u, "5v5") ?? NewTeam(u, r, "5v5")));
            handlers[31] = r => WithTeam(r, t => TeamJson(t));
            handlers[32] = TeamOp;
            handlers[36] = r => WithTeam(r, t => { t["state"] = 1; t["polls"] = 0; return true; });
            handlers[33] = PairPoll;
            handlers[34] = r => WithTeam(r, t =>
            {
                if (Int(r["operatorType"]) == 2) Leave(t, Int(r["userId"]));
                else t["state"] = 8;
                return PairJson(t);
            });
            handlers[80] = Royale;
            handlers[37] = BattleResult;
            // battle royale gift: no gift box (isHave 2); the gold falls with the rank, 80 for the first, and is paid
            // here (the result upload of the royale carries no coins)
            handlers[84] = r => WithUser(r, u =>
            {
                int gold = Math.Max(10, 90 - 10 * Int(r["rank"], 12));
                u["coin"] = Int(u["coin"]) + gold;
                return new JsonObject { ["code"] = 0, ["data"] = new JsonObject { ["isHave"] = 2, ["session"] = "s" + Int(r["roomId"]), ["gold"] = gold } };
            });
            handlers[81] = r => { royaleQueue.Remove(Int(r["userId"])); return true; };
            handlers[90] = SeasonReward;
            handlers[50] = r => WithUser(r, u => SignIn(u, r, false));
            handlers[51] = r => WithUser(r, u => SignIn(u, r, true));
            // the first-charge offer, for a user who has not charged (who holds no first-charge skin)
            handlers[62] = r => WithUser(r, u => FirstCharged(u) ? Error(-1, "first charge already made")
                : new JsonObject { ["skinId"] = Int(Settings["firstChargeSkin"], 137), ["diamond"] = Int(Settings["firstChargeDiamond"], 120) });
            handlers[91] = r => WithUser(r, u => QualifyingTeamJson(FindTeam(u, "ranked") ?? NewTeam(u, r, "ranked"), u));
            handlers[92] = r => WithTeam(r, t => { t["state"] = 1; t["polls"] = 0; return new JsonObject { ["code"] = 0 }; });
            handlers[93] = RankedPoll;
            handlers[94] = r => WithTeam(r, t =>
            {
                if (Int(r["operatorType"]) == 2) Leave(t, Int(r["userId"]));
                else { t["state"] = 0; t.Remove("room"); }
                return new JsonObject { ["operatorType"] = Int(r["operatorType"]) };
            });
            // ranked settlement: a match room not yet settled adds its score change (a score is at least 1, as the client keeps it) and
            // coins; the totals come back
            handlers[95] = r => WithUser(r, u =>
            {
                if (u["rankedRoom"] != null && Int(u["rankedRoom"]) != Int(u["settledRoom"], -1))
                {
                    u["settledRoom"] = Int(u["rankedRoom"]);
                    u["qualifyingScore"] = Math.Max(1, Int(u["qualifyingScore"]) + Int(Settings["qualifyingScoreChange"], 20));
                    u["coin"] = Int(u["coin"]) + Int(Settings["qualifyingCoin"]);
                }
                return new JsonObject { ["coin"] = Int(u["coin"]), ["score"] = Int(u["qualifyingScore"]) };
            });
            // recent 5v5 mates (r_teams is JSON text); state 1 in a match, 2 in a team, 0 otherwise
            handlers[29] = r => WithUser(r, u => new JsonObject
            {
                ["r_teams"] = new JsonArray(((u["mates"] as JsonArray) ?? new JsonArray()).Select(n => users[Int(n)]).Select(m => (JsonNode)new JsonObject
                {
                    ["icon"] = Int(m["skinId"]), ["uid"] = Int(m["userId"]), ["uname"] = Str(m["nickName"]),
                    ["state"] = teams.Values.Any(t => Int(t["state"]) == 5 && ((JsonArray)t["members"]).Any(x => Int(x["userId"]) == Int(m["userId"]))) ? 1 : FindTeam(m, "5v5") != null ? 2 : 0,
                }).ToArray()).ToJsonString(json),
            });
        }

        // battle result: the coins of the match are added up to the day's limit (Settings battleDayLimit, default 500 coins)
        static JsonNode BattleResult(JsonObject r)
        {
            return WithUser(r, u =>
            {
                long day = Now() / 86400000;
                if (Int(u["battleDay"]) != day) { u["battleDay"] = day; u["battleCoins"] = 0; }
                int limit = Int(Settings["battleDayLimit"], 500), add = Math.Max(0, Math.Min(Int(r["coinNum"]), limit - Int(u["battleCoins"])));
                u["battleCoins"] = Int(u["battleCoins"]) + add;
                u["coin"] = Int(u["coin"]) + add;
                return new JsonObject
                {
                    ["code"] = 0,
                    ["data"] = new JsonObject { ["coin"] = Int(u["coin"]), ["roomId"] = Int(r["roomId"]), ["userId"] = Int(u["userId"]), ["dayLimit"] = limit, ["dayNum"] = Int(u["battleCoins"]) },
                };
            });
        }

        static JsonNode WithUser(JsonObject r, Func<JsonObject, JsonNode> f)
        {
            JsonObject u = User(r);
            return u == null ? Error(-101, "unknown user " + Str(r["userId"])) : f(u);
        }

        // an unknown team answers -203 (ranked) or the code given (-22 for the room and 5v5 teams)
        static JsonNode WithTeam(JsonObject r, Func<JsonObject, JsonNode> f, int missing = -203)
        {
            JsonObject t;
            string id = Str(r["teamId"]);
            if (id.Length == 0) id = Str(r["groupId"]);
            return teams.TryGetValue(id, out t) ? f(t) : Error(missing, "unknown team " + id);
        }

        // register: a new device gets a new user id; a known user or device gets its id back (and a new nickname if sent)
        static JsonNode Login(JsonObject r)
        {
            JsonObject u = User(r);
            string hardid = Str(r["hardid"]);
            if (u == null && hardid.Length > 0) u = users.Values.FirstOrDefault(x => Str(x["hardid"]) == hardid);
            if (u == null)
            {
                int id = ++nextUserId;
                u = new JsonObject
                {
                    ["userId"] = id, ["hardid"] = hardid, ["coin"] = Int(Settings["newUserCoin"]), ["diamond"] = Int(Settings["newUserDiamond"]),
                    ["skins"] = new JsonArray(), ["qualifyingScore"] = 1,
                };
                users[id] = u;
            }
            string nick = Str(r["nickName"]);
            if (nick.Length > 0) u["nickName"] = nick;
            return Int(u["userId"]);
        }

        // sync: the user's data comes back as it was sent, with what the server adds (skins it unlocked, week cards, ranked data)
        static JsonNode SyncUser(JsonObject r)
        {
            int id = Int(r["userId"], -1);
            if (id > 0 && !users.ContainsKey(id))
            {
                users[id] = new JsonObject { ["userId"] = id, ["hardid"] = Str(r["deviceId"]), ["skins"] = new JsonArray(), ["qualifyingScore"] = 1 };
                nextUserId = Math.Max(nextUserId, id);
            }
            return WithUser(r, u =>
            {
                u["coin"] = Int(r["coin"]);
                u["diamond"] = Int(r["diamond"]);
                u["skinId"] = Int(r["currentSkinId"]);
                JsonArray skins = (JsonArray)u["skins"];
                foreach (JsonNode s in r["skinData"] as JsonArray ?? new JsonArray())
                    if (Int(s?["unlock"]) == 1 && !skins.Any(x => Int(x) == Int(s["id"]))) skins.Add(Int(s["id"]));
                JsonArray arenas = r["arenaData"]?["list"] as JsonArray ?? new JsonArray();
                u["arenas"] = Copy(arenas);
                JsonObject data = new JsonObject
                {
                    ["gamedata"] = new JsonObject
                    {
                        ["coin"] = Int(u["coin"]), ["diamond"] = Int(u["diamond"]),
                        ["arenaList"] = string.Join(",", arenas.Where(a => Int(a?["unlock"]) == 1).Select(a => Int(a["arenaId"]))),
                        ["skinList"] = string.Join(",", skins.Select(x => Int(x))),
                    },
                    ["arenaData"] = Copy(arenas),
                    ["skinData"] = new JsonArray(skins.Select(x => (JsonNode)new JsonObject { ["id"] = Int(x), ["unlock"] = 1 }).ToArray()),
                    ["isNewUser"] = Int(r["isNewUser"]),
                    ["perpetual"] = Int(u["perpetual"]), ["common"] = Int(u["common"]), ["commonRemain"] = Int(u["commonRemain"], -1),
                    ["advance"] = Int(u["advance"]), ["advanceRemain"] = Int(u["advanceRemain"], -1),
                    ["qualifyingOpenTime"] = Str(Settings["qualifyingOpenTime"]),
                    ["qualifyingScoreRank"] = (users.Values.Count(x => Int(x["qualifyingScore"]) > Int(u["qualifyingScore"])) + 1).ToString(),
                    ["qualifyingGameScoreDan"] = Str(Settings["qualifyingDan"]),
                    ["qualifyingGameSeasonReward"] = Settings["seasonRewards"] == null ? "[]" : Settings["seasonRewards"].ToJsonString(),
                    ["qualifyingGameMatchTimeOut"] = Int(Settings["qualifyingMatchTimeOut"]),
                    ["qualifyingScore"] = Int(u["qualifyingScore"]),
                    ["qualifyingUserCount"] = Int(Settings["qualifyingUserCount"], 5), ["qualifyingKilledNum"] = Int(Settings["qualifyingKilledNum"]),
                    ["canReceiveSeasonReward"] = Settings["seasonReward"] is JsonObject season && Str(u["seasonTaken"]) != Str(season["season"]) ? 1 : 0,
                    ["saleActive"] = SaleActive(),
                    ["firstCharge"] = FirstCharged(u) ? 1 : 0,
                };
                LimitHero(u, data);
                return new JsonObject { ["code"] = 0, ["data"] = data };
            });
        }

        static bool FirstCharged(JsonObject u) { return ((JsonArray)u["skins"]).Any(x => Int(x) == Int(Settings["firstChargeSkin"], 137)); }
        static long Ms(JsonNode n) { return n is JsonValue v && v.TryGetValue(out long l) ? l : n is JsonValue w && w.TryGetValue(out int i) ? i : 0; }

        // the limited hero offer: 3 bought (the user holds the hero), 1 open between its dates, 0 out of them, -1 no offer;
        // limitHeroToday is 1 once the open offer has been sent that day
        static void LimitHero(JsonObject u, JsonObject data)
        {
            JsonObject hero = Settings["limitHero"] as JsonObject;
            long now = Now();
            int status = hero == null ? -1 : ((JsonArray)u["skins"]).Any(x => Int(x) == Int(hero["heroId"], 153)) ? 3 : now >= Ms(hero["start"]) && now < Ms(hero["end"]) ? 1 : 0;
            data["limitHeroStatus"] = status;
            if (status != 1) return;
            data["limitHeroProductCode"] = Str(hero["productCode"]);
            data["limitHeroRemainSecond"] = (int)((Ms(hero["end"]) - now) / 1000);
            data["limitHeroToday"] = Ms(u["limitHeroDay"]) == now / 86400000 ? 1 : 0;
            u["limitHeroDay"] = now / 86400000;
        }

        static DateTime Day(long ms) { return DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime.Date; }
        static bool SignInOpen(JsonObject ev) { long now = Now(); return ev != null && now >= Ms(ev["start"]) && now < Ms(ev["end"]); }

        static JsonObject SaleActive()
        {
            JsonObject ev = Settings["signIn"] as JsonObject;
            if (!SignInOpen(ev)) return new JsonObject { ["saleActiveOpen"] = 0 };
            DateTime first = Day(Ms(ev["start"]));
            JsonArray days = new JsonArray(((JsonArray)ev["days"]).Select((d, i) => (JsonNode)new JsonObject
            {
                ["day"] = first.AddDays(i).ToString("yyyy-MM-dd"), ["diffDays"] = i + 1, ["type"] = Int(d["type"]), ["num"] = Int(d["num"]), ["heroId"] = Int(d["heroId"]),
            }).ToArray());
            return new JsonObject
            {
                ["saleActiveOpen"] = 1, ["everyDayLoginAwardConfig"] = days.ToJsonString(json), ["totalLoginAwardConfig"] = ev["totals"]?.ToJsonString(json) ?? "[]",
                ["activeResourceStartTime"] = DateTimeOffset.FromUnixTimeMilliseconds(Ms(ev["start"])).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                ["activeResourceEndTime"] = DateTimeOffset.FromUnixTimeMilliseconds(Ms(ev["end"])).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
            };
        }

        // the sign-in event: each fetch (50) logs the user in on today's event day (day 1 = the UTC day of the start); a claim
        // (51) of type 0 takes a logged-in day's reward (opType = the day), of type 1 a total reward (opType = the logged-in days
        // it needs), each once. Day logs carry no day number, their created time (noon of the day) tells it. -101 outside the dates.
        static JsonNode SignIn(JsonObject u, JsonObject r, bool claim)
        {
            JsonObject ev = Settings["signIn"] as JsonObject;
            if (!SignInOpen(ev)) return Error(-101, "the sign-in event is not running");
            DateTime first = Day(Ms(ev["start"]));
            int today = (int)(Day(Now()) - first).TotalDays + 1, op = Int(r["opType"]), type = Int(r["type"]);
            JsonArray logins = u["signIns"] as JsonArray ?? (JsonArray)(u["signIns"] = new JsonArray());
            JsonArray totalsTaken = u["signInTotals"] as JsonArray ?? (JsonArray)(u["signInTotals"] = new JsonArray());
            if (!claim && !logins.Any(d => Int(d["day"]) == today)) logins.Add(new JsonObject { ["day"] = today, ["receive"] = 0 });
            JsonObject reward = null;
            if (claim && type == 0)
            {
                JsonNode login = logins.FirstOrDefault(d => Int(d["day"]) == op);
                JsonArray days = (JsonArray)ev["days"];
                if (login == null || Int(login["receive"]) == 1 || op > days.Count) return Error(-1, "no reward to take for day " + op);
                login["receive"] = 1;
                reward = (JsonObject)days[op - 1];
            }
            else if (claim)
            {
                reward = ((JsonArray)ev["totals"]).FirstOrDefault(t => Int(t["total"]) == op) as JsonObject;
                if (reward == null || logins.Count < op || totalsTaken.Any(t => Int(t) == op)) return Error(-1, "no total reward to take for " + op);
                totalsTaken.Add(op);
            }
            JsonArray dayLogs = new JsonArray(logins.Select(d => (JsonNode)new JsonObject
            {
                ["created"] = new DateTimeOffset(first.AddDays(Int(d["day"]) - 1).AddHours(12)).ToUnixTimeMilliseconds(), ["receive"] = Int(d["receive"]),
                ["totalDays"] = Int(d["day"]), ["activeType"] = 1, ["userId"] = Int(u["userId"]),
            }).ToArray());
            JsonArray totalLogs = new JsonArray(totalsTaken.Select(t => (JsonNode)new JsonObject { ["totalDays"] = Int(t), ["receive"] = 1, ["activeType"] = 0 }).ToArray());
            if (!claim)
                return new JsonObject
                {
                    ["saleActiveUser"] = new JsonObject { ["userId"] = Int(u["userId"]), ["diffDays"] = today, ["loginCount"] = logins.Count },
                    ["saleActiveResource"] = new JsonObject { ["startTime"] = Ms(ev["start"]), ["endTime"] = Ms(ev["end"]), ["flushTime"] = 300, ["saleType"] = 1 },
                    ["everyDayLoginLog"] = dayLogs, ["totalLoginLog"] = totalLogs,
                };
            int kind = Int(reward["type"]), num = Int(reward["num"]);
            if (kind == 1) u["coin"] = Int(u["coin"]) + num;
            else if (kind == 2) u["diamond"] = Int(u["diamond"]) + num;
            else if (!((JsonArray)u["skins"]).Any(x => Int(x) == Int(reward["heroId"]))) ((JsonArray)u["skins"]).Add(Int(reward["heroId"]));
            return new JsonObject
            {
                ["type"] = kind, ["count"] = num, ["heroId"] = Int(reward["heroId"]), ["reward_type"] = type, ["optype"] = op,
                ["everyDayLoginLog"] = dayLogs, ["totalLoginLog"] = totalLogs,
            };
        }

        // coin and diamond operations: type 0 spends num (op_code -1 when short, -2 when the skin is already owned; a plain
        // spend such as a revive that falls short is an error), 1 adds (a video's diamonds count against videosPerDay), 2 only reads
        static JsonNode Balance(JsonObject r, string currency)
        {
            return WithUser(r, u =>
            {
                int type = Int(r["type"]), num = Math.Max(0, Int(r["num"])), op = 0, operate = Int(r["operateType"]);
                JsonObject business = ParseContent(Str(r["business"]));
                int skinId = Int(business["skinId"], -1);
                string pid = Str(business["pid"]);
                JsonArray skins = (JsonArray)u["skins"];
                bool video = currency == "diamond" && type == 1 && business.Count == 0 && operate == 1001;
                if (video && VideosLeft(u) <= 0) op = -1;
                else if (type == 0 && skinId >= 0 && skins.Any(x => Int(x) == skinId)) op = -2;
                else if (type == 0 && Int(u[currency]) < num && skinId < 0 && pid.Length == 0) return Error(-3, "not enough " + currency);
                else if (type == 0 && Int(u[currency]) < num) op = -1;
                else if (type == 0)
                {
                    u[currency] = Int(u[currency]) - num;
                    if (skinId >= 0) skins.Add(skinId);
                    if (pid.Length > 0) u["coin"] = Int(u["coin"]) + Int((Settings["coinPacks"] as JsonObject)?[pid], num * Int(Settings["coinsPerDiamond"]));
                }
                else if (type == 1)
                {
                    u[currency] = Int(u[currency]) + num;
                    if (video) u["videosUsed"] = Int(u["videosUsed"]) + 1;
                }
                JsonObject data = new JsonObject
                {
                    ["coin"] = Int(u["coin"]), ["diamond"] = Int(u["diamond"]), ["op_code"] = op, ["operateType"] = operate, ["pid"] = pid, ["utc"] = Now(),
                };
                if (skinId >= 0) data["skinId"] = skinId;
                return new JsonObject { ["code"] = 0, ["data"] = data };
            });
        }

        static int VideosLeft(JsonObject u)
        {
            long day = Now() / 86400000;
            if (Int(u["videoDay"]) != day) { u["videoDay"] = day; u["videosUsed"] = 0; }
            return Math.Max(0, Int(Settings["videosPerDay"]) - Int(u["videosUsed"]));
        }

        // type 1 = the common card, 2 = the advanced card; a card's reward is given once per refresh of its remain flag
        static JsonNode WeekCardReward(JsonObject r)
        {
            return WithUser(r, u =>
            {
                int type = Int(r["type"], 1);
                string card = type == 2 ? "advance" : "common";
                if (Int(u[card]) <= 0 && Int(u["perpetual"]) <= 0) return Error(-1, "no week card held");
                if (Int(u[card + "Remain"], -1) == 1) return Error(-2, "week card reward already taken");
                u[card + "Remain"] = 1;
                u["diamond"] = Int(u["diamond"]) + Int(Settings["weekCardDiamonds"]);
                return new JsonObject { ["code"] = 0, ["data"] = new JsonObject { ["diamond"] = Int(u["diamond"]), ["type"] = type } };
            });
        }

        static JsonNode NoticeReward(JsonObject r)
        {
            return WithUser(r, u =>
            {
                string act = Str(r["actBussId"]);
                JsonObject reward = (Settings["noticeRewards"] as JsonObject)?[act] as JsonObject;
                JsonArray taken = u["noticesTaken"] as JsonArray ?? (JsonArray)(u["noticesTaken"] = new JsonArray());
                // 501 = no such award (expired); 500 = taken, 502 = not taken yet (type 2 asks the state, 1 claims),
                // both with the award id as message.
                if (reward == null) return Error(501, "no reward for notice " + act);
                if (taken.Any(x => Str(x) == act)) return Error(500, act);
                if (Int(r["type"], 1) == 2) return Error(502, act);
                taken.Add(act);
                u["coin"] = Int(u["coin"]) + Int(reward["coin"]);
                u["diamond"] = Int(u["diamond"]) + Int(reward["diamond"]);
                return new JsonObject
                {
                    ["code"] = 0,
                    ["data"] = new JsonObject { ["coin"] = Int(reward["coin"]), ["diamond"] = Int(reward["diamond"]), ["actBussId"] = Int(r["actBussId"]), ["tabId"] = Int(r["tabId"]) },
                };
            });
        }

        static JsonObject SeasonReward(JsonObject r)
        {
            JsonObject u = User(r);
            if (u == null) return Error(-101, "unknown user");
            JsonObject reward = Settings["seasonReward"] as JsonObject;
            if (reward == null || Str(u["seasonTaken"]) == Str(reward["season"])) return Error(-1, "no season reward to take");
            u["seasonTaken"] = Str(reward["season"]);
            u["coin"] = Int(u["coin"]) + Int(reward["coin"]);
            u["diamond"] = Int(u["diamond"]) + Int(reward["diamond"]);
            // the client reads the coin and diamond totals
            return new JsonObject
            {
                ["code"] = 0,
                ["data"] = new JsonObject { ["coin"] = Int(u["coin"]), ["diamond"] = Int(u["diamond"]), ["skin"] = Str(reward["skin"]), ["score"] = Int(u["qualifyingScore"]) },
            };
        }

        // ---- teams: the room team (15-17), the 5v5 team (30-36) and the ranked team (91-94) ----
        static JsonObject Member(JsonObject u, JsonObject r)
        {
            string nick = Str(r["nickname"]);
            if (nick.Length == 0) nick = Str(r["nickName"]);
            if (nick.Length == 0) nick = Str(u["nickName"]);
            return new JsonObject { ["userId"] = Int(u["userId"]), ["skinId"] = Int(r["skinId"], Int(u["skinId"])), ["nick"] = nick };
        }

        static JsonObject FindTeam(JsonObject u, string kind)
        {
            return teams.Values.FirstOrDefault(t => Str(t["kind"]) == kind && Int(t["state"]) != 4 && Int(t["state"]) != 5 && Int(t["state"]) != 6 &&
                ((JsonArray)t["members"]).Any(m => Int(m["userId"]) == Int(u["userId"])));
        }

        static JsonObject NewTeam(JsonObject u, JsonObject r, string kind)
        {
            string id = (kind == "room" ? "G" : kind == "5v5" ? "T" : "Q") + (nextId++);
            JsonObject t = new JsonObject
            {
                ["kind"] = kind, ["teamId"] = id, ["leaderUserId"] = Int(u["userId"]), ["state"] = 0, ["createTime"] = Now(),
                ["roomType"] = Int(r["roomType"]), ["members"] = new JsonArray(Member(u, r)),
            };
            teams[id] = t;
            return t;
        }

        static void Leave(JsonObject t, int userId)
        {
            JsonArray members = (JsonArray)t["members"];
            JsonNode m = members.FirstOrDefault(x => Int(x["userId"]) == userId);
            if (m != null) members.Remove(m);
            if (members.Count == 0) { t["state"] = 6; teams.Remove(Str(t["teamId"])); }
            else if (Int(t["leaderUserId"]) == userId) t["leaderUserId"] = Int(members[0]["userId"]);
        }

        static JsonArray MemberModels(JsonObject t)
        {
            JsonArray list = new JsonArray();
            int i = 0;
            foreach (JsonNode m in (JsonArray)t["members"])
            {
                int uid = Int(m["userId"]);
                list.Add(new JsonObject
                {
                    ["userId"] = uid, ["skinId"] = Int(m["skinId"]), ["nick"] = Str(m["nick"]), ["eid"] = i + 1, ["index"] = i++,
                    ["leader"] = uid == Int(t["leaderUserId"]) ? 2 : 1,
                });
            }
            return list;
        }

        static JsonObject TeamJson(JsonObject t)
        {
            JsonObject d = new JsonObject
            {
                [Str(t["kind"]) == "room" ? "groupId" : "teamId"] = Str(t["teamId"]), ["createTime"] = t["createTime"].GetValue<long>(),
                ["leaderUserId"] = Int(t["leaderUserId"]), ["number"] = ((JsonArray)t["members"]).Count, ["state"] = Int(t["state"]),
                ["roomType"] = Int(t["roomType"]), ["updateTime"] = Now(), ["members"] = MemberModels(t).ToJsonString(json),
            };
            return new JsonObject { ["code"] = 0, ["data"] = d };
        }

        static JsonNode RoomTeam(JsonObject r)
        {
            return WithUser(r, u =>
            {
                if (Str(r["groupId"]).Length == 0) return TeamJson(FindTeam(u, "room") ?? NewTeam(u, r, "room"));
                return WithTeam(r, t => Int(t["state"]) == 2 && t["room"] != null ? Copy(t["room"]) : TeamJson(t));
            });
        }

        // opType 1 join, 2 kick (kickUid), 3 quit (the leader's quit dissolves the team: state 4, which only the members' polls still see)
        static JsonNode RoomTeamOp(JsonObject r)
        {
            return WithUser(r, u => WithTeam(r, t =>
            {
                int op = Int(r["opType"]), uid = Int(u["userId"]);
                JsonArray members = (JsonArray)t["members"];
                if (Int(t["state"]) == 4) return Error(-22, "unknown team " + Str(t["teamId"]));
                if (op == 1)
                {
                    if (members.Count >= 3 && !members.Any(m => Int(m["userId"]) == uid)) return Error(-24, "team full");
                    if (!members.Any(m => Int(m["userId"]) == uid)) members.Add(Member(u, r));
                    if (members.Count >= 2) t["state"] = 1;
                    return TeamJson(t);
                }
                if (op == 2)
                {
                    if (Int(t["leaderUserId"]) != uid) return Error(-13, "only the leader kicks");
                    Leave(t, Int(r["kickUid"]));
                    if (members.Count < 2) t["state"] = 0;
                    return TeamJson(t);
                }
                if (Int(t["leaderUserId"]) == uid) t["state"] = 4;
                else Leave(t, uid);
                return true;
            }, -22));
        }

        static JsonNode RoomTeamStart(JsonObject r)
        {
            return WithUser(r, u => WithTeam(r, t =>
            {
                if (Int(t["state"]) == 4) return Error(-203, "unknown team " + Str(t["teamId"]));
                if (Int(t["leaderUserId"]) != Int(u["userId"])) return Error(-13, "only the leader starts");
                JsonObject room = Room(((JsonArray)t["members"]).Select(m => (JsonObject)m).ToList(), 12);
                t["state"] = 2;
                room["data"]["state"] = 2;
                t["room"] = Copy(room);
                return room;
            }));
        }

        // a 5v5 join makes the two players recent mates: each keeps the other first in its list (at most 10)
        static void Mates(JsonObject u, int other)
        {
            JsonObject o;
            if (!users.TryGetValue(other, out o) || o == u) return;
            foreach (JsonObject x in new[] { u, o })
            {
                int id = Int((x == u ? o : u)["userId"]);
                JsonArray list = x["mates"] as JsonArray ?? (JsonArray)(x["mates"] = new JsonArray());
                foreach (JsonNode n in list.Where(n => Int(n) == id).ToList()) list.Remove(n);
                list.Insert(0, id);
                while (list.Count > 10) list.RemoveAt(10);
            }
        }

        // the 5v5 team: opType 1 join, 2 kick (kickUid), 3 quit
        static JsonNode TeamOp(JsonObject r)
        {
            return WithUser(r, u => WithTeam(r, t =>
            {
                int op = Int(r["opType"]), uid = Int(u["userId"]);
                JsonArray members = (JsonArray)t["members"];
                if (op == 1)
                {
                    if (Int(t["state"]) == 5 || Int(t["state"]) == 6) return TeamJson(t);
                    if (members.Count >= 5 && !members.Any(m => Int(m["userId"]) == uid)) return Error(-24, "team full");
                    if (!members.Any(m => Int(m["userId"]) == uid)) { foreach (JsonNode m in members) Mates(u, Int(m["userId"])); members.Add(Member(u, r)); }
                    return TeamJson(t);
                }
                if (op == 2)
                {
                    if (Int(t["leaderUserId"]) != uid) return Error(-13, "only the leader kicks");
                    Leave(t, Int(r["kickUid"]));
                    return true;
                }
                Leave(t, uid);
                return true;
            }, -22));
        }

        static JsonObject PairJson(JsonObject t)
        {
            JsonArray members = MemberModels(t);
            JsonObject item = new JsonObject
            {
                ["teamId"] = Str(t["teamId"]), ["createTime"] = t["createTime"].GetValue<long>(), ["leaderUserId"] = Int(t["leaderUserId"]),
                ["number"] = members.Count, ["state"] = Int(t["state"]), ["teamMembers"] = members,
            };
            return new JsonObject
            {
                ["code"] = 0,
                ["data"] = new JsonObject
                {
                    ["playerCount"] = members.Count, ["tid"] = Int(t["polls"]), ["ttid"] = Int(t["polls"]), ["state"] = Int(t["state"]),
                    ["countDownTime"] = Now() + 3000, ["wariDiffTime"] = 3, ["dataList"] = new JsonArray(item),
                },
            };
        }

        // a pairing team moves on each poll: pairing (1) -> countdown (3) after pollsToMatch polls -> in game (5) with its room
        static JsonNode PairPoll(JsonObject r)
        {
            return WithTeam(r, t =>
            {
                int state = Int(t["state"]), polls = Int(t["polls"]) + 1, need = Int(Settings["pollsToMatch"]);
                t["polls"] = polls;
                if ((state == 1 || state == 2) && polls >= need) t["state"] = state = 3;
                else if (state == 3 && polls >= 2 * need) t["state"] = state = 5;
                if (state != 5) return PairJson(t);
                if (t["room"] == null) t["room"] = Room(((JsonArray)t["members"]).Select(m => (JsonObject)m).ToList(), 2);
                JsonObject room = (JsonObject)Copy(t["room"]);
                room["data"]["state"] = 5;
                return room;
            });
        }

        static JsonObject QualifyingTeamJson(JsonObject t, JsonObject u)
        {
            JsonArray members = new JsonArray(((JsonArray)t["members"]).Select(m => (JsonNode)new JsonObject
            {
                ["userId"] = Int(m["userId"]), ["nickName"] = Str(m["nick"]), ["skinId"] = Int(m["skinId"]), ["status"] = 0, ["inviteId"] = 0,
            }).ToArray());
            return new JsonObject
            {
                ["code"] = 0,
                ["data"] = new JsonObject
                {
                    ["teamId"] = Str(t["teamId"]), ["state"] = Int(t["state"]), ["number"] = members.Count, ["leaderUserId"] = Int(t["leaderUserId"]),
                    ["roomType"] = Int(t["roomType"]), ["members"] = members, ["score"] = Int(u["qualifyingScore"]),
                },
            };
        }

        // ranked status: 0 create team, 1 matching members, 3 countdown, 5 in game (with the room)
        static JsonNode RankedPoll(JsonObject r)
        {
            JsonObject t;
            if (!teams.TryGetValue(Str(r["teamId"]), out t))
                return new JsonObject { ["code"] = 0, ["data"] = new JsonObject { ["status"] = 0, ["playerCount"] = 0, ["dataList"] = new JsonArray() } };
            int state = Int(t["state"]), polls = Int(t["polls"]) + 1, need = Int(Settings["pollsToMatch"]);
            t["polls"] = polls;
            if (state == 1 && polls >= need) t["state"] = state = 3;
            else if (state == 3 && polls >= 2 * need) t["state"] = state = 5;
            JsonArray members = new JsonArray(((JsonArray)t["members"]).Select(m => (JsonNode)new JsonObject
            {
                ["userId"] = Int(m["userId"]), ["nickName"] = Str(m["nick"]), ["skinId"] = Int(m["skinId"]), ["status"] = state, ["inviteId"] = 0,
            }).ToArray());
            JsonObject data;
            // the match room is made when the countdown begins; its players then have a match to settle
            if ((state == 3 || state == 5) && t["room"] == null)
            {
                t["room"] = Room(((JsonArray)t["members"]).Select(m => (JsonObject)m).ToList(), 3);
                foreach (JsonNode m in (JsonArray)t["members"]) if (users.TryGetValue(Int(m["userId"]), out JsonObject mu)) mu["rankedRoom"] = Int(t["room"]["data"]["room"]["roomId"]);
            }
            data = state == 5 ? (JsonObject)Copy(t["room"]["data"]) : new JsonObject();
            data["status"] = state;
            data["playerCount"] = members.Count;
            data["waitDiffTime"] = Math.Max(0, 2 * need - polls);
            data["operatorType"] = 0;
            data["dataList"] = new JsonArray(new JsonObject
            {
                ["leaderUserId"] = Int(t["leaderUserId"]), ["number"] = members.Count, ["roomId"] = Int(t["room"]?["data"]?["room"]?["roomId"]),
                ["roomType"] = Int(t["roomType"]), ["roomMapId"] = Int(Settings["mapId"]), ["status"] = state, ["teamId"] = Str(t["teamId"]), ["teamMembers"] = members,
            });
            return new JsonObject { ["code"] = 0, ["data"] = data };
        }

        // battle royale: each poll of a queued player counts; after pollsToMatch polls the queue's players get a room (state 3)
        static JsonNode Royale(JsonObject r)
        {
            return WithUser(r, u =>
            {
                int uid = Int(u["userId"]);
                JsonObject entry;
                if (!royaleQueue.TryGetValue(uid, out entry)) royaleQueue[uid] = entry = new JsonObject { ["member"] = Member(u, r), ["polls"] = 0 };
                int polls = Int(entry["polls"]) + 1;
                entry["polls"] = polls;
                if (entry["room"] != null || polls > Int(Settings["pollsToMatch"]))
                {
                    if (entry["room"] == null)
                    {
                        JsonObject room = Room(royaleQueue.Values.Select(e => (JsonObject)e["member"]).ToList(), 10);
                        foreach (JsonObject e in royaleQueue.Values) e["room"] = Copy(room);
                    }
                    royaleQueue.Remove(uid);
                    JsonObject reply = (JsonObject)Copy(entry["room"]);
                    reply["data"]["state"] = 3;
                    return reply;
                }
                int i = 0;
                JsonArray team = new JsonArray(royaleQueue.Values.Select(e => (JsonNode)new JsonObject
                {
                    ["userId"] = Int(e["member"]["userId"]), ["nickName"] = Str(e["member"]["nick"]), ["skinId"] = Int(e["member"]["skinId"]), ["index"] = i++,
                }).ToArray());
                return new JsonObject { ["code"] = 0, ["data"] = new JsonObject { ["state"] = polls == 1 ? 0 : 1, ["team"] = team } };
            });
        }

        // a match room for the given players in a mode (EModeType's number): what the client reads before it opens the
        // battle socket at SocketUrl; the battle side keeps it
        static JsonObject Room(List<JsonObject> players, int mode)
        {
            long now = Now();
            int roomId = nextId++;
            JsonObject entities = new JsonObject();
            for (int i = 0; i < players.Count; i++) entities["1." + (i + 1)] = Entity(i + 1, Int(players[i]["userId"]), Str(players[i]["nick"]), Int(players[i]["skinId"]), i);
            JsonObject data = new JsonObject
            {
                ["websocketUrl"] = SocketUrl, ["enterRoomTime"] = now,
                ["room"] = new JsonObject
                {
                    ["roomId"] = roomId, ["state"] = 0, ["aliveNumber"] = players.Count, ["level"] = 1, ["number"] = players.Count,
                    ["createTime"] = now, ["beginTime"] = now, ["roomMap"] = Int(Settings["mapId"]),
                },
                ["entities"] = entities,
            };
            if (mode == 2 || mode == 3 || mode == 11 || mode == 12) data["roomOpenTime"] = Int(Settings["battleSeconds"]);
            if (mode == 10) { data["toxicSmog"] = Copy(Settings["toxicSmog"]); data["gameStartTime"] = now; }
            if (Settings["roomNet"] is JsonObject net) foreach (KeyValuePair<string, JsonNode> kv in net) data[kv.Key] = Copy(kv.Value);
            Battle.Open(roomId, mode, data);
            return new JsonObject { ["code"] = 0, ["data"] = Copy(data) };
        }

        // one hero of a room as the pair data lists it, its start a little to the right of the one before
        public static JsonObject Entity(long eid, int userId, string nick, int skinId, int i)
        {
            return new JsonObject
            {
                ["eid"] = eid,
                ["hattr"] = new JsonObject
                {
                    ["hp"] = 100, ["dhp"] = 0, ["uid"] = userId, ["name"] = Uri.EscapeDataString(nick), ["lev"] = 1, ["exp"] = 0,
                    ["max"] = 100, ["move"] = 0, ["etime"] = Now(), ["skinId"] = skinId,
                },
                ["loc"] = new JsonObject { ["x"] = 1000 + 300 * i, ["y"] = 1000 },
            };
        }
    }
}
