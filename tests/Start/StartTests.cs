using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// The start as the README runs it: the Player (a process of its own, as on a device: the game
    /// keeps its state in statics) with its own settings and steps file, the stand-in servers on
    /// loopback, a new account from the welcome window through login and role creation into the
    /// main city.
    /// </summary>
    [Collection("Engine")]
    public class StartTests
    {
        [Fact]
        public void NewAccountGoesThroughLoginAndRoleCreationIntoTheMainCity()
        {
            string folder = Path.Combine(Path.GetTempPath(), "NetClientStartTest");
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            start.ArgumentList.Add("DataFolder=" + folder);
            string text;
            using (Process player = Process.Start(start))
            {
                System.Threading.Tasks.Task<string> errors = player.StandardError.ReadToEndAsync();
                text = player.StandardOutput.ReadToEnd();
                Assert.True(player.WaitForExit(300000), text);
                Assert.True(player.ExitCode == 0, text + errors.Result);
            }

            // The empty account: the game's tip, and the account window stays (no login).
            string emptyLogin = Block(text, "> click LoginWin/Go_Main/Btn_Login");
            Assert.Contains("open windows: WelComeWin, LoginWin, TipsMessageWin", emptyLogin);
            Assert.Contains("Please enter your account.", Block(text, "> expect-text Please enter your account."));
            Assert.DoesNotContain("Login/index", emptyLogin);

            // The new account signs in and creates its role with the name the server gave; the
            // main city shows it with its level and resources.
            Assert.Contains("new account player", text);
            Match name = Regex.Match(Block(text, "> click NoviceChargenWin/Go_NoviceChargen/Btn_Confirm"), @"Ipf_Account \(input\): (\S+)");
            Assert.True(name.Success, text);
            Assert.Contains("created role " + name.Groups[1].Value, text);
            string city = Block(text, "> wait-seconds 2");
            // The role's hero brings its power, which the main window shows rising (PowerChangeWin).
            Assert.Contains("open windows: MainWin, PowerChangeWin, ResourceWin", city);
            Assert.Contains("MainWin/Go_TeamInfo/Go_PlayerName/Txt_PlayerName: " + name.Groups[1].Value, city);
            Assert.Contains("MainWin/Go_TeamInfo/Go_PlayerLevel/Txt_PlayerLevel: 1", city);
            Assert.Contains("ResourceWin/Go_Resource/Go_Gold/Txt_Count: 1000", city);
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
