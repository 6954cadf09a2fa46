using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using Xunit;

namespace Tests.Social
{
    // The game logged in to the logic server stand-in (in-process, on loopback) as the start joins
    // it: the player's managers and models over the shipped config and English text, LogicSession's
    // AccLogin, BindClient and EnterWorld, whose snapshot LoginMgr.OnPlayerInfo hands to the models.
    // The roles are made in the server's player data first: the game plays Anna; Bob, another
    // stored role, is the other player, on a connection of his own when a job needs him online.
    public sealed class SocialSession : IDisposable
    {
        /// <summary>
        /// A unique temp folder for each session, so server data from one test never reaches
        /// another; Dispose deletes it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "social-test-" + Guid.NewGuid().ToString("N"));
        public readonly GameServer.Host.Ports Ports;
        public readonly uint AnnaId;
        public readonly uint BobId;

        public SocialSession(ShippedConfigData _data, Action<GameServer.PlayerStore.Role, GameServer.PlayerStore.Role> _roles = null)
        {
            Directory.CreateDirectory(folder);
            GameServer.Settings settings = new GameServer.Settings { DataFolder = folder, StartGold = 1000, StartDiamond = 100, StartEnergy = 60 };
            GameServer.PlayerStore store = new GameServer.PlayerStore(folder);
            GameServer.PlayerStore.Role anna = store.CreateRole(store.CreateAccount("anna", "pw"), settings.ServerId, "Anna", 11, 1, 111, settings);
            GameServer.PlayerStore.Role bob = store.CreateRole(store.CreateAccount("bob", "pw"), settings.ServerId, "Bob", 11, 1, 120, settings);
            AnnaId = anna.PlayerId;
            BobId = bob.PlayerId;
            // The callback edits the roles before store.Save and before the host starts on the
            // folder, so the server starts with those edits.
            if (_roles != null)
            {
                _roles(anna, bob);
            }
            store.Save();
            Ports = GameServer.Host.Start(settings);

            PlayerData.OpenConfig(_data);
            // Set before the table load, so a general row with the same key replaces it.
            Singleton<RefDataMgr>.Instance.general["BossRewardFixEventTime"] = new RefGeneral { Key = "BossRewardFixEventTime", Value = "[54,60]" };
            foreach (string table in new[] { "general", "language_EN" })
            {
                string[] lines = _data.TextTable(table).Split('\n');
                // Each table's first three lines are skipped, so data starts on the fourth; lines
                // with fewer than two tab cells, such as a trailing empty line, are dropped, and a
                // later row with the same key overwrites an earlier one.
                for (int i = 3; i < lines.Length; i++)
                {
                    string[] cells = lines[i].TrimEnd('\r').Split('\t');
                    if (cells.Length < 2) continue;
                    if (table == "general") Singleton<RefDataMgr>.Instance.general[cells[0]] = new RefGeneral { Key = cells[0], Value = cells[1] };
                    else Singleton<RefDataMgr>.Instance.language[cells[0]] = cells[1];
                }
            }
            // The items the hero arrays' red point checks at each item change (none here).
            Singleton<RefDataMgr>.Instance.general["ArrayCheckItem"] = new RefGeneral { Key = "ArrayCheckItem", Value = "0" };
            Singleton<GeneralDefine>.Instance.Init();
            // The main city's camera, whose input the full-screen windows turn off.
            new UnityEngine.GameObject("HomeCameraMgr").AddComponent<HomeCameraMgr>();
            UnityEngine.GameObject game = new UnityEngine.GameObject("CatGame");
            game.AddComponent<CatGame>().enabled = false;
            UnityEngine.Engine.AddPrefabRule("Win_*=*Win");
            DebugAsset.Use_localUIAssets = true;
            Singleton<UIWindowController>.Instance.Init();
            // Clears ItemManager's static instance so that Instance below builds a new manager
            // rather than reusing one an earlier session set up.
            typeof(Singleton<ItemManager>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
            Singleton<ItemManager>.Instance.Initialize();
            Singleton<GameGuideManager>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();

            // Cleared so that the wait below passes only once this login sets the name to "Anna",
            // not on a value left from an earlier session.
            Singleton<CharacterMgr>.Instance.TeamName.Value = string.Empty;
            LogicSession session = LogicSession.Instance;
            // Destroy before Build drops any connection an earlier test left on the shared
            // LogicSession.
            session.Destroy();
            session.Build("127.0.0.1", Ports.Logic.ToString(), () =>
            {
                session.AccLogin(false, 1, "anna", "pw", string.Empty, LoginType.None, null);
            });
            // Fails the constructor with "timed out" if the login chain has not finished within
            // Pump's limit.
            Pump(() => Singleton<CharacterMgr>.Instance.TeamName.Value == "Anna" && LogicSession.Instance.IsBuilt);
        }

        // Runs the session and the engine loop until _done, as the game's frames do.
        public static void Pump(Func<bool> _done)
        {
            // Loops at most 15 seconds, ticking the session and the engine with a 2 ms sleep
            // between passes.
            DateTime start = DateTime.Now;
            while (!_done() && (DateTime.Now - start).TotalSeconds < 15)
            {
                LogicSession.Instance.OnFrameUpdate();
                UnityEngine.Engine.Tick();
                Thread.Sleep(2);
            }
            // Checks _done once more, so a condition met on the last pass still succeeds, while a
            // real timeout fails the test.
            Assert.True(_done(), "timed out");
        }

        // A role as the server keeps it now (the stand-in saves its data after each change).
        public GameServer.PlayerStore.Role ServerRole(string _name)
        {
            // Loads a new PlayerStore from the folder, so it sees what the server last saved; Find
            // gives null when no role has that name.
            return new GameServer.PlayerStore(folder).AllRoles("1").Find(r => r.Name == _name);
        }

        public void Dispose()
        {
            LogicSession.Instance.Destroy();
            DebugAsset.Use_localUIAssets = false;
            Singleton<UIWindowController>.Instance.ClearAll();
            PlayerData.Stop();
            Singleton<ItemManager>.Instance.UnInit();
            Singleton<CurrencyMgr>.Instance.UnInit();
            // The client session is destroyed before the host stops, and the folder is deleted
            // only after both.
            GameServer.Host.Stop();
            // A delete that fails with an IOException is ignored so that it cannot fail the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        // Another player's client on a connection of its own: the server's framing and key
        // exchange (GameServer.Packet), the game's message classes, the login into the world.
        public sealed class OtherPlayer : IDisposable
        {
            private readonly TcpClient client;
            private readonly NetworkStream stream;
            /// <summary>
            /// Filled by the reader thread and drained by Next.
            /// </summary>
            private readonly BlockingCollection<GameServer.Packet> received = new BlockingCollection<GameServer.Packet>();
            private byte[] sendKey = new byte[GameServer.LogicConnection.KeyLength];
            private byte[] recvKey = new byte[GameServer.LogicConnection.KeyLength];
            private uint sid;

            public OtherPlayer(int _port, string _account)
            {
                client = new TcpClient("127.0.0.1", _port);
                stream = client.GetStream();
                // The server's first packet carries the session key; it is read before either key
                // field is set from it.
                GameServer.Packet key = GameServer.Packet.Read(stream, recvKey);
                recvKey = key.Body;
                // This echo is encrypted with sendKey as the field starts, because sendKey takes
                // the server's key only on the next line.
                Write(new GameServer.Packet { Code = 0, WireType = GameServer.Packet.WireNotify, Body = key.Body });
                sendKey = key.Body;
                // A background reader queues every packet until Read returns null or throws, which
                // happens once Dispose closes the socket.
                new Thread(() =>
                {
                    try
                    {
                        GameServer.Packet p;
                        while ((p = GameServer.Packet.Read(stream, recvKey)) != null) received.Add(p);
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
                // AccLogin's answer supplies the login string that BindClient needs; EnterWorld
                // must answer with MyPlayerInfo2 or the constructor fails.
                AccLoginOk ok = GameServer.LogicConnection.Unpack<AccLoginOk>(Request(OutCodes.AccLogin, new AccLogin { _sg_id = 1, _acc_name = _account, _password = "pw", _extra = string.Empty }));
                Request(OutCodes.BindClient, new BindClient { _acc_name = _account, _login_str = ok._lok._login_str });
                Assert.Equal((uint)InCodes.MyPlayerInfo2, Request(OutCodes.EnterWorld, new EnterWorld { _login_ip = string.Empty, _login_mac = string.Empty, _adfrom = string.Empty, _adfrom2 = string.Empty, _platform = string.Empty }).Code);
            }

            private void Write(GameServer.Packet _p)
            {
                byte[] bytes = _p.Encode();
                // Every outgoing byte is XORed with the send key before it goes on the stream.
                GameServer.Packet.Xor(bytes, 0, bytes.Length, sendKey, 0);
                stream.Write(bytes, 0, bytes.Length);
            }

            // Sends a request and waits for its answer (notifies on the way are kept).
            public GameServer.Packet Request(OutCodes _code, IProtoBody _body)
            {
                // Pre-increment, so the first request carries sid 1 and each answer is matched to
                // its own request.
                uint mine = ++sid;
                Write(new GameServer.Packet { Code = (uint)_code, Sid = mine, WireType = GameServer.Packet.WireRequest, Dest = EncType.RSA, Body = GameServer.LogicConnection.Pack(_body) });
                return Next(p => p.WireType == GameServer.Packet.WireResponse && p.Sid == mine);
            }

            public GameServer.Packet Notify(InCodes _code)
            {
                return Next(p => p.WireType == GameServer.Packet.WireNotify && p.Code == (uint)_code);
            }

            /// <summary>
            /// Packets taken while waiting for something else, kept for later Request or Notify
            /// calls.
            /// </summary>
            private readonly System.Collections.Generic.List<GameServer.Packet> kept = new System.Collections.Generic.List<GameServer.Packet>();

            /// <summary>
            /// Looks in kept first, then takes from the queue in 100 ms waits for up to 15 seconds,
            /// setting aside whatever doesn't match.
            /// </summary>
            private GameServer.Packet Next(Func<GameServer.Packet, bool> _match)
            {
                GameServer.Packet found = kept.Find(p => _match(p));
                DateTime start = DateTime.Now;
                while (found == null && (DateTime.Now - start).TotalSeconds < 15)
                {
                    GameServer.Packet p;
                    if (!received.TryTake(out p, 100)) continue;
                    if (_match(p)) found = p;
                    else kept.Add(p);
                }
                // Fails the test when nothing matched; otherwise the match leaves kept, and Remove
                // does nothing if the match came straight from the queue.
                Assert.True(found != null, "no answer from the server");
                kept.Remove(found);
                return found;
            }

            public void Dispose()
            {
                client.Close();
            }
        }
    }
}
