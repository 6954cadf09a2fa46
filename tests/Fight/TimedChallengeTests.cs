using System;
using System.Collections.Generic;
using Tests.Config;
using Tests.Modes;
using Xunit;

namespace Tests.Fight
{
    // The timed challenges' hours as the logic server stand-in tells them (the settings
    // DuelistHours and WorldBossHours), through the game's own bizes and windows logged in with
    // ModesSession: outside its hours the duel is closed (the duel window's challenge shows the
    // game's closed tip for it), and the world boss window counts down and refuses its start with
    // its tip.
    [Collection("Engine")]
    public class TimedChallengeTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        readonly ShippedConfigData data;
        readonly List<string> tips = new List<string>();

        public TimedChallengeTests(ShippedConfigData _data)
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
        public void OutsideTheirHoursTheDuelAndTheWorldBossAreClosed()
        {
            // A period of the day that leaves the present time out, whatever the hour.
            string closed = DateTime.Now.TimeOfDay.TotalMinutes < 720 ? "900,1000;" : "100,200;";
            using (ModesSession session = new ModesSession(data))
            {
                session.Settings.DuelistHours = closed;
                session.Settings.WorldBossHours = closed;
                UIWindowController windows = Singleton<UIWindowController>.Instance;
                // The language text, as the start loads it.
                bool textRead = false;
                Singleton<RefDataMgr>.Instance.InitLanguage(true, false, () => textRead = true, null);
                ModesSession.Pump(() => textRead);

                bool opened = false;
                DuelistMainBiz.OpenDuelistMainWin(() => opened = true);
                ModesSession.Pump(() => opened && windows.IsWindowOpened("DuelistMainWin"));
                windows.GetWindowGameObject("DuelistMainWin").transform.Find("Go_DuelistMain/Btn_Attack").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                ModesSession.Pump(() => tips.Count > 0);
                Assert.Equal(new[] { "The duels are closed now." }, tips);
                Assert.False(windows.IsWindowOpened("TeamEditWin"));

                bool? asked = null;
                Singleton<PersistentMgr>.Instance.GetInterface<WorldBossModel>().RequestWorldBossInfo(_ok => asked = _ok);
                ModesSession.Pump(() => asked != null);
                UnityEngine.GameObject boss = windows.GetWindowGameObject("WorldBossWin");
                boss.transform.Find("Go_Main/Go_TargetInfo/Btn_Start").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.Equal(new[] { "The duels are closed now.", "It is not open now. Come back in its hours." }, tips);
                Assert.False(windows.IsWindowOpened("TeamEditWin"));
            }
        }
    }
}
