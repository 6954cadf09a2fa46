using System;
using System.Linq;
using Tests.Config;
using Tests.Core;
using Tests.Hero;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI
{
    [Collection("Engine")]
    public class GuildLogWindowTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        public GuildLogWindowTests(ShippedConfigData _data)
        {
            PlayerData.Start(_data);
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            DebugAsset.Use_localUIAssets = true;   // windows come from the UI prefabs, not bundles
            Singleton<UIWindowController>.Instance.Init();
        }

        public void Dispose()
        {
            DebugAsset.Use_localUIAssets = false;
            Singleton<UIWindowController>.Instance.CloseWindow("GuildLogWin", false);
            Singleton<UIWindowController>.Instance.ClearAll();
            PlayerData.Stop();
            UnityEngine.Engine.Reset();
        }

        private static string[] Shown(GuildLogScrollRect _list)
        {
            return _list.infiniteItemList.Select(x => UGUITool.GetChildControl<Text>(x.gameObject, "Txt_Content").text).ToArray();
        }

        // The guild log opens by name with its biz, which reads the guild model's log lines; the
        // window's list fills its four rows with the first lines (text from the log type's row
        // and the language table). Scrolled on by two rows and a half, the two rows that left over
        // the top come back below with the next two lines.
        [Fact]
        public void TheLogWindowListsTheGuildLogAndScrolls()
        {
            HeroTableRows.Add("RefGuildLog", ("LogTypeID", 1), ("Content", "GuildLog_Join"));
            HeroTableRows.Add("RefGuildLog", ("LogTypeID", 2), ("Content", "GuildLog_Leave"));
            Singleton<RefDataMgr>.Instance.language["GuildLog_Join"] = "{0} joined";
            Singleton<RefDataMgr>.Instance.language["GuildLog_Leave"] = "{0} left";
            GuildModel guild = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            for (int i = 0; i < 8; i++)
            {
                guild.GuildLogNotify("P" + i, 1 + i % 2, 1500000000 + i);
            }

            // The window's prefab holds four rows 100 high in a list 300 high.
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            windows.PreCreateWins("GuildLogWin");
            GuildLogWin window = windows.GetWindow<GuildLogWin>("GuildLogWin");
            GuildLogScrollRect list = UGUITool.GetChildControl<GuildLogScrollRect>(window.gameObject, "Go_LogList/Go_LogScrollRect");
            list.mRectTransform.sizeDelta = new Vector2(100, 300);
            for (int i = 0; i < 4; i++)
            {
                GameObject row = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GuildLogInfinitem"));
                ((RectTransform)row.transform).sizeDelta = new Vector2(100, 100);
                row.transform.SetParent(list.content, false);
            }

            windows.OpenWindow("GuildLogWin", new GuildLogBiz());
            Assert.True(windows.IsWindowOpened("GuildLogWin"));
            Assert.Equal(new[] { "P0 joined", "P1 left", "P2 joined", "P3 left" }, Shown(list));

            list.addOffsetY = 250f;
            UnityEngine.Engine.Tick();
            Assert.Equal(new[] { "P2 joined", "P3 left", "P4 joined", "P5 left" }, Shown(list));
        }
    }
}
