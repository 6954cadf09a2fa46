// Stand-in for the game's logic server: what it answers, request by request, with the game's own
// message classes (NetClient) and from its own player data (PlayerStore). The login as
// LogicSession makes it: AccLogin/AccLogin2 -> AccLoginOk, BindClient -> PlayerRoleList, role
// creation (AllocPlayerRoleName -> AllocPlayerRoleNameOk, CreatePlayerRole -> PlayerRoleBriefInfo /
// NameAlreadyExists / OpNg), EnterWorld -> MyPlayerInfo2 followed by the level, VIP and currency
// notifies; GetMyPlayerInfo(2), GetServerTime, QueryCreateTime, SetGuideData; and what the main city asks for when
// it opens (the quest guide's TaskQueryMainLine; MainWin's DailyPlayChallengeQuery is the modes' file's). Each area's
// requests are served in a file of its own (LogicHandlers.<Area>.cs): a method marked
// [Serves(OutCodes.X)] answers X. A request it does not serve is answered OpNg and logged, so the
// client's callback runs its failure branch.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using NetClient;

namespace GameServer
{
    /// <summary>Marks a LogicHandlers method (LogicConnection, Packet) that answers these requests.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ServesAttribute : Attribute
    {
        public readonly OutCodes[] Codes;

        public ServesAttribute(params OutCodes[] _codes)
        {
            Codes = _codes;
        }
    }

    /// <summary>
    /// Marks a LogicHandlers method (PlayerStore.Role, MyPlayerInfo2) that puts an area's part of
    /// the role into the EnterWorld snapshot.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class FillsSnapshotAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a LogicHandlers method (LogicConnection, PlayerStore.Role) that sends an area's
    /// notifies after the EnterWorld snapshot.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AfterEnterWorldAttribute : Attribute
    {
    }

    public partial class LogicHandlers
    {
        private readonly Settings settings;
        private readonly PlayerStore store;
        /// <summary>
        /// The login strings AccLogin handed out, to the account they stand for: a client that
        /// lost its connection binds again with its string on a new one (LogicSession.ReLogin).
        /// </summary>
        private readonly Dictionary<string, string> loginStrs = new Dictionary<string, string>();

        /// <summary>The area files' handlers, by the request they answer.</summary>
        private readonly Dictionary<OutCodes, Action<LogicConnection, Packet>> served = new Dictionary<OutCodes, Action<LogicConnection, Packet>>();
        private readonly List<Action<PlayerStore.Role, MyPlayerInfo2>> snapshotFillers = new List<Action<PlayerStore.Role, MyPlayerInfo2>>();
        private readonly List<Action<LogicConnection, PlayerStore.Role>> enterWorldNotifiers = new List<Action<LogicConnection, PlayerStore.Role>>();
        /// <summary>The open connections (the server's list; lock it to read it).</summary>
        public List<LogicConnection> Connections = new List<LogicConnection>();

        public LogicHandlers(Settings _settings, PlayerStore _store)
        {
            settings = _settings;
            store = _store;
            foreach (MethodInfo method in typeof(LogicHandlers).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.GetCustomAttribute<FillsSnapshotAttribute>() != null)
                {
                    snapshotFillers.Add((Action<PlayerStore.Role, MyPlayerInfo2>)method.CreateDelegate(typeof(Action<PlayerStore.Role, MyPlayerInfo2>), this));
                }
                if (method.GetCustomAttribute<AfterEnterWorldAttribute>() != null)
                {
                    enterWorldNotifiers.Add((Action<LogicConnection, PlayerStore.Role>)method.CreateDelegate(typeof(Action<LogicConnection, PlayerStore.Role>), this));
                }
                ServesAttribute serves = method.GetCustomAttribute<ServesAttribute>();
                if (serves == null)
                {
                    continue;
                }
                Action<LogicConnection, Packet> handler = (Action<LogicConnection, Packet>)method.CreateDelegate(typeof(Action<LogicConnection, Packet>), this);
                foreach (OutCodes code in serves.Codes)
                {
                    served.Add(code, handler);
                }
            }
        }

        /// <summary>The connections of the roles in the world, for the notifies other players get.</summary>
        private List<LogicConnection> InWorld()
        {
            lock (Connections)
            {
                return Connections.FindAll(c => c.Role != null);
            }
        }

        public void Handle(LogicConnection _c, Packet _p)
        {
            OutCodes code = (OutCodes)_p.Code;
            Log.Info(string.Format("logic: {0} asks {1}", _c.Who, code));
            lock (store.Lock)
            {
                switch (code)
                {
                    case OutCodes.AccLogin:
                        {
                            AccLogin body = LogicConnection.Unpack<AccLogin>(_p);
                            if (body == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
                            AccLogin(_c, _p, body._sg_id, body._acc_name, body._password, body._extra);
                        }
                        return;
                    case OutCodes.AccLogin2:
                        {
                            AccLogin2 body = LogicConnection.Unpack<AccLogin2>(_p);
                            if (body == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
                            AccLogin(_c, _p, body._sg_id, body._acc_name, body._password, body._extra);
                        }
                        return;
                    case OutCodes.BindClient:
                        BindClient(_c, _p);
                        return;
                    case OutCodes.AllocPlayerRoleName:
                        AllocPlayerRoleName(_c, _p);
                        return;
                    case OutCodes.CreatePlayerRole:
                        CreatePlayerRole(_c, _p);
                        return;
                    case OutCodes.EnterWorld:
                        EnterWorld(_c, _p);
                        return;
                    case OutCodes.GetMyPlayerInfo:
                        if (_c.Role == null) { _c.Reply(_p, InCodes.NotFound, null); return; }
                        _c.Reply(_p, InCodes.MyPlayerInfo, MyPlayerInfo(_c.Role));
                        return;
                    case OutCodes.GetMyPlayerInfo2:
                        if (_c.Role == null) { _c.Reply(_p, InCodes.NotFound, null); return; }
                        _c.Reply(_p, InCodes.MyPlayerInfo2, MyPlayerInfo2(_c.Role));
                        return;
                    case OutCodes.GetServerTime:
                        _c.Reply(_p, InCodes.GetServerTimeOk, ServerTime());
                        return;
                    case OutCodes.QueryCreateTime:
                        if (_c.Role == null) { _c.Reply(_p, InCodes.OpNg, null); return; }
                        _c.Reply(_p, InCodes.QueryCreateTimeOk, CreateTime(_c.Role));
                        return;
                    case OutCodes.SetGuideData:
                        SetGuideData(_c, _p);
                        return;
                    case OutCodes.TaskQueryMainLine:
                        TaskQueryMainLine(_c, _p);
                        return;
                    default:
                        Action<LogicConnection, Packet> handler;
                        if (served.TryGetValue(code, out handler))
                        {
                            handler(_c, _p);
                            return;
                        }
                        Log.Info(string.Format("logic: {0} is not served by the stand-in", code));
                        _c.Reply(_p, InCodes.OpNg, null);
                        return;
                }
            }
        }

        private uint ServerNumber
        {
            get
            {
                uint id;
                return uint.TryParse(settings.ServerId, out id) ? id : 0;
            }
        }

        /// <summary>
        /// The account's check: a new name becomes an account with this password; a known one needs
        /// its password or the token of its last PHP sign-in (LoginMgr passes it as the extra).
        /// </summary>
        private void AccLogin(LogicConnection _c, Packet _p, uint _sgId, string _name, string _password, string _extra)
        {
            if (string.IsNullOrEmpty(_name) || _sgId != ServerNumber)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Account account = store.FindAccount(_name);
            if (account == null)
            {
                account = store.CreateAccount(_name, _password);
                Log.Info("logic: new account " + _name);
            }
            else
            {
                bool tokenOk = !string.IsNullOrEmpty(account.Token) && account.Token == _extra;
                bool passwordOk = account.Password == (_password ?? string.Empty);
                if (!tokenOk && !passwordOk)
                {
                    _c.Reply(_p, InCodes.OpNg, null);
                    return;
                }
            }
            _c.Account = account;
            _c.Bound = false;
            _c.Role = null;
            string loginStr = PlayerStore.NewToken();
            loginStrs[loginStr] = account.Name;

            // No other address: the client binds on this connection.
            AccLoginOk ok = new AccLoginOk();
            ok._lok._login_str = loginStr;
            ok._lok._ip = string.Empty;
            ok._lok._port = 0;
            _c.Reply(_p, InCodes.AccLoginOk, ok);
        }

        private void BindClient(LogicConnection _c, Packet _p)
        {
            BindClient body = LogicConnection.Unpack<BindClient>(_p);
            string accountName;
            if (body == null || string.IsNullOrEmpty(body._login_str) || !loginStrs.TryGetValue(body._login_str, out accountName) || accountName != body._acc_name)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Account = store.FindAccount(accountName);
            _c.Bound = true;
            _c.Role = null;
            PlayerRoleList list = new PlayerRoleList();
            foreach (PlayerStore.Role role in store.RolesOn(_c.Account, settings.ServerId))
            {
                list._roles.Add(Brief(role));
            }
            _c.Reply(_p, InCodes.PlayerRoleList, list);
        }

        private static PlayerRoleBriefInfo Brief(PlayerStore.Role _role)
        {
            PlayerRoleBriefInfo brief = new PlayerRoleBriefInfo();
            brief._class = _role.Class;
            brief._sex = _role.Sex;
            brief._name = _role.Name;
            brief._level = (ushort)_role.Level;
            brief._create_timestamp = (uint)_role.CreateTime;
            return brief;
        }

        private static readonly string[] NameParts = { "ka", "ri", "to", "mi", "ra", "zen", "lo", "vi", "sa", "dor", "el", "gar", "nu", "fen", "ta", "mor" };

        /// <summary>A name no role of this server has.</summary>
        private void AllocPlayerRoleName(LogicConnection _c, Packet _p)
        {
            AllocPlayerRoleName body = LogicConnection.Unpack<AllocPlayerRoleName>(_p);
            if (body == null || !_c.Bound)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            for (int attempt = 0; attempt < 100; attempt++)
            {
                string name = string.Empty;
                int parts = 2 + RandomNumberGenerator.GetInt32(2);
                for (int i = 0; i < parts; i++)
                {
                    name += NameParts[RandomNumberGenerator.GetInt32(NameParts.Length)];
                }
                name = char.ToUpperInvariant(name[0]) + name.Substring(1);
                if (attempt > 10)
                {
                    name += RandomNumberGenerator.GetInt32(10, 100).ToString();
                }
                if (!store.NameTaken(settings.ServerId, name))
                {
                    AllocPlayerRoleNameOk ok = new AllocPlayerRoleNameOk();
                    ok._name = name;
                    _c.Reply(_p, InCodes.AllocPlayerRoleNameOk, ok);
                    return;
                }
            }
            _c.Reply(_p, InCodes.OpNg, null);
        }

        /// <summary>
        /// One role an account on a server; the name must not be empty and no other role of the
        /// server may have it.
        /// </summary>
        private void CreatePlayerRole(LogicConnection _c, Packet _p)
        {
            CreatePlayerRole body = LogicConnection.Unpack<CreatePlayerRole>(_p);
            if (body == null || !_c.Bound || store.RolesOn(_c.Account, settings.ServerId).Count > 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            string name = (body._name ?? string.Empty).Trim();
            if (name.Length == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (store.NameTaken(settings.ServerId, name))
            {
                _c.Reply(_p, InCodes.NameAlreadyExists, null);
                return;
            }
            PlayerStore.Role role = store.CreateRole(_c.Account, settings.ServerId, name, body._class, body._sex, body._hero_id, settings);
            Log.Info(string.Format("logic: {0} created role {1} (player {2}, hero {3})", _c.Who, role.Name, role.PlayerId, role.RoleHeroId));
            _c.Reply(_p, InCodes.PlayerRoleBriefInfo, Brief(role));
        }

        /// <summary>
        /// The role goes into the world: the answer is its snapshot, then the level, VIP and
        /// currency values follow as the notifies the game keeps them up to date with.
        /// </summary>
        private void EnterWorld(LogicConnection _c, Packet _p)
        {
            EnterWorld body = LogicConnection.Unpack<EnterWorld>(_p);
            List<PlayerStore.Role> roles = _c.Bound ? store.RolesOn(_c.Account, settings.ServerId) : new List<PlayerStore.Role>();
            if (body == null || roles.Count == 0)
            {
                _c.Reply(_p, InCodes.NotFound, null);
                return;
            }
            PlayerStore.Role role = roles[0];
            _c.Role = role;
            Log.Info(string.Format("logic: {0} enters the world as {1}", _c.Who, role.Name));
            _c.Reply(_p, InCodes.MyPlayerInfo2, MyPlayerInfo2(role));

            UpdateTeamLevelNotify level = new UpdateTeamLevelNotify();
            level._level = (ushort)role.Level;
            level._exp = role.Exp;
            _c.Notify(InCodes.UpdateTeamLevelNotify, level);
            UpdateVipInfoNotify vip = new UpdateVipInfoNotify();
            vip._vip_level = (byte)role.VipLevel;
            vip._vip_exp = role.VipExp;
            _c.Notify(InCodes.UpdateVipInfoNotify, vip);
            NotifyCurrencies(_c, role);
            foreach (Action<LogicConnection, PlayerStore.Role> notify in enterWorldNotifiers)
            {
                notify(_c, role);
            }
        }

        /// <summary>The role's currencies as the notifies the game keeps them up to date with (after each spend or gain).</summary>
        private static void NotifyCurrencies(LogicConnection _c, PlayerStore.Role role)
        {
            _c.Notify(InCodes.UpdateGoldNotify, new UpdateGoldNotify { _value = role.Gold });
            _c.Notify(InCodes.UpdateDiamondNotify, new UpdateDiamondNotify { _value = role.Diamond });
            _c.Notify(InCodes.UpdateCrystalNotify, new UpdateCrystalNotify { _value = role.Crystal });
            _c.Notify(InCodes.UpdateEnergyNotify, new UpdateEnergyNotify { _value = role.Energy });
            _c.Notify(InCodes.UpdateVigourNotify, new UpdateVigourNotify { _value = role.Vigour });
            _c.Notify(InCodes.UpdatePetroleumNotify, new UpdatePetroleumNotify { _value = role.Petroleum });
        }

        private MyPlayerInfo2 MyPlayerInfo2(PlayerStore.Role _role)
        {
            MyPlayerInfo2 info = new MyPlayerInfo2();
            info._class = _role.Class;
            info._sex = _role.Sex;
            info._name = _role.Name;
            info._level = (byte)_role.Level;
            info._exp = _role.Exp;
            info._gold = _role.Gold;
            info._diamond = _role.Diamond;
            info._energy = (ushort)_role.Energy;
            info._vip_level = (byte)_role.VipLevel;
            info._vip_exp = _role.VipExp;
            info._crystal = _role.Crystal;
            info._vigour = (ushort)_role.Vigour;
            info._petroleum = (ushort)_role.Petroleum;
            info._player_id = _role.PlayerId;
            info._role_hero_id = (ushort)_role.RoleHeroId;
            info._guide.AddRange(_role.Guide);
            foreach (PlayerStore.Hero hero in _role.Heroes)
            {
                HeroInfo4 h = new HeroInfo4();
                h._hero_id = (ushort)hero.Id;
                h._level = (byte)hero.Level;
                h._exp = hero.Exp;
                h._star = (byte)hero.Star;
                h._rank = (byte)hero.Rank;
                info._hero_set.Add(h);
            }
            foreach (Action<PlayerStore.Role, MyPlayerInfo2> fill in snapshotFillers)
            {
                fill(_role, info);
            }
            return info;
        }

        private MyPlayerInfo MyPlayerInfo(PlayerStore.Role _role)
        {
            MyPlayerInfo info = new MyPlayerInfo();
            info._class = _role.Class;
            info._sex = _role.Sex;
            info._name = _role.Name;
            info._level = (byte)_role.Level;
            info._exp = _role.Exp;
            info._gold = _role.Gold;
            info._diamond = _role.Diamond;
            info._energy = (ushort)_role.Energy;
            info._vip_level = (byte)_role.VipLevel;
            info._crystal = _role.Crystal;
            info._vigour = (ushort)_role.Vigour;
            info._player_id = _role.PlayerId;
            info._guide.AddRange(_role.Guide);
            foreach (PlayerStore.Hero hero in _role.Heroes)
            {
                HeroInfo h = new HeroInfo();
                h._hero_id = (ushort)hero.Id;
                h._level = (byte)hero.Level;
                h._exp = hero.Exp;
                h._star = (byte)hero.Star;
                h._rank = (byte)hero.Rank;
                info._hero_set.Add(h);
            }
            return info;
        }

        /// <summary>This machine's time and its offset from UTC in hours.</summary>
        private static GetServerTimeOk ServerTime()
        {
            DateTime now = DateTime.Now;
            GetServerTimeOk ok = new GetServerTimeOk();
            ok._year = (ushort)now.Year;
            ok._month = (byte)now.Month;
            ok._day = (byte)now.Day;
            ok._hour = (byte)now.Hour;
            ok._minute = (byte)now.Minute;
            ok._second = (byte)now.Second;
            ok._time_zone = (sbyte)TimeZoneInfo.Local.GetUtcOffset(now).Hours;
            return ok;
        }

        /// <summary>When the role was created, in this machine's time.</summary>
        private static QueryCreateTimeOk CreateTime(PlayerStore.Role _role)
        {
            DateTime t = DateTimeOffset.FromUnixTimeSeconds(_role.CreateTime).LocalDateTime;
            QueryCreateTimeOk ok = new QueryCreateTimeOk();
            ok._year = (ushort)t.Year;
            ok._month = (byte)t.Month;
            ok._day = (byte)t.Day;
            ok._hour = (byte)t.Hour;
            ok._minute = (byte)t.Minute;
            ok._second = (byte)t.Second;
            return ok;
        }

        /// <summary>The guide progress the client keeps on the server.</summary>
        private void SetGuideData(LogicConnection _c, Packet _p)
        {
            SetGuideData body = LogicConnection.Unpack<SetGuideData>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.Guide = new List<byte>(body._guide);
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>The main-line quests the role has completed, one a quest type.</summary>
        private void TaskQueryMainLine(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            TaskQueryMainLineOk ok = new TaskQueryMainLineOk();
            foreach (KeyValuePair<int, uint> done in _c.Role.MainLine)
            {
                TaskMainLine t = new TaskMainLine();
                t._type = (byte)done.Key;
                t._task_id = done.Value;
                ok._main_line.Add(t);
            }
            _c.Reply(_p, InCodes.TaskQueryMainLineOk, ok);
        }
    }
}
