// Stand-in for the game's logic server: the challenge modes. DailyPlayChallengeQuery answers the
// challenge list's counts (used today, a day's allowance: Settings) and the timed modes' hours
// (Settings). The arena, tower, trial, shard raid and boss challenge requests are served from the
// role's data (PlayerStore.Modes.cs); opponents and shard owners are the server's other roles.
using System;
using System.Collections.Generic;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        /// <summary>The daily counts start again on a new day (true then).</summary>
        private static bool ModesNewDay(PlayerStore.Role _role)
        {
            long today = DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay;
            if (_role.ModesDay == today)
            {
                return false;
            }
            _role.ModesDay = today;
            _role.ArenaFightsToday = 0;
            _role.ArenaBoughtToday = 0;
            _role.TowerResetsToday = 0;
            _role.BossFightsToday = 0;
            _role.TrialRunsToday.Clear();
            return true;
        }

        /// <summary>
        /// The daily reset reaches the role at its first entry of a day (ResetNotify: the client
        /// then gives itself the day's arena fights and asks the tower and boss data again).
        /// </summary>
        [AfterEnterWorld]
        private void ModesDailyReset(LogicConnection _c, PlayerStore.Role _role)
        {
            if (ModesNewDay(_role))
            {
                store.Save();
                _c.Notify(InCodes.ResetNotify, new ResetNotify());
            }
        }

        private static int TrialRunsTotal(PlayerStore.Role _role)
        {
            int runs = 0;
            foreach (int n in _role.TrialRunsToday.Values)
            {
                runs += n;
            }
            return runs;
        }

        /// <summary>
        /// The challenge list (DailyPlayChallengeType): "used,total" of the counted modes, and
        /// "start,end|...;double hours" in minutes of the day for the timed ones.
        /// </summary>
        [Serves(OutCodes.DailyPlayChallengeQuery)]
        private void DailyPlayChallengeQuery(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role == null)
            {
                _c.Reply(_p, InCodes.OpNg2, null);
                return;
            }
            ModesNewDay(role);
            DailyPlayChallengeQueryOk ok = new DailyPlayChallengeQueryOk();
            Action<int, string> add = (_type, _info) => ok._challenge_info.Add(new DailyPlayChallengeInfo { _type_id = (byte)_type, _info = _info });
            add(1, role.ArenaFightsToday + "," + (settings.ArenaDailyFights + role.ArenaBoughtToday));
            add(2, role.BossFightsToday + "," + settings.BossDailyFights);
            add(3, role.TowerResetsToday + "," + settings.TowerDailyResets);
            add(4, TrialRunsTotal(role) + "," + settings.TrialDailyRuns);
            add(5, settings.DuelistHours);
            add(6, settings.WorldBossHours);
            add(7, settings.FreePvpHours);
            _c.Reply(_p, InCodes.DailyPlayChallengeQueryOk, ok);
        }
    

        #region Arena
        /// <summary>The arena has one group (grade) here.</summary>
        private const byte ArenaGroup = 1;
        /// <summary>The opponents a list holds (the arena window shows three).</summary>
        private const int ArenaOpponents = 3;
        /// <summary>The diamonds a bought arena fight costs (RefGeneral ArenaPurchase).</summary>
        private const uint ArenaFightPrice = 50;

        /// <summary>Every role of the server has an arena rank: the unranked ones take the next ranks, in the order they were created.</summary>
        private List<PlayerStore.Role> ArenaRanked()
        {
            List<PlayerStore.Role> roles = store.ModesRolesOn(settings.ServerId);
            uint next = 1;
            foreach (PlayerStore.Role r in roles)
            {
                next = Math.Max(next, r.ArenaRank + 1);
            }
            roles.Sort((a, b) => a.PlayerId.CompareTo(b.PlayerId));
            foreach (PlayerStore.Role r in roles)
            {
                if (r.ArenaRank == 0)
                {
                    r.ArenaRank = next++;
                }
            }
            roles.Sort((a, b) => a.ArenaRank.CompareTo(b.ArenaRank));
            return roles;
        }

        private static int ModesIcon(PlayerStore.Role _role)
        {
            return _role.Icon != 0 ? _role.Icon : _role.RoleHeroId;
        }

        /// <summary>A role as the arena lists show it: its first three heroes as "id,level,star,rank,slot;...".</summary>
        private static ArenaMatch2 ArenaMatch(PlayerStore.Role _role)
        {
            List<string> heroes = new List<string>();
            for (int i = 0; i < _role.Heroes.Count && i < ArenaOpponents; i++)
            {
                PlayerStore.Hero h = _role.Heroes[i];
                heroes.Add(h.Id + "," + h.Level + "," + h.Star + "," + h.Rank + "," + (i + 1));
            }
            ArenaMatch2 m = new ArenaMatch2();
            m._rank = _role.ArenaRank;
            m._id = _role.PlayerId;
            m._name = _role.Name;
            m._icon = (byte)ModesIcon(_role);
            m._level = (byte)_role.Level;
            m._heros = string.Join(";", heroes);
            m._group_idx = ArenaGroup;
            return m;
        }

        /// <summary>The role's opponents: the ranks just above its own, then those just below.</summary>
        private List<ArenaMatch2> ArenaOpponentsOf(PlayerStore.Role _role, List<PlayerStore.Role> _ranked)
        {
            List<PlayerStore.Role> others = _ranked.FindAll(r => r != _role && r.Heroes.Count > 0);
            List<PlayerStore.Role> above = others.FindAll(r => r.ArenaRank < _role.ArenaRank);
            above.Reverse();
            List<PlayerStore.Role> below = others.FindAll(r => r.ArenaRank > _role.ArenaRank);
            List<PlayerStore.Role> picked = above.GetRange(0, Math.Min(ArenaOpponents, above.Count));
            picked.AddRange(below.GetRange(0, Math.Min(ArenaOpponents - picked.Count, below.Count)));
            return picked.ConvertAll(ArenaMatch);
        }

        [Serves(OutCodes.ArenaMatchList2)]
        private void ArenaMatchList2(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<PlayerStore.Role> ranked = ArenaRanked();
            store.Save();
            ArenaMatchListOk2 ok = new ArenaMatchListOk2();
            ok._rank = _c.Role.ArenaRank;
            ok._group_idx = ArenaGroup;
            ok._matchs = ArenaOpponentsOf(_c.Role, ranked);
            _c.Reply(_p, InCodes.ArenaMatchListOk2, ok);
        }

        /// <summary>
        /// A fight against an opponent of the list begins: it takes one of the day's fights
        /// (none left: OpNg2) and hands the opponent's team to the client, which runs the fight.
        /// </summary>
        [Serves(OutCodes.ArenaFightMatch2)]
        private void ArenaFightMatch2(LogicConnection _c, Packet _p)
        {
            ArenaFightMatch2 body = LogicConnection.Unpack<ArenaFightMatch2>(_p);
            PlayerStore.Role role = _c.Role;
            PlayerStore.Role target = role == null || body == null ? null : ArenaRanked().Find(r => r.PlayerId == body._target_id && r != role);
            if (target == null || target.ArenaRank != body._target_rank)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ModesNewDay(role);
            if (role.ArenaFightsToday >= settings.ArenaDailyFights + role.ArenaBoughtToday)
            {
                _c.Reply(_p, InCodes.OpNg2, null);
                return;
            }
            role.ArenaFightsToday++;
            role.ArenaFightId++;
            role.ArenaTarget = target.PlayerId;
            store.Save();
            ArenaFightMatchOk ok = new ArenaFightMatchOk();
            ok._fight_id = role.ArenaFightId;
            ok._name = target.Name;
            ok._icon = (byte)ModesIcon(target);
            ok._level = (byte)target.Level;
            for (int i = 0; i < target.Heroes.Count && i < ArenaOpponents; i++)
            {
                PlayerStore.Hero h = target.Heroes[i];
                ok._heros.Add(new ArenaHeroData { _hero_id = (ushort)h.Id, _level = (byte)h.Level, _star = (byte)h.Star, _rank = (byte)h.Rank, _slot_pos = (byte)(i + 1), _weapon_level = 1 });
            }
            _c.Reply(_p, InCodes.ArenaFightMatchOk, ok);
        }

        /// <summary>
        /// The client's result of the fight it ran: a win over a better-ranked opponent swaps the
        /// two ranks; both sides keep the record.
        /// </summary>
        [Serves(OutCodes.ArenaFightResult4)]
        private void ArenaFightResult4(LogicConnection _c, Packet _p)
        {
            ArenaFightResult4 body = LogicConnection.Unpack<ArenaFightResult4>(_p);
            PlayerStore.Role role = _c.Role;
            PlayerStore.Role target = role == null || body == null || body._fight_id != role.ArenaFightId || role.ArenaTarget == 0 ? null : ArenaRanked().Find(r => r.PlayerId == role.ArenaTarget);
            if (target == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.ArenaTarget = 0;
            uint oldRank = role.ArenaRank;
            if (body._win && target.ArenaRank < role.ArenaRank)
            {
                role.ArenaRank = target.ArenaRank;
                target.ArenaRank = oldRank;
            }
            int rankUp = (int)(oldRank - role.ArenaRank);
            PlayerStore.ArenaRecord record = new PlayerStore.ArenaRecord
            {
                AttackerName = role.Name, DefenderName = target.Name, AttackerIcon = ModesIcon(role), DefenderIcon = ModesIcon(target),
                AttackerLevel = role.Level, DefenderLevel = target.Level, Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), RankUp = rankUp, Win = body._win,
            };
            role.ArenaRecords.Add(record);
            target.ArenaRecords.Add(record);
            store.Save();
            if (!body._win)
            {
                _c.Reply(_p, InCodes.ArenaFightResultFail, new ArenaFightResultFail());
                return;
            }
            ArenaFightResultWin4 win = new ArenaFightResultWin4();
            win._new_rank = role.ArenaRank;
            win._group_idx = ArenaGroup;
            win._rank_up = (uint)rankUp;
            win._max_group_idx = ArenaGroup;
            win._max_group_rank = role.ArenaRank;
            win._new_matchs = ArenaOpponentsOf(role, ArenaRanked());
            _c.Reply(_p, InCodes.ArenaFightResultWin4, win);
        }

        /// <summary>A sweep beats a lower-ranked opponent at once: each run takes one of the day's fights; the ranks stay.</summary>
        [Serves(OutCodes.ArenaSweepMatch2)]
        private void ArenaSweepMatch2(LogicConnection _c, Packet _p)
        {
            ArenaSweepMatch body = LogicConnection.Unpack<ArenaSweepMatch>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || body._times == 0 || body._rank <= role.ArenaRank)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ModesNewDay(role);
            if (role.ArenaFightsToday + body._times > settings.ArenaDailyFights + role.ArenaBoughtToday)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.ArenaFightsToday += body._times;
            store.Save();
            ArenaSweepMatchOk ok = new ArenaSweepMatchOk();
            for (int i = 0; i < body._times; i++)
            {
                ok._result.Add(new ArenaSweepSingleResult { _win = true });
            }
            _c.Reply(_p, InCodes.ArenaSweepMatchOk, ok);
        }

        [Serves(OutCodes.ArenaBuyFightTimes)]
        private void ArenaBuyFightTimes(LogicConnection _c, Packet _p)
        {
            ArenaBuyFightTimes body = LogicConnection.Unpack<ArenaBuyFightTimes>(_p);
            PlayerStore.Role role = _c.Role;
            uint cost = body == null ? 0 : ArenaFightPrice * body._buy_times;
            if (role == null || body == null || body._buy_times == 0 || role.Diamond < cost)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ModesNewDay(role);
            role.Diamond -= cost;
            role.ArenaBoughtToday += body._buy_times;
            store.Save();
            _c.Reply(_p, InCodes.ArenaBuyFightTimesOk, new ArenaBuyFightTimesOk { _cost = (ushort)cost, _buy_times = (ushort)role.ArenaBoughtToday });
            NotifyCurrencies(_c, role);
        }

        /// <summary>The stand-in sets no cooldown after a fight, so there is none to clear.</summary>
        [Serves(OutCodes.ArenaClearCD)]
        private void ArenaClearCD(LogicConnection _c, Packet _p)
        {
            _c.Reply(_p, _c.Role == null ? InCodes.OpNg : InCodes.OpOk, null);
        }

        [Serves(OutCodes.ArenaQueryFightRecord2)]
        private void ArenaQueryFightRecord2(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ArenaQueryFightRecordOk2 ok = new ArenaQueryFightRecordOk2();
            foreach (PlayerStore.ArenaRecord r in _c.Role.ArenaRecords)
            {
                ok._record.Add(new ArenaFightRecord2
                {
                    _attacker_name = r.AttackerName, _defender_name = r.DefenderName, _attacker_icon = (byte)r.AttackerIcon, _defender_icon = (byte)r.DefenderIcon,
                    _attacker_level = (byte)r.AttackerLevel, _defender_level = (byte)r.DefenderLevel, _ts = (uint)r.Time, _rank_up = (ushort)r.RankUp, _win = r.Win, _group_idx = ArenaGroup,
                });
            }
            _c.Reply(_p, InCodes.ArenaQueryFightRecordOk2, ok);
        }

        [Serves(OutCodes.ArenaRankList2)]
        private void ArenaRankList2(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ArenaRankListOk2 ok = new ArenaRankListOk2();
            List<PlayerStore.Role> ranked = ArenaRanked();
            store.Save();
            ok._self_rank = _c.Role.ArenaRank;
            ok._group_idx = ArenaGroup;
            ok._rank_list = ranked.ConvertAll(ArenaMatch);
            _c.Reply(_p, InCodes.ArenaRankListOk2, ok);
        }
        #endregion
    }
}
