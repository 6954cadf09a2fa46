using System.IO;
using System.Text.RegularExpressions;
using StartPlayer;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// The start as the README runs it: the Player with its own settings and steps file, the
    /// stand-in servers on loopback, a new account from the welcome window through login and role
    /// creation into the main city.
    /// </summary>
    [Collection("Engine")]
    public class StartTests
    {
        [Fact]
        public void NewAccountGoesThroughLoginAndRoleCreationIntoTheMainCity()
        {
            string dataRoot = UnityEngine.Engine.DataRoot;
            UnityEngine.Engine.Reset();
            PlayerSettings settings = PlayerSettings.FromArgs(new string[0]);
            settings.DataFolder = Path.Combine(Path.GetTempPath(), "NetClientStartTest");
            StringWriter output = new StringWriter();
            try
            {
                int result = new PlayerRun(settings, output).Run();
                string text = output.ToString();
                Assert.True(result == 0, text);

                // The empty account: the game's tip, and the account window stays (no login).
                string emptyLogin = Block(text, "> click LoginWin/Go_Main/Btn_Login");
                Assert.Contains("open windows: WelComeWin, LoginWin, TipsMessageWin", emptyLogin);
                Assert.Contains("Please enter your account.", Block(text, "> expect-text Please enter your account."));
                Assert.DoesNotContain("ServerShowWin", emptyLogin);

                // The role takes the name the server gave, and the main city shows it with its
                // level and resources.
                Match name = Regex.Match(Block(text, "> click NoviceChargenWin/Go_NoviceChargen/Btn_Confirm"), @"Ipf_Account \(input\): (\S+)");
                Assert.True(name.Success, text);
                string city = Block(text, "> wait-seconds 2");
                Assert.Contains("open windows: MainWin, ResourceWin", city);
                Assert.Contains("MainWin/Go_TeamInfo/Go_PlayerName/Txt_PlayerName: " + name.Groups[1].Value, city);
                Assert.Contains("MainWin/Go_TeamInfo/Go_PlayerLevel/Txt_PlayerLevel: 1", city);
                Assert.Contains("ResourceWin/Go_Resource/Go_Gold/Txt_Count: 1000", city);
            }
            finally
            {
                UnityEngine.Engine.Reset();
                UnityEngine.Engine.DataRoot = dataRoot;
            }
        }

        /// <summary>What the Player printed for the first step with this line, up to the next step.</summary>
        private static string Block(string _text, string _step)
        {
            int start = _text.IndexOf(_step + "\n", System.StringComparison.Ordinal);
            Assert.True(start >= 0, "no step " + _step);
            int end = _text.IndexOf("\n> ", start + _step.Length, System.StringComparison.Ordinal);
            return end < 0 ? _text.Substring(start) : _text.Substring(start, end - start);
        }
    }
}
