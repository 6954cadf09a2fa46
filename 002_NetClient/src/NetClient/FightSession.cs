/*
 * Keeps one connection to the fight server, binds the client to a fight with the fight id, token
 * and player id, and reports the server's answer through callbacks handed to Build. Build stores
 * those values, makes this the main session and calls SocketConnect with FSBindClient as its
 * callback; OnResp_FSBindClient dispatches on the reply code and calls OnBuilt for the three
 * accepted codes. OnFrameUpdate is polled every frame: it dispatches received messages, measures
 * the oldest unanswered request against the wait limits, opens or closes the waiting window and
 * calls JudgeAndDoRebuild on timeout. JudgeAndDoRebuild decides between a silent ReBuild, a caller
 * callback or a confirm dialog. Fight notices that arrive before StartOnFightRes are held in
 * l_heldNotify and replayed later in arrival order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace NetClient
{
    // 战斗会话
    public class FightSession : Session
    {
        #region Static
        /// <summary>
        /// Created on first read of Instance; the constructor is private, so Instance is the only
        /// way to get a FightSession.
        /// </summary>
        private static FightSession _instance;
        #endregion

        #region Fields From Args
        /// <summary>
        /// Copied in by Build and read by FSBindClient on every connect, so a ReBuild resends the
        /// same fight id, token and player id.
        /// </summary>
        byte b_fsPlayerId;
        uint i_fsFightId;
        string s_fsToken;
        #endregion

        #region Private Fields
        /// <summary>
        /// When set, it replaces the built-in timeout dialog once the rebuild count has reached its
        /// limit.
        /// </summary>
        private System.Action a_onMaxRebuildEvent = null;
        /// <summary>
        /// Invoked first thing in every ReBuild, before any queue is cleared.
        /// </summary>
        private System.Action a_onSessionPreRebuildEvent = null;
        /// <summary>
        /// Preferred handler for an OpNg bind reply; OnResp_FSBindClient clears it after any reply,
        /// so later refusals fall through to a_onBindClientOpNgEvent2.
        /// </summary>
        private System.Action a_onBindClientOpNgEvent = null;
        private System.Action a_onBindClientOpNgEvent2 = null;
        /// <summary>
        /// Receives the fight result when the server answers the bind with FSFightFinished instead
        /// of a bind success.
        /// </summary>
        private System.Action<FSFightFinished> a_onBindClientFSFightFinishedEvent = null;
        /// <summary>
        /// Gets map id, this client's player id, ms left, loading sync, enable reconnect, take
        /// turns and the player infos from FSBindClient3Ok.
        /// </summary>
        private System.Action<ushort, byte, uint, bool, bool, bool, List<FSPlayerInfoForLoading2>> a_onBindClientOkEvent = null;
        private System.Action<byte, FSGvGBindClient3Ok> a_onGvGBindClient3OkEvent = null;
        /// <summary>
        /// Set by StartOnFightRes once the fight clock is synchronised; until then the fight
        /// server's notices wait in l_heldNotify.
        /// </summary>
        private bool b_onFightRes = false;
        /// <summary>
        /// Filled by HoldNotify while b_onFightRes is false and drained by StartOnFightRes.
        /// </summary>
        private List<ProtoRecv> l_heldNotify = new List<ProtoRecv>();
        #endregion

        #region Constructors
        /// <summary>
        /// 创建战斗会话
        /// </summary>
        private FightSession()
            : base(SessionType.FightSession, 1000, 20000, 40000, Singleton<WaitingLink>.Instance)
        {

        }
        #endregion

        #region Properities
        /// <summary>
        /// Creates the session on first read and returns that same object on every later read.
        /// </summary>
        public static FightSession Instance
        {
            get 
            {
                if (_instance == null)
                    _instance = new FightSession();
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
            // Dispatch runs every frame; the timeout checks and waiting-window handling after it
            // run only while b_flag_isBuilt is true.
            p_protoControler.DispatchMsg();
            if (b_flag_isBuilt == false)
            {
                return;
            }

            // While the timeout dialog is showing, all checks are skipped, so JudgeAndDoRebuild is
            // not re-entered every frame until a dialog button clears the flag.
            if (b_flag_session_build_timeout_alert == true)
            {
                n_netWaitingWin.CloseWaitting(999);
                return;
            }

            if (b_flag_building == true)
            {
                /*
                * 创建会话中：
                * 1、发送内部请求等待
                * 2、建立Socket阶段
                * 3、重建阶段超时检查
                */

                // 发送内部请求等待
                if (l_interal_protoSendSid.Count > 0)
                {
                    // The first entry is taken as the oldest internal request; its age decides the
                    // timeout for the whole session.
                    uint _interalSendSid = l_interal_protoSendSid[0];

                    DateTime _readyTime;
                    bool ready = d_interal_protoReadyTime.TryGetValue(_interalSendSid, out _readyTime);
                    if (ready == false)
                    {
                        // The list and the ready-time map must hold the same ids; on a mismatch
                        // the error is logged and the rest of the frame is skipped.
                        CatDebugger.LogError(string.Format("FightSession.OnFrameUpdate d_interal_protoReadyTime.Count={0} 和 l_interal_protoSendSid.Count={1} 不匹配 ", d_interal_protoReadyTime.Count, l_interal_protoSendSid.Count));
                        return;
                    }

                    // 限时提示
                    if ((DateTime.Now - _readyTime).TotalMilliseconds > i_maxWaitTime2notify)
                    {
                        if (n_netWaitingWin != null)
                        {
                            // The waiting window is shown only for the main session; Build makes
                            // FightSession the main one.
                            if (Session.e_mainSession == this.SessionType)
                            {
                                n_netWaitingWin.OpenWaitting(7);
                            }
                        }

                        // Two limits are used: past the notify limit only the window opens; past
                        // the larger rebuild limit JudgeAndDoRebuild runs too.
                        if (((System.DateTime.Now - _readyTime).TotalMilliseconds > i_realMaxWaitTime2rebuild))
                        {
                            JudgeAndDoRebuild();
                        }

                        // A late internal request ends the frame here, so the socket and
                        // rebuild-stage checks below wait until it is answered or rebuilt.
                        return;
                    }
                }

                // 2、建立Socket阶段：
                if (b_connecting == true)
                {
                    if (n_netWaitingWin != null)
                    {
                        if (Session.e_mainSession == this.SessionType)
                        {
                            n_netWaitingWin.OpenWaitting(1);
                        }
                    }

                    // Nothing is done while total building time is within
                    // i_maxTotalBuildingTime2rebuild; only past it does the connect attempt turn
                    // into a rebuild.
                    if (((System.DateTime.Now - d_startBuildingTime).TotalMilliseconds <= i_maxTotalBuildingTime2rebuild)
                        )
                    {

                    }
                    else
                    {
                        CatDebugger.Log(string.Format("会话创建网络通讯超时（总时间超时） SessionType : {0}", SessionType));
                        JudgeAndDoRebuild();
                    }
                    // Returning while connecting keeps the final block from closing the waiting
                    // window opened just above.
                    return;
                }

                // 重建阶段：查看是否超时
                if (b_flag_rebuild == true)
                {
                    // A rebuild is also bounded by total time measured from d_startBuildingTime,
                    // not by any single request.
                    if (((System.DateTime.Now - d_startBuildingTime).TotalMilliseconds > i_maxTotalBuildingTime2rebuild))
                    {
                        CatDebugger.Log(string.Format("会话创建网络通讯超时（总时间超时） SessionType : {0}", SessionType));
                        JudgeAndDoRebuild();
                        return;
                    }
                }
            }
            else
            {
                #region 已结束创建的会话

                // 以Session为心跳的等待机制
                // 取出最早发送的包，如果它已经超时，则判定为通讯超时
                if (l_protoSendSid.Count > 0)
                {
                    // The oldest unanswered request acts as the heartbeat: its age is both the
                    // ping and the timeout measure.
                    uint _sendSid = l_protoSendSid[0];

                    DateTime _readyTime;
                    bool ready = d_protoReadyTime.TryGetValue(_sendSid, out _readyTime);
                    if (ready == false)
                    {
                        CatDebugger.LogError(string.Format("Session.OnFrameUpdate d_protoReadyTime.Count={0} 和 l_protoSendSid.Count={1} 不匹配 ", d_protoReadyTime.Count, l_protoSendSid.Count));
                        return;
                    }

                    // Ping is set each frame while any request is pending; a request sent 150 ms
                    // ago stores 150 in l_fightSessionPing.
                    SetPing((long)(DateTime.Now - _readyTime).TotalMilliseconds);
                
                    if (n_netWaitingWin != null)
                    {
                        // The rebuild below sits inside the waiting-window check, so in the built
                        // state a timeout rebuild happens only when n_netWaitingWin is set and
                        // this is the main session.
                        if ((DateTime.Now - _readyTime).TotalMilliseconds > i_maxWaitTime2notify
                            && Session.e_mainSession == this.SessionType)
                        {
                            n_netWaitingWin.OpenWaitting(2);

                            if ((DateTime.Now - _readyTime).TotalMilliseconds > i_realMaxWaitTime2rebuild)
                            {
                                CatDebugger.Log(string.Format("会话网络通讯超时 SessionType : {0}", SessionType));
                                JudgeAndDoRebuild();
                            }
                            return;
                        }
                    }
                }

                #endregion
            }

            // Reached only when no check above returned early; keeps the window open with code 10
            // during building and closes it otherwise.
            if (b_flag_building)
            {
                if (n_netWaitingWin != null)
                {
                    if (Session.e_mainSession == this.SessionType)
                    {
                        n_netWaitingWin.OpenWaitting(10);
                    }
                }
            }
            else
            {
                if (n_netWaitingWin != null)
                {
                    if (Session.e_mainSession == this.SessionType)
                    {
                        n_netWaitingWin.CloseWaitting(11);
                    }
                }
            }
        }

        /// <summary>
        /// Refuses and only logs when a build is already running or done; a finished session has to
        /// go through Destroy before Build works again.
        /// </summary>
        public void Build(byte _fsPlayerId, string _initBuildIP, string _initBuildPort,
            uint _fsFightId, string _fsToken
            , System.Action _onMaxRebuildEvent
            , System.Action _onSessionPreRebuildEvent
            , System.Action _onBindClientOpNgEvent
            , System.Action _onBindClientOpNgEvent2
            , System.Action<FSFightFinished> _onBindClientFSFightFinishedEvent
            , System.Action<ushort, byte, uint, bool, bool, bool, List<FSPlayerInfoForLoading2>> _onBindClientOkEvent
            , System.Action<byte, FSGvGBindClient3Ok> _onGvGBindClient3OkEvent
        )
        {
            CatDebugger.Log("创建‘战斗会话’");


            if (b_flag_building)
            {
                CatDebugger.LogError(string.Format("创建‘战斗会话’错误:会话正在创建中"));
                return;
            }
            if (b_flag_isBuilt == true)
            {
                CatDebugger.LogError(string.Format("创建‘战斗会话’错误:重复创建会话"));
                return;
            }

            this.b_fsPlayerId = _fsPlayerId;
            this.i_fsFightId = _fsFightId;
            this.s_fsToken = _fsToken;
            this.a_onMaxRebuildEvent = _onMaxRebuildEvent;
            this.a_onSessionPreRebuildEvent = _onSessionPreRebuildEvent;
            this.a_onBindClientOpNgEvent = _onBindClientOpNgEvent;
            this.a_onBindClientOpNgEvent2 = _onBindClientOpNgEvent2;
            this.a_onBindClientFSFightFinishedEvent = _onBindClientFSFightFinishedEvent;
            this.a_onBindClientOkEvent = _onBindClientOkEvent;
            this.a_onGvGBindClient3OkEvent = _onGvGBindClient3OkEvent;

            // 设置主会话
            Session.e_mainSession = SessionType.FightSession;

            // SetBuild records the address that SocketConnect reads from s_initBuildIP and
            // s_initBuildPort, which ReBuild reuses.
            SetBuild(_initBuildIP, _initBuildPort);
            SocketConnect(s_initBuildIP, s_initBuildPort,
                new byte[] { (byte)ServerPortId.Port_FightServer },
                /*isNeedStartBuildTimeoutCheck =*/false,
                FSBindClient,
                true);
        }

        /// <summary>
        /// Shared by timeouts and OnSessionErr, so every failure path goes through the same rebuild
        /// limit and dialog logic.
        /// </summary>
        protected override void JudgeAndDoRebuild()
        {
            // 尽量不要在UI线程中删除UI对象，因为此时可能处于对UI元素的遍历

            if (b_flag_session_build_timeout_alert)
            {
                // Once the timeout dialog is up, further failures are ignored until one of its
                // buttons clears the flag.
                return;
            }

            if(this.SessionType == Session.e_mainSession)
            {
                // During stage loading no rebuild is attempted; the else branch goes straight to a
                // relogin-only dialog.
                if (Singleton<StageMgr>.Instance.IsLoading == false)
                {
                    // Counts 0 and 1 rebuild silently; at 2 or more the caller's callback or the
                    // reconnect dialog takes over.
                    if (i_rebuild_count >= 2/*仅允许重建2次*/)
                    {
                        if (a_onMaxRebuildEvent != null)
                        {
                            a_onMaxRebuildEvent();
                        }
                        else
                        {
                            // The dialog appears at most once per 3 seconds of Time.time; a
                            // failure within 3 s of the last dialog rebuilds silently instead.
                            if (Time.time - f_last_session_build_timeout_alert_time > 3f)
                            {
                                b_flag_session_build_timeout_alert = true;
                                f_last_session_build_timeout_alert_time = Time.time;

                                string _tip = GameMessage.GetLang("NetWorkTimeOut");
                                string _btn_ok = GameMessage.GetLang("NetWorkReconnect");
                                string _btn_cancel = GameMessage.GetLang("NetWorkRelogin");
                                // Reconnect resets i_rebuild_count to 0, which grants two more
                                // silent rebuilds before the next dialog.
                                System.Action _okHandler = delegate()
                                {
                                    b_flag_session_build_timeout_alert = false;
                                    i_rebuild_count = 0;
                                    ReBuild();
                                };
                                // Relogin leaves b_flag_session_build_timeout_alert set, so frame
                                // checks stay off for this session.
                                System.Action _cancelHandler = delegate()
                                {
                                    SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
                                };

                                GameMessage.NetConfirmCancelBox(_tip, _btn_ok, _btn_cancel, _okHandler, _cancelHandler, string.Empty);
                            }
                            else
                            {
                                ReBuild();
                            }
                        }
                    }
                    else
                    {
                        ReBuild();
                    }
                }
                else
                {
                    {
                        // The confirm button is passed as null here, so relogin is the only choice
                        // offered while loading.
                        b_flag_session_build_timeout_alert = true;
                        GameMessage.NetConfirmCancelBox(GameMessage.GetLang("NetWorkTimeOut"), null, GameMessage.GetLang("NetWorkRelogin"), null, delegate()
                        {
                            b_flag_session_build_timeout_alert = false;
                            SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
                        }, string.Empty);
                        return;
                    }
                }
            }
            else
            {
                // A session that is not the main one rebuilds with no count limit and no dialog.
                ReBuild();
            }
        }

        /// <summary>
        /// Clears every send queue, pending response and response handler before reconnecting, so
        /// replies to requests sent before the rebuild find no handler.
        /// </summary>
        protected override void ReBuild()
        {
            this.a_onSessionPreRebuildEvent();

            CatDebugger.Log("重建‘战斗会话’");

            // 更改SessionType状态
            SetReBuild();

            // 清理数据
            q_proto2send.Clear();
            q_proto2sendHandler.Clear();

            // 发送队列
            l_protoSendSid.Clear();
            d_protoReadyTime.Clear();

            // 返回消息等待队列
            d_protoSendWaitingResp.Clear();

            // 消息回调
            d_responseProtoHandler.Clear();

            // 重新连接并发送Build消息
            SocketConnect(s_initBuildIP, s_initBuildPort,
                new byte[] { (byte)ServerPortId.Port_FightServer },
                /*isNeedStartBuildTimeoutCheck =*/false,
                FSBindClient,
                true);
        }

        /// <summary>
        /// Reached from the bind reply for the FSFightFinished, FSBindClient3Ok and
        /// FSGvGBindClient3Ok codes; the status is changed before a_SessionBuiltEvent runs so its
        /// handlers see a built session.
        /// </summary>
        protected override void OnBuilt()
        {
            CatDebugger.Log("创建‘战斗会话’完成");


            // 修改BuildStatus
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
            CatDebugger.Log("销毁‘战斗会话’");

            // The base teardown runs before the fight-specific fields are reset.
            base.Destroy();

            b_fsPlayerId = 0;
            i_fsFightId = 0;
            s_fsToken = string.Empty;
            a_onSessionPreRebuildEvent = null;
            a_onBindClientOkEvent = null;
            a_onBindClientOpNgEvent = null;
            a_onBindClientOpNgEvent2 = null;
            a_onBindClientFSFightFinishedEvent = null;

            this.a_SessionBuiltEvent = null;
            // Resetting the flag makes the next fight hold its notices again until StartOnFightRes
            // is called.
            b_onFightRes = false;
            l_heldNotify.Clear();

        }

        /// <summary>
        /// Starts handing the fight server's notices to their handlers: the ones that came while
        /// the clock was being synchronised first, in arrival order, then each as it comes.
        /// </summary>
        public void StartOnFightRes()
        {
            b_onFightRes = true;
            // Works on a copy and empties the field first, so handlers run by OnProtoRecv cannot
            // change the list being iterated.
            List<ProtoRecv> _held = new List<ProtoRecv>(l_heldNotify);
            l_heldNotify.Clear();
            for (int i = 0; i < _held.Count; i++)
            {
                OnProtoRecv(_held[i]);
            }
        }

        /// <summary>
        /// Returns true after storing the notice for later, and false once StartOnFightRes has run.
        /// </summary>
        protected override bool HoldNotify(ProtoRecv _protoRecv)
        {
            if (b_onFightRes)
            {
                return false;
            }
            l_heldNotify.Add(_protoRecv);
            return true;
        }

        protected override void OnSessionErr()
        {
            CatDebugger.LogWarning("‘战斗会话’错误");

            // Session errors take the same path as timeouts, including the rebuild limit and
            // dialog.
            JudgeAndDoRebuild();
        }
        #endregion

        #region FightServer Protocols

        public override void SetPing(long _ping)
        {
            // Written to a static field, so the value is shared by every reader of Session rather
            // than kept per instance.
            Session.l_fightSessionPing = _ping;
        }

        public override void SetPingWithUnpack(long _ping)
        {
            Session.l_fightSessionPingWithUnpack = _ping;
        }

        /// <summary>
        /// Passed to SocketConnect by both Build and ReBuild, so every connect sends a fresh bind
        /// request.
        /// </summary>
        private void FSBindClient()
        {
            Send_FSBindClient(i_fsFightId, s_fsToken, b_fsPlayerId, OnResp_FSBindClient);
        }

        void OnResp_FSBindClient(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                // OpNg does not call OnBuilt, so the session stays unbuilt after a refused bind.
                case InCodes.OpNg:
                    {
                        if (this.a_onBindClientOpNgEvent != null)
                        {
                            this.a_onBindClientOpNgEvent();
                        }
                        else if (this.a_onBindClientOpNgEvent2 != null)
                        {
                            this.a_onBindClientOpNgEvent2();
                        }
                        else
                        {
                            CatDebugger.LogError("a_onBindClientOpNgEvent == null && a_onBindClientOpNgEvent2 == null");
                        }

                    }
                    break;
                // A fight that ended before the bind still counts as built after the result is
                // handed over.
                case InCodes.FSFightFinished://登录时发现战斗已结束,下发战斗结果
                    {
                        FSFightFinished _data = new FSFightFinished();
                        _protoRecv.UnPack(_data);

                        if (a_onBindClientFSFightFinishedEvent != null)
                        {
                            a_onBindClientFSFightFinishedEvent(_data);
                        }
                        else
                        {
                            CatDebugger.LogError("a_onBindClientFSFightFinishedEvent == null");
                        }

                        OnBuilt();
                    }
                    break;
                case InCodes.FSBindClient3Ok:
                    {
                        FSBindClient3Ok _data = new FSBindClient3Ok();
                        _protoRecv.UnPack(_data);

                        if (a_onBindClientOkEvent != null)
                        {
                            a_onBindClientOkEvent(_data._map_id, b_fsPlayerId, _data._ms_left,
                                _data._loading_sync, _data._enable_reconnect, _data._take_turns,
                                _data._player_infos);
                        }
                        else
                        {
                            CatDebugger.LogError("a_onBindClientOkEvent == null");
                        }

                        OnBuilt();
                    }
                    break;
                case InCodes.FSGvGBindClient3Ok:
                    {
                        FSGvGBindClient3Ok _data = new FSGvGBindClient3Ok();
                        _protoRecv.UnPack(_data);

                        if (a_onGvGBindClient3OkEvent != null)
                        {
                            a_onGvGBindClient3OkEvent(b_fsPlayerId, _data);
                        }
                        else
                        {
                            CatDebugger.LogError("a_onGvGBindClient3OkEvent == null");
                        }

                        OnBuilt();
                    }
                    break;
                // Any other code is ignored and the session is not marked built.
                default:
                    break;
            }
            // Runs after every reply: a first OpNg goes to a_onBindClientOpNgEvent, an OpNg after
            // a ReBuild goes to a_onBindClientOpNgEvent2.
            this.a_onBindClientOpNgEvent = null;
        }


        void Send_FSBindClient(uint _fightId, string _token, byte _playerId, System.Action<ProtoSend, ProtoRecv> _handler)
        {
            // The body type is FSBindClient2, but it is sent under OutCodes.FSBindClient3.
            FSBindClient2 _body = new FSBindClient2();
            _body._fight_id = _fightId;
            _body._token = _token;
            _body._player_id = _playerId;

            // Marked retransmittable and sent through InteralSend rather than the ordinary queue
            // that ReBuild clears.
            ProtoSend _protoSend = new ProtoSend(OutCodes.FSBindClient3, MessageType.Request, (byte)ServerPortId.Port_FightServer, _body, /*_isRetransable = */true);
            InteralSend(_protoSend, _handler);
        }
        #endregion

    }
}
