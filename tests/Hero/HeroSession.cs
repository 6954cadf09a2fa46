using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using Xunit;

namespace Tests.Hero
{
    // A player of the game against the logic server stand-in (in-process, its data in a temp
    // folder), as the start joins them: the shipped config data and text tables, the player's data
    // managers as CatGame's start makes them, and the game's LogicSession, whose EnterWorld hands
    // the snapshot to LoginMgr.OnPlayerInfo. No window opens (no UI bundle is loaded).
    public sealed class HeroSession : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "hero-test-" + Guid.NewGuid().ToString("N"));
        public GameServer.Settings Settings;
        public GameServer.Host.Ports Ports;
        readonly string savedRoot;

        public HeroSession(ShippedConfigData _data)
        {
            savedRoot = UnityEngine.Engine.DataRoot;
            PlayerData.OpenConfig(_data);
            // The shipped text tables (RefGeneral's hero list and backpack size), as the start loads
            // them from the installed bundles.
            new UnityEngine.GameObject("GameBase").AddComponent<GameBase>();
            typeof(Singleton<LocalAssetMgr>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            DebugAsset.Use_InstalAssetBundle = true;
            bool versionsRead = false;
            CoDelegator.Coroutine(ReadVersions(() => versionsRead = true));
            Assert.True(UnityEngine.Engine.RunUntil(() => versionsRead, 1000));
            Singleton<RefDataMgr>.Instance.Init();
            Assert.True(UnityEngine.Engine.RunUntil(() => Singleton<RefDataMgr>.Instance.refdata_Loaded, 1000));
            // The player's data managers, as CatGame's start makes them (a fresh ItemManager: other
            // tests leave items in theirs).
            typeof(Singleton<ItemManager>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
            Singleton<ItemManager>.Instance.Initialize();
            Singleton<GameGuideManager>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();
            Settings = new GameServer.Settings { DataFolder = Folder, StartLevel = 10, StartGold = 1000, StartDiamond = 100 };
        }

        public void Dispose()
        {
            LogicSession.Instance.Destroy();
            GameServer.Host.Stop();
            PlayerData.Stop();
            Singleton<ItemManager>.Instance.UnInit();
            UnityEngine.Engine.DataRoot = savedRoot;
            Directory.Delete(Folder, true);
        }

        static System.Collections.IEnumerator ReadVersions(Action done)
        {
            yield return CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
            done();
        }

        public void StartServer()
        {
            Ports = GameServer.Host.Start(Settings);
        }

        private bool inWorld;

        // Runs the dispatch until the last login has entered the world.
        public void PumpInWorld()
        {
            Pump(() => inWorld);
        }

        // Runs the session's message dispatch (CatGame.Update does it each frame) until _done.
        public static void Pump(Func<bool> _done)
        {
            DateTime start = DateTime.Now;
            while (!_done() && (DateTime.Now - start).TotalSeconds < 20)
            {
                LogicSession.Instance.OnFrameUpdate();
                Thread.Sleep(5);
            }
            Assert.True(_done());
        }

        // Runs the dispatch a while longer, for the notifies that follow a reply.
        public static void Settle()
        {
            DateTime start = DateTime.Now;
            while ((DateTime.Now - start).TotalMilliseconds < 200)
            {
                LogicSession.Instance.OnFrameUpdate();
                Thread.Sleep(5);
            }
        }

        // Logs in with the game's session; _onRoles gets the account's roles (null: the session
        // enters the world with the role, as when the player did not start this login).
        public void Login(string _account, bool _isNewLogin, Action<List<PlayerRoleBriefInfo>> _onRoles)
        {
            LogicSession.Instance.Destroy();
            // EnterWorld answered: the session's built event, which the game's bizes listen to.
            inWorld = false;
            LogicSession.Instance.RegSessionBuiltEvent(() => inWorld = true);
            LogicSession.Instance.Build("127.0.0.1", Ports.Logic.ToString(), () =>
            {
                LogicSession.Instance.AccLogin(_isNewLogin, 1, _account, "pw", string.Empty, LoginType.Tourist, _onRoles);
            });
        }

        // A new account creates its role (hero 111) and enters the world with it.
        public void EnterWithNewRole(string _account, string _name)
        {
            bool created = false;
            Login(_account, true, roles =>
            {
                Assert.Empty(roles);
                LogicSession.Instance.Send_CreatePlayerRole(11, 1, _name, 111, (s, r) => created = r.InCode == InCodes.PlayerRoleBriefInfo);
            });
            Pump(() => created);
            Login(_account, false, null);
            Pump(() => inWorld);
            Settle();
        }
    }
}
