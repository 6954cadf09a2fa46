using System;
using System.IO;
using Xunit;

namespace Tests.SystemArea
{
    // The client version check of the start (ClientVersionMgr) against the back-end stand-in: the
    // game's request over the engine's WWW, the reply read and its box opened by the window
    // controller.
    [Collection("Engine")]
    public class ClientVersionTests : IDisposable
    {
        private readonly Tests.Core.CoreDataRoot root = new Tests.Core.CoreDataRoot();

        public ClientVersionTests()
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            DebugAsset.Use_localUIAssets = true;
            Singleton<UIWindowController>.Instance.Init();
        }

        public void Dispose()
        {
            GameServer.Host.Stop();
            Singleton<UIWindowController>.Instance.ClearAll();
            UnityEngine.Engine.Reset();
            root.Dispose();
        }

        // A refused region gets the region box and the start waits (its one button quits); a newer
        // client version with ForceUpdate gets the download prompt and the start stops there too;
        // the current version goes on.
        [Theory]
        [InlineData("100100", false, "ConfirmCancelWin", false)]
        [InlineData("true", true, "DownloadPromptWin", false)]
        [InlineData("true", false, null, true)]
        public void TheBackEndsAnswerDecidesWhetherTheStartGoesOn(string _status, bool _forceUpdate, string _window, bool _goesOn)
        {
            GameServer.Settings settings = new GameServer.Settings { DataFolder = Path.Combine(root.Folder, "server"), VersionStatus = _status };
            if (_forceUpdate)
            {
                settings.ForceUpdate = true;
                settings.NewestClientVersion = "V0_1_8";
            }
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = GameServer.Host.Start(settings).PhpUrl;
            // The pre-stage text the start has read by then (a box shows only buttons with text).
            foreach (string key in new[] { "ConfirmTitle", "QuitGame", "RegionmismatchTip", "AppUpdateTip" })
            {
                Singleton<RefDataMgr>.Instance.language[key] = key + " text";
            }

            Singleton<ClientVersionMgr>.Instance.RequestClientNewVersion();
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            for (int i = 0; i < 1000 && !(_window == null ? ClientVersionMgr.sIsUpdateSuccess : windows.IsWindowOpened(_window)); i++)
            {
                UnityEngine.Engine.Tick();
                global::System.Threading.Thread.Sleep(5);
            }

            Assert.Equal(_goesOn, ClientVersionMgr.sIsUpdateSuccess);
            Assert.True(_window == null || windows.IsWindowOpened(_window));
        }

        // A form post of values holding '&', '=', '%' and '+' reaches the back end as the same
        // fields with the same values.
        [Fact]
        public void APostedFormKeepsValuesWithFormCharacters()
        {
            GameServer.Settings settings = new GameServer.Settings { DataFolder = Path.Combine(root.Folder, "server") };
            string url = GameServer.Host.Start(settings).PhpUrl + "/Guide/index";
            global::System.Collections.Generic.Dictionary<string, string> form = new global::System.Collections.Generic.Dictionary<string, string>
            {
                { "name", "a&b=c" }, { "rate", "50%" }, { "sum", "1+1" }, { "title", "公告 1" },
            };
            bool ok = false;
            global::System.Collections.IEnumerator post = Singleton<PHPDataCommMgr>.Instance.RequestDataForHttpPost(url, form, 1, (bool _ok, string _text) => ok = _ok);
            while (post.MoveNext())
            {
                global::System.Threading.Thread.Sleep(5);
            }

            Assert.True(ok);
            string sent = GameServer.Host.Http.Telemetry[GameServer.Host.Http.Telemetry.Count - 1];
            Assert.Equal(form, global::System.Text.Json.JsonSerializer.Deserialize<global::System.Collections.Generic.Dictionary<string, string>>(sent.Substring(sent.IndexOf(' ') + 1)));
        }
    }
}
