using System;
using System.Collections.Generic;
using System.IO;
using NetClient;
using Tests.Config;
using Xunit;

namespace Tests.Shop
{
    // The shop, luck draw and VIP jobs through the game's own models and bizs, logged in to the
    // logic server stand-in (ShopSession): each request goes through LogicSession to the server,
    // whose reply and notifies reach the game's models.
    [Collection("Engine")]
    public class ShopJobTests : IClassFixture<ShippedConfigData>
    {
        private readonly ShippedConfigData data;

        public ShopJobTests(ShippedConfigData _data)
        {
            data = _data;
        }

        private static int Gold { get { return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold); } }

        private static int Diamond { get { return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond); } }

        // The draw counts and free-draw timers of the snapshot reach the luck draw model
        // (gold's free draw is waiting, diamond's is due); a free diamond draw gives a hero the
        // player does not own, marked new, and the server then refuses a second free one until
        // its timer runs out.
        [Fact]
        public void LuckDrawFromTheSnapshotsStateGivesANewHero()
        {
            using (new ShopSession(data, r => { r.GoldOnceDraws = 3; r.DiamondTenDraws = 1; r.GoldFreeAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 200; }))
            {
                LuckDrawModel model = Singleton<PersistentMgr>.Instance.GetInterface<LuckDrawModel>();
                LuckDrawData state = model.GetLuckDrawData();
                Assert.Equal(3, state.goldOnceLuckDrawTotal);
                Assert.Equal(1, state.diamondTenTimes);
                Assert.InRange(state.GoldDrawFreeRemainTime, 190, 200);
                Assert.False(state.IsGoldFree.Value);
                Assert.True(state.IsDiaFree.Value);

                LuckDrawBiz biz = new LuckDrawBiz(state);
                Assert.True(biz.DiamondLuckDraw(1, biz.isDiamondFree.Value));
                ShopSession.Pump(() => !biz.isServerQuiring);
                LuckDrawResultInfo drawn = Assert.Single(Singleton<LuckDrawBehaviorMgr>.Instance.AwardItemList);
                Assert.Equal(10129, drawn.ItemId);
                Assert.False(drawn.IsHeroActived);
                Assert.Equal(1000, Diamond);
                Assert.False(state.IsDiaFree.Value);

                bool? again = null;
                model.Send_DrawHero((byte)LuckDrawType.diamond, 1, true, (ok, list) => again = ok);
                ShopSession.Pump(() => again != null);
                Assert.False(again);
            }
        }

        // The mystery store's goods; a good bought costs its first price, the next one the
        // second (the client's n-th price), the bought count rises; a refresh costs the day's first
        // refresh price and restocks; a good the player cannot pay is refused.
        [Fact]
        public void MysteryStoreBuysAtTheNthPriceAndRefreshes()
        {
            using (new ShopSession(data, r => { }))
            {
                ShopModel shop = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
                bool? got = null;
                shop.RequestShopInfo(ShopType.MysteryShop, ok => got = ok);
                ShopSession.Pump(() => got != null);
                List<Good> goods = shop.GetGoodListByShopType(ShopType.MysteryShop);
                Good scroll = goods.Find(g => g.itemId == 3001);
                Assert.Equal(100, scroll.GetCostCurrencyNum(1));

                bool? bought = null;
                scroll.Purchase(1, ok => bought = ok);
                ShopSession.Pump(() => bought != null && Gold == 900);
                Assert.True(bought);
                Assert.Equal(1, scroll.buyTimes);
                Assert.Equal(200, scroll.GetCostCurrencyNum(1));
                Assert.Equal(1, Singleton<ItemManager>.Instance.GetItemNum(3001));

                // The game's tip of a failed purchase keeps as many tips as the general table says.
                Singleton<RefDataMgr>.Instance.general["TipsmessageCapacity"] = new RefGeneral { Key = "TipsmessageCapacity", Value = "5" };
                bool? refused = null;
                goods.Find(g => g.itemId == 44).Purchase(1, ok => refused = ok);
                ShopSession.Pump(() => refused != null);
                Assert.False(refused);
                Assert.Equal(1000, Diamond);
                Assert.True(Singleton<UIWindowController>.Instance.IsWindowOpened("TipsMessageWin"));

                bool? refreshed = null;
                shop.RequestRefreshShop(ShopType.MysteryShop, ok => refreshed = ok);
                ShopSession.Pump(() => refreshed != null && Diamond == 990);
                Assert.True(refreshed);
                Assert.Equal(1, shop.GetShopRefreshData(ShopType.MysteryShop).refreshTimes);
                Assert.Equal(0, shop.GetGoodListByShopType(ShopType.MysteryShop).Find(g => g.itemId == 3001).buyTimes);
            }
        }

        // A material draw of the VIP shop costs its single price in diamonds and its
        // rewards reach the backpack.
        [Fact]
        public void VipShopMaterialDrawCostsDiamondsAndGivesMaterial()
        {
            using (new ShopSession(data, r => { }))
            {
                ShopModel shop = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
                bool? drawn = null;
                shop.RequestLuckdrawMaterial(ExchangeType.WeaponMaterial, 1, ok => drawn = ok);
                ShopSession.Pump(() => drawn != null && Diamond == 950);
                Assert.True(drawn);
                Assert.Equal(2, Singleton<ItemManager>.Instance.GetItemNum(3005));
            }
        }

        // VIP experience bought in the VIP shop raises the VIP level (the level-up show is
        // due), and the new level's gift is bought once.
        [Fact]
        public void VipExperienceRaisesTheLevelAndItsGiftIsBoughtOnce()
        {
            using (new ShopSession(data, r => { }))
            {
                ShopModel shop = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
                bool? got = null;
                shop.RequestShopInfo(ShopType.HotShop, ok => got = ok);
                ShopSession.Pump(() => got != null);
                bool? bought = null;
                shop.GetGoodListByShopType(ShopType.HotShop).Find(g => g.itemId == 3008).Purchase(1, ok => bought = ok);
                CharacterMgr character = Singleton<CharacterMgr>.Instance;
                ShopSession.Pump(() => bought != null && character.VipLevel.Value == 1);
                Assert.True(character.hasNewVipLevelBehavior);

                bool? gift = null;
                Singleton<ItemManager>.Instance.GetVipBuyGift(1, ok => gift = ok);
                ShopSession.Pump(() => gift != null && Diamond == 850);
                Assert.True(gift);
                Assert.Equal(1, Singleton<ItemManager>.Instance.GetItemNum(3002));

                bool? again = null;
                Singleton<ItemManager>.Instance.GetVipBuyGift(1, ok => again = ok);
                ShopSession.Pump(() => again != null);
                Assert.False(again);
            }
        }

        // The products of the back end (/type/401), asked for as the start asks for them,
        // are kept by ProductConfigMgr.
        [Fact]
        public void ProductsOfTheBackEndAreKept()
        {
            using (ShopSession session = new ShopSession(data, r => { }))
            {
                File.WriteAllText(Path.Combine(session.Ports.DataFolder, "products.json"),
                    "{\"status\":\"true\",\"purchasegoods\":[{\"k2\":1,\"k3\":7,\"k4\":\"gems_60\",\"k5\":\"Icon_Gems\",\"k6\":\"0.99\",\"k7\":0.99,\"k8\":60,\"k9\":0}]}");
                ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = session.Ports.PhpUrl;
                Singleton<ProductConfigMgr>.Instance.RequestProductConfig();
                ShopSession.Pump(() => ProductConfigMgr.s_ProductConfigInitFinished);
                ProductConfigMgr.PurchaseGood good = Assert.Single(Singleton<ProductConfigMgr>.Instance.GetPurchaseGoodsDic().Values);
                Assert.Equal(7, good.GameGoodID);
                Assert.Equal(60, good.GemCount);
            }
        }

        // What a new role had no way to get: the UGC shop sells the Archer's shards for cloud iron,
        // the mystery store the vigour potion for diamonds; both reach the backpack.
        [Fact]
        public void UgcShopSellsCardShardsAndTheMysteryStoreAVigourPotion()
        {
            using (new ShopSession(data, r => { r.Items[41] = 50; }))
            {
                CurrencyMgr currency = Singleton<CurrencyMgr>.Instance;
                ShopSession.Pump(() => currency.CloudIron.Value == 50);
                ShopModel shop = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
                bool? got = null;
                shop.RequestShopInfo(ShopType.UGCShop, ok => got = ok);
                ShopSession.Pump(() => got != null);
                Good shard = shop.GetGoodListByShopType(ShopType.UGCShop).Find(g => g.itemId == 5112);
                Assert.Equal(CurrencyType.CloudIron, shard.currencyType);
                bool? bought = null;
                shard.Purchase(1, ok => bought = ok);
                ShopSession.Pump(() => bought != null && currency.CloudIron.Value == 0);
                Assert.Equal(1, Singleton<ItemManager>.Instance.GetItemNum(5112));

                got = bought = null;
                shop.RequestShopInfo(ShopType.MysteryShop, ok => got = ok);
                ShopSession.Pump(() => got != null);
                shop.GetGoodListByShopType(ShopType.MysteryShop).Find(g => g.itemId == 3111).Purchase(1, ok => bought = ok);
                ShopSession.Pump(() => bought != null && Diamond == 980);
                Assert.Equal(1, Singleton<ItemManager>.Instance.GetItemNum(3111));
            }
        }

        // A shop sells in its own coin: the guild shop's goods cost guild medals, and the medals
        // of a prayer (10) buy its first good, which reaches the backpack.
        [Fact]
        public void GuildShopSellsForGuildMedals()
        {
            using (new ShopSession(data, r => { r.GuildMedal = 10; }))
            {
                CurrencyMgr currency = Singleton<CurrencyMgr>.Instance;
                ShopSession.Pump(() => currency.GuildMedal.Value == 10);
                ShopModel shop = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
                bool? got = null;
                shop.RequestShopInfo(ShopType.GuildShop, ok => got = ok);
                ShopSession.Pump(() => got != null);
                List<Good> goods = shop.GetGoodListByShopType(ShopType.GuildShop);
                Assert.All(goods, g => Assert.Equal(CurrencyType.GuildMedal, g.currencyType));
                Good potion = goods[0];
                Assert.Equal(10, potion.GetCostCurrencyNum(1));

                bool? bought = null;
                potion.Purchase(1, ok => bought = ok);
                ShopSession.Pump(() => bought != null && currency.GuildMedal.Value == 0);
                Assert.True(bought);
                Assert.Equal(potion.quantity, Singleton<ItemManager>.Instance.GetItemNum(potion.itemId));
            }
        }

        // Buys a good of the convenient shop as ResourcePurchaseWin does: once, at its first price.
        private static ItemPurchaseBiz BuyOnce(int _goodId)
        {
            ItemPurchaseBiz biz = new ItemPurchaseBiz(Singleton<PersistentMgr>.Instance.GetInterface<IShopData>(), _goodId);
            biz.RefreshGoods(null);
            biz.mBuyNum.Value = biz.minNum;
            biz.mCostCurrencyNum.Value = biz.onceCostCurrency.Value;
            biz.Buy();
            return biz;
        }

        // Oil for the raid (the oil bar's button, the raid's "Not enough oil"): the convenient
        // shop, asked at login, holds good 4010; bought once, 100 oil for 20 diamonds.
        [Fact]
        public void OilIsBoughtForDiamonds()
        {
            using (new ShopSession(data, r => { }))
            {
                ItemPurchaseBiz biz = BuyOnce(Constant.ConvenientBuyPetroleumGoodId);
                Assert.Equal((int)ItemType.Petroleum, biz.mItemId.Value);
                ShopSession.Pump(() => Singleton<CurrencyMgr>.Instance.Petroleum.Value == 100);
                Assert.Equal(980, Diamond);
            }
        }

        // A building's unlock short of crystal (the War College's, 100): good 4005 gives 200 crystal
        // for 20 diamonds, and the unlock then goes through.
        [Fact]
        public void CrystalBoughtLetsTheUnlockThrough()
        {
            using (new ShopSession(data, r => { }))
            {
                CurrencyMgr currency = Singleton<CurrencyMgr>.Instance;
                BuyOnce(Constant.ConvenientBuyCrystalGoodId);
                ShopSession.Pump(() => currency.CrystalCount.Value == 200 && Diamond == 980);

                MainCityModel city = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
                bool unlocked = false;
                city.RequestBuildingUnLock((ushort)BuildingType.WarCollege, () => unlocked = true);
                ShopSession.Pump(() => unlocked && currency.CrystalCount.Value == 100);
                Assert.Equal(1, city.GetBuildingData(BuildingType.WarCollege).level.Value);
            }
        }

        // Two shops asked before the first reply (a quick jump to the hot shop, then the mystery
        // store): each caller hears its own shop's answer.
        [Fact]
        public void TwoShopsAskedAtOnceAnswerEachCaller()
        {
            using (new ShopSession(data, r => { }))
            {
                ShopModel shop = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
                bool? hot = null, mystery = null;
                shop.RequestShopInfo(ShopType.HotShop, ok => hot = ok);
                shop.RequestShopInfo(ShopType.MysteryShop, ok => mystery = ok);
                ShopSession.Pump(() => hot != null && mystery != null);
                Assert.True(hot);
                Assert.True(mystery);
            }
        }
    }
}
