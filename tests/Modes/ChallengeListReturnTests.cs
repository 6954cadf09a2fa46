using NetClient;
using Tests.Config;
using Tests.Pve;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Modes
{
    // A mode entered from the challenge list (ShortCutWin) through QuicklySkipProcessor, left by its
    // back button: RollBackKeyMgr brings the player back to the list.
    [Collection("Engine")]
    public class ChallengeListReturnTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public ChallengeListReturnTests(ShippedConfigData _data)
        {
            data = _data;
        }

        // The list opened as the main window's challenge button opens it (on the server's daily
        // counts), the arena's row entered, and the arena's back button: the list is back with the
        // server's counts.
        [Fact]
        public void BackFromTheArenaReopensTheListWithTheDaysCounts()
        {
            using (new ModesSession(data, "Ashe", "Bron", "Cato"))
            {
                UIWindowController windows = Singleton<UIWindowController>.Instance;
                ProtoSend send = new ProtoSend(OutCodes.DailyPlayChallengeQuery, MessageType.Request, Proto.dest_z, new DailyPlayChallengeQuery(), true);
                LogicSession.Instance.Send(send, (_send, _recv) =>
                {
                    DailyPlayChallengeQueryOk ok = new DailyPlayChallengeQueryOk();
                    _recv.UnPack<DailyPlayChallengeQueryOk>(ok);
                    windows.OpenWindow("ShortCutWin", new ShortCutWinBiz(ok._challenge_info));
                });
                ModesSession.Pump(() => windows.IsWindowOpened("ShortCutWin"));

                PveSession.Click("ShortCutWin", "Go_QuestShortCut/Go_Mask/Go_List/Go_ShortcutItem0/Btn_GO");
                ModesSession.Pump(() => windows.IsWindowOpened("AsyncArenaWin"));
                Assert.False(windows.IsWindowOpened("ShortCutWin"));

                PveSession.Click("AsyncArenaWin", "Btn_Back");
                ModesSession.Pump(() => windows.IsWindowOpened("ShortCutWin"));
                Assert.False(windows.IsWindowOpened("AsyncArenaWin"));
                GameObject list = windows.GetWindowGameObject("ShortCutWin");
                Assert.EndsWith("0/5", list.transform.Find("Go_QuestShortCut/Go_Mask/Go_List/Go_ShortcutItem0/Go_Time/Txt_Num").GetComponent<Text>().text);
            }
        }
    }
}
