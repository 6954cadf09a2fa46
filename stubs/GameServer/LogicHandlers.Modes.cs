// Stand-in for the game's logic server: the challenge modes. DailyPlayChallengeQuery answers the
// challenge list's counts (used today, a day's allowance: Settings) and the timed modes' hours
// (Settings). The arena, tower, trial, shard raid and boss challenge requests are served from the
// role's data (PlayerStore.Modes.cs); opponents and shard owners are the server's other roles (the
// arena fills its lists with fighters of its own where the roles are too few).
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
            _role.BossBoughtToday = 0;
            _role.TrialRunsToday.Clear();
            _role.MeleeFightsToday = 0;
            _role.MeleeTasksGot.Clear();
            // The client's reset frees the gold draw (LuckDrawData.ResetFree): so does the server's.
            _role.TodayFreeGold = 0;
            _role.GoldFreeAt = 0;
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
            add(2, role.BossFightsToday + "," + BossFightsAllowed(role));
            add(3, role.TowerResetsToday + "," + settings.TowerDailyResets);
            add(4, TrialRunsTotal(role) + "," + settings.TrialDailyRuns * TrialTypes);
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

        /// <summary>
        /// Every role of the server has an arena rank: the unranked ones take the next ranks, in the
        /// order they were created. While the server has fewer roles than a list and its owner
        /// (ArenaOpponents + 1), the first ranks are left to the server's own fighters (ArenaLadder),
        /// so a new role has three to face above it.
        /// </summary>
        private List<PlayerStore.Role> ArenaRanked()
        {
            List<PlayerStore.Role> roles = store.AllRoles(settings.ServerId);
            uint next = (uint)Math.Max(1, ArenaOpponents + 2 - roles.Count);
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

        /// <summary>
        /// The arena's places: the roles by rank, and at each rank no role holds, up to the last
        /// role's or at least ArenaOpponents + 1, one of the server's own fighters. A fighter is
        /// made like a new role: one of the heroes a role is created with (RefGeneral HeroList, by
        /// the rank), at its start level, star and rank; its id is its rank (role ids start far
        /// above), and it is fought like a role: a win over it takes its rank.
        /// </summary>
        private List<PlayerStore.Role> ArenaLadder()
        {
            List<PlayerStore.Role> ladder = ArenaRanked();
            uint last = (uint)ArenaOpponents + 1;
            foreach (PlayerStore.Role r in ladder)
            {
                last = Math.Max(last, r.ArenaRank);
            }
            for (uint rank = 1; rank <= last; rank++)
            {
                if (!ladder.Exists(r => r.ArenaRank == rank))
                {
                    ladder.Add(ArenaFighter(rank));
                }
            }
            ladder.Sort((a, b) => a.ArenaRank.CompareTo(b.ArenaRank));
            return ladder;
        }

        /// <summary>The server's own fighter at a rank (kept nowhere: its record and rank change go with it).</summary>
        private static PlayerStore.Role ArenaFighter(uint _rank)
        {
            PlayerStore.Role fighter = new PlayerStore.Role { PlayerId = _rank, ArenaRank = _rank };
            string name = NameParts[_rank % NameParts.Length] + NameParts[_rank / NameParts.Length % NameParts.Length];
            fighter.Name = char.ToUpperInvariant(name[0]) + name.Substring(1);
            List<int> heroes = UgcData.GeneralList("HeroList").ConvertAll(int.Parse);
            if (heroes.Count > 0)
            {
                fighter.RoleHeroId = heroes[(int)(_rank % heroes.Count)];
                fighter.Heroes.Add(new PlayerStore.Hero { Id = fighter.RoleHeroId });
            }
            return fighter;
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
            List<PlayerStore.Role> ranked = ArenaLadder();
            store.Save();
            ArenaMatchListOk2 ok = new ArenaMatchListOk2();
            ok._rank = _c.Role.ArenaRank;
            ok._group_idx = ArenaGroup;
            ok._matchs = ArenaOpponentsOf(_c.Role, ranked);
            _c.Reply(_p, InCodes.ArenaMatchListOk2, ok);
        }

        /// <summary>
        /// A fight against an opponent of the list begins: it takes one of the day's fights
        /// (none left: OpNg2) and the fight's vigour (RefGeneral SyncArenaChallengeCost, the cost
        /// the opponent's slot shows; with less vigour it is refused), and hands the opponent's
        /// team to the client, which runs the fight.
        /// </summary>
        [Serves(OutCodes.ArenaFightMatch2)]
        private void ArenaFightMatch2(LogicConnection _c, Packet _p)
        {
            ArenaFightMatch2 body = LogicConnection.Unpack<ArenaFightMatch2>(_p);
            PlayerStore.Role role = _c.Role;
            PlayerStore.Role target = role == null || body == null ? null : ArenaLadder().Find(r => r.PlayerId == body._target_id && r != role);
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
            uint cost = (uint)HeroConfig.GeneralInt("SyncArenaChallengeCost");
            if (role.Vigour < cost)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.Vigour -= cost;
            role.ArenaFightsToday++;
            role.ArenaFightId++;
            role.ArenaTarget = target.PlayerId;
            store.Save();
            _c.Notify(InCodes.UpdateVigourNotify, new UpdateVigourNotify { _value = role.Vigour });
            ArenaFightMatchOk ok = new ArenaFightMatchOk();
            ok._fight_id = role.ArenaFightId;
            ok._name = target.Name;
            ok._icon = (byte)ModesIcon(target);
            ok._level = (byte)target.Level;
            for (int i = 0; i < target.Heroes.Count && i < ArenaOpponents; i++)
            {
                PlayerStore.Hero h = target.Heroes[i];
                // The hero's fighting stats, as its RefActor row gives them (the client fights it with these).
                Dictionary<string, string> actor = HeroConfig.Row("RefActor", "Id", h.Id);
                ok._heros.Add(new ArenaHeroData { _hero_id = (ushort)h.Id, _level = (byte)h.Level, _star = (byte)h.Star, _rank = (byte)h.Rank, _slot_pos = (byte)(i + 1), _weapon_level = 1,
                    _hp_max = (uint)HeroConfig.Int(actor, "MaxHP"), _phy_atk = (uint)HeroConfig.Int(actor, "PhysAtk"), _mag_atk = (uint)HeroConfig.Int(actor, "MagicAtk"),
                    _phy_def = (uint)HeroConfig.Int(actor, "PhysDef"), _mag_def = (uint)HeroConfig.Int(actor, "MagicDef") });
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
            PlayerStore.Role target = role == null || body == null || body._fight_id != role.ArenaFightId || role.ArenaTarget == 0 ? null : ArenaLadder().Find(r => r.PlayerId == role.ArenaTarget);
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
            win._new_matchs = ArenaOpponentsOf(role, ArenaLadder());
            _c.Reply(_p, InCodes.ArenaFightResultWin4, win);
        }

        /// <summary>
        /// A sweep beats a lower-ranked opponent at once: each run takes one of the day's fights and a
        /// fight's vigour (SyncArenaChallengeCost); the ranks stay.
        /// </summary>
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
            uint cost = (uint)HeroConfig.GeneralInt("SyncArenaChallengeCost") * body._times;
            if (role.Vigour < cost)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.Vigour -= cost;
            role.ArenaFightsToday += body._times;
            store.Save();
            _c.Notify(InCodes.UpdateVigourNotify, new UpdateVigourNotify { _value = role.Vigour });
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
            List<PlayerStore.Role> ranked = ArenaLadder();
            store.Save();
            ok._self_rank = _c.Role.ArenaRank;
            ok._group_idx = ArenaGroup;
            ok._rank_list = ranked.ConvertAll(ArenaMatch);
            _c.Reply(_p, InCodes.ArenaRankListOk2, ok);
        }
        #endregion
    
        #region Tower
        private static int TowerStarTotal(PlayerStore.Role _role)
        {
            int stars = 0;
            foreach (int n in _role.TowerStars.Values)
            {
                stars += n;
            }
            return stars;
        }

        /// <summary>
        /// The floors ever passed, with their stars since the last reset (0: not passed again yet)
        /// and their best; the resets left today.
        /// </summary>
        [Serves(OutCodes.TowerQueryProgress2)]
        private void TowerQueryProgress2(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ModesNewDay(role);
            TowerQueryProgress2Ok ok = new TowerQueryProgress2Ok();
            ok._reset_count = (byte)Math.Max(0, settings.TowerDailyResets - role.TowerResetsToday);
            List<int> floors = new List<int>(role.TowerBestStars.Keys);
            floors.Sort();
            int best = 0;
            foreach (int floor in floors)
            {
                int stars;
                role.TowerStars.TryGetValue(floor, out stars);
                ok._tower_set.Add(new TowerClient2 { _tower_id = (byte)floor, _star = (byte)stars, _history_star = (byte)role.TowerBestStars[floor] });
                best += role.TowerBestStars[floor];
            }
            ok._history_max_star = (uint)best;
            _c.Reply(_p, InCodes.TowerQueryProgress2Ok, ok);
        }

        /// <summary>A floor's fight begins: the next floor after those passed since the reset (the client runs the fight).</summary>
        [Serves(OutCodes.TowerBeginFight)]
        private void TowerBeginFight(LogicConnection _c, Packet _p)
        {
            TowerBeginFight body = LogicConnection.Unpack<TowerBeginFight>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || body._tower_id == 0 || role.TowerStars.ContainsKey(body._tower_id)
                || (body._tower_id > 1 && !role.TowerStars.ContainsKey(body._tower_id - 1)))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.TowerFight = body._tower_id;
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>
        /// The rewards of a floor's first _stars stars (RefTower star_N_RewardItemId,
        /// star_N_RewardItemNum): a won floor's and a swept floor's.
        /// </summary>
        private static void TowerStarsGive(PlayerStore.Role _role, Dictionary<string, string> _tower, int _stars, GainItemBatch _batch, List<int> _changed)
        {
            for (int star = 1; star <= _stars; star++)
            {
                GiveListed(_role, _tower, "star_" + star + "_RewardItemId", "star_" + star + "_RewardItemNum", _batch, _changed);
            }
        }

        /// <summary>
        /// The floor is passed with the stars the client computed; the best stars of the floor are
        /// kept. It gives what the tower window lists for the floor (RefTower): its first-pass
        /// rewards when it was never passed before, and the reward of each star it was passed with.
        /// </summary>
        [Serves(OutCodes.TowerFightWin3)]
        private void TowerFightWin3(LogicConnection _c, Packet _p)
        {
            TowerFightWin3 body = LogicConnection.Unpack<TowerFightWin3>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || role.TowerFight == 0 || body._stars < 1 || body._stars > 3)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int floor = role.TowerFight;
            role.TowerFight = 0;
            role.TowerStars[floor] = body._stars;
            int best;
            role.TowerBestStars.TryGetValue(floor, out best);
            role.TowerBestStars[floor] = Math.Max(best, body._stars);
            TowerFightWinOk2 ok = new TowerFightWinOk2 { _stars = body._stars };
            Dictionary<string, string> tower = HeroConfig.Row("RefTower", "Id", floor);
            List<int> changed = new List<int>();
            if (best == 0)
            {
                GiveListed(role, tower, "firstRewardId", "firstRewardNum", ok._rewards, changed);
            }
            TowerStarsGive(role, tower, body._stars, ok._rewards, changed);
            store.Save();
            NotifyGains(_c, role, changed);
            _c.Reply(_p, InCodes.TowerFightWinOk2, ok);
        }

        [Serves(OutCodes.TowerFightLose2)]
        private void TowerFightLose2(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null || _c.Role.TowerFight == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.TowerFight = 0;
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>
        /// The floors passed before but not since the reset are passed again at once, with their
        /// best stars, in order; each gives the rewards of those stars as RefTower lists them (the
        /// first pass's reward was given when the floor was first won).
        /// </summary>
        [Serves(OutCodes.TowerRequireSweep)]
        private void TowerRequireSweep(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            TowerRequireSweepOk ok = new TowerRequireSweepOk();
            List<int> changed = new List<int>();
            for (int floor = 1; role.TowerBestStars.ContainsKey(floor); floor++)
            {
                if (!role.TowerStars.ContainsKey(floor))
                {
                    role.TowerStars[floor] = role.TowerBestStars[floor];
                    TowerSweepClient swept = new TowerSweepClient { _tower_id = (byte)floor };
                    TowerStarsGive(role, HeroConfig.Row("RefTower", "Id", floor), role.TowerBestStars[floor], swept._rewards, changed);
                    ok._res.Add(swept);
                }
            }
            if (ok._res.Count == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            store.Save();
            NotifyGains(_c, role, changed);
            _c.Reply(_p, InCodes.TowerRequireSweepOk, ok);
        }

        /// <summary>One of the day's resets: the tower is climbed again from floor 1.</summary>
        [Serves(OutCodes.TowerRequireReset)]
        private void TowerRequireReset(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role != null)
            {
                ModesNewDay(role);
            }
            if (role == null || role.TowerResetsToday >= settings.TowerDailyResets || role.TowerStars.Count == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.TowerResetsToday++;
            role.TowerStars.Clear();
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        [Serves(OutCodes.TowerQueryStarRewards)]
        private void TowerQueryStarRewards(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            TowerQueryStarRewardsOk ok = new TowerQueryStarRewardsOk();
            ok._list = _c.Role.TowerStarRewards.ConvertAll(s => (ushort)s);
            _c.Reply(_p, InCodes.TowerQueryStarRewardsOk, ok);
        }

        /// <summary>A star reward is taken once, when the stars since the reset reach its count.</summary>
        [Serves(OutCodes.TowerQueryGainStarReward)]
        private void TowerQueryGainStarReward(LogicConnection _c, Packet _p)
        {
            TowerQueryGainStarReward body = LogicConnection.Unpack<TowerQueryGainStarReward>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || body._stars == 0 || role.TowerStarRewards.Contains(body._stars) || TowerStarTotal(role) < body._stars)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.TowerStarRewards.Add(body._stars);
            // The reward the window's list shows for the star count (RefTowerStarReward).
            GainItemBatch batch = new GainItemBatch();
            List<int> changed = new List<int>();
            GiveListed(role, HeroConfig.Row("RefTowerStarReward", "Id", body._stars), "reward", "quanlity", batch, changed);
            store.Save();
            NotifyGains(_c, role, changed);
            TowerQueryGainStarRewardOk ok = new TowerQueryGainStarRewardOk();
            ok._rewards.AddRange(batch._item_set);
            _c.Reply(_p, InCodes.TowerQueryGainStarRewardOk, ok);
        }
        #endregion
    
        #region Trial
        /// <summary>The trial types (ETrialType 1-6): the stand-in opens every one every day.</summary>
        private const int TrialTypes = 6;

        /// <summary>A trial id is its type times 100 plus its difficulty.</summary>
        private static int TrialType(int _trialId)
        {
            return _trialId / 100;
        }

        private int TrialRunsLeft(PlayerStore.Role _role, int _type)
        {
            int used;
            _role.TrialRunsToday.TryGetValue(_type, out used);
            return Math.Max(0, settings.TrialDailyRuns - used);
        }

        [Serves(OutCodes.TrialQueryDailyActivity)]
        private void TrialQueryDailyActivity(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ModesNewDay(role);
            TrialQueryDailyActivityOk ok = new TrialQueryDailyActivityOk();
            for (int type = 1; type <= TrialTypes; type++)
            {
                ok._trials.Add(new TrialClient { _type = (byte)type, _times = (byte)TrialRunsLeft(role, type) });
            }
            _c.Reply(_p, InCodes.TrialQueryDailyActivityOk, ok);
        }

        /// <summary>The best kills of each trial of a type (the kill trials, types 1 and 2).</summary>
        [Serves(OutCodes.TrialQueryGradeKillsProgress)]
        private void TrialQueryGradeKillsProgress(LogicConnection _c, Packet _p)
        {
            TrialQueryGradeKillsProgress body = LogicConnection.Unpack<TrialQueryGradeKillsProgress>(_p);
            if (_c.Role == null || body == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            TrialQueryGradeKillsProgressOk ok = new TrialQueryGradeKillsProgressOk();
            foreach (KeyValuePair<int, int> best in _c.Role.TrialBest)
            {
                if (TrialType(best.Key) == body._type)
                {
                    ok._grades.Add(new TrialGradeKillsClient { _trial_id = (ushort)best.Key, _kills = (byte)best.Value });
                }
            }
            _c.Reply(_p, InCodes.TrialQueryGradeKillsProgressOk, ok);
        }

        /// <summary>The best stars of each trial of a type (the star trials, types 3 to 6).</summary>
        [Serves(OutCodes.TrialQueryGradeStarProgress)]
        private void TrialQueryGradeStarProgress(LogicConnection _c, Packet _p)
        {
            TrialQueryGradeStarProgress body = LogicConnection.Unpack<TrialQueryGradeStarProgress>(_p);
            if (_c.Role == null || body == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            TrialQueryGradeStarProgressOk ok = new TrialQueryGradeStarProgressOk();
            foreach (KeyValuePair<int, int> best in _c.Role.TrialBest)
            {
                if (TrialType(best.Key) == body._type)
                {
                    ok._grades.Add(new TrialGradeStarClient { _trial_id = (ushort)best.Key, _star = (byte)best.Value });
                }
            }
            _c.Reply(_p, InCodes.TrialQueryGradeStarProgressOk, ok);
        }

        /// <summary>A trial's fight begins when its type has runs left today (the client runs the fight).</summary>
        [Serves(OutCodes.TrialBeginFight)]
        private void TrialBeginFight(LogicConnection _c, Packet _p)
        {
            TrialBeginFight body = LogicConnection.Unpack<TrialBeginFight>(_p);
            PlayerStore.Role role = _c.Role;
            if (role != null)
            {
                ModesNewDay(role);
            }
            if (role == null || body == null || TrialType(body._trial_id) < 1 || TrialType(body._trial_id) > TrialTypes || TrialRunsLeft(role, TrialType(body._trial_id)) == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.TrialFight = body._trial_id;
            _c.Reply(_p, InCodes.OpOk, null);
        }

        private void TrialRun(PlayerStore.Role _role, int _type, int _runs)
        {
            int used;
            _role.TrialRunsToday.TryGetValue(_type, out used);
            _role.TrialRunsToday[_type] = used + _runs;
        }

        /// <summary>
        /// The client's result of the trial it ran: the kills (types 1 mob, 2 elite, 3 boss) or
        /// the stars (type 11) count one run and the trial's best is kept.
        /// </summary>
        [Serves(OutCodes.TrialFightWin3)]
        private void TrialFightWin3(LogicConnection _c, Packet _p)
        {
            TrialFightWin3 body = LogicConnection.Unpack<TrialFightWin3>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || role.TrialFight == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int trial = role.TrialFight;
            role.TrialFight = 0;
            int result = 0;
            foreach (TriaResult r in body._res)
            {
                result += r._num;
            }
            int best;
            role.TrialBest.TryGetValue(trial, out best);
            role.TrialBest[trial] = Math.Max(best, result);
            TrialRun(role, TrialType(trial), 1);
            store.Save();
            _c.Reply(_p, InCodes.TrialFightWin2Ok, new TrialFightWin2Ok { _left_time = (byte)TrialRunsLeft(role, TrialType(trial)) });
        }

        [Serves(OutCodes.TrialFightLose2)]
        private void TrialFightLose2(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null || _c.Role.TrialFight == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.TrialFight = 0;
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>A trial passed before (kills, or three stars) is swept: the runs are counted at once.</summary>
        [Serves(OutCodes.TrialQuerySweep2)]
        private void TrialQuerySweep2(LogicConnection _c, Packet _p)
        {
            TrialQuerySweep2 body = LogicConnection.Unpack<TrialQuerySweep2>(_p);
            PlayerStore.Role role = _c.Role;
            int best = 0;
            if (role != null && body != null)
            {
                ModesNewDay(role);
                role.TrialBest.TryGetValue(body._trial_id, out best);
            }
            int type = body == null ? 0 : TrialType(body._trial_id);
            if (role == null || body == null || body._times == 0 || best == 0 || (type > 2 && best < 3) || TrialRunsLeft(role, type) < body._times)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            TrialRun(role, type, body._times);
            store.Save();
            _c.Reply(_p, InCodes.TrialQuerySweepOk, new TrialQuerySweepOk { _times = body._times });
        }
        #endregion

        #region Shard raid
        /// <summary>
        /// The treasures whose shards are raided (RefRobFragmentData: the treasure item and its
        /// shards). A role starts with one shard of the base treasure, which one by its player id,
        /// so the others are held by other roles.
        /// </summary>
        private static readonly Dictionary<int, int[]> RobTreasures = new Dictionary<int, int[]>
        {
            { 2501, new[] { 2511, 2512, 2513 } },
        };
        private const int RobBaseTreasure = 2501;
        /// <summary>The vigour a raid costs (RefGeneral RobCostEnery).</summary>
        private const uint RobVigourCost = 2;

        private static int ModesItem(PlayerStore.Role _role, int _item)
        {
            int n;
            return _role.Items.TryGetValue(_item, out n) ? n : 0;
        }

        private static void ModesStartShard(PlayerStore.Role _role)
        {
            if (_role.StartShardGiven)
            {
                return;
            }
            _role.StartShardGiven = true;
            int[] shards = RobTreasures[RobBaseTreasure];
            int shard = shards[_role.PlayerId % shards.Length];
            _role.Items[shard] = ModesItem(_role, shard) + 1;
        }

        private static bool IsShard(int _item)
        {
            foreach (int[] shards in RobTreasures.Values)
            {
                if (Array.IndexOf(shards, _item) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The new counts of items as the client keeps them (UpdateOtherItemNotify).</summary>
        private static void ModesNotifyItems(LogicConnection _c, PlayerStore.Role _role, params int[] _items)
        {
            UpdateOtherItemNotify n = new UpdateOtherItemNotify();
            foreach (int item in _items)
            {
                n._item_set.Add(new OtherItem2 { _item_id = (ushort)item, _quantity = (uint)ModesItem(_role, item) });
            }
            _c.Notify(InCodes.UpdateOtherItemNotify, n);
        }

        /// <summary>The shards the role holds.</summary>
        [Serves(OutCodes.ShardOwnerList)]
        private void ShardOwnerList(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ModesStartShard(role);
            store.Save();
            ShardOwnerListOk ok = new ShardOwnerListOk();
            foreach (KeyValuePair<int, int> item in role.Items)
            {
                if (IsShard(item.Key) && item.Value > 0)
                {
                    ok._shard.Add(new OtherItem { _item_id = (ushort)item.Key, _quantity = (ushort)item.Value });
                }
            }
            _c.Reply(_p, InCodes.ShardOwnerListOk, ok);
        }

        /// <summary>
        /// Who holds a shard: one other role at a time (the raid window has one row), the next one
        /// after the one shown last, so "change" goes through them; none: OpNg2 code 1.
        /// </summary>
        [Serves(OutCodes.ShardOpponentList)]
        private void ShardOpponentList(LogicConnection _c, Packet _p)
        {
            ShardOpponentList body = LogicConnection.Unpack<ShardOpponentList>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || !IsShard(body._shard_id))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<PlayerStore.Role> owners = new List<PlayerStore.Role>();
            foreach (PlayerStore.Role r in store.AllRoles(settings.ServerId))
            {
                ModesStartShard(r);
                if (r != role && r.Heroes.Count > 0 && ModesItem(r, body._shard_id) > 0 && !RobProtected(r))
                {
                    owners.Add(r);
                }
            }
            owners.Sort((a, b) => a.PlayerId.CompareTo(b.PlayerId));
            store.Save();
            if (owners.Count == 0)
            {
                _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = 1 });
                return;
            }
            PlayerStore.Role owner = owners.Find(r => r.PlayerId > role.ShardOwnerShown) ?? owners[0];
            role.ShardOwnerShown = owner.PlayerId;
            ShardOpponentListOk ok = new ShardOpponentListOk();
            ArenaMatch2 m = ArenaMatch(owner);
            ok._opponents.Add(new ShardOpponent { _id = owner.PlayerId, _name = owner.Name, _level = (ushort)owner.Level, _icon = m._icon, _heros = m._heros });
            _c.Reply(_p, InCodes.ShardOpponentListOk, ok);
        }

        /// <summary>A team's strength here: its heroes' levels and stars.</summary>
        private static int ModesStrength(PlayerStore.Role _role)
        {
            int strength = 0;
            foreach (PlayerStore.Hero h in _role.Heroes)
            {
                strength += h.Level * h.Star;
            }
            return strength;
        }

        /// <summary>
        /// A raid on a holder of the shard: it costs vigour; the raider's team wins when it is at
        /// least as strong (heroes' levels and stars), and a won raid takes one shard from the
        /// holder (who keeps the record and is told when online).
        /// </summary>
        [Serves(OutCodes.ShardRobQuick)]
        private void ShardRobQuick(LogicConnection _c, Packet _p)
        {
            ShardRobQuick body = LogicConnection.Unpack<ShardRobQuick>(_p);
            PlayerStore.Role role = _c.Role;
            PlayerStore.Role owner = role == null || body == null || !IsShard(body._shard_id) ? null : store.AllRoles(settings.ServerId).Find(r => r.PlayerId == body._id && r != role && !RobProtected(r));
            if (owner == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (role.Vigour < RobVigourCost)
            {
                _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = 2 });
                return;
            }
            ShardRobQuickOk ok = new ShardRobQuickOk();
            ok._rob_success = ModesRaid(role, owner, body._shard_id, out ok._fight_win);
            if (ok._rob_success)
            {
                ok._reward._item_set.Add(new OtherItem2 { _item_id = body._shard_id, _quantity = 1 });
            }
            store.Save();
            NotifyCurrencies(_c, role);
            ModesNotifyItems(_c, role, body._shard_id);
            _c.Reply(_p, InCodes.ShardRobQuickOk, ok);
        }

        /// <summary>One raid: vigour taken; a won raid on a holder of the shard takes one.</summary>
        private bool ModesRaid(PlayerStore.Role _role, PlayerStore.Role _owner, int _shard, out bool _won)
        {
            _role.Vigour -= RobVigourCost;
            // Raiding ends the raider's own protection (the client zeroes its protection time too).
            _role.RobProtectedUntil = 0;
            _won = ModesStrength(_role) >= ModesStrength(_owner);
            if (!_won || ModesItem(_owner, _shard) < 1)
            {
                return false;
            }
            _owner.Items[_shard] = ModesItem(_owner, _shard) - 1;
            _role.Items[_shard] = ModesItem(_role, _shard) + 1;
            _owner.RobbedRecords.Add(new PlayerStore.RobbedRecord { Name = _role.Name, Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ShardId = _shard });
            LogicConnection held = InWorld().Find(c => c.Role == _owner);
            if (held != null)
            {
                held.Notify(InCodes.ShardRobbedNotify, new ShardRobbedNotify { _shard_id = (ushort)_shard, _value = (ushort)ModesItem(_owner, _shard) });
                ModesNotifyItems(held, _owner, _shard);
            }
            return true;
        }

        /// <summary>
        /// Raids one holder again and again (up to the times asked) until the shard is taken
        /// (stop code 1), the vigour runs out (2) or the raids are done (3).
        /// </summary>
        [Serves(OutCodes.ShardRobRepeat)]
        private void ShardRobRepeat(LogicConnection _c, Packet _p)
        {
            ShardRobRepeat body = LogicConnection.Unpack<ShardRobRepeat>(_p);
            PlayerStore.Role role = _c.Role;
            PlayerStore.Role owner = role == null || body == null || !IsShard(body._shard_id) ? null : store.AllRoles(settings.ServerId).Find(r => r.PlayerId == body._id && r != role && !RobProtected(r));
            if (owner == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ShardRobRepeatOk ok = new ShardRobRepeatOk { _stop_code = 3 };
            for (int i = 0; i < body._times; i++)
            {
                if (role.Vigour < RobVigourCost)
                {
                    ok._stop_code = 2;
                    break;
                }
                bool won;
                RobRepeatResult r = new RobRepeatResult { _rob_success = ModesRaid(role, owner, body._shard_id, out won) };
                ok._result.Add(r);
                if (r._rob_success)
                {
                    r._reward._item_set.Add(new OtherItem2 { _item_id = body._shard_id, _quantity = 1 });
                    ok._stop_code = 1;
                    break;
                }
            }
            ok._cur_vigour = role.Vigour;
            store.Save();
            NotifyCurrencies(_c, role);
            ModesNotifyItems(_c, role, body._shard_id);
            _c.Reply(_p, InCodes.ShardRobRepeatOk, ok);
        }

        /// <summary>A complete set of a treasure's shards becomes the treasure.</summary>
        [Serves(OutCodes.ShardCompose)]
        private void ShardCompose(LogicConnection _c, Packet _p)
        {
            ShardCompose body = LogicConnection.Unpack<ShardCompose>(_p);
            PlayerStore.Role role = _c.Role;
            int[] shards;
            if (role == null || body == null || !RobTreasures.TryGetValue(body._item_id, out shards))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (Array.Exists(shards, s => ModesItem(role, s) < 1))
            {
                _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = 2 });
                return;
            }
            ShardComposeOk ok = new ShardComposeOk();
            foreach (int s in shards)
            {
                role.Items[s] = ModesItem(role, s) - 1;
                ok._cost.Add(new OtherItem { _item_id = (ushort)s, _quantity = 1 });
            }
            role.Items[body._item_id] = ModesItem(role, body._item_id) + 1;
            ok._gain._item_set.Add(new OtherItem2 { _item_id = body._item_id, _quantity = 1 });
            store.Save();
            List<int> changed = new List<int>(shards);
            changed.Add(body._item_id);
            ModesNotifyItems(_c, role, changed.ToArray());
            _c.Reply(_p, InCodes.ShardComposeOk, ok);
        }

        private static bool RobProtected(PlayerStore.Role _role)
        {
            return _role.RobProtectedUntil > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// Protection from raids (RefRobProtection: a token item, its hours, its diamond price): a
        /// held token is used up, or without one the price is paid; the protection lasts the
        /// token's hours more, and the seconds left are answered.
        /// </summary>
        [Serves(OutCodes.ShardFreeWar)]
        private void ShardFreeWar(LogicConnection _c, Packet _p)
        {
            ShardFreeWar body = LogicConnection.Unpack<ShardFreeWar>(_p);
            PlayerStore.Role role = _c.Role;
            Dictionary<string, string> row = role == null || body == null ? null : HeroConfig.Row("RefRobProtection", "itemId", body._item_id);
            uint price = (uint)HeroConfig.Int(row, "price");
            if (row == null || (ModesItem(role, body._item_id) < 1 && role.Diamond < price))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ShardFreeWarOk ok = new ShardFreeWarOk();
            if (ModesItem(role, body._item_id) > 0)
            {
                role.Items[body._item_id] = ModesItem(role, body._item_id) - 1;
                ok._cost.Add(new OtherItem { _item_id = body._item_id, _quantity = 1 });
            }
            else
            {
                role.Diamond -= price;
                ok._cost.Add(new OtherItem { _item_id = (ushort)ItemType.Diamond, _quantity = (ushort)price });
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            role.RobProtectedUntil = Math.Max(now, role.RobProtectedUntil) + HeroConfig.Int(row, "protectTime") * 3600L;
            ok._remain_seconds = (uint)(role.RobProtectedUntil - now);
            store.Save();
            NotifyCurrencies(_c, role);
            ModesNotifyItems(_c, role, body._item_id);
            _c.Reply(_p, InCodes.ShardFreeWarOk, ok);
        }

        [Serves(OutCodes.ShardQueryRobbedRecord)]
        private void ShardQueryRobbedRecord(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ShardQueryRobbedRecordOk ok = new ShardQueryRobbedRecordOk();
            foreach (PlayerStore.RobbedRecord r in _c.Role.RobbedRecords)
            {
                ok._record.Add(new RobbedRecord { _name = r.Name, _ts = (uint)r.Time, _shard_id = (ushort)r.ShardId });
            }
            _c.Reply(_p, InCodes.ShardQueryRobbedRecordOk, ok);
        }
        #endregion

        #region Boss challenge
        /// <summary>The first boss of the challenge (RefGeneral BossRaidId), open at level 1 to every role.</summary>
        private const int FirstBoss = 1;
        /// <summary>A boss challenge room holds three (the room window's slots).</summary>
        private const int BossRoomSize = 3;

        /// <summary>A room of the boss challenge (kept in memory only); its id is its leader's player id.</summary>
        private class BossRoom
        {
            public uint Leader;
            public int Range;
            public int BossId;
            public int BossLevel;
            public int RewardId;
            public uint PowerRequire;
            /// <summary>The members by slot (index 0: the leader); 0: a free slot.</summary>
            public uint[] Slots = new uint[BossRoomSize];
            public HashSet<uint> Ready = new HashSet<uint>();
            public HashSet<uint> Assist = new HashSet<uint>();
        }

        private readonly List<BossRoom> bossRooms = new List<BossRoom>();

        private BossRoom BossRoomOf(PlayerStore.Role _role)
        {
            return _role == null ? null : bossRooms.Find(r => Array.IndexOf(r.Slots, _role.PlayerId) >= 0);
        }

        private PlayerStore.Role ModesRole(uint _playerId)
        {
            return store.AllRoles(settings.ServerId).Find(r => r.PlayerId == _playerId);
        }

        /// <summary>The boss challenge's team id (the client's DungeonTeamIds of BossInvade).</summary>
        private const int BossTeamId = 7;

        private static List<Boss2HeroInfo> BossHeroes(PlayerStore.Role _role)
        {
            List<Boss2HeroInfo> heroes = new List<Boss2HeroInfo>();
            foreach (PlayerStore.Hero h in SavedTeam(_role, BossTeamId))
            {
                heroes.Add(new Boss2HeroInfo { _hero_id = (ushort)h.Id, _level = (byte)h.Level, _star = (byte)h.Star, _rank = (byte)h.Rank });
            }
            return heroes;
        }

        /// <summary>A room member as the room's fight's player: its boss team, the first hero leading.</summary>
        private static FightPlayer BossFighter(PlayerStore.Role _role)
        {
            FightPlayer player = FightPlayerOf(_role, 1, true);
            player.Heroes.Clear();
            foreach (PlayerStore.Hero h in SavedTeam(_role, BossTeamId))
            {
                player.Heroes.Add(new FSHero3 { _hero_id = (ushort)h.Id, _level = (byte)h.Level, _star = (byte)h.Star, _rank = (byte)h.Rank, _hp = FightHandlers.HeroHp, _hp_max = FightHandlers.HeroHp, _is_leader = player.Heroes.Count == 0 });
            }
            return player;
        }

        /// <summary>A member saved a new boss team: every member of its room (its own card too) is told its heroes.</summary>
        private void BossTeamSaved(PlayerStore.Role _role, int _team)
        {
            BossRoom room = _team == BossTeamId ? BossRoomOf(_role) : null;
            if (room != null)
            {
                BossTell(room, null, InCodes.Boss2UpdateTeammateNotify, new Boss2UpdateTeammateNotify { _player_id = _role.PlayerId, _hero_infos = BossHeroes(_role) });
            }
        }

        private Boss2TeammateInfo BossMate(BossRoom _room, int _slot)
        {
            PlayerStore.Role r = ModesRole(_room.Slots[_slot]);
            return new Boss2TeammateInfo
            {
                _slot_idx = (byte)_slot, _ready = _room.Ready.Contains(r.PlayerId), _assist = _room.Assist.Contains(r.PlayerId),
                _player_id = r.PlayerId, _level = (byte)r.Level, _name = r.Name, _hero_infos = BossHeroes(r),
            };
        }

        /// <summary>Tells the room's other members (all of them with no _except).</summary>
        private void BossTell(BossRoom _room, PlayerStore.Role _except, InCodes _code, IProtoBody _body)
        {
            foreach (LogicConnection c in InWorld())
            {
                if (c.Role != _except && Array.IndexOf(_room.Slots, c.Role.PlayerId) >= 0)
                {
                    c.Notify(_code, _body);
                }
            }
        }

        /// <summary>The fights left today, the buys, and the bosses open to the role at their levels.</summary>
        [Serves(OutCodes.Boss2QueryGameInfo)]
        private void Boss2QueryGameInfo(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ModesNewDay(role);
            if (role.BossLevels.Count == 0)
            {
                role.BossLevels[FirstBoss] = 1;
                store.Save();
            }
            Boss2QueryGameInfoOk ok = new Boss2QueryGameInfoOk();
            ok._times = (byte)Math.Max(0, BossFightsAllowed(role) - role.BossFightsToday);
            ok._today_buy_times = (byte)role.BossBoughtToday;
            foreach (KeyValuePair<int, int> boss in role.BossLevels)
            {
                ok._boss_progresses.Add(new Boss2Progress { _boss_id = (byte)boss.Key, _boss_level = (byte)boss.Value });
            }
            _c.Reply(_p, InCodes.Boss2QueryGameInfoOk, ok);
        }

        /// <summary>The day's boss fights: the daily ones and those bought today.</summary>
        private int BossFightsAllowed(PlayerStore.Role _role)
        {
            return settings.BossDailyFights + _role.BossBoughtToday;
        }

        /// <summary>
        /// One more boss fight today, bought with diamonds: as many a day as the role's VIP level
        /// allows (RefVip bossPurchaseTimes), the n-th at RefGeneral bossRewardTimesCost[n].
        /// </summary>
        [Serves(OutCodes.Boss2BuyAttackTimes)]
        private void Boss2BuyAttackTimes(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role != null)
            {
                ModesNewDay(role);
            }
            List<string> costs = UgcData.GeneralList("bossRewardTimesCost");
            if (role == null || role.BossBoughtToday >= HeroConfig.Int(HeroConfig.Row("RefVip", "vipLv", role.VipLevel), "bossPurchaseTimes")
                || role.BossBoughtToday >= costs.Count || role.Diamond < uint.Parse(costs[role.BossBoughtToday]))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.Diamond -= uint.Parse(costs[role.BossBoughtToday]);
            role.BossBoughtToday++;
            store.Save();
            NotifyCurrencies(_c, role);
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>
        /// The rooms open for a boss in a level range: those made in the range and those whose boss
        /// level lies in its levels (RefBossRaidLevelRanges; the hall's first range, levels 1-40,
        /// holds the rooms of the narrower ranges a room is made in).
        /// </summary>
        [Serves(OutCodes.Boss2QueryTeamList)]
        private void Boss2QueryTeamList(LogicConnection _c, Packet _p)
        {
            Boss2QueryTeamList body = LogicConnection.Unpack<Boss2QueryTeamList>(_p);
            if (_c.Role == null || body == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Dictionary<string, string> range = HeroConfig.Row("RefBossRaidLevelRanges", "rangeId", body._range_id);
            Boss2QueryTeamListOk ok = new Boss2QueryTeamListOk();
            foreach (BossRoom room in bossRooms.FindAll(r => r.BossId == body._boss_id && (r.Range == body._range_id
                || range != null && r.BossLevel >= HeroConfig.Int(range, "minLevel") && r.BossLevel <= HeroConfig.Int(range, "maxLevel"))))
            {
                Boss2TeamInfo team = new Boss2TeamInfo { _player_id = room.Leader, _boss_id = (byte)room.BossId, _boss_level = (byte)room.BossLevel, _reward_id = (byte)room.RewardId, _power_require = room.PowerRequire };
                foreach (uint id in room.Slots)
                {
                    PlayerStore.Role r = id == 0 ? null : ModesRole(id);
                    if (r != null)
                    {
                        team._teammate_infos.Add(new Boss2TeammateInfoBrief { _level = (byte)r.Level, _icon = (byte)ModesIcon(r) });
                    }
                }
                ok._teams.Add(team);
            }
            _c.Reply(_p, InCodes.Boss2QueryTeamListOk, ok);
        }

        /// <summary>A room for an open boss at a level open to the role (OpNg2 4: the level is not open); the role leads it.</summary>
        [Serves(OutCodes.Boss2CreateTeam)]
        private void Boss2CreateTeam(LogicConnection _c, Packet _p)
        {
            Boss2CreateTeam body = LogicConnection.Unpack<Boss2CreateTeam>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || BossRoomOf(role) != null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int level;
            if (!role.BossLevels.TryGetValue(body._boss_id, out level) || body._boss_level < 1 || body._boss_level > level)
            {
                _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = 4 });
                return;
            }
            BossRoom room = new BossRoom { Leader = role.PlayerId, Range = body._range_id, BossId = body._boss_id, BossLevel = body._boss_level, RewardId = body._reward_id, PowerRequire = body._power_require };
            room.Slots[0] = role.PlayerId;
            bossRooms.Add(room);
            Boss2TeammateInfo me = BossMate(room, 0);
            _c.Reply(_p, InCodes.Boss2CreateTeamOk, new Boss2CreateTeamOk { _slot_idx = 0, _player_id = me._player_id, _level = me._level, _name = me._name, _hero_infos = me._hero_infos });
        }

        /// <summary>Joins the room a leader leads (OpNg2 2: no such room, 5: full); the members are told.</summary>
        [Serves(OutCodes.Boss2JoinTeam)]
        private void Boss2JoinTeam(LogicConnection _c, Packet _p)
        {
            Boss2JoinTeam body = LogicConnection.Unpack<Boss2JoinTeam>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || BossRoomOf(role) != null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            BossRoom room = bossRooms.Find(r => r.Leader == body._leader_id);
            int slot = room == null ? -1 : Array.IndexOf(room.Slots, 0u);
            if (room == null || slot < 0)
            {
                _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = (uint)(room == null ? 2 : 5) });
                return;
            }
            room.Slots[slot] = role.PlayerId;
            Boss2JoinTeamOk ok = new Boss2JoinTeamOk { _boss_id = (byte)room.BossId, _boss_level = (byte)room.BossLevel, _reward_id = (byte)room.RewardId };
            for (int i = 0; i < BossRoomSize; i++)
            {
                if (room.Slots[i] != 0)
                {
                    ok._player_infos.Add(BossMate(room, i));
                }
            }
            Boss2TeammateInfo me = BossMate(room, slot);
            BossTell(room, role, InCodes.Boss2AddTeammateNotify, new Boss2AddTeammateNotify { _slot_idx = (byte)slot, _player_id = me._player_id, _level = me._level, _name = me._name, _hero_infos = me._hero_infos });
            _c.Reply(_p, InCodes.Boss2JoinTeamOk, ok);
        }

        /// <summary>Leaves the room; a leader leaving closes it (the members are told).</summary>
        [Serves(OutCodes.Boss2LeaveTeam)]
        private void Boss2LeaveTeam(LogicConnection _c, Packet _p)
        {
            BossRoom room = BossRoomOf(_c.Role);
            if (room == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (room.Leader == _c.Role.PlayerId)
            {
                BossTell(room, _c.Role, InCodes.Boss2DestroyTeamNotify, new Boss2DestroyTeamNotify());
                bossRooms.Remove(room);
            }
            else
            {
                room.Slots[Array.IndexOf(room.Slots, _c.Role.PlayerId)] = 0;
                room.Ready.Remove(_c.Role.PlayerId);
                BossTell(room, _c.Role, InCodes.Boss2LeaveTeamNotify, new Boss2LeaveTeamNotify { _player_id = _c.Role.PlayerId });
            }
            _c.Reply(_p, InCodes.OpOk, null);
        }

        [Serves(OutCodes.Boss2KickTeammate)]
        private void Boss2KickTeammate(LogicConnection _c, Packet _p)
        {
            Boss2KickTeammate body = LogicConnection.Unpack<Boss2KickTeammate>(_p);
            BossRoom room = BossRoomOf(_c.Role);
            int slot = room == null || body == null ? -1 : Array.IndexOf(room.Slots, body._player_id);
            if (slot <= 0 || room.Leader != _c.Role.PlayerId)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            BossTell(room, _c.Role, InCodes.Boss2KickTeammateNotify, new Boss2KickTeammateNotify { _player_id = body._player_id });
            room.Slots[slot] = 0;
            room.Ready.Remove(body._player_id);
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>A member is ready (or not); the others are told.</summary>
        [Serves(OutCodes.Boss2SetReadyState)]
        private void Boss2SetReadyState(LogicConnection _c, Packet _p)
        {
            Boss2SetReadyState body = LogicConnection.Unpack<Boss2SetReadyState>(_p);
            BossRoom room = BossRoomOf(_c.Role);
            if (room == null || body == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (body._ready)
            {
                room.Ready.Add(_c.Role.PlayerId);
            }
            else
            {
                room.Ready.Remove(_c.Role.PlayerId);
            }
            BossTell(room, _c.Role, InCodes.Boss2UpdateReadyStateNotify, new Boss2UpdateReadyStateNotify { _player_id = _c.Role.PlayerId, _ready = body._ready });
            _c.Reply(_p, InCodes.OpOk, null);
        }

        [Serves(OutCodes.Boss2SetRewardId)]
        private void Boss2SetRewardId(LogicConnection _c, Packet _p)
        {
            Boss2SetRewardId body = LogicConnection.Unpack<Boss2SetRewardId>(_p);
            BossRoom room = BossRoomOf(_c.Role);
            if (room == null || body == null || room.Leader != _c.Role.PlayerId)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            room.RewardId = body._reward_id;
            BossTell(room, _c.Role, InCodes.Boss2UpdateRewardIdNotify, new Boss2UpdateRewardIdNotify { _reward_id = body._reward_id });
            _c.Reply(_p, InCodes.OpOk, null);
        }

        [Serves(OutCodes.Boss2SetAssist)]
        private void Boss2SetAssist(LogicConnection _c, Packet _p)
        {
            Boss2SetAssist body = LogicConnection.Unpack<Boss2SetAssist>(_p);
            BossRoom room = BossRoomOf(_c.Role);
            if (room == null || body == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (body._assist)
            {
                room.Assist.Add(_c.Role.PlayerId);
            }
            else
            {
                room.Assist.Remove(_c.Role.PlayerId);
            }
            BossTell(room, _c.Role, InCodes.Boss2UpdateAssistNotify, new Boss2UpdateAssistNotify { _player_id = _c.Role.PlayerId, _assist = body._assist });
            _c.Reply(_p, InCodes.OpOk, null);
        }

        [Serves(OutCodes.Boss2SetPowerRequirement)]
        private void Boss2SetPowerRequirement(LogicConnection _c, Packet _p)
        {
            Boss2SetPowerRequirement body = LogicConnection.Unpack<Boss2SetPowerRequirement>(_p);
            BossRoom room = BossRoomOf(_c.Role);
            if (room == null || body == null || room.Leader != _c.Role.PlayerId)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            room.PowerRequire = body._power;
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>A line said in the room reaches its other members (the sender shows its own line).</summary>
        [Serves(OutCodes.Boss2TeamSay)]
        private void Boss2TeamSay(LogicConnection _c, Packet _p)
        {
            Boss2TeamSay body = LogicConnection.Unpack<Boss2TeamSay>(_p);
            BossRoom room = BossRoomOf(_c.Role);
            if (room == null || body == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.OpOk, null);
            BossTell(room, _c.Role, InCodes.Boss2TeamSayNotify, new Boss2TeamSayNotify { _player_id = _c.Role.PlayerId, _icon = (byte)ModesIcon(_c.Role), _content = body._content, _ts = Time2014() });
        }

        /// <summary>The other roles in the world who are in no room, to invite.</summary>
        [Serves(OutCodes.Boss2QueryInvitationList)]
        private void Boss2QueryInvitationList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Boss2QueryInvitationListOk ok = new Boss2QueryInvitationListOk();
            foreach (LogicConnection c in InWorld())
            {
                if (c.Role != _c.Role && BossRoomOf(c.Role) == null)
                {
                    ok._invitees.Add(new Boss2Invitee { _player_id = c.Role.PlayerId, _level = (byte)c.Role.Level, _name = c.Role.Name, _icon = (byte)ModesIcon(c.Role) });
                }
            }
            _c.Reply(_p, InCodes.Boss2QueryInvitationListOk, ok);
        }

        private Boss2InviteJoinNotify BossInvitation(BossRoom _room, PlayerStore.Role _inviter)
        {
            return new Boss2InviteJoinNotify { _team_id = _room.Leader, _inviter_player_id = _inviter.PlayerId, _inviter_name = _inviter.Name, _inviter_icon = (byte)ModesIcon(_inviter), _inviter_level = (byte)_inviter.Level, _boss_id = (byte)_room.BossId, _boss_level = (byte)_room.BossLevel };
        }

        /// <summary>Invites a role in the world to the room.</summary>
        [Serves(OutCodes.Boss2InviteJoin)]
        private void Boss2InviteJoin(LogicConnection _c, Packet _p)
        {
            Boss2InviteJoin body = LogicConnection.Unpack<Boss2InviteJoin>(_p);
            BossRoom room = BossRoomOf(_c.Role);
            LogicConnection invitee = room == null || body == null ? null : InWorld().Find(c => c.Role.PlayerId == body._player_id);
            if (invitee == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            invitee.Notify(InCodes.Boss2InviteJoinNotify, BossInvitation(room, _c.Role));
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Invites every role in the world that is in no room.</summary>
        [Serves(OutCodes.Boss2WorldInviteJoin)]
        private void Boss2WorldInviteJoin(LogicConnection _c, Packet _p)
        {
            BossRoom room = BossRoomOf(_c.Role);
            if (room == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Boss2InviteJoinNotify i = BossInvitation(room, _c.Role);
            foreach (LogicConnection c in InWorld())
            {
                if (c.Role != _c.Role && BossRoomOf(c.Role) == null)
                {
                    c.Notify(InCodes.Boss2WorldInviteJoinNotify, new Boss2WorldInviteJoinNotify { _team_id = i._team_id, _inviter_player_id = i._inviter_player_id, _inviter_name = i._inviter_name, _inviter_icon = i._inviter_icon, _inviter_level = i._inviter_level, _boss_id = i._boss_id, _boss_level = i._boss_level });
                }
            }
            _c.Reply(_p, InCodes.OpOk, null);
        }
        #endregion
    }
}
