using System;
using System.IO;
using System.Linq;
using NetClient;
using Tests.Config;
using Tests.Core;
using Tests.Hero;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI
{
    // A window whose list rows are the blank children the Player's prefab list gives its prefab.
    [Collection("Engine")]
    public class WindowRowsTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        public WindowRowsTests(ShippedConfigData _data)
        {
            PlayerData.Start(_data);
            string repo = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "Game.sln")))
            {
                repo = Path.GetDirectoryName(repo);
            }
            UnityEngine.Engine.PrefabListFile = Path.Combine(repo, "examples", "Player", "prefabs.txt");
            DebugAsset.Use_localUIAssets = true;
            Singleton<UIWindowController>.Instance.Init();
        }

        public void Dispose()
        {
            DebugAsset.Use_localUIAssets = false;
            Singleton<UIWindowController>.Instance.CloseWindow("GuildLogWin", false);
            Singleton<UIWindowController>.Instance.ClearAll();
            UnityEngine.Engine.PrefabListFile = null;
            PlayerData.Stop();
            UnityEngine.Engine.Reset();
        }

        // The guild log window opens on the model's three lines, shown in the first three of the
        // six rows its prefab holds (the others hidden); a line the server pushes while it is open
        // reaches the model and fills the fourth row.
        [Fact]
        public void TheGuildLogFillsThePrefabsRowsAndAPushedLineTheNext()
        {
            HeroTableRows.Add("RefGuildLog", ("LogTypeID", 1), ("Content", "GuildLog_Join"));
            Singleton<RefDataMgr>.Instance.language["GuildLog_Join"] = "{0} joined";
            GuildModel guild = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            for (int i = 0; i < 3; i++)
            {
                guild.GuildLogNotify("P" + i, 1, 1500000000 + i);
            }

            UIWindowController windows = Singleton<UIWindowController>.Instance;
            windows.OpenWindow("GuildLogWin", new GuildLogBiz());
            Assert.True(windows.IsWindowOpened("GuildLogWin"));
            Transform rows = windows.GetWindow<GuildLogWin>("GuildLogWin").transform.Find("Go_LogList/Go_LogScrollRect/content");
            Func<string[]> shown = () => rows.Cast<Transform>().Where(r => r.gameObject.activeSelf)
                .Select(r => r.Find("Txt_Content").GetComponent<Text>().text).ToArray();
            Assert.Equal(6, rows.childCount);
            Assert.Equal(new[] { "P0 joined", "P1 joined", "P2 joined" }, shown());

            PlayerData.Push(InCodes.GuildAddLogNotify, new GuildAddLogNotify { _log_type = 1, _name = "Ann", _ts = 1500000009 });

            Assert.Equal(new[] { "P0 joined", "P1 joined", "P2 joined", "Ann joined" }, shown());
        }
    }
}
