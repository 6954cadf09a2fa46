using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.Guild
{
    // The guild from the main city as the player taps it, through the Player (a process of its own)
    // with a steps file written here: a new role at team level 10 founds a guild (a name too short
    // first) and goes into the guild scene, the local stage the guild window leads to.
    [Collection("Engine")]
    public class GuildPlayerTests
    {
        [Fact]
        public void ANewRoleFoundsAGuildAndGoesIntoTheGuildScene()
        {
            string folder = Path.Combine(Path.GetTempPath(), "guild-player-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string steps = Path.Combine(folder, "steps.txt");
            File.WriteAllText(steps, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "steps.txt")) + string.Join("\n",
                "click MainWin/Go_Entrance/Btn_Guild",
                "wait-window GuildNotJoinWin",
                "click GuildNotJoinWin/Go_GuildNotJoin/Go_Btn/Btn_GuildCreate",
                "wait-window GuildCreateWin",
                "type GuildCreateWin/Go_GuildCreate/Go_GuildInfo/Go_GuildName/Ipf_Account Ab",
                "click GuildCreateWin/Go_GuildCreate/Btn_GuildCreate",
                "expect-text The guild name is too short or too long.",
                "type GuildCreateWin/Go_GuildCreate/Go_GuildInfo/Go_GuildName/Ipf_Account Falcons",
                "click GuildCreateWin/Go_GuildCreate/Btn_GuildCreate",
                "wait-window GuildBaseInfoWin",
                "expect-text Falcons",
                "click GuildNavigationWin/Btn_EnterGuildScene",
                "wait-window GuildSceneWin",
                "") + "\n");
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            start.ArgumentList.Add("DataFolder=" + Path.Combine(folder, "data"));
            start.ArgumentList.Add("Steps=" + steps);
            start.ArgumentList.Add("Server.StartLevel=10");
            string text;
            try
            {
                using (Process player = Process.Start(start))
                {
                    System.Threading.Tasks.Task<string> errors = player.StandardError.ReadToEndAsync();
                    text = player.StandardOutput.ReadToEnd();
                    Assert.True(player.WaitForExit(300000), text);
                    Assert.True(player.ExitCode == 0, text + errors.Result);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }

            // The guild founded: its name, level, exp against the level's need, the founder its
            // only member and leader, the diamonds it cost.
            string guild = text.Substring(text.IndexOf("> expect-text Falcons", StringComparison.Ordinal));
            Assert.Contains("created guild Falcons", text);
            Assert.Contains("GuildBaseInfoWin/Go_GuildInfo/Go_GuildBaseInfo/Go_Name/Txt_Name: Falcons", guild);
            Assert.Contains("GuildBaseInfoWin/Go_GuildInfo/Go_GuildBaseInfo/Go_Level/Txt_Level: 1", guild);
            Assert.Contains("GuildBaseInfoWin/Go_GuildInfo/Go_GuildBaseInfo/Go_Exp/Txt_Exp: 0/1000", guild);
            Assert.Contains("GuildBaseInfoWin/Go_GuildInfo/Go_GuildBaseInfo/Go_Number/Txt_LevelLimit: 1/20", guild);
            Assert.Contains("GuildBaseInfoWin/Go_MemberList/Go_MemberList/content/Row0/Go_Group/Txt_Job: Leader", guild);
            Assert.Contains("ResourceWin/Go_Resource/Go_Diamond/Txt_Count: 50", guild);
            // The guild scene: its stage loaded and its window open.
            Assert.Contains("Loaded level 'level_Guild'", text);
            Assert.Contains("open windows: GuildSceneWin", text.Substring(text.IndexOf("> wait-window GuildSceneWin", StringComparison.Ordinal)));
        }
    }
}
