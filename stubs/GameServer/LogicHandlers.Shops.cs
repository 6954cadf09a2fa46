// Stand-in for the game's logic server: the shops, the luck draw and VIP. It serves DrawHero,
// DrawMaterial, QueryShopInfo, ShopBuy, ShopRefresh, VipBuyGift and the charge queries from the
// role's data (PlayerStore.Shops.cs), from the game's config rows the client shows the same from
// (RefShop's refresh prices, RefLuckDraw's draw prices, RefVip's levels and gifts) and from its own
// stock below: what a shop sells and what a draw gives are this stand-in's data, not a rule of the
// game's. A shop sells in the currency its window shows (GeneralShopWin's special currency: the
// arena's reputation, the UGC shop's cloud iron, duelist coins, tower coins, guild medals), the
// others in gold and diamonds. Each spend and gain is followed by the currency and item notifies.
// No purchase with money is ever confirmed: the charge queries answer empty lists and
// ChargeOkNotify is never sent.
using System;
using System.Collections.Generic;
using System.Linq;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        // Item ids of the stand-in's data (the shipped RefUniformItem rows).
        private const int DiamondItem = 1;
        private const int GoldItem = 2;
        private const int EnergyItem = 3;
        private const int CrystalItem = 19;
        private const int VigourItem = 20;
        private const int ReputationItem = 26;
        private const int CloudIronItem = 41;
        private const int RefreshToken = 44;
        private const int TowerCoinItem = 47;
        private const int DuelistCoinItem = 55;
        private const int MagicSparItem = 58;
        private const int PetroleumItem = 71;
        private const int SummonScroll = 3001;
        private const int DiamondTicket = 3002;
        private const int EnergyPotion = 3101;
        private const int VigourPotion = 3111;
        /// <summary>VIP experience: gained, it adds to the role's VIP experience (points an item).</summary>
        private const int VipExpItem = 3008;

        /// <summary>Hero card items: the hero a card gives, and the shards it gives when the hero is owned.</summary>
        private static readonly Dictionary<int, int[]> Cards = new Dictionary<int, int[]>
        {
            { 10111, new[] { 111, 1911, 10 } },
            { 10120, new[] { 120, 1920, 10 } },
            { 10129, new[] { 129, 1929, 10 } },
        };

        /// <summary>What the draws give, in turn (item id, count), by draw kind (1 gold, 2 diamond, 4 and 5 material draws).</summary>
        private static readonly Dictionary<int, int[][]> DrawStock = new Dictionary<int, int[][]>
        {
            { 1, new[] { new[] { 10120, 1 }, new[] { 3003, 2 }, new[] { 3004, 1 }, new[] { 10111, 1 }, new[] { 3003, 1 } } },
            { 2, new[] { new[] { 10129, 1 }, new[] { 3004, 2 }, new[] { 10120, 1 }, new[] { 10111, 1 }, new[] { 3003, 3 } } },
            { 4, new[] { new[] { 3005, 2 }, new[] { 3006, 1 } } },
            { 5, new[] { new[] { 3007, 2 }, new[] { 3006, 1 } } },
        };

        private const int FreeGoldADay = 5;
        private const int FreeGoldEvery = 5 * 60;
        /// <summary>A shop restocks this long after its last stock.</summary>
        private const int RestockEvery = 3 * 3600;

        /// <summary>The shops paid in their own coin (shop id, the coin's item id), as their window shows it.</summary>
        private static readonly Dictionary<int, int> ShopCoins = new Dictionary<int, int>
        {
            { 3, ReputationItem },
            { 6, CloudIronItem },
            { 8, DuelistCoinItem },
            { 9, TowerCoinItem },
            { 10, GuildMedalItemId },
        };

        /// <summary>The first list: the goods of the shops not named below, and the mystery store's first ones.</summary>
        private static readonly int[][] FirstGoods = {
            new[] { SummonScroll, 1, GoldItem, 2, 5, 100, 200, 400 },
            new[] { DiamondTicket, 1, DiamondItem, 0, 99, 80 },
            new[] { 3003, 5, GoldItem, 1, 1, 0 },
            new[] { RefreshToken, 1, DiamondItem, 0, 99, 5000 },
            new[] { VipExpItem, 100, DiamondItem, 0, 99, 100 } };

        /// <summary>
        /// The goods of the shops, in order (good id = shop * 100 + n): item, count, currency (0: the
        /// shop's own coin), limit (GoodBuyLimit), how many can be bought, then the prices. The shops
        /// not named here sell the first list.
        /// </summary>
        private static readonly Dictionary<int, int[][]> ShopStock = new Dictionary<int, int[][]>
        {
            { 0, FirstGoods },
            // The arena: its bonus rack holds the goods bought once.
            { 3, new[] {
                new[] { SummonScroll, 1, 0, 2, 5, 50, 100 },
                new[] { 3003, 2, 0, 0, 99, 20 },
                new[] { 1920, 5, 0, 1, 1, 100 } } },
            // The mystery store (5): the first list's goods and the vigour and energy potions, at
            // the convenient shop's price of the vigour and energy they give.
            { 5, FirstGoods.Concat(new[] {
                new[] { VigourPotion, 1, DiamondItem, 0, 99, 20 },
                new[] { EnergyPotion, 1, DiamondItem, 0, 99, 20 } }).ToArray() },
            // The UGC shop: the monster cards' shards (RefUgcCardId cardShardId) at the fragment box's price.
            { 6, new[] {
                new[] { 3007, 1, 0, 0, 99, 50 },
                new[] { SummonScroll, 1, 0, 2, 5, 100 },
                new[] { 5111, 1, 0, 0, 99, 50 },
                new[] { 5112, 1, 0, 0, 99, 50 } } },
            { 8, new[] {
                new[] { SummonScroll, 1, 0, 2, 5, 30 },
                new[] { 3004, 1, 0, 0, 99, 20 } } },
            { 9, new[] {
                new[] { SummonScroll, 1, 0, 2, 5, 20, 40 },
                new[] { 33, 2, 0, 0, 99, 30 } } },
            // The convenient shop (4): the energy, vigour, gold, crystal and oil the game's offers
            // sell (ItemPurchaseBiz), by the good ids they ask (ConvenientGoods): a level-1 bar's
            // energy, vigour and oil, the crystal of a level-1 building's upgrade.
            { 4, new[] {
                new[] { EnergyItem, 60, DiamondItem, 0, 5, 20, 40, 60, 80, 100 },
                new[] { VigourItem, 30, DiamondItem, 0, 5, 20, 40, 60, 80, 100 },
                new[] { GoldItem, 1000, DiamondItem, 0, 5, 10, 20, 30, 40, 50 },
                new[] { CrystalItem, 200, DiamondItem, 0, 5, 20, 40, 60, 80, 100 },
                new[] { PetroleumItem, 100, DiamondItem, 0, 5, 20, 40, 60, 80, 100 } } },
            { 10, new[] {
                new[] { 3003, 2, 0, 2, 5, 10, 20 },
                new[] { 1911, 5, 0, 0, 99, 30 },
                new[] { SummonScroll, 1, 0, 2, 5, 50 } } },
        };

        /// <summary>The convenient shop's good ids, in its stock's order: the ids the game asks them by.</summary>
        private static readonly int[] ConvenientGoods = { 4001, 4003, 4004, 4005, 4010 };

        /// <summary>The shop a good is sold in: shop * 100 + n, or the convenient shop's own ids.</summary>
        private static int ShopOfGood(int _good)
        {
            return Array.IndexOf(ConvenientGoods, _good) >= 0 ? 4 : _good / 100;
        }

        /// <summary>A shop's goods as its stock lists them.</summary>
        private static List<PlayerStore.ShopGood> Stock(int _shop)
        {
            int[][] stock;
            if (!ShopStock.TryGetValue(_shop, out stock))
            {
                stock = ShopStock[0];
            }
            int coin;
            ShopCoins.TryGetValue(_shop, out coin);
            List<PlayerStore.ShopGood> goods = new List<PlayerStore.ShopGood>();
            for (int i = 0; i < stock.Length; i++)
            {
                int[] row = stock[i];
                PlayerStore.ShopGood good = new PlayerStore.ShopGood { Id = _shop == 4 ? ConvenientGoods[i] : _shop * 100 + i + 1, ItemId = row[0], Quantity = (uint)row[1], Currency = row[2] != 0 ? row[2] : coin, Limit = row[3], TotalTimes = (uint)row[4] };
                for (int j = 5; j < row.Length; j++)
                {
                    good.Prices.Add((uint)row[j]);
                }
                goods.Add(good);
            }
            return goods;
        }

        private static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        private static long Today { get { return DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay; } }

        /// <summary>The luck draw counts and the free draws' timers in the EnterWorld snapshot.</summary>
        [FillsSnapshot]
        private void FillLuckDraw(PlayerStore.Role _role, MyPlayerInfo2 _info)
        {
            ResetFreeGold(_role);
            // LuckDrawModel.AddLuckDrawBaseData skips field 0.
            _info._draw_info = string.Join(",", 0, _role.GoldTenDraws, _role.GoldOnceDraws, _role.DiamondTenDraws, _role.DiamondOnceDraws, _role.TodayFreeGold, 0);
            _info._timer_set.Add(new MsgRemainTime { _id = 0, _etype = (byte)PlayerTimerType.GoldDrawFree, _remain_tm = (uint)Math.Max(0, _role.GoldFreeAt - Now) });
            _info._timer_set.Add(new MsgRemainTime { _id = 0, _etype = (byte)PlayerTimerType.DiaDrawFree, _remain_tm = (uint)Math.Max(0, _role.DiamondFreeAt - Now) });
        }

        private static void ResetFreeGold(PlayerStore.Role _role)
        {
            if (_role.FreeGoldDay != Today)
            {
                _role.FreeGoldDay = Today;
                _role.TodayFreeGold = 0;
            }
        }

        private static uint Held(PlayerStore.Role _role, int _item)
        {
            switch (_item)
            {
                case DiamondItem: return _role.Diamond;
                case GoldItem: return _role.Gold;
                case EnergyItem: return _role.Energy;
                case CrystalItem: return _role.Crystal;
                case VigourItem: return _role.Vigour;
                case PetroleumItem: return _role.Petroleum;
                case GuildMedalItemId: return _role.GuildMedal;
                case DuelistCoinItem: return _role.DuelistCoin;
            }
            int n;
            return _role.Items.TryGetValue(_item, out n) ? (uint)n : 0;
        }

        /// <summary>Takes (negative) or gives an amount; an item that changed goes into _changed for its notify.</summary>
        private static void Change(PlayerStore.Role _role, int _item, long _delta, List<int> _changed)
        {
            uint value = (uint)Math.Max(0, Held(_role, _item) + _delta);
            switch (_item)
            {
                case DiamondItem: _role.Diamond = value; return;
                case GoldItem: _role.Gold = value; return;
                case EnergyItem: _role.Energy = value; return;
                case CrystalItem: _role.Crystal = value; return;
                case VigourItem: _role.Vigour = value; return;
                case PetroleumItem: _role.Petroleum = value; return;
                case GuildMedalItemId: _role.GuildMedal = value; break;
                case DuelistCoinItem: _role.DuelistCoin = value; break;
                default: _role.Items[_item] = (int)value; break;
            }
            if (!_changed.Contains(_item))
            {
                _changed.Add(_item);
            }
        }

        /// <summary>Gives the items and counts of two columns of a config row (lists of the same length).</summary>
        private static void GiveListed(PlayerStore.Role _role, Dictionary<string, string> _row, string _items, string _counts, GainItemBatch _batch, List<int> _changed)
        {
            List<int> items = HeroConfig.IntList(_row, _items);
            List<int> counts = HeroConfig.IntList(_row, _counts);
            for (int i = 0; i < items.Count && i < counts.Count; i++)
            {
                Give(_role, items[i], (uint)counts[i], _batch, _changed);
            }
        }

        /// <summary>Gives an item: a hero card gives its hero (its shards when the hero is owned), the rest count up.</summary>
        private static void Give(PlayerStore.Role _role, int _item, uint _count, GainItemBatch _batch, List<int> _changed)
        {
            int[] card;
            if (Cards.TryGetValue(_item, out card))
            {
                if (_role.Heroes.Find(h => h.Id == card[0]) == null)
                {
                    PlayerStore.Hero hero = new PlayerStore.Hero { Id = card[0] };
                    _role.Heroes.Add(hero);
                    _batch._hero_set.Add(new HeroInfo1 { _hero_id = (ushort)hero.Id, _level = (byte)hero.Level, _exp = hero.Exp, _star = (byte)hero.Star });
                    return;
                }
                _item = card[1];
                _count = (uint)card[2] * _count;
            }
            if (_item == VipExpItem)
            {
                _role.VipExp += _count;
                Dictionary<string, string> next;
                while ((next = HeroConfig.Row("RefVip", "vipLv", _role.VipLevel + 1)) != null && _role.VipExp >= HeroConfig.Int(next, "vipExp"))
                {
                    _role.VipLevel++;
                }
                _batch._item_set.Add(new OtherItem2 { _item_id = (ushort)_item, _quantity = _count });
                return;
            }
            Change(_role, _item, _count, _changed);
            _batch._item_set.Add(new OtherItem2 { _item_id = (ushort)_item, _quantity = _count });
        }

        /// <summary>The currencies, VIP and the changed items as the notifies the client keeps them by.</summary>
        private void NotifyGains(LogicConnection _c, PlayerStore.Role _role, List<int> _changed)
        {
            NotifyCurrencies(_c, _role);
            _c.Notify(InCodes.UpdateVipInfoNotify, new UpdateVipInfoNotify { _vip_level = (byte)_role.VipLevel, _vip_exp = _role.VipExp });
            UpdateOtherItemNotify items = new UpdateOtherItemNotify();
            foreach (int id in _changed)
            {
                if (!NotifyCoin(_c, _role, id))
                {
                    items._item_set.Add(new OtherItem2 { _item_id = (ushort)id, _quantity = Held(_role, id) });
                }
            }
            if (items._item_set.Count > 0)
            {
                _c.Notify(InCodes.UpdateOtherItemNotify, items);
            }
            store.Save();
        }

        /// <summary>A shop's own coin as the notify the client keeps it by; false for any other item.</summary>
        private bool NotifyCoin(LogicConnection _c, PlayerStore.Role _role, int _item)
        {
            uint value = Held(_role, _item);
            switch (_item)
            {
                case ReputationItem: _c.Notify(InCodes.UpdateReputationNotify, new UpdateReputationNotify { _value = value }); return true;
                case CloudIronItem: _c.Notify(InCodes.UpdateCloudIronNotify, new UpdateCloudIronNotify { _value = value }); return true;
                case TowerCoinItem: _c.Notify(InCodes.UpdateTowerCoinNotify, new UpdateTowerCoinNotify { _value = value }); return true;
                case DuelistCoinItem: _c.Notify(InCodes.UpdateDuelistCoinNotify, new UpdateDuelistCoinNotify { _value = value }); return true;
                case MagicSparItem: _c.Notify(InCodes.UpdateMagicSparNotify, new UpdateMagicSparNotify { _value = value }); return true;
                case GuildMedalItemId: NotifyGuildMedal(_c, _role); return true;
            }
            return false;
        }

        /// <summary>The shops' own coins at EnterWorld (the guild medals follow from the guild's part).</summary>
        [AfterEnterWorld]
        private void ShopCoinsAfterEnterWorld(LogicConnection _c, PlayerStore.Role _role)
        {
            foreach (int coin in new[] { ReputationItem, CloudIronItem, TowerCoinItem, DuelistCoinItem, MagicSparItem })
            {
                NotifyCoin(_c, _role, coin);
            }
        }

        /// <summary>The next rewards of a draw kind, taken in turn from the stock.</summary>
        private static List<int[]> Draws(int _kind, int _times, int _done)
        {
            int[][] stock = DrawStock[_kind];
            List<int[]> list = new List<int[]>();
            for (int i = 0; i < _times; i++)
            {
                list.Add(stock[(_done + i) % stock.Length]);
            }
            return list;
        }

        /// <summary>
        /// A hero draw: gold (1) or diamond (2), once or ten times. A free draw needs its timer run
        /// out (gold: five a day); a paid gold draw takes its RefLuckDraw cost (costItemID, itemNum
        /// once, tenCost ten times), a diamond draw its tickets first, then diamonds.
        /// </summary>
        [Serves(OutCodes.DrawHero)]
        private void DrawHero(LogicConnection _c, Packet _p)
        {
            DrawHero body = LogicConnection.Unpack<DrawHero>(_p);
            PlayerStore.Role role = _c.Role;
            if (body == null || role == null || (body._etype != 1 && body._etype != 2) || (body._times != 1 && body._times != 10) || (body._free && body._times != 1))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            ResetFreeGold(role);
            List<int> changed = new List<int>();
            bool gold = body._etype == 1;
            Dictionary<string, string> draw = HeroConfig.Row("RefLuckDraw", "id", body._etype);
            if (body._free)
            {
                if (gold ? (role.TodayFreeGold >= FreeGoldADay || Now < role.GoldFreeAt) : Now < role.DiamondFreeAt)
                {
                    _c.Reply(_p, InCodes.OpNg, null);
                    return;
                }
            }
            else if (gold)
            {
                uint cost = (uint)HeroConfig.Int(draw, body._times == 1 ? "itemNum" : "tenCost");
                if (Held(role, HeroConfig.Int(draw, "costItemID")) < cost)
                {
                    _c.Reply(_p, InCodes.OpNg, null);
                    return;
                }
                Change(role, HeroConfig.Int(draw, "costItemID"), -cost, changed);
            }
            else
            {
                int ticket = HeroConfig.Int(draw, "priorityUse");
                uint tickets = ticket == 0 ? 0 : Math.Min(Held(role, ticket), body._times);
                int single = HeroConfig.Int(draw, "itemNum");
                uint diamonds = tickets > 0 ? (uint)single * (body._times - tickets) : (uint)(body._times == 1 ? single : HeroConfig.Int(draw, "tenCost"));
                if (Held(role, HeroConfig.Int(draw, "costItemID")) < diamonds)
                {
                    _c.Reply(_p, InCodes.OpNg, null);
                    return;
                }
                if (tickets > 0)
                {
                    Change(role, ticket, -tickets, changed);
                }
                Change(role, HeroConfig.Int(draw, "costItemID"), -diamonds, changed);
            }

            int done = gold ? role.GoldOnceDraws + role.GoldTenDraws * 10 : role.DiamondOnceDraws + role.DiamondTenDraws * 10;
            DrawHeroOk ok = new DrawHeroOk();
            foreach (int[] reward in Draws(body._etype, body._times, done))
            {
                ok._original_rewards.Add(new OtherItem2 { _item_id = (ushort)reward[0], _quantity = (uint)reward[1] });
                Give(role, reward[0], (uint)reward[1], ok._final_rewards, changed);
            }
            if (gold)
            {
                if (body._times == 10) role.GoldTenDraws++; else role.GoldOnceDraws++;
                if (body._free)
                {
                    role.TodayFreeGold++;
                    role.GoldFreeAt = Now + FreeGoldEvery;
                }
            }
            else
            {
                if (body._times == 10) role.DiamondTenDraws++; else role.DiamondOnceDraws++;
                if (body._free)
                {
                    // RefGeneral SummonCd: the hours between free diamond draws.
                    role.DiamondFreeAt = Now + HeroConfig.GeneralInt("SummonCd") * 3600;
                }
            }
            NotifyGains(_c, role, changed);
            _c.Reply(_p, InCodes.DrawHeroOk, ok);
        }

        /// <summary>A material draw of the VIP shop (4 weapon material, 5 UGC fragments), paid in diamonds.</summary>
        [Serves(OutCodes.DrawMaterial)]
        private void DrawMaterial(LogicConnection _c, Packet _p)
        {
            DrawMaterial body = LogicConnection.Unpack<DrawMaterial>(_p);
            PlayerStore.Role role = _c.Role;
            Dictionary<string, string> draw = body == null ? null : HeroConfig.Row("RefLuckDraw", "id", body._etype);
            if (body == null || role == null || draw == null || !DrawStock.ContainsKey(body._etype) || body._etype <= 2 || (body._times != 1 && body._times != 10))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            uint cost = (uint)HeroConfig.Int(draw, body._times == 1 ? "itemNum" : "tenCost");
            if (Held(role, HeroConfig.Int(draw, "costItemID")) < cost)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<int> changed = new List<int>();
            Change(role, HeroConfig.Int(draw, "costItemID"), -cost, changed);
            int done;
            role.MaterialDraws.TryGetValue(body._etype, out done);
            role.MaterialDraws[body._etype] = done + body._times;
            DrawMaterialOk ok = new DrawMaterialOk();
            foreach (int[] reward in Draws(body._etype, body._times, done))
            {
                GainItemBatch batch = new GainItemBatch();
                Give(role, reward[0], (uint)reward[1], batch, changed);
                ok._rewards.Add(batch);
            }
            NotifyGains(_c, role, changed);
            _c.Reply(_p, InCodes.DrawMaterialOk, ok);
        }

        /// <summary>The role's shop, stocked anew when its time has come.</summary>
        private static PlayerStore.ShopState Shop(PlayerStore.Role _role, int _shop)
        {
            PlayerStore.ShopState state;
            if (!_role.Shops.TryGetValue(_shop, out state))
            {
                state = new PlayerStore.ShopState();
                _role.Shops[_shop] = state;
            }
            if (state.RestockAt <= Now)
            {
                if (state.RestockAt == 0 || DateTimeOffset.FromUnixTimeSeconds(state.RestockAt).LocalDateTime.Date != DateTime.Now.Date)
                {
                    state.Refreshes = 0;
                }
                state.Goods = Stock(_shop);
                state.RestockAt = Now + RestockEvery;
            }
            return state;
        }

        private static Rack Rack(byte _idx, IEnumerable<PlayerStore.ShopGood> _goods)
        {
            Rack rack = new Rack { _idx = _idx };
            foreach (PlayerStore.ShopGood g in _goods)
            {
                Goods goods = new Goods { _id = (ushort)g.Id, _item_id = (ushort)g.ItemId, _quantity = g.Quantity, _currency_type = (byte)g.Currency, _limit = (byte)g.Limit, _total_times = g.TotalTimes, _buy_times = g.BuyTimes, _cond_type = 1 };
                goods._price_list.AddRange(g.Prices);
                rack._goods.Add(goods);
            }
            return rack;
        }

        /// <summary>The racks of a shop: one, or for the arena's reputation shop (3) its normal (0) and bonus (1) racks.</summary>
        private static List<Rack> Racks(int _shop, PlayerStore.ShopState _state)
        {
            List<Rack> racks = new List<Rack>();
            if (_shop == 3)
            {
                racks.Add(Rack(0, _state.Goods.FindAll(g => g.Limit != 1)));
                racks.Add(Rack(1, _state.Goods.FindAll(g => g.Limit == 1)));
            }
            else
            {
                racks.Add(Rack(0, _state.Goods));
            }
            return racks;
        }

        /// <summary>A shop of the game's RefShop rows.</summary>
        private static bool KnownShop(int _shop)
        {
            return HeroConfig.Row("RefShop", "shopId", _shop) != null;
        }

        [Serves(OutCodes.QueryShopInfo)]
        private void QueryShopInfo(LogicConnection _c, Packet _p)
        {
            QueryShopInfo body = LogicConnection.Unpack<QueryShopInfo>(_p);
            if (body == null || _c.Role == null || !KnownShop(body._shop_id))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.ShopState state = Shop(_c.Role, body._shop_id);
            store.Save();
            QueryShopInfoOk ok = new QueryShopInfoOk { _upgrade_tm = (uint)Math.Max(0, state.RestockAt - Now), _upgrade_tms = (byte)state.Refreshes };
            ok._racks.AddRange(Racks(body._shop_id, state));
            _c.Reply(_p, InCodes.QueryShopInfoOk, ok);
        }

        /// <summary>
        /// Buys a good: within its limit, for the prices of the next purchases (the last price
        /// repeats), paid in its currency.
        /// </summary>
        [Serves(OutCodes.ShopBuy)]
        private void ShopBuy(LogicConnection _c, Packet _p)
        {
            ShopBuy body = LogicConnection.Unpack<ShopBuy>(_p);
            PlayerStore.Role role = _c.Role;
            PlayerStore.ShopGood good = null;
            if (body != null && role != null && KnownShop(ShopOfGood(body._goods_id)) && body._times > 0)
            {
                good = Shop(role, ShopOfGood(body._goods_id)).Goods.Find(g => g.Id == body._goods_id);
            }
            if (good == null || good.BuyTimes + body._times > good.TotalTimes)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            long cost = 0;
            for (int i = 0; i < body._times; i++)
            {
                cost += good.Prices[(int)Math.Min(good.BuyTimes + i, good.Prices.Count - 1)];
            }
            if (Held(role, good.Currency) < cost)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<int> changed = new List<int>();
            Change(role, good.Currency, -cost, changed);
            good.BuyTimes += body._times;
            ShopBuyOk ok = new ShopBuyOk();
            Give(role, good.ItemId, good.Quantity * body._times, ok._result, changed);
            NotifyGains(_c, role, changed);
            _c.Reply(_p, InCodes.ShopBuyOk, ok);
        }

        /// <summary>Restocks a shop at once for a refresh token (RefGeneral RefreshBrand), or else the day's n-th price of its RefShop row.</summary>
        [Serves(OutCodes.ShopRefresh)]
        private void ShopRefresh(LogicConnection _c, Packet _p)
        {
            ShopRefresh body = LogicConnection.Unpack<ShopRefresh>(_p);
            PlayerStore.Role role = _c.Role;
            if (body == null || role == null || !KnownShop(body._shop_id))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.ShopState state = Shop(role, body._shop_id);
            Dictionary<string, string> refShop = HeroConfig.Row("RefShop", "shopId", body._shop_id);
            List<int> prices = HeroConfig.IntList(refShop, "price");
            if (HeroConfig.Int(refShop, "refreshable") != 1 || prices.Count == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<int> changed = new List<int>();
            int token = HeroConfig.GeneralInt("RefreshBrand");
            if (token != 0 && Held(role, token) > 0)
            {
                Change(role, token, -1, changed);
            }
            else
            {
                int currency = HeroConfig.Int(refShop, "currency");
                uint cost = (uint)prices[Math.Min(state.Refreshes, prices.Count - 1)];
                if (Held(role, currency) < cost)
                {
                    _c.Reply(_p, InCodes.OpNg, null);
                    return;
                }
                Change(role, currency, -cost, changed);
            }
            state.Refreshes++;
            state.Goods = Stock(body._shop_id);
            NotifyGains(_c, role, changed);
            ShopRefreshOk ok = new ShopRefreshOk { _upgrade_tm = (uint)Math.Max(0, state.RestockAt - Now), _upgrade_tms = (byte)state.Refreshes };
            ok._racks.AddRange(Racks(body._shop_id, state));
            _c.Reply(_p, InCodes.ShopRefreshOk, ok);
        }

        /// <summary>The gift of a VIP level the role has reached, once, for its price in diamonds.</summary>
        [Serves(OutCodes.VipBuyGift)]
        private void VipBuyGift(LogicConnection _c, Packet _p)
        {
            VipBuyGift body = LogicConnection.Unpack<VipBuyGift>(_p);
            PlayerStore.Role role = _c.Role;
            if (body == null || role == null || body._vip_level == 0 || body._vip_level > role.VipLevel || role.VipGifts.Contains(body._vip_level))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            // The level's gift and its price in diamonds, as VIPUpgradeShowWin shows them.
            Dictionary<string, string> vip = HeroConfig.Row("RefVip", "vipLv", body._vip_level);
            uint price = (uint)HeroConfig.Int(vip, "salePrice");
            if (vip == null || role.Diamond < price)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            List<int> changed = new List<int>();
            Change(role, DiamondItem, -price, changed);
            role.VipGifts.Add(body._vip_level);
            GainItemBatch gift = new GainItemBatch();
            GiveListed(role, vip, "giftItem", "giftNum", gift, changed);
            NotifyGains(_c, role, changed);
            _c.Reply(_p, InCodes.GainItemBatch, gift);
        }

        /// <summary>The charge shop: nothing can be paid for here, so no goods are flagged and none has a state.</summary>
        [Serves(OutCodes.ChargeQueryShopInfo)]
        private void ChargeQueryShopInfo(LogicConnection _c, Packet _p)
        {
            _c.Reply(_p, _c.Role == null ? InCodes.OpNg : InCodes.ChargeQueryShopInfoOk, _c.Role == null ? null : new ChargeQueryShopInfoOk());
        }

        [Serves(OutCodes.ChargeQueryGoodsInfo)]
        private void ChargeQueryGoodsInfo(LogicConnection _c, Packet _p)
        {
            _c.Reply(_p, _c.Role == null ? InCodes.OpNg : InCodes.ChargeQueryGoodsInfoOk, _c.Role == null ? null : new ChargeQueryGoodsInfoOk());
        }
    }
}
