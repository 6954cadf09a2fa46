/*
 * Wraps one TCP client socket using the SocketAsyncEventArgs pattern and reports results through
 * four callback delegates. SocketConnect resets state, resolves the host and starts an
 * asynchronous connect. OnConnect reports the result and, on success, starts the receive chain,
 * where PostReceive and ProcessReceive alternate and each chunk is copied out of a BufferManager
 * slot for the receive callback. Outgoing packets go through a lock-guarded queue so only one send
 * is in flight: Send starts it, and fireSendEvent starts the next after the send callback. The
 * enable flag, cleared by Disconnect, makes completions and every fire method do nothing.
 */
using System.Net;
using System.Net.Sockets;
using System;
using System.Collections.Generic;

namespace NetClient {
    internal sealed class SocketClient : IDisposable {

        /// <summary>
        /// Recreated by every SocketConnect and set to null by Disconnect; PostReceive reads it
        /// into a local, so a null written between its check and its use does not matter.
        /// </summary>
        private Socket s_clientSocket;
        private SocketAsyncEventArgs s_connAsyncEventArgs;
        /// <summary>
        /// One args object reused for every receive; OnConnect creates it, and it takes a
        /// BufferManager slot before each ReceiveAsync.
        /// </summary>
        private SocketAsyncEventArgs s_recvAsyncEventArgs;

        private IPEndPoint addr_hostEndPoint;

        private BufferManager b_bufferMgr;

        /// <summary>
        /// Guards q_sendData and b_sending; Monitor locks are reentrant, so Send(byte[]) calling
        /// Send() and fireSendEvent calling Send() on the same thread do not deadlock.
        /// </summary>
        private object o_lockObj = new object(); // 线程同步锁
        private Queue<byte[]> q_sendData = new Queue<byte[]>(); // 发送数据包序列
        /// <summary>
        /// Cleared by Disconnect and set again by SocketConnect; while false, IO_Completed ignores
        /// completions, Send() empties the queue, PostReceive stops and no callback fires.
        /// </summary>
        private bool enable = true;

        internal Action<SocketClient, SocketEventArgs> a_ConnectEvent; // 连接完成事件
        internal Action<SocketClient, SocketEventArgs> a_SendEvent; // 发送完成事件
        internal Action<SocketClient, SocketEventArgs> a_ReceiveEvent; // 接收完成事件
        internal Action<SocketClient, SocketEventArgs> a_ErrorEvent; // 错误事件

        /// <summary>
        /// True from SendAsync until fireSendEvent runs; while true, Send(byte[]) only queues. A
        /// failed send goes to ProcessError, which leaves it true, so later packets stay queued
        /// until SocketConnect resets it.
        /// </summary>
        private bool b_sending; // 是否正在发送

        internal SocketClient(int _bufferSize, int _buffCount = 200) {
            // The first argument is _bufferSize * _buffCount and the second is _bufferSize; for
            // example, 4096 with the default 200 gives 819200 and 4096.
            b_bufferMgr = new BufferManager(_bufferSize * _buffCount, _bufferSize);
        }
        // 判断socket是否连接，如果没有初始化socket(s_clientSocket == null)则返回false，否则返回s_clientSocket.Connected
        internal bool Connected {
            get { return s_clientSocket != null && s_clientSocket.Connected; }
        }
        // 连接服务器
        internal void Connect(string _ip, int _port, bool _socketOpNodelay) {
            // Always passes false for isIpv6, so the socket is IPv4 and a host name resolves to
            // its last IPv4 address when it has one.
            SocketConnect(_ip, _port, _socketOpNodelay, false);
        }
        private void SocketConnect(string _ip, int _port, bool _socketOpNodelay, bool isIpv6) {
            try {
                CatDebugger.Log(string.Format("Socket connect to IP {0} PORT {1}", _ip, _port));
                // Reset before the new socket is made so a reconnect starts with fresh buffers, an
                // empty queue and no send marked in flight; this runs without taking o_lockObj.
                this.enable = true;
                b_bufferMgr.InitBuffer();
                b_sending = false;
                q_sendData.Clear();

                AddressFamily addressFamily = AddressFamily.InterNetwork;
                if (isIpv6) {
                    addressFamily = AddressFamily.InterNetworkV6;
                }

                s_clientSocket = new Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp);
                if (_socketOpNodelay) {
                    s_clientSocket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, true);
                }
                s_clientSocket.SendTimeout = 5000;

                IPAddress ipAddr = new IPAddress(0);
                if (!IPAddress.TryParse(_ip, out ipAddr)) {
                    IPHostEntry hostEntry = Dns.GetHostEntry(_ip);
                    IPAddress[] addresses = hostEntry.AddressList;
                    // Takes the last resolved address of the socket's family, else the last one; an
                    // empty list would throw IndexOutOfRangeException, which the catch does not handle.
                    ipAddr = Array.FindLast(addresses, a => a.AddressFamily == addressFamily) ?? addresses[addresses.Length - 1];
                }

                addr_hostEndPoint = new IPEndPoint(ipAddr, _port);

                //创建连接的异步对象,以及特定参数
                s_connAsyncEventArgs = new SocketAsyncEventArgs();

                // ConnectAsync below returns true when the connect finishes later and raises
                // Completed into OnConnect, and false when it already finished, in which case
                // Completed is not raised and OnConnect is called directly; either way OnConnect
                // runs once.
                s_connAsyncEventArgs.RemoteEndPoint = addr_hostEndPoint;

                //设置连接完成后的回调
                s_connAsyncEventArgs.Completed += OnConnect;

                //开始异步连接
                bool status = s_clientSocket.ConnectAsync(s_connAsyncEventArgs);

                //如果执行成功，则status为false   opsucc == false【同步完成】
                if (!status) {
                    //直接调用原方法
                    OnConnect(s_clientSocket, s_connAsyncEventArgs);
                }
            } catch (SocketException _e) {
                SocketEventArgs eventArgs = new SocketEventArgs();
                // Only the error code is carried into a new SocketException; the connect callback
                // is the only report of this failure, and exceptions of other types are not caught
                // here.
                eventArgs.Error = new SocketException(_e.ErrorCode);
                fireConnectEvent(eventArgs);
            }
        }

        private void OnConnect(Object _sender, SocketAsyncEventArgs _e) {
            //失败则回调fireConnectEvent(eventArgs)，并添加异常
            if (_e.SocketError != SocketError.Success) {
                SocketEventArgs eventArgs = new SocketEventArgs();
                eventArgs.Error = new SocketException((int)_e.SocketError);
                fireConnectEvent(eventArgs);

                // No receive is started after a failed connect.
                return;
            }
            //成功则fireConnectEvent
            SocketEventArgs successEvent = new SocketEventArgs();
            // Success is reported as a SocketException carrying SocketError.Success, so the
            // connect callback must check the code rather than whether Error is null.
            successEvent.Error = new SocketException((int)SocketError.Success);
            // The receive chain starts only after the connect callback returns; the socket goes
            // into UserToken so ProcessError can shut it down.
            fireConnectEvent(successEvent);

            //创建接收数据的异步处理事件
            s_recvAsyncEventArgs = new SocketAsyncEventArgs();

            //设置接收数据参数
            s_recvAsyncEventArgs.UserToken = s_clientSocket;

            //设置完成后的回调
            s_recvAsyncEventArgs.Completed += IO_Completed;

            //开始接收数据
            PostReceive();
        }
        // 发送数据
        internal void Send(byte[] _buf) {
            // Enqueueing and the b_sending check share one lock, so a packet cannot slip in
            // between fireSendEvent clearing b_sending and calling Send(); packets leave in the
            // order given.
            lock (o_lockObj) {
                q_sendData.Enqueue(_buf);

                if (!b_sending) {
                    Send();
                }
            }
        }

        /// <summary>
        /// Starts at most one send: it dequeues the head packet and issues SendAsync, and an empty
        /// queue does nothing. The next packet goes only when fireSendEvent runs after this one
        /// completes.
        /// </summary>
        internal void Send() {
            lock (o_lockObj) {
                if (!enable) {
                    q_sendData.Clear();
                    return;
                }

                if (q_sendData.Count > 0) {
                    byte[] buf = q_sendData.Dequeue();

                    bool status = true;

                    // A fresh args object per packet; SetBuffer points it at the caller's array
                    // without copying, so that array should stay unchanged until the send
                    // completes.
                    SocketAsyncEventArgs sendEventArgs = new SocketAsyncEventArgs();
                    sendEventArgs.UserToken = s_clientSocket;
                    sendEventArgs.Completed += IO_Completed;

                    //将要发送的数据复制到要发送的参数中
                    sendEventArgs.SetBuffer(buf, 0, buf.Length);

                    //开始发送数据
                    status = s_clientSocket.SendAsync(sendEventArgs);
                    // Set before the inline IO_Completed below: a synchronous completion runs
                    // fireSendEvent, which clears this flag and sends the next packet, and setting
                    // it afterwards would leave it stuck true.
                    b_sending = true;

                    //如果status为false 直接调用IO_Completed处理
                    if (!status && sendEventArgs != null) {
                        // A synchronous completion recurses through ProcessSend, fireSendEvent and
                        // Send() while the lock is still held.
                        IO_Completed(s_clientSocket, sendEventArgs);
                    }
                }
            }
        }
        // 关闭Socket客户端连接
        internal void Disconnect() {
            try {
                // Cleared first so completions arriving while or after the socket closes are
                // dropped by IO_Completed and the fire methods instead of reaching the callbacks.
                this.enable = false;
                addr_hostEndPoint = null;
                if (s_clientSocket != null) {
                    if (s_clientSocket.Connected) {
                        s_clientSocket.Shutdown(SocketShutdown.Both);
                    }

                    s_clientSocket.Close();
                    // After this, Connected returns false and PostReceive stops; a later
                    // SocketConnect creates a new socket.
                    s_clientSocket = null;
                }
            } catch (Exception e) {
                // Errors from shutdown or close are only logged, not rethrown.
                CatDebugger.LogError(string.Format("关闭网络连接异常 {0} ", e.Message));
                
            }
        }
        /// <summary>
        /// Set while PostReceive handles a receive that completed synchronously: the next receive
        /// that ProcessReceive then asks for is posted by PostReceive's loop, not by recursion.
        /// </summary>
        private bool b_receivingInline;
        /// <summary>
        /// Set by a nested PostReceive call to ask the outer loop for one more receive.
        /// </summary>
        private bool b_receiveAgain;
        /// <summary>
        /// For example, if three receives in a row complete synchronously, the PostReceive call
        /// inside each ProcessReceive only sets b_receiveAgain and this loop issues the next one,
        /// so the stack does not grow. When ReceiveAsync returns true the loop ends, and Completed
        /// later enters IO_Completed with b_receivingInline false.
        /// </summary>
        private void PostReceive() {
            if (b_receivingInline) {
                b_receiveAgain = true;
                return;
            }
            bool status;
            do {
                b_receiveAgain = false;
                Socket socket = s_clientSocket;
                if (!enable || socket == null) {
                    return;
                }
                //分配这个异步接收相关联的内存缓冲区
                if (!b_bufferMgr.SetBuffer(s_recvAsyncEventArgs)) {
                    //如果内存缓冲区不够,则抛出错误信息并断开客户端连接
                    CatDebugger.LogError("网络IO错误:接收错误:缓存空间不足");

                    // The error is fired before Disconnect because Disconnect clears enable, after
                    // which fireErrorEvent would drop it.
                    fireErrorEvent(new SocketException(-1));
                    Disconnect();

                    return;
                }

                try {
                    status = socket.ReceiveAsync(s_recvAsyncEventArgs);
                } catch (ObjectDisposedException) {
                    // The socket was closed between the check above and this call; the slot just
                    // taken is returned before leaving.
                    b_bufferMgr.FreeBuffer(s_recvAsyncEventArgs);
                    return;
                }
                //如果同步完成，则直接调用IO_Completed处理
                if (!status) {
                    b_receivingInline = true;
                    IO_Completed(socket, s_recvAsyncEventArgs);
                    b_receivingInline = false;
                }
            } while (!status && b_receiveAgain);
        }

        /// <summary>
        /// Only Receive and Send completions arrive here, because connect completions reach
        /// OnConnect through their own args object; any other operation throws.
        /// </summary>
        private void IO_Completed(object _sender, SocketAsyncEventArgs _e) {
            if (!enable) {
                return;
            }
            switch (_e.LastOperation) {
                case SocketAsyncOperation.Receive:
                    ProcessReceive(_e);
                    break;
                case SocketAsyncOperation.Send:
                    ProcessSend(_e);
                    break;
                default:
                    throw new ArgumentException(string.Format("网络IO错误:SocketAsyncOperation错误 {0}", _e.LastOperation));
            }
        }

        private void ProcessSend(SocketAsyncEventArgs _e) {
            if (_e.SocketError == SocketError.Success) {
                SocketEventArgs eventArgs = new SocketEventArgs();
                eventArgs.Error = new SocketException((int)SocketError.Success);

                fireSendEvent(eventArgs);
            } else {
                CatDebugger.LogError(string.Format(string.Format("网络IO错误:发送错误:错误代码{0}", _e.SocketError)));
                ProcessError(_e);
            }
        }

        /// <summary>
        /// A success with 0 bytes, which TCP uses when the peer closes its side, matches neither
        /// branch: no callback fires and no further receive is posted.
        /// </summary>
        private void ProcessReceive(SocketAsyncEventArgs _e) {
            if (_e.SocketError == SocketError.Success && _e.BytesTransferred > 0) {
                SocketEventArgs eventArgs = new SocketEventArgs();
                eventArgs.Error = new SocketException((int)SocketError.Success);

                //将接收到的数据复制到新声明的数组中 
                byte[] buffer = new byte[_e.BytesTransferred];
                // Copied out because the slot is freed next and reused by the following receive;
                // for example, 37 bytes at Offset 8192 become a new 37-byte array.
                Array.Copy(_e.Buffer, _e.Offset, buffer, 0, _e.BytesTransferred);

                eventArgs.Data = buffer;

                // Freed before PostReceive so that call's SetBuffer can take a slot again.
                b_bufferMgr.FreeBuffer(_e);

                fireReceiveEvent(eventArgs);
                //接收完成后在此Post一个异步接收事件
                //为下一次接收数据做准备
                PostReceive();
            } else if (_e.SocketError != SocketError.Success) {
                CatDebugger.LogWarning(string.Format(string.Format("网络IO错误:接收错误:错误代码{0}", _e.SocketError)));
                ProcessError(_e);
            }
        }
        // 错误处理
        private void ProcessError(SocketAsyncEventArgs _e) {
            // The socket stored in UserToken by OnConnect or Send(); this path leaves enable and
            // s_clientSocket unchanged.
            Socket s = _e.UserToken as Socket;
            if (s.Connected) {
                //关闭客户端socket连接
                try {
                    s.Shutdown(SocketShutdown.Both);
                } catch (Exception) {
                } finally {
                    // Close runs only if the socket still reports Connected after the shutdown
                    // attempt.
                    if (s.Connected) {
                        s.Close();
                    }
                }
            }

            // The error callback gets the raw SocketError code of the failed operation.
            fireErrorEvent(new SocketException((int)_e.SocketError));
        }

        private void fireConnectEvent(SocketEventArgs _e) {
            if (!enable) {
                return;
            }

            if (a_ConnectEvent != null) {
                a_ConnectEvent(this, _e);
            }
        }

        private void fireSendEvent(SocketEventArgs _e) {
            if (!enable) {
                return;
            }

            // The send callback, clearing b_sending and starting the next send all happen under
            // one lock, so another thread's Send(byte[]) cannot start a second send in between;
            // the callback therefore runs with the lock held.
            lock (o_lockObj) {
                if (a_SendEvent != null) {
                    a_SendEvent(this, _e);
                }

                b_sending = false;

                Send();
            }
        }

        private void fireReceiveEvent(SocketEventArgs _e) {
            if (!enable) {
                return;
            }

            if (a_ReceiveEvent != null) {
                a_ReceiveEvent(this, _e);
            }
        }

        private void fireErrorEvent(SocketException _e) {
            if (!enable) {
                return;
            }

            if (a_ErrorEvent != null) {
                SocketEventArgs eventArgs = new SocketEventArgs();
                eventArgs.Error = _e;

                a_ErrorEvent(this, eventArgs);
            }
        }

        #region 异步释放托管代码资源
        /// <summary>
        /// 异步释放托管代码资源
        /// </summary>
        public void Dispose() {
            // Closes only a connected socket and, unlike Disconnect, leaves enable and the field
            // as they are.
            if (s_clientSocket != null && s_clientSocket.Connected) {
                s_clientSocket.Close();
            }
        }
        #endregion 异步释放托管代码资源
    }
}
