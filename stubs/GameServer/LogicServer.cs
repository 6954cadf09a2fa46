// Stand-in for the game's logic server (TCP): accepts the client's connections, speaks its framing
// (Packet) and runs the protocol's own key exchange: the first packet the server sends has code 0
// and carries a new key; from then on the server sends under that key, and once the client echoes
// it (code 0, sent under the old key) the server reads under it too. Requests go to LogicHandlers,
// which answer with the game's own message classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using NetClient;

namespace GameServer
{
    public class LogicServer
    {
        private readonly TcpListener listener;
        private readonly LogicHandlers handlers;
        private readonly List<LogicConnection> connections;
        private Thread acceptThread;
        private volatile bool stopping;

        public LogicServer(Settings _settings, PlayerStore _store)
        {
            listener = new TcpListener(IPAddress.Parse(_settings.Host), _settings.LogicPort);
            handlers = new LogicHandlers(_settings, _store);
            connections = handlers.Connections;
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start()
        {
            listener.Start();
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "LogicServer" };
            acceptThread.Start();
            Log.Info("logic server on " + listener.LocalEndpoint);
        }

        public void Stop()
        {
            stopping = true;
            listener.Stop();
            lock (connections)
            {
                foreach (LogicConnection c in connections)
                {
                    c.Close();
                }
                connections.Clear();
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
                LogicConnection connection = new LogicConnection(client, handlers);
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
                }) { IsBackground = true, Name = "LogicConnection" };
                t.Start();
            }
        }
    }

    /// <summary>One client connection and its login state.</summary>
    public class LogicConnection
    {
        /// <summary>ProtoControler starts both keys as seven zero bytes and sends a new key's length back; seven it stays.</summary>
        public const int KeyLength = 7;

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly LogicHandlers handlers;
        // The client's address, kept while the socket is open: a closed one no longer tells it.
        private readonly string remote;
        private readonly object sendLock = new object();
        private byte[] sendKey = new byte[KeyLength];
        private byte[] recvKey = new byte[KeyLength];
        private byte[] pendingKey;

        // Login state (LogicHandlers keeps it here).
        public PlayerStore.Account Account;
        public bool Bound;
        public PlayerStore.Role Role;

        public LogicConnection(TcpClient _client, LogicHandlers _handlers)
        {
            client = _client;
            client.NoDelay = true;
            stream = client.GetStream();
            handlers = _handlers;
            remote = client.Client.RemoteEndPoint.ToString();
        }

        public string Who { get { return Account != null ? Account.Name : remote; } }

        public void Run()
        {
            try
            {
                // The key packet: code 0, under the current (zero) key; the new key rules what
                // the server sends after it.
                byte[] key = RandomNumberGenerator.GetBytes(KeyLength);
                lock (sendLock)
                {
                    pendingKey = key;
                    Write(new Packet { Code = 0, WireType = Packet.WireNotify, Body = key });
                    sendKey = key;
                }
                while (true)
                {
                    Packet p = Packet.Read(stream, recvKey);
                    if (p == null)
                    {
                        break;
                    }
                    if (p.Code == 0)
                    {
                        // The client's answer to a key packet: the key it now sends under.
                        if (pendingKey == null || !SameBytes(p.Body, pendingKey))
                        {
                            Log.Info("logic: key answer does not match, closing " + Who);
                            break;
                        }
                        recvKey = pendingKey;
                        pendingKey = null;
                        continue;
                    }
                    handlers.Handle(this, p);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is InvalidDataException)
            {
                Log.Info("logic: connection of " + Who + " ends: " + e.Message);
            }
            finally
            {
                Close();
            }
        }

        public void Close()
        {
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
            Log.Info(string.Format("logic: {0} -> {1}", Who, _code));
            Send(new Packet { Code = (uint)_code, Sid = _req.Sid, WireType = Packet.WireResponse, Dest = _req.Dest, Body = Pack(_body) });
        }

        /// <summary>Sends a notify to the client.</summary>
        public void Notify(InCodes _code, IProtoBody _body)
        {
            Log.Info(string.Format("logic: {0} <- notify {1}", Who, _code));
            Send(new Packet { Code = (uint)_code, WireType = Packet.WireNotify, Dest = EncType.RSA, Body = Pack(_body) });
        }

        private void Send(Packet _packet)
        {
            lock (sendLock)
            {
                Write(_packet);
            }
        }

        private void Write(Packet _packet)
        {
            byte[] bytes = _packet.Encode();
            Packet.Xor(bytes, 0, bytes.Length, sendKey, 0);
            stream.Write(bytes, 0, bytes.Length);
        }

        public static byte[] Pack(IProtoBody _body)
        {
            if (_body == null)
            {
                return new byte[0];
            }
            ProtoBodyStream ps = new ProtoBodyStream(Math.Max(_body.Size, 1));
            _body.Pack(ps);
            return ps.GetBytes() ?? new byte[0];
        }

        /// <summary>The request body as the game's message class; null when it does not read.</summary>
        public static T Unpack<T>(Packet _p) where T : IProtoBody, new()
        {
            byte[] bytes = (byte[])_p.Body.Clone();
            T body = new T();
            try
            {
                return body.Unpack(new ProtoBodyStream(ref bytes)) ? body : null;
            }
            catch (ProtoBodyStream.EosException)
            {
                return null;
            }
        }

        private static bool SameBytes(byte[] _a, byte[] _b)
        {
            if (_a.Length != _b.Length)
            {
                return false;
            }
            for (int i = 0; i < _a.Length; i++)
            {
                if (_a[i] != _b[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
