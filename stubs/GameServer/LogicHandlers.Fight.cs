// Stand-in for the game's logic server: the real-time modes' requests. The scene queries answer
// from the role's stored scores and counts (DuelistQueryScene, DuelistQueryRankList,
// WorldBossQueryInfo, FreePvPQueryScene); a mode's begin request (DuelistBeginFight,
// WorldBossBeginFight, FreePvPBeginFight) puts the role in the mode's queue, and the players
// queued together (or, for a duelist who waits alone, a stored role the server places as the
// opponent) go into one fight on the fight server: each connected player gets
// EnterBattleFieldNotify with the fight server's address and its place and token. A boss challenge
// room's leader begins its fight (Boss2BeginFight): the room's members against the room's boss on
// the boss's map. When the fight is over its result is kept for the role until the client asks for
// it (GetFightResult).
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
                ok._rank_infos.Add(new DuelistRankInfo { _rank = (ushort)(i + 1), _name = ranking[i].Name, _level = (ushort)ranking[i].Level, _score = (ushort)ranking[i].DuelistScore });
            }
            _c.Reply(_p, InCodes.DuelistQueryRankListOk, ok);
        }

        /// <summary>The duelist is open all day on this server.</summary>
        [Serves(OutCodes.DuelistQueryOpen)]
        private void DuelistQueryOpen(LogicConnection _c, Packet _p)
        {
            _c.Reply(_p, _c.Role == null ? InCodes.OpNg : InCodes.OpOk, null);
        }

        [Serves(OutCodes.DuelistBeginFight)]
        private void DuelistBeginFight(LogicConnection _c, Packet _p)
        {
            Queue(_c, _p, EDungeonType.Duelist);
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
            // The world boss is open all day on this server.
            ok._distance_open_time = 0;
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

        #region The queues and the fights
        /// <summary>
        /// The role waits for its fight: the first to queue opens a wait, those who queue within
        /// it join the same fight, and when it is over the fight opens for all of them.
        /// </summary>
        private void Queue(LogicConnection _c, Packet _p, EDungeonType _mode)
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
                            // No one else came: the server places the stored role closest in score.
                            PlayerStore.Role opponent = Opponent(roles[0]);
                            if (opponent != null)
                            {
                                players.Add(FightPlayerOf(opponent, 2, false));
                            }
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
            if (_c.Role.BossFightsToday >= settings.BossDailyFights)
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
                FightPlayer player = FightPlayerOf(c.Role, 1, true);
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
