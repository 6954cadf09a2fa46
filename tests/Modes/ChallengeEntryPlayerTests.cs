using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.Modes
{
    /// <summary>
    /// The challenge entry through the Player (a process of its own, as on a device): a new role at
    /// team level 20 finds the main city's challenge button (the play modes' rows), whose list shows
    /// the server's daily counts and the duel's hours; the duel row can be entered only while the
    /// game's clock, set from the server's time at the login, is inside them. The server gives no
    /// trial runs today: the trial's tile shows 0 left and a tap gets the game's tip.
    /// </summary>
    [Collection("Engine")]
    public class ChallengeEntryPlayerTests
    {
        private const string List = "ShortCutWin/Go_QuestShortCut/Go_Mask/Go_List/";

        [Fact]
        public void ChallengeListShowsTheDaysCountsAndHoursAndAUsedUpModeTips()
        {
            string folder = Path.Combine(Path.GetTempPath(), "NetClientModesTest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string steps = Path.Combine(folder, "steps.txt");
            File.WriteAllText(steps, string.Join("\n",
                "wait-window LanguageSelectedWin", "click LanguageSelectedWin/Go_LanguageSelected/Btn_Close",
                "wait-window CopyRightWin", "click CopyRightWin/Go_UserAgreement/Btn_Agree",
                "wait-window AnnouncementWin", "click AnnouncementWin/Go_Announcement/Btn_Confirm",
                "wait-window LoginWin", "type LoginWin/Go_Main/Go_Account/Ipf_Account modes{run}", "type LoginWin/Go_Main/Go_Psw/Ipf_Psw pw",
                "click LoginWin/Go_Main/Btn_Login", "wait-window ServerShowWin", "click ServerShowWin/Btn_StartGame",
                "wait-window NoviceChargenWin", "click NoviceChargenWin/Go_NoviceChargen/Go_PlayerName/Btn_Random", "wait-seconds 1",
                "click NoviceChargenWin/Go_NoviceChargen/Btn_Confirm", "wait-window MainWin", "wait-window ResourceWin",
                "click MainWin/Go_Entrance/Btn_Challenge", "wait-window ShortCutWin",
                "expect-shown " + List + "Go_ShortcutItem5/Btn_GO",
                "click " + List + "Go_ShortcutItem2/Btn_GO", "wait-window TrialsSelectionWin",
                "click TrialsSelectionWin/Go_TrialsSelection/Go_Mask/Go_TrialsList/Go_Trials0",
                "expect-text No runs of this trial are left today."));

            // The duel is open from a minute ago for half an hour (minutes of the day; over a
            // midnight, in two parts), so a clock left at the day's start (no server time), which
            // reads the minutes the game has run, is outside it but when the hours begin in the
            // day's first minutes or span midnight.
            int now = (int)DateTime.Now.TimeOfDay.TotalMinutes;
            int from = now - 1;
            int to = now + 30;
            string hours = from < 0 ? (from + 1440) + ",1440|0," + to + ";"
                : to > 1440 ? from + ",1440|0," + (to - 1440) + ";"
                : from + "," + to + ";";
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            start.ArgumentList.Add("DataFolder=" + Path.Combine(folder, "data"));
            start.ArgumentList.Add("Steps=" + steps);
            start.ArgumentList.Add("Server.StartLevel=20");
            start.ArgumentList.Add("Server.TrialDailyRuns=0");
            start.ArgumentList.Add("Server.DuelistHours=" + hours);
            string text;
            using (Process player = Process.Start(start))
            {
                global::System.Threading.Tasks.Task<string> errors = player.StandardError.ReadToEndAsync();
                text = player.StandardOutput.ReadToEnd();
                Assert.True(player.WaitForExit(400000), text);
                Assert.True(player.ExitCode == 0, text + errors.Result);
            }
            try { Directory.Delete(folder, true); } catch (IOException) { }

            Assert.Contains(List + "Go_ShortcutItem0/Go_Title/Txt_Title: Arena", text);
            Assert.Contains(List + "Go_ShortcutItem0/Go_Time/Txt_Num: Used today: 0/5", text);
            Assert.Contains(List + "Go_ShortcutItem2/Go_Time/Txt_Num: Used today: 0/0", text);
            Assert.Contains(List + "Go_ShortcutItem5/Go_Time/Txt_Num: Open: ", text);
            Assert.Contains("TrialsSelectionWin/Go_TrialsSelection/Go_Mask/Go_TrialsList/Go_Trials0/Go_Times/Txt_Num: 0/3", text);
        }
    }
}
