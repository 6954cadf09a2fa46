// Stand-in for the game's logic server: the guild's requests, plainly from the guild data
// (PlayerStore.Guild.cs). A role creates a guild (paying its diamonds) or asks to join one; the
// leader and vice leaders accept or refuse; members are appointed, kicked, leave (the last one
// disbands the guild); a member takes the lead from a leader away RefGeneral guildLeaderOfflineTime
// seconds; the leader edits the name, badge, job names, notice, declaration and join condition and
// buys skill badges with the fund. The log, the chat, the goddess prayer and its chests, the gift chest, the hero shard help, the guild
// and member skills, and the guild war's sign-up are kept and returned as they are. What a member
// does that the others see goes to the members in the world as the game's notifies (a join or a
// refusal to the one who asked, a kick to the one kicked). The guild skills a role learned go into
// its EnterWorld snapshot, its guild medals follow as a currency notify. A prayer chest gives the
// items of the guild level's RefGuildLevel row, and each member a gift (RefGuildGiftEvent 1, a guild
// chest opened); an opened gift gives RefGuildGift's reward and puts its fragments in the guild's
// chest, which, full, opens and gives each member a gift again. The war's fights are its records, and
// the guilds signed up stand by the fights they won.
using System;
using System.Collections.Generic;
using System.Linq;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        /// <summary>RefUniformItem: the item that stands for a role's guild medals (a currency).</summary>
        private const ushort GuildMedalItemId = 62;
        /// <summary>How many guilds a recommendation page lists.</summary>
        private const int GuildPageSize = 10;

        /// <summary>A time as the game's messages carry it: seconds since 2014-01-01 0:00 of this machine's time (TimeUtil.dt_2014).</summary>
        private static uint GameTime(long _unixSeconds)
        {
            return (uint)Math.Max(0, (DateTimeOffset.FromUnixTimeSeconds(_unixSeconds).LocalDateTime - new DateTime(2014, 1, 1)).TotalSeconds);
        }

        #region Helpers
        private PlayerStore.Guild GuildOf(LogicConnection _c)
        {
            return _c.Role == null ? null : store.GuildOf(_c.Role);
        }

        private static PlayerStore.GuildMember MemberOf(PlayerStore.Guild _guild, uint _playerId)
        {
            return _guild.Members.Find(m => m.PlayerId == _playerId);
        }

        /// <summary>The guilds by rank: level, then exp, then the older first.</summary>
        private List<PlayerStore.Guild> RankedGuilds()
        {
            return store.Guilds.OrderByDescending(g => g.Level).ThenByDescending(g => g.Exp).ThenBy(g => g.Id).ToList();
        }

        private static int MaxMembers(PlayerStore.Guild _guild)
        {
            return PlayerStore.GuildLevelMaxMembers[Math.Min(_guild.Level, PlayerStore.GuildLevelMaxMembers.Length) - 1];
        }

        private GuildInfo Info(PlayerStore.Guild _guild)
        {
            GuildInfo info = new GuildInfo();
            info._id = _guild.Id;
            info._rank = (uint)(RankedGuilds().IndexOf(_guild) + 1);
            info._icon = (byte)_guild.Icon;
            info._name = _guild.Name;
            info._num_members = (ushort)_guild.Members.Count;
            info._max_members = (ushort)MaxMembers(_guild);
            info._level = (byte)_guild.Level;
            info._level_require = (byte)_guild.LevelRequire;
            info._power_require = _guild.PowerRequire;
            info._declaration = _guild.Declaration;
            return info;
        }

        private LogicConnection InWorld(uint _playerId)
        {
            return InWorld().Find(c => c.Role.PlayerId == _playerId);
        }

        /// <summary>A notify to the guild's members in the world.</summary>
        private void NotifyMembers(PlayerStore.Guild _guild, InCodes _code, IProtoBody _body)
        {
            foreach (LogicConnection c in InWorld())
            {
                if (MemberOf(_guild, c.Role.PlayerId) != null)
                {
                    c.Notify(_code, _body);
                }
            }
        }

        /// <summary>A log line, kept (the newest 50) and sent to the members in the world.</summary>
        private void GuildLog(PlayerStore.Guild _guild, int _type, string _name)
        {
            PlayerStore.GuildLogLine line = new PlayerStore.GuildLogLine { Type = _type, Name = _name, Time = Now };
            _guild.Logs.Add(line);
            if (_guild.Logs.Count > 50)
            {
                _guild.Logs.RemoveAt(0);
            }
            NotifyMembers(_guild, InCodes.GuildAddLogNotify, new GuildAddLogNotify { _log_type = (byte)_type, _name = _name, _ts = GameTime(line.Time) });
        }

        /// <summary>The day's counts start again on a new day (the role's and the guild's).</summary>
        private static void NewDay(PlayerStore.Role _role, PlayerStore.Guild _guild)
        {
            int today = PlayerStore.Today();
            if (_role != null && _role.GuildDay != today)
            {
                _role.GuildDay = today;
                _role.MyBlessTimes = 0;
                _role.BlessTypes.Clear();
                _role.BlessAwardProgress = 0;
                _role.DonateTimes = 0;
            }
            if (_guild != null && _guild.BlessDay != today)
            {
                _guild.BlessDay = today;
                _guild.BlessTimes = 0;
                _guild.GodTodayExp = 0;
                _guild.MedalExchanges = 0;
                foreach (PlayerStore.GuildMember m in _guild.Members)
                {
                    m.DailyContrib = 0;
                }
            }
        }

        /// <summary>Exp of the current level; the guild goes up while it has the level's exp.</summary>
        private static void AddGuildExp(PlayerStore.Guild _guild, int _exp)
        {
            _guild.Exp += (uint)_exp;
            while (_guild.Level <= PlayerStore.GuildLevelExp.Length && _guild.Exp >= PlayerStore.GuildLevelExp[_guild.Level - 1])
            {
                _guild.Exp -= (uint)PlayerStore.GuildLevelExp[_guild.Level - 1];
                _guild.Level++;
            }
        }

        private void NotifyGuildMedal(LogicConnection _c, PlayerStore.Role _role)
        {
            _c.Notify(InCodes.UpdateOtherCurrency, new UpdateOtherCurrency { _other_currency_id = GuildMedalItemId, _quantity = _role.GuildMedal });
        }

        /// <summary>A member joins (a request accepted): its requests elsewhere go, it hears of it, the guild logs it.</summary>
        private void AddMember(PlayerStore.Guild _guild, PlayerStore.Role _role, int _job)
        {
            _guild.Members.Add(new PlayerStore.GuildMember { PlayerId = _role.PlayerId, Job = _job, JoinTime = Now });
            foreach (PlayerStore.Guild g in store.Guilds)
            {
                g.Requests.RemoveAll(r => r.PlayerId == _role.PlayerId);
            }
        }

        /// <summary>A member leaves (or is kicked): the last one's going disbands the guild; a leader's hands the lead on.</summary>
        private void RemoveMember(PlayerStore.Guild _guild, PlayerStore.Role _role)
        {
            PlayerStore.GuildMember member = MemberOf(_guild, _role.PlayerId);
            _guild.Members.Remove(member);
            _guild.Helps.RemoveAll(h => h.PlayerId == _role.PlayerId);
            _role.GuildRejoinTime = Now + settings.GuildRejoinDelay;
            if (_guild.Members.Count == 0)
            {
                store.Guilds.Remove(_guild);
                return;
            }
            if (member.Job == 1)
            {
                PlayerStore.GuildMember next = _guild.Members.OrderBy(m => m.Job).ThenBy(m => m.JoinTime).First();
                next.Job = 1;
                PlayerStore.Role nextRole = store.FindRole(next.PlayerId);
                GuildLog(_guild, PlayerStore.LogLeader, nextRole != null ? nextRole.Name : string.Empty);
            }
        }

        private void Ok(LogicConnection _c, Packet _p)
        {
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        private static void Ng(LogicConnection _c, Packet _p)
        {
            _c.Reply(_p, InCodes.OpNg, null);
        }

        private static void Ng2(LogicConnection _c, Packet _p, uint _code)
        {
            _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = _code });
        }
        #endregion

        #region Snapshot
        [FillsSnapshot]
        private void GuildSnapshot(PlayerStore.Role _role, MyPlayerInfo2 _info)
        {
            foreach (KeyValuePair<int, int> skill in _role.GuildSkills)
            {
                _info._guild_skill.Add(new GuildSkillInfo { _id = (ushort)skill.Key, _level = (ushort)skill.Value });
            }
        }

        [AfterEnterWorld]
        private void GuildAfterEnterWorld(LogicConnection _c, PlayerStore.Role _role)
        {
            NotifyGuildMedal(_c, _role);
        }
        #endregion

        #region Not in a guild: create, search, ask to join
        [Serves(OutCodes.GuildQueryMyGuildInfo)]
        private void GuildQueryMyGuildInfo(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            GuildQueryMyGuildInfoOk ok = new GuildQueryMyGuildInfoOk();
            ok._guild_id = guild.Id;
            ok._icon = (byte)guild.Icon;
            ok._name = guild.Name;
            ok._exp = guild.Exp;
            ok._level = (byte)guild.Level;
            ok._notice = guild.Notice;
            ok._leader_name = guild.LeaderName;
            ok._vice_leader_name = guild.ViceLeaderName;
            ok._elite_name = guild.EliteName;
            ok._normal_name = guild.NormalName;
            ok._max_members = (ushort)MaxMembers(guild);
            ok._fund = guild.Fund;
            ok._skill_medal = guild.SkillMedal;
            NewDay(_c.Role, guild);
            ok._skill_medal_exchange_count = (uint)guild.MedalExchanges;
            List<LogicConnection> online = InWorld();
            foreach (PlayerStore.GuildMember m in guild.Members)
            {
                PlayerStore.Role role = store.FindRole(m.PlayerId);
                if (role == null)
                {
                    continue;
                }
                GuildMemberInfo info = new GuildMemberInfo();
                info._player_id = m.PlayerId;
                info._icon = (byte)ModesIcon(role);
                info._name = role.Name;
                info._level = (byte)role.Level;
                info._job = (byte)m.Job;
                info._leader_hero_id = (ushort)role.RoleHeroId;
                // 0 while the member is in the world, else when it last asked anything of its guild.
                info._logout_ts = online.Exists(c => c.Role.PlayerId == m.PlayerId) ? 0u : GameTime(Math.Max(role.GuildLastSeen, m.JoinTime));
                info._daily_contrib = m.DailyContrib;
                info._weekly_contrib = m.WeeklyContrib;
                ok._members.Add(info);
            }
            foreach (KeyValuePair<int, int> skill in guild.Skills)
            {
                ok._skill_infos.Add(new GuildSkillInfo { _id = (ushort)skill.Key, _level = (ushort)skill.Value });
            }
            _c.Role.GuildLastSeen = Now;
            _c.Reply(_p, InCodes.GuildQueryMyGuildInfoOk, ok);
        }

        [Serves(OutCodes.GuildQueryEnableJoinDelay)]
        private void GuildQueryEnableJoinDelay(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                Ng(_c, _p);
                return;
            }
            _c.Reply(_p, InCodes.GuildQueryEnableJoinDelayOk, new GuildQueryEnableJoinDelayOk { _seconds_left = (uint)Math.Max(0, _c.Role.GuildRejoinTime - Now) });
        }

        /// <summary>OpNg2: 1 the name is taken, 3 too few diamonds, 4 no name; OpNg: in a guild or not yet allowed to join one.</summary>
        [Serves(OutCodes.GuildCreate)]
        private void GuildCreate(LogicConnection _c, Packet _p)
        {
            GuildCreate body = LogicConnection.Unpack<GuildCreate>(_p);
            if (body == null || _c.Role == null || GuildOf(_c) != null || _c.Role.GuildRejoinTime > Now)
            {
                Ng(_c, _p);
                return;
            }
            string name = (body._name ?? string.Empty).Trim();
            if (name.Length == 0)
            {
                Ng2(_c, _p, 4);
                return;
            }
            if (store.Guilds.Exists(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                Ng2(_c, _p, 1);
                return;
            }
            if (_c.Role.Diamond < PlayerStore.GuildCreateCost)
            {
                Ng2(_c, _p, 3);
                return;
            }
            _c.Role.Diamond -= PlayerStore.GuildCreateCost;
            PlayerStore.Guild guild = store.NewGuild(name, body._icon);
            AddMember(guild, _c.Role, 1);
            GuildLog(guild, PlayerStore.LogCreate, _c.Role.Name);
            store.Save();
            Log.Info(string.Format("logic: {0} created guild {1} ({2})", _c.Who, guild.Name, guild.Id));
            _c.Reply(_p, InCodes.GuildCreateOk, new GuildCreateOk { _guild_id = guild.Id });
            _c.Notify(InCodes.UpdateDiamondNotify, new UpdateDiamondNotify { _value = _c.Role.Diamond });
        }

        /// <summary>The guilds the role is not in, ranked, a page at a time (an empty page past the last).</summary>
        [Serves(OutCodes.GuildQueryRecommendList)]
        private void GuildQueryRecommendList(LogicConnection _c, Packet _p)
        {
            GuildQueryRecommendList body = LogicConnection.Unpack<GuildQueryRecommendList>(_p);
            if (body == null || _c.Role == null)
            {
                Ng(_c, _p);
                return;
            }
            GuildQueryRecommendListOk ok = new GuildQueryRecommendListOk();
            foreach (PlayerStore.Guild g in RankedGuilds().Where(g => MemberOf(g, _c.Role.PlayerId) == null).Skip(body._page_idx * GuildPageSize).Take(GuildPageSize))
            {
                ok._guild_infos.Add(Info(g));
            }
            _c.Reply(_p, InCodes.GuildQueryRecommendListOk, ok);
        }

        /// <summary>A guild by its id or its name; OpNg when there is none.</summary>
        [Serves(OutCodes.GuildSearchByNameOrId)]
        private void GuildSearchByNameOrId(LogicConnection _c, Packet _p)
        {
            GuildSearchByNameOrId body = LogicConnection.Unpack<GuildSearchByNameOrId>(_p);
            string key = body == null ? string.Empty : (body._name_or_id ?? string.Empty).Trim();
            uint id;
            PlayerStore.Guild guild = store.Guilds.Find(g => string.Equals(g.Name, key, StringComparison.OrdinalIgnoreCase))
                ?? (uint.TryParse(key, out id) ? store.Guilds.Find(g => g.Id == id) : null);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            GuildSearchByNameOrIdOk ok = new GuildSearchByNameOrIdOk();
            ok._guild_info = Info(guild);
            _c.Reply(_p, InCodes.GuildSearchByNameOrIdOk, ok);
        }

        [Serves(OutCodes.GuildQueryMyJoinRequestList)]
        private void GuildQueryMyJoinRequestList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                Ng(_c, _p);
                return;
            }
            GuildQueryMyJoinRequestListOk ok = new GuildQueryMyJoinRequestListOk();
            foreach (PlayerStore.Guild g in store.Guilds)
            {
                PlayerStore.GuildRequest request = g.Requests.Find(r => r.PlayerId == _c.Role.PlayerId);
                if (request == null)
                {
                    continue;
                }
                GuildInfo info = Info(g);
                ok._request_list.Add(new GuildJoinRequest
                {
                    _guild_id = g.Id, _icon = info._icon, _name = g.Name, _num_members = info._num_members, _max_members = info._max_members, _level = info._level,
                    _level_require = info._level_require, _power_require = info._power_require, _declaration = g.Declaration, _rank = info._rank, _req_ts = GameTime(request.Time),
                });
            }
            _c.Reply(_p, InCodes.GuildQueryMyJoinRequestListOk, ok);
        }

        /// <summary>The request waits for the leader or a vice leader, who see its red point; the guild's level condition is kept.</summary>
        [Serves(OutCodes.GuildRequestJoin)]
        private void GuildRequestJoin(LogicConnection _c, Packet _p)
        {
            GuildRequestJoin body = LogicConnection.Unpack<GuildRequestJoin>(_p);
            PlayerStore.Guild guild = body == null ? null : store.Guilds.Find(g => g.Id == body._guild_id);
            if (guild == null || _c.Role == null || GuildOf(_c) != null || _c.Role.GuildRejoinTime > Now
                || _c.Role.Level < guild.LevelRequire || guild.Members.Count >= MaxMembers(guild))
            {
                Ng(_c, _p);
                return;
            }
            if (!guild.Requests.Exists(r => r.PlayerId == _c.Role.PlayerId))
            {
                guild.Requests.Add(new PlayerStore.GuildRequest { PlayerId = _c.Role.PlayerId, Time = Now });
            }
            foreach (PlayerStore.GuildMember m in guild.Members.Where(m => m.Job <= 2))
            {
                LogicConnection leader = InWorld(m.PlayerId);
                if (leader != null)
                {
                    leader.Notify(InCodes.GuildRedPointInfoNotify, new GuildRedPointInfoNotify { _exists_join_request = true });
                }
            }
            Ok(_c, _p);
        }

        [Serves(OutCodes.GuildCancelJoinRequest)]
        private void GuildCancelJoinRequest(LogicConnection _c, Packet _p)
        {
            GuildCancelJoinRequest body = LogicConnection.Unpack<GuildCancelJoinRequest>(_p);
            PlayerStore.Guild guild = body == null ? null : store.Guilds.Find(g => g.Id == body._guild_id);
            if (guild == null || _c.Role == null || guild.Requests.RemoveAll(r => r.PlayerId == _c.Role.PlayerId) == 0)
            {
                Ng(_c, _p);
                return;
            }
            Ok(_c, _p);
        }
        #endregion

        #region The leader's side: join requests
        /// <summary>The member asking, if it may manage join requests (leader or vice leader).</summary>
        private PlayerStore.Guild ManagedGuild(LogicConnection _c, int _maxJob)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                return null;
            }
            return MemberOf(guild, _c.Role.PlayerId).Job <= _maxJob ? guild : null;
        }

        [Serves(OutCodes.GuildQueryJoinRequestList)]
        private void GuildQueryJoinRequestList(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = ManagedGuild(_c, 2);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            GuildQueryJoinRequestListOk ok = new GuildQueryJoinRequestListOk();
            foreach (PlayerStore.GuildRequest r in guild.Requests)
            {
                PlayerStore.Role role = store.FindRole(r.PlayerId);
                if (role != null)
                {
                    ok._req_list.Add(new GuildJoinRequestInfo
                    {
                        _player_id = role.PlayerId, _name = role.Name, _icon = (byte)ModesIcon(role), _level = (byte)role.Level, _req_ts = GameTime(r.Time),
                    });
                }
            }
            _c.Reply(_p, InCodes.GuildQueryJoinRequestListOk, ok);
        }

        /// <summary>OpNg when the one asking joined another guild meanwhile, or the guild is full.</summary>
        [Serves(OutCodes.GuildAcceptJoin)]
        private void GuildAcceptJoin(LogicConnection _c, Packet _p)
        {
            GuildAcceptJoin body = LogicConnection.Unpack<GuildAcceptJoin>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 2);
            PlayerStore.GuildRequest request = guild == null || body == null ? null : guild.Requests.Find(r => r.PlayerId == body._player_id);
            PlayerStore.Role role = request == null ? null : store.FindRole(request.PlayerId);
            if (role == null || store.GuildOf(role) != null || guild.Members.Count >= MaxMembers(guild))
            {
                if (guild != null && body != null)
                {
                    guild.Requests.RemoveAll(r => r.PlayerId == body._player_id);
                    store.Save();
                }
                Ng(_c, _p);
                return;
            }
            AddMember(guild, role, 4);
            GuildLog(guild, PlayerStore.LogJoin, role.Name);
            LogicConnection joined = InWorld(role.PlayerId);
            if (joined != null)
            {
                joined.Notify(InCodes.GuildJoinNotify, new GuildJoinNotify { _guild_id = guild.Id, _guild_name = guild.Name });
            }
            Ok(_c, _p);
        }

        private void Refuse(PlayerStore.Guild _guild, uint _playerId)
        {
            _guild.Requests.RemoveAll(r => r.PlayerId == _playerId);
            LogicConnection refused = InWorld(_playerId);
            if (refused != null)
            {
                refused.Notify(InCodes.GuildRefuseJoinNotify, new GuildRefuseJoinNotify { _guild_id = _guild.Id, _guild_name = _guild.Name });
            }
        }

        [Serves(OutCodes.GuildRefuseJoin)]
        private void GuildRefuseJoin(LogicConnection _c, Packet _p)
        {
            GuildRefuseJoin body = LogicConnection.Unpack<GuildRefuseJoin>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 2);
            if (guild == null || body == null || !guild.Requests.Exists(r => r.PlayerId == body._player_id))
            {
                Ng(_c, _p);
                return;
            }
            Refuse(guild, body._player_id);
            Ok(_c, _p);
        }

        [Serves(OutCodes.GuildRefuseJoinAll)]
        private void GuildRefuseJoinAll(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = ManagedGuild(_c, 2);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            foreach (PlayerStore.GuildRequest r in guild.Requests.ToList())
            {
                Refuse(guild, r.PlayerId);
            }
            Ok(_c, _p);
        }
        #endregion

        #region Members and jobs
        /// <summary>The leader and vice leaders kick members of a lower job.</summary>
        [Serves(OutCodes.GuildKick)]
        private void GuildKick(LogicConnection _c, Packet _p)
        {
            GuildKick body = LogicConnection.Unpack<GuildKick>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 2);
            PlayerStore.GuildMember target = guild == null || body == null ? null : MemberOf(guild, body._player_id);
            PlayerStore.Role role = target == null ? null : store.FindRole(target.PlayerId);
            if (role == null || target.Job <= MemberOf(guild, _c.Role.PlayerId).Job)
            {
                Ng(_c, _p);
                return;
            }
            RemoveMember(guild, role);
            GuildLog(guild, PlayerStore.LogKick, role.Name);
            LogicConnection kicked = InWorld(role.PlayerId);
            if (kicked != null)
            {
                kicked.Notify(InCodes.GuildKickOutNotify, new GuildKickOutNotify());
            }
            Ok(_c, _p);
        }

        /// <summary>The leader gives a member a job; job 1 hands over the lead (the old leader becomes a normal member).</summary>
        [Serves(OutCodes.GuildChangeJob)]
        private void GuildChangeJob(LogicConnection _c, Packet _p)
        {
            GuildChangeJob body = LogicConnection.Unpack<GuildChangeJob>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            PlayerStore.GuildMember target = guild == null || body == null ? null : MemberOf(guild, body._player_id);
            PlayerStore.Role role = target == null ? null : store.FindRole(target.PlayerId);
            if (role == null || target.PlayerId == _c.Role.PlayerId || body._job < 1 || body._job > 4)
            {
                Ng(_c, _p);
                return;
            }
            if (body._job == 1)
            {
                MemberOf(guild, _c.Role.PlayerId).Job = 4;
            }
            target.Job = body._job;
            int[] logTypes = { PlayerStore.LogLeader, PlayerStore.LogVice, PlayerStore.LogElite, PlayerStore.LogNormal };
            GuildLog(guild, logTypes[body._job - 1], role.Name);
            Ok(_c, _p);
        }

        [Serves(OutCodes.GuildSetJobName)]
        private void GuildSetJobName(LogicConnection _c, Packet _p)
        {
            GuildSetJobName body = LogicConnection.Unpack<GuildSetJobName>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            if (guild == null || body == null)
            {
                Ng(_c, _p);
                return;
            }
            guild.LeaderName = body._leader_name ?? string.Empty;
            guild.ViceLeaderName = body._vice_leader_name ?? string.Empty;
            guild.EliteName = body._elite_name ?? string.Empty;
            guild.NormalName = body._normal_name ?? string.Empty;
            Ok(_c, _p);
        }

        [Serves(OutCodes.GuildLeave)]
        private void GuildLeave(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            RemoveMember(guild, _c.Role);
            if (guild.Members.Count > 0)
            {
                GuildLog(guild, PlayerStore.LogLeave, _c.Role.Name);
            }
            Ok(_c, _p);
        }

        /// <summary>
        /// A member takes the lead from a leader out of the world for RefGeneral guildLeaderOfflineTime
        /// seconds since it last asked anything of its guild; the leader becomes a normal member, as the
        /// client sets them, and the members hear it by the log.
        /// </summary>
        [Serves(OutCodes.GuildAccuseLeader)]
        private void GuildAccuseLeader(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            PlayerStore.GuildMember leader = guild == null ? null : guild.Members.Find(m => m.Job == 1);
            PlayerStore.Role leaderRole = leader == null ? null : store.FindRole(leader.PlayerId);
            if (leaderRole == null || leader.PlayerId == _c.Role.PlayerId || InWorld(leader.PlayerId) != null
                || Now - Math.Max(leaderRole.GuildLastSeen, leader.JoinTime) < HeroConfig.GeneralInt("guildLeaderOfflineTime"))
            {
                Ng(_c, _p);
                return;
            }
            leader.Job = 4;
            MemberOf(guild, _c.Role.PlayerId).Job = 1;
            Log.Info(string.Format("logic: {0} takes the lead of guild {1} from {2}", _c.Who, guild.Name, leaderRole.Name));
            GuildLog(guild, PlayerStore.LogLeader, _c.Role.Name);
            Ok(_c, _p);
        }
        #endregion

        #region What the leader edits
        [Serves(OutCodes.GuildQueryManageInfo)]
        private void GuildQueryManageInfo(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            _c.Reply(_p, InCodes.GuildQueryManageInfoOk, new GuildQueryManageInfoOk { _declaration = guild.Declaration, _level_require = (byte)guild.LevelRequire, _power_require = guild.PowerRequire });
        }

        [Serves(OutCodes.GuildChangeName)]
        private void GuildChangeName(LogicConnection _c, Packet _p)
        {
            GuildChangeName body = LogicConnection.Unpack<GuildChangeName>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            string name = body == null ? string.Empty : (body._name ?? string.Empty).Trim();
            if (guild == null || name.Length == 0 || store.Guilds.Exists(g => g != guild && string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                Ng(_c, _p);
                return;
            }
            guild.Name = name;
            Ok(_c, _p);
        }

        [Serves(OutCodes.GuildChangeIcon)]
        private void GuildChangeIcon(LogicConnection _c, Packet _p)
        {
            GuildChangeIcon body = LogicConnection.Unpack<GuildChangeIcon>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            if (guild == null || body == null)
            {
                Ng(_c, _p);
                return;
            }
            guild.Icon = body._icon;
            Ok(_c, _p);
        }

        [Serves(OutCodes.GuildSetNotice)]
        private void GuildSetNotice(LogicConnection _c, Packet _p)
        {
            GuildSetNotice body = LogicConnection.Unpack<GuildSetNotice>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            if (guild == null || body == null)
            {
                Ng(_c, _p);
                return;
            }
            guild.Notice = body._notice ?? string.Empty;
            Ok(_c, _p);
        }

        [Serves(OutCodes.GuildSetDeclaration)]
        private void GuildSetDeclaration(LogicConnection _c, Packet _p)
        {
            GuildSetDeclaration body = LogicConnection.Unpack<GuildSetDeclaration>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            if (guild == null || body == null)
            {
                Ng(_c, _p);
                return;
            }
            guild.Declaration = body._declaration ?? string.Empty;
            Ok(_c, _p);
        }

        [Serves(OutCodes.GuildSetJoinCondition)]
        private void GuildSetJoinCondition(LogicConnection _c, Packet _p)
        {
            GuildSetJoinCondition body = LogicConnection.Unpack<GuildSetJoinCondition>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            if (guild == null || body == null)
            {
                Ng(_c, _p);
                return;
            }
            guild.LevelRequire = body._level_require;
            guild.PowerRequire = body._power_require;
            Ok(_c, _p);
        }
        #endregion

        #region Log and chat
        [Serves(OutCodes.GuildQueryLogList)]
        private void GuildQueryLogList(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            GuildQueryLogListOk ok = new GuildQueryLogListOk();
            foreach (PlayerStore.GuildLogLine line in guild.Logs)
            {
                ok._logs.Add(new GuildLog { _log_type = (byte)line.Type, _name = line.Name, _ts = GameTime(line.Time) });
            }
            _c.Reply(_p, InCodes.GuildQueryLogListOk, ok);
        }

        [Serves(OutCodes.GuildQueryChatList)]
        private void GuildQueryChatList(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            GuildQueryChatListOk ok = new GuildQueryChatListOk();
            foreach (PlayerStore.GuildChatLine line in guild.Chats)
            {
                PlayerStore.Role role = store.FindRole(line.PlayerId);
                ok._chats.Add(new GuildChat
                {
                    _player_id = line.PlayerId, _name = role != null ? role.Name : string.Empty, _level = (byte)(role != null ? role.Level : 0),
                    _icon = (byte)(role == null ? 0 : ModesIcon(role)), _content = line.Content, _ts = GameTime(line.Time),
                });
            }
            _c.Reply(_p, InCodes.GuildQueryChatListOk, ok);
        }

        /// <summary>Kept (the newest 50) and sent to the members in the world, the speaker too.</summary>
        [Serves(OutCodes.GuildAddChat)]
        private void GuildAddChat(LogicConnection _c, Packet _p)
        {
            GuildAddChat body = LogicConnection.Unpack<GuildAddChat>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null || body == null || string.IsNullOrEmpty(body._content))
            {
                Ng(_c, _p);
                return;
            }
            PlayerStore.GuildChatLine line = new PlayerStore.GuildChatLine { PlayerId = _c.Role.PlayerId, Content = body._content, Time = Now };
            guild.Chats.Add(line);
            if (guild.Chats.Count > 50)
            {
                guild.Chats.RemoveAt(0);
            }
            Ok(_c, _p);
            NotifyMembers(guild, InCodes.GuildAddChatNotify, new GuildAddChatNotify
            {
                _player_id = line.PlayerId, _name = _c.Role.Name, _level = (byte)_c.Role.Level, _icon = (byte)ModesIcon(_c.Role),
                _content = line.Content, _ts = GameTime(line.Time),
            });
        }
        #endregion

        #region The goddess prayer
        private GuildQueryBlessOk BlessInfo(PlayerStore.Guild _guild, PlayerStore.Role _role)
        {
            // The guild's prayers of a day that open the three chests (RefGuildLevel prayRequirement of its level).
            List<int> chests = HeroConfig.IntList(HeroConfig.Row("RefGuildLevel", "level", _guild.Level), "prayRequirement");
            GuildQueryBlessOk ok = new GuildQueryBlessOk();
            ok._god_level = (uint)_guild.GodLevel;
            ok._god_today_exp = _guild.GodTodayExp;
            ok._god_exp = _guild.GodExp;
            ok._bless_times = (uint)_guild.BlessTimes;
            ok._bless_award_progress = (uint)_role.BlessAwardProgress;
            ok._enable_get_bless_award = _role.BlessAwardProgress < chests.Count && _guild.BlessTimes >= chests[_role.BlessAwardProgress];
            ok._my_bless_times = (uint)_role.MyBlessTimes;
            foreach (int type in _role.BlessTypes)
            {
                ok._god_bless_state.Add((byte)type);
            }
            return ok;
        }

        [Serves(OutCodes.GuildQueryBless)]
        private void GuildQueryBless(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            NewDay(_c.Role, guild);
            _c.Reply(_p, InCodes.GuildQueryBlessOk, BlessInfo(guild, _c.Role));
        }

        /// <summary>
        /// A prayer of type 1, 2 or 3, up to the day's limit (RefGeneral GuildPrayLimit), costs
        /// what the prayer window shows (GuildPrayCostQuantity, in the item of GuildPrayCostType);
        /// the goddess, the guild (exp, fund) and the member (contribution, guild medals, items)
        /// gain what the window's tooltip shows (RefGuildGoddess of the goddess level and type).
        /// </summary>
        [Serves(OutCodes.GuildBless)]
        private void GuildBless(LogicConnection _c, Packet _p)
        {
            GuildBless body = LogicConnection.Unpack<GuildBless>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null || body == null || body._bless_type < 1 || body._bless_type > 3)
            {
                Ng(_c, _p);
                return;
            }
            PlayerStore.Role role = _c.Role;
            NewDay(role, guild);
            int t = body._bless_type - 1;
            List<int> costs = UgcData.GeneralList("GuildPrayCostQuantity").ConvertAll(int.Parse);
            List<int> costItems = UgcData.GeneralList("GuildPrayCostType").ConvertAll(int.Parse);
            Dictionary<string, string> gains = HeroConfig.Row("RefGuildGoddess", "id", guild.GodLevel * 10 + body._bless_type);
            if (t >= costs.Count || t >= costItems.Count || gains == null || role.MyBlessTimes >= HeroConfig.GeneralInt("GuildPrayLimit")
                || Held(role, costItems[t]) < costs[t])
            {
                Ng(_c, _p);
                return;
            }
            List<int> changed = new List<int>();
            Change(role, costItems[t], -costs[t], changed);
            role.MyBlessTimes++;
            if (!role.BlessTypes.Contains(body._bless_type))
            {
                role.BlessTypes.Add(body._bless_type);
            }
            guild.BlessTimes++;
            uint godExp = (uint)HeroConfig.Int(gains, "goddessExp");
            guild.GodTodayExp += godExp;
            guild.GodExp += godExp;
            // The goddess exp each level needs (RefGuildGoddessExp; 0 at the last level).
            int need;
            while ((need = HeroConfig.Int(HeroConfig.Row("RefGuildGoddessExp", "goddessLv", guild.GodLevel), "needExp")) > 0 && guild.GodExp >= need)
            {
                guild.GodExp -= (uint)need;
                guild.GodLevel++;
            }
            AddGuildExp(guild, HeroConfig.Int(gains, "guildExp"));
            guild.Fund += (uint)HeroConfig.Int(gains, "guildMoney");
            PlayerStore.GuildMember member = MemberOf(guild, role.PlayerId);
            member.DailyContrib += (uint)HeroConfig.Int(gains, "guildContribution");
            member.WeeklyContrib += (uint)HeroConfig.Int(gains, "guildContribution");
            role.GuildMedal += (uint)HeroConfig.Int(gains, "guildMedal");
            GuildLog(guild, PlayerStore.LogPray, role.Name);

            GuildBlessOk ok = new GuildBlessOk();
            GiveListed(role, gains, "itemID", "itemQuantity", ok._gain_item_batch, changed);
            store.Save();
            ok._god_today_exp = guild.GodTodayExp;
            ok._god_exp_add = godExp;
            ok._god_exp = guild.GodExp;
            ok._god_level = (byte)guild.GodLevel;
            ok._today_bless_times = (uint)guild.BlessTimes;
            ok._my_bless_times = (uint)role.MyBlessTimes;
            _c.Reply(_p, InCodes.GuildBlessOk, ok);
            NotifyGains(_c, role, changed);
            NotifyGuildMedal(_c, role);
            NotifyMembers(guild, InCodes.GuildFundChangeNotify, new GuildFundChangeNotify { _value = guild.Fund });
        }

        /// <summary>Opens the member's next prayer chest once the guild's prayers of the day reach it, and gives its items.</summary>
        [Serves(OutCodes.GuildGetBlessAward)]
        private void GuildGetBlessAward(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            NewDay(_c.Role, guild);
            if (!BlessInfo(guild, _c.Role)._enable_get_bless_award)
            {
                Ng(_c, _p);
                return;
            }
            _c.Role.BlessAwardProgress++;
            // The chest's items as the prayer window lists them (RefGuildLevel of the guild's level).
            Dictionary<string, string> level = HeroConfig.Row("RefGuildLevel", "level", guild.Level);
            GuildGetBlessAwardOk ok = new GuildGetBlessAwardOk { _new_progress = (uint)_c.Role.BlessAwardProgress };
            List<int> changed = new List<int>();
            GiveListed(_c.Role, level, "chest_" + _c.Role.BlessAwardProgress + "_item", "chest_" + _c.Role.BlessAwardProgress + "_itemQuantity", ok._gain_item_batch, changed);
            GiveGuildGifts(guild, _c.Role, null);
            NotifyGains(_c, _c.Role, changed);
            _c.Reply(_p, InCodes.GuildGetBlessAwardOk, ok);
        }
        #endregion

        #region Gifts
        /// <summary>RefGuildGiftEvent: the gift of a guild chest opened (GuildGiftSource.GuildChestOpen).</summary>
        private const int GiftOfChestOpened = 1;

        /// <summary>The guild's gift chest and the member's gifts.</summary>
        [Serves(OutCodes.GuildQueryGifts)]
        private void GuildQueryGifts(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            GuildQueryGiftsOk ok = new GuildQueryGiftsOk();
            ok._chest_level = (byte)guild.ChestLevel;
            ok._chest_exp = guild.ChestExp;
            ok._curr_chest_id = (ushort)guild.ChestId;
            ok._chest_shard = guild.ChestShard;
            foreach (PlayerStore.GuildGiftEntry gift in MemberOf(guild, _c.Role.PlayerId).Gifts)
            {
                ok._gift_set.Add(new NetClient.GuildGift { _from_type = (ushort)gift.FromType, _from_value = gift.FromValue, _player_name = gift.PlayerName });
            }
            _c.Reply(_p, InCodes.GuildQueryGiftsOk, ok);
        }

        /// <summary>
        /// A member opened a guild chest: each member gets a gift from it; the members in the world
        /// hear it (GuildGainGiftNotify), but for _quiet, who is told in its own reply.
        /// </summary>
        private void GiveGuildGifts(PlayerStore.Guild _guild, PlayerStore.Role _opener, PlayerStore.Role _quiet)
        {
            foreach (PlayerStore.GuildMember m in _guild.Members)
            {
                m.Gifts.Add(new PlayerStore.GuildGiftEntry { FromType = GiftOfChestOpened, FromValue = _opener.PlayerId, PlayerName = _opener.Name });
                LogicConnection c = _quiet != null && m.PlayerId == _quiet.PlayerId ? null : InWorld(m.PlayerId);
                if (c != null)
                {
                    c.Notify(InCodes.GuildGainGiftNotify, new GuildGainGiftNotify { _type = 1 });
                }
            }
        }

        /// <summary>
        /// Opens a gift of the member: the reward of its RefGuildGift row (RefReward's items), its
        /// fragments in the guild's chest, which levels up by RefGuildChestLevel and, holding its
        /// RefGuildChest row's fragments, opens: each member gets a gift (the opener's in _newGifts).
        /// </summary>
        private void OpenGuildGift(PlayerStore.Guild _guild, PlayerStore.Role _role, PlayerStore.GuildGiftEntry _gift, GainItemBatch _batch, List<int> _changed, List<ushort> _newGifts)
        {
            MemberOf(_guild, _role.PlayerId).Gifts.Remove(_gift);
            Dictionary<string, string> gift = HeroConfig.Row("RefGuildGift", "id", HeroConfig.Int(HeroConfig.Row("RefGuildGiftEvent", "id", _gift.FromType), "giftId"));
            GiveListed(_role, HeroConfig.Row("RefReward", "Id", HeroConfig.Int(gift, "rewardId")), "ItemList", "ItemCountMinList", _batch, _changed);
            _guild.ChestExp += PlayerStore.GuildGiftFragments;
            _guild.ChestShard += PlayerStore.GuildGiftFragments;
            int need = HeroConfig.Int(HeroConfig.Row("RefGuildChestLevel", "id", _guild.ChestLevel), "fragmentRequirement");
            if (_guild.ChestExp >= need && HeroConfig.Row("RefGuildChestLevel", "id", _guild.ChestLevel + 1) != null)
            {
                _guild.ChestExp -= (uint)need;
                _guild.ChestLevel++;
            }
            need = HeroConfig.Int(HeroConfig.Row("RefGuildChest", "id", _guild.ChestId), "fragmentRequirement");
            if (need > 0 && _guild.ChestShard >= need)
            {
                _guild.ChestShard -= (uint)need;
                GiveGuildGifts(_guild, _role, _role);
                _newGifts.Add(GiftOfChestOpened);
            }
        }

        /// <summary>OpNg2 1: not in a guild; 2: no such gift.</summary>
        [Serves(OutCodes.GuildOpenGift)]
        private void GuildOpenGift(LogicConnection _c, Packet _p)
        {
            GuildOpenGift body = LogicConnection.Unpack<GuildOpenGift>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null || body == null)
            {
                Ng2(_c, _p, 1);
                return;
            }
            PlayerStore.GuildGiftEntry gift = MemberOf(guild, _c.Role.PlayerId).Gifts.Find(g => g.FromType == body._from_type && g.FromValue == body._from_value);
            if (gift == null)
            {
                Ng2(_c, _p, 2);
                return;
            }
            GuildOpenGiftOk ok = new GuildOpenGiftOk();
            List<int> changed = new List<int>();
            OpenGuildGift(guild, _c.Role, gift, ok._gain_item_batch, changed, ok._new_gift_from_type_set);
            ok._fragment = PlayerStore.GuildGiftFragments;
            ok._chest_level = (byte)guild.ChestLevel;
            ok._chest_exp = guild.ChestExp;
            ok._curr_chest_id = (uint)guild.ChestId;
            ok._chest_shard = guild.ChestShard;
            NotifyGains(_c, _c.Role, changed);
            _c.Reply(_p, InCodes.GuildOpenGiftOk, ok);
        }

        /// <summary>Opens each gift the member had when it asked; OpNg when it has none.</summary>
        [Serves(OutCodes.GuildOpenGiftsOneKey)]
        private void GuildOpenGiftsOneKey(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            List<PlayerStore.GuildGiftEntry> gifts = guild == null ? null : MemberOf(guild, _c.Role.PlayerId).Gifts.ToList();
            if (gifts == null || gifts.Count == 0)
            {
                Ng(_c, _p);
                return;
            }
            GuildOpenGiftsOneKeyOk ok = new GuildOpenGiftsOneKeyOk();
            List<int> changed = new List<int>();
            foreach (PlayerStore.GuildGiftEntry gift in gifts)
            {
                GuildGiftsRewadList reward = new GuildGiftsRewadList { _from_type = (ushort)gift.FromType, _from_value = gift.FromValue, _fragment = PlayerStore.GuildGiftFragments };
                OpenGuildGift(guild, _c.Role, gift, reward._gain_item_batch, changed, ok._new_gift_from_type_set);
                ok._gain_rewards.Add(reward);
            }
            ok._chest_level = (byte)guild.ChestLevel;
            ok._chest_exp = guild.ChestExp;
            ok._curr_chest_id = (uint)guild.ChestId;
            ok._chest_shard = guild.ChestShard;
            NotifyGains(_c, _c.Role, changed);
            _c.Reply(_p, InCodes.GuildOpenGiftsOneKeyOk, ok);
        }
        #endregion

        #region Hero shard help
        private static GuildHeroShardHelp HelpInfo(PlayerStore.ShardHelp _help, PlayerStore.Role _owner, uint _me)
        {
            return new GuildHeroShardHelp
            {
                _help_id = _help.Id, _player_id = _help.PlayerId, _name = _owner != null ? _owner.Name : string.Empty, _hero_id = (ushort)_help.HeroId,
                _donate_times = (byte)_help.Donors.Count, _my_donate_times = (byte)_help.Donors.Count(d => d == _me), _help_ts = GameTime(_help.Time),
            };
        }

        [Serves(OutCodes.GuildQueryHeroShardHelpList)]
        private void GuildQueryHeroShardHelpList(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null)
            {
                Ng(_c, _p);
                return;
            }
            NewDay(_c.Role, guild);
            GuildQueryHeroShardHelpListOk ok = new GuildQueryHeroShardHelpListOk();
            ok._today_donate_times = (byte)_c.Role.DonateTimes;
            foreach (PlayerStore.ShardHelp help in guild.Helps)
            {
                ok._help_list.Add(HelpInfo(help, store.FindRole(help.PlayerId), _c.Role.PlayerId));
            }
            _c.Reply(_p, InCodes.GuildQueryHeroShardHelpListOk, ok);
        }

        /// <summary>One open request a member, for a hero it has.</summary>
        [Serves(OutCodes.GuildRequestHeroShardHelp)]
        private void GuildRequestHeroShardHelp(LogicConnection _c, Packet _p)
        {
            GuildRequestHeroShardHelp body = LogicConnection.Unpack<GuildRequestHeroShardHelp>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null || body == null || guild.Helps.Exists(h => h.PlayerId == _c.Role.PlayerId) || !_c.Role.Heroes.Exists(h => h.Id == body._hero_id))
            {
                Ng(_c, _p);
                return;
            }
            PlayerStore.ShardHelp help = new PlayerStore.ShardHelp { Id = store.NewGuildHelpId(), PlayerId = _c.Role.PlayerId, HeroId = body._hero_id, Time = Now };
            guild.Helps.Add(help);
            store.Save();
            _c.Reply(_p, InCodes.GuildRequestHeroShardHelpOk, new GuildRequestHeroShardHelpOk());
            NotifyMembers(guild, InCodes.GuildAddHeroShardHelpNotify, new GuildAddHeroShardHelpNotify { _help = HelpInfo(help, _c.Role, 0) });
        }

        /// <summary>A member gives one shard of the hero from its own items, up to the day's limit and the request's need.</summary>
        [Serves(OutCodes.GuildDonateHeroShard)]
        private void GuildDonateHeroShard(LogicConnection _c, Packet _p)
        {
            GuildDonateHeroShard body = LogicConnection.Unpack<GuildDonateHeroShard>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            PlayerStore.ShardHelp help = guild == null || body == null ? null : guild.Helps.Find(h => h.Id == body._help_id);
            if (help == null)
            {
                Ng(_c, _p);
                return;
            }
            NewDay(_c.Role, guild);
            int have;
            int shardId = ShardItemOf(help.HeroId);
            if (help.PlayerId == _c.Role.PlayerId || help.Donors.Count >= PlayerStore.GuildShardsPerHelp || _c.Role.DonateTimes >= PlayerStore.GuildShardGiveTimesMax
                || !_c.Role.Items.TryGetValue(shardId, out have) || have <= 0)
            {
                Ng(_c, _p);
                return;
            }
            _c.Role.Items[shardId] = have - 1;
            _c.Role.DonateTimes++;
            help.Donors.Add(_c.Role.PlayerId);
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
            NotifyMembers(guild, InCodes.GuildUpdateHeroShardHelpNotify, new GuildUpdateHeroShardHelpNotify { _help_id = help.Id, _quantity = (byte)help.Donors.Count });
        }

        /// <summary>The shard item of a hero (RefCardShard: hero 111's is 1911).</summary>
        private static int ShardItemOf(int _heroId)
        {
            return 1000 + _heroId;
        }

        /// <summary>The member takes the shards its request collected; the request goes.</summary>
        [Serves(OutCodes.GuildObtainHeroShard)]
        private void GuildObtainHeroShard(LogicConnection _c, Packet _p)
        {
            GuildObtainHeroShard body = LogicConnection.Unpack<GuildObtainHeroShard>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            PlayerStore.ShardHelp help = guild == null || body == null ? null : guild.Helps.Find(h => h.Id == body._help_id && h.PlayerId == _c.Role.PlayerId);
            if (help == null || help.Donors.Count == 0)
            {
                Ng(_c, _p);
                return;
            }
            int shardItem = ShardItemOf(help.HeroId);
            int have;
            _c.Role.Items.TryGetValue(shardItem, out have);
            _c.Role.Items[shardItem] = have + help.Donors.Count;
            guild.Helps.Remove(help);
            store.Save();
            GuildObtainHeroShardOk ok = new GuildObtainHeroShardOk();
            foreach (IGrouping<uint, uint> donor in help.Donors.GroupBy(d => d))
            {
                PlayerStore.Role role = store.FindRole(donor.Key);
                ok._list.Add(new GuildObtainHeroShardInfo { _name = role != null ? role.Name : string.Empty, _quantity = (byte)donor.Count() });
            }
            _c.Reply(_p, InCodes.GuildObtainHeroShardOk, ok);
            NotifyMembers(guild, InCodes.GuildRemoveHeroShardHelpNotify, new GuildRemoveHeroShardHelpNotify { _help_id = help.Id });
        }
        #endregion

        #region Skills
        /// <summary>The leader raises a guild skill a level with the guild's fund.</summary>
        [Serves(OutCodes.GuildSkillStudyByGuild)]
        private void GuildSkillStudyByGuild(LogicConnection _c, Packet _p)
        {
            GuildSkillStudyByGuild body = LogicConnection.Unpack<GuildSkillStudyByGuild>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            int level = 0;
            if (guild == null || body == null || body._id < 1 || body._id > 10)
            {
                Ng(_c, _p);
                return;
            }
            guild.Skills.TryGetValue(body._id, out level);
            if (level >= PlayerStore.GuildSkillMaxLevel || guild.Fund < PlayerStore.GuildSkillFundCost)
            {
                Ng2(_c, _p, 0);
                return;
            }
            guild.Fund -= PlayerStore.GuildSkillFundCost;
            guild.Skills[body._id] = level + 1;
            store.Save();
            _c.Reply(_p, InCodes.GuildSkillStudyByGuildOk, new GuildSkillStudyByGuildOk { _level = (ushort)(level + 1) });
            NotifyMembers(guild, InCodes.GuildSkillLevelChangeNotify, new GuildSkillLevelChangeNotify { _id = body._id, _level = (ushort)(level + 1) });
            NotifyMembers(guild, InCodes.GuildFundChangeNotify, new GuildFundChangeNotify { _value = guild.Fund });
        }

        /// <summary>A member learns a skill a level, up to the guild's, with its guild medals and gold.</summary>
        [Serves(OutCodes.GuildSkillStudyByPlayer)]
        private void GuildSkillStudyByPlayer(LogicConnection _c, Packet _p)
        {
            GuildSkillStudyByPlayer body = LogicConnection.Unpack<GuildSkillStudyByPlayer>(_p);
            PlayerStore.Guild guild = GuildOf(_c);
            if (guild == null || body == null)
            {
                Ng(_c, _p);
                return;
            }
            int guildLevel;
            int level;
            guild.Skills.TryGetValue(body._id, out guildLevel);
            _c.Role.GuildSkills.TryGetValue(body._id, out level);
            uint medals = PlayerStore.GuildSkillMedalCost;
            if (level >= guildLevel || _c.Role.GuildMedal < medals || _c.Role.Gold < PlayerStore.GuildSkillGoldCost)
            {
                Ng2(_c, _p, 0);
                return;
            }
            _c.Role.GuildMedal -= medals;
            _c.Role.Gold -= PlayerStore.GuildSkillGoldCost;
            _c.Role.GuildSkills[body._id] = level + 1;
            store.Save();
            _c.Reply(_p, InCodes.GuildSkillStudyByPlayerOk, new GuildSkillStudyByPlayerOk { _level = (ushort)(level + 1) });
            NotifyCurrencies(_c, _c.Role);
            NotifyGuildMedal(_c, _c.Role);
        }

        /// <summary>
        /// The leader turns guild fund into skill badges, RefGeneral guildMoneyExchangeRate fund a badge,
        /// up to the day's limit (guildMoneyExchangeDailyLimitDef, or the value of the guild's skill 10's
        /// RefGuildSkill row once studied); the members hear the fund and the badges.
        /// </summary>
        [Serves(OutCodes.GuildSkillMedalExchange)]
        private void GuildSkillMedalExchange(LogicConnection _c, Packet _p)
        {
            GuildSkillMedalExchange body = LogicConnection.Unpack<GuildSkillMedalExchange>(_p);
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            if (guild == null || body == null || body._quantity == 0)
            {
                Ng(_c, _p);
                return;
            }
            NewDay(_c.Role, guild);
            int level;
            guild.Skills.TryGetValue(10, out level);
            int limit = level == 0 ? HeroConfig.GeneralInt("guildMoneyExchangeDailyLimitDef") : HeroConfig.Int(HeroConfig.Row("RefGuildSkill", "id", 10 * 100 + level), "value");
            long cost = body._quantity * HeroConfig.GeneralInt("guildMoneyExchangeRate");
            if (guild.MedalExchanges + body._quantity > limit || guild.Fund < cost)
            {
                Ng(_c, _p);
                return;
            }
            guild.Fund -= (uint)cost;
            guild.SkillMedal += body._quantity;
            guild.MedalExchanges += (int)body._quantity;
            store.Save();
            _c.Reply(_p, InCodes.GuildSkillMedalExchangeOk, new GuildSkillMedalExchangeOk { _final_quantity = guild.SkillMedal });
            NotifyMembers(guild, InCodes.GuildFundChangeNotify, new GuildFundChangeNotify { _value = guild.Fund });
            NotifyMembers(guild, InCodes.GuildSkillMedalChangeNotify, new GuildSkillMedalChangeNotify { _value = guild.SkillMedal });
        }
        #endregion

        #region Guild war: the sign-up
        /// <summary>
        /// The guild war as this server runs it: in its sign-up stage (type 1), the guilds
        /// signed up this week ranked by their members' weekly contribution, the stage's seconds left
        /// to the week's end; with the setting GuildWarStage 3, in its fight stage instead.
        /// </summary>
        [Serves(OutCodes.GuildFightInfoQuery)]
        private void GuildFightInfoQuery(LogicConnection _c, Packet _p)
        {
            if (GuildOf(_c) == null)
            {
                Ng2(_c, _p, 0);
                return;
            }
            if (settings.GuildWarStage == 3)
            {
                // The war's fight stage, with the 5v5 squads (LogicHandlers.Fight.cs).
                GuildWarFightStage(_c, _p, GuildOf(_c));
                return;
            }
            List<PlayerStore.Guild> enrolled = WarEnrolled();
            List<string> rows = new List<string>();
            for (int i = 0; i < enrolled.Count; i++)
            {
                rows.Add(string.Format("[{0},{1},{2},{3}]", i + 1, enrolled[i].Id, System.Text.Json.JsonSerializer.Serialize(enrolled[i].Name), WeeklyContrib(enrolled[i])));
            }
            string json = string.Format("{{\"type\":1,\"stage\":1,\"cd\":{0},\"data\":[{1}]}}", SecondsToWeekEnd(), string.Join(",", rows));
            _c.Reply(_p, InCodes.GuildFightInfoQueryOk, new GuildFightInfoQueryOk { _data_json = json });
        }

        /// <summary>The leader signs the guild up for this week's war.</summary>
        [Serves(OutCodes.GuildFightEnrollJoin)]
        private void GuildFightEnrollJoin(LogicConnection _c, Packet _p)
        {
            PlayerStore.Guild guild = ManagedGuild(_c, 1);
            if (guild == null)
            {
                Ng2(_c, _p, 0);
                return;
            }
            guild.WarWeek = ThisWeek();
            store.Save();
            GuildFightEnrollJoinOk ok = new GuildFightEnrollJoinOk();
            ok._cd_time = (uint)SecondsToWeekEnd();
            List<PlayerStore.Guild> enrolled = WarEnrolled();
            for (int i = 0; i < enrolled.Count; i++)
            {
                ok._enroll_list.Add(new GuildFightEnrollInfo
                {
                    _priority = (ushort)(i + 1), _guild_id = enrolled[i].Id, _name = enrolled[i].Name, _week_contrb = WeeklyContrib(enrolled[i]), _level = (ushort)enrolled[i].Level, _exp = enrolled[i].Exp,
                });
            }
            _c.Reply(_p, InCodes.GuildFightEnrollJoinOk, ok);
        }

        private List<PlayerStore.Guild> WarEnrolled()
        {
            long week = ThisWeek();
            return store.Guilds.Where(g => g.WarWeek == week).OrderByDescending(WeeklyContrib).ThenBy(g => g.Id).ToList();
        }

        private static uint WeeklyContrib(PlayerStore.Guild _guild)
        {
            return (uint)_guild.Members.Sum(m => m.WeeklyContrib);
        }

        /// <summary>The week (Monday to Sunday, this machine's time) as the Unix second of its Monday.</summary>
        private static long ThisWeek()
        {
            DateTime today = DateTime.Today;
            DateTime monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            return new DateTimeOffset(monday).ToUnixTimeSeconds();
        }

        private static int SecondsToWeekEnd()
        {
            return (int)(ThisWeek() + 7 * 24 * 3600 - DateTimeOffset.Now.ToUnixTimeSeconds());
        }
        #endregion

        #region Guild war: records and standings
        /// <summary>A squad's fight is over: it is kept as a record of the war's fight stage (RefGuildWarStage 2). Callers hold store.Lock.</summary>
        private void GuildWarRecord(PlayerStore.Guild _red, PlayerStore.Guild _blue, bool _redWon, bool _blueWon)
        {
            store.GuildWarRecords.Add(new PlayerStore.GuildWarRecord
            {
                Id = (uint)store.GuildWarRecords.Count + 1, Stage = 2, RedId = _red.Id, BlueId = _blue.Id, RedName = _red.Name, BlueName = _blue.Name, RedWon = _redWon, BlueWon = _blueWon,
            });
            store.Save();
        }

        /// <summary>The war's fights, the first first, each "red:blue" by the side that won.</summary>
        [Serves(OutCodes.GuildFightRecordList)]
        private void GuildFightRecordList(LogicConnection _c, Packet _p)
        {
            if (GuildOf(_c) == null)
            {
                Ng(_c, _p);
                return;
            }
            GuildFightRecordListOk ok = new GuildFightRecordListOk();
            foreach (PlayerStore.GuildWarRecord r in store.GuildWarRecords)
            {
                ok._list.Add(new NetClient.GuildFightRecord
                {
                    _event_id = r.Id, _stage = (byte)r.Stage, _red_name = r.RedName, _blue_name = r.BlueName, _result = (r.RedWon ? 1 : 0) + ":" + (r.BlueWon ? 1 : 0),
                });
            }
            _c.Reply(_p, InCodes.GuildFightRecordListOk, ok);
        }

        /// <summary>The guilds signed up this week by the fights they won: rows [order, id, name, 0, 0, 0, wins].</summary>
        [Serves(OutCodes.GuildFightRankList)]
        private void GuildFightRankList(LogicConnection _c, Packet _p)
        {
            if (GuildOf(_c) == null)
            {
                Ng(_c, _p);
                return;
            }
            List<PlayerStore.Guild> ranked = WarEnrolled().OrderByDescending(WarWins).ToList();
            List<string> rows = new List<string>();
            for (int i = 0; i < ranked.Count; i++)
            {
                rows.Add(string.Format("[{0},{1},{2},0,0,0,{3}]", i + 1, ranked[i].Id, System.Text.Json.JsonSerializer.Serialize(ranked[i].Name), WarWins(ranked[i])));
            }
            _c.Reply(_p, InCodes.GuildFightRankListOk, new GuildFightRankListOk { _data_json = "[" + string.Join(",", rows) + "]" });
        }

        private int WarWins(PlayerStore.Guild _guild)
        {
            return store.GuildWarRecords.Count(r => (r.RedId == _guild.Id && r.RedWon) || (r.BlueId == _guild.Id && r.BlueWon));
        }
        #endregion
    }
}
