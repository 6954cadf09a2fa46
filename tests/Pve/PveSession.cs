using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using Xunit;

namespace Tests.Pve
{
    // The game logged in to the logic server stand-in (in-process) with a role the test makes in
    // the server's player data first (its stage stars, runs, teams): the player's managers and
    // models over the shipped config, LogicSession's login and EnterWorld, whose snapshot
    // LoginMgr.OnPlayerInfo hands to ChapterModel and BattleTeamMgr. Windows a reply opens come
    // from the UI placeholders.
    public sealed class PveSession : IDisposable
    {
        public const string Account = "campaigner";
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "pve-test-" + Guid.NewGuid().ToString("N"));
        readonly GameServer.Settings settings;
        GameServer.Host.Ports ports;

        public PveSession(ShippedConfigData _data, Action<GameServer.PlayerStore.Role> _role)
        {
            // The stages' runs of the day are counted by the wall clock.
            DayCounts.StartClearOfMidnight();
            Directory.CreateDirectory(Folder);
            settings = new GameServer.Settings { DataFolder = Folder, StartGold = 1000, StartDiamond = 100, StartEnergy = 60 };
            GameServer.PlayerStore store = new GameServer.PlayerStore(Folder);
            GameServer.PlayerStore.Role role = store.CreateRole(store.CreateAccount(Account, "pw"), settings.ServerId, "Ranger", 11, 1, 111, settings);
            role.StageDayCheck();
            _role(role);
            store.Save();
            ports = GameServer.Host.Start(settings);

            PlayerData.OpenConfig(_data);
            // The shipped general table (sweep levels, the backpack's size...), as the start loads
            // it, and the items the hero arrays' red point checks at each item change (if it lacks
            // them).
            Dictionary<string, RefGeneral> general = Singleton<RefDataMgr>.Instance.general;
            foreach (Dictionary<string, string> row in D2TableMgr.LoadTableByText("general", _data.TextTable("general"), 2, 3).Values)
            {
                general[row["Key"]] = new RefGeneral { Key = row["Key"], Value = row["Value"] };
            }
            if (!general.ContainsKey("ArrayCheckItem"))
            {
                general["ArrayCheckItem"] = new RefGeneral { Key = "ArrayCheckItem", Value = "0" };
            }
            Singleton<GeneralDefine>.Instance.Init();
            UnityEngine.GameObject game = new UnityEngine.GameObject("CatGame");
            game.AddComponent<CatGame>().enabled = false;
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            DebugAsset.Use_localUIAssets = true;
            Singleton<UIWindowController>.Instance.Init();
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
            Singleton<ItemManager>.Instance.Initialize();
            Singleton<GameGuideManager>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();
            Login();
        }

        // Logs in again (the next login's snapshot), as the start does after a disconnect.
        public void Login()
        {
            LogicSession session = LogicSession.Instance;
            session.Destroy();
            // EnterWorld answered: the session's built event, which the game's bizes listen to.
            bool inWorld = false;
            session.RegSessionBuiltEvent(() => inWorld = true);
            session.Build("127.0.0.1", ports.Logic.ToString(), () =>
            {
                session.AccLogin(false, 1, Account, "pw", string.Empty, LoginType.None, null);
            });
            Pump(() => inWorld);
            Settle();
        }

        // The role as the server keeps it.
        public GameServer.PlayerStore.Role StoredRole()
        {
            return new GameServer.PlayerStore(Folder).FindAccount(Account).Roles[0];
        }

        // Runs the session and the engine loop until _done, as the game's frames do.
        public static void Pump(Func<bool> _done)
        {
            DateTime start = DateTime.Now;
            while (!_done() && (DateTime.Now - start).TotalSeconds < 15)
            {
                LogicSession.Instance.OnFrameUpdate();
                UnityEngine.Engine.Tick();
                Thread.Sleep(2);
            }
            Assert.True(_done(), "timed out");
        }

        // A while longer, for the notifies that follow a reply.
        public static void Settle()
        {
            DateTime start = DateTime.Now;
            while ((DateTime.Now - start).TotalMilliseconds < 200)
            {
                LogicSession.Instance.OnFrameUpdate();
                UnityEngine.Engine.Tick();
                Thread.Sleep(2);
            }
        }

        // An active text of an open window, by its path under the window.
        public static string Text(string _window, string _path)
        {
            UnityEngine.GameObject win = Singleton<UIWindowController>.Instance.GetWindowGameObject(_window);
            return win.transform.Find(_path).GetComponent<UnityEngine.UI.Text>().text;
        }

        // A tap on a button of an open window.
        public static void Click(string _window, string _path)
        {
            UnityEngine.GameObject win = Singleton<UIWindowController>.Instance.GetWindowGameObject(_window);
            win.transform.Find(_path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }

        public void Dispose()
        {
            LogicSession.Instance.Destroy();
            DebugAsset.Use_localUIAssets = false;
            Singleton<UIWindowController>.Instance.ClearAll();
            PlayerData.Stop();
            Singleton<ItemManager>.Instance.UnInit();
            Singleton<CurrencyMgr>.Instance.UnInit();
            GameServer.Host.Stop();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
