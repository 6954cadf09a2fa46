using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Tests.SystemArea
{
    /// <summary>
    /// The guide's way out through the Player (a process of its own, as on a device): the novice
    /// guide opens in the main city and, with no Lua to run it, keeps building input off after the
    /// first view. A new role holds a finger on the upper-right corner of the screen for 15 s
    /// (SkipGuide reads it through Input), confirms the skip box, and every guide step is saved
    /// (SetGuideData); then two buildings' views open one after the other and, after a battle,
    /// the hero hall.
    /// </summary>
    [Collection("Engine")]
    public class GuideSkipPlayerTests
    {
        private const string SkipBox = "UIRoot/newGuideCanvas/NewGuideSkipConfirmBox(Clone)/Go_MessageBox";
        private const string Building = "UIRoot/operationCanvas/BuildingName/BuildingName_";

        [Fact]
        public void AHeldCornerSkipsTheGuideAndTheBuildingsTakeTapsAgain()
        {
            string folder = Path.Combine(Path.GetTempPath(), "NetClientGuideSkipTest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string steps = Path.Combine(folder, "steps.txt");
            File.WriteAllText(steps, string.Join("\n",
                "wait-window LanguageSelectedWin", "click LanguageSelectedWin/Go_LanguageSelected/Btn_Close",
                "wait-window CopyRightWin", "click CopyRightWin/Go_UserAgreement/Btn_Agree",
                "wait-window AnnouncementWin", "click AnnouncementWin/Go_Announcement/Btn_Confirm",
                "wait-window LoginWin", "type LoginWin/Go_Main/Go_Account/Ipf_Account skip{run}", "type LoginWin/Go_Main/Go_Psw/Ipf_Psw pw",
                "click LoginWin/Go_Main/Btn_Login", "wait-window ServerShowWin", "click ServerShowWin/Btn_StartGame",
                "wait-window NoviceChargenWin", "click NoviceChargenWin/Go_NoviceChargen/Go_PlayerName/Btn_Random", "wait-seconds 1",
                "click NoviceChargenWin/Go_NoviceChargen/Btn_Confirm", "wait-window MainWin", "wait-window ResourceWin", "wait-seconds 2",
                "touch 0.9 0.9 16", "expect-shown " + SkipBox + "/Txt_Content",
                "click " + SkipBox + "/Go_ButtonGrid/Btn_Ensure", "wait-seconds 2",
                "click " + Building + "1_ClickProcessor", "wait-window BuildingViewWin", "expect-text Administration Hall",
                "click BuildingViewWin/Go_Return/Btn_Return", "wait-window MainWin", "wait-seconds 2",
                "click " + Building + "4_ClickProcessor", "wait-window BuildingViewWin", "expect-text Life Spring",
                "click BuildingViewWin/Go_Return/Btn_Return", "wait-window MainWin", "wait-seconds 2",
                "click MainWin/Go_MainQuestIntro", "wait-window StageInfoWin", "click StageInfoWin/Go_StageInfo/Btn_Start",
                "wait-window TeamEditWin", "click TeamEditWin/Go_List/Go_ScrollList/Go_HeroList/Go_TeamChangeHeroInfo_0",
                "click TeamEditWin/Btn_Start", "wait-window BattleWin", "wait-seconds 2", "click BattleWin/Btn_AutoFight",
                "wait-window BattleSettlementWin", "wait-seconds 1", "click BattleSettlementWin/Go_BtnList/Btn_Quit",
                "wait-window MainWin", "wait-window ResourceWin", "wait-seconds 2",
                "click MainWin/Go_ConvertButton/Btn_ToAirShip", "wait-seconds 2",
                "click " + Building + "2_ClickProcessor", "wait-window LuckDrawWin"));

            ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            start.ArgumentList.Add("DataFolder=" + Path.Combine(folder, "data"));
            start.ArgumentList.Add("Steps=" + steps);
            start.ArgumentList.Add("Server.StartBuildings=1,1;2,1;4,1");
            start.ArgumentList.Add("Server.StartEnergy=20");
            start.ArgumentList.Add("WaitFrames=3000");
            string text;
            using (Process player = Process.Start(start))
            {
                global::System.Threading.Tasks.Task<string> errors = player.StandardError.ReadToEndAsync();
                text = player.StandardOutput.ReadToEnd();
                Assert.True(player.WaitForExit(400000), text);
                Assert.True(player.ExitCode == 0, text + errors.Result);
                text += errors.Result;
            }
            string players = File.ReadAllText(Path.Combine(folder, "data", "server", "players.json"));
            try { Directory.Delete(folder, true); } catch (IOException) { }

            // The box's own text, then every guide step saved on the server: steps 0..97 (bits
            // of the first 12 bytes and two of the 13th) beside the client's version stamp.
            Assert.DoesNotContain("GuideSkipAll的内容", text);
            Assert.Contains("指引进度保存成功", text);
            using (JsonDocument doc = JsonDocument.Parse(players))
            {
                byte[] guide = doc.RootElement.GetProperty("Accounts").EnumerateArray()
                    .SelectMany(a => a.GetProperty("Roles").EnumerateArray())
                    .Single().GetProperty("Guide").EnumerateArray().Select(b => b.GetByte()).ToArray();
                Assert.All(guide.Take(12), b => Assert.Equal(255, b));
                Assert.Equal(3, guide[12]);
            }
            // The guide that was open before the skip does not open again.
            string afterSkip = text.Substring(text.IndexOf("> click " + SkipBox, StringComparison.Ordinal));
            Assert.DoesNotContain("指引 FightToLevel1 开启", afterSkip);
        }
    }
}
