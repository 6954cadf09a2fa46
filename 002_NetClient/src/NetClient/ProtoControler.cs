/*
 * Manages one client connection over a SocketClient: it checks, XOR-scrambles and sends outgoing
 * protocol bytes, and parses incoming bytes into ProtoRecv messages. Connect creates a fresh
 * buffer, parser state, queue and socket, then hooks the socket callbacks. Those callbacks only
 * append NetMsgItem entries to the queue. Received bytes pass through a staged parser (header 1,
 * header 2, body) that runs under lock(this). The owner must call DispatchMsg regularly; it drains
 * the queue and raises the connected, error and protocol events on the caller's thread. A body
 * with code 0 installs a new key pair and is echoed back, and Disconnect must run before any new
 * Connect.
 */
using System;
using System.Net.Sockets;
using System.IO;


namespace NetClient
{
    /// <summary>
    /// Socket连接控制
    /// </summary>
    public class ProtoControler
    {
        /// <summary>
        /// Socket缓冲区大小
        /// </summary>
        private int i_bufferSize = 0;

        /// <summary>
        /// Socket连接个数
        /// </summary>
        private int i_bufferCount = 100;

        /// <summary>
        /// c# Socket封装
        /// </summary>
        private SocketClient s_socketClient;

        /// <summary>
        /// Holds received bytes the parser has not yet consumed; each completed stage rewrites it
        /// to hold only the remainder, so a frame split across several receive callbacks resumes
        /// where it stopped.
        /// </summary>
        private MemoryStream m_backBuffer = null;

        /// <summary>
        /// Parse state of the frame currently being read: which stages are done and the widths and
        /// values decoded so far; replaced with a new instance after each complete body and on
        /// Disconnect.
        /// </summary>
        private PacketStruct p_packetStruct;

        /// <summary>
        /// 消息队列
        /// </summary>
        private NetMsgQueue n_msgQueue = null;

        /// <summary>
        /// Dest bytes this connection may send to, as given to Connect; ValidateDest scans it, and
        /// Send rejects anything not listed.
        /// </summary>
        private byte[] a_connectDest;

        /// <summary>
        /// When true, Send XORs outgoing bytes with a_sendSecret and the receive handlers XOR
        /// incoming headers and bodies with a_recvSecret.
        /// </summary>
        private bool b_protoEncryption;

        /// <summary>
        /// Repeating XOR key for incoming frames; the key index runs on from header 1 through
        /// header 2 into the body, and a code-0 packet replaces the whole key.
        /// </summary>
        private byte[] a_recvSecret;
        /// <summary>
        /// Repeating XOR key for outgoing bytes, restarted at index 0 for every Send; it becomes a
        /// copy of the new receive key after a code-0 packet has been answered.
        /// </summary>
        private byte[] a_sendSecret;

        /// <summary>
        /// The three outward events are raised only from DispatchMsg, never from the socket
        /// callbacks, and Disconnect clears them, so subscribers must be set again after every
        /// disconnect.
        /// </summary>
        internal Action<ProtoControler, SocketException> a_SocketErrorEvent;

        internal Action<ProtoControler> a_SocketConnectedEvent;

        /// <summary>
        /// Receives every parsed frame whose code is not 0; code-0 frames are key updates and are
        /// handled internally.
        /// </summary>
        internal Action<ProtoRecv> a_ProtoRecvEvent;

        /// <summary>
        /// Only stores the sizes; nothing is created until Connect, so before then DispatchMsg does
        /// nothing and IsConnected is false.
        /// </summary>
        internal ProtoControler(int _bufferSize, int _bufferCount = 100)
        {
            i_bufferSize = _bufferSize;
            i_bufferCount = _bufferCount;
        }

        /// <summary>
        /// 是否连接了逻辑服务器
        /// </summary>
        internal bool IsConnected
        {
            get
            {
                // Null before the first Connect and after Disconnect.
                if (s_socketClient == null)
                    return false;
                // Both must hold: the logical flag set by Connect and cleared by Disconnect, and
                // the socket's own Connected state.
                return s_socketClient.Connected && b_logicConnect;
            }
        }

        /// <summary>
        /// 链接服务器
        /// </summary>
        internal void Connect(string _ip, int _port, byte[] _connectDest, bool _protoEncryption, bool _socketOpNodelay)
        {
            // 检查逻辑连接状态
            if (b_logicConnect)
            {
                // A second Connect without Disconnect is refused, leaving the existing socket,
                // buffers and key state untouched.
                CatDebugger.LogError(string.Format("逻辑连接尚未关闭，无法执行新连接 ip {0} port {1}", _ip, _port));
                return;
            }

            // 缓冲区
            m_backBuffer = new MemoryStream(1024);

            // 数据包切割
            p_packetStruct = new PacketStruct();

            // 连接后收到的消息队列
            n_msgQueue = new NetMsgQueue();

            // 网络底层
            s_socketClient = new SocketClient(i_bufferSize, i_bufferCount);

            // 消息挂接
            s_socketClient.a_ConnectEvent = OnSocketConnected;
            // Received data and errors are routed into the queue through ClientOnReceiveEvent and
            // OnSocketError; nothing here raises the outward events directly.
            s_socketClient.a_ReceiveEvent = ClientOnReceiveEvent;
            s_socketClient.a_ErrorEvent = OnSocketError;

            // 协议加密
            b_protoEncryption = _protoEncryption;

            // 初始秘钥
            if (b_protoEncryption)
            {
                // Initial seven-byte keys, created only when encryption is on and used until a
                // code-0 packet from the server replaces them.
                a_recvSecret = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                a_sendSecret = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            }

            // 启用逻辑连接状态
            b_logicConnect = true;

            // 连接目标
            a_connectDest = _connectDest;

            // 开始网络连接
            // Last, as the server's key can arrive (and be answered on the socket's
            // thread) before this method returns
            s_socketClient.Connect(_ip, _port, _socketOpNodelay);
        }

        // 逻辑连接状态
        private bool b_logicConnect = false;

        /// <summary>
        /// 断开连接
        /// </summary>
        internal void Disconnect()
        {
            // 关闭Socket
            if (s_socketClient != null)
            {
                // 底层网络的事件挂接清理
                s_socketClient.a_ConnectEvent = null;
                // Handlers are detached before the socket is closed so that callbacks fired while
                // closing cannot enqueue into the queue about to be replaced.
                s_socketClient.a_ReceiveEvent = null;
                s_socketClient.a_ErrorEvent = null;

                // 强制断开连接
                s_socketClient.Disconnect();

                // 置空对象
                s_socketClient = null;
            }

            // 清理各个缓冲
            p_packetStruct = new PacketStruct();
            // Fresh parser state, buffer and queue mean any partial frame and any undispatched
            // messages from the old connection are dropped.
            m_backBuffer = new System.IO.MemoryStream(1024);
            n_msgQueue = new NetMsgQueue();

            // 清理其他操作
            a_connectDest = null;
            // Keys and the dest list are dropped; the next Connect sets them again.
            b_protoEncryption = false;
            a_recvSecret = null;
            a_sendSecret = null;

            // 清理对外派发消息
            a_SocketErrorEvent = null;
            // Outward subscribers are cleared too, so the owner must reattach all three events for
            // the next connection.
            a_SocketConnectedEvent = null;
            a_ProtoRecvEvent = null;

            // 状态复位
            b_logicConnect = false;
        }

        /// <summary>
        /// 验证是否为允许通讯目标
        /// </summary>
        internal bool ValidateDest(byte _dest)
        {
            // Linear search of a_connectDest; Send calls this only after IsConnected passes, which
            // needs the flag Connect sets along with the list. Example: with list {0, 122}, dest
            // 122 passes and dest 5 fails.
            bool d = false;
            for (int i = 0; i < a_connectDest.Length; i++)
            {
                if (a_connectDest[i] == _dest)
                {
                    d = true;
                    break;
                }
            }
            return d;
        }

        /// <summary>
        /// 发送
        /// </summary>
        internal void Send(byte[] _proto, byte _dest)
        {
            //检查网络连接状态
            if (!IsConnected)
            {
                // Failures are logged and also queued, so they reach a_SocketErrorEvent on the
                // next DispatchMsg instead of being thrown.
                CatDebugger.LogWarning("协议发送:当前连接已经关闭");
                AddMsg(NetMsgType.MsgType_Error, new SocketException(11005));
                return;
            }

            // 检查Dest
            if (!ValidateDest(_dest))
            {
                CatDebugger.LogError(string.Format("协议发送错误:当前连接不处理该dest{0}", _dest));
                AddMsg(NetMsgType.MsgType_Error, new SocketException(11006));
                return;
            }


            // 转换协议格式
            int length = 0;
            byte[] proto;
            // A null payload is sent as an empty byte array.
            if (_proto == null)
            {
                proto = new byte[0];
                length = 0;
            }
            else
            {
                proto = _proto;
                length = _proto.Length;
            }

            // 加密协议
            if (b_protoEncryption)
            {
                // Locks on this, the same monitor ClientOnReceiveEvent holds, so scrambling cannot
                // interleave with a key change from the receive path; C# monitors are re-entrant,
                // so the key reply sent from inside the receive handler does not deadlock.
                lock (this)
                {
                    if (a_sendSecret.Length != 0)
                    {
                        int m = 0;
                        int n = a_sendSecret.Length;

                        // XORs the payload in place, so the array passed in holds the scrambled
                        // bytes afterwards; the key cycles from index 0. Example: a three-byte key
                        // k0,k1,k2 on a five-byte payload uses k0,k1,k2,k0,k1.
                        for (int b = 0; b != proto.Length; b++)
                        {
                            proto[b] ^= a_sendSecret[m];
                            if (++m == n)
                                m = 0;
                        }
                    }
                }
            }

            // 写出来
            MemoryStream ms = new MemoryStream(length);
            // Copies length bytes into a new stream; ToArray then gives the socket its own array.
            ms.Write(proto, 0, length);

            // 经过Socket发送协议
            s_socketClient.Send(ms.ToArray());
        }

        /// <summary>
        /// 连接建立时的回调
        /// </summary>
        private void OnSocketConnected(SocketClient _socketClient, SocketEventArgs _e)
        {
            // Any non-success code on connect becomes an error item carrying the socket's
            // exception.
            if (_e.Error.SocketErrorCode == SocketError.Success)
                AddMsg(NetMsgType.MsgType_Connected);
            else
                AddMsg(NetMsgType.MsgType_Error, _e.Error);
        }

        /// <summary>
        /// 网络错误时的回调
        /// </summary>
        private void OnSocketError(SocketClient _socketClient, SocketEventArgs _e)
        {
            AddMsg(NetMsgType.MsgType_Error, _e.Error);
        }

        /// <summary>
        /// 收到数据时的回调
        /// </summary>
        private void ClientOnReceiveEvent(SocketClient _socketClient, SocketEventArgs _e)
        {
            // The whole parse runs under lock(this) so it cannot interleave with Send's scrambling
            // or a key change.
            lock (this)
            {
                try
                {
                    // 收到的字节数大于零
                    if (_e.Data != null && _e.Data.Length > 0)
                    {
                        // 新收到的数据放入缓冲
                        m_backBuffer.Seek(0, SeekOrigin.End);
                        // New bytes are always appended after whatever partial frame is still
                        // buffered.
                        m_backBuffer.Write(_e.Data, 0, _e.Data.Length);

                        // Loops while the buffer holds at least what the current stage needs, so
                        // one callback can yield several frames; too few bytes breaks out and
                        // waits for the next callback.
                        while (m_backBuffer.Length >= p_packetStruct.DealSize)
                        {
                            // Snapshot of the buffer; each stage below reads its bytes from offset
                            // 0 of it.
                            byte[] data = m_backBuffer.ToArray();

                            // 读取数据头1
                            if (!p_packetStruct.IsHeader1Set)
                            {
                                // Header 1 is decoded first because its bit fields decide how many
                                // bytes header 2 needs.
                                Int32 aa = (Int32)p_packetStruct.Header1Size;
                                if (data.Length < aa)
                                    break;
                                else if (p_packetStruct.SetRecvHeader1Buffer(data))
                                {
                                    OnRecvHeader1();

                                    // 缓冲处理
                                    m_backBuffer.Seek(0, SeekOrigin.Begin);
                                    // Drops the consumed bytes: the stream is rewound, truncated
                                    // to the remainder length and refilled with the bytes after
                                    // the header. Example: with 20 bytes buffered and a 2-byte
                                    // header, it ends up holding the last 18.
                                    m_backBuffer.SetLength(data.Length - aa);
                                    m_backBuffer.Write(data, aa, data.Length - aa);
                                    data = m_backBuffer.ToArray();
                                }
                                else
                                {
                                    CatDebugger.LogError("解包头1错误 异常");
                                    // Each stage failure logs, queues an error with its own code
                                    // and abandons the rest of this callback.
                                    AddMsg(NetMsgType.MsgType_Error, new SocketException(11007));
                                    return;
                                }
                            }

                            // 读取数据头2
                            if (!p_packetStruct.IsHeader2Set)
                            {
                                // Header 2's size depends on the widths decoded from header 1, so
                                // this stage starts only once header 1 is set.
                                Int32 bb = (Int32)p_packetStruct.Header2Size;
                                if (data.Length < bb)
                                    break;
                                else if (p_packetStruct.SetRecvHeader2Buffer(data))
                                {
                                    OnRecvHeader2();

                                    // 缓冲处理
                                    m_backBuffer.Seek(0, SeekOrigin.Begin);
                                    m_backBuffer.SetLength(data.Length - bb);
                                    m_backBuffer.Write(data, bb, data.Length - bb);
                                    data = m_backBuffer.ToArray();
                                }
                                else
                                {
                                    CatDebugger.LogError("解包头2错误 异常");
                                    AddMsg(NetMsgType.MsgType_Error, new SocketException(11008));
                                    return;
                                }
                            }

                            // 读取数据体
                            if (!p_packetStruct.IsBodySet)
                            {
                                Int32 cc = (Int32)p_packetStruct.BodySize;
                                if (data.Length < cc)
                                    break;

                                // 流程
                                if (cc > 1024 * 1024)
                                {
                                    // Bodies longer than 1024*1024 = 1048576 bytes are reported as
                                    // an error, and parsing of this callback stops.
                                    CatDebugger.LogError("包体过长错误");
                                    AddMsg(NetMsgType.MsgType_Error, new SocketException(11009));
                                    return;
                                }

                                if (p_packetStruct.SetRecvBodyBuffer(data))
                                {
                                    // OnRecvBody runs before the reset because it reads the
                                    // decoded header fields and the body buffer from
                                    // p_packetStruct.
                                    OnRecvBody();

                                    // 状态复位
                                    p_packetStruct = new PacketStruct();

                                    // 缓冲处理
                                    m_backBuffer.Seek(0, SeekOrigin.Begin);
                                    // Leftover bytes belong to the next frame, which the loop
                                    // parses with the fresh PacketStruct.
                                    m_backBuffer.SetLength(data.Length - cc);
                                    m_backBuffer.Write(data, cc, data.Length - cc);
                                    data = m_backBuffer.ToArray();
                                }
                                else
                                {
                                    CatDebugger.LogError("解包体错误 异常");
                                    AddMsg(NetMsgType.MsgType_Error, new SocketException(11010));
                                    return;
                                }
                            }
                            else
                            {
                                // Reached only when the body stage is already marked done, meaning
                                // the parse state was not reset after a frame.
                                CatDebugger.LogError("上个数据包结构未重置错误");
                                AddMsg(NetMsgType.MsgType_Error, new SocketException(11011));
                                return;
                            }
                        }
                    }
                    else
                    {
                        // 收到错误信息
                        CatDebugger.LogError("接收数据错误");
                        // A null or empty data callback is treated as a receive error.
                        AddMsg(NetMsgType.MsgType_Error, new SocketException(11011));
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from decoding, including the throws in the OnRecv methods,
                    // becomes a queued error with code -1 instead of escaping into the socket's
                    // thread.
                    CatDebugger.LogError(String.Format("接收数据 异常 {0} 堆栈 {1}", ex.Message, ex.StackTrace));
                    AddMsg(NetMsgType.MsgType_Error, new SocketException(-1));
                    return;
                }
            }
        }

        /// <summary>
        /// 收到包头1
        /// </summary>
        private void OnRecvHeader1()
        {
            // 解密
            if (b_protoEncryption)
            {
                // Header 1 bytes 0 and 1 are XORed with key bytes 0 and 1; a one-byte key is used
                // for both.
                if (a_recvSecret.Length != 0)
                {
                    p_packetStruct.a_recv_header1_buffer[0]
                        ^= a_recvSecret[0];

                    if (a_recvSecret.Length > 1)
                    {
                        p_packetStruct.a_recv_header1_buffer[1]
                            ^= a_recvSecret[1];
                    }
                    else
                    {
                        p_packetStruct.a_recv_header1_buffer[1]
                            ^= a_recvSecret[0];
                    }
                }
            }

            // 包体大小长度
            p_packetStruct.b_body_size_size = 0;
            // Byte 0 packs four 2-bit width codes, high to low: body size, code, receiver, sid;
            // codes 0,1,2,3 mean widths of 0,1,2,4 bytes. Example: 0x95 (10 01 01 01) gives a
            // 2-byte body size and 1-byte code, receiver and sid.
            int i = (p_packetStruct.a_recv_header1_buffer[0] >> 6);
            if (i == 0) p_packetStruct.b_body_size_size = 0;
            else if (i == 1) p_packetStruct.b_body_size_size = 1;
            else if (i == 2) p_packetStruct.b_body_size_size = 2;
            else if (i == 3) p_packetStruct.b_body_size_size = 4;
            else throw new Exception("OnRecvHeader1 body_size_size err");

            // 操作码长度
            p_packetStruct.b_code_size = 0;
            int j = ((p_packetStruct.a_recv_header1_buffer[0] >> 4) & 3);
            if (j == 0) p_packetStruct.b_code_size = 0;
            else if (j == 1) p_packetStruct.b_code_size = 1;
            else if (j == 2) p_packetStruct.b_code_size = 2;
            else if (j == 3) p_packetStruct.b_code_size = 4;
            else throw new Exception("OnRecvHeader1 code_size err");

            // 接收目标长度
            p_packetStruct.b_receiver_size = 0;
            int k = ((p_packetStruct.a_recv_header1_buffer[0] >> 2) & 3);
            if (k == 0) p_packetStruct.b_receiver_size = 0;
            else if (k == 1) p_packetStruct.b_receiver_size = 1;
            else if (k == 2) p_packetStruct.b_receiver_size = 2;
            else if (k == 3) p_packetStruct.b_receiver_size = 4;
            else throw new Exception("OnRecvHeader1 receiver_size err");

            // 唯一标识符长度
            p_packetStruct.b_sid_size = 0;
            int l = (p_packetStruct.a_recv_header1_buffer[0] & 3);
            if (l == 0) p_packetStruct.b_sid_size = 0;
            else if (l == 1) p_packetStruct.b_sid_size = 1;
            else if (l == 2) p_packetStruct.b_sid_size = 2;
            else if (l == 3) p_packetStruct.b_sid_size = 4;
            else throw new Exception("OnRecvHeader1 sid_size err");

            // 消息类型+消息体类型
            p_packetStruct.b_dest = (byte)((p_packetStruct.a_recv_header1_buffer[1] >> 2) + 64);
            // 支持的各自类型
            if (p_packetStruct.b_dest > 122)
            {
                // The dest is byte 1's upper six bits plus 64, giving 64..127, and 64 is mapped to
                // 0 below; for example 0x0A gives 2 + 64 = 66. Dests above 122 return here without
                // reading the message-type bits.
                return;
            }
            else if (p_packetStruct.b_dest == 64)
                p_packetStruct.b_dest = 0;
            // Byte 1's low two bits select Notify (1), Request (2) or Response (3); for example
            // 0x0A & 3 = 2, Request. A 0 throws, which the receive handler's catch turns into
            // error -1.
            int m = (p_packetStruct.a_recv_header1_buffer[1] & 3);
            if (m == 1) p_packetStruct.e_msgType = MessageType.Notify;
            else if (m == 2) p_packetStruct.e_msgType = MessageType.Request;
            else if (m == 3) p_packetStruct.e_msgType = MessageType.Response;
            else throw new Exception("OnRecvHeader1 msgType err");
        }

        /// <summary>
        /// 收到包头2
        /// </summary>
        private void OnRecvHeader2()
        {
            // 解密
            if (b_protoEncryption)
            {
                // The key index starts at Header1Size, so header 2's key stream continues from
                // where header 1 stopped and wraps to 0 at the key length.
                if (a_recvSecret.Length != 0)
                {
                    // 索引开始和结束
                    uint ll = p_packetStruct.Header1Size;
                    int ss = a_recvSecret.Length;

                    for (int ii = 0; ii != p_packetStruct.Header2Size; ++ii)
                    {
                        p_packetStruct.a_recv_header2_buffer[ii] ^= a_recvSecret[ll];
                        if (++ll == ss)
                            ll = 0;
                    }
                }
            }

            // 包体大小
            byte[] bb = new byte[p_packetStruct.b_body_size_size];
            // Header 2 holds its fields back to back: body size, code, receiver, sid, each with
            // the width taken from header 1.
            for (Int32 i = 0; i < p_packetStruct.b_body_size_size; i++)
            {
                bb[i] = p_packetStruct.a_recv_header2_buffer[i];
            }

            // Multi-byte fields are little-endian on the wire; on big-endian hosts the bytes are
            // reversed so BitConverter reads them correctly. Example: body size bytes 0x10 0x00
            // give 16.
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(bb);

            if (p_packetStruct.b_body_size_size == 0)
                p_packetStruct.i_body_size = 0;
            else if (p_packetStruct.b_body_size_size == 1)
                p_packetStruct.i_body_size = bb[0];
            else if (p_packetStruct.b_body_size_size == 2)
                p_packetStruct.i_body_size = BitConverter.ToUInt16(bb, 0);
            else if (p_packetStruct.b_body_size_size == 4)
                p_packetStruct.i_body_size = BitConverter.ToUInt32(bb, 0);
            else throw new Exception("OnRecvHeader2 body_size err");

            // 操作码
            byte[] cc = new byte[p_packetStruct.b_code_size];
            for (Int32 i = 0; i < p_packetStruct.b_code_size; i++)
            {
                // The code starts right after the body size field.
                cc[i] = p_packetStruct.a_recv_header2_buffer[(p_packetStruct.b_body_size_size) + i];
            }

            if (!BitConverter.IsLittleEndian)
                Array.Reverse(cc);

            Int32 w = p_packetStruct.b_code_size;
            if (w == 0)
                p_packetStruct.i_code = 0;
            else if (w == 1)
                p_packetStruct.i_code = cc[0];
            else if (w == 2)
                p_packetStruct.i_code = BitConverter.ToUInt16(cc, 0);
            else if (w == 4)
                p_packetStruct.i_code = BitConverter.ToUInt32(cc, 0);
            else
            {
                UnityEngine.Debug.Log("2 OnRecvHeader2 5");
                throw new Exception("OnRecvHeader2 code err");
            }

            // 目标
            byte[] dd = new byte[p_packetStruct.b_receiver_size];
            for (Int32 i = 0; i < p_packetStruct.b_receiver_size; i++)
            {
                // The receiver's offset is the body size width plus the code width.
                dd[i] = p_packetStruct.a_recv_header2_buffer[(p_packetStruct.b_body_size_size) + p_packetStruct.b_code_size + i];
            }

            if (!BitConverter.IsLittleEndian)
                Array.Reverse(dd);

            Int32 e = p_packetStruct.b_receiver_size;
            if (e == 0)
                p_packetStruct.i_receiver = 0;
            else if (e == 1)
                p_packetStruct.i_receiver = dd[0];
            else if (e == 2)
                p_packetStruct.i_receiver = BitConverter.ToUInt16(dd, 0);
            else if (e == 4)
                p_packetStruct.i_receiver = BitConverter.ToUInt32(dd, 0);
            else throw new Exception("OnRecvHeader2 receiver err");

            // 唯一标识符
            byte[] ee = new byte[p_packetStruct.b_sid_size];

            for (Int32 i = 0; i < p_packetStruct.b_sid_size; i++)
            {
                // The sid's offset is the sum of the three earlier widths; for example, widths 2,
                // 1, 1 put the sid at index 4.
                ee[i] = p_packetStruct.a_recv_header2_buffer[(p_packetStruct.b_body_size_size) + p_packetStruct.b_code_size + p_packetStruct.b_receiver_size + i];
            }

            if (!BitConverter.IsLittleEndian)
                Array.Reverse(ee);

            Int32 f = p_packetStruct.b_sid_size;
            if (f == 0)
                p_packetStruct.i_sid = 0;
            else if (f == 1)
                p_packetStruct.i_sid = ee[0];
            else if (f == 2)
                p_packetStruct.i_sid = BitConverter.ToUInt16(ee, 0);
            else if (f == 4)
                p_packetStruct.i_sid = BitConverter.ToUInt32(ee, 0);
            else throw new Exception("OnRecvHeader2 sid err");
        }

        /// <summary>
        /// 收到包体
        /// </summary>
        private void OnRecvBody()
        {
            // Taken before decryption and passed along with the ProtoRecv.
            DateTime startTime = DateTime.Now;

            // 解密
            if (b_protoEncryption)
            {
                // The body's key index is HeaderSize modulo the key length, which continues the
                // key stream across the frame. Example: with a seven-byte key and HeaderSize 9,
                // the body starts at key index 2.
                if (a_recvSecret.Length != 0)
                {
                    // 索引开始和结束
                    int ll = (int)(p_packetStruct.HeaderSize % (uint)a_recvSecret.Length);
                    int ss = a_recvSecret.Length;

                    // 加解密
                    for (int ii = 0; ii != p_packetStruct.i_body_size; ++ii)
                    {
                        p_packetStruct.a_recv_body_buffer[ii] ^= a_recvSecret[ll];
                        if (++ll == ss)
                            ll = 0;
                    }
                }
            }

            // Code 0 is a key update: its decrypted body becomes the new receive key and is never
            // delivered to a_ProtoRecvEvent.
            if (p_packetStruct.i_code == 0)
            {
                // 收到新的接收秘钥
                a_recvSecret = new byte[p_packetStruct.i_body_size];
                for (int i = 0; i < p_packetStruct.i_body_size; i++)
                {
                    a_recvSecret[i] = p_packetStruct.a_recv_body_buffer[i];
                }

                // 回应服务器
                byte[] buf = p_packetStruct.a_recv_body_buffer;
                // The reply is sent before a_sendSecret changes, so it is scrambled with the
                // previous send key; it goes to dest 0, which ValidateDest must allow for it to go
                // out.
                ProtoSend reply = new ProtoSend(OutCodes.None, MessageType.Notify, 0, buf);
                Send(reply.Pack(), 0);

                // 发送秘钥与接收秘钥一致
                a_sendSecret = new byte[a_recvSecret.Length];
                // From here on both directions use the same key bytes, held in separate arrays.
                for (int i = 0; i < a_recvSecret.Length; i++)
                {
                    a_sendSecret[i] = a_recvSecret[i];
                }
            }
            else
            {
                byte[] buf = p_packetStruct.a_recv_body_buffer;
                // All other codes are queued for DispatchMsg together with the decoded header
                // fields and the start time.
                AddMsg(NetMsgType.MsgType_Proto,
                    new ProtoRecv(p_packetStruct.i_code, p_packetStruct.i_receiver, p_packetStruct.i_sid, p_packetStruct.e_msgType, p_packetStruct.b_dest, buf, startTime)
                    );
            }
        }

        /// <summary>
        /// 添加消息
        /// </summary>
        private void AddMsg(NetMsgType _type, ProtoRecv _protoRecv)
        {
            // Each AddMsg overload fills only the field its type needs; DispatchMsg reads
            // ProtoRecv for Proto items and Error for Error items.
            NetMsgItem item = new NetMsgItem();
            item.Type = _type;
            item.ProtoRecv = _protoRecv;
            n_msgQueue.put(item);
        }

        /// <summary>
        /// 添加消息
        /// </summary>
        private void AddMsg(NetMsgType _type, SocketException _e)
        {
            NetMsgItem item = new NetMsgItem();
            item.Type = _type;
            item.Error = _e;
            n_msgQueue.put(item);
        }

        /// <summary>
        /// 添加消息
        /// </summary>
        private void AddMsg(NetMsgType _type)
        {
            NetMsgItem item = new NetMsgItem();
            item.Type = _type;
            n_msgQueue.put(item);
        }

        /// <summary>
        /// 分发消息
        /// </summary>
        internal void DispatchMsg()
        {
            // Null only before the first Connect.
            if (n_msgQueue == null)
                return;

            while (!n_msgQueue.empty())
            {
                NetMsgItem item = n_msgQueue.get();

                // 容错
                if (item == null)
                {
                    // Null items are skipped rather than ending the drain.
                    continue;
                }
                else
                {
                    // 协议消息
                    if (item.Type == NetMsgType.MsgType_Proto)
                    {
                        ProtoRecv pr = item.ProtoRecv;
                        if (pr != null)
                            FireProtoRecvEvent(pr);
                    }
                    else if (item.Type == NetMsgType.MsgType_Error)
                    {
                        // An Error item without an exception raises nothing, because
                        // FireErrorEvent ignores null.
                        FireErrorEvent(item.Error);
                    }
                    else if (item.Type == NetMsgType.MsgType_Connected)
                    {
                        FireConnectEvent();
                    }
                }
            }

            
        }

#region 消息触发

        /// <summary>
        /// 连接建立应用层触发
        /// </summary>
        private void FireConnectEvent()
        {
            if (a_SocketConnectedEvent == null)
                return;

            // Handlers run synchronously on the thread that calls DispatchMsg.
            a_SocketConnectedEvent(this);
        }

        /// <summary>
        /// 错误事件
        /// </summary>
        private void FireErrorEvent(SocketException _e)
        {
            if (_e == null || a_SocketErrorEvent == null)
                return;

            a_SocketErrorEvent(this, _e);
        }

        /// <summary>
        /// 协议接收事件
        /// </summary>
        private void FireProtoRecvEvent(ProtoRecv _protoRecv)
        {
            if (_protoRecv == null || a_ProtoRecvEvent == null)
                return;

            a_ProtoRecvEvent(_protoRecv);
        }

#endregion
}
}
