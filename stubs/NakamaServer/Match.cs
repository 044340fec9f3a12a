// Stand-in for the game's authoritative Nakama match handler: seats, lobby, robots and turn
// timeouts; moves are applied with the game's own rules (LudoServer from src/).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace NakamaStandIn
{
    class Match
    {
        public string Id, Code, Host;
        public int Type;
        public int[] Seats;
        public readonly Account[] Seated = new Account[4];
        public readonly List<Conn> Presences = new List<Conn>();
        public LudoServer Ludo;
        public DateTime StartAt, NextAct;
        public bool AutoTurn;
        public MatchData Board => Ludo?.data;
        public bool Started => Ludo != null;
        public int? SeatOf(string userId) => Array.FindIndex(Seated, a => a?.Id == userId) is int i && i >= 0 ? i : null;
        public int FreeSeat() => Seats.FirstOrDefault(s => Seated[s] == null, -1);
    }

    // Op codes as MultiplayerManager.OpCode.
    enum Op { START = 1, UPDATE = 2, Message = 3, MOVE = 4, CUSTOM = 6, Leave = 7, ReJoin = 8, Start_Match_WithOutRobot = 9, LobyUpdate = 10 }

    partial class Game
    {
        readonly Dictionary<string, Match> matches = new Dictionary<string, Match>();
        // Entry cost and prize of match types a, b, c, as the MainMenu scene's FindMatchBtns give them; rooms are free.
        static readonly (int cost, int prize)[] Stakes = { (100, 180), (100, 350), (2000, 7000) };

        Match NewMatch(int type, string host)
        {
            var m = new Match { Id = Guid.NewGuid() + ".nakama", Type = type, Host = host, Seats = type == 0 ? new[] { 0, 2 } : new[] { 0, 1, 2, 3 } };
            if (host != null)
                do m.Code = RandomNumberGenerator.GetInt32(10000, 100000).ToString(); while (matches.Values.Any(x => x.Code == m.Code));
            return matches[m.Id] = m;
        }

        Match FindMatch(Account a, int type)
        {
            type = Math.Clamp(type, 0, 2);
            var open = matches.Values.Where(m => m.Code == null && m.Type == type && !m.Started).ToList();
            return open.FirstOrDefault(m => m.SeatOf(a.Id) != null) ?? open.FirstOrDefault(m => m.FreeSeat() >= 0) ?? NewMatch(type, null);
        }

        public void Join(Conn c, string id, JsonObject answer)
        {
            lock (Lock)
            {
                if (id == null || !matches.TryGetValue(id, out var m)) throw new RealtimeError(4, "Match not found");
                if (m.SeatOf(c.Account.Id) == null)
                {
                    if (m.Started || m.FreeSeat() < 0) throw new RealtimeError(5, "Match join rejected");
                    m.Seated[m.FreeSeat()] = c.Account;
                }
                if (!m.Presences.Contains(c)) m.Presences.Add(c);
                answer["match"] = new JsonObject
                {
                    ["match_id"] = m.Id, ["authoritative"] = true, ["label"] = m.Code == null ? "abc"[m.Type].ToString() : "room",
                    ["size"] = m.Presences.Count, ["self"] = c.Presence(), ["presences"] = new JsonArray(m.Presences.Select(p => (JsonNode)p.Presence()).ToArray())
                };
                c.Send(answer);
                if (m.Started) return;
                if (m.Code != null) Lobby(m);
                else if (m.StartAt == default) m.StartAt = DateTime.UtcNow.AddSeconds(5);
                if (m.Code == null && m.FreeSeat() < 0) m.StartAt = DateTime.UtcNow.AddSeconds(0.5);
            }
        }

        public void Leave(Conn c, string id)
        {
            lock (Lock)
                if (id != null && matches.TryGetValue(id, out var m)) Remove(m, c);
        }

        public void Disconnected(Conn c)
        {
            lock (Lock)
                foreach (var m in matches.Values.Where(m => m.Presences.Contains(c)).ToList()) Remove(m, c);
        }

        void Remove(Match m, Conn c)
        {
            m.Presences.Remove(c);
            if (!m.Started && m.SeatOf(c.Account.Id) is int s) Unseat(m, s);
            else if (m.Started && m.Presences.Count == 0 && (m.Board.winnerIndex >= 0 || !HumansPlaying(m))) matches.Remove(m.Id);
        }

        void Unseat(Match m, int seat)
        {
            m.Seated[seat] = null;
            if (m.Seated.All(a => a == null)) matches.Remove(m.Id);
            else if (m.Code != null) Lobby(m);
        }

        static bool HumansPlaying(Match m) => m.Board.match_players.Any(p => p.type == MatchData.PlayerType.active);

        public void Data(Conn c, string id, long op, string data)
        {
            lock (Lock)
            {
                if (id == null || !matches.TryGetValue(id, out var m) || !m.Presences.Contains(c) || !(m.SeatOf(c.Account.Id) is int seat))
                    throw new RealtimeError(4, "Match not found");
                var d = m.Board;
                switch ((Op)op)
                {
                    case Op.MOVE when m.Started && d.winnerIndex < 0:
                        var mm = JsonSerializer.Deserialize<MoveMessage>(data, StandInServer.Json);
                        bool rolling = d.match_state == MatchData.MatchState.rolling;
                        if (mm.playerIndex == seat && seat == d.turn && mm.diceIndex < d.dice.Count && mm.selectedIndex < 4 &&
                            (rolling ? mm.selectedIndex == -1 && mm.diceIndex == d.diceIndex + 1 : mm.selectedIndex >= 0 && mm.diceIndex == d.diceIndex))
                            Apply(m, mm);
                        break;
                    case Op.Message:
                        Send(m, Op.Message, data, c);
                        break;
                    case Op.Leave when m.Started:
                        if (d.match_players[seat].type == MatchData.PlayerType.active) d.match_players[seat].type = MatchData.PlayerType.offline;
                        Send(m, Op.Leave, BoardJson(m), c);
                        break;
                    case Op.Leave:
                        Unseat(m, seat);
                        break;
                    case Op.ReJoin when m.Started:
                        if (d.match_players[seat].type == MatchData.PlayerType.offline) d.match_players[seat].type = MatchData.PlayerType.active;
                        Send(c, m, Op.ReJoin, BoardJson(m));
                        break;
                    case Op.CUSTOM when m.Started:
                        var custom = JsonSerializer.Deserialize<MatchData>(data, StandInServer.Json);
                        for (int i = 0; i < 4; i++) custom.match_players[i].player_id = d.match_players[i].player_id;
                        m.Ludo.data = custom;
                        Changed(m, -1);
                        break;
                    case Op.Start_Match_WithOutRobot when m.Code != null && !m.Started && c.Account.Id == m.Host:
                        Start(m, false);
                        break;
                }
            }
        }

        void Start(Match m, bool robots)
        {
            var d = new MatchData();
            foreach (int s in m.Seats)
            {
                var p = d.match_players[s];
                var a = m.Seated[s];
                if (a != null)
                {
                    p.type = MatchData.PlayerType.active;
                    p.player_id = a.Id;
                    p.player_name = a.DisplayName;
                    (p.pieceSkin_ring, p.pieceSkin_middle, p.diceSkin) = (a.Ring, a.Middle, a.Dice);
                    if (m.Code == null) a.Coins -= Stakes[m.Type].cost;
                }
                else if (robots)
                {
                    p.type = MatchData.PlayerType.robot;
                    p.player_name = "ربات";
                    (p.pieceSkin_ring, p.pieceSkin_middle, p.diceSkin) = (1, -1, 1);
                }
            }
            d.turn = Array.FindIndex(d.match_players, p => p.type != MatchData.PlayerType.empty_user);
            m.Ludo = new LudoServer { data = d };
            d.dice.AddRange(m.Ludo.RollDice(3));
            d.turnTime = Now + 20;
            m.NextAct = DateTime.UtcNow.AddSeconds(3);
            Send(m, Op.START, BoardJson(m));
        }

        bool Apply(Match m, MoveMessage mm)
        {
            string before = JsonSerializer.Serialize(m.Board, StandInServer.Json);
            int turn = m.Board.turn;
            m.Ludo.Calcualte(mm);
            if (JsonSerializer.Serialize(m.Board, StandInServer.Json) == before) return false;
            Changed(m, turn);
            return true;
        }

        void Changed(Match m, int turnBefore)
        {
            var d = m.Board;
            d.turnTime = Now + 20;
            if (d.turn != turnBefore) m.AutoTurn = false;
            m.NextAct = DateTime.UtcNow.AddSeconds(1);
            Send(m, Op.UPDATE, BoardJson(m));
            if (d.winnerIndex < 0) return;
            for (int s = 0; s < 4; s++)
            {
                var a = m.Seated[s];
                if (a == null || d.match_players[s].player_id != a.Id || d.match_players[s].type == MatchData.PlayerType.robot) continue;
                a.Matches++;
                if (s != d.winnerIndex) continue;
                a.Wins.Add(DateTime.UtcNow);
                if (m.Code == null) a.Coins += Stakes[m.Type].prize;
            }
        }

        void Tick()
        {
            lock (Lock)
                foreach (var m in matches.Values.ToList())
                {
                    try { Act(m); }
                    catch (Exception e) { Console.WriteLine("match " + m.Id + ": " + e.Message); m.NextAct = DateTime.UtcNow.AddSeconds(1); }
                }
        }

        void Act(Match m)
        {
            var now = DateTime.UtcNow;
            if (!m.Started)
            {
                if (m.Code == null && m.StartAt != default && now >= m.StartAt) Start(m, true);
                return;
            }
            var d = m.Board;
            if (d.winnerIndex >= 0 || now < m.NextAct) return;
            if (!HumansPlaying(m))
            {
                matches.Remove(m.Id);
                return;
            }
            if (d.match_players[d.turn].type == MatchData.PlayerType.active && !m.AutoTurn)
            {
                if (Now <= d.turnTime) return;
                m.AutoTurn = true;
            }
            var mm = new MoveMessage { playerIndex = d.turn, diceIndex = d.diceIndex, selectedIndex = -1 };
            if (d.match_state == MatchData.MatchState.rolling && ++mm.diceIndex >= d.dice.Count) d.dice.AddRange(m.Ludo.RollDice(1));
            else if (d.match_state == MatchData.MatchState.selecting)
                mm.selectedIndex = Enumerable.Range(0, 4).FirstOrDefault(i => m.Ludo.AbleToMove(d.dice[d.diceIndex], d.turn, i), -1);
            if (!Apply(m, mm)) m.NextAct = now.AddSeconds(1);
        }

        static string BoardJson(Match m) => JsonSerializer.Serialize(new { board = m.Board }, StandInServer.Json);

        void Lobby(Match m)
        {
            var names = m.Seated.Where(a => a != null).Select(a => a.DisplayName).ToArray();
            Send(m, Op.LobyUpdate, JsonSerializer.Serialize(new LobbyData { presences_count = names.Length, presences_names = names }, StandInServer.Json));
        }

        void Send(Match m, Op op, string data, Conn from = null)
        {
            foreach (var c in m.Presences)
                if (c != from) Send(c, m, op, data, from);
        }

        static void Send(Conn to, Match m, Op op, string data, Conn from = null)
        {
            var md = new JsonObject
            {
                ["match_id"] = m.Id, ["op_code"] = ((int)op).ToString(), ["data"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(data)), ["reliable"] = true
            };
            if (from != null) md["presence"] = from.Presence();
            to.Send(new JsonObject { ["match_data"] = md });
        }
    }
}
