using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using Xunit;

namespace Tests.Guild
{
    // The guild tests' world: the shipped config data, text tables and English text as the start loads them, the
    // logic server stand-in in-process (team level 10, 100 diamonds and 1000 gold for a new role),
    // and the game's LogicSession entering the world as one role after another (a new login: fresh
    // models, the role's snapshot through LoginMgr.OnPlayerInfo).
    public sealed class GuildWorld : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "guild-test-" + Guid.NewGuid().ToString("N"));
        readonly string savedRoot;
        readonly GameServer.Host.Ports ports;

        public GuildWorld(ShippedConfigData _data)
        {
            // The day's prayers and the week's war sign-up are counted by the wall clock.
            DayCounts.StartClearOfMidnight();
            savedRoot = UnityEngine.Engine.DataRoot;
            PlayerData.OpenConfig(_data);
            new UnityEngine.GameObject("GameBase").AddComponent<GameBase>();
            typeof(Singleton<LocalAssetMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            DebugAsset.Use_InstalAssetBundle = true;
            bool versionsRead = false;
            CoDelegator.Coroutine(ReadVersions(() => versionsRead = true));
            Assert.True(UnityEngine.Engine.RunUntil(() => versionsRead, 1000));
            Singleton<RefDataMgr>.Instance.Init();
            Assert.True(UnityEngine.Engine.RunUntil(() => Singleton<RefDataMgr>.Instance.refdata_Loaded, 1000));
            bool textRead = false;
            Singleton<RefDataMgr>.Instance.InitLanguage(true, false, () => textRead = true, null);
            Assert.True(UnityEngine.Engine.RunUntil(() => textRead, 1000));
            ports = GameServer.Host.Start(new GameServer.Settings { DataFolder = folder, StartLevel = 10, StartDiamond = 100, StartGold = 1000 });
        }

        public void Dispose()
        {
            LogicSession.Instance.Destroy();
            GameServer.Host.Stop();
            PlayerData.Stop();
            // The player leaves: its guild goes with it (a hero's properties count guild skills only in a guild).
            Singleton<CharacterMgr>.Instance.UnInit();
            Singleton<ItemManager>.Instance.UnInit();
            UnityEngine.Engine.DataRoot = savedRoot;
            Directory.Delete(folder, true);
        }

        static System.Collections.IEnumerator ReadVersions(Action _done)
        {
            yield return CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
            _done();
        }

        public static T Model<T>() where T : class
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<T>();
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

        // Sends a request through a model and waits for its callback; gives what the callback got.
        public static bool Ask(Action<Action<bool>> _request)
        {
            bool? ok = null;
            _request(x => ok = x);
            Pump(() => ok.HasValue);
            return ok.Value;
        }

        // The account's role enters the world, made first when the account is new (hero 111).
        public void Enter(string _account)
        {
            // A new login: the player's managers and models start again.
            typeof(Singleton<ItemManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
            Singleton<ItemManager>.Instance.Initialize();
            Singleton<GameGuideManager>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();
            bool created = false;
            Login(true, roles =>
            {
                if (roles.Count > 0)
                {
                    created = true;
                    return;
                }
                LogicSession.Instance.Send_CreatePlayerRole(11, 1, _account, 111, (s, r) => created = r.InCode == InCodes.PlayerRoleBriefInfo);
            }, _account);
            Pump(() => created);
            Login(false, null, _account);
            Pump(() => inWorld);
        }

        private bool inWorld;

        void Login(bool _isNewLogin, Action<List<PlayerRoleBriefInfo>> _onRoles, string _account)
        {
            LogicSession.Instance.Destroy();
            // EnterWorld answered: the session's built event, which the game's bizes listen to.
            inWorld = false;
            LogicSession.Instance.RegSessionBuiltEvent(() => inWorld = true);
            LogicSession.Instance.Build("127.0.0.1", ports.Logic.ToString(), () =>
            {
                LogicSession.Instance.AccLogin(_isNewLogin, 1, _account, "pw", string.Empty, LoginType.Tourist, _onRoles);
            });
        }
    }
}
