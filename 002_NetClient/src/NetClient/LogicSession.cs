using System;
using System.Collections.Generic;

namespace NetClient
{
    // 逻辑会话
    /// <summary>
    /// The session to the logic (zone) server. It connects with the protocol's XOR stream on (the
    /// server's first packet, code 0, carries the key; ProtoControler answers it and switches
    /// keys), logs in (AccLogin, then BindClient on the server AccLoginOk names) and enters the
    /// world. Until EnterWorld is answered the session is building: replies go to the internal
    /// tables (InteralSend, RegInteralNotifyHandler). After that it is built: Send and the notify
    /// handlers of the game take over, and a lost connection is rebuilt with the same login.
    /// Messages are dispatched on the main thread by OnFrameUpdate, once a frame.
    /// </summary>
    public class LogicSession : Session
    {
        #region Static
        private static LogicSession _instance;

        /// <summary>
        /// Set by CreateRoleStage once the create-role scene is loaded; cleared when the session is
        /// destroyed.
        /// </summary>
        public static bool isNeedGuildDungeonStage = false;

        /// <summary>
        /// The dests this connection accepts: 0 for the key answer, the zone server and the
        /// manager side.
        /// </summary>
        private static readonly byte[] a_logicDest = new byte[] { Proto.dest_defaule, EncType.RSA, EncType.None };
        #endregion

        #region Login Fields
        private bool b_isNewLogin;
        private uint i_sgId;
        private string s_accName = string.Empty;
        private string s_password = string.Empty;
        private string s_extra = string.Empty;
        private LoginType e_loginType = LoginType.None;
        private string s_loginStr = string.Empty;
        private byte b_roleClass;
        private bool b_enterWorldSent;
        private Action<List<PlayerRoleBriefInfo>> a_onRoleListEvent;
        #endregion

        #region Constructors
        /// <summary>
        /// 创建逻辑会话
        /// </summary>
        private LogicSession()
            : base(SessionType.LogicSession, 1000, 15000, 30000, Singleton<UIWindowMgr>.Instance)
        {
        }
        #endregion

        #region Properities
        /// <summary>
        /// Lazily created and not thread-locked; meant to be reached from the main thread.
        /// </summary>
        public static LogicSession Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new LogicSession();
                return _instance;
            }
        }
        #endregion

        #region Session Functions
        /// <summary>
        /// 帧刷新
        /// </summary>
        public override void OnFrameUpdate()
        {
            p_protoControler.DispatchMsg();
            if (b_flag_isBuilt == false)
            {
                return;
            }

            if (b_flag_session_build_timeout_alert == true)
            {
                n_netWaitingWin.CloseWaitting(999);
                return;
            }

            // While the platform SDK shows its own screen the game is not in front: no waiting
            // window and no timeouts until it is gone.
            if (Session.s_SDKSession)
            {
                return;
            }

            if (b_flag_building == true)
            {
                // 发送内部请求等待
                if (l_interal_protoSendSid.Count > 0)
                {
                    uint _interalSendSid = l_interal_protoSendSid[0];
                    DateTime _readyTime;
                    if (!d_interal_protoReadyTime.TryGetValue(_interalSendSid, out _readyTime))
                    {
                        CatDebugger.LogError(string.Format("LogicSession.OnFrameUpdate d_interal_protoReadyTime.Count={0} 和 l_interal_protoSendSid.Count={1} 不匹配 ", d_interal_protoReadyTime.Count, l_interal_protoSendSid.Count));
                        return;
                    }

                    if ((DateTime.Now - _readyTime).TotalMilliseconds > i_maxWaitTime2notify)
                    {
                        OpenWaiting(7);
                        if ((DateTime.Now - _readyTime).TotalMilliseconds > i_realMaxWaitTime2rebuild)
                        {
                            JudgeAndDoRebuild();
                        }
                        return;
                    }
                }

                // 建立Socket阶段
                if (b_connecting == true)
                {
                    OpenWaiting(1);
                    if ((DateTime.Now - d_startBuildingTime).TotalMilliseconds > i_maxTotalBuildingTime2rebuild)
                    {
                        CatDebugger.Log(string.Format("会话创建网络通讯超时（总时间超时） SessionType : {0}", SessionType));
                        JudgeAndDoRebuild();
                    }
                    return;
                }

                // 重建阶段
                if (b_flag_rebuild == true)
                {
                    if ((DateTime.Now - d_startBuildingTime).TotalMilliseconds > i_maxTotalBuildingTime2rebuild)
                    {
                        CatDebugger.Log(string.Format("会话创建网络通讯超时（总时间超时） SessionType : {0}", SessionType));
                        JudgeAndDoRebuild();
                        return;
                    }
                }
            }
            else
            {
                // 已结束创建的会话：先补发断线时排队的协议
                SendQueuedProtos();

                if (l_protoSendSid.Count > 0)
                {
                    uint _sendSid = l_protoSendSid[0];
                    DateTime _readyTime;
                    if (!d_protoReadyTime.TryGetValue(_sendSid, out _readyTime))
                    {
                        CatDebugger.LogError(string.Format("LogicSession.OnFrameUpdate d_protoReadyTime.Count={0} 和 l_protoSendSid.Count={1} 不匹配 ", d_protoReadyTime.Count, l_protoSendSid.Count));
                        return;
                    }

                    SetPing((long)(DateTime.Now - _readyTime).TotalMilliseconds);

                    if ((DateTime.Now - _readyTime).TotalMilliseconds > i_maxWaitTime2notify
                        && Session.e_mainSession == this.SessionType)
                    {
                        OpenWaiting(2);
                        if ((DateTime.Now - _readyTime).TotalMilliseconds > i_realMaxWaitTime2rebuild)
                        {
                            CatDebugger.Log(string.Format("会话网络通讯超时 SessionType : {0}", SessionType));
                            JudgeAndDoRebuild();
                        }
                        return;
                    }
                }
            }

            if (b_flag_building || Session.b_openWaitingWin)
            {
                OpenWaiting(10);
            }
            else if (n_netWaitingWin != null && Session.e_mainSession == this.SessionType)
            {
                n_netWaitingWin.CloseWaitting(11);
            }
        }

        /// <summary>
        /// The waiting window belongs to the main session; while LoginMgr shows its own login
        /// window it is left to that.
        /// </summary>
        private void OpenWaiting(int _res)
        {
            if (n_netWaitingWin == null || Session.e_mainSession != this.SessionType)
            {
                return;
            }
            if (Session.b_LoginMgrSession && b_flag_building)
            {
                return;
            }
            n_netWaitingWin.OpenWaitting(_res);
        }

        /// <summary>
        /// Requests given to Send while the connection was down go out once it is back, in their
        /// order. With l_sendTimeDur set, at most one goes out per that many milliseconds.
        /// </summary>
        private DateTime d_lastQueuedSendTime = DateTime.MinValue;
        private void SendQueuedProtos()
        {
            while (q_proto2send.Count > 0 && p_protoControler.IsConnected)
            {
                if (Session.l_sendTimeDur > 0 && (DateTime.Now - d_lastQueuedSendTime).TotalMilliseconds < Session.l_sendTimeDur)
                {
                    return;
                }
                ProtoSend _protoSend = q_proto2send.Dequeue();
                Action<ProtoSend, ProtoRecv> _handler = q_proto2sendHandler.Dequeue();
                _protoSend.AddResendCount();
                Send(_protoSend, _handler, true);
                d_lastQueuedSendTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Connects to the logic server and calls _onSocketConnected once the socket is up (on the
        /// main thread, from OnFrameUpdate). The session is building from here until EnterWorld is
        /// answered.
        /// </summary>
        public void Build(string _initBuildIP, string _initBuildPort, Action _onSocketConnected)
        {
            CatDebugger.Log("创建‘逻辑会话’");

            if (b_flag_building)
            {
                CatDebugger.LogError("创建‘逻辑会话’错误:会话正在创建中");
                return;
            }
            if (b_flag_isBuilt == true)
            {
                CatDebugger.LogError("创建‘逻辑会话’错误:重复创建会话");
                return;
            }

            // 设置主会话
            Session.e_mainSession = SessionType.LogicSession;

            SetBuild(_initBuildIP, _initBuildPort);
            SocketConnect(s_initBuildIP, s_initBuildPort, a_logicDest, true, _onSocketConnected, true);
        }

        protected override void JudgeAndDoRebuild()
        {
            if (b_flag_session_build_timeout_alert)
            {
                return;
            }

            // Before the first login is through there is nothing to rebuild: the player starts the
            // login again.
            if (string.IsNullOrEmpty(s_loginStr) && b_isNewLogin)
            {
                b_flag_session_build_timeout_alert = true;
                GameMessage.NetConfirmCancelBox(GameMessage.GetLang("NetWorkTimeOut"), null, GameMessage.GetLang("NetWorkRelogin"), null, delegate()
                {
                    b_flag_session_build_timeout_alert = false;
                    SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
                }, string.Empty);
                return;
            }

            if (this.SessionType != Session.e_mainSession)
            {
                ReBuild();
                return;
            }

            if (Singleton<StageMgr>.Instance.IsLoading)
            {
                b_flag_session_build_timeout_alert = true;
                GameMessage.NetConfirmCancelBox(GameMessage.GetLang("NetWorkTimeOut"), null, GameMessage.GetLang("NetWorkRelogin"), null, delegate()
                {
                    b_flag_session_build_timeout_alert = false;
                    SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
                }, string.Empty);
                return;
            }

            if (i_rebuild_count >= 2/*仅允许重建2次*/)
            {
                b_flag_session_build_timeout_alert = true;
                f_last_session_build_timeout_alert_time = UnityEngine.Time.time;
                GameMessage.NetConfirmCancelBox(GameMessage.GetLang("NetWorkTimeOut"), GameMessage.GetLang("NetWorkReconnect"), GameMessage.GetLang("NetWorkRelogin"),
                    delegate()
                    {
                        b_flag_session_build_timeout_alert = false;
                        i_rebuild_count = 0;
                        ReBuild();
                    },
                    delegate()
                    {
                        b_flag_session_build_timeout_alert = false;
                        SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
                    }, string.Empty);
                return;
            }

            ReBuild();
        }

        /// <summary>
        /// Reconnects to the same server and logs in again with the stored account. Requests still
        /// waiting for a reply are sent again once the session is built, if they allow it
        /// (ProtoSend.RebuildSend); the rest are dropped.
        /// </summary>
        protected override void ReBuild()
        {
            CatDebugger.Log("重建‘逻辑会话’");

            SetReBuild();

            List<ProtoSend> _resend = new List<ProtoSend>();
            List<Action<ProtoSend, ProtoRecv>> _resendHandler = new List<Action<ProtoSend, ProtoRecv>>();
            for (int i = 0; i < l_protoSendSid.Count; i++)
            {
                uint _sid = l_protoSendSid[i];
                ProtoSend _ps;
                Action<ProtoSend, ProtoRecv> _handler;
                if (d_protoSendWaitingResp.TryGetValue(_sid, out _ps) && d_responseProtoHandler.TryGetValue(_sid, out _handler) && _ps.RebuildSend)
                {
                    _resend.Add(_ps);
                    _resendHandler.Add(_handler);
                }
            }
            while (q_proto2send.Count > 0)
            {
                _resend.Add(q_proto2send.Dequeue());
                _resendHandler.Add(q_proto2sendHandler.Dequeue());
            }

            l_protoSendSid.Clear();
            d_protoReadyTime.Clear();
            d_protoSendWaitingResp.Clear();
            d_responseProtoHandler.Clear();
            for (int i = 0; i < _resend.Count; i++)
            {
                q_proto2send.Enqueue(_resend[i]);
                q_proto2sendHandler.Enqueue(_resendHandler[i]);
            }

            b_enterWorldSent = false;
            SocketConnect(s_initBuildIP, s_initBuildPort, a_logicDest, true, ReLogin, true);
        }

        private void ReLogin()
        {
            if (!string.IsNullOrEmpty(s_loginStr))
            {
                // The login server already accepted this account: bind straight away.
                SendBindClient();
            }
            else
            {
                SendAccLogin();
            }
        }

        protected override void OnBuilt()
        {
            CatDebugger.Log("创建‘逻辑会话’完成");

            SetBuilt();

            if (this.a_SessionBuiltEvent != null)
            {
                this.a_SessionBuiltEvent.Invoke();
            }
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public override void Destroy()
        {
            CatDebugger.Log("销毁‘逻辑会话’");

            base.Destroy();

            b_isNewLogin = false;
            i_sgId = 0;
            s_accName = string.Empty;
            s_password = string.Empty;
            s_extra = string.Empty;
            e_loginType = LoginType.None;
            s_loginStr = string.Empty;
            b_roleClass = 0;
            b_enterWorldSent = false;
            a_onRoleListEvent = null;
            isNeedGuildDungeonStage = false;
        }

        protected override void OnSessionErr()
        {
            CatDebugger.LogWarning("‘逻辑会话’错误");

            JudgeAndDoRebuild();
        }

        public override void SetPing(long _ping)
        {
            Session.l_logicSessionPing = _ping;
        }

        public override void SetPingWithUnpack(long _ping)
        {
            Session.l_logicSessionPingWithUnpack = _ping;
        }
        #endregion

        #region LogicServer Protocols
        /// <summary>
        /// Logs the account in on the connected server. _isNewLogin marks a login the player
        /// started (rather than a rebuild); with no _onRoleList given, an account with a role goes
        /// on into the world at once. _onRoleList gets the account's roles after BindClient.
        /// </summary>
        public void AccLogin(bool _isNewLogin, uint _sgId, string _accName, string _password, string _extra, LoginType _loginType, Action<List<PlayerRoleBriefInfo>> _onRoleList)
        {
            b_isNewLogin = _isNewLogin;
            i_sgId = _sgId;
            s_accName = _accName ?? string.Empty;
            s_password = _password ?? string.Empty;
            s_extra = _extra ?? string.Empty;
            e_loginType = _loginType;
            s_loginStr = string.Empty;
            a_onRoleListEvent = _onRoleList;

            SendAccLogin();
        }

        private void SendAccLogin()
        {
            ProtoSend _protoSend;
            // A signed platform build sends its package channel and signature along.
            if (string.IsNullOrEmpty(ThirdPlatformConfig.AndroidAPKSign))
            {
                AccLogin _body = new AccLogin();
                _body._sg_id = i_sgId;
                _body._acc_name = s_accName;
                _body._password = s_password;
                _body._extra = s_extra;
                _protoSend = new ProtoSend(OutCodes.AccLogin, MessageType.Request, EncType.RSA, _body, false);
            }
            else
            {
                AccLogin2 _body = new AccLogin2();
                _body._sg_id = i_sgId;
                _body._acc_name = s_accName;
                _body._password = s_password;
                _body._extra = s_extra;
                _body._apk_channel = ThirdPlatformConfig.ThirdPlatform_Channel;
                _body._apk_sign = ThirdPlatformConfig.AndroidAPKSign;
                _protoSend = new ProtoSend(OutCodes.AccLogin2, MessageType.Request, EncType.RSA, _body, false);
            }
            InteralSend(_protoSend, OnResp_AccLogin);
        }

        void OnResp_AccLogin(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case InCodes.AccLoginOk:
                    {
                        AccLoginOk _data = new AccLoginOk();
                        _protoRecv.UnPack(_data);
                        OnAccLoginOk(_data._lok);
                    }
                    break;
                case InCodes.EnterLoginQueueOk:
                    {
                        // The server is full: wait in line until UpdateLoginQueueNotify says it is
                        // our turn, then log in again.
                        EnterLoginQueueOk _data = new EnterLoginQueueOk();
                        _protoRecv.UnPack(_data);
                        RegInteralNotifyHandler(InCodes.UpdateLoginQueueNotify, OnRecv_UpdateLoginQueueNotify);
                        ShowLoginQueue(_data._total_players, _data._pos);
                    }
                    break;
                default:
                    CatDebugger.LogError(string.Format("LogicSession.OnResp_AccLogin 登录失败 {0}", _protoRecv.InCode));
                    Singleton<LoginMgr>.Instance.OnLogicLoginFailed(_protoRecv.InCode);
                    break;
            }
        }

        void OnRecv_UpdateLoginQueueNotify(ProtoRecv _protoRecv)
        {
            UpdateLoginQueueNotify _data = new UpdateLoginQueueNotify();
            _protoRecv.UnPack(_data);
            if (_data._pos == 0)
            {
                UnregInteralNotifyHandler(InCodes.UpdateLoginQueueNotify, OnRecv_UpdateLoginQueueNotify);
                Singleton<UIWindowController>.Instance.CloseWindow(WaitInLineWin.WinName, true);
                SendAccLogin();
            }
            else
            {
                ShowLoginQueue(_data._total_players, _data._pos);
            }
        }

        private void ShowLoginQueue(uint _total, uint _pos)
        {
            WaitInLineWin _win = Singleton<UIWindowController>.Instance.GetWindow<WaitInLineWin>(WaitInLineWin.WinName);
            if (_win != null)
            {
                _win.UpdateData((int)_total, (int)_pos);
            }
            else
            {
                Singleton<UIWindowController>.Instance.OpenWindow(WaitInLineWin.WinName, null, (UIBaseWindow _w) =>
                {
                    ((WaitInLineWin)_w).UpdateData((int)_total, (int)_pos);
                });
            }
        }

        /// <summary>
        /// The login server hands over a login string and the game server to bind on: when it names
        /// another address the session moves there, else it binds on this connection.
        /// </summary>
        private void OnAccLoginOk(LoginOk _lok)
        {
            s_loginStr = _lok._login_str ?? string.Empty;
            if (!string.IsNullOrEmpty(_lok._ip) && _lok._port != 0
                && (_lok._ip != s_initBuildIP || _lok._port.ToString() != s_initBuildPort))
            {
                s_initBuildIP = _lok._ip;
                s_initBuildPort = _lok._port.ToString();
                SocketConnect(s_initBuildIP, s_initBuildPort, a_logicDest, true, SendBindClient, true);
            }
            else
            {
                SendBindClient();
            }
        }

        private void SendBindClient()
        {
            BindClient _body = new BindClient();
            _body._acc_name = s_accName;
            _body._login_str = s_loginStr;
            ProtoSend _protoSend = new ProtoSend(OutCodes.BindClient, MessageType.Request, EncType.RSA, _body, false);
            InteralSend(_protoSend, OnResp_BindClient);
        }

        void OnResp_BindClient(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            if (_protoRecv.InCode != InCodes.PlayerRoleList)
            {
                CatDebugger.LogError(string.Format("LogicSession.OnResp_BindClient 绑定失败 {0}", _protoRecv.InCode));
                Singleton<LoginMgr>.Instance.OnLogicLoginFailed(_protoRecv.InCode);
                return;
            }

            PlayerRoleList _data = new PlayerRoleList();
            _protoRecv.UnPack(_data);
            if (_data._roles.Count > 0)
            {
                b_roleClass = _data._roles[0]._class;
            }

            // A rebuild goes straight back into the world.
            if (b_flag_rebuild || !b_isNewLogin)
            {
                EnterWorld();
                return;
            }

            if (a_onRoleListEvent != null)
            {
                Action<List<PlayerRoleBriefInfo>> _event = a_onRoleListEvent;
                a_onRoleListEvent = null;
                _event(_data._roles);
            }
            else if (_data._roles.Count > 0)
            {
                EnterWorld();
            }
            else
            {
                CatDebugger.LogWarning("LogicSession : 账号没有角色");
            }
        }

        /// <summary>
        /// Creates the account's role; _handler gets the reply (PlayerRoleBriefInfo on success).
        /// </summary>
        public void Send_CreatePlayerRole(byte _class, byte _sex, string _name, ushort _heroId, Action<ProtoSend, ProtoRecv> _handler)
        {
            CreatePlayerRole _body = new CreatePlayerRole();
            _body._class = _class;
            _body._sex = _sex;
            _body._name = _name;
            _body._hero_id = _heroId;
            ProtoSend _protoSend = new ProtoSend(OutCodes.CreatePlayerRole, MessageType.Request, EncType.RSA, _body, false);
            InteralSend(_protoSend, delegate(ProtoSend _ps, ProtoRecv _pr)
            {
                if (_pr.InCode == InCodes.PlayerRoleBriefInfo)
                {
                    b_roleClass = _class;
                }
                if (_handler != null)
                {
                    _handler(_ps, _pr);
                }
            });
        }

        /// <summary>
        /// Enters the world with the account's role. The reply (the player's snapshot, handed to
        /// LoginMgr.OnPlayerInfo) ends the building: the session is built (the built events run)
        /// and, on a login the player started, the main city loads.
        /// </summary>
        public void EnterWorld()
        {
            if (b_enterWorldSent)
            {
                CatDebugger.LogWarning("LogicSession.EnterWorld : 已经发送");
                return;
            }
            b_enterWorldSent = true;
            // The server's clock (TimeUtil.GetCurrentTimeByClient) is asked while the session is
            // still building, so its answer comes before EnterWorld's, under the login's handlers.
            TimeUtil.RequestServerTime(null);

            EnterWorld _body = new EnterWorld();
            _body._class = b_roleClass;
            _body._login_ip = string.Empty;
            _body._login_mac = ThirdPlatformManager.sdkUDID;
            _body._adfrom = ThirdPlatformConfig.ThirdPlatform_Adfrom1;
            _body._adfrom2 = ThirdPlatformConfig.ThirdPlatform_Adfrom2;
            _body._platform = ThirdPlatformConfig.ThirdPlatform_Channel;
            ProtoSend _protoSend = new ProtoSend(OutCodes.EnterWorld, MessageType.Request, EncType.RSA, _body, false);
            InteralSend(_protoSend, OnResp_EnterWorld);
        }

        void OnResp_EnterWorld(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            if (_protoRecv.InCode == InCodes.OpNg || _protoRecv.InCode == InCodes.OpNg2 || _protoRecv.InCode == InCodes.NotFound)
            {
                b_enterWorldSent = false;
                CatDebugger.LogError(string.Format("LogicSession.OnResp_EnterWorld 进入世界失败 {0}", _protoRecv.InCode));
                Singleton<LoginMgr>.Instance.OnLogicLoginFailed(_protoRecv.InCode);
                return;
            }

            // The reply is the player's snapshot; the game takes it in before the built events run.
            if (_protoRecv.InCode == InCodes.MyPlayerInfo2)
            {
                MyPlayerInfo2 _info = new MyPlayerInfo2();
                _protoRecv.UnPack(_info);
                Singleton<LoginMgr>.Instance.OnPlayerInfo(_info);
            }

            bool _firstEnter = !b_flag_rebuild && b_isNewLogin;
            b_isNewLogin = false;
            OnBuilt();

            if (_firstEnter)
            {
                Singleton<LoginMgr>.Instance.OnEnterWorld();
            }
        }

        /// <summary>
        /// Clears the player's duelist fight entrance on the server (leaving a duel or boss fight).
        /// </summary>
        public void Send_DuelistClearFightEntrance(Action<ProtoSend, ProtoRecv> _handler)
        {
            DuelistClearFightEntrance _body = new DuelistClearFightEntrance();
            ProtoSend _protoSend = new ProtoSend(OutCodes.DuelistClearFightEntrance, MessageType.Request, EncType.RSA, _body, true);
            Send(_protoSend, _handler);
        }
        #endregion
    }
}
