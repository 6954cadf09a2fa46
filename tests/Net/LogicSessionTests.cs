using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NetClient;
using Xunit;

namespace Tests.Net
{
    public class LogicSessionTests
    {
        // A logic server on a loopback port that speaks ProtoControler's framing: two header
        // bytes (four 2-bit widths; dest and message type), the little-endian size, code and sid,
        // then the body; each packet XORed from key index 0.
        private sealed class LoopbackServer : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            private TcpClient client;
            private NetworkStream stream;
            public byte[] SendKey = new byte[0];
            public byte[] RecvKey = new byte[0];

            public LoopbackServer() { listener.Start(); }
            public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

            public void Accept()
            {
                client = listener.AcceptTcpClient();
                stream = client.GetStream();
                stream.ReadTimeout = 10000;
            }

            private static int WidthCode(uint v) { return v == 0 ? 0 : v <= 255 ? 1 : v <= 65535 ? 2 : 3; }
            private static int Width(int code) { return code == 3 ? 4 : code; }

            public void Send(uint code, int wireType, uint sid, byte[] body)
            {
                List<byte> p = new List<byte>();
                uint[] fields = { (uint)body.Length, code, 0, sid };
                byte fmt = 0;
                for (int i = 0; i < 4; i++) fmt |= (byte)(WidthCode(fields[i]) << (6 - 2 * i));
                p.Add(fmt);
                p.Add((byte)wireType);
                for (int i = 0; i < 4; i++)
                    for (int b = 0; b < Width(WidthCode(fields[i])); b++) p.Add((byte)(fields[i] >> (8 * b)));
                p.AddRange(body);
                byte[] packet = p.ToArray();
                for (int i = 0; SendKey.Length > 0 && i < packet.Length; i++) packet[i] ^= SendKey[i % SendKey.Length];
                stream.Write(packet, 0, packet.Length);
            }

            private byte[] ReadExact(int n, ref int pos)
            {
                byte[] buf = new byte[n];
                int got = 0;
                while (got < n)
                {
                    int r = stream.Read(buf, got, n - got);
                    if (r <= 0) throw new Exception("closed");
                    got += r;
                }
                for (int i = 0; RecvKey.Length > 0 && i < n; i++) buf[i] ^= RecvKey[(pos + i) % RecvKey.Length];
                pos += n;
                return buf;
            }

            public (uint code, int wireType, byte dest, uint sid, byte[] body) Read()
            {
                int pos = 0;
                byte[] h1 = ReadExact(2, ref pos);
                uint[] fields = new uint[4];
                for (int i = 0; i < 4; i++)
                {
                    byte[] f = ReadExact(Width((h1[0] >> (6 - 2 * i)) & 3), ref pos);
                    for (int b = 0; b < f.Length; b++) fields[i] |= (uint)f[b] << (8 * b);
                }
                byte[] body = ReadExact((int)fields[0], ref pos);
                byte dest = (byte)(h1[1] >> 2) == 0 ? (byte)0 : (byte)((h1[1] >> 2) + 0x40);
                return (fields[1], h1[1] & 3, dest, fields[3], body);
            }

            public void Dispose()
            {
                if (client != null) client.Close();
                listener.Stop();
            }
        }

        // The session connects to the loopback server, takes the key the server sends first and
        // echoes it, then the game's TimeUtil asks for the server time: the request arrives under
        // the new key with the zone server's dest, the reply is matched to it by sid, and a notify
        // reaches the handler registered for its code, all dispatched by OnFrameUpdate.
        [Fact]
        public void BuildsExchangesTheKeyAndDispatchesReplyAndNotify()
        {
            byte[] key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77 };
            LogicSession session = LogicSession.Instance;
            session.Destroy();
            using (LoopbackServer server = new LoopbackServer())
            {
                uint requestCode = 0;
                byte requestDest = 0;
                byte[] echoed = null;
                Task serverTask = Task.Run(() =>
                {
                    server.Accept();
                    server.Send(0, 1, 0, key);
                    server.SendKey = key;
                    // Packets before the echo are under the old (zero) key, those after it under
                    // the new one; a request may come before the echo.
                    var request = server.Read();
                    while (request.code == 0)
                    {
                        echoed = request.body;
                        server.RecvKey = key;
                        request = server.Read();
                    }
                    if (echoed == null)
                    {
                        var echo = server.Read();
                        echoed = echo.body;
                        server.RecvKey = key;
                    }
                    requestCode = request.code;
                    requestDest = request.dest;
                    // GetServerTimeOk: year, month, day, hour, minute, second, time zone.
                    server.Send((uint)InCodes.GetServerTimeOk, 3, request.sid, new byte[] { 0xEE, 0x07, 1, 2, 3, 4, 5, 8 });
                    server.Send((uint)InCodes.LuckyDiscountNotify, 1, 0, new byte[0]);
                });

                bool connected = false;
                bool? timeOk = null;
                InCodes notified = 0;
                Action<ProtoRecv> onNotify = r => notified = r.InCode;
                session.RegInteralNotifyHandler(InCodes.LuckyDiscountNotify, onNotify);
                session.Build("127.0.0.1", server.Port.ToString(), () => connected = true);

                DateTime start = DateTime.Now;
                bool requested = false;
                while ((timeOk == null || notified == 0) && (DateTime.Now - start).TotalSeconds < 10)
                {
                    session.OnFrameUpdate();
                    if (connected && !requested)
                    {
                        requested = true;
                        TimeUtil.RequestServerTime(ok => timeOk = ok);
                    }
                    Thread.Sleep(5);
                }
                serverTask.Wait(TimeSpan.FromSeconds(5));
                session.UnregInteralNotifyHandler(InCodes.LuckyDiscountNotify, onNotify);
                session.Destroy();

                Assert.True(connected);
                Assert.Equal(key, echoed);
                Assert.Equal((uint)OutCodes.GetServerTime, requestCode);
                Assert.Equal(EncType.RSA, requestDest);
                Assert.True(timeOk);
                Assert.Equal(2030, TimeUtil.GetCurrentTimeByClient().Year);
                Assert.Equal(InCodes.LuckyDiscountNotify, notified);
            }
        }

        // A server that sends a lot at once: the socket's receives keep completing at once, and
        // each is handed to the receive event at the same stack depth (not one call deeper each
        // time), with every byte in order.
        [Fact]
        public void ReceivesThatCompleteAtOnceDoNotDeepenTheStack()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            byte[] sent = new byte[1 << 20];
            for (int i = 0; i < sent.Length; i++) sent[i] = (byte)(i * 7);
            SocketClient client = new SocketClient(4096);
            List<byte> got = new List<byte>();
            int minDepth = int.MaxValue, maxDepth = 0;
            client.a_ReceiveEvent = (c, e) =>
            {
                int depth = new System.Diagnostics.StackTrace().FrameCount;
                lock (got)
                {
                    minDepth = Math.Min(minDepth, depth);
                    maxDepth = Math.Max(maxDepth, depth);
                    got.AddRange(e.Data);
                }
            };
            client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, true);
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                peer.GetStream().Write(sent, 0, sent.Length);
                DateTime start = DateTime.Now;
                while (got.Count < sent.Length && (DateTime.Now - start).TotalSeconds < 10)
                {
                    Thread.Sleep(5);
                }
                client.Disconnect();
            }
            listener.Stop();
            Assert.Equal(sent, got.ToArray());
            Assert.True(maxDepth - minDepth < 20, string.Format("receive depth from {0} to {1}", minDepth, maxDepth));
        }
    }

    [Collection("Engine")]
    public class LogicSessionFakerTests
    {
        // A request sent without a handler still takes its request and response off the queues,
        // so the next code's handler is given its own.
        [Fact]
        public void AHandlerGetsItsOwnRequestAfterOneSentWithoutHandler()
        {
            LogicSessionFaker faker = new LogicSessionFaker();
            ProtoSend second = new ProtoSend(OutCodes.EnterWorld, MessageType.Request, Proto.dest_z, (IProtoBody)null);
            ProtoRecv secondReply = new ProtoRecv((uint)OutCodes.EnterWorld, 0, 0, MessageType.Response, Proto.dest_z, null, DateTime.Now);
            ProtoSend gotSend = null;
            ProtoRecv gotReply = null;
            faker.Send(new ProtoSend(OutCodes.BindClient, MessageType.Request, Proto.dest_z, (IProtoBody)null),
                new ProtoRecv((uint)OutCodes.BindClient, 0, 0, MessageType.Response, Proto.dest_z, null, DateTime.Now), null);
            faker.Send(second, secondReply, (s, r) => { gotSend = s; gotReply = r; });
            Assert.True(UnityEngine.Engine.RunUntil(() => gotSend != null, 100));
            Assert.Same(second, gotSend);
            Assert.Same(secondReply, gotReply);
        }
    }
}
