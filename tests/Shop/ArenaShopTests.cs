using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Shop
{
    // The arena shop's buying rules through ArenaShopBiz, with goods made from the server's Goods
    // message as the shop model makes them and the best rank from the player's data.
    [Collection("Engine")]
    public class ArenaShopTests : IClassFixture<ShippedConfigData>
    {
        public ArenaShopTests(ShippedConfigData data)
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.DataRoot = data.Root;
            global::Config.GetConfig().releaseRegion = ShippedConfigData.Region;
            Singleton<CatConfigDataMgr>.Instance.Init();
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
        }

        private static Good MakeGood(GoodBuyLimit _limit, uint _total, uint _bought, ShopCondType _cond, uint _condValue)
        {
            Goods goods = new Goods { _id = 1, _item_id = 1, _quantity = 1, _limit = (byte)_limit, _total_times = _total, _buy_times = _bought, _cond_type = (byte)_cond, _cond_val = _condValue };
            goods._price_list.Add(10);
            return new Good(goods);
        }

        // A good needing rank 10 is for best ranks 1 to 10 (lower is better); with no rank yet it
        // is refused. A one-time good once bought is refused and counts as bought.
        [Fact]
        public void RankNeedAndOneTimeLimitDecideWhatCanBeBought()
        {
            ArenaShopBiz biz = new ArenaShopBiz(new ShopModel(), Singleton<CurrencyMgr>.Instance.Data, Singleton<CharacterMgr>.Instance);
            Good rankGood = MakeGood(GoodBuyLimit.ArenaResetable, 5, 0, ShopCondType.RankNeed, 10);
            Good bought = MakeGood(GoodBuyLimit.OnlyOnce, 1, 1, ShopCondType.None, 0);

            Assert.False(biz.CheckBuyCondition(rankGood));
            Singleton<CharacterMgr>.Instance.historyhighest.Value = 10;
            Assert.True(biz.CheckBuyCondition(rankGood));
            Singleton<CharacterMgr>.Instance.historyhighest.Value = 11;
            Assert.False(biz.CheckBuyCondition(rankGood));

            Assert.False(biz.CheckBuyCondition(bought));
            Assert.True(biz.CheckBonusGoodHasBuy(bought));
            Assert.False(biz.CheckBonusGoodHasBuy(rankGood));
        }

        // The general shop's purchase check reads a rank need the same way: best ranks 1 to 10
        // may buy a good needing 10, no rank or rank 11 may not.
        [Fact]
        public void GeneralShopPurchaseRankNeedIsForRanksUpToTheRequiredOne()
        {
            Good rankGood = MakeGood(GoodBuyLimit.ArenaResetable, 5, 0, ShopCondType.RankNeed, 10);
            GeneralShopPurchaseBiz biz = new GeneralShopPurchaseBiz(rankGood, ShopType.MysteryShop);

            Singleton<CharacterMgr>.Instance.historyhighest.Value = 0;
            Assert.False(biz.CheckRankNeed(rankGood));
            Singleton<CharacterMgr>.Instance.historyhighest.Value = 3;
            Assert.True(biz.CheckRankNeed(rankGood));
            Singleton<CharacterMgr>.Instance.historyhighest.Value = 11;
            Assert.False(biz.CheckRankNeed(rankGood));
        }
    }
}
