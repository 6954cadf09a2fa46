using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.SystemArea
{
    /// <summary>
    /// The settings, language, guide, Lua and debug-switch paths through the Player (a process of
    /// its own, as on a device): a new role in the main city opens the character window and its
    /// VIP entry (a Lua panel), the settings (quality, volumes, push switches, support link, a
    /// setting that cannot change), reopens them, switches to the second language, comes back to
    /// the login in that language and enters the world again. The debug switch that closes the
    /// client version check is set, and the back end asks for a forced update: the start goes on.
    /// </summary>
    [Collection("Engine")]
    public class SystemPlayerTests
    {
        private const string Layout = "SystemSettingWin/Go_TeamIconChange/Go_ScrollRect/Go_Layout";
        // The push switches of the energy-full reminder (Refnotification 2) and the arena reward's (8).
        private const string EnergyFull = Layout + "/Go_Notify/Go_NotifyList/Go_Notify1/Go_Setting";
        private const string ArenaReward = Layout + "/Go_Notify/Go_NotifyList/Go_Notify7/Go_Setting";

        [Fact]
        public void SettingsLanguageGuideLuaAndDebugSwitchesGoThroughThePlayer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "NetClientSystemTest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string steps = Path.Combine(folder, "steps.txt");
            File.WriteAllText(steps, string.Join("\n",
                "wait-window LanguageSelectedWin", "click LanguageSelectedWin/Go_LanguageSelected/Btn_Close",
                "wait-window CopyRightWin", "click CopyRightWin/Go_UserAgreement/Btn_Agree",
                "wait-window AnnouncementWin", "click AnnouncementWin/Go_Announcement/Btn_Confirm",
                "wait-window LoginWin", "type LoginWin/Go_Main/Go_Account/Ipf_Account sys{run}", "type LoginWin/Go_Main/Go_Psw/Ipf_Psw pw",
                "click LoginWin/Go_Main/Btn_Login", "wait-window ServerShowWin", "click ServerShowWin/Btn_StartGame",
                "wait-window NoviceChargenWin", "click NoviceChargenWin/Go_NoviceChargen/Go_PlayerName/Btn_Random", "wait-seconds 1",
                "click NoviceChargenWin/Go_NoviceChargen/Btn_Confirm", "wait-window MainWin", "wait-window ResourceWin",
                "click MainWin/Go_TeamInfo/Btn_HeadIcon", "wait-window CharacterInfoWin", "click CharacterInfoWin/Btn_VIP",
                "click CharacterInfoWin/Btn_Setting", "wait-window SystemSettingWin",
                "click " + Layout + "/Go_Quality/Go_ToggleGroup/Tog_Quality0",
                "slide " + Layout + "/Go_Music/Pgb_Volime 0.3", "slide " + Layout + "/Go_Sound/Pgb_Volime 0.6",
                "click " + Layout + "/Go_Effect/Go_Setting/Btn_OFF", "expect-text This setting cannot be changed.",
                "click " + EnergyFull + "/Btn_OFF", "click " + EnergyFull + "/Btn_ON", "click " + ArenaReward + "/Btn_OFF",
                "click " + Layout + "/Go_Language/Btn_Support",
                "click SystemSettingWin/Go_TeamIconChange/Btn_Close", "wait-closed SystemSettingWin",
                "click CharacterInfoWin/Btn_Setting", "wait-window SystemSettingWin",
                "expect-shown " + Layout + "/Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark",
                "expect-shown " + ArenaReward + "/Btn_OFF/Img_CheckMark",
                "click " + Layout + "/Go_Language/Btn_Language", "wait-window LanguageSelectedWin",
                "click LanguageSelectedWin/Go_LanguageSelected/Go_ScrollRect/Go_Layout/Go_LanguageSelectedListItem(Clone)#2",
                "wait-window AnnouncementWin",
                "click AnnouncementWin/Go_Announcement/Btn_Confirm", "wait-window ServerShowWin", "click ServerShowWin/Btn_StartGame",
                "wait-window MainWin", "wait-window ResourceWin", "wait-seconds 3"));
            string settings = Path.Combine(folder, "settings.json");
            File.WriteAllText(settings, "{ \"Prefs\": { \"CloseClientVersionUpdate\": true, \"CompressAsset_7z\": true, \"copyAssetFinished\": true } }");

            ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            start.ArgumentList.Add(settings);
            start.ArgumentList.Add("DataFolder=" + Path.Combine(folder, "data"));
            start.ArgumentList.Add("Steps=" + steps);
            start.ArgumentList.Add("Server.ForceUpdate=true");
            start.ArgumentList.Add("Server.NewestClientVersion=V0_1_8");
            // Energy below its cap: the energy-full reminder is due when the refills have filled it,
            // a time that follows the clock (the arena reward's is a time of day, gone after 21:00).
            start.ArgumentList.Add("Server.StartEnergy=10");
            string text;
            using (Process player = Process.Start(start))
            {
                global::System.Threading.Tasks.Task<string> errors = player.StandardError.ReadToEndAsync();
                text = player.StandardOutput.ReadToEnd();
                Assert.True(player.WaitForExit(400000), text);
                Assert.True(player.ExitCode == 0, text + errors.Result);
            }
            try { Directory.Delete(folder, true); } catch (IOException) { }

            // Debug switch: no version check, so the forced update never shows.
            Assert.DoesNotContain("DownloadPromptWin", text);
            // Lua: the VIP entry's panel handed to Lua by UICommand.
            Assert.Contains("Lua: Game.OpenPanel(PrivilegeController) not called", text);
            // Settings: the tip, the support link; a push switch turned off schedules nothing, turned
            // on it schedules its reminder (the game's notice); reopened, the saved quality and the
            // switch left off are checked and the sliders read the volumes back from the sound buses.
            Assert.Contains("TipsMessageWin/AnimationLayout/TipControl(Clone): This setting cannot be changed.", text);
            Assert.DoesNotContain("推送id:2", Block(text, "> click " + EnergyFull + "/Btn_OFF"));
            Assert.Contains("推送id:2", Block(text, "> click " + EnergyFull + "/Btn_ON"));
            Assert.Contains("Application.OpenURL: http://127.0.0.1/support", text);
            string reopened = Block(text, "> expect-shown " + Layout + "/Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark");
            Assert.Contains(Layout + "/Go_Music/Pgb_Volime (slider): 0.3", reopened);
            Assert.Contains(Layout + "/Go_Sound/Pgb_Volime (slider): 0.6", reopened);
            // Language: back at the login with the second language's text (the role's hero's line).
            string login = text.Substring(text.IndexOf("Go_LanguageSelectedListItem(Clone)#2", StringComparison.Ordinal));
            Assert.Matches("AnnouncementWin/Go_Bubble/Txt_Content: (Die Welt wartet auf dich, Kommandant|Bereit, wenn du es bist|Lass uns beginnen)[.]", Block(login, "> wait-window AnnouncementWin"));
            // The second login reaches the main city's windows again, in the second language.
            string city = Block(login, "> wait-window ResourceWin");
            Assert.Contains("MainWin/Go_MainQuestIntro/Go_QuestName/Txt_Name: Erste Schritte", city);
            Assert.Contains("ResourceWin/Go_Resource/Go_Gold/Txt_Count: 1000", city);
            // Guide: the first EnterWorld saved the guide state; the second got it back and had
            // nothing to save again.
            Assert.Equal(2, Regex.Matches(text, "enters the world as").Count);
            Assert.Single(Regex.Matches(text, "asks SetGuideData"));
        }

        /// <summary>What was printed for the first step with this line, up to the next step.</summary>
        private static string Block(string _text, string _step)
        {
            int start = _text.IndexOf(_step + "\n", StringComparison.Ordinal);
            Assert.True(start >= 0, "no step " + _step);
            int end = _text.IndexOf("\n> ", start + _step.Length, StringComparison.Ordinal);
            return end < 0 ? _text.Substring(start) : _text.Substring(start, end - start);
        }
    }
}
