using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    [Collection("Engine")]
    public class LocalSaveTests : System.IDisposable
    {
        private readonly CoreDataRoot root = new CoreDataRoot();

        public void Dispose() => root.Dispose();

        // The guide switch of the debug panel is a saved setting: the first read stores false, a
        // change is written to the prefs file at once and is there after a restart.
        [Fact]
        public void TheGuideSwitchIsSavedAcrossARestart()
        {
            Assert.False(LocalSave.HasKey("ToggleGuide"));
            Assert.False(DebugGuide.ToggleGuide);
            Assert.True(LocalSave.HasKey("ToggleGuide"));

            DebugGuide.ToggleGuide = true;
            UnityEngine.Engine.DataRoot = root.Folder; // reloads the prefs from the file

            Assert.True(DebugGuide.ToggleGuide);
            Assert.True(LocalSave.GetBool("ToggleGuide"));
        }

        // A setting never set reads as its default; a bool is any stored value other than 0.
        [Fact]
        public void SettingsReadBackWithTheirDefaults()
        {
            Assert.True(LocalSave.GetBool("NoticeSwitch_All", true));
            Assert.False(LocalSave.GetBool("Render_Debug"));
            Assert.Equal(0.5f, LocalSave.GetFloat("Music_Volumn", 0.5f));
            Assert.Equal(string.Empty, LocalSave.GetString("currentLanguageType"));

            LocalSave.SetBool("NoticeSwitch_All", false);
            LocalSave.SetInt("StarSoulMaterialSortPref", 3);
            LocalSave.SetString("currentLanguageType", "EN");

            Assert.False(LocalSave.GetBool("NoticeSwitch_All", true));
            Assert.Equal(3, LocalSave.GetInt("StarSoulMaterialSortPref"));
            Assert.Equal("EN", LocalSave.GetString("currentLanguageType"));

            PlayerPrefs.SetInt("Render_Debug", 7);
            Assert.True(LocalSave.GetBool("Render_Debug"));
            LocalSave.DeleteKey("currentLanguageType");
            Assert.False(LocalSave.HasKey("currentLanguageType"));
        }

        // Files live under the data folder: SaveFile makes missing folders, ExistFile takes a name
        // relative to the folder (the server marker files), and readFileByWWW reads plain paths too.
        [Fact]
        public void FilesAreKeptUnderTheLocalPath()
        {
            string local = LocalSave.GetLocalPath();
            Assert.EndsWith("/", local);
            Assert.False(LocalSave.ExistFile("test.server"));

            Assert.True(LocalSave.SaveFile(local + "test.server", new byte[] { 1 }));
            Assert.True(LocalSave.ExistFile("test.server"));
            Assert.True(LocalSave.SaveFile(local + "audio/ui.bank", Encoding.UTF8.GetBytes("bank")));
            Assert.Equal("bank", LocalSave.readFile(local + "audio/ui.bank"));
            Assert.Equal("bank", LocalSave.readFileByWWW(local + "audio/ui.bank"));
            Assert.Null(LocalSave.readFile(local + "missing.txt"));
            Assert.Null(LocalSave.readFileByWWW(local + "missing.txt"));

            LocalSave.DeleteFile(local + "test.server");
            LocalSave.DeleteFile(local + "test.server");
            Assert.False(LocalSave.ExistFile("test.server"));
            Assert.True(Directory.Exists(Path.Combine(Application.persistentDataPath, "audio")));
        }
    }
}
