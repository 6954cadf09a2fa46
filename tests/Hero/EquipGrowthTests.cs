using System;
using System.Collections.Generic;
using System.Linq;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Hero
{
    // The equipment's growth past strengthen and refine as the windows do it: the star-up
    // (EquipUpgradeWin), the one-key strengthen (EquipStrengthenChoiceWin), the glyphs
    // (EquipGlyphsWin) and the hallows (SoulCraftStrengthWin, SoulCraftBreakWin), through the
    // game's ItemManager against the logic server stand-in. A new role starts at team level 20 with
    // hero 111, 5000 gold, the gold necklace and hallow, four star-up stones, five glyph roll stones,
    // five hallow exp stones and two break stones.
    [Collection("Engine")]
    public class EquipGrowthTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        readonly HeroSession session;

        public EquipGrowthTests(ShippedConfigData data)
        {
            session = new HeroSession(data);
            session.Settings.StartLevel = 20;
            session.Settings.StartGold = 5000;
            session.StartServer();
        }

        public void Dispose()
        {
            session.Dispose();
        }

        static ItemManager Items => Singleton<ItemManager>.Instance;

        static int Gold => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);

        // A new role's hero 111 wears these bag pieces (the candidate window's replace).
        HeroEquip[] Wear(string _account, params int[] _items)
        {
            session.EnterWithNewRole(_account, _account);
            HeroModule.BizHero.SetCurrentHero(111);
            return _items.Select(item =>
            {
                HeroEquip piece = Items.EquipBackpackDict.Values.First(e => e.Item.UniformRefdata.ItemID == item);
                Items.CurShowEquip.Value = null;
                Items.SelectedCandidateEquip.Value = piece;
                Items.DoReplaceEquip();
                HeroSession.Pump(() => Items.HeroEquipDict.ContainsKey(piece.InstanceId));
                return Items.HeroEquipDict[piece.InstanceId];
            }).ToArray();
        }

        // Two star-up stones (item 16, half the success each, RefEquipUpgrade) make the necklace's
        // first star certain; the stones are spent and the star is seen again after a new login.
        [Fact]
        public void TwoStonesGiveTheNecklaceItsFirstStar()
        {
            HeroEquip necklace = Wear("starer", 6201)[0];
            Items.CurShowEquip.Value = necklace;
            Items.EquipStarList = Enumerable.Range(0, 5).Select(i => new UnityEngine.GameObject("slot").AddComponent<Go_EquipSlot>()).ToList();
            Items.SettingGen(16);
            Items.SettingGen(16);
            Items.EquipAddStar(ok => { });
            HeroSession.Pump(() => necklace.StarLv.Value == 1);
            Assert.Equal(0, necklace.StarPhase.Value);
            HeroSession.Settle();
            Assert.Equal(2, Items.GetItemNum(16));

            session.Login("starer", false, null);
            session.PumpInWorld();
            Assert.Equal(1, Items.HeroEquipDict[necklace.InstanceId].StarLv.Value);
        }

        // The one-key strengthen raises the necklace and the helmet the hero wears, the lower one
        // first, while the gold lasts.
        [Fact]
        public void OneKeyStrengthenRaisesEveryWornPieceWithinTheGold()
        {
            HeroEquip[] worn = Wear("striker", 6201, 6102);
            Items.BalancedStrengthenEquipment(worn[0]);
            HeroSession.Pump(() => worn.All(e => e.EnchantLvl.Value > 1));
            HeroSession.Settle();
            Assert.True(Gold < 5000);
            Assert.InRange(Math.Abs(worn[0].EnchantLvl.Value - worn[1].EnchantLvl.Value), 0, 1);
        }

        // The necklace's first glyph slot is unlocked (1000 gold, RefGlyphsUnlock), a glyph rolled
        // free (9 of the 10 free rolls left) and inlaid; the ten rolls take the 9 free ones, then a
        // roll stone, and their last is scrapped for shards, which level the inlaid glyph; the second
        // slot is unlocked (2000 gold), and all of it comes back after a new login (no free roll left).
        [Fact]
        public void AGlyphIsRolledInlaidAndLevelled()
        {
            HeroEquip necklace = Wear("glypher", 6201)[0];
            Items.CurShowEquip.Value = necklace;
            Items.CurUnlock = 1;
            Items.SlotUnlock(1, null);
            HeroSession.Pump(() => necklace.EquipGlyphs[0].IsUnlock);
            Items.RandomGlyphs();
            HeroSession.Pump(() => necklace.GlyphsRandom.Value != 0);
            int glyph = necklace.GlyphsRandom.Value;
            Assert.Equal(new[] { 9, 5 }, new[] { Singleton<CharacterMgr>.Instance.GlyphsRandom.Value, Items.GetItemNum(43) });
            Items.Inlay(1);
            HeroSession.Pump(() => necklace.EquipGlyphs[0].SlotItemID == glyph);
            Items.RandomGlyphstimes();
            HeroSession.Pump(() => necklace.GlyphsRandom.Value != 0);
            Items.Recycle();
            HeroSession.Pump(() => necklace.GlyphsRandom.Value == 0);
            HeroSession.Settle();
            Assert.True(Items.GetItemNum(35) >= 10);
            Items.CurGlyphs = necklace.EquipGlyphs[0];
            Items.GlyphsUp();
            HeroSession.Pump(() => necklace.EquipGlyphs[0].Level == 2);
            Items.CurUnlock = 2;
            Items.SlotUnlock(2, null);
            HeroSession.Pump(() => necklace.EquipGlyphs[1].IsUnlock);
            HeroSession.Settle();
            Assert.Equal(2000, Gold);
            Assert.Equal(new[] { 0, 4 }, new[] { Singleton<CharacterMgr>.Instance.GlyphsRandom.Value, Items.GetItemNum(43) });

            Singleton<CharacterMgr>.Instance.GlyphsRandom.Value = 10; // as a new start's CharacterMgr has it
            session.Login("glypher", false, null);
            session.PumpInWorld();
            Assert.Equal(0, Singleton<CharacterMgr>.Instance.GlyphsRandom.Value);
            HeroEquip again = Items.HeroEquipDict[necklace.InstanceId];
            Assert.Equal(new[] { glyph, 2 }, new[] { again.EquipGlyphs[0].SlotItemID, again.EquipGlyphs[0].Level });
            Assert.Equal(2, again.UnlockSlotLevel);
        }

        // An exp stone (100 exp, RefPyxExp) takes the hallow to level 2 (RefPyxUp CostExp 100),
        // a break stone breaks it through (RefPyxBreak 400), and both come back after a new login.
        [Fact]
        public void AHallowIsFedToItsNextLevelAndBrokenThrough()
        {
            HeroEquip hallow = Wear("hallower", 6301)[0];
            Items.CurShowEquip.Value = hallow;
            Items.DoPyxStrengthening(new List<uint> { 36 }, new List<uint>());
            HeroSession.Pump(() => hallow.EnchantLvl.Value == 2);
            Items.DoPyxBreak(new List<uint>());
            HeroSession.Pump(() => hallow.PyxBreakLv.Value == 1);
            HeroSession.Settle();
            Assert.Equal(4, Items.GetItemNum(36));
            Assert.Equal(1, Items.GetItemNum(40));

            session.Login("hallower", false, null);
            session.PumpInWorld();
            HeroEquip again = Items.HeroEquipDict[hallow.InstanceId];
            Assert.Equal(new[] { 2, 0, 1 }, new[] { again.EnchantLvl.Value, again.PyxExp.Value, again.PyxBreakLv.Value });
        }

        // Refusals: a star-up with stones the role does not hold, a glyph roll before a slot is
        // unlocked, and with no gold a slot's unlock and the one-key strengthen change nothing.
        [Fact]
        public void WithoutStonesOrGoldNothingChanges()
        {
            session.Settings.StartGold = 0;
            HeroEquip[] worn = Wear("pauper", 6201, 6102);
            Items.CurShowEquip.Value = worn[0];
            Items.EquipStarList = Enumerable.Range(0, 5).Select(i => new UnityEngine.GameObject("slot").AddComponent<Go_EquipSlot>()).ToList();
            Items.SettingGen(17);
            bool? starred = null;
            Items.EquipAddStar(ok => starred = ok);
            HeroSession.Pump(() => starred != null);
            Assert.False(starred.Value);
            Items.RandomGlyphs();
            Items.CurUnlock = 1;
            Items.SlotUnlock(1, null);
            Items.BalancedStrengthenEquipment(worn[0]);
            HeroSession.Settle();
            Assert.Equal(new[] { 0, 0, 1, 1 }, new[] { worn[0].StarLv.Value, worn[0].GlyphsRandom.Value, worn[0].EnchantLvl.Value, worn[1].EnchantLvl.Value });
            Assert.False(worn[0].EquipGlyphs[0].IsUnlock);
            Assert.Equal(5, Items.GetItemNum(43));
        }
    }
}
