// Stand-in for the game's logic server: the hero hall's soul box (HeroSoulBoxModel's requests) and the
// tavern's star-soul draws (StarSoulModel's StarSoulGain), from the role's data (PlayerStore.Draws.cs).
// The soul box is the server's own offer, one a day (its id the day, its cooldown the seconds to the
// next): the hero cards of RefCard on show, a draw (for VIP SoulBoxVip, SoulBoxPrice diamonds, once
// RefGeneral HeroSoulBoxCoolDown seconds have passed since the last, as HeroSoulBoxBiz waits) opens a
// chest for each card with 1 to its CardShardCount of its CardShardID, and up to SoulBoxDoubles
// doubles a draw each give a chest's reward again. Star-soul draws: a day's RefGeneral StarSoulFreeDraw
// single draws are free; the others cost RefLuckDraw row 5 (priorityUse items first, then itemNum of
// costItemID a draw, tenCost for ten), those paid in diamonds counted against RefVip starSoulDraw of
// the role's VIP level, as StarSoulLuckdrawBiz checks; each gives a star soul of a RefStarSoul row from
// the star announced before it, and announces the next star.
using System;
using System.Collections.Generic;
using System.Linq;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        private const int SoulBoxVip = 1;
        private const uint SoulBoxFakePrice = 200;
        private const uint SoulBoxPrice = 100;
        private static readonly uint[] SoulBoxDoubles = { 20, 40, 60, 80, 100 };
        /// <summary>The stars of StarSoulLuckdrawWin (Go_Star_1 to Go_Star_7) a draw comes from.</summary>
        private const int StarSoulStars = 7;

        /// <summary>A RefGeneral value, or the client's own default when the key is not shipped.</summary>
        private static int DrawsGeneral(string _key, int _default)
        {
            return HeroConfig.Rows("general").Exists(r => HeroConfig.Text(r, "Key") == _key) ? HeroConfig.GeneralInt(_key) : _default;
        }

        private static uint SoulBoxToday()
        {
            return (uint)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay);
        }

        [Serves(OutCodes.DrawHeroSoulQuery)]
        private void DrawHeroSoulQuery(LogicConnection _c, Packet _p)
        {
            if (_c.Role == null)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            DrawHeroSoulQueryOk ok = new DrawHeroSoulQueryOk { _box_id = SoulBoxToday(), _fake_price = SoulBoxFakePrice, _true_price = SoulBoxPrice, _vip_require = SoulBoxVip };
            ok._double_price.AddRange(SoulBoxDoubles);
            foreach (Dictionary<string, string> card in HeroConfig.Rows("RefCard"))
            {
                ok._soul_list.Add(new OtherItem2 { _item_id = (ushort)HeroConfig.Int(card, "ItemID"), _quantity = 1 });
            }
            ok._cd = (uint)(DateTime.Now.Date.AddDays(1) - DateTime.Now).TotalSeconds;
            _c.Reply(_p, InCodes.DrawHeroSoulQueryOk, ok);
        }

        [Serves(OutCodes.DrawHeroSoulBox)]
        private void DrawHeroSoulBox(LogicConnection _c, Packet _p)
        {
            DrawHeroSoulBox body = LogicConnection.Unpack<DrawHeroSoulBox>(_p);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (_c.Role == null || body == null || body._box_id != SoulBoxToday() || _c.Role.VipLevel < SoulBoxVip
                || now < _c.Role.SoulBoxDrawnAt + DrawsGeneral("HeroSoulBoxCoolDown", 4) || !HeroSpend(_c.Role, DiamondItem, (int)SoulBoxPrice))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            PlayerStore.Role role = _c.Role;
            role.SoulBoxId = body._box_id;
            role.SoulBoxDrawnAt = now;
            role.SoulBoxItems.Clear();
            role.SoulBoxCounts.Clear();
            role.SoulBoxDoubled = 0;
            DrawHeroSoulBoxOk ok = new DrawHeroSoulBoxOk();
            foreach (Dictionary<string, string> card in HeroConfig.Rows("RefCard"))
            {
                int item = HeroConfig.Int(card, "CardShardID");
                int count = Random.Shared.Next(1, Math.Max(1, HeroConfig.Int(card, "CardShardCount")) + 1);
                role.SoulBoxItems.Add(item);
                role.SoulBoxCounts.Add(count);
                Change(role, item, (uint)count, new List<int>());
                ok._original_rewards.Add(new OtherItem2 { _item_id = (ushort)item, _quantity = (uint)count });
                ok._final_rewards._item_set.Add(new OtherItem2 { _item_id = (ushort)item, _quantity = (uint)count });
            }
            store.Save();
            HeroNotifyItems(_c, role, role.SoulBoxItems.Concat(new[] { 1 }).ToArray());
            _c.Reply(_p, InCodes.DrawHeroSoulBoxOk, ok);
        }

        /// <summary>The _double_idx-th double of the last draw (counted from 1) gives its first chest not yet doubled again.</summary>
        [Serves(OutCodes.DrawHeroSoulBoxDouble)]
        private void DrawHeroSoulBoxDouble(LogicConnection _c, Packet _p)
        {
            DrawHeroSoulBoxDouble body = LogicConnection.Unpack<DrawHeroSoulBoxDouble>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || body._box_id != role.SoulBoxId || body._double_idx != role.SoulBoxDoubled + 1
                || role.SoulBoxDoubled >= Math.Min(SoulBoxDoubles.Length, role.SoulBoxItems.Count) || !HeroSpend(role, DiamondItem, (int)SoulBoxDoubles[role.SoulBoxDoubled]))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            int item = role.SoulBoxItems[role.SoulBoxDoubled];
            int count = role.SoulBoxCounts[role.SoulBoxDoubled];
            role.SoulBoxDoubled++;
            Change(role, item, (uint)count, new List<int>());
            store.Save();
            HeroNotifyItems(_c, role, item, 1);
            DrawHeroSoulBoxDoubleOk ok = new DrawHeroSoulBoxDoubleOk();
            ok._original_rewards = new OtherItem2 { _item_id = (ushort)item, _quantity = (uint)count };
            ok._final_rewards._item_set.Add(new OtherItem2 { _item_id = (ushort)item, _quantity = (uint)count });
            _c.Reply(_p, InCodes.DrawHeroSoulBoxDoubleOk, ok);
        }

        /// <summary>One or ten star-soul draws.</summary>
        [Serves(OutCodes.StarSoulGain)]
        private void StarSoulGain(LogicConnection _c, Packet _p)
        {
            StarSoulGain body = LogicConnection.Unpack<StarSoulGain>(_p);
            PlayerStore.Role role = _c.Role;
            if (role == null || body == null || (body._times != 1 && body._times != 10))
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            long today = DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay;
            if (role.StarSoulDay != today)
            {
                role.StarSoulDay = today;
                role.StarSoulFreeToday = 0;
                role.StarSoulDiamondToday = 0;
            }
            Dictionary<string, string> draw = HeroConfig.Row("RefLuckDraw", "id", 5);
            int priorityItem = HeroConfig.Int(draw, "priorityUse");
            int costItem = HeroConfig.Int(draw, "costItemID");
            bool free = body._times == 1 && role.StarSoulFreeToday < DrawsGeneral("StarSoulFreeDraw", 5);
            int priority = free || priorityItem == 0 ? 0 : Math.Min(body._times, (int)Held(role, priorityItem));
            int paid = free ? 0 : body._times - priority;
            int cost = paid == 0 ? 0 : body._times == 10 && priority == 0 ? HeroConfig.Int(draw, "tenCost") : HeroConfig.Int(draw, "itemNum") * paid;
            int allowance = HeroConfig.Int(HeroConfig.Row("RefVip", "vipLv", role.VipLevel), "starSoulDraw");
            int have = (int)Held(role, costItem);
            if ((costItem == DiamondItem && role.StarSoulDiamondToday + paid > allowance) || have < cost)
            {
                _c.Reply(_p, InCodes.OpNg, null);
                return;
            }
            HeroSpend(role, priorityItem, priority);
            HeroSpend(role, costItem, cost);
            role.StarSoulFreeToday += free ? 1 : 0;
            role.StarSoulDiamondToday += costItem == DiamondItem ? paid : 0;
            List<Dictionary<string, string>> souls = HeroConfig.Rows("RefStarSoul");
            StarSoulGainOk ok = new StarSoulGainOk();
            for (int i = 0; i < body._times; i++)
            {
                int slot = role.StarSoulNextSlot > 0 ? role.StarSoulNextSlot : Random.Shared.Next(1, StarSoulStars + 1);
                PlayerStore.StarSoul soul = new PlayerStore.StarSoul { InstId = role.NextEquipId++, ItemId = HeroConfig.Int(souls[Random.Shared.Next(souls.Count)], "Id") };
                role.StarSouls.Add(soul);
                ok._result.Add(new StarSoulGainInfo { _slot = (byte)slot, _star_souls = HeroSoulInfo(soul) });
                role.StarSoulNextSlot = Random.Shared.Next(1, StarSoulStars + 1);
            }
            ok._next_slot = (byte)role.StarSoulNextSlot;
            ok._dia_buy_times = (ushort)role.StarSoulDiamondToday;
            store.Save();
            HeroNotifyItems(_c, role, priorityItem, costItem);
            _c.Reply(_p, InCodes.StarSoulGainOk, ok);
        }
    }
}
