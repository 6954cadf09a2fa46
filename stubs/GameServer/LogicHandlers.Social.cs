// Stand-in for the game's logic server: quests, achievements, friends, chat, mail, the power
// ranking and the online rewards, served plainly from the role's data (PlayerStore.Social.cs):
// it keeps the completed quest ids, the counts the quests read, the chests and rewards taken, the
// relations between roles (the stand-in's other stored roles are the other players), the last
// world chat lines and each role's mails, and returns them; the client computes the rest (a
// quest's progress, the liveness, what may be claimed). What only the game's config tells (a
// quest's or a chest's reward, a quest's type and points) it reads from the config data the
// client's database is built from (002_NetClient/data/config, above the program). Its own data: a
// new role's welcome mail and its item. World lines go to the other players in the world as
// ChatWorldNotify; private lines, friend requests and gifts reach an online player as notifies.
// The EnterWorld snapshot carries the quest counts, the unread mails and the online rewards' state
// (GlobalCount type 1: seconds online before this session; type 2: the rewards taken, bit id-1).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        /// <summary>The world lines kept and handed to a client that opens the chat.</summary>
        private const int WorldChatKept = 50;
        /// <summary>The energy one friend's gift gives (the game's FriendGainEnergySingleNum default).</summary>
        private const uint FriendGiftEnergy = 2;
        /// <summary>How often the online time of the roles in the world is counted, in milliseconds.</summary>
        private const int OnlineCountEvery = 5000;
        /// <summary>The GlobalCount types of the snapshot's online rewards' state.</summary>
        private const byte OnlineSecondsCount = 1;
        private const byte OnlineRewardsCount = 2;
        /// <summary>The welcome mail's item (the stand-in's own data: a RefUniformItem row).</summary>
        private const int WelcomeItem = 5001;
        /// <summary>NeedUpdateNotify bits: a friend request waits, a friend's energy waits.</summary>
        private const uint RequestBit = 1u << 3;
        private const uint EnergyBit = 1u << 4;

        private System.Threading.Timer onlineCounter;

        #region Config data and common parts

        /// <summary>The rows of a config table (data/config/&lt;table&gt;.tsv) by column name, read once.</summary>
        private static List<Dictionary<string, string>> ConfigRows(string _table)
        {
            return HeroConfig.Rows(_table);
        }

        private static Dictionary<string, string> SocialRow(string _table, string _key, int _value)
        {
            return ConfigRows(_table).Find(r => Cell(r, _key) == _value);
        }

        private static int Cell(Dictionary<string, string> _row, string _column)
        {
            return HeroConfig.Int(_row, _column);
        }

        /// <summary>A ';' list of numbers (the reward columns).</summary>
        private static List<int> Cells(Dictionary<string, string> _row, string _column)
        {
            List<int> list = new List<int>();
            string text;
            if (_row == null || !_row.TryGetValue(_column, out text))
            {
                return list;
            }
            foreach (string part in text.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int value;
                if (int.TryParse(part, out value))
                {
                    list.Add(value);
                }
            }
            return list;
        }

        /// <summary>An enum column, given by name or number.</summary>
        private static T EnumCell<T>(Dictionary<string, string> _row, string _column) where T : struct
        {
            string text;
            T value;
            return _row != null && _row.TryGetValue(_column, out text) && Enum.TryParse(text, true, out value) ? value : default(T);
        }

        /// <summary>The game's server time: seconds since 2014-01-01 in this machine's time.</summary>
        private static uint Time2014()
        {
            return (uint)(DateTime.Now - new DateTime(2014, 1, 1)).TotalSeconds;
        }

        private static long UnixNow()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>A new day clears the daily parts: the daily quests and their chests, the energy gifts, the daily counts.</summary>
        private static void SocialDayCheck(PlayerStore.Role _role)
        {
            long today = (long)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays;
            if (_role.SocialDay == today)
            {
                return;
            }
            _role.SocialDay = today;
            _role.DailyDone.Clear();
            _role.DailyChest = 0;
            _role.EnergySentTo.Clear();
            _role.EnergyFrom.Clear();
            _role.EnergyTaken = 0;
            foreach (int type in new List<int>(_role.QuestCounts.Keys))
            {
                if (Enum.IsDefined(typeof(QuestServerCountType), type) && ((QuestServerCountType)type).ToString().StartsWith("Daily"))
                {
                    _role.QuestCounts.Remove(type);
                }
            }
        }

        private PlayerStore.Role RoleOf(uint _playerId)
        {
            return store.AllRoles(settings.ServerId).Find(r => r.PlayerId == _playerId);
        }

        /// <summary>The connections of a role in the world.</summary>
        private List<LogicConnection> ConnectionsOf(PlayerStore.Role _role)
        {
            return InWorld().FindAll(c => c.Role == _role);
        }

        private bool Online(PlayerStore.Role _role)
        {
            return ConnectionsOf(_role).Count > 0;
        }

        /// <summary>The head icon the client shows for a role: its hero (the game's RefActor id).</summary>
        /// <summary>Adds to one of the role's quest counts and tells the role, when it is in the world.</summary>
        private void AddQuestCount(PlayerStore.Role _role, QuestServerCountType _type, uint _n)
        {
            SocialDayCheck(_role);
            uint value;
            _role.QuestCounts.TryGetValue((int)_type, out value);
            value += _n;
            _role.QuestCounts[(int)_type] = value;
            foreach (LogicConnection c in ConnectionsOf(_role))
            {
                c.Notify(InCodes.TaskGlobalCountNotify, new TaskGlobalCountNotify { _etype = (byte)_type, _value = value });
            }
        }

        /// <summary>
        /// Gives items: the currencies (1 diamond, 2 gold, 3 energy, 19 crystal, 20 vigour: the
        /// game's ItemType) to their values, any other item to the role's items. Each goes into the
        /// batch; the changed items are listed for the item notify.
        /// </summary>
        private static void SocialGive(PlayerStore.Role _role, List<int> _ids, List<int> _counts, GainItemBatch _batch, List<int> _changed)
        {
            for (int i = 0; i < _ids.Count; i++)
            {
                Give(_role, _ids[i], (uint)(i < _counts.Count ? Math.Max(0, _counts[i]) : 1), _batch, _changed);
            }
        }

        /// <summary>The currencies and the items a gift changed, as the notifies the client keeps them by; saves.</summary>
        private void NotifyGiven(LogicConnection _c, PlayerStore.Role _role, List<int> _changed)
        {
            NotifyGains(_c, _role, _changed);
        }

        #endregion

        #region EnterWorld

        /// <summary>
        /// The role's quest counts, its unread mails and the online rewards' state. A role's first
        /// entry brings it the welcome mail.
        /// </summary>
        [FillsSnapshot]
        private void SocialSnapshot(PlayerStore.Role _role, MyPlayerInfo2 _info)
        {
            SocialDayCheck(_role);
            if (!_role.WelcomeMailGiven)
            {
                _role.WelcomeMailGiven = true;
                PlayerStore.Mail mail = new PlayerStore.Mail { Id = store.NewMailId(), Time = Time2014(), Sender = "0,MailSenderSystem", Title = "0,MailWelcomeTitle", Content = "0,MailWelcomeContent" };
                mail.Items.Add(new[] { WelcomeItem, 1 });
                _role.Mails.Add(mail);
                store.Save();
            }
            foreach (KeyValuePair<int, uint> count in _role.QuestCounts)
            {
                _info._dynamic_global_count_set.Add(new DynamicGlobalCount { _etype = (ushort)count.Key, _count = count.Value });
            }
            _info._num_new_mails = (byte)Math.Min(255, _role.Mails.FindAll(m => !m.Read).Count);
            _info._global_count_set.Add(new GlobalCount { _type = OnlineSecondsCount, _count = (uint)_role.OnlineSeconds });
            _info._global_count_set.Add(new GlobalCount { _type = OnlineRewardsCount, _count = _role.OnlineRewards });
        }

        /// <summary>The role's online time starts counting; a login counts for the achievements.</summary>
        [AfterEnterWorld]
        private void SocialEnterWorld(LogicConnection _c, PlayerStore.Role _role)
        {
            _role.OnlineCountedTo = UnixNow();
            _role.LastSeen = Time2014();
            AddQuestCount(_role, QuestServerCountType.AhLoginCount, 1);
            store.Save();
            if (onlineCounter == null)
            {
                onlineCounter = new System.Threading.Timer(CountOnline, null, OnlineCountEvery, OnlineCountEvery);
            }
        }

        /// <summary>Adds the time since the last count to each role in the world.</summary>
        private void CountOnline(object _state)
        {
            lock (store.Lock)
            {
                List<PlayerStore.Role> counted = new List<PlayerStore.Role>();
                long now = UnixNow();
                foreach (LogicConnection c in InWorld())
                {
                    if (counted.Contains(c.Role))
                    {
                        continue;
                    }
                    counted.Add(c.Role);
                    c.Role.OnlineSeconds += Math.Max(0, now - c.Role.OnlineCountedTo);
                    c.Role.OnlineCountedTo = now;
                    c.Role.LastSeen = Time2014();
                }
                if (counted.Count > 0)
                {
                    store.Save();
                }
            }
        }

        #endregion

        #region Quests and achievements

        private static Dictionary<string, string> QuestRow(uint _id)
        {
            return SocialRow("RefQuest", "id", (int)_id);
        }

        [Serves(OutCodes.TaskQueryDaily)]
        private void TaskQueryDaily(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            SocialDayCheck(_c.Role);
            TaskQueryDailyOk ok = new TaskQueryDailyOk();
            ok._completes.AddRange(_c.Role.DailyDone);
            ok._progress = (ushort)_c.Role.DailyChest;
            _c.Reply(_p, InCodes.TaskQueryDailyOk, ok);
        }

        [Serves(OutCodes.TaskQueryAchievement)]
        private void TaskQueryAchievement(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            TaskQueryAchievementOk ok = new TaskQueryAchievementOk();
            ok._completes.AddRange(_c.Role.AchievementsDone);
            ok._show_info = _c.Role.AchievementShow;
            _c.Reply(_p, InCodes.TaskQueryAchievementOk, ok);
        }

        /// <summary>The next point chest after the one taken (0: none left).</summary>
        private static int NextAchievementChest(int _taken)
        {
            int next = 0;
            foreach (Dictionary<string, string> row in ConfigRows("RefAchievementPointReward"))
            {
                int point = Cell(row, "achievementPoint");
                if (point > _taken && (next == 0 || point < next))
                {
                    next = point;
                }
            }
            return next;
        }

        /// <summary>The achievement points of each category (the completed achievements' points) and the next point chest.</summary>
        [Serves(OutCodes.TaskQueryAchievementPandect)]
        private void TaskQueryAchievementPandect(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Dictionary<int, uint> points = new Dictionary<int, uint>();
            foreach (uint id in _c.Role.AchievementsDone)
            {
                Dictionary<string, string> row = QuestRow(id);
                int category = (int)EnumCell<QuestCategory>(row, "category");
                uint sum;
                points.TryGetValue(category, out sum);
                points[category] = sum + (uint)Cell(row, "achievementPoint");
            }
            TaskQueryAchievementPandectOk ok = new TaskQueryAchievementPandectOk();
            foreach (KeyValuePair<int, uint> point in points)
            {
                ok._achievements.Add(new TaskAchievement { _type = (byte)point.Key, _val = point.Value });
            }
            ok._point = (uint)NextAchievementChest(_c.Role.AchievementChest);
            _c.Reply(_p, InCodes.TaskQueryAchievementPandectOk, ok);
        }

        /// <summary>
        /// A quest claimed: its id is stored as completed (main line: the last of its content) and
        /// its reward given. Completing a daily quest or an achievement counts for the main line.
        /// </summary>
        [Serves(OutCodes.TaskQueryComplete)]
        private void TaskQueryComplete(LogicConnection _c, Packet _p)
        {
            TaskQueryComplete body = LogicConnection.Unpack<TaskQueryComplete>(_p);
            Dictionary<string, string> row = body == null ? null : QuestRow(body._task_id);
            PlayerStore.Role role = _c.Role;
            if (row == null || role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            SocialDayCheck(role);
            switch (EnumCell<QuestType>(row, "questType"))
            {
                case QuestType.mainLine:
                    role.MainLine[(int)EnumCell<QuestContent>(row, "questContent")] = body._task_id;
                    break;
                case QuestType.daily:
                    if (role.DailyDone.Contains(body._task_id))
                    {
                        _c.Reply(_p, InCodes.OpNg, null);
                        return;
                    }
                    role.DailyDone.Add(body._task_id);
                    AddQuestCount(role, QuestServerCountType.MLDailyQuest, 1);
                    break;
                case QuestType.achievement:
                    if (role.AchievementsDone.Contains(body._task_id))
                    {
                        _c.Reply(_p, InCodes.OpNg, null);
                        return;
                    }
                    role.AchievementsDone.Add(body._task_id);
                    AddQuestCount(role, QuestServerCountType.MLAchievement, 1);
                    break;
            }
            TaskQueryCompleteOk ok = new TaskQueryCompleteOk();
            ok._guide_id = (ushort)role.QuestGuide;
            List<int> changed = new List<int>();
            SocialGive(role, Cells(row, "rewardId"), Cells(row, "rewardNum"), ok._rewards, changed);
            _c.Reply(_p, InCodes.TaskQueryCompleteOk, ok);
            NotifyGiven(_c, role, changed);
        }

        /// <summary>Today's next liveness chest (RefDailyPointReward) after the one taken.</summary>
        [Serves(OutCodes.TaskQueryDailyVitalityRewards2)]
        private void TaskQueryDailyVitalityRewards2(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            Dictionary<string, string> next = null;
            if (role != null)
            {
                SocialDayCheck(role);
                foreach (Dictionary<string, string> row in ConfigRows("RefDailyPointReward"))
                {
                    int point = Cell(row, "dailyPoint");
                    if (point > role.DailyChest && (next == null || point < Cell(next, "dailyPoint")))
                    {
                        next = row;
                    }
                }
            }
            if (next == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.DailyChest = Cell(next, "dailyPoint");
            TaskQueryDailyVitalityRewardsOk2 ok = new TaskQueryDailyVitalityRewardsOk2();
            List<int> changed = new List<int>();
            SocialGive(role, Cells(next, "rewardId"), Cells(next, "rewardNum"), ok._rewards, changed);
            _c.Reply(_p, InCodes.TaskQueryDailyVitalityRewardsOk2, ok);
            NotifyGiven(_c, role, changed);
        }

        /// <summary>The next achievement point chest; the answer names the one after it.</summary>
        [Serves(OutCodes.TaskQueryAchievementScoreRewards2)]
        private void TaskQueryAchievementScoreRewards2(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            int point = role == null ? 0 : NextAchievementChest(role.AchievementChest);
            if (point == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Dictionary<string, string> row = SocialRow("RefAchievementPointReward", "achievementPoint", point);
            role.AchievementChest = point;
            TaskQueryAchievementScoreRewardsOk2 ok = new TaskQueryAchievementScoreRewardsOk2();
            List<int> changed = new List<int>();
            SocialGive(role, Cells(row, "strrewardId"), Cells(row, "strrewardNum"), ok._box_reward, changed);
            ok._point = (uint)NextAchievementChest(point);
            _c.Reply(_p, InCodes.TaskQueryAchievementScoreRewardsOk2, ok);
            NotifyGiven(_c, role, changed);
        }

        [Serves(OutCodes.TaskQueryStoreAchievementShow)]
        private void TaskQueryStoreAchievementShow(LogicConnection _c, Packet _p)
        {
            TaskQueryStoreAchievementShow body = LogicConnection.Unpack<TaskQueryStoreAchievementShow>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.AchievementShow = body._show_info ?? string.Empty;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        [Serves(OutCodes.TaskRequireGuideData)]
        private void TaskRequireGuideData(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.TaskRequireGuideDataOk, new TaskRequireGuideDataOk { _guide_id = _c.Role.QuestGuide });
        }

        [Serves(OutCodes.TaskSetGuideData)]
        private void TaskSetGuideData(LogicConnection _c, Packet _p)
        {
            TaskSetGuideData body = LogicConnection.Unpack<TaskSetGuideData>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.QuestGuide = body._guide_id;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>The daily share (QuestModel.RequestShareComplete's {"Msg":"TaskDailyShare"}) counts for the share quest.</summary>
        [Serves(OutCodes.JsonQuery)]
        private void JsonQuery(LogicConnection _c, Packet _p)
        {
            JsonQuery body = LogicConnection.Unpack<JsonQuery>(_p);
            if (body == null || _c.Role == null || !(body._json ?? string.Empty).Contains("\"TaskDailyShare\""))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            AddQuestCount(_c.Role, QuestServerCountType.DailyCommunityShare, 1);
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        #endregion

        #region Friends

        private FriendInfo FriendInfoOf(PlayerStore.Role _role)
        {
            return new FriendInfo { _id = _role.PlayerId, _name = _role.Name, _vip_level = (byte)_role.VipLevel, _level = (byte)_role.Level, _icon = (byte)ModesIcon(_role), _last_logout_tm = Online(_role) ? 0 : Math.Max(1, _role.LastSeen) };
        }

        private List<FriendInfo> FriendInfos(List<uint> _ids)
        {
            List<FriendInfo> list = new List<FriendInfo>();
            foreach (uint id in _ids)
            {
                PlayerStore.Role other = RoleOf(id);
                if (other != null)
                {
                    list.Add(FriendInfoOf(other));
                }
            }
            return list;
        }

        /// <summary>Tells an online role that a friend request or a friend's energy waits (NeedUpdateNotify's bits).</summary>
        private void NotifyFriendNews(PlayerStore.Role _role)
        {
            uint bits = (_role.FriendRequests.Count > 0 ? RequestBit : 0) | (_role.EnergyFrom.Count > 0 ? EnergyBit : 0);
            foreach (LogicConnection c in ConnectionsOf(_role))
            {
                c.Notify(InCodes.NeedUpdateNotify, new NeedUpdateNotify { _value = bits });
            }
        }

        [Serves(OutCodes.FriendQueryList)]
        private void FriendQueryList(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            SocialDayCheck(role);
            FriendQueryListOk ok = new FriendQueryListOk();
            foreach (FriendInfo f in FriendInfos(role.Friends))
            {
                ok._friend.Add(new FriendInfoWithFlag
                {
                    _id = f._id, _name = f._name, _vip_level = f._vip_level, _level = f._level, _icon = f._icon, _last_logout_tm = f._last_logout_tm,
                    _send_flag = role.EnergySentTo.Contains(f._id),
                    _receive_flag = role.EnergyFrom.Contains(f._id),
                });
            }
            _c.Reply(_p, InCodes.FriendQueryListOk, ok);
        }

        [Serves(OutCodes.FriendGetAllReq)]
        private void FriendGetAllReq(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            FriendGetAllReqOk ok = new FriendGetAllReqOk();
            ok._req.AddRange(FriendInfos(_c.Role.FriendRequests));
            _c.Reply(_p, InCodes.FriendGetAllReqOk, ok);
        }

        [Serves(OutCodes.FriendGetForbidList)]
        private void FriendGetForbidList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            FriendGetForbidListOk ok = new FriendGetForbidListOk();
            ok._forbid.AddRange(FriendInfos(_c.Role.Blacklist));
            _c.Reply(_p, InCodes.FriendGetForbidListOk, ok);
        }

        /// <summary>Other roles of the server that are neither friends, asked, nor on either blacklist; at most ten.</summary>
        [Serves(OutCodes.FriendQueryRecdList)]
        private void FriendQueryRecdList(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            if (role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            FriendQueryRecdListOk ok = new FriendQueryRecdListOk();
            foreach (PlayerStore.Role other in store.AllRoles(settings.ServerId))
            {
                if (ok._friend.Count >= 10)
                {
                    break;
                }
                if (other == role || role.Friends.Contains(other.PlayerId) || other.FriendRequests.Contains(role.PlayerId)
                    || role.Blacklist.Contains(other.PlayerId) || other.Blacklist.Contains(role.PlayerId))
                {
                    continue;
                }
                ok._friend.Add(FriendInfoOf(other));
            }
            _c.Reply(_p, InCodes.FriendQueryRecdListOk, ok);
        }

        /// <summary>The role of that name on the server (not the asker's own); NotFound else, an empty name too.</summary>
        [Serves(OutCodes.FriendSearchName)]
        private void FriendSearchName(LogicConnection _c, Packet _p)
        {
            FriendSearchName body = LogicConnection.Unpack<FriendSearchName>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            string name = (body._name ?? string.Empty).Trim();
            PlayerStore.Role found = store.AllRoles(settings.ServerId).Find(r => r != _c.Role && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
            if (found == null)
            {
                _c.Reply(_p, InCodes.NotFound, null);
                return;
            }
            _c.Reply(_p, InCodes.FriendSearchNameOk, new FriendSearchNameOk { _friend = FriendInfoOf(found) });
        }

        private void FriendOp(LogicConnection _c, Packet _p, byte _ng)
        {
            _c.Reply(_p, InCodes.FriendOpReturn, new FriendOpReturn { _ng_id = _ng });
        }

        /// <summary>
        /// A friend request: it waits in the other's requests (the answer's codes as the game reads
        /// them: 1 already friends, 2 own list full, 4 already asked, 6 on the other's blacklist,
        /// 8 the other's requests full).
        /// </summary>
        [Serves(OutCodes.FriendApplyAdd)]
        private void FriendApplyAdd(LogicConnection _c, Packet _p)
        {
            FriendApplyAdd body = LogicConnection.Unpack<FriendApplyAdd>(_p);
            PlayerStore.Role role = _c.Role;
            PlayerStore.Role other = body == null ? null : RoleOf(body._rid);
            if (role == null || other == null || other == role)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (role.Friends.Contains(other.PlayerId)) { FriendOp(_c, _p, 1); return; }
            if (role.Friends.Count >= SocialGeneral("FriendNumLimit", 50)) { FriendOp(_c, _p, 2); return; }
            if (other.FriendRequests.Contains(role.PlayerId)) { FriendOp(_c, _p, 4); return; }
            if (other.Blacklist.Contains(role.PlayerId)) { FriendOp(_c, _p, 6); return; }
            if (other.FriendRequests.Count >= SocialGeneral("FriendApplyNumLimit", 20)) { FriendOp(_c, _p, 8); return; }
            other.FriendRequests.Add(role.PlayerId);
            store.Save();
            FriendOp(_c, _p, 0);
            NotifyFriendNews(other);
        }

        /// <summary>Accepts (both become friends: codes 1 already, 2/3 a list full, 4/5 a blacklist) or refuses a request.</summary>
        [Serves(OutCodes.FriendMangerAdd)]
        private void FriendMangerAdd(LogicConnection _c, Packet _p)
        {
            FriendMangerAdd body = LogicConnection.Unpack<FriendMangerAdd>(_p);
            PlayerStore.Role role = _c.Role;
            if (body == null || role == null || !role.FriendRequests.Contains(body._sid))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.FriendRequests.Remove(body._sid);
            store.Save();
            if (!body._result)
            {
                FriendOp(_c, _p, 0);
                return;
            }
            FriendOp(_c, _p, Befriend(role, RoleOf(body._sid)));
        }

        /// <summary>Makes two roles friends; the answer's code (0 done).</summary>
        private byte Befriend(PlayerStore.Role _role, PlayerStore.Role _other)
        {
            if (_other == null) return 6;
            if (_role.Friends.Contains(_other.PlayerId)) return 1;
            if (_role.Friends.Count >= SocialGeneral("FriendNumLimit", 50)) return 2;
            if (_other.Friends.Count >= SocialGeneral("FriendNumLimit", 50)) return 3;
            if (_role.Blacklist.Contains(_other.PlayerId)) return 4;
            if (_other.Blacklist.Contains(_role.PlayerId)) return 5;
            _role.Friends.Add(_other.PlayerId);
            _other.Friends.Add(_role.PlayerId);
            _other.FriendRequests.Remove(_role.PlayerId);
            AddQuestCount(_role, QuestServerCountType.MLAddFriendCount, 1);
            AddQuestCount(_other, QuestServerCountType.MLAddFriendCount, 1);
            store.Save();
            return 0;
        }

        [Serves(OutCodes.FriendManagerAddOnekey)]
        private void FriendManagerAddOnekey(LogicConnection _c, Packet _p)
        {
            FriendManagerAddOnekey body = LogicConnection.Unpack<FriendManagerAddOnekey>(_p);
            PlayerStore.Role role = _c.Role;
            if (body == null || role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<uint> asked = new List<uint>(role.FriendRequests);
            role.FriendRequests.Clear();
            if (body._result)
            {
                foreach (uint id in asked)
                {
                    Befriend(role, RoleOf(id));
                }
            }
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Ends a friendship on both sides (code 5: there was none).</summary>
        [Serves(OutCodes.FriendDelete)]
        private void FriendDelete(LogicConnection _c, Packet _p)
        {
            FriendDelete body = LogicConnection.Unpack<FriendDelete>(_p);
            PlayerStore.Role role = _c.Role;
            if (body == null || role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (!role.Friends.Remove(body._id))
            {
                FriendOp(_c, _p, 5);
                return;
            }
            PlayerStore.Role other = RoleOf(body._id);
            if (other != null)
            {
                other.Friends.Remove(role.PlayerId);
            }
            store.Save();
            FriendOp(_c, _p, 0);
        }

        /// <summary>Puts a player on the blacklist (the client hides its lines; requests and friendship need it off).</summary>
        [Serves(OutCodes.FriendAddForbid)]
        private void FriendAddForbid(LogicConnection _c, Packet _p)
        {
            FriendAddForbid body = LogicConnection.Unpack<FriendAddForbid>(_p);
            PlayerStore.Role role = _c.Role;
            PlayerStore.Role other = body == null ? null : RoleOf(body._id);
            if (role == null || other == null || other == role)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (!role.Blacklist.Contains(other.PlayerId))
            {
                role.Blacklist.Add(other.PlayerId);
            }
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        [Serves(OutCodes.FriendDeleteForbid)]
        private void FriendDeleteForbid(LogicConnection _c, Packet _p)
        {
            FriendDeleteForbid body = LogicConnection.Unpack<FriendDeleteForbid>(_p);
            if (body == null || _c.Role == null || !_c.Role.Blacklist.Remove(body._id))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Sends a friend today's energy gift (once a day a friend); it waits for the friend to take it.</summary>
        private bool SendEnergy(PlayerStore.Role _role, uint _to)
        {
            PlayerStore.Role other = RoleOf(_to);
            if (other == null || !_role.Friends.Contains(_to) || _role.EnergySentTo.Contains(_to))
            {
                return false;
            }
            SocialDayCheck(other);
            _role.EnergySentTo.Add(_to);
            if (!other.EnergyFrom.Contains(_role.PlayerId))
            {
                other.EnergyFrom.Add(_role.PlayerId);
            }
            AddQuestCount(_role, QuestServerCountType.DailyDonateEnery, 1);
            AddQuestCount(_role, QuestServerCountType.AhDonateEnergy, 1);
            NotifyFriendNews(other);
            return true;
        }

        [Serves(OutCodes.FriendSendEnergy)]
        private void FriendSendEnergy(LogicConnection _c, Packet _p)
        {
            FriendSendEnergy body = LogicConnection.Unpack<FriendSendEnergy>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            SocialDayCheck(_c.Role);
            bool sent = SendEnergy(_c.Role, body._receive_id);
            store.Save();
            _c.Reply(_p, sent ? InCodes.OpOk : InCodes.OpNg, null);
        }

        [Serves(OutCodes.FriendSendEnergyOnekey)]
        private void FriendSendEnergyOnekey(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            SocialDayCheck(_c.Role);
            foreach (uint id in new List<uint>(_c.Role.Friends))
            {
                SendEnergy(_c.Role, id);
            }
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Takes waiting gifts (all, or one friend's), up to today's limit; the energy they give.</summary>
        private uint TakeEnergy(PlayerStore.Role _role, List<uint> _from)
        {
            uint energy = 0;
            foreach (uint id in _from)
            {
                if (_role.EnergyTaken >= SocialGeneral("FriendGainEnergyLimit", 10) || !_role.EnergyFrom.Remove(id))
                {
                    continue;
                }
                _role.EnergyTaken++;
                energy += FriendGiftEnergy;
            }
            _role.Energy += energy;
            return energy;
        }

        [Serves(OutCodes.FriendReceiveEnergy)]
        private void FriendReceiveEnergy(LogicConnection _c, Packet _p)
        {
            FriendReceiveEnergy body = LogicConnection.Unpack<FriendReceiveEnergy>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            SocialDayCheck(_c.Role);
            if (TakeEnergy(_c.Role, new List<uint> { body._sender_id }) == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.OpOk, null);
            NotifyGiven(_c, _c.Role, new List<int>());
        }

        [Serves(OutCodes.FriendReceiveEnergyOnekey)]
        private void FriendReceiveEnergyOnekey(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            SocialDayCheck(_c.Role);
            uint energy = TakeEnergy(_c.Role, new List<uint>(_c.Role.EnergyFrom));
            _c.Reply(_p, InCodes.FriendReceiveEnergyOnekeyOk, new FriendReceiveEnergyOnekeyOk { _energy = energy });
            NotifyGiven(_c, _c.Role, new List<int>());
        }

        /// <summary>A number of the general config (data/refdata/general.txt), the friend limits.</summary>
        private static int SocialGeneral(string _key, int _default)
        {
            Dictionary<string, string> row = HeroConfig.Rows("general").Find(r => HeroConfig.Text(r, "Key") == _key);
            return row == null ? _default : HeroConfig.Int(row, "Value");
        }

        #endregion

        #region Chat

        private static ChatWorldInfo WorldInfo(PlayerStore.ChatLine _line)
        {
            return new ChatWorldInfo { _sid = _line.From, _sname = _line.FromName, _sicon = (byte)_line.FromIcon, _slevel = (byte)_line.FromLevel, _content = _line.Content, _ts = _line.Time };
        }

        private static ChatPrivateInfo PrivateInfo(PlayerStore.ChatLine _line)
        {
            return new ChatPrivateInfo
            {
                _sid = _line.From, _sname = _line.FromName, _sicon = (byte)_line.FromIcon, _slevel = (byte)_line.FromLevel,
                _rid = _line.To, _rname = _line.ToName, _ricon = (byte)_line.ToIcon, _rlevel = (byte)_line.ToLevel,
                _content = _line.Content, _ts = _line.Time,
            };
        }

        private static PlayerStore.ChatLine Line(PlayerStore.Role _from, string _content)
        {
            return new PlayerStore.ChatLine { From = _from.PlayerId, FromName = _from.Name, FromIcon = (byte)ModesIcon(_from), FromLevel = _from.Level, Content = _content ?? string.Empty, Time = Time2014() };
        }

        [Serves(OutCodes.ChatReadWorld)]
        private void ChatReadWorld(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ChatReadWorldOk ok = new ChatReadWorldOk();
            foreach (PlayerStore.ChatLine line in store.WorldChat)
            {
                ok._data.Add(WorldInfo(line));
            }
            _c.Reply(_p, InCodes.ChatReadWorldOk, ok);
        }

        /// <summary>A world line is kept and goes to the other players in the world (the sender shows its own).</summary>
        [Serves(OutCodes.ChatSendWorld)]
        private void ChatSendWorld(LogicConnection _c, Packet _p)
        {
            ChatSendWorld body = LogicConnection.Unpack<ChatSendWorld>(_p);
            if (body == null || _c.Role == null || string.IsNullOrEmpty(body._content))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.ChatLine line = Line(_c.Role, body._content);
            store.WorldChat.Add(line);
            if (store.WorldChat.Count > WorldChatKept)
            {
                store.WorldChat.RemoveRange(0, store.WorldChat.Count - WorldChatKept);
            }
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
            foreach (LogicConnection other in InWorld())
            {
                if (other != _c)
                {
                    other.Notify(InCodes.ChatWorldNotify, new ChatWorldNotify { _data = WorldInfo(line) });
                }
            }
        }

        /// <summary>A private line is kept for both and goes to the receiver when it is in the world.</summary>
        [Serves(OutCodes.ChatSendPrivate)]
        private void ChatSendPrivate(LogicConnection _c, Packet _p)
        {
            ChatSendPrivate body = LogicConnection.Unpack<ChatSendPrivate>(_p);
            PlayerStore.Role other = body == null ? null : RoleOf(body._rid);
            if (_c.Role == null || other == null || string.IsNullOrEmpty(body._content))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.ChatLine line = Line(_c.Role, body._content);
            line.To = other.PlayerId;
            line.ToName = other.Name;
            line.ToIcon = (byte)ModesIcon(other);
            line.ToLevel = other.Level;
            _c.Role.PrivateChat.Add(line);
            if (other != _c.Role)
            {
                other.PrivateChat.Add(line);
            }
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
            foreach (LogicConnection c in ConnectionsOf(other))
            {
                c.Notify(InCodes.ChatPrivateNotify, new ChatPrivateNotify { _data = PrivateInfo(line) });
            }
        }

        [Serves(OutCodes.ChatReadPrivate)]
        private void ChatReadPrivate(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ChatReadPrivateOk ok = new ChatReadPrivateOk();
            foreach (PlayerStore.ChatLine line in _c.Role.PrivateChat)
            {
                ok._data.Add(PrivateInfo(line));
            }
            _c.Reply(_p, InCodes.ChatReadPrivateOk, ok);
        }

        /// <summary>The players the role exchanged private lines with, the latest first.</summary>
        [Serves(OutCodes.ChatRecentContacts)]
        private void ChatRecentContacts(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ChatRecentContactsOk ok = new ChatRecentContactsOk();
            List<uint> seen = new List<uint>();
            for (int i = _c.Role.PrivateChat.Count - 1; i >= 0; i--)
            {
                PlayerStore.ChatLine line = _c.Role.PrivateChat[i];
                uint id = line.From == _c.Role.PlayerId ? line.To : line.From;
                PlayerStore.Role other = RoleOf(id);
                if (other == null || seen.Contains(id))
                {
                    continue;
                }
                seen.Add(id);
                FriendInfo info = FriendInfoOf(other);
                ok._contact.Add(new ChatContact { _player_id = id, _level = info._level, _icon = info._icon, _name = info._name, _vip_level = info._vip_level, _last_logout_tm = info._last_logout_tm });
            }
            _c.Reply(_p, InCodes.ChatRecentContactsOk, ok);
        }

        [Serves(OutCodes.QueryOtherOnline)]
        private void QueryOtherOnline(LogicConnection _c, Packet _p)
        {
            QueryOtherOnline body = LogicConnection.Unpack<QueryOtherOnline>(_p);
            PlayerStore.Role other = body == null ? null : RoleOf(body._player_id);
            if (other == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.QueryOtherOnlineOk, new QueryOtherOnlineOk { _online = Online(other) });
        }

        #endregion

        #region Mail

        [Serves(OutCodes.QueryMailBox)]
        private void QueryMailBox(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            QueryMailBoxOk ok = new QueryMailBoxOk();
            foreach (PlayerStore.Mail mail in _c.Role.Mails)
            {
                Mail2 m = new Mail2 { _mail_id = mail.Id.ToString(CultureInfo.InvariantCulture), _stime = mail.Time, _read = mail.Read, _obtained = false, _sname = mail.Sender, _sgname = string.Empty, _title = mail.Title, _content = mail.Content };
                foreach (int[] item in mail.Items)
                {
                    m._items.Add(new MailItem2 { _item_id = (ushort)item[0], _quantity = (uint)item[1] });
                }
                ok._mails.Add(m);
            }
            _c.Reply(_p, InCodes.QueryMailBoxOk, ok);
        }

        private PlayerStore.Mail MailOf(PlayerStore.Role _role, string _id)
        {
            uint id;
            return _role != null && uint.TryParse(_id, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? _role.Mails.Find(m => m.Id == id) : null;
        }

        [Serves(OutCodes.ReadMail)]
        private void ReadMail(LogicConnection _c, Packet _p)
        {
            ReadMail body = LogicConnection.Unpack<ReadMail>(_p);
            PlayerStore.Mail mail = body == null ? null : MailOf(_c.Role, body._mail_id);
            if (mail == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            mail.Read = true;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>Gives a mail's items and deletes it.</summary>
        private void TakeMail(PlayerStore.Role _role, PlayerStore.Mail _mail, GainItemBatch _batch, List<int> _changed)
        {
            List<int> ids = new List<int>();
            List<int> counts = new List<int>();
            foreach (int[] item in _mail.Items)
            {
                ids.Add(item[0]);
                counts.Add(item[1]);
            }
            SocialGive(_role, ids, counts, _batch, _changed);
            _role.Mails.Remove(_mail);
        }

        /// <summary>Takes one mail's items and deletes it: the answer is the items given (GainItemBatch), then their notifies.</summary>
        [Serves(OutCodes.ObtainMailItemAndDelete)]
        private void ObtainMailItemAndDelete(LogicConnection _c, Packet _p)
        {
            ObtainMailItemAndDelete body = LogicConnection.Unpack<ObtainMailItemAndDelete>(_p);
            PlayerStore.Mail mail = body == null ? null : MailOf(_c.Role, body._mail_id);
            if (mail == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            GainItemBatch batch = new GainItemBatch();
            List<int> changed = new List<int>();
            TakeMail(_c.Role, mail, batch, changed);
            _c.Reply(_p, InCodes.GainItemBatch, batch);
            NotifyGiven(_c, _c.Role, changed);
        }

        [Serves(OutCodes.ObtainMailItemAndDeleteBatch)]
        private void ObtainMailItemAndDeleteBatch(LogicConnection _c, Packet _p)
        {
            ObtainMailItemAndDeleteBatch body = LogicConnection.Unpack<ObtainMailItemAndDeleteBatch>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ObtainMailItemAndDeleteBatchOk ok = new ObtainMailItemAndDeleteBatchOk();
            List<int> changed = new List<int>();
            foreach (string id in body._mail_ids)
            {
                PlayerStore.Mail mail = MailOf(_c.Role, id);
                if (mail != null)
                {
                    TakeMail(_c.Role, mail, ok._gain_item_batch, changed);
                    ok._delete_mail_ids.Add(id);
                }
            }
            _c.Reply(_p, InCodes.ObtainMailItemAndDeleteBatchOk, ok);
            NotifyGiven(_c, _c.Role, changed);
        }

        #endregion

        #region Ranking

        /// <summary>
        /// The roles of the server by power, then level (the stand-in keeps no power: the game's
        /// power comes from hero stats only the client computes, so every role's is 0), with the
        /// asker's own place.
        /// </summary>
        [Serves(OutCodes.PowerQueryRankList)]
        private void PowerQueryRankList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<PlayerStore.Role> roles = store.AllRoles(settings.ServerId);
            roles.Sort((a, b) => a.Level != b.Level ? b.Level.CompareTo(a.Level) : a.PlayerId.CompareTo(b.PlayerId));
            PowerQueryRankListOk ok = new PowerQueryRankListOk();
            for (int i = 0; i < roles.Count && i < 50; i++)
            {
                ok._rank_infos.Add(new PowerRankInfo { _rank = (ushort)(i + 1), _name = roles[i].Name, _level = (ushort)roles[i].Level, _icon = (byte)ModesIcon(roles[i]), _power = 0 });
                if (roles[i] == _c.Role)
                {
                    ok._my_rank = (ushort)(i + 1);
                }
            }
            _c.Reply(_p, InCodes.PowerQueryRankListOk, ok);
        }

        #endregion

        #region Online rewards

        /// <summary>An online reward taken (RefActivityOnline): its bit is stored and its items given.</summary>
        [Serves(OutCodes.OnlineObtainReward)]
        private void OnlineObtainReward(LogicConnection _c, Packet _p)
        {
            OnlineObtainReward body = LogicConnection.Unpack<OnlineObtainReward>(_p);
            Dictionary<string, string> row = body == null ? null : SocialRow("RefActivityOnline", "id", body._id);
            PlayerStore.Role role = _c.Role;
            uint bit = row == null || body._id < 1 || body._id > 32 ? 0 : 1u << (body._id - 1);
            if (role == null || bit == 0 || (role.OnlineRewards & bit) != 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.OnlineRewards |= bit;
            OnlineObtainRewardOk ok = new OnlineObtainRewardOk();
            List<int> changed = new List<int>();
            SocialGive(role, Cells(row, "strItemId"), Cells(row, "strItemNum"), ok._reward, changed);
            _c.Reply(_p, InCodes.OnlineObtainRewardOk, ok);
            NotifyGiven(_c, role, changed);
        }

        #endregion
    }
}
