// Stand-in for the game's logic server: the real-time modes' requests. The scene queries answer
// from the role's stored scores and counts (DuelistQueryScene, DuelistQueryRankList,
// WorldBossQueryInfo, FreePvPQueryScene; DuelistQueryOpen and WorldBossQueryInfo tell the duel and
// the world boss closed outside the settings' DuelistHours and WorldBossHours); a mode's begin
// request (DuelistBeginFight, WorldBossBeginFight, FreePvPBeginFight) puts the role in the mode's
// queue (the duel's spends RefGeneral VigorDuelistAttackCost vigour), and the players queued
// together (or, for a duelist who waits alone, a stored role the server places as the opponent, or
// with none stored one of the arena's fighters) go
// into one fight on the fight server: each connected player gets EnterBattleFieldNotify with the
// fight server's address and its place and token. A boss challenge room's leader begins its fight
// (Boss2BeginFight): the room's members against the room's boss on the boss's map. When the fight
// is over its result is kept for the role until the client asks for it (GetFightResult). Guild war
// 5v5 (the war's fight stage, setting GuildWarStage 3): a member takes a slot of a squad
// (GuildFightPrepareJoin; its guild's members are told of each join, exit or kick and seated
// member's new team), and the two paired guilds' members in that squad go into one fight on
// the fight server's guild war path; its end is told to both guilds' members as the squad's result
// (GuildFightOverNotify).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        /// <summary>The roles waiting for a fight, by mode, in the order they asked.</summary>
        private readonly Dictionary<EDungeonType, List<PlayerStore.Role>> fightQueues = new Dictionary<EDungeonType, List<PlayerStore.Role>>();

        #region Duelist
        /// <summary>The roles of this server, best duelist score first (their place is the rank).</summary>
        private List<PlayerStore.Role> DuelistRanking()
        {
            List<PlayerStore.Role> roles = store.AllRoles(settings.ServerId);
            roles.Sort((a, b) => b.DuelistScore.CompareTo(a.DuelistScore));
            return roles;
        }

        [Serves(OutCodes.DuelistQueryScene)]
        private void DuelistQueryScene(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            DuelistQuerySceneOk ok = new DuelistQuerySceneOk();
            ok._my_rank = (ushort)(DuelistRanking().IndexOf(_c.Role) + 1);
            ok._duelist_coin = _c.Role.DuelistCoin;
            ok._duelist_score = (ushort)_c.Role.DuelistScore;
            ok._duelist_max_score = (ushort)_c.Role.DuelistMaxScore;
            _c.Reply(_p, InCodes.DuelistQuerySceneOk, ok);
        }

        [Serves(OutCodes.DuelistQueryRankList)]
        private void DuelistQueryRankList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = DuelistRanking();
            DuelistQueryRankListOk ok = new DuelistQueryRankListOk();
            ok._my_rank = (ushort)(ranking.IndexOf(_c.Role) + 1);
            ok._my_score = (ushort)_c.Role.DuelistScore;
            for (int i = 0; i < ranking.Count; i++)
            {
                ok._rank_infos.Add(new DuelistRankInfo { _rank = (ushort)(i + 1), _name = ranking[i].Name, _level = (ushort)ranking[i].Level, _icon = (byte)ModesIcon(ranking[i]), _score = (ushort)ranking[i].DuelistScore });
            }
            _c.Reply(_p, InCodes.DuelistQueryRankListOk, ok);
        }

        /// <summary>
        /// The open periods of a timed challenge's hours (the settings DuelistHours, WorldBossHours:
        /// "start,end|start,end;double reward hours", minutes of the day), as the challenge list reads them.
        /// </summary>
        private static List<int[]> ChallengePeriods(string _hours)
        {
            List<int[]> periods = new List<int[]>();
            foreach (string period in (_hours ?? string.Empty).Split(';')[0].Split('|', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] ends = period.Split(',');
                int start, end;
                if (ends.Length == 2 && int.TryParse(ends[0], out start) && int.TryParse(ends[1], out end))
                {
                    periods.Add(new[] { start * 60, end * 60 });
                }
            }
            return periods;
        }

        /// <summary>This machine's time of the day in seconds, as the client's challenge list takes it.</summary>
        private static int SecondOfDay()
        {
            return (int)DateTime.Now.TimeOfDay.TotalSeconds;
        }

        /// <summary>Whether a timed challenge is open now: inside one of its periods, the ends left out (ShortCutItemCtrl's rule).</summary>
        private static bool ChallengeOpen(string _hours)
        {
            int now = SecondOfDay();
            return ChallengePeriods(_hours).Exists(p => now > p[0] && now < p[1]);
        }

        /// <summary>The seconds until a timed challenge opens: 0 while it is open, else to the next period's start (tomorrow's first when today's are over).</summary>
        private static uint SecondsToOpen(string _hours)
        {
            if (ChallengeOpen(_hours))
            {
                return 0;
            }
            int now = SecondOfDay();
            int next = 24 * 3600;
            foreach (int[] p in ChallengePeriods(_hours))
            {
                next = Math.Min(next, p[0] > now ? p[0] - now : p[0] + 24 * 3600 - now);
            }
            return (uint)next;
        }

        /// <summary>The duelist is open within the setting DuelistHours; outside them the answer is OpNg (closed).</summary>
        [Serves(OutCodes.DuelistQueryOpen)]
        private void DuelistQueryOpen(LogicConnection _c, Packet _p)
        {
            _c.Reply(_p, _c.Role != null && ChallengeOpen(settings.DuelistHours) ? InCodes.OpOk : InCodes.OpNg, null);
        }

        /// <summary>
        /// A duel's begin queues the role and spends the attack's vigour (RefGeneral
        /// VigorDuelistAttackCost, the cost the duel window shows); with less vigour it is refused.
        /// </summary>
        [Serves(OutCodes.DuelistBeginFight)]
        private void DuelistBeginFight(LogicConnection _c, Packet _p)
        {
            uint cost = (uint)HeroConfig.GeneralInt("VigorDuelistAttackCost");
            if (_c.Role != null && _c.Role.Vigour < cost)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Queue(_c, _p, EDungeonType.Duelist, cost);
        }

        [Serves(OutCodes.DuelistCancelFight)]
        private void DuelistCancelFight(LogicConnection _c, Packet _p)
        {
            LeaveQueue(_c, _p, EDungeonType.Duelist);
        }
        #endregion

        #region World boss
        /// <summary>The fights of the day a role has had (the count starts again each day).</summary>
        private static int WorldBossFightsToday(PlayerStore.Role _role)
        {
            return _role.WorldBossDay == DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 ? _role.WorldBossFights : 0;
        }

        /// <summary>The roles that have fought the world boss, the most hurt first (their place is the rank).</summary>
        private List<PlayerStore.Role> WorldBossRanking()
        {
            List<PlayerStore.Role> ranking = store.AllRoles(settings.ServerId).FindAll(r => r.WorldBossDay > 0);
            ranking.Sort((a, b) => b.WorldBossHurt.CompareTo(a.WorldBossHurt));
            return ranking;
        }

        private static List<WorldBossRankInfo> WorldBossRankInfos(List<PlayerStore.Role> _ranking)
        {
            List<WorldBossRankInfo> infos = new List<WorldBossRankInfo>();
            for (int i = 0; i < _ranking.Count; i++)
            {
                infos.Add(new WorldBossRankInfo { _rank = (uint)(i + 1), _name = _ranking[i].Name, _hurt_high32 = (uint)(_ranking[i].WorldBossHurt >> 32), _hurt_low32 = (uint)_ranking[i].WorldBossHurt });
            }
            return infos;
        }

        [Serves(OutCodes.WorldBossQueryInfo)]
        private void WorldBossQueryInfo(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = WorldBossRanking();
            WorldBossQueryInfoOk ok = new WorldBossQueryInfoOk();
            ok._my_rank = (uint)(ranking.IndexOf(_c.Role) + 1);
            ok._hurt_high32 = (uint)(_c.Role.WorldBossHurt >> 32);
            ok._hurt_low32 = (uint)_c.Role.WorldBossHurt;
            // Open within the setting WorldBossHours; outside them, the seconds until it opens.
            ok._distance_open_time = SecondsToOpen(settings.WorldBossHours);
            ok._world_boss_attack_times_teft = (uint)Math.Max(0, settings.WorldBossAttackTimes - WorldBossFightsToday(_c.Role));
            ok._rank_infos = WorldBossRankInfos(ranking);
            _c.Reply(_p, InCodes.WorldBossQueryInfoOk, ok);
        }

        /// <summary>The ranking the world boss window shows (its personal or guild tab): the stand-in ranks the players only.</summary>
        [Serves(OutCodes.WorldBossChangeListener)]
        private void WorldBossChangeListener(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = WorldBossRanking();
            WorldBossChangeListenerOk ok = new WorldBossChangeListenerOk();
            ok._my_rank = (uint)(ranking.IndexOf(_c.Role) + 1);
            ok._hurt_high32 = (uint)(_c.Role.WorldBossHurt >> 32);
            ok._hurt_low32 = (uint)_c.Role.WorldBossHurt;
            ok._rank_infos = WorldBossRankInfos(ranking);
            _c.Reply(_p, InCodes.WorldBossChangeListenerOk, ok);
        }

        [Serves(OutCodes.WorldBossBeginFight)]
        private void WorldBossBeginFight(LogicConnection _c, Packet _p)
        {
            if (_c.Role != null && WorldBossFightsToday(_c.Role) >= settings.WorldBossAttackTimes)
            {
                _c.Reply(_p, InCodes.OpNg2, null);
                return;
            }
            Queue(_c, _p, EDungeonType.WorldBoss);
        }
        #endregion

        #region Free PvP
        [Serves(OutCodes.FreePvPQueryScene)]
        private void FreePvPQueryScene(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
            List<PlayerStore.Role> ranking = store.AllRoles(settings.ServerId);
            ranking.Sort((a, b) => b.FreePvPScore.CompareTo(a.FreePvPScore));
            FreePvPQuerySceneOk ok = new FreePvPQuerySceneOk();
            ok._my_rank = (ushort)(ranking.IndexOf(_c.Role) + 1);
            ok._duelist_coin = _c.Role.DuelistCoin;
            ok._free_pvp_score = _c.Role.FreePvPScore;
            ok._free_pvp_play_times = _c.Role.FreePvPPlays;
            ok._free_pvp_kill_times = _c.Role.FreePvPKills;
            ok._free_pvp_killed_times = _c.Role.FreePvPKilled;
            _c.Reply(_p, InCodes.FreePvPQuerySceneOk, ok);
        }

        [Serves(OutCodes.FreePvPBeginFight)]
        private void FreePvPBeginFight(LogicConnection _c, Packet _p)
        {
            Queue(_c, _p, EDungeonType.MeleeBattle);
        }

        [Serves(OutCodes.FreePvPCancelFight)]
        private void FreePvPCancelFight(LogicConnection _c, Packet _p)
        {
            LeaveQueue(_c, _p, EDungeonType.MeleeBattle);
        }
        #endregion

        #region Guild war 5v5
        /// <summary>A guild's squads in the war's fight stage (the prepare window's three entrances), five slots each.</summary>
        public const int WarSquads = 3;
        public const int WarSquadSlots = 5;

        /// <summary>The members placed in the guilds' squads, by guild id and squad (1-3): the player id in each slot (0: free).</summary>
        private readonly Dictionary<uint, uint[][]> warSquads = new Dictionary<uint, uint[][]>();

        private uint[][] WarSquadsOf(PlayerStore.Guild _guild)
        {
            uint[][] squads;
            if (!warSquads.TryGetValue(_guild.Id, out squads))
            {
                squads = new uint[WarSquads][];
                for (int i = 0; i < WarSquads; i++)
                {
                    squads[i] = new uint[WarSquadSlots];
                }
                warSquads[_guild.Id] = squads;
            }
            return squads;
        }

        /// <summary>The guild the role's guild fights this week: the guilds signed up are paired in their order (first with second, third with fourth); null without one.</summary>
        private PlayerStore.Guild WarOpponent(PlayerStore.Guild _guild)
        {
            List<PlayerStore.Guild> enrolled = WarEnrolled();
            int i = enrolled.IndexOf(_guild);
            int other = i ^ 1;
            return i < 0 || other >= enrolled.Count ? null : enrolled[other];
        }

        /// <summary>
        /// The war's fight stage (type 3, with the setting GuildWarStage 3; plan stage 2, its
        /// RefGuildWarStage row): the role's guild first, then its opponent (id 0: none), each with
        /// the members placed in its squads.
        /// </summary>
        private void GuildWarFightStage(LogicConnection _c, Packet _p, PlayerStore.Guild _guild)
        {
            PlayerStore.Guild opponent = WarOpponent(_guild);
            string json = string.Format("{{\"type\":3,\"stage\":2,\"cd\":{0},\"data\":[{1},{2}]}}", SecondsToWeekEnd(), WarSide(_guild), opponent == null ? "{\"id\":0}" : WarSide(opponent));
            _c.Reply(_p, InCodes.GuildFightInfoQueryOk, new GuildFightInfoQueryOk { _data_json = json });
        }

        private string WarSide(PlayerStore.Guild _guild)
        {
            List<string> counts = new List<string>();
            foreach (uint[] squad in WarSquadsOf(_guild))
            {
                counts.Add(Array.FindAll(squad, id => id != 0).Length.ToString());
            }
            return string.Format("{{\"id\":{0},\"level\":{1},\"icon\":{2},\"name\":{3},\"count\":[{4}]}}", _guild.Id, _guild.Level, _guild.Icon, System.Text.Json.JsonSerializer.Serialize(_guild.Name), string.Join(",", counts));
        }

        /// <summary>The team a role saves for the guild war (DungeonTeamIds of GuildWar5V5's attacker, SetDungeonTeam's team id).</summary>
        public const int WarTeam = 10;

        /// <summary>The heroes a slot shows: the role's guild war team as it saved it (its first three heroes while it has saved none).</summary>
        private static List<GuildFightHeroInfo> WarHeroes(PlayerStore.Role _role)
        {
            List<GuildFightHeroInfo> heroes = new List<GuildFightHeroInfo>();
            foreach (PlayerStore.Hero h in SavedTeam(_role, WarTeam))
            {
                heroes.Add(new GuildFightHeroInfo { _hero_id = (ushort)h.Id, _level = (ushort)h.Level, _star = (byte)h.Star, _rank = (byte)h.Rank });
            }
            return heroes;
        }

        /// <summary>The members the role's guild has placed in a squad.</summary>
        [Serves(OutCodes.GuildFightTeamList)]
        private void GuildFightTeamList(LogicConnection _c, Packet _p)
        {
            GuildFightTeamList body = LogicConnection.Unpack<GuildFightTeamList>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null || body == null || body._squad_id < 1 || body._squad_id > WarSquads)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            uint[] squad = WarSquadsOf(guild)[body._squad_id - 1];
            GuildFightTeamListOk ok = new GuildFightTeamListOk();
            for (int i = 0; i < squad.Length; i++)
            {
                PlayerStore.Role r = squad[i] == 0 ? null : ModesRole(squad[i]);
                if (r != null)
                {
                    ok._list.Add(new GuildFightTeamInfo { _player_id = r.PlayerId, _name = r.Name, _slot = (byte)(i + 1), _heros = WarHeroes(r) });
                }
            }
            _c.Reply(_p, InCodes.GuildFightTeamListOk, ok);
        }

        /// <summary>
        /// A member takes a free slot of a squad in the war's fight stage (its guild has an
        /// opponent; one slot a member): the guild's members are told (the joiner too: its slot
        /// window shows its own slot by the notice alone), and the squad's
        /// fight against the opponent's same squad opens FightMatchSeconds after its first member
        /// came (each side's members then in the squad, on the fight server's guild war path).
        /// </summary>
        [Serves(OutCodes.GuildFightPrepareJoin)]
        private void GuildFightPrepareJoin(LogicConnection _c, Packet _p)
        {
            GuildFightPrepareJoin body = LogicConnection.Unpack<GuildFightPrepareJoin>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            PlayerStore.Guild opponent = guild == null ? null : WarOpponent(guild);
            if (body == null || opponent == null || settings.GuildWarStage != 3 || Host.Fight == null || _c.Role.Heroes.Count == 0
                || body._squad_id < 1 || body._squad_id > WarSquads || body._slot < 1 || body._slot > WarSquadSlots)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            uint[][] squads = WarSquadsOf(guild);
            uint[] squad = squads[body._squad_id - 1];
            if (squad[body._slot - 1] != 0 || Array.Exists(squads, s => Array.IndexOf(s, _c.Role.PlayerId) >= 0))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            bool first = !Array.Exists(squad, id => id != 0) && !Array.Exists(WarSquadsOf(opponent)[body._squad_id - 1], id => id != 0);
            squad[body._slot - 1] = _c.Role.PlayerId;
            Log.Info(string.Format("logic: {0} takes slot {1} of {2}'s squad {3}", _c.Role.Name, body._slot, guild.Name, body._squad_id));
            _c.Reply(_p, InCodes.OpOk, null);
            GuildFightPrepareJoinNotify joined = new GuildFightPrepareJoinNotify { _player_id = _c.Role.PlayerId, _name = _c.Role.Name, _squad_id = body._squad_id, _slot = body._slot, _heros = WarHeroes(_c.Role) };
            foreach (LogicConnection c in InWorld())
            {
                if (guild.Members.Exists(m => m.PlayerId == c.Role.PlayerId))
                {
                    c.Notify(InCodes.GuildFightPrepareJoinNotify, joined);
                }
            }
            if (first)
            {
                FightServer server = Host.Fight;
                int squadId = body._squad_id;
                Task.Delay(settings.FightMatchSeconds * 1000).ContinueWith(_ =>
                {
                    lock (store.Lock)
                    {
                        if (Host.Fight == server)
                        {
                            OpenGuildWarFight(guild, opponent, squadId);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// A member leaves its squad's slot, or the leader takes out the member the request names
        /// (its id in 16 bits, as ProtoSender.Send_GuildFightPrepareExit sends it): the guild's
        /// members are told (GuildFightPrepareExitNotify), the one who asked too (its slot window
        /// empties the slot by the notice alone).
        /// </summary>
        [Serves(OutCodes.GuildFightPrepareExit)]
        private void GuildFightPrepareExit(LogicConnection _c, Packet _p)
        {
            GuildFightPrepareExit body = LogicConnection.Unpack<GuildFightPrepareExit>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            PlayerStore.GuildMember member = guild == null || body == null ? null : guild.Members.Find(m => (ushort)m.PlayerId == body._player_id);
            if (member != null && (member.PlayerId == _c.Role.PlayerId || MemberOf(guild, _c.Role.PlayerId).Job == 1))
            {
                uint[][] squads = WarSquadsOf(guild);
                for (int s = 0; s < squads.Length; s++)
                {
                    int i = Array.IndexOf(squads[s], member.PlayerId);
                    if (i >= 0)
                    {
                        squads[s][i] = 0;
                        _c.Reply(_p, InCodes.OpOk, null);
                        PlayerStore.Role role = ModesRole(member.PlayerId);
                        NotifyMembers(guild, InCodes.GuildFightPrepareExitNotify, new GuildFightPrepareExitNotify { _player_id = member.PlayerId, _name = role == null ? string.Empty : role.Name, _squad_id = (byte)(s + 1), _slot = (byte)(i + 1) });
                        return;
                    }
                }
            }
            _c.Reply(_p, InCodes.OpNg, null);
        }

        /// <summary>
        /// A member saved a team (SetDungeonTeam): its guild war team while it is in a squad's slot
        /// shows in that slot in the guild's members' slot windows, its own too (the window the team
        /// editor opens again reads the notice alone): GuildFightTeamChangeNotify.
        /// </summary>
        private void GuildWarTeamSaved(LogicConnection _c, int _teamId)
        {
            PlayerStore.Guild guild = _teamId == WarTeam ? GuildOf(_c) : null;
            if (guild == null)
            {
                return;
            }
            uint[][] squads = WarSquadsOf(guild);
            for (int s = 0; s < squads.Length; s++)
            {
                int i = Array.IndexOf(squads[s], _c.Role.PlayerId);
                if (i >= 0)
                {
                    NotifyMembers(guild, InCodes.GuildFightTeamChangeNotify, new GuildFightTeamChangeNotify { _player_id = _c.Role.PlayerId, _name = _c.Role.Name, _squad_id = (byte)(s + 1), _slot = (byte)(i + 1), _heros = WarHeroes(_c.Role) });
                }
            }
        }

        /// <summary>
        /// The squad's fight: the online members of the two guilds' squads (the red side the guild
        /// whose member came first, camp 1; the blue side camp 2) on the guild war's map; the
        /// squads are then empty for the next fight. Callers hold store.Lock.
        /// </summary>
        private void OpenGuildWarFight(PlayerStore.Guild _red, PlayerStore.Guild _blue, int _squad)
        {
            List<LogicConnection> online = InWorld();
            List<FightPlayer> players = new List<FightPlayer>();
            PlayerStore.Guild[] sides = { _red, _blue };
            for (int side = 0; side < sides.Length; side++)
            {
                uint[] squad = WarSquadsOf(sides[side])[_squad - 1];
                for (int i = 0; i < squad.Length; i++)
                {
                    LogicConnection c = squad[i] == 0 ? null : online.Find(x => x.Role.PlayerId == squad[i]);
                    squad[i] = 0;
                    if (c == null || c.Role.Heroes.Count == 0)
                    {
                        continue;
                    }
                    FightPlayer player = FightPlayerOf(c.Role, (byte)(side + 1), true);
                    player.GuildId = sides[side].Id;
                    player.GuildName = sides[side].Name;
                    player.GuildIcon = (byte)sides[side].Icon;
                    player.X = 3f * i - 6f;
                    player.Z = side == 0 ? -8f : 8f;
                    player.Rot = side == 0 ? 0f : 180f;
                    players.Add(player);
                }
            }
            if (players.Count == 0)
            {
                return;
            }
            Fight fight = Host.Fight.Open(EDungeonType.GuildWar5V5, (ushort)EDungeonType.GuildWar5V5, players, null, f => GuildWarFightOver(f, _red, _blue, _squad));
            SendEnterBattleField(fight, online);
        }

        /// <summary>
        /// A squad's fight is over (the fight server's thread): the two guilds' members online are
        /// told the squad's result (GuildFightOverNotify); a side that met no one wins, and the
        /// stand-in does not judge two sides.
        /// </summary>
        private void GuildWarFightOver(Fight _fight, PlayerStore.Guild _red, PlayerStore.Guild _blue, int _squad)
        {
            lock (store.Lock)
            {
                bool redWon = !_fight.Players.Exists(p => p.Camp == 2);
                bool blueWon = !_fight.Players.Exists(p => p.Camp == 1);
                GuildWarRecord(_red, _blue, redWon, blueWon);
                foreach (LogicConnection c in InWorld())
                {
                    bool red = _red.Members.Exists(m => m.PlayerId == c.Role.PlayerId);
                    if (red || _blue.Members.Exists(m => m.PlayerId == c.Role.PlayerId))
                    {
                        c.Notify(InCodes.GuildFightOverNotify, new GuildFightOverNotify { _squad_id = (byte)_squad, _win = red ? redWon : blueWon });
                    }
                }
            }
        }
        #endregion

        #region The queues and the fights
        /// <summary>
        /// The role waits for its fight: the first to queue opens a wait, those who queue within
        /// it join the same fight, and when it is over the fight opens for all of them. A role
        /// joining the queue spends _vigour.
        /// </summary>
        private void Queue(LogicConnection _c, Packet _p, EDungeonType _mode, uint _vigour = 0)
        {
            if (_c.Role == null || Host.Fight == null || _c.Role.Heroes.Count == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<PlayerStore.Role> queue;
            if (!fightQueues.TryGetValue(_mode, out queue))
            {
                queue = new List<PlayerStore.Role>();
                fightQueues[_mode] = queue;
            }
            if (queue.Contains(_c.Role))
            {
                _c.Reply(_p, InCodes.OpOk, null);
                return;
            }
            queue.Add(_c.Role);
            Log.Info(string.Format("logic: {0} waits for a {1} fight", _c.Role.Name, _mode));
            _c.Reply(_p, InCodes.OpOk, null);
            if (_vigour > 0)
            {
                _c.Role.Vigour -= _vigour;
                store.Save();
                _c.Notify(InCodes.UpdateVigourNotify, new UpdateVigourNotify { _value = _c.Role.Vigour });
            }
            // A duel is two players: the second one opens it at once.
            if (_mode == EDungeonType.Duelist && queue.Count >= 2)
            {
                OpenFight(_mode);
                return;
            }
            if (queue.Count == 1)
            {
                FightServer server = Host.Fight;
                Task.Delay(settings.FightMatchSeconds * 1000).ContinueWith(_ =>
                {
                    lock (store.Lock)
                    {
                        if (Host.Fight == server)
                        {
                            OpenFight(_mode);
                        }
                    }
                });
            }
        }

        private void LeaveQueue(LogicConnection _c, Packet _p, EDungeonType _mode)
        {
            List<PlayerStore.Role> queue;
            if (_c.Role == null || !fightQueues.TryGetValue(_mode, out queue) || !queue.Remove(_c.Role))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>The fight for the roles waiting in a mode's queue; callers hold store.Lock.</summary>
        private void OpenFight(EDungeonType _mode)
        {
            List<PlayerStore.Role> queue;
            if (!fightQueues.TryGetValue(_mode, out queue) || queue.Count == 0)
            {
                return;
            }
            List<PlayerStore.Role> roles = new List<PlayerStore.Role>(queue);
            queue.Clear();
            List<LogicConnection> online = InWorld();
            roles.RemoveAll(r => !online.Exists(c => c.Role == r));
            if (roles.Count == 0)
            {
                return;
            }

            List<FightPlayer> players = new List<FightPlayer>();
            List<FSHero> npcs = new List<FSHero>();
            switch (_mode)
            {
                case EDungeonType.Duelist:
                    {
                        if (roles.Count > 2)
                        {
                            // The third and later wait for the next duel.
                            queue.AddRange(roles.GetRange(2, roles.Count - 2));
                            roles.RemoveRange(2, roles.Count - 2);
                        }
                        players.Add(FightPlayerOf(roles[0], 1, true));
                        if (roles.Count > 1)
                        {
                            players.Add(FightPlayerOf(roles[1], 2, true));
                        }
                        else
                        {
                            // No one else came: the server places the stored role closest in score,
                            // or, with none stored, one of its own fighters as the arena does.
                            players.Add(FightPlayerOf(Opponent(roles[0]) ?? ArenaFighter(1), 2, false));
                        }
                        // The two sides face each other.
                        players[0].Z = -5f;
                        players[0].Rot = 0f;
                        if (players.Count > 1)
                        {
                            players[1].Z = 5f;
                            players[1].Rot = 180f;
                        }
                    }
                    break;
                case EDungeonType.WorldBoss:
                    {
                        for (int i = 0; i < roles.Count; i++)
                        {
                            FightPlayer player = FightPlayerOf(roles[i], 1, true);
                            player.X = 4f * i - 2f * (roles.Count - 1);
                            player.Z = -8f;
                            players.Add(player);
                            roles[i].WorldBossFights = WorldBossFightsToday(roles[i]) + 1;
                            roles[i].WorldBossDay = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
                        }
                        npcs.Add(new FSHero { _hero_id = (ushort)settings.WorldBossHeroId, _level = 1, _hp = FightHandlers.HeroHp * 100, _hp_max = FightHandlers.HeroHp * 100, _camp = 2 });
                    }
                    break;
                default:
                    {
                        // Free PvP: each player on a side of its own, around the field.
                        for (int i = 0; i < roles.Count; i++)
                        {
                            FightPlayer player = FightPlayerOf(roles[i], (byte)(i + 1), true);
                            double angle = 2 * Math.PI * i / roles.Count;
                            player.X = (float)(6 * Math.Sin(angle));
                            player.Z = (float)(-6 * Math.Cos(angle));
                            player.Rot = (float)(angle * 180 / Math.PI);
                            players.Add(player);
                            roles[i].FreePvPPlays++;
                        }
                    }
                    break;
            }
            store.Save();

            Fight fight = Host.Fight.Open(_mode, (ushort)_mode, players, npcs, FightOver);
            SendEnterBattleField(fight, online);
        }

        /// <summary>Each client player of the fight that is online is sent to the fight server with its place and token.</summary>
        private static void SendEnterBattleField(Fight _fight, List<LogicConnection> _online)
        {
            FightServer server = Host.Fight;
            foreach (FightPlayer player in _fight.Players)
            {
                LogicConnection c = player.Client ? _online.Find(x => x.Role == player.Role) : null;
                if (c == null)
                {
                    continue;
                }
                EnterBattleFieldNotify enter = new EnterBattleFieldNotify();
                enter._fight_server_addr = server.Address;
                enter._fight_server_port = (ushort)server.Port;
                enter._fight_id = _fight.Id;
                enter._token = player.Token;
                enter._player_id = player.PlayerId;
                c.Notify(InCodes.EnterBattleFieldNotify, enter);
            }
        }

        /// <summary>
        /// The boss challenge room's leader begins the fight once the others are ready: the
        /// members are told, and the room's members (those online) go into a fight against the
        /// room's boss on its map (RefbossRaid of the boss and level: actorId, mapId). Each
        /// member's fight of the day is counted.
        /// </summary>
        [Serves(OutCodes.Boss2BeginFight)]
        private void Boss2BeginFight(LogicConnection _c, Packet _p)
        {
            BossRoom room = BossRoomOf(_c.Role);
            Dictionary<string, string> raid = room == null ? null : HeroConfig.Row("RefbossRaid", "id", room.BossId * 100 + room.BossLevel);
            if (room == null || room.Leader != _c.Role.PlayerId || Host.Fight == null || raid == null
                || Array.Exists(room.Slots, id => id != 0 && id != room.Leader && !room.Ready.Contains(id)))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ModesNewDay(_c.Role);
            if (_c.Role.BossFightsToday >= BossFightsAllowed(_c.Role))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.OpOk, null);
            BossTell(room, _c.Role, InCodes.Boss2BeginFightNotify, new Boss2BeginFightNotify());

            List<LogicConnection> online = InWorld();
            List<FightPlayer> players = new List<FightPlayer>();
            foreach (uint id in room.Slots)
            {
                LogicConnection c = id == 0 ? null : online.Find(x => x.Role.PlayerId == id);
                if (c == null || c.Role.Heroes.Count == 0)
                {
                    continue;
                }
                FightPlayer player = BossFighter(c.Role);
                player.X = 4f * players.Count - 4f;
                player.Z = -8f;
                players.Add(player);
                ModesNewDay(c.Role);
                c.Role.BossFightsToday++;
                c.Role.LastBoss = room.BossId * 100 + room.BossLevel;
            }
            store.Save();
            List<FSHero> boss = new List<FSHero> { new FSHero { _hero_id = (ushort)HeroConfig.Int(raid, "actorId"), _level = (byte)room.BossLevel, _hp = FightHandlers.HeroHp * 100, _hp_max = FightHandlers.HeroHp * 100, _camp = 2 } };
            Fight fight = Host.Fight.Open(EDungeonType.BossInvade, (ushort)HeroConfig.Int(raid, "mapId"), players, boss, FightOver);
            SendEnterBattleField(fight, online);
        }

        /// <summary>A role as a fight's player: its heroes (the first leads), on a side.</summary>
        private static FightPlayer FightPlayerOf(PlayerStore.Role _role, byte _camp, bool _client)
        {
            FightPlayer player = new FightPlayer { Role = _role, Client = _client, Camp = _camp, Name = _role.Name, Level = (byte)_role.Level };
            for (int i = 0; i < _role.Heroes.Count && i < 3; i++)
            {
                PlayerStore.Hero hero = _role.Heroes[i];
                player.Heroes.Add(new FSHero3
                {
                    _hero_id = (ushort)hero.Id,
                    _level = (byte)hero.Level,
                    _star = (byte)hero.Star,
                    _rank = (byte)hero.Rank,
                    _hp = FightHandlers.HeroHp,
                    _hp_max = FightHandlers.HeroHp,
                    _is_leader = i == 0,
                });
            }
            return player;
        }

        /// <summary>The stored role (with heroes) whose duelist score is closest to the role's, or null.</summary>
        private PlayerStore.Role Opponent(PlayerStore.Role _role)
        {
            PlayerStore.Role best = null;
            foreach (PlayerStore.Role r in store.AllRoles(settings.ServerId))
            {
                if (r == _role || r.Heroes.Count == 0)
                {
                    continue;
                }
                if (best == null || Math.Abs(r.DuelistScore - _role.DuelistScore) < Math.Abs(best.DuelistScore - _role.DuelistScore))
                {
                    best = r;
                }
            }
            return best;
        }

        /// <summary>A fight is over (the fight server's thread): each playing role keeps how it ended.</summary>
        private void FightOver(Fight _fight)
        {
            lock (store.Lock)
            {
                foreach (FightPlayer player in _fight.Players)
                {
                    if (!player.Client)
                    {
                        continue;
                    }
                    PlayerStore.FightRecord record = new PlayerStore.FightRecord { Mode = (int)_fight.Mode, Win = false, AddScore = 0 };
                    switch (_fight.Mode)
                    {
                        case EDungeonType.Duelist:
                            record.Score = player.Role.DuelistScore;
                            break;
                        case EDungeonType.MeleeBattle:
                            record.Score = (int)player.Role.FreePvPScore;
                            MeleeTaskFought(player.Role);
                            break;
                        case EDungeonType.BossInvade:
                            record.Boss = player.Role.LastBoss;
                            break;
                    }
                    foreach (FightPlayer side in _fight.Players)
                    {
                        PlayerStore.FightSide s = new PlayerStore.FightSide { PlayerId = side.Role.PlayerId, Name = side.Name, Icon = side.Role.RoleHeroId };
                        side.Heroes.ForEach(h => s.HeroIds.Add(h._hero_id));
                        record.Sides.Add(s);
                    }
                    player.Role.LastFight = record;
                }
                store.Save();
            }
        }

        /// <summary>The result of the role's last fight, in its mode's message; each result is handed out once.</summary>
        [Serves(OutCodes.GetFightResult)]
        private void GetFightResult(LogicConnection _c, Packet _p)
        {
            PlayerStore.FightRecord record = _c.Role != null ? _c.Role.LastFight : null;
            if (record == null || (record.Mode != (int)EDungeonType.Duelist && record.Mode != (int)EDungeonType.BossInvade))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.LastFight = null;
            store.Save();
            if (record.Mode == (int)EDungeonType.BossInvade)
            {
                // The boss stands (no one is hurt in the stand-in's fights): its level stays.
                BossFightResult boss = new BossFightResult { _boss_id = (ushort)(record.Boss / 100), _boss_level = (byte)(record.Boss % 100), _new_boss_level = (byte)(record.Boss % 100), _win = record.Win };
                foreach (PlayerStore.FightSide side in record.Sides)
                {
                    BossPlayerStat stat = new BossPlayerStat { _gid = ServerNumber, _player_id = side.PlayerId, _name = side.Name };
                    side.HeroIds.ForEach(id => stat._hero_stats.Add(new BossPlayerHeroStat { _hero_id = (ushort)id, _hurt = 0 }));
                    boss._player_stats.Add(stat);
                }
                _c.Reply(_p, InCodes.BossFightResult, boss);
                return;
            }
            DuelistFightResult result = new DuelistFightResult();
            result._win = record.Win;
            result._add_score = (short)record.AddScore;
            result._score = (ushort)record.Score;
            foreach (PlayerStore.FightSide side in record.Sides)
            {
                DuelistPlayerStat stat = new DuelistPlayerStat { _gid = ServerNumber, _player_id = side.PlayerId, _name = side.Name, _icon = (byte)side.Icon };
                side.HeroIds.ForEach(id => stat._hero_stats.Add(new DuelistPlayerHeroStat { _hero_id = (ushort)id, _hurt = 0 }));
                result._player_stats.Add(stat);
            }
            _c.Reply(_p, InCodes.DuelistFightResult, result);
        }
        #endregion
    }
}
