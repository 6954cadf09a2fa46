using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.UGC
{
    /// <summary>
    /// A raid through the Player (a process of its own, as on a device): one role is made, so its
    /// castle stands on the next role's world map; the next role taps it, takes its monster card
    /// into the attack, starts the raid, and in the UGC battle sends the card's monster, which
    /// walks to the defending castle and brings it down: the battle reports the win
    /// (UgcAttackBaseIslandWin) and the victory window opens. Before the card, the hero's global
    /// skill button is tapped: the skill is cast and its cooldown shows.
    /// </summary>
    [Collection("Engine")]
    public class UgcRaidPlayerTests
    {
        private static string Run(string _folder, string _name, params string[] _steps)
        {
            string steps = Path.Combine(_folder, _name + ".txt");
            File.WriteAllText(steps, string.Join("\n",
                "wait-window LanguageSelectedWin", "click LanguageSelectedWin/Go_LanguageSelected/Btn_Close",
                "wait-window CopyRightWin", "click CopyRightWin/Go_UserAgreement/Btn_Agree",
                "wait-window AnnouncementWin", "click AnnouncementWin/Go_Announcement/Btn_Confirm",
                "wait-window LoginWin", "type LoginWin/Go_Main/Go_Account/Ipf_Account " + _name + "{run}", "type LoginWin/Go_Main/Go_Psw/Ipf_Psw pw",
                "click LoginWin/Go_Main/Btn_Login", "wait-window ServerShowWin", "click ServerShowWin/Btn_StartGame",
                "wait-window NoviceChargenWin", "click NoviceChargenWin/Go_NoviceChargen/Go_PlayerName/Btn_Random", "wait-seconds 1",
                "click NoviceChargenWin/Go_NoviceChargen/Btn_Confirm", "wait-window MainWin", "wait-window ResourceWin", "wait-seconds 1")
                + "\n" + string.Join("\n", _steps));
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            start.ArgumentList.Add("DataFolder=" + Path.Combine(_folder, "data"));
            start.ArgumentList.Add("Steps=" + steps);
            start.ArgumentList.Add("Server.StartPetroleum=1000");
            start.ArgumentList.Add("WaitFrames=3000");
            using (Process player = Process.Start(start))
            {
                global::System.Threading.Tasks.Task<string> errors = player.StandardError.ReadToEndAsync();
                string text = player.StandardOutput.ReadToEnd();
                Assert.True(player.WaitForExit(400000), text);
                Assert.True(player.ExitCode == 0, text + errors.Result);
                // The servers' log lines (the requests they are asked) may go to either stream.
                return text + errors.Result;
            }
        }

        [Fact]
        public void ARaidSendsAMonsterThatBringsTheCastleDown()
        {
            string folder = Path.Combine(Path.GetTempPath(), "NetClientUgcRaidTest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Run(folder, "keeper");
            string text = Run(folder, "raider",
                "click MainWin/Go_ConvertButton/Btn_ToWord", "wait-seconds 3",
                "click UgcBase_1_UgcBaseIsland_nameBubble/button", "wait-window UGCAttackDeployWin",
                "click UGCAttackDeployWin/Go_UGCAttack/Go_CardCandidate/Go_Card/Go_Monster_0",
                "click UGCAttackDeployWin/Go_UGCAttack/Go_BtnList/Btn_Rob", "wait-window TeamEditWin",
                "click TeamEditWin/Go_List/Go_ScrollList/Go_HeroList/Go_TeamChangeHeroInfo_0",
                "click TeamEditWin/Btn_Start", "wait-window UGCBattleWin", "wait-seconds 2",
                "click UGCBattleWin/Go_GlobalSkill/Btn_GlobalSkill_0", "wait-seconds 1",
                "click UGCBattleWin/Go_PlayerCard/Go_UGCBattleCard_0",
                "wait-window UGCBattleVictoryWin");
            try { Directory.Delete(folder, true); } catch (IOException) { }

            Assert.Contains("asks UgcAttackBaseIsland\n", text.Replace("\r", string.Empty));
            Assert.Contains("asks UgcAttackBaseIslandWin", text);
            Assert.DoesNotContain("asks UgcAttackBaseIslandLose", text);
            Assert.Contains("open windows: BattleWin, UGCBattleWin, UGCBattleVictoryWin", text);
            // The hero's global skill (its 3 energy of the 5 the raid starts with) is cast and waits
            // its 10 s: the button shows the seconds left.
            Assert.Contains("Go_GlobalSkill/Btn_GlobalSkill_0/Txt_CountDown: 9", text);
            Assert.DoesNotContain("at UGCModuleGlobalSkillManager.CastUGCGlobalSkill", text);
        }
    }
}
