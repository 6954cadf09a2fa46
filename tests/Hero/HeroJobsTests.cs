using System;
using System.Linq;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Hero
{
    // The jobs of the hero, equipment, backpack and character windows as the game does them: the
    // windows' calls into BizHero, ItemManager, RecycleModel, CharacterInfoBiz and TeamIconChangeBiz
    // send the real requests through LogicSession to the logic server stand-in (in-process), whose
    // replies and notifies reach the game's models. A new role starts at team level 10 with hero 111,
    // 1000 gold, 100 diamonds, 5 + 2 exp books, 40 shards of hero 111 and 30 of hero 120, 3 gold
    // pouches, 5 trinkets and a sword, a helmet and a gun in its bag.
    [Collection("Engine")]
    public class HeroJobsTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        readonly HeroSession session;

        public HeroJobsTests(ShippedConfigData data)
        {
            session = new HeroSession(data);
            session.StartServer();
        }

        public void Dispose()
        {
            session.Dispose();
        }

        static ItemManager Items => Singleton<ItemManager>.Instance;

        static int Gold => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);

        // A locked hero of the list whose shards are all there (hero 120: 30 of 30) is
        // summoned as HeroListItem's confirm box does it; the shards are gone, the hero is owned at
        // star 1 with its power, and the server keeps it (the next login's snapshot has it).
        [Fact]
        public void ALockedHeroWithAllItsShardsIsSummoned()
        {
            session.EnterWithNewRole("summoner", "Summoner");
            Assert.False(HeroModule.BizHero.IsHeroActived(120));
            Assert.Equal(30, Items.GetItemNum(1920));

            HeroModule.BizHero.SetCurrentHero(120);
            HeroModule.BizHero.HeroActive();
            HeroSession.Pump(() => HeroModule.BizHero.IsHeroActived(120));

            Assert.Equal(0, Items.GetItemNum(1920));
            Assert.Equal(1, HeroModule.BizHero.GetBoHeroData(120).starLevel);
            Assert.True(HeroModule.BizHero.GetFightPower(120) > 0);
            Assert.False(HeroModule.BizHero.IsHeroActived(129));
        }

        // The attribute window's exp books (two of 500 exp) take hero 111 from level 1 to 6
        // (100 + 150 + 200 + 250 + 300 exp, RefExp) and are used up; its star-up button then spends 10
        // of its 40 shards for phase 1 of star 1, and the power the client computes rises.
        [Fact]
        public void ExpBooksRaiseTheLevelAndShardsTheStar()
        {
            session.EnterWithNewRole("grower", "Grower");
            int power = HeroModule.BizHero.GetFightPower(111);

            HeroModule.BizHero.HeroUpgradeLevel(111, 102, 2);
            HeroSession.Pump(() => HeroModule.BizHero.GetBoHeroData(111).level == 6);
            HeroSession.Settle();
            Assert.Equal(0, HeroModule.BizHero.GetBoHeroData(111).exp);
            Assert.Equal(0, Items.GetItemNum(102));
            int leveled = HeroModule.BizHero.GetFightPower(111);
            Assert.True(leveled > power);

            HeroModule.BizHero.SetCurrentHero(111);
            HeroModule.BizHero.HeroUpgradeStar();
            HeroSession.Pump(() => HeroModule.BizHero.GetBoHeroData(111).phase == 1);
            HeroSession.Settle();
            Assert.Equal(1, HeroModule.BizHero.GetBoHeroData(111).starLevel);
            Assert.Equal(30, Items.GetItemNum(1911));
            Assert.True(HeroModule.BizHero.GetFightPower(111) > leveled);
        }

        // Skills: the skill window's hold on a rage skill asks (one-key) for level 3 once
        // the hero is level 6; the three rage skills share the level, the others stay at 1. A level
        // above the hero's is refused. The levels come back with the next login.
        [Fact]
        public void SkillsRiseToTheAskedLevelUpToTheHeros()
        {
            session.EnterWithNewRole("skiller", "Skiller");
            HeroModule.BizHero.HeroUpgradeLevel(111, 102, 2);
            HeroSession.Pump(() => HeroModule.BizHero.GetBoHeroData(111).level == 6);

            bool? ok = null;
            HeroModule.BizHero.HeroSkillLevelUpOneKey(111, SkillCategory.RageSkill02, 3, (done, data) => ok = done);
            HeroSession.Pump(() => ok.HasValue);
            Assert.True(ok);
            SkillTrainData skills = HeroModule.BizHero.GetHeroSkillTrainData(111);
            Assert.Equal(new[] { 1, 1, 3, 3, 3, 1 }, new[] { skills.mobaLevel01, skills.mobaLevel02, skills.rageLevel01, skills.rageLevel02, skills.rageLevel03, skills.specialLevel });

            ok = null;
            HeroModule.BizHero.HeroSkillLevelUpOneKey(111, SkillCategory.MobaSkill01, 7, (done, data) => ok = done);
            HeroSession.Pump(() => ok.HasValue);
            Assert.False(ok);
            Assert.Equal(1, HeroModule.BizHero.GetHeroSkillTrainData(111).mobaLevel01);

            // The next login's snapshot brings the levels back.
            session.Login("skiller", false, null);
            session.PumpInWorld();
            Assert.Equal(3, HeroModule.BizHero.GetHeroSkillTrainData(111).rageLevel03);
        }

        // The skill window: at hero level 6 the first moba skill is upable (its button is
        // shown) for the 100 gold of its next level; a step of the held button and the request at
        // its end raise it to 2, and the server takes the gold. A skill at the hero's level waits
        // for the next hero level.
        [Fact]
        public void TheSkillWindowRaisesASkillForItsGold()
        {
            session.EnterWithNewRole("trainer", "Trainer");
            HeroModule.BizHero.HeroUpgradeLevel(111, 102, 2);
            HeroSession.Pump(() => HeroModule.BizHero.GetBoHeroData(111).level == 6);
            HeroSkillTrainBiz biz = new HeroSkillTrainBiz();
            HeroModule.BizHero.SetCurrentHero(111);
            Assert.Equal(HeroSkillTrainBiz.SkillState.Upable, HeroSkillTrainBiz.QuerySkillState(111, 11101, 1));
            Assert.Equal(2, HeroSkillTrainBiz.QueryCostId(11101, 2, 0));
            Assert.Equal(100, HeroSkillTrainBiz.CalculateItemNeed(11101, 2, 0));

            int code;
            Assert.True(biz.CheckSkillUpgradable(11101, out code));
            bool? ok = null;
            biz.StartFakeSkillUp(new System.Collections.Generic.List<int> { 11101 });
            biz.FakeHeroSkillUp(11101, (done, actor, skills) => { });
            biz.RequestSkillUpgradeOnekey(11101, biz.QuerySkillLevel(11101), (done, actor, skills) => ok = done);
            HeroSession.Pump(() => ok.HasValue);
            HeroSession.Settle();
            Assert.True(ok);
            Assert.Equal(2, biz.QuerySkillLevel(11101));
            Assert.Equal(900, Gold);
            Assert.Equal(HeroSkillTrainBiz.SkillState.LevelLimit, HeroSkillTrainBiz.QuerySkillState(111, 11101, 6));
            biz.Dispose();
        }

        // The candidate window's sword goes on hero 111 (EquipWearFree), then the strengthen
        // window raises it to level 2 for the 200 gold RefEquUp asks (quality 2, level 2).
        [Fact]
        public void TheSwordIsWornAndStrengthened()
        {
            session.EnterWithNewRole("smith", "Smith");
            HeroEquip sword = Items.EquipBackpackDict.Values.Single(e => e.Item.UniformRefdata.ItemID == 6101);
            HeroModule.BizHero.SetCurrentHero(111);

            Items.CurShowEquip.Value = null;
            Items.SelectedCandidateEquip.Value = sword;
            Items.DoReplaceEquip();
            HeroSession.Pump(() => Items.HeroEquipDict.ContainsKey(sword.InstanceId));
            Assert.Equal(111, sword.ActorID);
            Assert.Same(sword, Items.WeaponSlot.Equip.Value);
            Assert.Equal(1, sword.EnchantLvl.Value);

            Items.CurShowEquip.Value = sword;
            Items.StrengthenEquipment(sword, 1);
            HeroSession.Pump(() => sword.EnchantLvl.Value == 2);
            HeroSession.Settle();
            Assert.Equal(800, Gold);
        }

        // Two gold pouches are used (500 gold each, their RefUniformItem row), then two
        // trinkets are sold for 200 gold each; the bag counts and the gold follow.
        [Fact]
        public void ItemsAreUsedAndSold()
        {
            session.EnterWithNewRole("trader", "Trader");
            bool used = false;
            Items.ItemUse(150, 2, ok => used = ok);
            HeroSession.Pump(() => used);
            Assert.Equal(1, Items.GetItemNum(150));
            Assert.Equal(2000, Gold);

            OtherItem2 left = null;
            RecycleBiz.saleItemStack = Items.GetItemStack(151);
            Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>().SendSellItem(151, 2, false, item => left = item);
            HeroSession.Pump(() => left != null);
            Assert.Equal(3u, left._quantity);
            Assert.Equal(3, Items.GetItemNum(151));
            Assert.Equal(2400, Gold);
        }

        // The first rename is free, the name of another role ("Taken") is refused, a second
        // rename takes 50 diamonds (TeamReName: had the taken name gone through, none would be left);
        // the head icon set to hero 120's comes back with the next login's snapshot.
        [Fact]
        public void TheRoleIsRenamedAndChangesItsHeadIcon()
        {
            session.EnterWithNewRole("other", "Taken");
            session.EnterWithNewRole("namer", "Namer");
            CharacterMgr character = Singleton<CharacterMgr>.Instance;
            CharacterInfoBiz biz = new CharacterInfoBiz();

            biz.SetPlayerRoleName("Keeper");
            HeroSession.Pump(() => character.TeamName.Value == "Keeper");
            Assert.False(character.isFristChangePlayerName);
            Assert.Equal(100, Singleton<CurrencyMgr>.Instance.DiamondCount.Value);

            biz.SetPlayerRoleName("Taken");
            HeroSession.Settle();
            Assert.Equal("Keeper", character.TeamName.Value);
            biz.SetPlayerRoleName("Warden");
            HeroSession.Pump(() => character.TeamName.Value == "Warden");
            HeroSession.Settle();
            Assert.Equal(50, Singleton<CurrencyMgr>.Instance.DiamondCount.Value);

            new TeamIconChangeBiz().SetPlayerRoleHeadIcon(120);
            HeroSession.Pump(() => character.TeamHeadIconId.Value == 120);
            character.ChangeTeamHeadIcon(111);
            session.Login("namer", false, null);
            session.PumpInWorld();
            Assert.Equal(120, character.TeamHeadIconId.Value);
            Assert.Equal("Warden", character.TeamName.Value);
        }

        // The skill window refused: a held step raises hero 111's first moba skill to 2 and
        // takes its 100 gold off the shown balance, but the server refuses the request at its end
        // (skill level 2 needs hero level 2; the hero is at 1). The step is given back to hero 111,
        // though the window has moved on to hero 120 meanwhile, and so is the shown gold.
        [Fact]
        public void ARefusedSkillRequestGivesTheHeldStepBack()
        {
            session.EnterWithNewRole("refused", "Refused");
            HeroModule.BizHero.SetCurrentHero(120);
            HeroModule.BizHero.HeroActive();
            HeroSession.Pump(() => HeroModule.BizHero.IsHeroActived(120));
            HeroModule.BizHero.SetCurrentHero(111);
            HeroSkillTrainBiz biz = new HeroSkillTrainBiz();

            bool? ok = null;
            biz.StartFakeSkillUp(new System.Collections.Generic.List<int> { 11101 });
            biz.FakeHeroSkillUp(11101, (done, actor, skills) => { });
            Assert.Equal(900, Singleton<CurrencyMgr>.Instance.GoldCount.Value);
            biz.RequestSkillUpgradeOnekey(11101, biz.QuerySkillLevel(11101), (done, actor, skills) => ok = done);
            HeroModule.BizHero.SetCurrentHero(120);
            HeroSession.Pump(() => ok.HasValue);
            Assert.False(ok);
            Assert.Equal(1, HeroModule.BizHero.GetHeroSkillTrainData(111).mobaLevel01);
            Assert.Equal(1000, Singleton<CurrencyMgr>.Instance.GoldCount.Value);
            biz.Dispose();
        }

        // The power-up window's biz on the shipped settings, which have no EquipmentRecommend: it
        // is built, with no recommended equipment.
        [Fact]
        public void ThePowerUpWindowsBizIsBuiltWithNoRecommendedEquipment()
        {
            session.EnterWithNewRole("powerup", "PowerUp");
            Assert.Empty(new PowerUpBiz().EquipmentRecommend);
        }
    }
}
