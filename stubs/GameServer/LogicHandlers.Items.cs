// Stand-in for the game's logic server: the items area. The backpack's equipment compose, the
// smithy's recycling (equipment and hero shards), the VIP shop's exchanges and the hero attribute
// window's exp book purchase, served from the role's items and equipment (PlayerStore.Heroes.cs)
// with the costs and gains of the config rows the client reads for the same thing: RefEquipShard,
// RefUniformItem resolveItem/resolveNum and the returns RecycleWin previews, RefEquipOrangeExchangeSet,
// RefExpBook. Each spend or gain sends the item counts and currencies as notifies ahead of the reply
// (the client's reply handlers read the new counts).
using System;
using System.Collections.Generic;
using System.Linq;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        /// <summary>
        /// Composes equipment from its shards (RefEquipShard: ShardCount shards, CostGold and
        /// CostDiamond a piece): one, or (_total) as many as the shards and currencies allow.
        /// </summary>
        [Serves(OutCodes.EquipCompose)]
        private void EquipCompose(LogicConnection _c, Packet _p)
        {
            EquipCompose body = LogicConnection.Unpack<EquipCompose>(_p);
            Dictionary<string, string> row = body == null ? null : HeroConfig.Row("RefEquipShard", "ItemID", body._item_id);
            PlayerStore.Role role = _c.Role;
            int shards = HeroConfig.Int(row, "ShardCount");
            int gold = HeroConfig.Int(row, "CostGold");
            int diamond = HeroConfig.Int(row, "CostDiamond");
            int times = role == null || shards <= 0 ? 0 : (int)Held(role, body._item_id) / shards;
            if (times > 0)
            {
                times = Math.Min(times, gold > 0 ? (int)(role.Gold / gold) : times);
                times = Math.Min(times, diamond > 0 ? (int)(role.Diamond / diamond) : times);
                times = body._total ? times : Math.Min(times, 1);
            }
            if (times == 0)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            HeroSpend(role, body._item_id, shards * times);
            HeroSpend(role, GoldItem, gold * times);
            HeroSpend(role, DiamondItem, diamond * times);
            EquipComposeOk ok = new EquipComposeOk();
            for (int i = 0; i < times; i++)
            {
                ok._items._equip_set.Add(ItemsNewEquip(role, HeroConfig.Int(row, "EquipID")));
            }
            store.Save();
            HeroNotifyItems(_c, role, body._item_id, 1, 2);
            _c.Reply(_p, InCodes.EquipComposeOk, ok);
        }

        /// <summary>
        /// Recycles bag equipment: each piece gives its RefUniformItem resolveItem × resolveNum and, as
        /// RecycleWin previews it, the gold RefEquUp returnGold gives back for its strengthening and the
        /// stones of its refine (RefEqurefine) and star (RefEquipUpgrade) returnStone × returnStoneNum.
        /// </summary>
        [Serves(OutCodes.EquipDecompose)]
        private void EquipDecompose(LogicConnection _c, Packet _p)
        {
            EquipDecompose body = LogicConnection.Unpack<EquipDecompose>(_p);
            PlayerStore.Role role = _c.Role;
            List<PlayerStore.Equip> pieces = role == null || body == null ? new List<PlayerStore.Equip>() : role.Equips.FindAll(e => e.HeroId == 0 && body._equips.Contains(e.InstId));
            if (pieces.Count == 0 || pieces.Count != body._equips.Distinct().Count())
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Dictionary<int, int> gains = new Dictionary<int, int>();
            foreach (PlayerStore.Equip piece in pieces)
            {
                Dictionary<string, string> item = HeroConfig.Row("RefUniformItem", "ItemID", piece.ItemId);
                ItemsAdd(gains, HeroConfig.IntList(item, "resolveItem"), HeroConfig.IntList(item, "resolveNum"), 1);
                int quality = HeroConfig.Int(item, "Quality");
                int slot = HeroConfig.Int(HeroConfig.Row("RefEquip", "ItemID", piece.ItemId), "Slot");
                if (slot == 4 || slot == 5)
                {
                    continue;
                }
                ItemsAdd(gains, new List<int> { 2 }, new List<int> { HeroConfig.Int(HeroConfig.Row("RefEquUp", "id", quality * 1000 + piece.Level), "returnGold") }, 1);
                if (piece.RefineLv > 0)
                {
                    Dictionary<string, string> refine = HeroConfig.Row("RefEqurefine", "id", quality * 1000 + slot * 100 + piece.RefineLv);
                    ItemsAdd(gains, HeroConfig.IntList(refine, "returnStone"), HeroConfig.IntList(refine, "returnStoneNum"), 1);
                }
                if (piece.Star > 0)
                {
                    Dictionary<string, string> star = HeroConfig.Row("RefEquipUpgrade", "id", piece.Star * 10 + piece.StarPhase);
                    ItemsAdd(gains, HeroConfig.IntList(star, "returnStone"), HeroConfig.IntList(star, "returnStoneNum"), 1);
                }
            }
            pieces.ForEach(e => role.Equips.Remove(e));
            EquipDecomposeOk ok = new EquipDecomposeOk();
            ok._result._item_set.AddRange(ItemsGive(role, gains));
            store.Save();
            HeroNotifyItems(_c, role, gains.Keys.Concat(new[] { 1, 2 }).ToArray());
            _c.Reply(_p, InCodes.EquipDecomposeOk, ok);
        }

        /// <summary>Recycles hero shards: each gives its RefUniformItem resolveItem × resolveNum.</summary>
        [Serves(OutCodes.HeroDecompose)]
        private void HeroDecompose(LogicConnection _c, Packet _p)
        {
            HeroDecompose body = LogicConnection.Unpack<HeroDecompose>(_p);
            Dictionary<string, string> item = body == null ? null : HeroConfig.Row("RefUniformItem", "ItemID", body._item_id);
            if (_c.Role == null || HeroConfig.Text(item, "ItemType") != "CardShard" || body._count == 0 || !HeroSpend(_c.Role, body._item_id, body._count))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Dictionary<int, int> gains = new Dictionary<int, int>();
            ItemsAdd(gains, HeroConfig.IntList(item, "resolveItem"), HeroConfig.IntList(item, "resolveNum"), body._count);
            HeroDecomposeOk ok = new HeroDecomposeOk();
            ok._rewards.AddRange(ItemsGive(_c.Role, gains));
            store.Save();
            HeroNotifyItems(_c, _c.Role, gains.Keys.Concat(new[] { (int)body._item_id }).ToArray());
            _c.Reply(_p, InCodes.HeroDecomposeOk, ok);
        }

        /// <summary>The VIP shop's equipment exchange: one of the row's item for its CostItem × CostNum.</summary>
        [Serves(OutCodes.EquipOrangeExchange)]
        private void EquipOrangeExchange(LogicConnection _c, Packet _p)
        {
            EquipOrangeExchange body = LogicConnection.Unpack<EquipOrangeExchange>(_p);
            ItemsExchange(_c, _p, body == null ? 0 : body._exchange_id, 1);
        }

        /// <summary>The VIP shop's item exchange: _quantity of the row's item for CostItem × CostNum each.</summary>
        [Serves(OutCodes.ItemExchange)]
        private void ItemExchange(LogicConnection _c, Packet _p)
        {
            ItemExchange body = LogicConnection.Unpack<ItemExchange>(_p);
            ItemsExchange(_c, _p, body == null ? 0 : body._exchange_id, body == null ? 0 : body._quantity);
        }

        /// <summary>
        /// Buys exp books: RefExpBook's CostDiamond each, from its BuyLevel of the team on; the reply
        /// is the books now held.
        /// </summary>
        [Serves(OutCodes.BuyExpBook)]
        private void BuyExpBook(LogicConnection _c, Packet _p)
        {
            BuyExpBook body = LogicConnection.Unpack<BuyExpBook>(_p);
            Dictionary<string, string> book = body == null ? null : HeroConfig.Row("RefExpBook", "ItemID", body._item_id);
            if (_c.Role == null || book == null || body._count == 0 || _c.Role.Level < HeroConfig.Int(book, "BuyLevel")
                || !HeroSpend(_c.Role, DiamondItem, HeroConfig.Int(book, "CostDiamond") * body._count))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            Change(_c.Role, body._item_id, body._count, new List<int>());
            store.Save();
            HeroNotifyItems(_c, _c.Role, body._item_id, 1);
            _c.Reply(_p, InCodes.OtherItem2, new OtherItem2 { _item_id = body._item_id, _quantity = Held(_c.Role, body._item_id) });
        }

        /// <summary>Gives _count of a RefEquipOrangeExchangeSet row's item (equipment as new pieces) for its cost; a GainItemBatch reply.</summary>
        private void ItemsExchange(LogicConnection _c, Packet _p, int _itemId, int _count)
        {
            Dictionary<string, string> row = HeroConfig.Row("RefEquipOrangeExchangeSet", "ItemId", _itemId);
            int cost = HeroConfig.Int(row, "CostItem");
            if (_c.Role == null || row == null || _count <= 0 || !HeroSpend(_c.Role, cost, HeroConfig.Int(row, "CostNum") * _count))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            GainItemBatch gain = new GainItemBatch();
            bool equip = HeroConfig.Row("RefEquip", "ItemID", _itemId) != null;
            for (int i = 0; equip && i < _count; i++)
            {
                gain._equip_set.Add(ItemsNewEquip(_c.Role, _itemId));
            }
            if (!equip)
            {
                gain._item_set.AddRange(ItemsGive(_c.Role, new Dictionary<int, int> { { _itemId, _count } }));
            }
            store.Save();
            HeroNotifyItems(_c, _c.Role, cost, equip ? 0 : _itemId);
            _c.Reply(_p, InCodes.GainItemBatch, gain);
        }

        /// <summary>A new bag equipment of this item, as the client adds it.</summary>
        private static EquipInfo1 ItemsNewEquip(PlayerStore.Role _role, int _itemId)
        {
            PlayerStore.Equip equip = new PlayerStore.Equip { InstId = _role.NextEquipId++, ItemId = _itemId };
            _role.Equips.Add(equip);
            return new EquipInfo1 { _inst_id = equip.InstId, _item_id = (ushort)equip.ItemId };
        }

        /// <summary>Adds a row's item and count lists (of the same length), _times over, to _gains.</summary>
        private static void ItemsAdd(Dictionary<int, int> _gains, List<int> _items, List<int> _counts, int _times)
        {
            for (int i = 0; i < _items.Count && i < _counts.Count; i++)
            {
                if (_counts[i] > 0)
                {
                    _gains[_items[i]] = (_gains.TryGetValue(_items[i], out int had) ? had : 0) + _counts[i] * _times;
                }
            }
        }

        /// <summary>Gives the gains; what was given, as the replies list it.</summary>
        private static List<OtherItem2> ItemsGive(PlayerStore.Role _role, Dictionary<int, int> _gains)
        {
            List<OtherItem2> given = new List<OtherItem2>();
            foreach (KeyValuePair<int, int> gain in _gains)
            {
                Change(_role, gain.Key, (uint)gain.Value, new List<int>());
                given.Add(new OtherItem2 { _item_id = (ushort)gain.Key, _quantity = (uint)gain.Value });
            }
            return given;
        }
    }
}
