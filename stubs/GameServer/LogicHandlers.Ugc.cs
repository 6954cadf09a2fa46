// Stand-in for the game's logic server: the main city's buildings and the UGC castle, from the
// role's data (PlayerStore.Ugc.cs). Buildings: the EnterWorld snapshot's building string and
// their upgrade and station timers; BldgActivate, BldgUpgrade, BldgUpgradeQuicken, BldgGarrison,
// BldgGarrisonReward, BldgGarrisonWithdraw. Costs, upgrade times, station times and station rewards
// are the game's own config data (002_NetClient/data), read as the client reads them. The world map's
// resource islands are the RefUGCResIslands rows: a role takes one in a raid, stations a hero on it
// and collects its produce (and the castle's) at the float island dock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        private static long UgcNow { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        /// <summary>The role's buildings; a role that has none yet gets the start buildings.</summary>
        private List<PlayerStore.Building> Buildings(PlayerStore.Role _role)
        {
            if (_role.Buildings == null)
            {
                _role.Buildings = new List<PlayerStore.Building>();
                foreach (string pair in (settings.StartBuildings ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] cells = pair.Split(',');
                    _role.Buildings.Add(new PlayerStore.Building { Id = int.Parse(cells[0]), Level = cells.Length > 1 ? int.Parse(cells[1]) : 1 });
                }
                store.Save();
            }
            return _role.Buildings;
        }

        private PlayerStore.Building Building(PlayerStore.Role _role, int _id)
        {
            List<PlayerStore.Building> buildings = Buildings(_role);
            PlayerStore.Building b = buildings.Find(x => x.Id == _id);
            if (b == null)
            {
                b = new PlayerStore.Building { Id = _id };
                buildings.Add(b);
            }
            return b;
        }

        /// <summary>An upgrade whose time is over raises the level.</summary>
        private static void FinishUpgrade(PlayerStore.Building _b, long _now)
        {
            if (_b.UpgradeEnd > 0 && _b.UpgradeEnd <= _now)
            {
                _b.Level++;
                _b.UpgradeEnd = 0;
            }
        }

        /// <summary>
        /// The buildings as MainCityModel.SetBuildingBaseData reads them
        /// ("0.id,level,stationType,point,pointLevel,h1,h2,h3,h4;..."), and the timers of running
        /// upgrades and stations.
        /// </summary>
        [FillsSnapshot]
        private void UgcBuildingsSnapshot(PlayerStore.Role _role, MyPlayerInfo2 _info)
        {
            long now = UgcNow;
            List<string> entries = new List<string>();
            foreach (PlayerStore.Building b in Buildings(_role))
            {
                FinishUpgrade(b, now);
                entries.Add(string.Join(",", b.Id, b.Level, b.StationType, b.Point, b.PointLevel, b.Heroes[0], b.Heroes[1], b.Heroes[2], b.Heroes[3]));
                if (b.UpgradeEnd > now)
                {
                    _info._timer_set.Add(new MsgRemainTime { _id = (ushort)b.Id, _etype = (byte)PlayerTimerType.Upgrade, _remain_tm = (uint)(b.UpgradeEnd - now) });
                }
                if (b.StationEnd > 0)
                {
                    _info._timer_set.Add(new MsgRemainTime { _id = (ushort)b.Id, _etype = (byte)PlayerTimerType.Station, _remain_tm = (uint)Math.Max(0, b.StationEnd - now) });
                }
            }
            _info._bldgs_info = "0." + string.Join(";", entries);
        }

        /// <summary>Takes gold, diamonds and crystal when the role has them all; false (nothing taken) otherwise.</summary>
        private static bool Spend(PlayerStore.Role _role, int _gold, int _diamond, int _crystal)
        {
            if (_role.Gold < _gold || _role.Diamond < _diamond || _role.Crystal < _crystal)
            {
                return false;
            }
            _role.Gold -= (uint)_gold;
            _role.Diamond -= (uint)_diamond;
            _role.Crystal -= (uint)_crystal;
            return true;
        }

        /// <summary>A level-0 building is built: level 1 for the cost of its level-0 row.</summary>
        [Serves(OutCodes.BldgActivate)]
        private void BldgActivate(LogicConnection _c, Packet _p)
        {
            BldgActivate body = LogicConnection.Unpack<BldgActivate>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Building b = Building(_c.Role, (int)body._bldg_id);
            Dictionary<string, string> rank = UgcData.Row("RefNormalBuildingRank", (b.Id * 1000).ToString());
            if (b.Level > 0 || rank == null || _c.Role.Level < UgcData.Int(rank, "TeamLevelNeed")
                || !Spend(_c.Role, UgcData.Int(rank, "GoldCost"), UgcData.Int(rank, "DiamondCost"), UgcData.Int(rank, "CrystalCost")))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            b.Level = 1;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
            NotifyCurrencies(_c, _c.Role);
        }

        /// <summary>An upgrade starts: the cost of the current level's row, ending after its TimeCost.</summary>
        [Serves(OutCodes.BldgUpgrade)]
        private void BldgUpgrade(LogicConnection _c, Packet _p)
        {
            BldgUpgrade body = LogicConnection.Unpack<BldgUpgrade>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            long now = UgcNow;
            PlayerStore.Building b = Building(_c.Role, body._bldg_id);
            FinishUpgrade(b, now);
            Dictionary<string, string> rank = UgcData.Row("RefNormalBuildingRank", (b.Id * 1000 + b.Level).ToString());
            Dictionary<string, string> info = UgcData.Row("RefBuildingInfo", b.Id.ToString());
            if (b.Level < 1 || b.UpgradeEnd > 0 || rank == null || info == null || b.Level >= UgcData.Int(info, "MaxLevel")
                || _c.Role.Level < UgcData.Int(rank, "TeamLevelNeed")
                || !Spend(_c.Role, UgcData.Int(rank, "GoldCost"), UgcData.Int(rank, "DiamondCost"), UgcData.Int(rank, "CrystalCost")))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int time = UgcData.Int(rank, "TimeCost");
            b.UpgradeEnd = now + time;
            FinishUpgrade(b, now);
            store.Save();
            _c.Reply(_p, InCodes.BldgUpgradeOk, new BldgUpgradeOk { _remain_time = (uint)time });
            NotifyCurrencies(_c, _c.Role);
        }

        /// <summary>
        /// The running upgrade ends now for diamonds, by the client's rule (BuildingUpgradeBiz):
        /// free within five minutes, then by minutes, hours and days, times BuildingUpgradeCostFactor.
        /// </summary>
        [Serves(OutCodes.BldgUpgradeQuicken)]
        private void BldgUpgradeQuicken(LogicConnection _c, Packet _p)
        {
            BldgUpgradeQuicken body = LogicConnection.Unpack<BldgUpgradeQuicken>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            long now = UgcNow;
            PlayerStore.Building b = Building(_c.Role, body._bldg_id);
            long secs = b.UpgradeEnd - now;
            if (b.UpgradeEnd == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            double factor = UgcData.GeneralFloat("BuildingUpgradeCostFactor", 1);
            int cost = secs <= 5 * 60 ? 0
                : secs <= 60 * 60 ? (int)Math.Floor((3 + (secs / 60f - 5) / 3.1f) * factor)
                : secs <= 3600 * 24 ? (int)Math.Floor((20 + (secs / 3600f - 1) * 10) * factor)
                : (int)Math.Floor((250 + (secs / (3600f * 24) - 1) * 130) * factor);
            if (!Spend(_c.Role, 0, cost, 0))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            b.UpgradeEnd = 0;
            b.Level++;
            store.Save();
            _c.Reply(_p, InCodes.BldgUpgradeQuickenOk, new BldgUpgradeQuickenOk { _level = (byte)b.Level });
            NotifyCurrencies(_c, _c.Role);
        }

        /// <summary>
        /// Heroes go into a building's station for the chosen mode; it ends after that mode's hours
        /// (RefGeneral BuildingStationModeTimeCost, less the VIP level's buildingStationTimeFix).
        /// </summary>
        [Serves(OutCodes.BldgGarrison)]
        private void BldgGarrison(LogicConnection _c, Packet _p)
        {
            BldgGarrison body = LogicConnection.Unpack<BldgGarrison>(_p);
            string[] ids = body != null ? (body._hero_ids ?? string.Empty).Split(',') : new string[0];
            int[] heroes = new int[4];
            for (int i = 0; i < ids.Length && i < 4; i++)
            {
                int.TryParse(ids[i], out heroes[i]);
            }
            if (body == null || _c.Role == null || ids.Length < 4)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Building b = Building(_c.Role, body._bldg_id);
            List<string> hours = UgcData.GeneralList("BuildingStationModeTimeCost");
            double hour;
            if (b.Level < 1 || b.StationEnd > 0 || body._mode >= hours.Count || !double.TryParse(hours[body._mode], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out hour))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Dictionary<string, string> vip = UgcData.Row("RefVip", _c.Role.VipLevel.ToString());
            int time = (int)(hour * 3600 * (1 - (vip != null ? UgcData.Int(vip, "buildingStationTimeFix") : 0) * 0.0001f));
            // A hero stands in one station at a time.
            foreach (PlayerStore.Building other in Buildings(_c.Role))
            {
                for (int i = 0; i < 4; i++)
                {
                    if (other != b && Array.IndexOf(heroes, other.Heroes[i]) >= 0)
                    {
                        other.Heroes[i] = 0;
                    }
                }
            }
            b.Heroes = heroes;
            b.StationType = body._mode;
            b.StationEnd = UgcNow + time;
            store.Save();
            _c.Reply(_p, InCodes.BldgGarrisonOk, new BldgGarrisonOk { _remain_time = (uint)time, _interior_point = (uint)b.Point, _interior_level = (ushort)b.PointLevel });
        }

        /// <summary>
        /// The station's reward, once its time is over; the station ends. It is what the station
        /// window promises (BuildingStationBiz): the building's product (RefProductBuildingRank
        /// ItemId, production_N for N heroes) times the mode's BuildingStationModeAwardFix, and the
        /// first hero's shards (RefCardShard), as many as RefBuildingRandomRewardConfig's range for
        /// N heroes and the mode gives.
        /// </summary>
        [Serves(OutCodes.BldgGarrisonReward)]
        private void BldgGarrisonReward(LogicConnection _c, Packet _p)
        {
            BldgGarrisonReward body = LogicConnection.Unpack<BldgGarrisonReward>(_p);
            PlayerStore.Building b = body != null && _c.Role != null ? Building(_c.Role, body._bldg_id) : null;
            if (b == null || b.StationEnd == 0 || b.StationEnd > UgcNow)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            b.StationEnd = 0;
            List<int> heroes = new List<int>(Array.FindAll(b.Heroes, h => h != 0));
            List<string> fixes = UgcData.GeneralList("BuildingStationModeAwardFix");
            double fix;
            if (b.StationType >= fixes.Count || !double.TryParse(fixes[b.StationType], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fix))
            {
                fix = 0;
            }
            BldgGarrisonRewardOk ok = new BldgGarrisonRewardOk();
            List<int> changed = new List<int>();
            Dictionary<string, string> product = UgcData.Row("RefProductBuildingRank", (b.Id * 1000 + b.Level).ToString());
            int count = heroes.Count >= 1 && heroes.Count <= 4 ? (int)Math.Round(UgcData.Int(product, "production_" + heroes.Count) * fix) : 0;
            if (product != null && count > 0)
            {
                Give(_c.Role, UgcData.Int(product, "ItemId"), (uint)count, ok._reward, changed);
            }
            Dictionary<string, string> range = UgcData.Row("RefBuildingRandomRewardConfig", (heroes.Count * 100 + b.StationType).ToString());
            Dictionary<string, string> shard = heroes.Count > 0 ? HeroConfig.Row("RefCardShard", "ActorID", heroes[0]) : null;
            if (range != null && shard != null)
            {
                int shards = Random.Shared.Next(UgcData.Int(range, "rewardMin"), UgcData.Int(range, "rewardMax") + 1);
                Give(_c.Role, UgcData.Int(shard, "ItemID"), (uint)shards, ok._random_reward, changed);
            }
            NotifyGains(_c, _c.Role, changed);
            _c.Reply(_p, InCodes.BldgGarrisonRewardOk, ok);
        }

        /// <summary>A hero leaves its station slot.</summary>
        [Serves(OutCodes.BldgGarrisonWithdraw)]
        private void BldgGarrisonWithdraw(LogicConnection _c, Packet _p)
        {
            BldgGarrisonWithdraw body = LogicConnection.Unpack<BldgGarrisonWithdraw>(_p);
            PlayerStore.Building b = body != null && _c.Role != null ? Building(_c.Role, body._bldg_id) : null;
            if (b == null || body._slot_idx >= 4 || b.Heroes[body._slot_idx] != body._hero_id)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            b.Heroes[body._slot_idx] = 0;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        // ---- The UGC castle ----

        /// <summary>The role's UGC cards; a role that has none yet gets the start cards.</summary>
        private Dictionary<int, int> UgcCards(PlayerStore.Role _role)
        {
            if (_role.UgcCards == null)
            {
                _role.UgcCards = new Dictionary<int, int>();
                foreach (string pair in (settings.StartUgcCards ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] cells = pair.Split(',');
                    _role.UgcCards[int.Parse(cells[0])] = cells.Length > 1 ? int.Parse(cells[1]) : 1;
                }
                store.Save();
            }
            return _role.UgcCards;
        }

        /// <summary>A card's level; 0: not owned (left out of the start cards and not activated).</summary>
        private int UgcCardLevel(PlayerStore.Role _role, int _id)
        {
            int level;
            return UgcCards(_role).TryGetValue(_id, out level) ? level : 0;
        }

        /// <summary>A stored form (packed, Base64) as the game's message class; a new one when none is stored.</summary>
        private static T UgcForm<T>(string _stored) where T : IProtoBody, new()
        {
            T form = new T();
            if (!string.IsNullOrEmpty(_stored))
            {
                byte[] bytes = Convert.FromBase64String(_stored);
                form.Unpack(new ProtoBodyStream(ref bytes));
            }
            return form;
        }

        private static string UgcStore(IProtoBody _form)
        {
            return Convert.ToBase64String(LogicConnection.Pack(_form));
        }

        /// <summary>At EnterWorld: the castle's level and experience, the islands' prefab steps and the UGC score.</summary>
        [AfterEnterWorld]
        private void UgcCastleNotifies(LogicConnection _c, PlayerStore.Role _role)
        {
            _c.Notify(InCodes.UpdateCastleNotify, new UpdateCastleNotify { _castle_lv = (byte)_role.CastleLevel, _castle_exp = _role.CastleExp });
            _c.Notify(InCodes.UgcUpdatePrefabStepNotify, new UgcUpdatePrefabStepNotify { _base_island_step = (byte)_role.BaseIslandStep, _res_island_step = (byte)_role.ResIslandStep });
            _c.Notify(InCodes.UgcUpdateScoreNotify, new UgcUpdateScoreNotify { _value = (uint)_role.UgcScore });
        }

        /// <summary>The castle, its cards and the stored defence and attack forms.</summary>
        [Serves(OutCodes.UgcQueryCultivateAndFormInfo)]
        private void UgcQueryCultivateAndFormInfo(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            UgcQueryCultivateAndFormInfoOk ok = new UgcQueryCultivateAndFormInfoOk();
            ok._attack_form = UgcForm<UgcAttackForm>(_c.Role.UgcAttackForm);
            ok._defend_form = UgcForm<UgcDefendForm>(_c.Role.UgcDefendForm);
            foreach (KeyValuePair<int, int> card in UgcCards(_c.Role))
            {
                ok._card_set.Add(new UgcCard2 { _card_id = (byte)card.Key, _level = (byte)card.Value });
            }
            ok._castle_level = (byte)_c.Role.CastleLevel;
            ok._castle_exp = _c.Role.CastleExp;
            _c.Reply(_p, InCodes.UgcQueryCultivateAndFormInfoOk, ok);
        }

        /// <summary>The defence form's hero, traps and path, kept as given (its monsters stay).</summary>
        [Serves(OutCodes.UgcSetDefendTrapForm)]
        private void UgcSetDefendTrapForm(LogicConnection _c, Packet _p)
        {
            UgcSetDefendTrapForm body = LogicConnection.Unpack<UgcSetDefendTrapForm>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            UgcDefendForm form = UgcForm<UgcDefendForm>(_c.Role.UgcDefendForm);
            form._hero_id = body._hero_id;
            form._hero_x = body._hero_x;
            form._hero_z = body._hero_z;
            form._trap_set = body._trap_set;
            form._terrain_tile_set = body._terrain_tile_set;
            _c.Role.UgcDefendForm = UgcStore(form);
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>The defence form's monster cards and waves, kept as given (its traps stay).</summary>
        [Serves(OutCodes.UgcSetDefendMonsterForm)]
        private void UgcSetDefendMonsterForm(LogicConnection _c, Packet _p)
        {
            UgcSetDefendMonsterForm body = LogicConnection.Unpack<UgcSetDefendMonsterForm>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            UgcDefendForm form = UgcForm<UgcDefendForm>(_c.Role.UgcDefendForm);
            form._card_ids = body._card_ids;
            form._beast_tides = body._beast_tides;
            _c.Role.UgcDefendForm = UgcStore(form);
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        [Serves(OutCodes.UgcSetAttackerForm2)]
        private void UgcSetAttackerForm2(LogicConnection _c, Packet _p)
        {
            UgcSetAttackerForm2 body = LogicConnection.Unpack<UgcSetAttackerForm2>(_p);
            if (body == null || _c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.UgcAttackForm = UgcStore(body._form);
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>
        /// The castle goes up a level, by the client's checks (UGCHeadquartersInfoBiz): below RefGeneral
        /// ugcCastleMaxLevel, the level's RefFloatIslandRank CastleUpgradeExp held (it is taken) and
        /// its teamLevelLimit reached. The client takes the new level from UpdateCastleNotify only,
        /// so that comes before the Ok.
        /// </summary>
        [Serves(OutCodes.UgcRequireCastleUpgrade)]
        private void UgcRequireCastleUpgrade(LogicConnection _c, Packet _p)
        {
            PlayerStore.Role role = _c.Role;
            Dictionary<string, string> rank = role != null ? HeroConfig.Row("RefFloatIslandRank", "Id", 12000 + role.CastleLevel) : null;
            uint cost = (uint)HeroConfig.Int(rank, "CastleUpgradeExp");
            if (rank == null || role.CastleLevel >= HeroConfig.GeneralInt("ugcCastleMaxLevel") || role.CastleExp < cost || role.Level < HeroConfig.Int(rank, "teamLevelLimit"))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            role.CastleExp -= cost;
            role.CastleLevel++;
            store.Save();
            _c.Notify(InCodes.UpdateCastleNotify, new UpdateCastleNotify { _castle_lv = (byte)role.CastleLevel, _castle_exp = role.CastleExp });
            _c.Reply(_p, InCodes.UgcRequireCastleUpgradeOk, new UgcRequireCastleUpgradeOk { _level = (byte)role.CastleLevel, _cost_exp = cost });
        }

        /// <summary>
        /// A card's activation (level 0) or upgrade (level 1 and up), by the client's checks
        /// (UGCCardUpgradeBiz.CheckUpgradable): below RefGeneral ugcCastleMaxLevel and the castle's
        /// level, each times ugcCardMaxLevelFix; the level's row (RefMosterCard, or RefUGCTrap for a
        /// trap card) gives the shards taken (RefUgcCardId cardShardId: cardCost / shardCost) and the
        /// gold (costNum / costGold). The card's new level, or 0 when refused.
        /// </summary>
        private int UgcCardStep(LogicConnection _c, int _id, bool _activate)
        {
            PlayerStore.Role role = _c.Role;
            Dictionary<string, string> card = role != null ? HeroConfig.Row("RefUgcCardId", "ugcCardId", _id) : null;
            if (card == null)
            {
                return 0;
            }
            int level = UgcCardLevel(role, _id);
            bool trap = HeroConfig.Text(card, "cardType") == "TrapCard";
            Dictionary<string, string> row = HeroConfig.Row(trap ? "RefUGCTrap" : "RefMosterCard", "id", _id * 100 + level);
            int fix = HeroConfig.GeneralInt("ugcCardMaxLevelFix");
            int shard = HeroConfig.Int(card, "cardShardId");
            int shards = HeroConfig.Int(row, trap ? "shardCost" : "cardCost");
            int gold = HeroConfig.Int(row, trap ? "costGold" : "costNum");
            if (row == null || _activate != (level == 0) || level >= HeroConfig.GeneralInt("ugcCastleMaxLevel") * fix || level >= role.CastleLevel * fix
                || Held(role, shard) < shards || role.Gold < gold)
            {
                return 0;
            }
            List<int> changed = new List<int>();
            Change(role, shard, -shards, changed);
            Change(role, GoldItem, -gold, changed);
            role.UgcCards[_id] = level + 1;
            NotifyGains(_c, role, changed);
            return level + 1;
        }

        [Serves(OutCodes.UgcRequireActiveCard)]
        private void UgcRequireActiveCard(LogicConnection _c, Packet _p)
        {
            UgcRequireActiveCard body = LogicConnection.Unpack<UgcRequireActiveCard>(_p);
            int level = body != null ? UgcCardStep(_c, body._card_id, true) : 0;
            if (level == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.UgcRequireActiveCardOk, new UgcRequireActiveCardOk { _card_id = (byte)body._card_id, _level = (byte)level });
        }

        [Serves(OutCodes.UgcRequireCardUpgrade)]
        private void UgcRequireCardUpgrade(LogicConnection _c, Packet _p)
        {
            UgcRequireCardUpgrade body = LogicConnection.Unpack<UgcRequireCardUpgrade>(_p);
            int level = body != null ? UgcCardStep(_c, body._id, false) : 0;
            if (level == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.UgcRequireCardUpgradeOk, new UgcRequireCardUpgradeOk { _level = (byte)level });
        }

        /// <summary>The UGC rank board: the server's roles by their UGC score, and the role's own place.</summary>
        [Serves(OutCodes.UgcQueryRankList)]
        private void UgcQueryRankList(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<PlayerStore.Role> ranked = Ranking(r => r.UgcScore);
            UgcQueryRankListOk ok = new UgcQueryRankListOk();
            ok._my_rank = (ushort)(ranked.IndexOf(_c.Role) + 1);
            ok._my_score = (ushort)_c.Role.UgcScore;
            for (int i = 0; i < ranked.Count; i++)
            {
                PlayerStore.Role r = ranked[i];
                ok._rank_infos.Add(new DuelistRankInfo { _rank = (ushort)(i + 1), _name = r.Name, _level = (ushort)r.Level, _icon = (byte)ModesIcon(r), _score = (ushort)r.UgcScore });
            }
            _c.Reply(_p, InCodes.UgcQueryRankListOk, ok);
        }

        /// <summary>The stored defence of the role at a place of the UGC rank board: its hero (level, star and phase, rank), waves and traps.</summary>
        [Serves(OutCodes.UgcQueryRankDefenderFormDetail)]
        private void UgcQueryRankDefenderFormDetail(LogicConnection _c, Packet _p)
        {
            UgcQueryRankDefenderFormDetail body = LogicConnection.Unpack<UgcQueryRankDefenderFormDetail>(_p);
            List<PlayerStore.Role> ranked = body != null && _c.Role != null ? Ranking(r => r.UgcScore) : new List<PlayerStore.Role>();
            if (body == null || body._rank < 1 || body._rank > ranked.Count)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Role owner = ranked[body._rank - 1];
            UgcDefendForm form = UgcForm<UgcDefendForm>(owner.UgcDefendForm);
            UgcQueryRankDefenderFormDetailOk ok = new UgcQueryRankDefenderFormDetailOk();
            ok._hero_id = form._hero_id;
            ok._hero_x = form._hero_x;
            ok._hero_z = form._hero_z;
            PlayerStore.Hero hero = owner.Heroes.Find(h => h.Id == form._hero_id);
            if (hero != null)
            {
                ok._hero_level = (byte)hero.Level;
                ok._hero_star = (byte)hero.Star;
                ok._hero_rune_level = (byte)hero.Rank;
            }
            foreach (UgcBeastTide tide in form._beast_tides)
            {
                UgcDefenderBeastTide wave = new UgcDefenderBeastTide { _wave = tide._wave };
                foreach (UgcFormCardInfo monster in tide._monsters)
                {
                    wave._monsters.Add(new UgcCardInfo { _card_id = monster._card_id, _level = (byte)UgcCardLevel(owner, monster._card_id), _num = monster._num });
                }
                ok._beast_tide_set.Add(wave);
            }
            ok._trap_set = form._trap_set;
            ok._terrain_tile_set = form._terrain_tile_set;
            _c.Reply(_p, InCodes.UgcQueryRankDefenderFormDetailOk, ok);
        }

        /// <summary>
        /// The world map's islands: the castles of the other roles of this server, each in a base
        /// island slot of RefUGCBaseIds (slot 0 is the role's own castle) that it keeps until it is
        /// removed, and the resource islands (UgcResIslands).
        /// </summary>
        [Serves(OutCodes.UgcQueryScene2)]
        private void UgcQueryScene2(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<PlayerStore.Role> others = store.AllRoles(_c.Role.ServerId).FindAll(r => r.PlayerId != _c.Role.PlayerId);
            List<uint> slots = _c.Role.UgcIslands;
            foreach (PlayerStore.Role other in others)
            {
                if (slots.Contains(other.PlayerId))
                {
                    continue;
                }
                int free = slots.IndexOf(0);
                if (free >= 0)
                {
                    slots[free] = other.PlayerId;
                }
                else if (UgcData.Row("RefUGCBaseIds", (slots.Count + 1).ToString()) != null && !ResIslandSlots().ContainsKey(slots.Count + 1))
                {
                    slots.Add(other.PlayerId);
                }
            }
            store.Save();
            UgcQueryScene2Ok ok = new UgcQueryScene2Ok();
            for (int i = 0; i < slots.Count; i++)
            {
                PlayerStore.Role other = others.Find(r => r.PlayerId == slots[i]);
                if (other == null)
                {
                    continue;
                }
                UgcBaseIsland island = new UgcBaseIsland();
                island._base_id = (byte)(i + 1);
                island._server_id = (int)ServerNumber;
                island._name = other.Name;
                island._level = (byte)other.Level;
                island._castle_level = (byte)other.CastleLevel;
                island._score = (ushort)other.UgcScore;
                ok._base_islands.Add(island);
            }
            ok._res_islands.AddRange(UgcResIslands(_c.Role));
            _c.Reply(_p, InCodes.UgcQueryScene2Ok, ok);
        }

        /// <summary>The role whose castle is in a base island slot of this role's map.</summary>
        private PlayerStore.Role UgcIslandOwner(PlayerStore.Role _role, int _baseId)
        {
            if (_baseId < 1 || _baseId > _role.UgcIslands.Count || _role.UgcIslands[_baseId - 1] == 0)
            {
                return null;
            }
            uint id = _role.UgcIslands[_baseId - 1];
            return store.UgcAllRoles().Find(r => r.PlayerId == id);
        }

        /// <summary>Another castle's defence: its stored form, with its hero and the levels of the cards it uses.</summary>
        private UgcOpponentDefendForm UgcOpponentForm(PlayerStore.Role _owner)
        {
            UgcDefendForm form = UgcForm<UgcDefendForm>(_owner.UgcDefendForm);
            UgcOpponentDefendForm oppo = new UgcOpponentDefendForm();
            oppo._hero_id = form._hero_id;
            oppo._hero_x = form._hero_x;
            oppo._hero_z = form._hero_z;
            PlayerStore.Hero hero = _owner.Heroes.Find(h => h.Id == form._hero_id);
            if (hero != null)
            {
                oppo._hero_level = (byte)hero.Level;
                oppo._hero_star = (byte)hero.Star;
            }
            oppo._beast_tide_set = form._beast_tides;
            oppo._trap_set = form._trap_set;
            oppo._terrain_tile_set = form._terrain_tile_set;
            foreach (KeyValuePair<int, int> card in UgcCards(_owner))
            {
                oppo._card_set.Add(new UgcCard2 { _card_id = (byte)card.Key, _level = (byte)card.Value });
            }
            return oppo;
        }

        [Serves(OutCodes.UgcQueryBaseIslandDetail)]
        private void UgcQueryBaseIslandDetail(LogicConnection _c, Packet _p)
        {
            UgcQueryBaseIslandDetail body = LogicConnection.Unpack<UgcQueryBaseIslandDetail>(_p);
            PlayerStore.Role owner = body != null && _c.Role != null ? UgcIslandOwner(_c.Role, body._base_id) : null;
            if (owner == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.UgcQueryBaseIslandDetailOk, new UgcQueryBaseIslandDetailOk { _oppo_defender_form = UgcOpponentForm(owner) });
        }

        /// <summary>
        /// A raid on another castle begins: it takes the startCost in petroleum of the raided castle's
        /// RefUGCBaseIslands row (its level's, the row the raid window shows startCost + winCost of);
        /// the battle runs in the client.
        /// </summary>
        [Serves(OutCodes.UgcAttackBaseIsland)]
        private void UgcAttackBaseIsland(LogicConnection _c, Packet _p)
        {
            UgcAttackBaseIsland body = LogicConnection.Unpack<UgcAttackBaseIsland>(_p);
            PlayerStore.Role owner = body != null && _c.Role != null ? UgcIslandOwner(_c.Role, body._base_id) : null;
            Dictionary<string, string> island = owner == null ? null : UgcData.Row("RefUGCBaseIslands", owner.CastleLevel.ToString());
            if (owner == null || _c.Role.Petroleum < UgcData.Int(island, "startCost") + UgcData.Int(island, "winCost"))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.Petroleum -= (uint)UgcData.Int(island, "startCost");
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
            NotifyCurrencies(_c, _c.Role);
        }

        /// <summary>A raid's end: the raided castle's owner gets its record (a lost castle or a defence won).</summary>
        private void UgcRaidEnd(LogicConnection _c, int _baseId, bool _won)
        {
            PlayerStore.Role owner = UgcIslandOwner(_c.Role, _baseId);
            if (owner == null)
            {
                return;
            }
            owner.UgcRecords.Add(new PlayerStore.UgcRecord
            {
                Sn = owner.NextUgcRecordSn++,
                Time = UgcNow,
                AttackerWon = _won,
                AttackerServer = _c.Role.ServerId,
                AttackerName = _c.Role.Name,
                AttackerLevel = _c.Role.Level,
            });
            store.Save();
            foreach (LogicConnection other in InWorld())
            {
                if (other.Role == owner)
                {
                    other.Notify(InCodes.UgcAddNewRecordNotify, new UgcAddNewRecordNotify());
                }
            }
        }

        /// <summary>
        /// A raid on another castle won takes the winCost in petroleum and gives what the raid window
        /// promises (UGCAttackDeployBiz): for its petroleum (RefUGCBaseIslands startCost + winCost at
        /// the raided castle's level) the
        /// team exp of RefGeneral ugcTeamExp and the castle exp of CastleExp for each, the cloud iron
        /// of RefFloatIslandRank (the raider's cloudIronBasic, the raided castle's CloudIronProduce
        /// times UgcCloudIconFix) and the cups of the two scores.
        /// </summary>
        [Serves(OutCodes.UgcAttackBaseIslandWin)]
        private void UgcAttackBaseIslandWin(LogicConnection _c, Packet _p)
        {
            UgcAttackBaseIslandWin body = LogicConnection.Unpack<UgcAttackBaseIslandWin>(_p);
            if (body == null || _c.Role == null || UgcIslandOwner(_c.Role, body._base_id) == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Role role = _c.Role;
            PlayerStore.Role owner = UgcIslandOwner(role, body._base_id);
            Dictionary<string, string> island = UgcData.Row("RefUGCBaseIslands", owner.CastleLevel.ToString());
            int oil = UgcData.Int(island, "startCost") + UgcData.Int(island, "winCost");
            Dictionary<string, string> mine = HeroConfig.Row("RefFloatIslandRank", "Id", 12000 + role.CastleLevel);
            Dictionary<string, string> theirs = HeroConfig.Row("RefFloatIslandRank", "Id", 12000 + owner.CastleLevel);
            int cloudIron = (int)(UgcData.Int(mine, "cloudIronBasic") + UgcData.Int(theirs, "CloudIronProduce") * (float)UgcData.GeneralFloat("UgcCloudIconFix", 0));
            UgcAttackBaseIslandWinOk ok = new UgcAttackBaseIslandWinOk();
            ok._add_exp = (uint)(int)(oil * (float)UgcData.GeneralFloat("CastleExp", 0));
            ok._add_score = (uint)UgcRaidScore(role.UgcScore, owner.UgcScore);
            List<int> changed = new List<int>();
            if (cloudIron > 0)
            {
                Give(role, CloudIronItem, (uint)cloudIron, ok._gain_item_batch, changed);
            }
            AddTeamExp(role, oil * HeroConfig.GeneralInt("ugcTeamExp"));
            role.Petroleum = (uint)Math.Max(0, role.Petroleum - UgcData.Int(island, "winCost"));
            role.CastleExp += ok._add_exp;
            role.UgcScore += (int)ok._add_score;
            UgcRaidEnd(_c, body._base_id, true);
            NotifyStageGains(_c, changed);
            _c.Notify(InCodes.UpdateCastleNotify, new UpdateCastleNotify { _castle_lv = (byte)role.CastleLevel, _castle_exp = role.CastleExp });
            _c.Notify(InCodes.UgcUpdateScoreNotify, new UgcUpdateScoreNotify { _value = (uint)role.UgcScore });
            _c.Reply(_p, InCodes.UgcAttackBaseIslandWinOk, ok);
        }

        /// <summary>The cups a won raid brings, by the client's own rule (UGCAttackDeployBiz.CalculateUGCScore): 32 at most, fewer against a lower score.</summary>
        private static int UgcRaidScore(int _attacker, int _defender)
        {
            float param = 1f / (1f + MathF.Pow(10, (_defender - _attacker) / 400f));
            return (int)((1f - param) * 32);
        }

        [Serves(OutCodes.UgcAttackBaseIslandLose)]
        private void UgcAttackBaseIslandLose(LogicConnection _c, Packet _p)
        {
            UgcAttackBaseIslandLose body = LogicConnection.Unpack<UgcAttackBaseIslandLose>(_p);
            if (body == null || _c.Role == null || UgcIslandOwner(_c.Role, body._base_id) == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            UgcRaidEnd(_c, body._base_id, false);
            _c.Reply(_p, InCodes.UgcAttackBaseIslandLoseOk, new UgcAttackBaseIslandLoseOk());
        }

        /// <summary>A castle leaves the role's map; its slot is free for another.</summary>
        [Serves(OutCodes.UgcRemoveBaseIsland)]
        private void UgcRemoveBaseIsland(LogicConnection _c, Packet _p)
        {
            UgcRemoveBaseIsland body = LogicConnection.Unpack<UgcRemoveBaseIsland>(_p);
            if (body == null || _c.Role == null || UgcIslandOwner(_c.Role, body._base_id) == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.UgcIslands[body._base_id - 1] = 0;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>The raids on the role's castle and the ends of its resource islands' exploitation.</summary>
        [Serves(OutCodes.UgcQueryRecord)]
        private void UgcQueryRecord(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            UgcQueryRecordOk ok = new UgcQueryRecordOk();
            ResIslandsExpire(_c.Role);
            foreach (PlayerStore.UgcRecord r in _c.Role.UgcRecords)
            {
                uint server;
                uint.TryParse(r.AttackerServer, out server);
                if (r.ResIslandExpired)
                {
                    ok._res_island_expired_record_set.Add(new UgcResIslandExpiredRecord { _sn = r.Sn, _ts = (uint)r.Time, _island_level = (byte)r.ResLevel, _res_type = (byte)r.ResType, _res_val = (uint)r.ResValue, _got = r.Got, _read = r.Read });
                }
                else if (r.AttackerWon)
                {
                    ok._base_island_record_set.Add(new UgcCastleLoseRecord { _sn = r.Sn, _ts = (uint)r.Time, _atk_sg_id = server, _atk_name = r.AttackerName, _atk_level = (ushort)r.AttackerLevel, _read = r.Read });
                }
                else
                {
                    ok._castle_defense_win_record_set.Add(new UgcCastleDefenseWinRecord { _sn = r.Sn, _ts = (uint)r.Time, _atk_sg_id = server, _atk_name = r.AttackerName, _atk_level = (ushort)r.AttackerLevel, _read = r.Read });
                }
            }
            _c.Reply(_p, InCodes.UgcQueryRecordOk, ok);
        }

        [Serves(OutCodes.UgcReadRecord)]
        private void UgcReadRecord(LogicConnection _c, Packet _p)
        {
            UgcReadRecord body = LogicConnection.Unpack<UgcReadRecord>(_p);
            PlayerStore.UgcRecord record = body != null && _c.Role != null ? _c.Role.UgcRecords.Find(r => r.Sn == body._sn) : null;
            if (record == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            record.Read = true;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        // ---- The resource islands ----

        /// <summary>How long a resource island taken is exploited (this stand-in's own span: no config row of the client names it).</summary>
        private const int ResIslandExploitSeconds = 24 * 3600;
        /// <summary>The items the produce of each resource island type is paid in, as the client's award window shows them (UGCCultivateModel).</summary>
        private static readonly Dictionary<UgcResIslandTypes, int> ResIslandItems = new Dictionary<UgcResIslandTypes, int>
        {
            { UgcResIslandTypes.Diamond, DiamondItem },
            { UgcResIslandTypes.Gold, GoldItem },
            { UgcResIslandTypes.TrainStone, 33 },
            { UgcResIslandTypes.MagicSpar, 32 },
        };

        /// <summary>
        /// The resource islands of the world map: one for each RefUGCResIslands row (in id order),
        /// in the last base island slots of RefUGCBaseIds; the castles take the slots before them.
        /// </summary>
        private static Dictionary<int, Dictionary<string, string>> ResIslandSlots()
        {
            List<Dictionary<string, string>> islands = new List<Dictionary<string, string>>(HeroConfig.Rows("RefUGCResIslands"));
            islands.Sort((a, b) => HeroConfig.Int(a, "id").CompareTo(HeroConfig.Int(b, "id")));
            List<int> slots = HeroConfig.Rows("RefUGCBaseIds").ConvertAll(r => HeroConfig.Int(r, "id")).FindAll(id => id > 0);
            slots.Sort();
            Dictionary<int, Dictionary<string, string>> placed = new Dictionary<int, Dictionary<string, string>>();
            int first = Math.Max(0, slots.Count - islands.Count);
            for (int i = first; i < slots.Count; i++)
            {
                placed[slots[i]] = islands[i - first];
            }
            return placed;
        }

        /// <summary>The produce of an island up to now (or its exploitation's end): RefUGCResIslands prodSpeed an hour since it was taken.</summary>
        private static int ResIslandProduced(PlayerStore.ResIsland _island, long _now)
        {
            Dictionary<string, string> row = HeroConfig.Row("RefUGCResIslands", "id", _island.RefId);
            long until = Math.Min(_now, _island.ExploitEnd);
            return (int)(HeroConfig.Int(row, "prodSpeed") * Math.Max(0, until - _island.TakenAt) / 3600);
        }

        /// <summary>The islands whose exploitation is over go back to the map; the produce left in one goes into its record.</summary>
        private void ResIslandsExpire(PlayerStore.Role _role)
        {
            long now = UgcNow;
            foreach (PlayerStore.ResIsland island in _role.ResIslands.FindAll(i => i.ExploitEnd <= now))
            {
                Dictionary<string, string> row = HeroConfig.Row("RefUGCResIslands", "id", island.RefId);
                _role.UgcRecords.Add(new PlayerStore.UgcRecord
                {
                    Sn = _role.NextUgcRecordSn++,
                    Time = island.ExploitEnd,
                    ResIslandExpired = true,
                    ResType = (int)ResIslandType(row),
                    ResLevel = HeroConfig.Int(row, "level"),
                    ResValue = ResIslandProduced(island, now) - island.Collected,
                });
                _role.ResIslands.Remove(island);
                store.Save();
            }
        }

        private static UgcResIslandTypes ResIslandType(Dictionary<string, string> _row)
        {
            UgcResIslandTypes type;
            return Enum.TryParse(HeroConfig.Text(_row, "type"), true, out type) ? type : UgcResIslandTypes.None;
        }

        /// <summary>A resource island as the world map lists it: the system's (owner Npc) or, taken, the role's with its hero and time left.</summary>
        private UgcResIsland UgcResIslandInfo(PlayerStore.Role _role, int _baseId, Dictionary<string, string> _row)
        {
            UgcResIsland island = new UgcResIsland { _base_id = (byte)_baseId, _res_type = (byte)ResIslandType(_row), _island_level = (byte)HeroConfig.Int(_row, "level"), _form_id = 1, _server_id = (int)ServerNumber };
            PlayerStore.ResIsland taken = _role.ResIslands.Find(i => i.BaseId == _baseId);
            if (taken != null)
            {
                island._owner_type = 1;
                island._name = _role.Name;
                island._seconds_left = (uint)Math.Max(0, taken.ExploitEnd - UgcNow);
                PlayerStore.Hero hero = _role.Heroes.Find(h => h.Id == taken.HeroId);
                if (hero != null)
                {
                    island._with_garrison_hero = true;
                    island._hero_id = (ushort)hero.Id;
                    island._hero_level = (byte)hero.Level;
                    island._hero_star = (byte)hero.Star;
                    island._hero_rune_level = (byte)hero.Rank;
                    island._hero_x = (byte)taken.HeroX;
                    island._hero_z = (byte)taken.HeroZ;
                }
            }
            return island;
        }

        private List<UgcResIsland> UgcResIslands(PlayerStore.Role _role)
        {
            ResIslandsExpire(_role);
            List<UgcResIsland> islands = new List<UgcResIsland>();
            foreach (KeyValuePair<int, Dictionary<string, string>> slot in ResIslandSlots())
            {
                islands.Add(UgcResIslandInfo(_role, slot.Key, slot.Value));
            }
            return islands;
        }

        /// <summary>Whether the castle or the role's resource islands have produce to collect (UgcResourceGainableNotify).</summary>
        private void NotifyResourceGainable(LogicConnection _c, PlayerStore.Role _role)
        {
            long now = UgcNow;
            bool islands = _role.ResIslands.Exists(i => ResIslandProduced(i, now) > i.Collected);
            _c.Notify(InCodes.UgcResourceGainableNotify, new UgcResourceGainableNotify { _res_island_resource_gainable = islands, _castle_resource_gainable = CastleProduced(_role, now) > _role.CastleCollected });
        }

        /// <summary>Each connection's timer of its islands' next produce (one a connection: a new one stops the last).</summary>
        private readonly Dictionary<LogicConnection, CancellationTokenSource> produceTimers = new Dictionary<LogicConnection, CancellationTokenSource>();

        /// <summary>
        /// Tells the client when its islands' next produce is there to collect (while the role is in
        /// the world on that connection); callers hold store.Lock, and so does the timer when it
        /// reads the role and sends.
        /// </summary>
        private void ScheduleResourceGainable(LogicConnection _c, PlayerStore.Role _role)
        {
            CancellationTokenSource last;
            if (produceTimers.Remove(_c, out last))
            {
                last.Cancel();
            }
            long next = long.MaxValue;
            foreach (PlayerStore.ResIsland island in _role.ResIslands)
            {
                int speed = HeroConfig.Int(HeroConfig.Row("RefUGCResIslands", "id", island.RefId), "prodSpeed");
                if (speed > 0)
                {
                    long due = island.TakenAt + ((long)(island.Collected + 1) * 3600 + speed - 1) / speed;
                    if (due < island.ExploitEnd)
                    {
                        next = Math.Min(next, due);
                    }
                }
            }
            if (next == long.MaxValue)
            {
                return;
            }
            CancellationTokenSource timer = new CancellationTokenSource();
            produceTimers[_c] = timer;
            Task.Delay(TimeSpan.FromSeconds(Math.Max(0, next - UgcNow)), timer.Token).ContinueWith(_ =>
            {
                lock (store.Lock)
                {
                    CancellationTokenSource now;
                    if (!produceTimers.TryGetValue(_c, out now) || now != timer)
                    {
                        return;
                    }
                    produceTimers.Remove(_c);
                    if (_c.Role == _role && InWorld().Contains(_c))
                    {
                        NotifyResourceGainable(_c, _role);
                    }
                }
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        [AfterEnterWorld]
        private void UgcResourceAfterEnterWorld(LogicConnection _c, PlayerStore.Role _role)
        {
            ResIslandsExpire(_role);
            if (_role.CastleProduceFrom == 0)
            {
                _role.CastleProduceFrom = UgcNow;
                store.Save();
            }
            NotifyResourceGainable(_c, _role);
            ScheduleResourceGainable(_c, _role);
        }

        /// <summary>The resource island of a base island slot, when the role does not hold it (the raid's target).</summary>
        private static Dictionary<string, string> ResIslandToTake(PlayerStore.Role _role, int _baseId)
        {
            Dictionary<string, string> row;
            return ResIslandSlots().TryGetValue(_baseId, out row) && !_role.ResIslands.Exists(i => i.BaseId == _baseId) ? row : null;
        }

        /// <summary>A raid on a resource island begins: it takes the island's attackCost in petroleum; the battle runs in the client.</summary>
        [Serves(OutCodes.UgcAttackResIsland)]
        private void UgcAttackResIsland(LogicConnection _c, Packet _p)
        {
            UgcAttackResIsland body = LogicConnection.Unpack<UgcAttackResIsland>(_p);
            Dictionary<string, string> row = body != null && _c.Role != null ? ResIslandToTake(_c.Role, body._base_id) : null;
            if (row == null || _c.Role.Petroleum < HeroConfig.Int(row, "attackCost") + HeroConfig.Int(row, "winCost"))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Role.Petroleum -= (uint)HeroConfig.Int(row, "attackCost");
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
            NotifyCurrencies(_c, _c.Role);
        }

        /// <summary>
        /// A raid on a resource island won: the island is the role's for its exploitation's span; it
        /// takes winCost in petroleum and gives what the raid window promises (defeatRewardList, and
        /// the team exp of RefGeneral ugcTeamExp for each petroleum spent).
        /// </summary>
        [Serves(OutCodes.UgcAttackResIslandWin)]
        private void UgcAttackResIslandWin(LogicConnection _c, Packet _p)
        {
            UgcAttackResIslandWin body = LogicConnection.Unpack<UgcAttackResIslandWin>(_p);
            Dictionary<string, string> row = body != null && _c.Role != null ? ResIslandToTake(_c.Role, body._base_id) : null;
            if (row == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Role role = _c.Role;
            long now = UgcNow;
            role.ResIslands.Add(new PlayerStore.ResIsland { BaseId = body._base_id, RefId = HeroConfig.Int(row, "id"), TakenAt = now, ExploitEnd = now + ResIslandExploitSeconds });
            int oil = HeroConfig.Int(row, "attackCost") + HeroConfig.Int(row, "winCost");
            role.Petroleum = (uint)Math.Max(0, role.Petroleum - HeroConfig.Int(row, "winCost"));
            UgcAttackResIslandWinOk ok = new UgcAttackResIslandWinOk();
            List<int> changed = new List<int>();
            GiveListed(role, row, "defeatRewardList", "defeatRewardNum", ok._gain_item_batch, changed);
            AddTeamExp(role, oil * HeroConfig.GeneralInt("ugcTeamExp"));
            NotifyStageGains(_c, changed);
            _c.Reply(_p, InCodes.UgcAttackResIslandWinOk, ok);
            _c.Notify(InCodes.UgcUpdateResIslandNotify, new UgcUpdateResIslandNotify { _island = UgcResIslandInfo(role, body._base_id, row) });
            ScheduleResourceGainable(_c, role);
        }

        /// <summary>A raid on a resource island lost: the island stays the system's.</summary>
        [Serves(OutCodes.UgcAttackResIslandLose)]
        private void UgcAttackResIslandLose(LogicConnection _c, Packet _p)
        {
            UgcAttackResIslandLose body = LogicConnection.Unpack<UgcAttackResIslandLose>(_p);
            if (body == null || _c.Role == null || ResIslandToTake(_c.Role, body._base_id) == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            _c.Reply(_p, InCodes.UgcAttackResIslandLoseOk, new UgcAttackResIslandLoseOk());
        }

        /// <summary>
        /// A hero stations on one of the role's resource islands (hero 0: the island's hero leaves).
        /// A hero guards one place: it leaves the role's other islands and the castle's defence, as
        /// the client keeps it (UGCWarModel).
        /// </summary>
        [Serves(OutCodes.UgcUpdateResIslandGarrisonInfo)]
        private void UgcUpdateResIslandGarrisonInfo(LogicConnection _c, Packet _p)
        {
            UgcUpdateResIslandGarrisonInfo body = LogicConnection.Unpack<UgcUpdateResIslandGarrisonInfo>(_p);
            PlayerStore.ResIsland island = body != null && _c.Role != null ? _c.Role.ResIslands.Find(i => i.BaseId == body._base_id && i.ExploitEnd > UgcNow) : null;
            if (island == null || (body._hero_id != 0 && _c.Role.Heroes.Find(h => h.Id == body._hero_id) == null))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            if (body._hero_id != 0)
            {
                foreach (PlayerStore.ResIsland other in _c.Role.ResIslands.FindAll(i => i.HeroId == body._hero_id))
                {
                    other.HeroId = 0;
                }
                UgcDefendForm form = UgcForm<UgcDefendForm>(_c.Role.UgcDefendForm);
                if (form._hero_id == body._hero_id)
                {
                    form._hero_id = 0;
                    _c.Role.UgcDefendForm = UgcStore(form);
                }
            }
            island.HeroId = body._hero_id;
            island.HeroX = body._hero_id != 0 ? body._x : 0;
            island.HeroZ = body._hero_id != 0 ? body._z : 0;
            store.Save();
            _c.Reply(_p, InCodes.OpOk, null);
        }

        /// <summary>The produce of the role's resource islands not yet collected, by the resource it is paid in.</summary>
        [Serves(OutCodes.UgcGetResIslandProduce)]
        private void UgcGetResIslandProduce(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Role role = _c.Role;
            long now = UgcNow;
            Dictionary<UgcResIslandTypes, int> produce = new Dictionary<UgcResIslandTypes, int>();
            List<int> changed = new List<int>();
            foreach (PlayerStore.ResIsland island in role.ResIslands)
            {
                Dictionary<string, string> row = HeroConfig.Row("RefUGCResIslands", "id", island.RefId);
                int amount = ResIslandProduced(island, now) - island.Collected;
                int item;
                if (amount <= 0 || !ResIslandItems.TryGetValue(ResIslandType(row), out item))
                {
                    continue;
                }
                island.Collected += amount;
                int sum;
                produce.TryGetValue(ResIslandType(row), out sum);
                produce[ResIslandType(row)] = sum + amount;
                Give(role, item, (uint)amount, new GainItemBatch(), changed);
            }
            int value;
            UgcGetResIslandProduceOk ok = new UgcGetResIslandProduceOk();
            ok._gold = produce.TryGetValue(UgcResIslandTypes.Gold, out value) ? (uint)value : 0;
            ok._diamond = produce.TryGetValue(UgcResIslandTypes.Diamond, out value) ? (uint)value : 0;
            ok._train_stone = produce.TryGetValue(UgcResIslandTypes.TrainStone, out value) ? (uint)value : 0;
            ok._magic_spar = produce.TryGetValue(UgcResIslandTypes.MagicSpar, out value) ? (uint)value : 0;
            NotifyGains(_c, role, changed);
            _c.Reply(_p, InCodes.UgcGetResIslandProduceOk, ok);
            ScheduleResourceGainable(_c, role);
        }

        /// <summary>The castle's produce since it was first counted: RefFloatIslandRank CloudIronProduce an hour at its level.</summary>
        private static int CastleProduced(PlayerStore.Role _role, long _now)
        {
            if (_role.CastleProduceFrom == 0)
            {
                return 0;
            }
            Dictionary<string, string> rank = HeroConfig.Row("RefFloatIslandRank", "Id", 12000 + _role.CastleLevel);
            return (int)(HeroConfig.Int(rank, "CloudIronProduce") * Math.Max(0, _now - _role.CastleProduceFrom) / 3600);
        }

        /// <summary>The castle's cloud iron not yet collected.</summary>
        [Serves(OutCodes.UgcGetCastleProduce)]
        private void UgcGetCastleProduce(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int amount = Math.Max(0, CastleProduced(_c.Role, UgcNow) - _c.Role.CastleCollected);
            _c.Role.CastleCollected += amount;
            List<int> changed = new List<int>();
            if (amount > 0)
            {
                Give(_c.Role, CloudIronItem, (uint)amount, new GainItemBatch(), changed);
            }
            NotifyGains(_c, _c.Role, changed);
            _c.Reply(_p, InCodes.UgcGetCastleProduceOk, new UgcGetCastleProduceOk { _cloud_iron = (uint)amount });
        }

        /// <summary>The produce left in a resource island whose exploitation ended, from its record, once.</summary>
        [Serves(OutCodes.UgcGetRecordResource)]
        private void UgcGetRecordResource(LogicConnection _c, Packet _p)
        {
            UgcGetRecordResource body = LogicConnection.Unpack<UgcGetRecordResource>(_p);
            PlayerStore.UgcRecord record = body != null && _c.Role != null ? _c.Role.UgcRecords.Find(r => r.Sn == body._sn && r.ResIslandExpired && !r.Got) : null;
            int item = 0;
            if (record == null || !ResIslandItems.TryGetValue((UgcResIslandTypes)record.ResType, out item))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            record.Got = true;
            UgcGetRecordResourceOk ok = new UgcGetRecordResourceOk();
            List<int> changed = new List<int>();
            if (record.ResValue > 0)
            {
                Give(_c.Role, item, (uint)record.ResValue, ok._reward, changed);
            }
            NotifyGains(_c, _c.Role, changed);
            _c.Reply(_p, InCodes.UgcGetRecordResourceOk, ok);
        }

        /// <summary>
        /// The game's config data as text (002_NetClient/data: config/*.tsv and refdata/general.txt),
        /// read once by HeroConfig.
        /// </summary>
        private static class UgcData
        {
            public static Dictionary<string, string> Row(string _table, string _key)
            {
                return HeroConfig.Rows(_table).Find(r => r.Count > 0 && System.Linq.Enumerable.First(r.Values) == _key);
            }

            public static int Int(Dictionary<string, string> _row, string _column)
            {
                return HeroConfig.Int(_row, _column);
            }

            public static string General(string _key)
            {
                Dictionary<string, string> row = HeroConfig.Rows("general").Find(r => HeroConfig.Text(r, "Key") == _key);
                return row == null ? null : HeroConfig.Text(row, "Value");
            }

            public static double GeneralFloat(string _key, double _default)
            {
                double value;
                return double.TryParse(General(_key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : _default;
            }

            /// <summary>A list value as RefGeneral.GetListValue reads it (cells split at ';').</summary>
            public static List<string> GeneralList(string _key)
            {
                string text = General(_key);
                return string.IsNullOrEmpty(text) ? new List<string>() : new List<string>(text.Split(';'));
            }
        }
    }
}
