using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NetClient;
using Xunit;

namespace Tests.Server
{
    // The logic server stand-in, spoken to through the game's own connection classes
    // (ProtoControler with its key exchange and XOR, ProtoSend.Pack) and message classes.
    // LogicSession itself is not in the build yet; once it is, the login test belongs on it.
    [Collection("Server")]
    public class LogicServerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "gs-test-" + Guid.NewGuid().ToString("N"));
        private GameServer.Host.Ports ports;

        public LogicServerTests()
        {
            ports = GameServer.Host.Start(new GameServer.Settings { DataFolder = folder });
        }

        public void Dispose()
        {
            GameServer.Host.Stop();
            Directory.Delete(folder, true);
        }

        // A connection as LogicSession opens it (its dests, encryption on, no delay); messages
        // are dispatched by polling, as the session's OnFrameUpdate does.
        private sealed class Client : IDisposable
        {
            private readonly ProtoControler pc = new ProtoControler(4096, 100);
            private readonly List<ProtoRecv> received = new List<ProtoRecv>();
            private bool connected;

            public Client(int _port)
            {
                pc.a_SocketConnectedEvent = _ => connected = true;
                pc.a_ProtoRecvEvent = r => received.Add(r);
                pc.Connect("127.0.0.1", _port, new byte[] { Proto.dest_defaule, EncType.RSA, EncType.None }, true, true);
                Pump(() => connected);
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

            // Sends a request and returns the code of the response to it (by sid).
            public InCodes Ask(OutCodes _code, IProtoBody _body, IProtoBody _reply = null, byte _dest = EncType.RSA)
            {
                ProtoSend send = new ProtoSend(_code, MessageType.Request, _dest, _body);
                pc.Send(send.Pack(), send.Dest);
                ProtoRecv reply = null;
                Pump(() => (reply = received.Find(r => r.IsRespMsg && r.Sid == send.Sid)) != null);
                if (_reply != null)
                {
                    reply.UnPack(_reply);
                }
                return reply.InCode;
            }

            public List<InCodes> Notifies()
            {
                return received.FindAll(r => r.IsNotifyMsg).ConvertAll(r => r.InCode);
            }

            public void Dispose() { pc.Disconnect(); }
        }

        private static InCodes Login(Client _c, string _account, string _password, PlayerRoleList _roles)
        {
            string loginStr;
            return Login(_c, _account, _password, _roles, out loginStr);
        }

        private static InCodes Login(Client _c, string _account, string _password, PlayerRoleList _roles, out string _loginStr)
        {
            AccLoginOk ok = new AccLoginOk();
            InCodes code = _c.Ask(OutCodes.AccLogin, new AccLogin { _sg_id = 1, _acc_name = _account, _password = _password, _extra = string.Empty }, ok);
            _loginStr = ok._lok._login_str;
            if (code != InCodes.AccLoginOk) return code;
            return _c.Ask(OutCodes.BindClient, new BindClient { _acc_name = _account, _login_str = _loginStr }, _roles);
        }

        // A lost connection is rebuilt with BindClient alone (LogicSession.ReLogin): the login
        // string AccLogin gave binds on a new connection, for its own account only.
        [Fact]
        public void LoginStringBindsAgainOnANewConnection()
        {
            string loginStr;
            using (Client c = new Client(ports.Logic))
            {
                Assert.Equal(InCodes.PlayerRoleList, Login(c, "again", "pw", new PlayerRoleList(), out loginStr));
                Assert.Equal(InCodes.PlayerRoleBriefInfo, c.Ask(OutCodes.CreatePlayerRole, new CreatePlayerRole { _name = "Again", _hero_id = 129 }));
            }
            using (Client c = new Client(ports.Logic))
            {
                Assert.Equal(InCodes.OpNg, c.Ask(OutCodes.BindClient, new BindClient { _acc_name = "other", _login_str = loginStr }));
                PlayerRoleList roles = new PlayerRoleList();
                Assert.Equal(InCodes.PlayerRoleList, c.Ask(OutCodes.BindClient, new BindClient { _acc_name = "again", _login_str = loginStr }, roles));
                Assert.Equal("Again", Assert.Single(roles._roles)._name);
                Assert.Equal(InCodes.MyPlayerInfo2, c.Ask(OutCodes.EnterWorld, new EnterWorld()));
            }
        }

        // A new account: key exchange, AccLogin, BindClient with no role (so the client goes to role
        // creation), a name from the server, the role, EnterWorld with the role's snapshot and the
        // level and currency notifies after it.
        [Fact]
        public void NewAccountCreatesItsRoleAndEntersTheWorld()
        {
            using (Client c = new Client(ports.Logic))
            {
                PlayerRoleList roles = new PlayerRoleList();
                Assert.Equal(InCodes.PlayerRoleList, Login(c, "newbie", "pw", roles));
                Assert.Empty(roles._roles);

                AllocPlayerRoleNameOk named = new AllocPlayerRoleNameOk();
                Assert.Equal(InCodes.AllocPlayerRoleNameOk, c.Ask(OutCodes.AllocPlayerRoleName, new AllocPlayerRoleName { _sex = 1 }, named, EncType.None));
                Assert.False(string.IsNullOrEmpty(named._name));

                PlayerRoleBriefInfo brief = new PlayerRoleBriefInfo();
                Assert.Equal(InCodes.PlayerRoleBriefInfo, c.Ask(OutCodes.CreatePlayerRole, new CreatePlayerRole { _class = 11, _sex = 1, _name = named._name, _hero_id = 120 }, brief));
                Assert.Equal(named._name, brief._name);
                Assert.Equal(1, brief._level);

                MyPlayerInfo2 info = new MyPlayerInfo2();
                Assert.Equal(InCodes.MyPlayerInfo2, c.Ask(OutCodes.EnterWorld, new EnterWorld { _class = 11 }, info));
                Assert.Equal(named._name, info._name);
                Assert.Equal(120, info._role_hero_id);
                Assert.Equal(120, info._hero_set[0]._hero_id);

                // What the main city asks for when it opens; the notifies after EnterWorld came
                // before these answers.
                Assert.Equal(InCodes.DailyPlayChallengeQueryOk, c.Ask(OutCodes.DailyPlayChallengeQuery, new DailyPlayChallengeQuery()));
                Assert.Equal(InCodes.TaskQueryMainLineOk, c.Ask(OutCodes.TaskQueryMainLine, new TaskQueryMainLine()));
                Assert.Contains(InCodes.UpdateTeamLevelNotify, c.Notifies());
            }
        }

        // Role names: an empty one is refused, one another role of the server has is taken; the
        // role is kept in the data file and found again after a restart; a known account needs
        // its password.
        [Fact]
        public void RoleNamesAreCheckedAndRolesAreKept()
        {
            using (Client c = new Client(ports.Logic))
            {
                Login(c, "first", "pw", new PlayerRoleList());
                Assert.Equal(InCodes.OpNg, c.Ask(OutCodes.CreatePlayerRole, new CreatePlayerRole { _name = "  ", _hero_id = 111 }));
                Assert.Equal(InCodes.PlayerRoleBriefInfo, c.Ask(OutCodes.CreatePlayerRole, new CreatePlayerRole { _name = "Hale", _hero_id = 111 }));
            }
            using (Client c = new Client(ports.Logic))
            {
                Login(c, "second", "pw", new PlayerRoleList());
                Assert.Equal(InCodes.NameAlreadyExists, c.Ask(OutCodes.CreatePlayerRole, new CreatePlayerRole { _name = "hale", _hero_id = 111 }));
            }

            GameServer.Host.Stop();
            ports = GameServer.Host.Start(new GameServer.Settings { DataFolder = folder });
            using (Client c = new Client(ports.Logic))
            {
                Assert.Equal(InCodes.OpNg, Login(c, "first", "wrong", new PlayerRoleList()));
                PlayerRoleList roles = new PlayerRoleList();
                Assert.Equal(InCodes.PlayerRoleList, Login(c, "first", "pw", roles));
                Assert.Equal("Hale", Assert.Single(roles._roles)._name);
            }
        }
    }
}
