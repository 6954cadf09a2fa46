using Tests.Config;
using Tests.Modes;
using UnityEngine;
using Xunit;

namespace Tests.UI
{
    // The back key as the engine gives it (Engine.PressKey): UIRootTwoD reads it in its Update and
    // hands it to RollBackKeyMgr, which asks the open windows from the top down.
    [Collection("Engine")]
    public class RollBackKeyTests : IClassFixture<ShippedConfigData>
    {
        private readonly ShippedConfigData data;

        public RollBackKeyTests(ShippedConfigData _data)
        {
            data = _data;
        }

        // The Summon Scroll's ways open, the oil bar's purchase window over them: the back key
        // closes the purchase window only, and a second press the ways.
        [Fact]
        public void TheBackKeyClosesTheTopWindowOnly()
        {
            using (new ModesSession(data))
            {
                UIWindowController windows = Singleton<UIWindowController>.Instance;
                bool textRead = false;
                Singleton<RefDataMgr>.Instance.InitLanguage(true, false, () => textRead = true, null);
                ModesSession.Pump(() => textRead && Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>().GetShopGood(ShopType.ConvenientBuyShop, 0, Constant.ConvenientBuyPetroleumGoodId) != null);
                ItemAcquiringWayWin.ItemId = 3001;
                windows.OpenWindow("ItemAcquiringWayWin");
                QuicklySkipProcessor.GotoBuyPetroleum();
                ModesSession.Pump(() => windows.IsWindowOpened("ItemAcquiringWayWin") && windows.IsWindowOpened("ResourcePurchaseWin"));

                UnityEngine.Engine.PressKey(KeyCode.Escape);
                ModesSession.Pump(() => !windows.IsWindowOpened("ResourcePurchaseWin"));
                Assert.True(windows.IsWindowOpened("ItemAcquiringWayWin"));

                UnityEngine.Engine.PressKey(KeyCode.Escape);
                ModesSession.Pump(() => !windows.IsWindowOpened("ItemAcquiringWayWin"));
            }
        }

        // The world boss's rule window open: the back key closes it.
        [Fact]
        public void TheBackKeyClosesTheWorldBossRules()
        {
            using (new ModesSession(data))
            {
                UIWindowController windows = Singleton<UIWindowController>.Instance;
                windows.OpenWindow("WorldBossRuleDescriptionWin");
                ModesSession.Pump(() => windows.IsWindowOpened("WorldBossRuleDescriptionWin"));

                UnityEngine.Engine.PressKey(KeyCode.Escape);
                ModesSession.Pump(() => !windows.IsWindowOpened("WorldBossRuleDescriptionWin"));
            }
        }
    }
}
