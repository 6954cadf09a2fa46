using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using Xunit;

namespace Tests.UGC
{
    // A player of the main city and the UGC castle as the game joins it: the player's data
    // managers and models as CatGame's start makes them, over the shipped config data; the game's
    // LogicSession logs in to the logic server stand-in (in-process), and entering the world hands
    // the server's snapshot to LoginMgr.OnPlayerInfo and its notifies to the models. The server's
    // player data lives in a folder of the test's own.
    public sealed class UgcCity : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ugc-city-test-" + Guid.NewGuid().ToString("N"));
        public readonly GameServer.Settings Settings;
        private readonly string savedRoot;
        private GameServer.Host.Ports ports;

        public UgcCity(ShippedConfigData _data)
        {
            savedRoot = UnityEngine.Engine.DataRoot;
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
            typeof(Singleton<ItemManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
            Singleton<ItemManager>.Instance.Initialize();
            Singleton<GameGuideManager>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();
            Settings = new GameServer.Settings { DataFolder = Folder, StartLevel = 5, StartGold = 1000, StartDiamond = 100, StartCrystal = 500 };
        }

        public void Dispose()
        {
            LogicSession.Instance.Destroy();
            GameServer.Host.Stop();
            PlayerData.Stop();
            Singleton<ItemManager>.Instance.UnInit();
            UnityEngine.Engine.DataRoot = savedRoot;
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }

        private static System.Collections.IEnumerator ReadVersions(Action _done)
        {
            yield return CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
            _done();
        }

        public T Model<T>() where T : class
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

        private bool inWorld;

        private void Login(string _account, bool _isNewLogin, Action<List<PlayerRoleBriefInfo>> _onRoles)
        {
            LogicSession.Instance.Destroy();
            // EnterWorld answered: the session's built event, which the game's bizes listen to.
            inWorld = false;
            LogicSession.Instance.RegSessionBuiltEvent(() => inWorld = true);
            if (ports == null)
            {
                ports = GameServer.Host.Start(Settings);
            }
            LogicSession.Instance.Build("127.0.0.1", ports.Logic.ToString(), () =>
            {
                LogicSession.Instance.AccLogin(_isNewLogin, 1, _account, "pw", string.Empty, LoginType.Tourist, _onRoles);
            });
        }

        // A new account creates its role (hero 111).
        public void CreateRole(string _account, string _name)
        {
            bool created = false;
            Login(_account, true, roles =>
            {
                LogicSession.Instance.Send_CreatePlayerRole(11, 1, _name, 111, (s, r) => created = r.InCode == InCodes.PlayerRoleBriefInfo);
            });
            Pump(() => created);
            LogicSession.Instance.Destroy();
        }

        // The account's role enters the world (a login the player did not start: the session goes
        // on into the world, and no stage loads).
        public void Enter(string _account)
        {
            Login(_account, false, null);
            Pump(() => inWorld);
            // The notifies that follow the snapshot.
            DateTime until = DateTime.Now.AddMilliseconds(300);
            Pump(() => DateTime.Now > until);
        }

        // The server's data of the account's role, changed by _change while the servers are stopped.
        public void ChangeStored(string _account, Action<GameServer.PlayerStore.Role> _change)
        {
            LogicSession.Instance.Destroy();
            GameServer.Host.Stop();
            ports = null;
            GameServer.PlayerStore store = new GameServer.PlayerStore(Folder);
            _change(store.FindAccount(_account).Roles[0]);
            store.Save();
        }

        // Sends a request as the game's senders do and waits for its reply.
        public static ProtoRecv Ask(OutCodes _code, IProtoBody _body)
        {
            ProtoRecv reply = null;
            LogicSession.Instance.Send(new ProtoSend(_code, MessageType.Request, Proto.dest_z, _body, true), (s, r) => reply = r, false);
            Pump(() => reply != null);
            return reply;
        }
    }
}
