// Stand-in for the game's logic server: the resource recovery (QuestWin's Btn_Redemption ->
// RedemptionWin). What a role may recover is the day before's allowance it did not use, by kind
// (the game's RetrieveType): the daily quests (the daily rows of RefQuest), and the trial runs,
// tower resets, boss challenge fights and arena fights a day (Settings) against the counts the
// modes keep for their day (ModesDay). At the role's first sight of a day (its EnterWorld snapshot,
// before the modes count the new day, or a request here) the day before's use is settled: the
// modes' counts when they are still of that day (none played: nothing used), the daily quests
// completed since the first sight of that day. A kind is offered when RefResourceBack has its row
// for the role's team level (id kind * 100 + level); the remaining share (1 - used / allowance)
// scales the row's gold or diamond cost and rewards as the client's row shows them (gold cost
// rounded up, diamond cost down, rewards up), and the one-key totals by RefGeneral
// GetResBackBreakage (gold) and GetResBackDiscount (diamonds). Each kind is recovered once a day.
using System;
using System.Collections.Generic;
using System.Globalization;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        private static long ResBackToday { get { return DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay; } }

        /// <summary>Settles the day before's use at the role's first sight of a day.</summary>
        private static void ResBackSee(PlayerStore.Role _role)
        {
            long today = ResBackToday;
            if (_role.ResBackDay == today)
            {
                return;
            }
            uint quests;
            _role.QuestCounts.TryGetValue((int)QuestServerCountType.MLDailyQuest, out quests);
            _role.ResBackUsed.Clear();
            _role.ResBackDone.Clear();
            if (DateTimeOffset.FromUnixTimeSeconds(_role.CreateTime).LocalDateTime.Date.Ticks / TimeSpan.TicksPerDay < today)
            {
                _role.ResBackUsed[(int)RetrieveType.DailyTask] = _role.ResBackDay == today - 1 ? (int)(quests - _role.ResBackQuestBase) : 0;
                // Modes counted again today before this sight: the day before's runs are not known.
                if (_role.ModesDay < today)
                {
                    bool yesterday = _role.ModesDay == today - 1;
                    _role.ResBackUsed[(int)RetrieveType.Trail] = yesterday ? TrialRunsTotal(_role) : 0;
                    _role.ResBackUsed[(int)RetrieveType.Tower] = yesterday ? _role.TowerResetsToday : 0;
                    _role.ResBackUsed[(int)RetrieveType.BossInvasion] = yesterday ? _role.BossFightsToday : 0;
                    _role.ResBackUsed[(int)RetrieveType.Arena] = yesterday ? _role.ArenaFightsToday : 0;
                }
            }
            _role.ResBackQuestBase = quests;
            _role.ResBackDay = today;
        }

        /// <summary>A day's allowance of a kind.</summary>
        private int ResBackAllowance(RetrieveType _kind)
        {
            switch (_kind)
            {
                case RetrieveType.DailyTask: return ConfigRows("RefQuest").FindAll(r => EnumCell<QuestType>(r, "questType") == QuestType.daily).Count;
                case RetrieveType.Trail: return settings.TrialDailyRuns * TrialTypes;
                case RetrieveType.Tower: return settings.TowerDailyResets;
                case RetrieveType.BossInvasion: return settings.BossDailyFights;
                case RetrieveType.Arena: return settings.ArenaDailyFights;
            }
            return 0;
        }

        /// <summary>The kinds the role may recover now (not yet recovered): kind -> its RefResourceBack row.</summary>
        private Dictionary<int, Dictionary<string, string>> ResBackOpen(PlayerStore.Role _role, ResourceBackQueryOk _query)
        {
            ResBackSee(_role);
            Dictionary<int, Dictionary<string, string>> open = new Dictionary<int, Dictionary<string, string>>();
            foreach (KeyValuePair<int, int> used in _role.ResBackUsed)
            {
                int can = ResBackAllowance((RetrieveType)used.Key);
                Dictionary<string, string> row = SocialRow("RefResourceBack", "id", used.Key * 100 + _role.Level);
                if (row == null || can <= used.Value)
                {
                    continue;
                }
                if (_query != null)
                {
                    _query._records.Add(new ResourceBackRecord { _id = (ushort)used.Key, _had_finish = (ushort)used.Value, _can_finish = (ushort)can });
                }
                if (!_role.ResBackDone.Contains(used.Key))
                {
                    open[used.Key] = row;
                }
            }
            return open;
        }

        /// <summary>The share of the allowance left, as the client reckons it.</summary>
        private float ResBackShare(PlayerStore.Role _role, int _kind)
        {
            return 1 - _role.ResBackUsed[_kind] / (float)ResBackAllowance((RetrieveType)_kind);
        }

        /// <summary>A kind's cost (type 1 gold, rounded up; 2 diamonds, rounded down) for the share left.</summary>
        private static int ResBackCost(Dictionary<string, string> _row, int _type, float _share)
        {
            return _type == 1 ? (int)Math.Ceiling(Cell(_row, "goldCost") * _share) : (int)(Cell(_row, "dimCost") * _share);
        }

        /// <summary>Gives a kind's rewards (type 1 the gold ones, 2 the diamond ones) for the share left.</summary>
        private static void ResBackGive(PlayerStore.Role _role, Dictionary<string, string> _row, int _type, float _share, GainItemBatch _batch, List<int> _changed)
        {
            List<int> ids = Cells(_row, _type == 1 ? "goldRwardItemIds" : "dimRewardItemIds");
            List<int> nums = Cells(_row, _type == 1 ? "goldRewardItemNum" : "dimRewardItemNum");
            for (int i = 0; i < ids.Count && i < nums.Count; i++)
            {
                Give(_role, ids[i], (uint)Math.Ceiling(nums[i] * _share), _batch, _changed);
            }
        }

        /// <summary>Takes a cost (type 1 gold, 2 diamonds); false, taking nothing, when the role has less.</summary>
        private static bool ResBackPay(PlayerStore.Role _role, int _type, int _cost, GainItemBatch _consumes, List<int> _changed)
        {
            int item = _type == 1 ? GoldItem : DiamondItem;
            if (Held(_role, item) < _cost)
            {
                return false;
            }
            Change(_role, item, -_cost, _changed);
            _consumes._item_set.Add(new OtherItem2 { _item_id = (ushort)item, _quantity = (uint)_cost });
            return true;
        }

        [Serves(OutCodes.ResourceBackQuery)]
        private void ResourceBackQuery(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ResourceBackQueryOk ok = new ResourceBackQueryOk();
            ResBackOpen(_c.Role, ok);
            _c.Role.ResBackDone.ForEach(kind => ok._finish_set.Add((ushort)kind));
            store.Save();
            _c.Reply(_p, InCodes.ResourceBackQueryOk, ok);
        }

        /// <summary>One kind for gold or diamonds (OpNg2: 1 recovered already, 2 nothing to recover, 3 too little gold, 4 too few diamonds).</summary>
        [Serves(OutCodes.ResourceBackRewards)]
        private void ResourceBackRewards(LogicConnection _c, Packet _p)
        {
            ResourceBackRewards body = LogicConnection.Unpack<ResourceBackRewards>(_p);
            PlayerStore.Role role = _c.Role;
            if (body == null || role == null || (body._type != 1 && body._type != 2))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Dictionary<string, string> row;
            if (!ResBackOpen(role, null).TryGetValue(body._id, out row))
            {
                _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = (ushort)(role.ResBackDone.Contains(body._id) ? 1 : 2) });
                return;
            }
            float share = ResBackShare(role, body._id);
            ResourceBackRewardsOk ok = new ResourceBackRewardsOk();
            List<int> changed = new List<int>();
            if (!ResBackPay(role, body._type, ResBackCost(row, body._type, share), ok._consumes, changed))
            {
                _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = (ushort)(body._type == 1 ? 3 : 4) });
                return;
            }
            ResBackGive(role, row, body._type, share, ok._rewards, changed);
            role.ResBackDone.Add(body._id);
            NotifyGains(_c, role, changed);
            _c.Reply(_p, InCodes.ResourceBackRewardsOk, ok);
        }

        /// <summary>Every kind open, for the summed costs times the one-key rate (OpNg2 1: nothing left; 3/4: too little gold/diamonds).</summary>
        [Serves(OutCodes.ResourceBackRewardsOneKey)]
        private void ResourceBackRewardsOneKey(LogicConnection _c, Packet _p)
        {
            ResourceBackRewardsOneKey body = LogicConnection.Unpack<ResourceBackRewardsOneKey>(_p);
            PlayerStore.Role role = _c.Role;
            if (body == null || role == null || (body._type != 1 && body._type != 2))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Dictionary<int, Dictionary<string, string>> open = ResBackOpen(role, null);
            if (open.Count == 0)
            {
                _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = 1 });
                return;
            }
            int sum = 0;
            foreach (KeyValuePair<int, Dictionary<string, string>> kind in open)
            {
                sum += ResBackCost(kind.Value, body._type, ResBackShare(role, kind.Key));
            }
            string rate = HeroConfig.Text(HeroConfig.Rows("general").Find(r => HeroConfig.Text(r, "Key") == (body._type == 1 ? "GetResBackBreakage" : "GetResBackDiscount")), "Value");
            int cost = (int)Math.Ceiling(sum * float.Parse(rate.Length == 0 ? "0" : rate, CultureInfo.InvariantCulture));
            ResourceBackRewardsOneKeyOk ok = new ResourceBackRewardsOneKeyOk();
            List<int> changed = new List<int>();
            if (!ResBackPay(role, body._type, cost, ok._consumes, changed))
            {
                _c.Reply(_p, InCodes.OpNg2, new OpNg2 { _err_code = (ushort)(body._type == 1 ? 3 : 4) });
                return;
            }
            foreach (KeyValuePair<int, Dictionary<string, string>> kind in open)
            {
                ResBackGive(role, kind.Value, body._type, ResBackShare(role, kind.Key), ok._rewards, changed);
                role.ResBackDone.Add(kind.Key);
            }
            NotifyGains(_c, role, changed);
            _c.Reply(_p, InCodes.ResourceBackRewardsOneKeyOk, ok);
        }

        /// <summary>The role's first sight of the day comes before the modes count the new day (their reset follows the snapshot).</summary>
        [FillsSnapshot]
        private void ResBackSnapshot(PlayerStore.Role _role, MyPlayerInfo2 _info)
        {
            ResBackSee(_role);
        }
    }
}
