// Stand-in for the game's fight server (TCP): the real-time battles' server that the logic server
// sends a player to with EnterBattleFieldNotify. It speaks the client's framing (Packet) without
// the key exchange (FightSession connects with protocol encryption off), keeps the fights the
// logic server opens (Open), and hands each client's requests to FightHandlers, which answer them
// with the game's own message classes. A fight ends when its time is up or when all its clients
// have gone; its end is told to the logic side (the mode's result) through the callback given to
// Open.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetClient;

namespace GameServer
{
    public class FightServer
    {
        private readonly Settings settings;
        private readonly TcpListener listener;
        private readonly FightHandlers handlers;
        private readonly Dictionary<uint, Fight> fights = new Dictionary<uint, Fight>();
        private readonly List<FightConnection> connections = new List<FightConnection>();
        private uint nextFightId = 1;
        private Thread acceptThread;
        private System.Threading.Timer ticker;
        private volatile bool stopping;

        /// <summary>Guards the fights and their players (the connections' threads and the ticker share them).</summary>
        public readonly object Gate = new object();

        public FightServer(Settings _settings)
        {
            settings = _settings;
            listener = new TcpListener(IPAddress.Parse(_settings.Host), _settings.FightPort);
            handlers = new FightHandlers(this, _settings);
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>The address EnterBattleFieldNotify hands to the client.</summary>
        public string Address { get { return settings.ReplyHost; } }

        public void Start()
        {
            listener.Start();
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "FightServer" };
            acceptThread.Start();
            ticker = new System.Threading.Timer(_ => Tick(), null, 100, 100);
            Log.Info("fight server on " + listener.LocalEndpoint);
        }

        public void Stop()
        {
            stopping = true;
            if (ticker != null)
            {
                ticker.Dispose();
            }
            listener.Stop();
            lock (connections)
            {
                foreach (FightConnection c in connections)
                {
                    c.Close();
                }
                connections.Clear();
            }
        }

        /// <summary>
        /// A new fight of a mode on its map (a RefNetBattleSeting id): each player gets a place
        /// number and a token to bind with; heroes of the players and the server-placed ones get
        /// their instance numbers. _onEnd runs (under Gate) once the fight is over.
        /// </summary>
        public Fight Open(EDungeonType _mode, ushort _mapId, List<FightPlayer> _players, List<FSHero> _npcs, Action<Fight> _onEnd)
        {
            lock (Gate)
            {
                Fight fight = new Fight
                {
                    Id = nextFightId++,
                    Mode = _mode,
                    MapId = _mapId,
                    Players = _players,
                    Npcs = _npcs ?? new List<FSHero>(),
                    Seconds = Math.Max(1, settings.FightSeconds),
                    OnEnd = _onEnd,
                };
                ushort inst = 1;
                byte place = 1;
                foreach (FightPlayer p in _players)
                {
                    p.PlayerId = place++;
                    p.Token = PlayerStore.NewToken();
                    foreach (FSHero3 h in p.Heroes)
                    {
                        h._hero_inst_id = inst++;
                        h._camp = p.Camp;
                    }
                }
                foreach (FSHero h in fight.Npcs)
                {
                    h._hero_inst_id = inst++;
                }
                fights.Add(fight.Id, fight);
                Log.Info(string.Format("fight: {0} opens fight {1} on map {2} for {3}", _mode, fight.Id, _mapId, string.Join(", ", _players.ConvertAll(p => p.Name))));
                return fight;
            }
        }

        /// <summary>The open fight of this id, or null; callers hold Gate.</summary>
        public Fight Find(uint _id)
        {
            Fight fight;
            return fights.TryGetValue(_id, out fight) ? fight : null;
        }

        /// <summary>
        /// Ends the fights whose time is up, and those whose clients have all gone: each is taken
        /// off the open fights, its end told to the logic side (which keeps the result for the
        /// roles), then its mode's finish notify sent to its clients. The end callback runs
        /// outside Gate: the logic side holds its own lock when it opens fights.
        /// </summary>
        private void Tick()
        {
            List<Fight> over = new List<Fight>();
            lock (Gate)
            {
                foreach (Fight fight in fights.Values)
                {
                    bool timeUp = fight.Started && fight.Now >= fight.EndMs;
                    bool left = fight.Started && !fight.Players.Exists(p => p.Connection != null && p.Connection.Open);
                    if (timeUp || left)
                    {
                        over.Add(fight);
                    }
                }
                foreach (Fight fight in over)
                {
                    fight.Finished = true;
                    fights.Remove(fight.Id);
                    Log.Info(string.Format("fight: fight {0} ({1}) ends", fight.Id, fight.Mode));
                }
            }
            foreach (Fight fight in over)
            {
                if (fight.OnEnd != null)
                {
                    fight.OnEnd(fight);
                }
                lock (Gate)
                {
                    handlers.SendFinish(fight);
                }
            }
        }

        private void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                FightConnection connection = new FightConnection(client, handlers);
                lock (connections)
                {
                    connections.Add(connection);
                }
                Thread t = new Thread(() =>
                {
                    connection.Run();
                    lock (connections)
                    {
                        connections.Remove(connection);
                    }
                }) { IsBackground = true, Name = "FightConnection" };
                t.Start();
            }
        }
    }

    /// <summary>One real-time fight: its mode and map, its players and server-placed heroes, its clock.</summary>
    public class Fight
    {
        /// <summary>How long the fight waits, once a client is ready, before it begins (FSSetReady4Ok._ms_left).</summary>
        public const uint CountdownMs = 3000;

        public uint Id;
        public EDungeonType Mode;
        public ushort MapId;
        public List<FightPlayer> Players = new List<FightPlayer>();
        /// <summary>The heroes the server places (a world boss), not a player's.</summary>
        public List<FSHero> Npcs = new List<FSHero>();
        public int Seconds;
        /// <summary>Whether the players' heroes take turns (free PvP): one hero of each player is on the field, the others wait off it.</summary>
        public bool TakeTurns { get { return Mode == EDungeonType.MeleeBattle; } }
        public Action<Fight> OnEnd;
        public bool Finished;
        /// <summary>Set when the first client is ready: the countdown and the fight's time run from then.</summary>
        public bool Started;
        public uint BeginMs;
        public uint EndMs;
        /// <summary>World boss: how often the players have inspired (FSInspire).</summary>
        public int Inspirations;
        /// <summary>The skill instances handed out (FSCastSkillOk._skill_inst_id).</summary>
        public uint NextSkillInst = 1;
        /// <summary>The fight's clock: ms since it was opened (FSGetServerTimeOk._server_time).</summary>
        private readonly Stopwatch clock = Stopwatch.StartNew();

        public uint Now { get { return (uint)clock.ElapsedMilliseconds; } }

        public FightPlayer Player(byte _playerId)
        {
            return Players.Find(p => p.PlayerId == _playerId);
        }

        /// <summary>The hero of this instance number, a player's or a server-placed one, or null.</summary>
        public FightHero Hero(ushort _inst)
        {
            foreach (FightPlayer p in Players)
            {
                FSHero3 h = p.Heroes.Find(x => x._hero_inst_id == _inst);
                if (h != null)
                {
                    return new FightHero { Owner = p, Hero = h };
                }
            }
            return null;
        }

        /// <summary>The connections of the fight's clients, but _except.</summary>
        public List<FightConnection> Others(FightConnection _except)
        {
            List<FightConnection> list = new List<FightConnection>();
            foreach (FightPlayer p in Players)
            {
                if (p.Connection != null && p.Connection != _except && p.Connection.Open)
                {
                    list.Add(p.Connection);
                }
            }
            return list;
        }
    }

    /// <summary>A player of a fight: a client that binds with its token, or a role the server places (no client).</summary>
    public class FightPlayer
    {
        public byte PlayerId;
        public string Token = string.Empty;
        public PlayerStore.Role Role;
        /// <summary>Whether a client plays this player; a placed one never binds.</summary>
        public bool Client = true;
        public byte Camp;
        /// <summary>Guild war: the player's guild (its id, name and badge).</summary>
        public uint GuildId;
        public string GuildName = string.Empty;
        public byte GuildIcon;
        public string Name = string.Empty;
        public byte Level;
        public List<FSHero3> Heroes = new List<FSHero3>();
        /// <summary>Where the player's heroes stand when the fight begins.</summary>
        public float X;
        public float Z;
        public float Rot;
        public byte Progress;
        public bool Ready;
        public FightConnection Connection;
    }

    public class FightHero
    {
        public FightPlayer Owner;
        public FSHero3 Hero;
    }

    /// <summary>One client's connection to the fight server, and the fight player it bound as.</summary>
    public class FightConnection
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly FightHandlers handlers;
        // The client's address, kept while the socket is open: a closed one no longer tells it.
        private readonly string remote;
        private readonly object sendLock = new object();
        private volatile bool open = true;

        public Fight Fight;
        public FightPlayer Player;

        public FightConnection(TcpClient _client, FightHandlers _handlers)
        {
            client = _client;
            client.NoDelay = true;
            stream = client.GetStream();
            handlers = _handlers;
            remote = client.Client.RemoteEndPoint.ToString();
        }

        public bool Open { get { return open; } }

        public string Who { get { return Player != null ? Player.Name : remote; } }

        public void Run()
        {
            try
            {
                while (true)
                {
                    Packet p = Packet.Read(stream, null);
                    if (p == null)
                    {
                        break;
                    }
                    handlers.Handle(this, p);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is InvalidDataException)
            {
                Log.Info("fight: connection of " + Who + " ends: " + e.Message);
            }
            finally
            {
                Close();
            }
        }

        public void Close()
        {
            open = false;
            try
            {
                client.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Answers request _req with _code and _body (null: no body).</summary>
        public void Reply(Packet _req, InCodes _code, IProtoBody _body)
        {
            Send(new Packet { Code = (uint)_code, Sid = _req.Sid, WireType = Packet.WireResponse, Dest = _req.Dest, Body = LogicConnection.Pack(_body) });
        }

        /// <summary>Refuses request _req: OpNg with the reason, which the game's handlers read as a string.</summary>
        public void Refuse(Packet _req, string _why)
        {
            Log.Info(string.Format("fight: {0} refused {1}: {2}", Who, (OutCodes)_req.Code, _why));
            byte[] text = System.Text.Encoding.UTF8.GetBytes(_why);
            byte[] body = new byte[text.Length + 1];
            Array.Copy(text, body, text.Length);
            Send(new Packet { Code = (uint)InCodes.OpNg, Sid = _req.Sid, WireType = Packet.WireResponse, Dest = _req.Dest, Body = body });
        }

        public void Notify(InCodes _code, IProtoBody _body)
        {
            Send(new Packet { Code = (uint)_code, WireType = Packet.WireNotify, Dest = EncType.Raw, Body = LogicConnection.Pack(_body) });
        }

        private void Send(Packet _packet)
        {
            if (!open)
            {
                return;
            }
            byte[] bytes = _packet.Encode();
            try
            {
                lock (sendLock)
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
                Close();
            }
        }
    }
}
