using System.Collections.Generic;
using Tests.Config;
using Xunit;

namespace Tests.Hero
{
    // The hero array, the soul box and the star-soul draws as their windows do them (HeroArrayModel,
    // HeroSoulBoxModel, StarSoulModel against the logic server stand-in, in-process), and a skill's
    // cooldown in its detail.
    [Collection("Engine")]
    public class HeroDrawTests : IClassFixture<ShippedConfigData>, System.IDisposable
    {
        readonly HeroSession session;

        public HeroDrawTests(ShippedConfigData data)
        {
            session = new HeroSession(data);
        }

        public void Dispose()
        {
            session.Dispose();
        }

        static int Diamonds => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);

        // At team level 25 hero 111 becomes array 1's main hero and hero 120 its first vice
        // hero; the vice slot rises to level 2 for 2 stones, here all lacking, so 2 x 10 diamonds
        // (RefGeneral ArrayStonePrice). After a new login the arrays come back from the query the
        // client sends where it loads the heroes.
        [Fact]
        public void TheHeroArrayIsSetRaisedAndComesBackAfterALogin()
        {
            session.Settings.StartLevel = 25;
            session.Settings.StartHeroes = "120";
            session.StartServer();
            session.EnterWithNewRole("arrayer", "Arrayer");
            HeroArrayModel model = Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>();
            bool? main = null, vice = null, raised = null;
            model.RequestChangeMainHero(1, 111, ok => main = ok);
            HeroSession.Pump(() => main.HasValue);
            model.RequestChangeViceHero(1, 1, 120, ok => vice = ok);
            HeroSession.Pump(() => vice.HasValue);
            model.RequestUpgradeSlot(1, 1, ok => raised = ok);
            HeroSession.Pump(() => raised.HasValue);
            HeroSession.Settle();
            Assert.True(main.Value && vice.Value && raised.Value);
            Assert.Equal(80, Diamonds);

            model.Unit();
            model.Init();
            session.Login("arrayer", false, null);
            session.PumpInWorld();
            HeroArray array = null;
            HeroSession.Pump(() => model.TryGetHeroArray(1, out array) && array.main == 111);
            int vice1, level;
            Assert.True(array.TryGetVice(1, out vice1));
            Assert.True(array.TryGetSlotLevel(1, out level));
            Assert.Equal(120, vice1);
            Assert.Equal(2, level);
        }

        // The soul box (VIP 1) opens a chest of each shown hero's shards for 100 diamonds; the
        // first double (20 diamonds) gives the first chest's shards again.
        [Fact]
        public void TheSoulBoxDrawsAndDoublesAChest()
        {
            session.Settings.StartVipLevel = 1;
            session.Settings.StartDiamond = 300;
            session.StartServer();
            session.EnterWithNewRole("souler", "Souler");
            HeroSoulBoxModel model = Singleton<PersistentMgr>.Instance.GetInterface<HeroSoulBoxModel>();
            bool? queried = null, drawn = null;
            model.RequestQuerySoulBox(ok => queried = ok);
            HeroSession.Pump(() => queried.HasValue);
            int before = Singleton<ItemManager>.Instance.GetItemNum(1911);
            model.RequestSoulBoxLuckDraw(ok => drawn = ok);
            HeroSession.Pump(() => drawn.HasValue);
            HeroSession.Settle();
            List<HeroSoulBoxModel.HeroSoulBoxResult> chests = model.QueryHeroSoulBoxResults();
            Assert.Equal(3, chests.Count);
            Assert.Equal(1911, chests[0].itemId);
            Assert.Equal(before + chests[0].count, Singleton<ItemManager>.Instance.GetItemNum(1911));
            Assert.Equal(200, Diamonds);

            int doubled = -2;
            model.RequestDoubleAward(1, (ok, index) => doubled = index);
            HeroSession.Pump(() => doubled != -2);
            HeroSession.Settle();
            Assert.Equal(0, doubled);
            Assert.Equal(before + 2 * chests[0].count, Singleton<ItemManager>.Instance.GetItemNum(1911));
            Assert.Equal(180, Diamonds);
        }

        // The day's first single draw is free and gives a star soul of RefStarSoul; a ten draw
        // beyond the VIP 0 allowance of diamond draws (RefVip starSoulDraw 5) is refused and costs nothing.
        [Fact]
        public void AStarSoulDrawIsFreeAndTenBeyondTheAllowanceAreRefused()
        {
            session.Settings.StartDiamond = 1000;
            session.StartServer();
            session.EnterWithNewRole("starrer", "Starrer");
            StarSoulModel model = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
            Assert.Equal(5, model.starSoulFreeTimes);
            List<StarSoulLuckdrawResult> results = null;
            bool? ten = null;
            model.RequestStarSoulLuckdraw(1, (ok, r) => results = r);
            HeroSession.Pump(() => results != null);
            Assert.Contains(results[0].itemId, new[] { 8001, 8002 });
            Assert.True(model.TryGetStarSoul(results[0].instanceId, out StarSoul _));
            Assert.Equal(4, model.starSoulFreeTimes);

            model.RequestStarSoulLuckdraw(10, (ok, r) => ten = ok);
            HeroSession.Pump(() => ten.HasValue);
            HeroSession.Settle();
            Assert.False(ten.Value);
            Assert.Equal(1000, Diamonds);
        }

        // The vice slot's own button (HeroArrayViceHeroBehavior): at team level 25, with hero
        // 111 array 1's main hero, hero 120 goes into the first vice slot through HeroArrayBiz, and
        // the answer reaches the button's callback, which redraws the slot.
        [Fact]
        public void TheViceSlotHearsTheAnswerToItsChange()
        {
            session.Settings.StartLevel = 25;
            session.Settings.StartHeroes = "120";
            session.StartServer();
            session.EnterWithNewRole("vicer", "Vicer");
            HeroArrayModel model = Singleton<PersistentMgr>.Instance.GetInterface<HeroArrayModel>();
            bool? main = null, vice = null;
            model.RequestChangeMainHero(1, 111, ok => main = ok);
            HeroSession.Pump(() => main.HasValue);

            HeroArrayBiz biz = new HeroArrayBiz();
            biz.RequestChangeViceHero(1, 1, 120, ok => vice = ok);
            HeroSession.Pump(() => vice.HasValue);
            Assert.True(vice);
            biz.Clear();
        }
    }
}
