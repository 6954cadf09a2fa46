using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.UGC
{
    /// <summary>
    /// The castle editor's path through the Player (a process of its own, as on a device): a new
    /// role opens the editor (UGCTileEditWin) from its castle, presses on the attack start point and
    /// drags the finger over three cells, which the editor adds to the path while Input reports the
    /// finger down; a trap goes on the drawn path, the form is saved (UgcSetDefendTrapForm), and
    /// after signing out and in again the editor shows the path and the trap from the server.
    /// </summary>
    [Collection("Engine")]
    public class UgcPathPlayerTests
    {
        private const string Grid = "UGCTileEditWin/UGCEditGround/gridContainer/";

        [Fact]
        public void ADrawnPathTakesATrapThatIsSavedAndShownAgain()
        {
            string folder = Path.Combine(Path.GetTempPath(), "NetClientUgcPathTest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string steps = Path.Combine(folder, "steps.txt");
            string openEditor = string.Join("\n", "click UgcBase_0/button", "wait-window UGCCastleEntranceWin",
                "click UGCCastleEntranceWin/Go_UGCCastleEntrance/Btn_Trap", "wait-window UGCTileEditWin");
            File.WriteAllText(steps, string.Join("\n",
                "wait-window LanguageSelectedWin", "click LanguageSelectedWin/Go_LanguageSelected/Btn_Close",
                "wait-window CopyRightWin", "click CopyRightWin/Go_UserAgreement/Btn_Agree",
                "wait-window AnnouncementWin", "click AnnouncementWin/Go_Announcement/Btn_Confirm",
                "wait-window LoginWin", "type LoginWin/Go_Main/Go_Account/Ipf_Account path{run}", "type LoginWin/Go_Main/Go_Psw/Ipf_Psw pw",
                "click LoginWin/Go_Main/Btn_Login", "wait-window ServerShowWin", "click ServerShowWin/Btn_StartGame",
                "wait-window NoviceChargenWin", "click NoviceChargenWin/Go_NoviceChargen/Go_PlayerName/Btn_Random", "wait-seconds 1",
                "click NoviceChargenWin/Go_NoviceChargen/Btn_Confirm", "wait-window MainWin", "wait-window ResourceWin", "wait-seconds 2",
                "click MainWin/Go_ConvertButton/Btn_ToWord", "wait-seconds 3", openEditor, "expect-text 1/20", "wait-seconds 1",
                "drag " + Grid + "AttackStartPoint " + Grid + "Grid_16 " + Grid + "Grid_27 " + Grid + "Grid_38", "expect-text 4/20",
                "click UGCTileEditWin/Go_BtnOperate/Btn_Build", "click UGCTileEditWin/Go_Win/Go_TileCandidate/Go_TileList/Go_Tile_0",
                "click " + Grid + "Grid_16", "expect-text 1/2",
                "click UGCTileEditWin/Go_Return/Btn_Return", "wait-closed UGCTileEditWin", "wait-seconds 2",
                "click MainWin/Go_TeamInfo/Btn_HeadIcon", "wait-window CharacterInfoWin", "click CharacterInfoWin/Btn_Quit",
                "wait-window ConfirmCancelWin", "click ConfirmCancelWin/Go_MessageBox/Go_ButtonGrid/Btn_Ensure",
                "wait-window AnnouncementWin", "click AnnouncementWin/Go_Announcement/Btn_Confirm",
                "wait-window ServerShowWin", "click ServerShowWin/Btn_StartGame", "wait-window MainWin", "wait-window ResourceWin",
                "wait-seconds 3", openEditor, "wait-seconds 1"));

            ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            start.ArgumentList.Add("DataFolder=" + Path.Combine(folder, "data"));
            start.ArgumentList.Add("Steps=" + steps);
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
            try { Directory.Delete(folder, true); } catch (IOException) { }

            Assert.DoesNotContain("That cannot be placed there.", text);
            Assert.Contains("TipControl(Clone): Built.", text);
            Assert.Contains("asks UgcSetDefendTrapForm", text);
            // Signed in again: the editor shows the four path cells and the trap the server kept.
            string again = text.Substring(text.LastIndexOf("> click ServerShowWin/Btn_StartGame", StringComparison.Ordinal));
            Assert.Contains("asks UgcQueryCultivateAndFormInfo", again);
            Assert.Contains("UGCTileEditWin/Go_TipList/Go_TipArea/Txt_Limit: 4/20", again);
            Assert.Contains("UGCTileEditWin/Go_TipList/Go_TipTrap/Txt_Limit: 1/2", again);
        }
    }
}
