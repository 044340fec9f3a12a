// Stand-in for the game's Nakama server module: accounts, sessions, wallet, shop, inventory,
// daily reward, news, leaderboards and the match-making RPCs. State in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace NakamaStandIn
{
    class Account
    {
        public string Id, Username, DisplayName;
        public long Created;
        public int Coins = 1000, Ring = 1, Middle = 1, Dice = 1, Matches;
        public HashSet<(int type, int id)> Owned = new HashSet<(int, int)> { (2, 1), (3, 1), (1, 1) };
        public List<DateTime> Wins = new List<DateTime>();
        public DateTime LastReward;
    }

    partial class Game : IDisposable
    {
        // Item types as NakamaShopManager.ItemType: Dice = 1, PieceRing = 2, PieceMiddle = 3.
        static readonly (int type, int id, string name)[] Shop = Enumerable.Range(1, 4).Select(i => (2, i, "ring#" + i))
            .Concat(Enumerable.Range(1, 4).Select(i => (3, i, "middle#" + i)))
            .Concat(Enumerable.Range(1, 3).Select(i => (1, i, "dice#" + i))).ToArray();
        static int Price(int id) => id == 1 ? 0 : 150;

        internal readonly object Lock = new object();
        readonly Dictionary<string, Account> logins = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        readonly System.Threading.Timer ticker;

        public Game() { ticker = new System.Threading.Timer(_ => Tick(), null, 250, 250); }

        public void Dispose() => ticker.Dispose();

        static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        public Account Login(string key, bool create, string username, out bool created)
        {
            lock (Lock)
            {
                created = false;
                if (logins.TryGetValue(key, out var acc) || !create) return acc;
                // A given username is not checked against other accounts, unlike Nakama, which
                // refuses a username already in use.
                username = string.IsNullOrEmpty(username) ? "user" + RandomNumberGenerator.GetInt32(100000, 999999) : username;
                acc = new Account { Id = Guid.NewGuid().ToString(), Username = username, DisplayName = username, Created = Now };
                created = true;
                return logins[key] = acc;
            }
        }

        public string Token(Account acc, int seconds)
        {
            var payload = new JsonObject
            {
                ["tid"] = Guid.NewGuid().ToString(), ["uid"] = acc.Id, ["usn"] = acc.Username,
                ["vrs"] = new JsonObject(), ["exp"] = Now + seconds, ["iat"] = Now
            };
            // The third segment is random bytes, unlike Nakama, which signs the header and payload
            // with HS256, so this token carries no real signature.
            string token = B64("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + B64(payload.ToJsonString()) + "." +
                           B64(Convert.ToHexString(RandomNumberGenerator.GetBytes(16)));
            lock (Lock) tokens[token] = acc;
            return token;
        }

        public Account Session(string token)
        {
            // The token is found by lookup alone and its exp claim is never checked, unlike
            // Nakama, which rejects an expired session token.
            lock (Lock) return token != null && tokens.TryGetValue(token, out var acc) ? acc : null;
        }

        static string Result(bool success, string message, object data) =>
            JsonSerializer.Serialize(new { success, message, data }, StandInServer.Json);
        static string Ok(object data) => Result(true, "", data);
        static string Fail(string message) => Result(false, message, null);

        public string Rpc(Account a, string id, JsonObject req)
        {
            lock (Lock)
            {
                switch (id)
                {
                    case "get_user": return Ok(User(a));
                    case "get_wallet": return Ok(new { coins = a.Coins });
                    case "get_shop_data": return Ok(Shop.Select(s => new { s.id, s.name, price = Price(s.id), s.type }));
                    case "get_inventory": return Ok(a.Owned.Select(o => new { o.id, o.type }));
                    case "buy_item": return Buy(a, req["items"] as JsonArray ?? new JsonArray());
                    case "equip_item": return Equip(a, (int?)req["id"] ?? 0, (int?)req["type"] ?? 0);
                    case "daily_reward":
                        if (a.LastReward >= DateTime.UtcNow.Date) return Result(true, "already received today", new { coinsReceived = 0 });
                        a.LastReward = DateTime.UtcNow;
                        a.Coins += 100;
                        return Ok(new { coinsReceived = 100 });
                    case "get_news": return Ok(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "news.json"))));
                    case "get_weekly_records":
                        var monday = DateTime.UtcNow.Date.AddDays(-(((int)DateTime.UtcNow.DayOfWeek + 6) % 7));
                        return Ok(Leaderboard(a, x => x.Wins.Count(w => w >= monday), (int)(monday.AddDays(7) - DateTime.UtcNow).TotalSeconds));
                    case "get_global_records": return Ok(Leaderboard(a, x => x.Wins.Count, 0));
                    case "update_display_name":
                        string name = ((string)req["displayName"] ?? "").Trim();
                        if (name.Length < 3 || name.Length > 20) return Fail("display name must be 3 to 20 characters");
                        a.DisplayName = name;
                        return Ok(name);
                    case "verify_payment": return Fail("the stand-in store verifies no purchase");
                    case "get_last_match":
                        var last = matches.Values.FirstOrDefault(m => m.Started && m.Board.winnerIndex < 0 && m.SeatOf(a.Id) is int s &&
                                                                     m.Board.match_players[s].type != MatchData.PlayerType.offline);
                        return last == null ? Fail("no unfinished match") : Ok(new { matchId = last.Id });
                    case "find_match": return Ok(new { matchIds = new[] { FindMatch(a, (int?)req["type"] ?? 0).Id } });
                    case "create_room":
                        var room = NewMatch(-1, a.Id);
                        return Ok(new { roomId = room.Code, matchId = room.Id });
                    case "join_room":
                        string code = ((string)req["roomId"] ?? "").Trim();
                        var r = matches.Values.FirstOrDefault(m => m.Code != null && m.Code == code && !m.Started);
                        if (r == null || (r.SeatOf(a.Id) == null && r.FreeSeat() < 0)) return Fail("اتاقی با این کد پیدا نشد");
                        return Ok(new { roomId = r.Code, matchId = r.Id });
                    default: return null;
                }
            }
        }

        object User(Account a) => new
        {
            user = new
            {
                userId = a.Id, username = a.Username, displayName = a.DisplayName, avatarUrl = "", langTag = "en", timezone = "",
                location = "", online = true, edgeCount = 0, createTime = a.Created, updateTime = a.Created,
                metadata = new
                {
                    equipment = new[] { new { id = a.Ring, type = 2 }, new { id = a.Middle, type = 3 }, new { id = a.Dice, type = 1 } },
                    all_matches = a.Matches
                }
            },
            Wins = a.Wins.Count
        };

        string Buy(Account a, JsonArray items)
        {
            var wanted = new List<(int type, int id)>();
            foreach (var it in items)
            {
                var item = ((int?)it?["itemType"] ?? 0, (int?)it?["itemId"] ?? 0);
                if (!Shop.Any(s => s.type == item.Item1 && s.id == item.Item2)) return Fail("unknown item");
                if (!a.Owned.Contains(item) && !wanted.Contains(item)) wanted.Add(item);
            }
            int cost = wanted.Sum(w => Price(w.id));
            var bought = wanted.Select(w => new { itemType = w.type, itemId = w.id }).ToList();
            if (cost > a.Coins) return Ok(new { new_coin = a.Coins, result_type = 1, purchased_items = Array.Empty<object>() });
            a.Coins -= cost;
            a.Owned.UnionWith(wanted);
            return Ok(new { new_coin = a.Coins, result_type = 0, purchased_items = bought });
        }

        string Equip(Account a, int id, int type)
        {
            if (!a.Owned.Contains((type, id))) return Fail("item not owned");
            if (type == 1) a.Dice = id;
            else if (type == 2) a.Ring = id;
            else a.Middle = id;
            return Ok(new { id, type });
        }

        object Leaderboard(Account me, Func<Account, int> score, int endTime)
        {
            var rows = logins.Values.Distinct().OrderByDescending(score).ThenBy(x => x.Created).Select((x, i) => new
            {
                userId = x.Id, displayName = x.DisplayName, rank = i + 1, score = score(x), pieceMiddleSkin = x.Middle, pieceRingSkin = x.Ring
            }).ToList();
            return new { userBucketRecords = rows.Take(100), ownerBucketRecords = rows.Where(r => r.userId == me.Id), endTime };
        }
    }
}
