using System.Collections.Generic;
using Tests.Config;
using Tests.Pve;
using Xunit;

namespace Tests.Hero
{
    // The energy offer through the game's own windows, logged in to the logic server stand-in
    // (PveSession: 100 diamonds): a stage started without its energy, the offer confirmed, the
    // purchase window (ItemPurchaseBiz over the convenient shop's good 4001) and a buy in it.
    [Collection("Engine")]
    public class EnergyOfferTests : IClassFixture<ShippedConfigData>
    {
        private readonly ShippedConfigData data;

        public EnergyOfferTests(ShippedConfigData _data)
        {
            data = _data;
        }

        private static int Energy { get { return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy); } }

        // The purchase window shows the good (60 energy), its price (20 diamonds) and the buys left
        // (5 of 5); a buy raises the energy by 60 and takes the diamonds.
        [Fact]
        public void TheConfirmedOfferSellsEnergy()
        {
            using (PveSession session = new PveSession(data, r => { r.Energy = 2; }))
            {
                foreach (Dictionary<string, string> row in D2TableMgr.LoadTableByText("language_EN", data.TextTable("language_EN"), 2, 3).Values)
                {
                    Singleton<RefDataMgr>.Instance.language[row["Key"]] = row["Content"];
                }
                StageInfoMgr.Instance.Init(1001);
                Singleton<UIWindowController>.Instance.OpenWindow("StageInfoWin");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("StageInfoWin"));
                PveSession.Settle();
                PveSession.Click("StageInfoWin", "Go_StageInfo/Btn_Start");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("ConfirmCancelWin"));
                PveSession.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
                PveSession.Pump(() => Singleton<UIWindowController>.Instance.IsWindowOpened("ResourcePurchaseWin"));
                PveSession.Settle();
                Assert.Equal("60", PveSession.Text("ResourcePurchaseWin", "Go_Purchase/Go_Purchase/Txt_Num"));
                Assert.Equal("20", PveSession.Text("ResourcePurchaseWin", "Go_Purchase/Go_BtnLayout/Go_Purchase/Go_Item/Txt_Num"));
                Assert.Contains(">5</color><color=#FFFFFF>/</color><color=#00FF42>5<", PveSession.Text("ResourcePurchaseWin", "Go_Purchase/Go_Limit/Txt_Num"));

                PveSession.Click("ResourcePurchaseWin", "Go_Purchase/Go_BtnLayout/Go_Purchase/Btn_Purchase");
                PveSession.Pump(() => Energy == 62);
                Assert.Equal(80u, session.StoredRole().Diamond);
            }
        }
    }
}
