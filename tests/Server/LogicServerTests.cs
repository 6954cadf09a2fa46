using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using NetClient;
using Xunit;

namespace Tests.Server
{
    // The logic server stand-in, spoken to as the game's client speaks (ProtoSend.Pack's framing,
    // ProtoControler's key exchange and XOR), with the game's own message classes. LogicSession
    // itself is not in the build yet; once it is, the login test belongs on it.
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

        // A client connection: the key packet first, then requests packed as ProtoSend.Pack does
        // (message type bits 2), each packet XORed from key index 0.
        private sealed class Client : IDisposable
        {
            private readonly TcpClient tcp;
            private readonly NetworkStream stream;
            private byte[] key = new byte[7];
            private uint sid;
            public readonly List<(uint code, int wire)> Notifies = new List<(uint, int)>();

            public Client(int _port)
            {
                tcp = new TcpClient("127.0.0.1", _port);
                stream = tcp.GetStream();
                stream.ReadTimeout = 10000;
                var first = Read();
                Assert.Equal(0u, first.code);
                Assert.Equal(7, first.body.Length);
                // The answer goes under the old key; both directions use the new one after it.
                Write(0, EncType.RSA, first.body);
                key = first.body;
            }

            private static int WidthCode(uint v) { return v == 0 ? 0 : v <= 255 ? 1 : v <= 65535 ? 2 : 3; }
            private static int Width(int c) { return c == 3 ? 4 : c; }

            private void Write(uint _code, byte _dest, byte[] _body)
            {
                uint[] fields = { (uint)_body.Length, _code, 0, ++sid };
                List<byte> p = new List<byte> { 0, (byte)(((_dest - 0x40) << 2) | 2) };
                for (int i = 0; i < 4; i++)
                {
                    p[0] |= (byte)(WidthCode(fields[i]) << (6 - 2 * i));
                    for (int b = 0; b < Width(WidthCode(fields[i])); b++) p.Add((byte)(fields[i] >> (8 * b)));
                }
                p.AddRange(_body);
                byte[] bytes = p.ToArray();
                for (int i = 0; i < bytes.Length; i++) bytes[i] ^= key[i % key.Length];
                stream.Write(bytes, 0, bytes.Length);
            }

            private byte[] ReadExact(int _n, ref int _pos)
            {
                byte[] buf = new byte[_n];
                for (int got = 0; got < _n;)
                {
                    int r = stream.Read(buf, got, _n - got);
                    if (r <= 0) throw new EndOfStreamException();
                    got += r;
                }
                for (int i = 0; i < _n; i++) buf[i] ^= key[(_pos + i) % key.Length];
                _pos += _n;
                return buf;
            }

            private (uint code, int wire, uint sid, byte[] body) Read()
            {
                int pos = 0;
                byte[] h1 = ReadExact(2, ref pos);
                uint[] f = new uint[4];
                for (int i = 0; i < 4; i++)
                {
                    byte[] b = ReadExact(Width((h1[0] >> (6 - 2 * i)) & 3), ref pos);
                    for (int j = 0; j < b.Length; j++) f[i] |= (uint)b[j] << (8 * j);
                }
                return (f[1], h1[1] & 3, f[3], ReadExact((int)f[0], ref pos));
            }

            // Sends a request and returns the response to it (notifies before it are kept).
            public InCodes Ask<TReq>(OutCodes _code, TReq _body, IProtoBody _reply = null, byte _dest = EncType.RSA) where TReq : IProtoBody
            {
                ProtoBodyStream ps = new ProtoBodyStream(Math.Max(_body.Size, 1));
                _body.Pack(ps);
                Write((uint)_code, _dest, ps.GetBytes() ?? new byte[0]);
                uint mine = sid;
                while (true)
                {
                    var r = Read();
                    if (r.wire != 3) { Notifies.Add((r.code, r.wire)); continue; }
                    Assert.Equal(mine, r.sid);
                    if (_reply != null && r.body.Length > 0)
                    {
                        byte[] b = r.body;
                        Assert.True(_reply.Unpack(new ProtoBodyStream(ref b)));
                    }
                    return (InCodes)r.code;
                }
            }

            public (uint code, int wire) NextNotify()
            {
                var r = Read();
                return (r.code, r.wire);
            }

            public void Dispose() { tcp.Close(); }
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
                Assert.Equal(((uint)InCodes.UpdateTeamLevelNotify, 1), c.NextNotify());

                // What the main city asks for when it opens.
                Assert.Equal(InCodes.DailyPlayChallengeQueryOk, c.Ask(OutCodes.DailyPlayChallengeQuery, new DailyPlayChallengeQuery()));
                Assert.Equal(InCodes.TaskQueryMainLineOk, c.Ask(OutCodes.TaskQueryMainLine, new TaskQueryMainLine()));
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
