using System;
using System.Collections.Generic;
using System.Linq;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Hero
{
    // The rest of the hero growth and equipment jobs as the windows do them (RunePromoteWin and
    // RuneOperationWin, HeroBreakWin, StarSoulWin's tool tips, the candidate equipment window with
    // EquipMasterWin, the smithy's CombineWin and HeroInheritWin): the game's classes send the real
    // requests through LogicSession to the logic server stand-in (in-process), and the replies and
    // notifies reach the game's models. A new role starts at team level 10 with hero 111, 20000
    // gold, 100 diamonds, the runes of rank 1's slots (a Vigor and an Edge Rune, two Ember Runes),
    // exp books (five of 100, two of 500, one of 10000), 40 shards of hero 111 and 30 of hero 120,
    // ten refining stones, three star souls and in its bag a sword, a helmet, an armour, a necklace
    // and five old daggers.
    [Collection("Engine")]
    public class HeroGrowthTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        readonly HeroSession session;

        public HeroGrowthTests(ShippedConfigData data)
        {
            session = new HeroSession(data);
            session.Settings.StartGold = 20000;
            session.StartServer();
        }

        public void Dispose()
        {
            session.Dispose();
        }

        static ItemManager Items => Singleton<ItemManager>.Instance;

        static int Gold => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);

        static HeroModule.BoHeroInfoStruct Hero111 => HeroModule.BizHero.GetBoHeroData(111);

        static int[] Runes => Enumerable.Range(0, 3).Select(i => HeroModule.BizRune.GetRuneIdAtSlot(111, i)).ToArray();

        // Runes: rank 0 asks no rune, so the first rank up goes through; rank 1's three slots
        // are then filled as RunePromoteWin and RuneOperationWin do it: the Vigor Rune inlaid alone,
        // the Guard Rune composed from two Ember Runes for 100 gold, the rest at once; the second rank
        // up empties the slots. Each step raises the power the client computes, and the next login
        // brings the rank back.
        [Fact]
        public void RunesFillTheRankSlotsAndTheRankRises()
        {
            session.EnterWithNewRole("runer", "Runer");
            HeroModule.BizHero.SetCurrentHero(111);
            int power = HeroModule.BizHero.GetFightPower(111);

            HeroModule.BizHero.HeroUpgradeRank();
            HeroSession.Pump(() => Hero111.rankLevel == 1);
            Assert.True(HeroModule.BizHero.GetFightPower(111) > power);
            Assert.False(HeroModule.BizHero.IsCanUpgradeRank(111));

            power = HeroModule.BizHero.GetFightPower(111);
            HeroModule.BizHero.HeroRuneInlay(0);
            HeroSession.Pump(() => Runes[0] == 7001);
            HeroSession.Settle();
            Assert.Equal(0, Items.GetItemNum(7001));
            Assert.True(HeroModule.BizHero.GetFightPower(111) > power);

            bool composed = false;
            HeroModule.BizRune.RuneCompose(7003, ok => composed = ok);
            HeroSession.Pump(() => composed);
            HeroSession.Settle();
            Assert.Equal(1, Items.GetItemNum(7003));
            Assert.Equal(0, Items.GetItemNum(7004));
            Assert.Equal(19900, Gold);

            HeroModule.BizHero.HeroOneKeyInlay(ok => { });
            HeroSession.Pump(() => Runes[1] == 7002 && Runes[2] == 7003);
            Assert.True(HeroModule.BizHero.IsCanUpgradeRank(111));

            power = HeroModule.BizHero.GetFightPower(111);
            HeroModule.BizHero.HeroUpgradeRank();
            HeroSession.Pump(() => Hero111.rankLevel == 2);
            Assert.Equal(new[] { 0, 0, 0 }, Runes);
            Assert.True(HeroModule.BizHero.GetFightPower(111) > power);

            session.Login("runer", false, null);
            session.PumpInWorld();
            Assert.Equal(2, Hero111.rankLevel);
        }

        // Break: books take hero 111 to level 20 (10000 + 5 * 100 exp), where HeroBreakWin's
        // request breaks it for 5000 gold and 10 of its shards; the break's stats raise the power,
        // and the next login brings the break level back.
        [Fact]
        public void AHeroOfLevel20Breaks()
        {
            session.EnterWithNewRole("breaker", "Breaker");
            HeroModule.BizHero.HeroUpgradeLevel(111, 104, 1);
            HeroSession.Pump(() => Hero111.level == 19);
            HeroModule.BizHero.HeroUpgradeLevel(111, 101, 5);
            HeroSession.Pump(() => Hero111.level == 20);
            int power = HeroModule.BizHero.GetFightPower(111);

            bool? broken = null;
            int error;
            HeroModule.BizHero.SetCurrentHero(111);
            Assert.True(new HeroBreakBiz().RequestHeroBreak(111, ok => broken = ok, out error));
            HeroSession.Pump(() => broken.HasValue);
            HeroSession.Settle();
            Assert.True(broken);
            Assert.Equal(1, Hero111.breakLevel);
            Assert.Equal(15000, Gold);
            Assert.Equal(30, Items.GetItemNum(1911));
            Assert.True(HeroModule.BizHero.GetFightPower(111) > power);

            session.Login("breaker", false, null);
            session.PumpInWorld();
            Assert.Equal(1, Hero111.breakLevel);
        }

        // Star soul: the Star of Valour goes into hero 111's first slot (StarSoulToolTipWin's
        // wear), then a Star of Life is fed to it for 100 gold: level 2, its physical attack 20 + 10%
        // (RefStarSoulStrengthen 102); the food is gone and the power the client computes rises.
        [Fact]
        public void AStarSoulIsWornAndFed()
        {
            session.EnterWithNewRole("souler", "Souler");
            StarSoulModel souls = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
            Func<int, int> soulOf = item => souls.GetBackpackSoulList().First(id => { StarSoul s; return souls.TryGetStarSoul(id, out s) && s.itemId == item; });
            int valour = soulOf(8001);
            int life = soulOf(8002);
            int power = HeroModule.BizHero.GetFightPower(111);

            bool? worn = null;
            souls.RequestPutonStarSoul(valour, 111, (ok, id) => worn = ok);
            HeroSession.Pump(() => worn.HasValue);
            Assert.True(worn);
            Assert.Equal(new List<int> { valour }, souls.GetStarSoulListByHero(111));
            int wornPower = HeroModule.BizHero.GetFightPower(111);
            Assert.True(wornPower > power);

            bool? fed = null;
            souls.RequestUpgradeStarSoul(valour, 111, new List<int> { life }, (ok, id) => fed = ok);
            HeroSession.Pump(() => fed.HasValue);
            HeroSession.Settle();
            Assert.True(fed);
            StarSoul soul;
            Assert.True(souls.TryGetStarSoul(valour, out soul));
            Assert.Equal(2, soul.level);
            Assert.Equal(22f, soul.BasePropertyDict[ActorPropertyType.PhysAtk], 3);
            Assert.False(souls.TryGetStarSoul(life, out soul));
            Assert.Equal(19900, Gold);
            Assert.True(HeroModule.BizHero.GetFightPower(111) > wornPower);
        }

        // Master: the candidate window puts the sword, helmet, armour and necklace on hero 111;
        // with the fourth all of them are at strengthening level 1, the first tier of
        // RefequipForgeMaster, whose 10 physical attack the necklace (magic defence alone) brings.
        [Fact]
        public void FourPiecesWornReachTheFirstMasterTier()
        {
            session.EnterWithNewRole("master", "Master");
            HeroModule.BizHero.SetCurrentHero(111);
            Action<int> wear = item =>
            {
                HeroEquip piece = Items.EquipBackpackDict.Values.First(e => e.Item.UniformRefdata.ItemID == item);
                Items.CurShowEquip.Value = null;
                Items.SelectedCandidateEquip.Value = piece;
                Items.DoReplaceEquip();
                HeroSession.Pump(() => Items.HeroEquipDict.ContainsKey(piece.InstanceId));
            };
            wear(6101);
            wear(6102);
            wear(6104);
            int attack = HeroModule.BizHero.GetProperty(111, ActorPropertyType.PhysAtk);

            wear(6105);
            Assert.Equal(attack + 10, HeroModule.BizHero.GetProperty(111, ActorPropertyType.PhysAtk));
        }

        // The smithy's CombineWin: the five old daggers (quality 1) make an Iron Sword
        // (quality 2, the weapon slot) for RefEquipSmeltSet's 500 gold; the ten refining stones melt
        // into two fine ones.
        [Fact]
        public void TheSmithyCombinesAndMelts()
        {
            session.EnterWithNewRole("smelter", "Smelter");
            List<HeroEquip> daggers = Items.EquipBackpackDict.Values.Where(e => e.Item.UniformRefdata.ItemID == 6106).ToList();
            Assert.Equal(5, daggers.Count);

            bool combined = false;
            Items.CompoundEquip(daggers, ok => combined = ok);
            HeroSession.Pump(() => combined);
            HeroSession.Settle();
            Assert.DoesNotContain(Items.EquipBackpackDict.Values, e => e.Item.UniformRefdata.ItemID == 6106);
            Assert.Equal(2, Items.EquipBackpackDict.Values.Count(e => e.Item.UniformRefdata.ItemID == 6101));
            Assert.Equal(6101, Items.GetCompoundItemID().Item.UniformRefdata.ItemID);
            Assert.Equal(19500, Gold);

            bool melted = false;
            Items.CompoundMaterials(new List<ItemStack> { Items.GetItemStack(160) }, ok => melted = ok);
            HeroSession.Pump(() => melted);
            HeroSession.Settle();
            Assert.Equal(0, Items.GetItemNum(160));
            Assert.Equal(2, Items.GetItemNum(161));
            Assert.Equal(2, (int)Items.GetMaterialsItemStack().Single(i => i._item_id == 161)._quantity);
        }

        // Inherit: hero 111, raised to level 6 and to rank 1 with its Vigor Rune inlaid,
        // hands its growth to the summoned hero 120 for the 30 diamonds RefHeroInherit asks of a
        // star 1, rank 1 sender: hero 120 takes level 6 and rank 1, hero 111 starts over at level 1
        // and rank 0, its rune back in the bag.
        [Fact]
        public void TheInheritHandsTheGrowthOn()
        {
            session.EnterWithNewRole("heir", "Heir");
            HeroModule.BizHero.SetCurrentHero(120);
            HeroModule.BizHero.HeroActive();
            HeroSession.Pump(() => HeroModule.BizHero.IsHeroActived(120));
            HeroModule.BizHero.HeroUpgradeLevel(111, 102, 2);
            HeroSession.Pump(() => Hero111.level == 6);
            HeroModule.BizHero.SetCurrentHero(111);
            HeroModule.BizHero.HeroUpgradeRank();
            HeroSession.Pump(() => Hero111.rankLevel == 1);
            HeroModule.BizHero.HeroRuneInlay(0);
            HeroSession.Pump(() => Runes[0] == 7001);

            HeroInheritBiz biz = new HeroInheritBiz();
            List<HeroInheritBiz.CandidateInfo> candidates;
            Assert.True(biz.TryGetCandidateList(HeroInheritBiz.CandidateType.Sender, out candidates));
            biz.SelectCandidate(candidates.Single(c => c.heroId == 111));
            Assert.True(biz.TryGetCandidateList(HeroInheritBiz.CandidateType.Accepter, out candidates));
            biz.SelectCandidate(candidates.Single(c => c.heroId == 120));
            int error;
            Assert.True(biz.CheckInheritable(out error));
            Assert.Equal(30, biz.GetDiamondCost());

            HeroInheritBiz.HeroInheritResult result = null;
            biz.RequestHeroInherit((ok, r) => result = r);
            HeroSession.Pump(() => result != null);
            HeroSession.Settle();
            HeroModule.BoHeroInfoStruct heir = HeroModule.BizHero.GetBoHeroData(120);
            Assert.Equal(6, heir.level);
            Assert.Equal(1, heir.rankLevel);
            Assert.Equal(6, result.to.level);
            Assert.Equal(1, Hero111.level);
            Assert.Equal(0, Hero111.rankLevel);
            Assert.Equal(1, Items.GetItemNum(7001));
            Assert.Equal(7001, result.refundList.Single().ItemId);
            Assert.Equal(70, Singleton<CurrencyMgr>.Instance.DiamondCount.Value);
        }

        // Runes: the hero window's data (BizHero.GetBoHero) made after a rune is inlaid
        // shows that rune in its slot, not an empty one.
        [Fact]
        public void TheHeroWindowsDataShowsTheInlaidRune()
        {
            session.EnterWithNewRole("runeview", "Runeview");
            HeroModule.BizHero.SetCurrentHero(111);
            HeroModule.BizHero.HeroUpgradeRank();
            HeroSession.Pump(() => Hero111.rankLevel == 1);
            HeroModule.BizHero.HeroRuneInlay(0);
            HeroSession.Pump(() => Runes[0] == 7001);

            HeroModule.BoHero hero = HeroModule.BizHero.GetBoHero(111, false);
            Assert.Equal(7001, hero.runes[0]);
        }
    }
}
