using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NetClient;
using Tests.Config;
using Tests.Core;
using UnityEngine;
using Xunit;

namespace Tests.Fight
{
    // The real-time battles' way in, from the logic server's EnterBattleFieldNotify to the fight's
    // stage: the game's models and NetBattleMgr, its FightSession against the fight server
    // stand-in, which opens a world boss fight for two players (the second a plain client of the
    // fight server beside the game).
    [Collection("Engine")]
    public class FightEntryTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "fight-test-" + Guid.NewGuid().ToString("N"));
        private readonly GameServer.Host.Ports ports;

        // What CatGame's Update does each frame for the sessions (CatGame's own start-up, which
        // goes on to the login, stays off).
        private sealed class SessionPump : MonoBehaviour
        {
            void Update()
            {
                FightSession.Instance.OnFrameUpdate();
            }
        }

        public FightEntryTests(ShippedConfigData _data)
        {
            PlayerData.Start(_data);
            Singleton<UIWindowController>.Instance.Init();
            Singleton<PlayerMgr>.Instance.Init();
            GameObject game = new GameObject("CatGame");
            game.AddComponent<CatGame>().enabled = false;
            GameObject pump = new GameObject("SessionPump");
            pump.AddComponent<SessionPump>();
            UnityEngine.Object.DontDestroyOnLoad(pump);
            ports = GameServer.Host.Start(new GameServer.Settings { DataFolder = folder });
        }

        public void Dispose()
        {
            Singleton<NetBattleMgr>.Instance.Clear();
            FightSession.Instance.Destroy();
            Singleton<UIWindowController>.Instance.ClearAll();
            PlayerData.Stop();
            GameServer.Host.Stop();
            UnityEngine.Engine.Reset();
            Directory.Delete(folder, true);
        }

        // Frames until the condition holds, for at most ten seconds: the servers answer on their
        // own threads.
        private static bool Until(Func<bool> _condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < end)
            {
                UnityEngine.Engine.Tick();
                if (_condition())
                {
                    return true;
                }
                Thread.Sleep(2);
            }
            return false;
        }

        private static GameServer.FightPlayer Player(string _name, byte _camp, ushort _heroId)
        {
            GameServer.FightPlayer player = new GameServer.FightPlayer { Name = _name, Camp = _camp, Level = 30 };
            player.Heroes.Add(new FSHero3 { _hero_id = _heroId, _level = 1, _star = 10, _hp = 10000, _hp_max = 10000, _is_leader = true });
            return player;
        }

        private GameServer.Fight OpenWorldBossFight()
        {
            List<GameServer.FightPlayer> players = new List<GameServer.FightPlayer> { Player("Me", 1, 111), Player("Other", 1, 120) };
            List<FSHero> boss = new List<FSHero> { new FSHero { _hero_id = 9001, _hp = 1000000, _hp_max = 1000000, _camp = 2 } };
            return GameServer.Host.Fight.Open(EDungeonType.WorldBoss, (ushort)EDungeonType.WorldBoss, players, boss, null);
        }

        // The second player of the fight: a client of the fight server as FightSession connects
        // (its dest, no encryption), bound to the fight with its place and token.
        internal sealed class OtherClient : IDisposable
        {
            private readonly ProtoControler pc = new ProtoControler(4096, 100);
            private readonly List<ProtoRecv> received = new List<ProtoRecv>();
            private bool connected;

            public OtherClient(int _port, GameServer.FightPlayer _player, uint _fightId)
            {
                pc.a_SocketConnectedEvent = _ => connected = true;
                pc.a_ProtoRecvEvent = r => received.Add(r);
                pc.Connect("127.0.0.1", _port, new byte[] { (byte)ServerPortId.Port_FightServer }, false, true);
                Pump(() => connected);
                Assert.Equal(InCodes.FSBindClient3Ok, Ask(OutCodes.FSBindClient3, new FSBindClient2 { _fight_id = _fightId, _token = _player.Token, _player_id = _player.PlayerId }));
            }

            private void Pump(Func<bool> _done)
            {
                for (int i = 0; i < 1000 && !_done(); i++)
                {
                    pc.DispatchMsg();
                    Thread.Sleep(5);
                }
                Assert.True(_done());
            }

            public InCodes Ask(OutCodes _code, IProtoBody _body)
            {
                ProtoSend send = new ProtoSend(_code, MessageType.Request, (byte)ServerPortId.Port_FightServer, _body);
                pc.Send(send.Pack(), send.Dest);
                ProtoRecv reply = null;
                Pump(() => (reply = received.Find(r => r.IsRespMsg && r.Sid == send.Sid)) != null);
                return reply.InCode;
            }

            // Whether a message of that code has come (the ones waiting are taken first).
            public bool Got(InCodes _code)
            {
                pc.DispatchMsg();
                return received.Exists(r => r.InCode == _code);
            }

            // How many messages of that code have come.
            public int Count(InCodes _code)
            {
                pc.DispatchMsg();
                return received.FindAll(r => r.InCode == _code).Count;
            }

            public void Dispose() { pc.Disconnect(); }
        }

        // The world boss model takes the logic server's EnterBattleFieldNotify (the fight server's
        // address, the fight, the player's place and token): NetBattleMgr's session binds, learns
        // the fight's players from the bind reply, takes the fight's clock, and once prepared the
        // game loads the fight's map as the world boss dungeon. The other player's loading progress
        // reaches its NetPlayerInfo as a notify.
        [Fact]
        public void TheWorldBossFightIsBoundTimedAndItsMapLoaded()
        {
            GameServer.Fight fight = OpenWorldBossFight();
            GameServer.FightPlayer me = fight.Players[0];
            WorldBossModel model = Singleton<PersistentMgr>.Instance.GetInterface<WorldBossModel>();
            model.JoinFightQueue();
            DungeonStage.stageData = null;
            PlayerData.Push(InCodes.EnterBattleFieldNotify, new EnterBattleFieldNotify
            {
                _fight_server_addr = "127.0.0.1",
                _fight_server_port = (ushort)ports.Fight,
                _fight_id = fight.Id,
                _token = me.Token,
                _player_id = me.PlayerId,
            });

            Assert.True(Until(() => DungeonStage.stageData != null));
            Assert.Equal((int)EDungeonType.WorldBoss, DungeonStage.stageData.Id);
            Assert.Equal(EDungeonType.WorldBoss, Singleton<DungeonMgr>.Instance.EDungeonType);
            NetPlayerInfo mine;
            Assert.True(Singleton<NetBattleMgr>.Instance.MyNetPlayers(out mine));
            Assert.Equal("Me", mine.Name);
            Assert.True(Singleton<NetBattleMgr>.Instance.DungeonDurationMs > 0);

            using (OtherClient other = new OtherClient(ports.Fight, fight.Players[1], fight.Id))
            {
                Assert.Equal(InCodes.OpOk, other.Ask(OutCodes.FSSetLoadingProgress, new FSSetLoadingProgress { _progress = 37 }));
                List<NetPlayerInfo> others;
                Assert.True(Until(() => Singleton<NetBattleMgr>.Instance.OtherNetPlayers(out others) && others.Exists(p => p.Name == "Other" && p.LoadingProgress == 37)));
            }
        }

        // A place's token that is not the fight's: the fight server refuses the bind, NetBattleMgr
        // hands the refusal to the mode's bind-failure callback, and the fight is never prepared.
        [Fact]
        public void ARefusedBindReachesTheFailureCallbackOnly()
        {
            GameServer.Fight fight = OpenWorldBossFight();
            int refused = 0;
            int prepared = 0;
            Singleton<NetBattleMgr>.Instance.Init();
            Singleton<NetBattleMgr>.Instance.EnterBattleField("127.0.0.1", (ushort)ports.Fight, fight.Id, "not-the-token", fight.Players[0].PlayerId,
                () => refused++, () => prepared++, null);

            Assert.True(Until(() => refused > 0));
            UnityEngine.Engine.Run(10);
            Assert.Equal(1, refused);
            Assert.Equal(0, prepared);
            Assert.True(Singleton<NetBattleMgr>.Instance.IsStage_Default);
        }
    }
}
