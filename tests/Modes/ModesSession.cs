using System;
using System.IO;
using System.Reflection;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using Xunit;

namespace Tests.Modes
{
    // The game logged in to the logic server stand-in (in-process, on loopback) as the start joins
    // it: the player's managers and models over the shipped config, LogicSession's AccLogin,
    // BindClient and EnterWorld (which asks the server's time on the way), whose snapshot
    // LoginMgr.OnPlayerInfo hands to the models. The server's player data holds the player's role
    // (team level 20, hero 111) and the other roles a test names, made first.
    public sealed class ModesSession : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "modes-test-" + Guid.NewGuid().ToString("N"));
        public readonly GameServer.Host.Ports Ports;
        public readonly GameServer.Settings Settings;

        public ModesSession(ShippedConfigData _data, params string[] _others) : this(_data, (Action<GameServer.PlayerStore.Role>)null, _others)
        {
        }

        // _player: what the player's role holds before the login.
        public ModesSession(ShippedConfigData _data, Action<GameServer.PlayerStore.Role> _player, params string[] _others)
            : this(_data, (_store, _role) => _player?.Invoke(_role), _others)
        {
        }

        // _world: what the server's player data holds before the login (the player's role given).
        public ModesSession(ShippedConfigData _data, Action<GameServer.PlayerStore, GameServer.PlayerStore.Role> _world, params string[] _others)
        {
            // The day's fights and the week's guild war sign-up are counted by the wall clock.
            DayCounts.StartClearOfMidnight();
            Directory.CreateDirectory(folder);
            Settings = new GameServer.Settings { DataFolder = folder, StartLevel = 20, StartVigour = 30, StartEnergy = 60 };
            GameServer.PlayerStore store = new GameServer.PlayerStore(folder);
            foreach (string other in _others)
            {
                store.CreateRole(store.CreateAccount(other.ToLowerInvariant(), "pw"), Settings.ServerId, other, 11, 1, 111, Settings);
            }
            GameServer.PlayerStore.Role role = store.CreateRole(store.CreateAccount("challenger", "pw"), Settings.ServerId, "Challenger", 11, 1, 111, Settings);
            if (_world != null)
            {
                _world(store, role);
            }
            store.Save();
            Ports = GameServer.Host.Start(Settings);

            PlayerData.OpenConfig(_data);
            // The shipped text tables (RefGeneral, the language text), as the start loads them
            // from the installed bundles.
            new UnityEngine.GameObject("GameBase").AddComponent<GameBase>();
            typeof(Singleton<LocalAssetMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            DebugAsset.Use_InstalAssetBundle = true;
            bool versionsRead = false;
            CoDelegator.Coroutine(ReadVersions(() => versionsRead = true));
            Assert.True(UnityEngine.Engine.RunUntil(() => versionsRead, 1000));
            Singleton<RefDataMgr>.Instance.Init();
            Assert.True(UnityEngine.Engine.RunUntil(() => Singleton<RefDataMgr>.Instance.refdata_Loaded, 1000));
            Singleton<GeneralDefine>.Instance.Init();
            // Windows the replies open come from the UI prefabs (placeholders named after them,
            // holding what the start's prefab list gives); their effects are scaled by the game
            // object's screen factor.
            UnityEngine.GameObject game = new UnityEngine.GameObject("CatGame");
            game.AddComponent<CatGame>().enabled = false;
            string repo = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "Game.sln")))
            {
                repo = Path.GetDirectoryName(repo);
            }
            UnityEngine.Engine.PrefabListFile = Path.Combine(repo, "examples", "Player", "prefabs.txt");
            DebugAsset.Use_localUIAssets = true;
            Singleton<UIWindowController>.Instance.Init();
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
            Singleton<ItemManager>.Instance.Initialize();
            Singleton<GameGuideManager>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();

            Singleton<CharacterMgr>.Instance.TeamName.Value = string.Empty;
            LogicSession session = LogicSession.Instance;
            session.Destroy();
            // EnterWorld answered: the session's built event, which the game's bizes listen to.
            bool inWorld = false;
            session.RegSessionBuiltEvent(() => inWorld = true);
            session.Build("127.0.0.1", Ports.Logic.ToString(), () =>
            {
                session.AccLogin(false, 1, "challenger", "pw", string.Empty, LoginType.None, null);
            });
            Pump(() => Singleton<CharacterMgr>.Instance.TeamName.Value == "Challenger" && inWorld);
        }

        static System.Collections.IEnumerator ReadVersions(Action _done)
        {
            yield return CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
            _done();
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

        // The server's data of a role as it keeps it now (its store is saved after each change).
        public GameServer.PlayerStore.Role Stored(string _name)
        {
            GameServer.PlayerStore store = new GameServer.PlayerStore(folder);
            return store.FindAccount(_name.ToLowerInvariant()).Roles[0];
        }

        public void Dispose()
        {
            LogicSession.Instance.Destroy();
            // The arena's best rank a won fight set (CharacterMgr keeps it across logins).
            Singleton<CharacterMgr>.Instance.historyhighest.Value = 0;
            DebugAsset.Use_localUIAssets = false;
            Singleton<UIWindowController>.Instance.ClearAll();
            UnityEngine.Engine.PrefabListFile = null;
            PlayerData.Stop();
            Singleton<ItemManager>.Instance.UnInit();
            Singleton<CurrencyMgr>.Instance.UnInit();
            GameServer.Host.Stop();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
