using System.Collections.Generic;
using System.Linq;
using NetClient;
using Tests.Config;
using Tests.Shop;
using Xunit;

namespace Tests.Hero
{
    // The item jobs as their windows do them, logged in to the logic server stand-in (ShopSession:
    // 1000 gold, 1000 diamonds): the VIP shop's exchanges, the backpack's compose, the smithy's
    // recycling and the exp book purchase, through the game's bizes and models, whose requests go
    // through LogicSession to the server and whose replies and notifies reach the game's models.
    [Collection("Engine")]
    public class ItemJobTests : IClassFixture<ShippedConfigData>
    {
        private readonly ShippedConfigData data;

        public ItemJobTests(ShippedConfigData _data)
        {
            data = _data;
        }

        private static ItemManager Items { get { return Singleton<ItemManager>.Instance; } }

        private static int Gold { get { return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold); } }

        private static int Diamond { get { return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond); } }

        private static int Held(int _itemId)
        {
            return Items.EquipBackpackDict.Values.Count(e => e.Item.UniformRefdata.ItemID == _itemId);
        }

        // The equipment exchange buys the necklace (200 diamonds) and ten Iron Sword
        // shards (20 each); the compose window's "all" makes two swords of them for 100 gold each.
        [Fact]
        public void ExchangedShardsComposeTwoSwords()
        {
            using (new ShopSession(data, r => { }))
            {
                int necklaces = Held(6105);
                bool? bought = null;
                new OrangeEquipPurchaseBiz(6105).RequestPurchase(6105, ok => bought = ok);
                ShopSession.Pump(() => bought != null);
                Assert.True(bought);
                Assert.Equal(necklaces + 1, Held(6105));

                ItemExchangeBiz exchange = new ItemExchangeBiz(6501, ExchangeType.OrangeEquip);
                exchange.SelectExchangeNum(10);
                bought = null;
                exchange.Exchange(ok => bought = ok);
                ShopSession.Pump(() => bought != null && Items.GetItemNum(6501) == 10);
                Assert.Equal(600, Diamond);

                int swords = Held(6101);
                GainItemBatch made = null;
                Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>().SendEquipCompose(6501, true, batch => made = batch);
                ShopSession.Pump(() => made != null && Items.GetItemNum(6501) == 0);
                Items.AddEquipList(made._equip_set);
                Assert.Equal(2, made._equip_set.Count);
                Assert.Equal(swords + 2, Held(6101));
                Assert.Equal(800, Gold);
            }
        }

        // Two old daggers give a refining stone each and their 50 gold back (RefEquUp
        // returnGold, quality 1, level 1), as RecycleWin previews; two hero shards 20 gold each.
        [Fact]
        public void RecyclingGivesWhatThePreviewShows()
        {
            using (new ShopSession(data, r => { }))
            {
                IRecycleModel model = Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>();
                List<HeroEquip> daggers = Items.EquipBackpackDict.Values.Where(e => e.Item.UniformRefdata.ItemID == 6106).Take(2).ToList();
                daggers.ForEach(RecycleBiz.AddSelect);
                GainItemBatch got = null;
                model.SendEquipDecompose(daggers.Select(d => (uint)d.InstanceId).ToList(), batch => got = batch);
                ShopSession.Pump(() => got != null && Items.GetItemNum(160) == 12);
                Assert.Equal(3, Held(6106));
                Assert.Equal(1100, Gold);

                List<OtherItem2> rewards = null;
                model.SendHeroDecompose(1911, 2, list => rewards = list);
                ShopSession.Pump(() => rewards != null && Items.GetItemNum(1911) == 38);
                Assert.Equal(40u, Assert.Single(rewards)._quantity);
                Assert.Equal(1140, Gold);
            }
        }

        // Two exp books of 10 diamonds each from team level 10 (RefExpBook BuyLevel).
        [Fact]
        public void ExpBooksAreBoughtForDiamonds()
        {
            using (new ShopSession(data, r => r.Level = 10))
            {
                // The purchase's tip ("Purchase complete.") keeps as many tips as the general table says.
                Singleton<RefDataMgr>.Instance.general["TipsmessageCapacity"] = new RefGeneral { Key = "TipsmessageCapacity", Value = "5" };
                Items.BuyExpBook(101, 2);
                ShopSession.Pump(() => Items.GetItemNum(101) == 7 && Diamond == 980);
            }
        }

        // The refusals: a compose short of shards, an exchange short of diamonds and a book below
        // its buy level take nothing.
        [Fact]
        public void TooFewShardsDiamondsOrLevelTakeNothing()
        {
            using (new ShopSession(data, r => { r.Items[6501] = 4; r.Diamond = 50; }))
            {
                bool failed = false;
                LogicSession.Instance.Send(new ProtoSend(OutCodes.EquipCompose, MessageType.Request, Proto.dest_z, new EquipCompose { _item_id = 6501, _total = true }, true), (s, r) => failed = r.InCode == InCodes.OpNg);
                ShopSession.Pump(() => failed);

                bool? exchanged = null;
                Items.RequestItemExchange(1911, 1, ok => exchanged = ok);
                ShopSession.Pump(() => exchanged != null);
                Assert.False(exchanged);

                failed = false;
                ProtoSender.Send_BuyExpBook(101, 1, (s, r) => failed = r.InCode == InCodes.OpNg);
                ShopSession.Pump(() => failed);
                Assert.Equal(4, Items.GetItemNum(6501));
                Assert.Equal(50, Diamond);
                Assert.Equal(1000, Gold);
            }
        }
    }
}
