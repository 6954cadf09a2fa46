using System;
using System.Collections.Generic;
using Tests.Config;
using Tests.Modes;
using Xunit;

namespace Tests.Fight
{
    // The duel window's vigour checks against the vigour cap (RefGeneral VigorAbsoluteValue), through
    // the window as the game opens it, logged in with ModesSession: with less vigour than the attack
    // costs, the attack offers vigour to buy (the game's box); at the cap, the vigour "+" shows the
    // game's full tip and opens no purchase window.
    [Collection("Engine")]
    public class DuelVigourTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        readonly ShippedConfigData data;
        readonly List<string> tips = new List<string>();

        public DuelVigourTests(ShippedConfigData _data)
        {
            data = _data;
            GameMessage.GeneralTipEvent += OnTip;
        }

        public void Dispose()
        {
            GameMessage.GeneralTipEvent -= OnTip;
        }

        void OnTip(string _content)
        {
            tips.Add(_content);
        }

        [Fact]
        public void TooLittleVigourOffersToBuyAndAFullOneTellsIt()
        {
            using (ModesSession session = new ModesSession(data, role => role.Vigour = 4))
            {
                UIWindowController windows = Singleton<UIWindowController>.Instance;
                // The language text, as the start loads it.
                bool textRead = false;
                Singleton<RefDataMgr>.Instance.InitLanguage(true, false, () => textRead = true, null);
                ModesSession.Pump(() => textRead);
                bool opened = false;
                DuelistMainBiz.OpenDuelistMainWin(() => opened = true);
                ModesSession.Pump(() => opened && windows.IsWindowOpened("DuelistMainWin"));
                DuelistMainWin duel = windows.GetWindowGameObject("DuelistMainWin").GetComponent<DuelistMainWin>();

                duel.OnBtn_Click_Challenge();
                ModesSession.Pump(() => windows.IsWindowOpened("ConfirmCancelWin"));
                UnityEngine.GameObject box = windows.GetWindowGameObject("ConfirmCancelWin");
                Assert.Equal("Not enough vigour. Buy more?", box.transform.Find("Go_MessageBox/Txt_Content").GetComponent<UnityEngine.UI.Text>().text);
                Assert.False(windows.IsWindowOpened("TeamEditWin"));

                Singleton<CurrencyMgr>.Instance.Vigor.Value = Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit;
                duel.OnBtn_Click_AddVigor();
                Assert.Equal(new[] { "Your vigour is full." }, tips);
                Assert.False(windows.IsWindowOpened("ResourcePurchaseWin"));
            }
        }
    }
}
