/*
 * Enters a networked battle and holds the per-actor command state used during it. EnterBattleField
 * marks the entry stage, then FightSessionBulid runs a clock sync through GetServerTime, and only
 * after that sync finishes does it start fight notices and either mark the dungeon ready or enter
 * the stage with loading progress. T_DoPreLoad preloads sounds, animators, effects, hit data and
 * hidden actor instances for each queued hero id while reporting progress. CO_DoDestoryPreLoad
 * later removes preloaded actors that did not become the leader hero. The Net*Cmd classes are
 * plain state holders that are reused through Clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using NetClient;

public partial class NetBattleMgr : Singleton<NetBattleMgr>
{
    /// <summary>
    /// Stages of a dungeon run, stored in I_GS as uint and logged as int.
    /// </summary>
    private enum EDungeonStage
    {
        None = 0,            // 无
        EnterBattleField,    // 进入战场
        FightSessionBulid,   // 会话准备
        DungeonReady,        // 副本准备好
        GameBegin,           // 游戏开始
        Finish,              // 结束
        End,                 // 清除
        // The stage from which a finish notice may end the fight: the fight is live.
        FightLive = GameBegin,
        /// <summary>
        /// Has the same value as GameBegin and FightLive, so any of the three names compares equal.
        /// </summary>
        Stage_Finish = GameBegin,
    }

    //*********************************↓以下用于PreLoad*************************************
    private IEnumerator T_DoPreLoad(Stage.OnProgress _onProgress)
    {
        // Preloading is skipped entirely while b_isFinlish is true.
        if (!b_isFinlish)
        {
            g_sceneCenterGo = new GameObject();
            g_sceneCenterGo.transform.position = new Vector3(r_cfg.tpsSceneCenterPosX, r_cfg.tpsSceneCenterPosY, r_cfg.tpsSceneCenterPosZ);
            // Progress starts at 70, and each hero adds an equal share of 20, capped at 97. With 3
            // heroes the share is 20/3 = 6 under integer division, so the reports are 76, 82 and
            // 88.
            int _processTotal = 70;
            if (l_heroIds2PreLoad.Count > 0)
            {
                // The list is known to be non-empty here. Integer division makes the share 0 once
                // there are more than 20 heroes.
                int _perHeroProcess = 20 / l_heroIds2PreLoad.Count;
                for (int i = 0; i < l_heroIds2PreLoad.Count; ++i)
                {
                    ushort _pre_actorId = l_heroIds2PreLoad[i];
                    // A missing reference record is only logged. The loop still reaches the
                    // progress step for that hero.
                    RefActor _refActor = RefActor.GetRefData(_pre_actorId);
                    if (_refActor == null)
                    {
                        CatDebugger.LogError(string.Format("NetBattleMgr.PreLoad()，‘refActor == null’ ‘actorId {0}’", _pre_actorId));
                    }
                    else
                    {
                        List<ActorInfo> _actorInfos;
                        // Preloaded ActorInfos are grouped by actor id. A repeated id appends
                        // another instance to the same list instead of creating a new one.
                        if (!d_actorInfosPreLoad.TryGetValue(_pre_actorId, out _actorInfos))
                        {
                            _actorInfos = new List<ActorInfo>();
                            d_actorInfosPreLoad.Add(_pre_actorId, _actorInfos);
                        }

                        // 组合部件怪,只预加载初始部件
                        if (_refActor.CombinedPartId != 0)
                        {
                            // Combined-part actors get a hidden combined instance only, and none
                            // of the sound, animation or hit preloads below run for them.
                            ActorInfo _partInfo = ActorInfo.CreateCombinedActor(0, _pre_actorId, false, false);
                            _partInfo.Position = Constant.SPECIAL_POSITION_FOR_HIDE;
                            _actorInfos.Add(_partInfo);
                        }
                        else
                        {
                            #region 预加载动画，声音
                            RefActor _refData = RefActor.GetRefData(_pre_actorId);

                            #region 声音
                            // Hero models load their bank with both the currently selected
                            // language's voice and the configured language's voice. Other models
                            // go through the plain bank load.
                            if (Unity.IsHeroModel(_refData.Id))
                            {
                                string _voiceType = VoiceConfig.GetVoice(LanguageSelectedWin.currentLanguageType);
                                string _configVoiceType = VoiceConfig.GetVoice(Config.GetConfig().LanguageType);
                                FMODBankManager.GetInstances().LoadHeroBank(string.Concat(_refData.ModelId, ".bank"), _voiceType, _configVoiceType);
                            }
                            else
                            {
                                FMODBankManager.GetInstances().LoadBank(string.Concat(_refData.ModelId, ".bank"), true);
                            }
                            #endregion

                            #region 动画
                            string parName = "Actor_" + _refData.ModelId + "_Animator_Controller";
                            // UGC build actors and the listed model id range use the UGC animator
                            // controller. Every other actor uses the battle controller.
                            if (_refData.ActorType == EActorType.UGCBuild || (_refData.ModelId >= 860 && _refData.ModelId <= 865))
                                Singleton<LocalAssetMgr>.Instance.Load_UGCAnimatorController(parName);
                            else
                                Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(parName);

                            // 载入动作替换后的动画
                            RefRideActor _refRideActorData = RefRideActor.GetRefData(_refData.Id);
                            // When this actor is a mount, each of the rider's original clips is
                            // loaded against the rider's animator id.
                            if (_refRideActorData != null)
                            {
                                RefActor _riderActorData = RefActor.GetRefData(_refRideActorData.riderId);
                                if (_refRideActorData.riderInitReplaceClipNames != null && _refRideActorData.riderInitOriginClipNames.Count > 0)
                                {
                                    for (int waiIdx = 0; waiIdx < _refRideActorData.riderInitOriginClipNames.Count; ++waiIdx)
                                    {
                                        Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(_riderActorData.animatorId, _refRideActorData.riderInitOriginClipNames[waiIdx]);
                                    }
                                }
                            }

                            // 载入第二部件动画Controller
                            RefActor _refData2 = null;
                            // A positive CombinedPartId means a second part whose animator
                            // controller must also be loaded. Its reference record is read without
                            // a null check.
                            if (_refData.CombinedPartId > 0)
                            {
                                _refData2 = RefActor.GetRefData(_refData.CombinedPartId);
                                string parName2 = "Actor_" + _refData2.ModelId + "_Animator_Controller";
                                Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(parName2);
                            }
                            #endregion

                            #region 效果
                            // 载入生物脚部效果
                            RefActorEffects.PreLoadActorEffect(_pre_actorId, 1);
                            #endregion

                            #region HitEventInfo
                            // 预载HitEventInfo
                            for (int j = 0; j < _refData.normalAttack.Count; ++j)
                                Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_refData.normalAttack[j]);
                            // Hit event data is preloaded for every normal attack, MOBA skill and
                            // first rage skill. The single offsetting and team skills are skipped
                            // when their id is 0.
                            for (int j = 0; j < _refData.mobaSkillIds.Count; ++j)
                                Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_refData.mobaSkillIds[j]);
                            for (int j = 0; j < _refData.RageSkill_1_Ids.Count; ++j)
                                Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_refData.RageSkill_1_Ids[j]);
                            if (_refData.OffsettingSkillId != 0)
                                Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_refData.OffsettingSkillId);
                            if (_refData.TeamSkillId != 0)
                                Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_refData.TeamSkillId);
                            #endregion

                            #region 预创建缓存
                            // Creates the cached game objects for this actor id ahead of time.
                            Singleton<ActorGoFactory>.Instance.DirectCreateCache(_refData.Id);
                            #endregion
                            #endregion

                            // The preloaded instance is parked at the hide position so it is not
                            // visible until used.
                            ActorInfo _actorInfo = ActorInfo.CreateActor(0, _pre_actorId, false, false);
                            _actorInfo.Position = Constant.SPECIAL_POSITION_FOR_HIDE;
                            _actorInfos.Add(_actorInfo);
                        }
                    }

                    // This is true only when the per-hero share is positive. With a share of 0, no
                    // progress is reported and the whole loop runs in one frame with no yield.
                    if (_processTotal + _perHeroProcess > _processTotal)
                    {
                        _processTotal += _perHeroProcess;
                        if (_processTotal > 97)
                        {
                            _processTotal = 97;
                        }
                        _onProgress(_processTotal);

                        // Yields one frame per hero so loading is spread across frames.
                        yield return null;
                    }
                }
            }
           
        }
    }

    /// <summary>
    /// Waits until the manager returns to the default stage or 1.2 seconds of scaled time pass,
    /// whichever comes first. It then destroys the given preloaded actor unless it is the leader
    /// hero's data.
    /// </summary>
    private IEnumerator CO_DoDestoryPreLoad(ActorInfo _actorInfo)
    {
        // 销毁预加载1.2秒之后未被使用的资源
        float _time = Time.time;
        // The loop always yields at least once before checking the timeout. It ends as soon as
        // IsStage_Default is true.
        while (!IsStage_Default)
        {
            yield return null;
            if (Time.time - _time >= 1.2f)
                break;
        }
        if (_actorInfo.Actor != null)
        {
            // With no leader hero, nothing is worth keeping, so the actor is hidden and destroyed.
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero == null)
            {
                _actorInfo.Actor.HideLifeBar();
                _actorInfo.Destroy();
            }
            else
            {
                // The leader hero's own ActorInfo is kept. Any other preloaded actor is hidden and
                // destroyed.
                if (Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero.ActorData != _actorInfo)
                {
                    _actorInfo.Actor.HideLifeBar();
                    _actorInfo.Destroy();
                }
            }
        }
    }
    //*********************************↑以上用于PreLoad*************************************

    public void EnterBattleField(Stage.OnProgress _onProgress, Action _onFightPrepareOkBeforeLoading)
    {
        // Refuses re-entry when the stage is not default and logs the current stage number.
        if (Not_Default())
        {
            CatDebugger.LogError(string.Format("NetBattleMgr.EnterBattleField()，不该重复进入，I_STG {0}", (int)I_GS));
            return;
        }
        CatDebugger.Log(string.Format("NetBattleMgr.EnterBattleField()，进入战场，副本ID：{0}", i_dungeonId));

        // Setting the stage first makes any second call rejected by the guard above.
        I_GS = (uint)EDungeonStage.EnterBattleField;

        // 预置军团配置
        LegionManager.Instance.DungeonEnteringData();

        // Enters the dungeon's stage, reporting loading through SyncMyLoadingProgress. When
        // loading ends, the continuation is passed to OnLoadingEnd.
        Action _functionBeforeEnterStage = () =>
        {
            CatDebugger.Log(string.Format("NetBattleMgr.EnterBattleField()，进入同步战斗，副本ID：{0}", i_dungeonId));
            CatGame.Instance.EnterStage(i_dungeonId, this.SyncMyLoadingProgress, (Action cb) =>
            {
                this.OnLoadingEnd(cb); // 资源加载完毕后回调到这里
            });
        };

        // 用于所有人同步进入副本后的会话准备
        Action _functionFightPrepareOk = () =>
        {
            // When already in the dungeon stage, the session only calls SetReady. Otherwise the
            // caller's callback runs first, and then the stage is entered.
            if (b_inDungeonStage)
            {
                // 物件点任务
                SetReady();
            }
            else
            {
                _onFightPrepareOkBeforeLoading();

                _functionBeforeEnterStage();
            }
        };

        // -----------------------------------以下代表客户端代码生成战斗数据----------------------------------

        // 载入关卡的业务类
        CatGame.ClearSwitchStageBeforeEnterCallback();

        // 创建会话
        FightSessionBulid(_functionFightPrepareOk);
    }

    /// <summary>
    /// Runs the clock sync, then enables fight notices, then calls the given callback, in that
    /// order.
    /// </summary>
    private void FightSessionBulid(Action _onFightPrepareOkBeforeLoading)
    {
        // 同时对时
        Action _onReqGetServerTimeOk = () =>
        {
            // Once the clock is synchronised the fight server's notices are handed on, and the
            // fight is prepared (the stage is entered).
            NetClient.FightSession.Instance.StartOnFightRes();
            _onFightPrepareOkBeforeLoading();
        };

        GetServerTime(_onReqGetServerTimeOk);
    }

    private void GetServerTime(Action _cb)
    {
        // Handles each sync reply. An OpNg reply ends the sync immediately through _cb without
        // updating the timing values. Any other InCode is ignored, and _cb is not called.
        Action<NetClient.ProtoSend, NetClient.ProtoRecv> _onReceive = (_protoSend, _protoRecv) =>
        {
            FSGetServerTimeOk _recvGetServerTimeOk = new FSGetServerTimeOk();
            _protoRecv.UnPack(_recvGetServerTimeOk);
            switch (_protoRecv.InCode)
            {
                case NetClient.InCodes.OpNg:
                    _cb();
                    break;
                case NetClient.InCodes.FSGetServerTimeOk:
                    i_curSynIntervalTimes++;
                    // Half the measured round trip is used as the one-way delay.
                    uint _netWorkInterval = (uint)(_protoRecv.NetWorkInterval / 2);
                    // Only a sample with a smaller delay than the stored one replaces the base.
                    // For example, a 80 ms round trip gives 40, and a server time of 10000 then
                    // gives a base of 9960, paired with the local ms clock at that moment.
                    if (i_netWorkInterval > _netWorkInterval)
                    {
                        i_netWorkInterval = _netWorkInterval;
                        i_fsDuration = _recvGetServerTimeOk._server_time - i_netWorkInterval;
                        i_fsDurationClientTickCountMs = LocalTimeMs;
                    }
                    // Requests are sequential: each reply sends the next request until
                    // i_synIntervalTimes samples have been taken.
                    if (i_curSynIntervalTimes < i_synIntervalTimes)
                    {
                        GetServerTime(_cb);
                    }
                    else
                    {
                        // Resets the sample counter and clears the syncing flag before reporting
                        // completion.
                        i_curSynIntervalTimes = 0;
                        b_isSynNetInterval = false;
                        CatDebugger.Log(string.Format("NetBattleMgr.GetServerTime()，对时完成 基准时间 {0} 网络延迟 {1} 客户端时刻 {2}", i_fsDuration, i_netWorkInterval, i_fsDurationClientTickCountMs));
                        _cb();
                    }
                    break;
            }
        };

        int _preDelay = 0;

        // While a sync is still short of samples, retries are rate-limited. A timestamp is
        // recorded at most once per second. More than 5 recorded retries adds a 3000 ms delay
        // before sending, and more than 15 gives up by calling _cb directly.
        if (b_isSynNetInterval)
        {
            if (i_curSynIntervalTimes < i_synIntervalTimes)
            {
                if (l_allowResetTime.Count <= 0)
                {
                    l_allowResetTime.Add(UnityEngine.Time.time);
                }
                else
                {
                    if (UnityEngine.Time.time - l_allowResetTime[l_allowResetTime.Count - 1] > 1)
                    {
                        l_allowResetTime.Add(UnityEngine.Time.time);
                    }
                    if (l_allowResetTime.Count > 15)
                    {
                        _cb();
                        return;
                    }
                    else if (l_allowResetTime.Count > 5)
                    {
                        _preDelay = 3000;
                    }
                }
            }
        }
        else
        {
            // Outside a sync, the retry history is cleared, except while in the dungeon stage.
            if (!b_inDungeonStage)
            {
                l_allowResetTime.Clear();
            }
        }

        // The request is sent from a coroutine running on CatGame so the optional delay can be
        // awaited.
        CatGame.Instance.StartCoroutine(T_DoStartSendGetServerTime(_preDelay, _cb, _onReceive));
    }

    private object LockBeginFightTime_setter = new object();

    /// <summary>
    /// Waits the given number of milliseconds, logs the send instant with its hash code as a key,
    /// and sends the request. The reply is delivered to _onReceive.
    /// </summary>
    private IEnumerator T_DoStartSendGetServerTime(int _time, Action _cb, Action<ProtoSend, ProtoRecv> _onReceive)
    {
        CatDebugger.Log(string.Format("NetBattleMgr.T_DoStartSendGetServerTime()，第1步 同步时间 保护时间 ： {0}", _time));

        yield return new WaitForMilliseconds(_time);

        DateTime _sendTime = DateTime.UtcNow;

        CatDebugger.Log(string.Format("NetBattleMgr.T_DoStartSendGetServerTime()，第二步 发出同步时间 key {0}  发送时刻 {1} 等待返回", _sendTime.GetHashCode(), _sendTime.Second + "." + _sendTime.Millisecond));

        ProtoSender.Send_FSGetServerTime(_onReceive);
    }

    /// <summary>
    /// Only waits for the given time in milliseconds, converted to uint so any fraction is dropped.
    /// </summary>
    IEnumerator T_DoEndMission(float time)
    {
        yield return new WaitForMilliseconds((uint)time);
    }
}

/// <summary>
/// Idle command state.
/// </summary>
public class NetIdleCmd
{
    public uint SetLocalTime = 0;

    public bool IsActivity = false;
    public bool ExecuteEnd = false;
    public bool IsReach = false;
    public Vector2 PosV2 = Vector2.zero;
    public bool WaitingSkill = false;

    /// <summary>
    /// Clear leaves SetLocalTime and WaitingSkill unchanged.
    /// </summary>
    public void Clear()
    {
        IsActivity = false;
        ExecuteEnd = false;
        IsReach = false;
        PosV2 = Vector2.zero;
    }
}

/// <summary>
/// Move command state with a direction, a time window and a slide flag.
/// </summary>
public class NetMoveCmd
{
    public uint SetLocalTime = 0;

    public bool IsActivity = false;
    public uint Time = 0;
    public uint LastTime = 0;
    public Vector2 PosV2 = Vector2.zero;
    public Vector2 DirV2 = Vector2.zero;
    bool slide = false;
    /// <summary>
    /// Setting Slide to true resets SlideIdx to 0, and setting it false increments it. Every Clear
    /// sets it false, so after Slide = true and two Clears, SlideIdx is 2.
    /// </summary>
    public bool Slide { get { return slide; } set { slide = value; if (slide)SlideIdx = 0; else SlideIdx++; } }
    public int SlideIdx = 0;

    public void Clear()
    {
        IsActivity = false;
        Time = 0;
        LastTime = 0;
        PosV2 = Vector2.zero;
        DirV2 = Vector2.zero;
        Slide = false;
    }
}

/// <summary>
/// State for moving along a list of points, segment by segment.
/// </summary>
public class NetMoveAlongCmd
{
    public uint SetLocalTime = 0;

    public bool IsActivity = false;
    public ushort SegIdx = 0;
    public float SegLengthLeft = 0;
    public Vector2 DirV2 = Vector2.zero;
    public Vector2 PosV2 = Vector2.zero;
    public float StopR = 0.01f;
    public List<Vector2> PosV2s = new List<Vector2>();
    public bool IsReach = false;
    public bool ReachStand = true;
    public float Speed = 2;
    public uint LastUpdateTime = 0;

    /// <summary>
    /// Marks the move as reached when PosV2 is within 0.01 of the last point. PosV2s must not be
    /// empty, or the index throws.
    /// </summary>
    public void JudgeReach()
    {
        Vector2 _velocity = PosV2s[PosV2s.Count - 1];
        Vector2 _dir = _velocity - PosV2;
        if (_dir.magnitude <= 0.01)
        {
            IsReach = true;
        }
    }

    /// <summary>
    /// After Clear, ReachStand is false and Speed is 0, while a new instance starts with true and
    /// 2. SetLocalTime is left unchanged.
    /// </summary>
    public void Clear()
    {
        IsActivity = false;
        PosV2s.Clear();
        SegIdx = 0;
        SegLengthLeft = 0;
        DirV2 = Vector2.zero;
        PosV2 = Vector2.zero;
        StopR = 0.01f;
        IsReach = false;
        ReachStand = false;
        Speed = 0;
        LastUpdateTime = 0;
    }
}

/// <summary>
/// State for a skill the main body casts at its assist. IsReach marks that the approach range has
/// been reached.
/// </summary>
public class NetNoumenon2assistCmd
{
    public bool IsActivity = false;

    public bool ExecuteFlag = false;
    public bool IsReach = false;       // 是否攻击已经进入靠近距离

    public uint SkillId = 0;
    public uint SkillInstId = 0;
    public Vector2 CastPosV2 = Vector2.zero;
    public float CastRot = 0.0f;
    public bool ExecuteEnd = false;

    /// <summary>
    /// Resets every field to its initial value.
    /// </summary>
    public void Clear()
    {
        IsActivity = false;
        ExecuteFlag = false;
        IsReach = false;

        SkillId = 0;
        SkillInstId = 0;
        CastPosV2 = Vector2.zero;
        CastRot = 0.0f;
        ExecuteEnd = false;
    }
}

/// <summary>
/// State for a skill the assist casts at the main body.
/// </summary>
public class NetAssist2noumenonCmd
{
    // 辅助对本体释放技能
    public bool IsActivity = false;

    public bool ExecuteFlag = false;

    public uint SkillId = 0;
    public uint SkillInstId = 0;
    public bool ExecuteEnd = false;

    /// <summary>
    /// Resets every field to its initial value.
    /// </summary>
    public void Clear()
    {
        IsActivity = false;
        ExecuteFlag = false;

        SkillId = 0;
        SkillInstId = 0;
        ExecuteEnd = false;
    }
}

/// <summary>
/// Has no state, and both the constructor and Clear do nothing.
/// </summary>
public class NetAssistCmd
{
    public NetAssistCmd()
    {

    }

    public void Clear()
    {

    }

}

/// <summary>
/// Skill cast state in three groups: target and cast pose, a straight displacement move, and a move
/// along a preset path.
/// </summary>
public class NetCastSkillCmd
{
    public uint SetLocalTime = 0;

    public bool IsActivity = false;
    public bool Raceable = false;
    public bool WithTarget = false;
    public ushort TargetInstId = 0;
    public Actor TargetActor = null;
    public Vector2 TargetPosV2 = Vector2.zero;
    public float TargetRot = 0.0f;
    public Vector2 CastPosV2 = Vector2.zero;
    public float CastRot = 0.0f;
    public float LastSKillRotate = 0.0f;
    public uint SkillId = 0;
    public uint SkillInstId = 0;
    public bool ExecuteFlag = false;
    public bool IsComplete = false;
    public float StopR = 0.01f;

    public bool IsSkillMove = false;        // 是否是位移技能
    public Vector2 MovePosV2 = Vector2.zero;
    public Vector2 MoveDirV2 = Vector2.zero;
    public float MoveSpeed = 0.0f;
    public float MoveTime = 0.0f;

    public bool IsSkillMoveAlong = false;  // 沿着设定好的路径移动
    public uint MoveAlongTime = 0;
    public List<Vector2> PosV2s = new List<Vector2>();
    public ushort SegIdx = 0;
    public float SegLengthLeft = 0;
    public Vector2 DirV2 = Vector2.zero;
    public Vector2 PosV2 = Vector2.zero;
    public bool IsReach = false;       // 是否攻击已经进入靠近距离
    public bool ReachStand = true;
    public float Speed = 2;
    public uint LastUpdateTime = 0;

    /// <summary>
    /// Same reach test as NetMoveAlongCmd: within 0.01 of the last path point. It needs a non-empty
    /// PosV2s.
    /// </summary>
    public void JudgeReach()
    {
        Vector2 _velocity = PosV2s[PosV2s.Count - 1];
        Vector2 _dir = _velocity - PosV2;
        if (_dir.magnitude <= 0.01)
        {
            IsReach = true;
        }
    }
    /// <summary>
    /// Clear leaves TargetRot, LastSKillRotate and SetLocalTime unchanged. It also ends with
    /// ReachStand false and Speed 0, unlike a new instance.
    /// </summary>
    public void Clear()
    {
        IsActivity = false;
        Raceable = false;
        WithTarget = false;
        TargetInstId = 0;
        TargetActor = null;
        TargetPosV2 = Vector2.zero;

        CastPosV2 = Vector2.zero;
        CastRot = 0.0f;

        SkillId = 0;
        SkillInstId = 0;
        ExecuteFlag = false;
        IsComplete = false;

        IsSkillMove = false;
        MovePosV2 = Vector2.zero;
        MoveDirV2 = Vector2.zero;
        MoveSpeed = 0.0f;
        MoveTime = 0.0f;

        IsSkillMoveAlong = false;
        MoveAlongTime = 0;
        PosV2s.Clear();
        SegIdx = 0;
        SegLengthLeft = 0;
        DirV2 = Vector2.zero;
        PosV2 = Vector2.zero;
        StopR = 0.01f;
        IsReach = false;
        ReachStand = false;
        Speed = 0;
        LastUpdateTime = 0;
    }

}
