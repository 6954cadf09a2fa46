/*
 * Base class for a client network session. It opens a socket through a ProtoControler, hands
 * received protocols to registered handlers, and matches each response to the request that asked
 * for it by its Sid. It keeps two parallel sets of tables. The interal set serves InteralSend and
 * DoInteralProtoRecv while the session is building, and the ordinary set serves Send and
 * DoProtoRecv after SetBuilt; OnProtoRecv chooses between them by b_flag_building. The build flags
 * move through SetBuild or SetReBuild, then SocketConnect, then SetBuilt, and Destroy resets them.
 * Static members are shared by every session and hold the main-session choice, the ping figures
 * and a received-protocol counter.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace NetClient
{
    public class Session
    {
        #region Simple
        /// <summary>
        /// Time of the last received protocol. It starts at DateTime.MinValue, so the first
        /// RecvProtoAdditionSec call always sees a gap over one second and restarts the count.
        /// </summary>
        static private DateTime d_lastRecvProtoDateTime;
        /// <summary>
        /// Stores the flag in the static b_openWaitingWin, shared by all sessions, and logs the new
        /// value.
        /// </summary>
        static public void OpenWaitWin(bool _openWaitingWin)
        {
            CatDebugger.Log(string.Format("<color=red>Session.OpenWaitWin = {0}</color>", _openWaitingWin));
            b_openWaitingWin = _openWaitingWin;
        }

        /// <summary>
        /// Chooses which session type counts as the main one for Ping and PingWithUnpack. It is
        /// shared by all Session instances, and within this class only Destroy changes it.
        /// </summary>
        static protected SessionType e_mainSession = NetClient.SessionType.None;
        static protected bool b_openWaitingWin = false;
        /// <summary>
        /// The SDK and login-manager flags each carry the time they were last set; SetSDKSession
        /// and SetLoginMgrSession update flag and time together.
        /// </summary>
        static protected bool s_SDKSession = false;
        static protected DateTime d_sdkSessionTime = DateTime.Now;
        static protected bool b_LoginMgrSession = false;
        static protected DateTime d_loginMgrSessionTime = DateTime.Now;
        /// <summary>
        /// Stamps the time on every call, even when the value is unchanged, so the time marks the
        /// last call rather than the last change.
        /// </summary>
        static public void SetSDKSession(bool _enable)
        {
            s_SDKSession = _enable;
            d_sdkSessionTime = DateTime.Now;
        }
        static public void SetLoginMgrSession(bool _enable)
        {
            b_LoginMgrSession = _enable;
            d_loginMgrSessionTime = DateTime.Now;
        }

        // 记录发送协议间隔时间，若>0，则发送下一个协议后，必须间隔这个时间后才能再发送一个协议。以毫秒计
        static public long l_sendTimeDur = -1;
        
        // 用于记录当前主动连接的会话的延迟（现在是在心跳包里定时记录）
        static protected long l_logicSessionPing = -1;
        static protected long l_fightSessionPing = -1;
        //甄别延迟，比上一次发包耗时包括服务器逻辑，收包耗时包括发包客户端逻辑
        static protected long l_logicSessionPingWithUnpack = -1;
        static protected long l_fightSessionPingWithUnpack = -1;
        /// <summary>
        /// Reports the ping of whichever session e_mainSession names. The fields start at -1,
        /// meaning not measured, so a negative value reads as 0, and so does a main session of
        /// None. Example: with FightSession as main and l_fightSessionPing still -1, Ping returns
        /// 0.
        /// </summary>
        static public long Ping
        {
            get
            {
                if (e_mainSession == SessionType.LogicSession)
                {
                    return (l_logicSessionPing >= 0) ? (l_logicSessionPing) : (0);
                }
                else if (e_mainSession == SessionType.FightSession)
                {
                    return (l_fightSessionPing >= 0) ? (l_fightSessionPing) : (0);
                }

                return 0;
            }
        }
        /// <summary>
        /// Empty in this class, so the calls from DoProtoRecv, DoInteralProtoRecv and Destroy
        /// change no static ping field unless a subclass overrides it.
        /// </summary>
        public virtual void SetPing(long _ping)
        {

        }
        /// <summary>
        /// Uses the same choice as Ping but over the WithUnpack figures, which the receive paths
        /// pass to SetPingWithUnpack from NetWorkIntervalWithUnpack.
        /// </summary>
        static public long PingWithUnpack
        {
            get
            {
                if (e_mainSession == SessionType.LogicSession)
                {
                    return (l_logicSessionPingWithUnpack >= 0) ? (l_logicSessionPingWithUnpack) : (0);
                }
                else if (e_mainSession == SessionType.FightSession)
                {
                    return (l_fightSessionPingWithUnpack >= 0) ? (l_fightSessionPingWithUnpack) : (0);
                }

                return 0;
            }
        }
        public virtual void SetPingWithUnpack(long _ping)
        {

        }

        /// <summary>
        /// Length of the current run of received protocols in which each arrived within 1000 ms of
        /// the one before. Time alone does not reset it, so it keeps its last value while nothing
        /// arrives.
        /// </summary>
        static int i_protosDuringSec = 0;
        static public int ProtosDuringSec 
        { 
            get 
            { 
                return i_protosDuringSec; 
            } 
        }
        /// <summary>
        /// Called once per received protocol by both receive paths. A gap of more than 1000 ms
        /// restarts the count at 0 before this protocol is counted, while exactly 1000 ms continues
        /// the run. Example: arrivals at 0, 600, 1200 and 1800 ms give 1, 2, 3 and 4, even though
        /// they span 1.8 s; a further arrival at 3000 ms has a gap of 1200 ms and gives 1.
        /// </summary>
        static public void RecvProtoAdditionSec()
        {
            var _now = DateTime.Now;
            if ((_now - d_lastRecvProtoDateTime).TotalMilliseconds > 1000)
            {
                i_protosDuringSec = 0;
            }
            i_protosDuringSec++;
            d_lastRecvProtoDateTime = _now;
        }
        #endregion

        protected INetWaitingWin n_netWaitingWin;

        /// <summary>
        /// Owns the socket. SocketConnect wires its connected, error and receive events to this
        /// session, and every send in this class goes through it.
        /// </summary>
        protected ProtoControler p_protoControler;

        /// <summary>
        /// Aborted and set to null before each new connection, on rebuild, on socket error and on
        /// Destroy, so at most one session thread is kept.
        /// </summary>
        protected Thread t_sessionThread;

        /// <summary>
        /// b_flag_isBuilt means the session is open, not that the socket is up: SetBuild and
        /// SetReBuild set it and only Destroy clears it. b_flag_building sends receipts to the
        /// interal tables, and b_flag_rebuild marks the current build as a rebuild.
        /// </summary>
        protected bool b_flag_building;
        protected bool b_flag_rebuild;
        protected bool b_flag_isBuilt;

        /// <summary>
        /// Within this class these two are only reset, by Destroy.
        /// </summary>
        protected bool b_flag_session_build_timeout_alert = false;
        protected float f_last_session_build_timeout_alert_time = 0f;
        
        /// <summary>
        /// Address given to SetBuild, kept as strings for later use; Destroy empties both.
        /// </summary>
        protected string s_initBuildIP = string.Empty;
        protected string s_initBuildPort = string.Empty;

        /// <summary>
        /// True from SocketConnect until OnSocketConnected runs; Destroy also clears it.
        /// </summary>
        protected bool b_connecting;

        /// <summary>
        /// i_realMaxWaitTime2rebuild starts equal to i_maxWaitTime2rebuild, and DoProtoRecv copies
        /// the configured value back on every ordinary response.
        /// </summary>
        protected int i_maxWaitTime2notify;
        protected int i_maxWaitTime2rebuild;
        protected int i_realMaxWaitTime2rebuild;
        /// <summary>
        /// Starts at 1 and rises by one on each SetReBuild; SetBuilt and Destroy set it back to 0.
        /// </summary>
        protected int i_rebuild_count = 1;

        /// <summary>
        /// A multicast delegate. Destroy sets it to null, so subscribers must register again after
        /// a Destroy.
        /// </summary>
        protected Action a_SessionBuiltEvent;

        // 内部协议通知处理器
        protected Dictionary<InCodes, List<Action<ProtoRecv>>> d_interal_notifyProtolHandler = new Dictionary<InCodes, List<Action<ProtoRecv>>>();

        //--------------------------------------------------------------------------------------------------
        // 内部协议接收处理器和相关队列
        protected Dictionary<UInt32, Action<ProtoSend, ProtoRecv>> d_interal_responseProtoHandler = new Dictionary<UInt32, Action<ProtoSend, ProtoRecv>>();
        /// <summary>
        /// The four interal tables are keyed by the request Sid and filled together by InteralSend.
        /// DoInteralProtoRecv removes all four entries when the matching response arrives, and
        /// SetReBuild and Destroy clear them.
        /// </summary>
        protected Dictionary<UInt32, ProtoSend> d_interal_protoSendWaitingResp = new Dictionary<UInt32, ProtoSend>();
        protected Dictionary<UInt32, DateTime> d_interal_protoReadyTime = new Dictionary<UInt32, DateTime>();
        protected List<UInt32> l_interal_protoSendSid = new List<UInt32>();
        //--------------------------------------------------------------------------------------------------
        // 通知处理器
        protected Dictionary<InCodes, List<Action<ProtoRecv>>> d_notifyProtolHandler = new Dictionary<InCodes, List<Action<ProtoRecv>>>();
        //--------------------------------------------------------------------------------------------------
        // 协议接收处理器和相关队列
        protected Dictionary<UInt32, Action<ProtoSend, ProtoRecv>> d_responseProtoHandler = new Dictionary<UInt32, Action<ProtoSend, ProtoRecv>>();
        /// <summary>
        /// Same shape, used by Send and DoProtoRecv. SetReBuild does not clear these, so requests
        /// sent before a rebuild stay pending; only Destroy clears them.
        /// </summary>
        protected Dictionary<UInt32, ProtoSend> d_protoSendWaitingResp = new Dictionary<UInt32, ProtoSend>();
        protected Dictionary<UInt32, DateTime> d_protoReadyTime = new Dictionary<UInt32, DateTime>();
        protected List<UInt32> l_protoSendSid = new List<UInt32>();
        //--------------------------------------------------------------------------------------------------
        // 协议等待发送队列
        protected Queue<ProtoSend> q_proto2send = new Queue<ProtoSend>();
        /// <summary>
        /// Send fills this in lockstep with q_proto2send while disconnected, so the nth handler
        /// belongs to the nth proto; a queued handler may be null.
        /// </summary>
        protected Queue<Action<ProtoSend, ProtoRecv>> q_proto2sendHandler = new Queue<Action<ProtoSend, ProtoRecv>>();
        //--------------------------------------------------------------------------------------------------

        protected Session(SessionType _sessionType, int _maxWaitTime2notify, int _maxWaitTime2rebuild, int _maxTotalBuildingTime2rebuild, INetWaitingWin _netWaitingWin)
        {
            this.SessionType = _sessionType;
            this.n_netWaitingWin = _netWaitingWin;

            this.i_maxWaitTime2notify = _maxWaitTime2notify;
            this.i_maxWaitTime2rebuild = _maxWaitTime2rebuild;
            this.i_realMaxWaitTime2rebuild = _maxWaitTime2rebuild;
            this.i_maxTotalBuildingTime2rebuild = _maxTotalBuildingTime2rebuild;

            p_protoControler = new ProtoControler(4096, 100);
        }

        private SessionType _SessionType;
        /// <summary>
        /// Set once by the constructor through the protected setter.
        /// </summary>
        public SessionType SessionType
        {
            get
            {
                return _SessionType;
            }
            protected set
            {
                _SessionType = value;
            }
        }
        /// <summary>
        /// Becomes true at SetBuild or SetReBuild, before the socket connects, and stays true until
        /// Destroy.
        /// </summary>
        public bool IsBuilt
        {
            get
            {
                return b_flag_isBuilt;
            }
        }

        /// <summary>
        /// 每帧调用
        /// </summary>
        public virtual void OnFrameUpdate()
        {
        }

        /// <summary>
        /// Uses +=, so registering the same delegate twice makes it run twice; -= removes one copy.
        /// </summary>
        public void RegSessionBuiltEvent(Action _event)
        {
            a_SessionBuiltEvent += _event;
        }
        public void UnRegSessionBuiltEvent(Action _event)
        {
            a_SessionBuiltEvent -= _event;
        }
        /// <summary>
        /// 注册通知协议处理器
        /// </summary>
        /// <param name="_code">协议编号</param>
        /// <param name="_handler">协议处理器</param>
        public void RegNotifyHandler(InCodes _code, Action<ProtoRecv> _handler)
        {
            // When the code is missing, TryGetValue leaves _responseTmp null, so this branch
            // always creates a new list and stores it under the code.
            List<Action<ProtoRecv>> _responseTmp;

            if (!d_notifyProtolHandler.TryGetValue(_code, out _responseTmp))
            {
                if (_responseTmp == null)
                {
                    _responseTmp = new List<Action<ProtoRecv>>();
                }

                d_notifyProtolHandler.Add(_code, _responseTmp);
            }

            // Duplicates are found by delegate equality and skipped, so a method registered twice
            // still runs once per notice.
            if (!_responseTmp.Contains(_handler))
            {
                _responseTmp.Add(_handler);
            }
        }
        /// <summary>
        /// 注销通知协议处理器
        /// </summary>
        /// <param name="_code">协议编号</param>
        /// <param name="_handler">协议处理器</param>
        public void UnregNotifyHandler(InCodes _code, Action<ProtoRecv> _handler)
        {
            // Removes only the handler, and the list stays in the dictionary even when empty. A
            // notice whose code maps to an empty list then reaches no handler, and DoProtoRecv
            // does not forward it to Lua, because forwarding happens only when the code has no
            // entry at all.
            List<Action<ProtoRecv>> _responseTmp;
            if (d_notifyProtolHandler.TryGetValue(_code, out _responseTmp))
            {
                if (_responseTmp != null)
                {
                    if (_responseTmp.Contains(_handler))
                    {
                        _responseTmp.Remove(_handler);
                    }
                }
            }
        }

        /// <summary>
        /// 注册内部协议处理器
        /// </summary>
        /// <param name="_code">协议编号</param>
        /// <param name="_handler">协议处理器</param>
        public void RegInteralNotifyHandler(InCodes _code, Action<ProtoRecv> _handler)
        {
            // Same as RegNotifyHandler, but fills the table that DoInteralProtoRecv reads while
            // the session is building.
            List<Action<ProtoRecv>> _responseTmp;

            if (!d_interal_notifyProtolHandler.TryGetValue(_code, out _responseTmp))
            {
                if (_responseTmp == null)
                {
                    _responseTmp = new List<Action<ProtoRecv>>();
                }

                d_interal_notifyProtolHandler.Add(_code, _responseTmp);
            }

            if (!_responseTmp.Contains(_handler))
            {
                _responseTmp.Add(_handler);
            }
        }
        /// <summary>
        /// 注销内部协议处理器
        /// </summary>
        /// <param name="_code">协议编号</param>
        /// <param name="_handler">协议处理器</param>
        public void UnregInteralNotifyHandler(InCodes _code, Action<ProtoRecv> _handler)
        {
            // Same as UnregNotifyHandler for the interal table; an emptied list also stays in
            // place here.
            List<Action<ProtoRecv>> _responseTmp;
            if (d_interal_notifyProtolHandler.TryGetValue(_code, out _responseTmp))
            {
                if (_responseTmp != null)
                {
                    if (_responseTmp.Contains(_handler))
                    {
                        _responseTmp.Remove(_handler);
                    }
                }
            }
        }

        /// <summary>
        /// Empty in this class; InteralSend calls it when the socket is down during a build.
        /// </summary>
        protected virtual void JudgeAndDoRebuild()
        {

        }
        /// <summary>
        /// Empty in this class, like OnBuilt below.
        /// </summary>
        protected virtual void ReBuild()
        {

        }
        protected virtual void OnBuilt()
        {

        }
        /// <summary>
        /// 启动会话
        /// </summary>
        protected void SetBuild(string _initBuildIP, string _initBuildPort)
        {
            //设置创建会话操作进行中
            b_flag_isBuilt = true;
            // Setting isBuilt before any connection makes Send, InteralSend and OnProtoRecv accept
            // traffic from here on. Setting building sends receipts to the interal tables until
            // SetBuilt.
            b_flag_building = true;
            // Stamps the start of this build attempt; SetReBuild stamps it again on each rebuild.
            d_startBuildingTime = DateTime.Now;
            //设置不是重建
            b_flag_rebuild = false;

            // Kept for later rebuilds, since SetReBuild takes no address.
            s_initBuildIP = _initBuildIP;
            s_initBuildPort = _initBuildPort;
        }
        /// <summary>
        /// 重新启动会话
        /// </summary>
        protected void SetReBuild()
        {
            //设置创建会话操作进行中
            b_flag_isBuilt = true;
            b_flag_building = true;
            d_startBuildingTime = DateTime.Now;
            //设置是重建
            b_flag_rebuild = true;
            // The count starts at 1, so the first rebuild after construction makes it 2, while a
            // rebuild after SetBuilt makes it 1.
            i_rebuild_count++;

            // Tears down the previous thread and connection first, in the same order as
            // SocketConnect and OnSocketError.
            if (t_sessionThread != null)
            {
                if (t_sessionThread.IsAlive)
                {
                    t_sessionThread.Abort();
                }
            }
            t_sessionThread = null;

            p_protoControler.Disconnect();

            // Only the interal pending requests are dropped; the ordinary ones in
            // d_responseProtoHandler survive the rebuild.
            d_interal_responseProtoHandler.Clear();
            d_interal_protoSendWaitingResp.Clear();
            d_interal_protoReadyTime.Clear();
            l_interal_protoSendSid.Clear();
        }
        /// <summary>
        /// 设置启动成功
        /// </summary>
        protected void SetBuilt()
        {
            // Leaves b_flag_isBuilt true, so from here OnProtoRecv passes receipts to DoProtoRecv
            // and the ordinary handlers.
            b_flag_building = false;
            b_flag_rebuild = false;
            i_rebuild_count = 0;
        }

        /// <summary>
        /// 连接到服务器并处理协议
        /// </summary>
        protected void SocketConnect(string _ip, string _port, byte[] _connectDest, bool _protoEncryption, Action _socketConnectCallBack, bool _socketOpNodelay)
        {
            // Each call replaces any existing connection: it aborts the thread, disconnects the
            // socket and overwrites the one-shot connect callback.
            CatDebugger.Log(string.Format("Session.SocketConnect : SessionType:{0} Ip:{1} Port:{2}", SessionType, _ip, _port));

            if (t_sessionThread != null)
            {
                if (t_sessionThread.IsAlive)
                {
                    t_sessionThread.Abort();
                }
            }
            t_sessionThread = null;

            p_protoControler.Disconnect();

            //保存回调方法
            this.a_socketConnectCallBack = _socketConnectCallBack;

            //注册socket协议处理器
            p_protoControler.a_SocketConnectedEvent = OnSocketConnected;
            // The events are assigned with = rather than +=, so each ProtoControler event keeps a
            // single subscriber, this session.
            p_protoControler.a_SocketErrorEvent = OnSocketError;
            p_protoControler.a_ProtoRecvEvent = OnProtoRecv;

            var _ipPort = new String[] { _ip, _port };

            // int.Parse throws FormatException for a non-numeric port and OverflowException for
            // one outside the int range. In either case b_connecting and d_startConnectingTime
            // below are not set.
            p_protoControler.Connect(_ipPort[0], int.Parse(_ipPort[1]), _connectDest, _protoEncryption, _socketOpNodelay);

            b_connecting = true;
            d_startConnectingTime = DateTime.Now;
        }

        // 把生成好的协议回调委托缓存起来
        private Action a_socketConnectCallBack = null;

        protected void OnSocketConnected(ProtoControler _protoControler)
        {
            //socket连接上了
            CatDebugger.Log("Session.SocketConnectedEvent");
            b_connecting = false;

            // The callback runs at most once: it is cleared after running, OnSocketError drops it,
            // and the next SocketConnect replaces it.
            if (a_socketConnectCallBack != null)
            {
                a_socketConnectCallBack();
                a_socketConnectCallBack = null;
            }
            else
            {
                CatDebugger.Log("Session.SocketConnectCallBack is null");
            }

        }
        /// <summary>
        /// Tears down the thread and socket, drops the pending connect callback, then calls
        /// OnSessionErr, which is empty in this class. b_connecting keeps whatever value it had.
        /// </summary>
        protected void OnSocketError(ProtoControler _protoControler, SocketException _e)
        {
            //错误信息 以及错误编号
            CatDebugger.LogWarning(String.Format("Session.OnSocketError : msg {0} - errorCode {1}", _e.Message, _e.ErrorCode));

            if (t_sessionThread != null)
            {
                if (t_sessionThread.IsAlive)
                {
                    t_sessionThread.Abort();
                }
            }
            t_sessionThread = null;

            p_protoControler.Disconnect();

            a_socketConnectCallBack = null;

            this.OnSessionErr();
        }
        protected void OnProtoRecv(ProtoRecv _protoRecv)
        {
            // Receipts before SetBuild or after Destroy are logged and dropped.
            if (!b_flag_isBuilt)
            {
                CatDebugger.LogError(string.Format("Session.ProtoRecvEvent err : 回话已经关闭 协议号:{0} sid:{1}", _protoRecv.InCode, _protoRecv.Sid));
                return;
            }

            // While building, only the interal handlers and tables see receipts, and HoldNotify is
            // not consulted.
            if (b_flag_building)
            {
                DoInteralProtoRecv(_protoRecv);
            }
            else
            {
                DoProtoRecv(_protoRecv);
            }
        }
        /// <summary>
        /// A session that is not ready for notices yet keeps them (and hands them back through
        /// OnProtoRecv later) by returning true; by default every notice goes to its handlers.
        /// </summary>
        protected virtual bool HoldNotify(ProtoRecv _protoRecv)
        {
            return false;
        }
        /// <summary>
        /// Ordinary receive path, after SetBuilt. Notices go to HoldNotify and then to their
        /// handler list or to Lua. Responses are matched by Sid against the four tables that Send
        /// filled.
        /// </summary>
        private void DoProtoRecv(ProtoRecv _protoRecv)
        {
            //增加每秒记录的协议
            RecvProtoAdditionSec();
            mgDebug.NetRecv(_protoRecv.Info());
            MessageType _msgType = _protoRecv.MsgType;
            UInt32 _sid = _protoRecv.Sid;
            InCodes _protoCode = _protoRecv.InCode;
            if (_msgType == MessageType.Notify)
            {
                //通知
                if (HoldNotify(_protoRecv))
                {
                    return;
                }
                List<Action<ProtoRecv>> _notifyHandler;

                // Handlers run in registration order and null entries are skipped. An exception
                // from one handler leaves DoProtoRecv and skips the handlers after it.
                if (d_notifyProtolHandler.TryGetValue(_protoRecv.InCode, out _notifyHandler))
                {
                    if (_notifyHandler != null && _notifyHandler.Count > 0)
                    {
                        for (int i = 0; i < _notifyHandler.Count; i++)
                        {
                            Action<ProtoRecv> _handler = _notifyHandler[i];

                            if (_handler != null)
                            {
                                _handler(_protoRecv);
                            }
                        }
                    }
                }
                else
                {
                    // A code with no list at all goes to Lua through AppFacade's "NetMessage"
                    // command, with the code name and the body stream. PingNotify is neither
                    // forwarded nor reported as missing. The "not found" log below is written
                    // whether or not Lua took the message.
                    if (_protoCode != InCodes.PingNotify)
                    {
                        if (LuaFramework.AppFacade.Instance != null)
                        {

                            CatDebugger.Log(string.Format("Session.DoProtoRecv : Lua handle 协议号:{0}", _protoCode));
                            LuaFramework.AppFacade.Instance.SendMessageCommand("NetMessage", _protoCode.ToString(), _protoRecv.GetProtoBodyStream());

                        }
                        CatDebugger.Log(String.Format("Session.DoProtoRecv err : 找不到通知处理器 协议号:{0}", _protoCode));
                    }
                }
            }
            else if (_msgType == MessageType.Response)
            {
                //收到协议
                //增加重试次数
                i_realMaxWaitTime2rebuild = i_maxWaitTime2rebuild;

                //响应
                Action<ProtoSend, ProtoRecv> _respHandler;
                // Every response, matched or not, has already restored i_realMaxWaitTime2rebuild
                // above. The handler entry is removed before the other three tables are checked,
                // so if any of them lacks the Sid the method returns with the handler gone and
                // never called. Each lookup still runs, so the other tables are cleaned too.
                if (d_responseProtoHandler.TryGetValue(_sid, out _respHandler))
                {
                    if (!d_responseProtoHandler.Remove(_sid))
                    {
                        CatDebugger.LogError("移除不掉");
                    }

                    ProtoSend _sendProto;
                    DateTime _readyTime;
                    bool _err = false;

                    if (l_protoSendSid.Contains(_sid))
                    {
                        if (!l_protoSendSid.Remove(_sid))
                        {
                            CatDebugger.LogError("移除不掉");
                        }
                    }
                    else
                    {
                        _err = true;
                        CatDebugger.LogError(string.Format("Session.DoProtoRecv err : 找不到会话编号 协议号:{0} sid:{1}", _protoCode, _sid));
                    }
                    if (d_protoSendWaitingResp.TryGetValue(_sid, out _sendProto))
                    {
                        if (!d_protoSendWaitingResp.Remove(_sid))
                        {
                            CatDebugger.LogError("移除不掉");
                        }
                    }
                    else
                    {
                        _err = true;
                        CatDebugger.LogError(string.Format("Session.DoProtoRecv err : 找不到响应协议对应的发送协议 协议号:{0} sid:{1}", _protoCode, _sid));
                    }
                    if (d_protoReadyTime.TryGetValue(_sid, out _readyTime))
                    {
                        if (!d_protoReadyTime.Remove(_sid))
                        {
                            CatDebugger.LogError("移除不掉");
                        }
                    }
                    else
                    {
                        _err = true;
                        CatDebugger.LogError(string.Format("Session.DoProtoRecv err : 找不到响应协议对应的就绪时间 协议号:{0} sid:{1}", _protoCode, _sid));
                    }

                    if (_err)
                    {
                        return;
                    }

                    // RequestTime is the moment Send registered the request and ResponseTime is
                    // now; both are set before the NetWorkInterval values are read for SetPing and
                    // SetPingWithUnpack.
                    _protoRecv.RequestTime = _readyTime;
                    _protoRecv.ResponseTime = DateTime.Now;
                    SetPing(_protoRecv.NetWorkInterval);
                    SetPingWithUnpack(_protoRecv.NetWorkIntervalWithUnpack);

                    _respHandler(_sendProto, _protoRecv);                    
                    // Runs after the response handler, with the outgoing protocol code cast to int
                    // and the incoming code.
                    Singleton<GameGuideManager>.Instance.GuideListenRespondHandler((int)_sendProto.Code, _protoRecv.InCode);
                }
                else
                {
                    // A response whose Sid was never registered goes to Lua when AppFacade exists
                    // and is otherwise only logged. Such a Sid comes from a request Send made with
                    // a null handler, or from SendForLua.
                    if(LuaFramework.AppFacade.Instance != null)
                    {
                        CatDebugger.Log(string.Format("Session.DoProtoRecv : Lua handle 协议号:{0}", _protoCode));
                        LuaFramework.AppFacade.Instance.SendMessageCommand("NetMessage", _protoCode.ToString(), _protoRecv.GetProtoBodyStream());
                    }
                    else
                    { 
                        CatDebugger.Log(string.Format("Session.DoProtoRecv log : 找不到响应处理器 协议号:{0} sid:{1} ", _protoCode, _sid)); 
                    }
                }
            }
            else
            {
                // Any message type other than Notify or Response is logged and dropped.
                CatDebugger.LogError(string.Format("Session.DoProtoRecv err : 消息类型错误 协议号:{0} sid:{1} msgType:{2}", _protoCode, _sid, _msgType));
            }
        }

        /// <summary>
        /// Interal receive path, used while building. It counts and logs like DoProtoRecv but skips
        /// HoldNotify, the i_realMaxWaitTime2rebuild reset and the guide callback, and it logs an
        /// unmatched response as an error instead of forwarding it to Lua.
        /// </summary>
        private void DoInteralProtoRecv(ProtoRecv _protoRecv)
        {
            //增加每秒记录的协议
            RecvProtoAdditionSec();
            mgDebug.NetRecv(_protoRecv.Info());
            MessageType _msgType = _protoRecv.MsgType;
            UInt32 _sid = _protoRecv.Sid;
            InCodes _protoCode = _protoRecv.InCode;

            if (_msgType == MessageType.Notify)
            {
                //通知
                List<Action<ProtoRecv>> _notifyHandler;

                if (d_interal_notifyProtolHandler.TryGetValue(_protoRecv.InCode, out _notifyHandler))
                {
                    if (_notifyHandler != null && _notifyHandler.Count > 0)
                    {
                        for (int i = 0; i < _notifyHandler.Count; i++)
                        {
                            Action<ProtoRecv> _handler = _notifyHandler[i];

                            if (_handler != null)
                            {
                                _handler(_protoRecv);
                            }
                        }
                    }
                }
                else
                {
                    if (_protoCode != InCodes.PingNotify)
                    {
                        if (LuaFramework.AppFacade.Instance != null)
                        {

                            CatDebugger.Log(string.Format("Session.DoProtoRecv : Lua handle 协议号:{0}", _protoCode));
                            LuaFramework.AppFacade.Instance.SendMessageCommand("NetMessage", _protoCode.ToString(), _protoRecv.GetProtoBodyStream());

                        }
                        CatDebugger.Log(String.Format("Session.DoInteralProtoRecv err : 找不到通知处理器 协议号:{0}", _protoCode));
                    }
                }
            }
            else if (_msgType == MessageType.Response)
            {
                //收到协议

                //响应
                Action<ProtoSend, ProtoRecv> _respHandler;
                // Same lookup and removal across the four tables as DoProtoRecv, without checking
                // what Remove returns.
                if (d_interal_responseProtoHandler.TryGetValue(_sid, out _respHandler))
                {
                    d_interal_responseProtoHandler.Remove(_sid);

                    ProtoSend _sendProto;
                    DateTime _readyTime;
                    bool _err = false;

                    if (l_interal_protoSendSid.Contains(_sid))
                    {
                        l_interal_protoSendSid.Remove(_sid);
                    }
                    else
                    {
                        _err = true;
                        CatDebugger.LogError(string.Format("Session.DoInteralProtoRecv err : 找不到会话编号 协议号:{0} sid:{1}", _protoCode, _sid));
                    }
                    if (d_interal_protoSendWaitingResp.TryGetValue(_sid, out _sendProto))
                    {
                        d_interal_protoSendWaitingResp.Remove(_sid);
                    }
                    else
                    {
                        _err = true;
                        CatDebugger.LogError(string.Format("Session.DoInteralProtoRecv err : 找不到响应协议对应的发送协议 协议号:{0} sid:{1}", _protoCode, _sid));
                    }
                    if (d_interal_protoReadyTime.TryGetValue(_sid, out _readyTime))
                    {
                        d_interal_protoReadyTime.Remove(_sid);
                    }
                    else
                    {
                        _err = true;
                        CatDebugger.LogError(string.Format("Session.DoInteralProtoRecv err : 找不到响应协议对应的就绪时间 协议号:{0} sid:{1}", _protoCode, _sid));
                    }

                    if (_err)
                    {
                        return;
                    }

                    _protoRecv.RequestTime = _readyTime;
                    _protoRecv.ResponseTime = DateTime.Now;
                    SetPing(_protoRecv.NetWorkInterval);
                    SetPingWithUnpack(_protoRecv.NetWorkIntervalWithUnpack);

                    _respHandler(_sendProto, _protoRecv);
                }
                else
                {
                    CatDebugger.LogError(string.Format("Session.DoInteralProtoRecv log : 找不到响应处理器 协议号:{0} sid:{1} ", _protoCode, _sid));
                }
            }
            else
            {
                CatDebugger.LogError(string.Format("Session.DoInteralProtoRecv err : 消息类型错误 协议号:{0} sid:{1} msgType:{2}", _protoCode, _sid, _msgType));
            }
        }
        /// <summary>
        /// 发送非登录完成时才需要发的协议
        /// </summary>
        /// <param name="_protoSend"></param>
        public void Send(ProtoSend _protoSend, Action<ProtoSend, ProtoRecv> _handler, bool rebuildSend = false )
        {

            // After Destroy, or before SetBuild, the message is only logged; it is neither sent
            // nor queued.
            if (!b_flag_isBuilt)
            {
                CatDebugger.Log(string.Format("Session.Send : 会话已经关闭 协议号:{0}", _protoSend.OutCode));
                return;
            }

            if (p_protoControler.IsConnected)
            {
                // Response-type messages are refused here and not sent.
                if (_protoSend.IsRespMsg)
                {
                    CatDebugger.LogError(("发送消息类型错误"));
                    return;
                }

                // Only request messages register the four tables under their Sid. Dictionary.Add
                // throws ArgumentException if that Sid is still pending, so each request in flight
                // needs a distinct Sid. A request with a null handler is logged but still sent,
                // and its response then takes the Lua path.
                if (_protoSend.IsReqMsg)
                {
                    if (_handler != null)
                    {
                        UInt32 _sid = _protoSend.Sid;
                        d_responseProtoHandler.Add(_sid, _handler);
                        d_protoSendWaitingResp.Add(_sid, _protoSend);
                        d_protoReadyTime.Add(_sid, DateTime.Now);
                        l_protoSendSid.Add(_sid);
                    }
                    else
                    {
                        CatDebugger.LogError(("发送消息回调为空错误"));
                    }
                }

                // rebuildSend changes only the log line, not what is sent.
                if (rebuildSend)
                {
                    mgDebug.NetSend(string.Format("<color=blue>Rebuild Send : </color> {0}", _protoSend.Info()));
                }
                else
                {
                    mgDebug.NetSend(_protoSend.Info());
                }

                p_protoControler.Send(_protoSend.Pack(), _protoSend.Dest);
            }
            else
            {
                // While disconnected, the message and its handler are queued together, and nothing
                // is registered in the response tables for them.
                CatDebugger.LogWarning(("发送失败连接断开等待重连"));
                q_proto2send.Enqueue(_protoSend);
                q_proto2sendHandler.Enqueue(_handler);
            }
        }
        /// <summary>
        /// 发送登录时也能发的协议
        /// </summary>
        /// <param name="_protoSend"></param>
        public void SendForLua(ProtoSend _protoSend)
        {
            // Registers no handler, so any response reaches DoProtoRecv's Lua path. When not
            // connected, the message is dropped with no log and no queueing.
            if (!b_flag_isBuilt)
            {
                CatDebugger.LogError(string.Format("Session.Send err : 会话已经关闭 协议号:{0}", _protoSend.OutCode));
                return;
            }

            if (p_protoControler.IsConnected)
            {
                p_protoControler.Send(_protoSend.Pack(), _protoSend.Dest);
            }
        }

        /// <summary>
        /// The default of 30 is replaced by the constructor's argument.
        /// </summary>
        protected int i_maxTotalBuildingTime2rebuild = 30;
        protected DateTime d_startBuildingTime = DateTime.Now;
        protected DateTime d_startConnectingTime = DateTime.Now;

        /// <summary>
        /// Registers any message that is not a notify and has a non-null handler in the interal
        /// tables, including response types, which Send refuses. Add throws on a Sid that is still
        /// pending.
        /// </summary>
        public void InteralSend(ProtoSend _protoSend, Action<ProtoSend, ProtoRecv> _responseProtoHandler)
        {
            if (!b_flag_isBuilt)
            {
                CatDebugger.LogError(string.Format("Session.InteralSend err : 回话已经关闭 协议号:{0}", _protoSend.OutCode));
                return;
            }

            if (p_protoControler.IsConnected)
            {
                if (!_protoSend.IsNotifyMsg && _responseProtoHandler != null)
                {
                    UInt32 _sid = _protoSend.Sid;
                    d_interal_responseProtoHandler.Add(_sid, _responseProtoHandler);
                    d_interal_protoSendWaitingResp.Add(_sid, _protoSend);
                    d_interal_protoReadyTime.Add(_sid, DateTime.Now);
                    l_interal_protoSendSid.Add(_sid);
                }

                // Sends before logging, the reverse of the order in Send.
                p_protoControler.Send(_protoSend.Pack(), _protoSend.Dest);
                mgDebug.NetSend(_protoSend.Info());
            }
            else
            {
                // When the socket is down during a build, the message is not queued. The build
                // flag is cleared so later receipts take the ordinary path, and JudgeAndDoRebuild
                // decides what follows.
                b_flag_building = false;
                JudgeAndDoRebuild();
            }
        }

        public virtual void Destroy()
        {
            // Moves the main role away from this session. Destroying a LogicSession leaves None,
            // and destroying any other type, such as FightSession, makes LogicSession the one Ping
            // reports.
            e_mainSession = (SessionType == SessionType.LogicSession) ? (SessionType.None) : (SessionType.LogicSession);

            // -1 is the unmeasured value that Ping reads as 0; it takes effect only through
            // overrides of these hooks.
            SetPing(-1);
            SetPingWithUnpack(-1);

            s_initBuildIP = string.Empty;
            s_initBuildPort = string.Empty;

            // Clears both response table sets and both send queues. The notify handler
            // registrations in d_notifyProtolHandler and d_interal_notifyProtolHandler are kept
            // across Destroy.
            d_interal_responseProtoHandler.Clear();
            d_interal_protoSendWaitingResp.Clear();
            d_interal_protoReadyTime.Clear();
            l_interal_protoSendSid.Clear();

            d_responseProtoHandler.Clear();
            d_protoSendWaitingResp.Clear();
            d_protoReadyTime.Clear();
            l_protoSendSid.Clear();

            q_proto2send.Clear();
            q_proto2sendHandler.Clear();

            // Disconnects only when connected, unlike SocketConnect, SetReBuild and OnSocketError,
            // which disconnect unconditionally.
            if (p_protoControler.IsConnected)
            {
                p_protoControler.Disconnect();
            }

            if (t_sessionThread != null)
            {
                if (t_sessionThread.IsAlive)
                {
                    t_sessionThread.Abort();
                }
            }
            t_sessionThread = null;
            
            b_flag_building = false;
            b_flag_rebuild = false;
            // With isBuilt false, Send, SendForLua, InteralSend and OnProtoRecv refuse everything
            // until the next SetBuild or SetReBuild.
            b_flag_isBuilt = false;

            b_flag_session_build_timeout_alert = false;
            f_last_session_build_timeout_alert_time = 0;

            i_rebuild_count = 0;

            b_connecting = false;

            // Drops every built-event subscriber, which RegSessionBuiltEvent must add again.
            a_SessionBuiltEvent = null;
        }

        /// <summary>
        /// Empty in this class; OnSocketError calls it last, after the thread and socket are torn
        /// down.
        /// </summary>
        protected virtual void OnSessionErr()
        {
        }
    }
}
