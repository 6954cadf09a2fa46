/*
 * Drives the client side of joining a networked battle, from building the fight session to placing
 * heroes on the field. EnterBattleField starts the chain, and one of the two bind handlers then
 * fills d_allNetPlayerInfos and l_heroIds2PreLoad and sets b_bindClientOk. When loading is
 * synchronised, readiness is a two-sided handshake: b_enableSetReady comes from the server notify
 * and b_enableSetReadyClient from OnLoadingEnd, and SetReady proceeds only when both are set. The
 * FSSetReady4Ok reply stashes a snapshot of players, NPCs, summons and per-hero stop, move and
 * move-along states in fields. Load consumes that snapshot through CreatePlayerInfo and
 * CreateNetHero and then clears it. The touch handlers forward move and stop intentions for the
 * local leader hero once b_init is set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using NetClient;
using PDataInfo = DragonPlayerInfoInternalModule.PDataInfo;
using PDataNet = DragonPlayerInfoInternalModule.PDataNet;

public partial class NetBattleMgr : Singleton<NetBattleMgr> {
    /// <summary>
    /// Sends a move intention for the local leader hero, stamped with the current
    /// DungeonDurationMs, and does nothing until b_init is set. The reply is only consumed, and
    /// codes other than the two listed fall through the switch untouched.
    /// </summary>
    private void OnFingerTouched(CNAbstractController _cNAbstractController) {
        if (false == this.b_init) {
            return;
        }
        ProtoSender.Send_FSSetMoveIntention(this.i_myLeaderHeroInstId, this.DungeonDurationMs
           , delegate (ProtoSend _protoSend, ProtoRecv _protoRecv) {
               switch (_protoRecv.InCode) {
                   case InCodes.FSSetMoveIntentionOk:
                       break;
                   case InCodes.OpNg:
                       // The zero-terminated error text is read out of the body and discarded;
                       // nothing else is done on failure.
                       _protoRecv.GetProtoBodyStream().ReadUtf8StringZ();
                       break;
               }
           }
       );
    }
    /// <summary>
    /// Counterpart of OnFingerTouched for finger release: it sends a stop intention with the same
    /// leader instance id and time stamp, and returns early in the same way before b_init is set.
    /// </summary>
    private void OnFingerLifted(CNAbstractController _cNAbstractController) {
        if (false == this.b_init) {
            return;
        }
        ProtoSender.Send_FSSetStopIntention(this.i_myLeaderHeroInstId, this.DungeonDurationMs
            , delegate (ProtoSend _protoSend, ProtoRecv _protoRecv) {
                switch (_protoRecv.InCode) {
                    case InCodes.FSSetStopIntentionOk:
                        break;
                    case InCodes.OpNg:
                        _protoRecv.GetProtoBodyStream().ReadUtf8StringZ();
                        break;
                }
            }
        );
    }

    #region ---------- 进入战场获取战斗相关信息 ---------- 
    public void EnterBattleField(string _serverIp, ushort _serverPort, uint _fightId, string _token, byte _playerId
        , System.Action _onFightSessionBindClientNg, System.Action _onFightPrepareOkBeforeLoading, System.Action<ProtoRecv> _onFightResCallBack, System.Action _onMaxRebuild = null) {
        this.s_battleUuid = StringUtil.StringBuild(_serverIp.Replace(".", string.Empty), _serverPort, _fightId);
        this.b_fsPlayerId = _playerId;
        this.a_onFightResEvent = _onFightResCallBack;

        // The built-session callback is registered before Build, so it is in place when the
        // session comes up. Once bound, the battle field is entered (NetBattleMgr.Session.cs: the
        // preload, the clock, then the stage); fight responses start only after the server time
        // offset is known.
        FightSession.Instance.RegSessionBuiltEvent(
            delegate () {
                // Loading progress from the inner EnterBattleField overload is narrowed to a byte
                // and forwarded to SyncMyLoadingProgress, which sends it only when loading is
                // synchronised.
                this.EnterBattleField(delegate (int _progress) { this.SyncMyLoadingProgress((byte)_progress); }, _onFightPrepareOkBeforeLoading);
            }
        );
        // Several of these arguments are plain Action delegates, so their positions must follow
        // Build's parameter order; swapping two of them would still compile but would wire the
        // wrong handler. The cache-clear delegate simply calls ClearCacheResources.
        FightSession.Instance.Build(_playerId, _serverIp, _serverPort.ToString(), _fightId, _token, _onMaxRebuild, delegate () {ClearCacheResources();}, _onFightSessionBindClientNg
            , _onFightSessionBindClientNg
            , OnBindClientFSFightFinished
            , OnBindClinetOK
            , OnGvGBindClient3OK
        );
    }
    
    //战斗完成
    private void OnBindClientFSFightFinished(FSFightFinished _fSFightFinished) {
        // Handles a bind that finds the fight already over. b_isFinlish makes SetReady skip the
        // ready request and close loading directly in the Finish stage. Clearing b_loadingSync
        // lets OnLoadingEnd call SetReady without waiting for a server enable notify.
        this.b_isFinlish = true;
        this.i_dungeonId = _fSFightFinished._map_id;
        // The config is looked up from the finished map id, so the DungeonMgr dungeon type matches
        // this fight before any later type checks.
        this.r_cfg = RefNetBattleSeting.GetRefData(this.i_dungeonId);
        Singleton<DungeonMgr>.Instance.EDungeonType = this.r_cfg.dungeonType;
        this.b_loadingSync = false;
    }
    
    //获取战场信息
    private void OnBindClinetOK(ushort _mapId, byte _playerId, uint _dungeonLeftTimeMs, bool _loadingSync, bool _enableReconnect, bool _takeTurns, List<FSPlayerInfoForLoading2> _fsPLoadings) {
        // Called on a successful bind. Reconnect state is reset first so that the tables below are
        // rebuilt rather than appended to.
        this.ReconnectClear();
        this.b_takeTurns = _takeTurns;
        this.i_dungeonId = _mapId;
        this.r_cfg = RefNetBattleSeting.GetRefData(this.i_dungeonId);
        this.b_loadingSync = _loadingSync;
        // The preload list is cleared on every bind, but d_allNetPlayerInfos is cleared only when
        // a player list arrives. A null list therefore keeps the previous player table while the
        // hero list starts empty.
        this.l_heroIds2PreLoad.Clear();


        if (null != _fsPLoadings) {
            this.d_allNetPlayerInfos.Clear();
            for (int i = 0; i < _fsPLoadings.Count; i++) {
                FSPlayerInfoForLoading2 fsPLoading = _fsPLoadings[i];

                // The second argument is true only for the entry whose player id equals the bound
                // _playerId. The last three arguments carry guild name, id and icon in the GvG
                // handler; here they are null and zeros.
                NetPlayerInfo netPlayerInfo = new NetPlayerInfo(fsPLoading._loading_progress, _playerId == fsPLoading._player_id, fsPLoading._player_id, fsPLoading._camp, fsPLoading._name, fsPLoading._level, null, 0, 0);
                for (int j = 0; j < fsPLoading._hero_infos.Count; j++) {
                    this.l_heroIds2PreLoad.Add(fsPLoading._hero_infos[j]._hero_id);
                    // Every player's hero id goes into the preload list. The wire star value is
                    // divided by 10 before it is stored (for example 30 becomes 3), and power is
                    // cast to int.
                    netPlayerInfo.AddNetHeroInfo(new NetPlayerInfo.NetHeroInfo(fsPLoading._hero_infos[j]._hero_id, fsPLoading._hero_infos[j]._level, fsPLoading._hero_infos[j]._star/10, (int)fsPLoading._hero_infos[j]._power, fsPLoading._hero_infos[j]._rank, fsPLoading._hero_infos[j]._breach_level));
                }
                // The table is keyed by player id, so ids in the list must be unique;
                // Dictionary.Add rejects a repeated key.
                this.d_allNetPlayerInfos.Add(netPlayerInfo.PlayerId, netPlayerInfo);
            }
        }
        // With synchronised loading, the server must grant ready through FSEnableSetReadyNotify.
        // Without it, the server half of the handshake counts as already granted.
        if (this.b_loadingSync) {
            this.b_enableSetReady = false;
        } else {
            this.b_enableSetReady = true;
        }
        // The client half is reset on every bind and is set again only by OnLoadingEnd, so a
        // rebind requires loading to finish again before SetReady can proceed.
        this.b_enableSetReadyClient = false;
        if (null != this.r_cfg) {
            Singleton<DungeonMgr>.Instance.EDungeonType = this.r_cfg.dungeonType;
            // Dungeon-specific hero ids from the config are appended after the players' heroes,
            // and duplicates are not filtered out.
            if (null != this.r_cfg.dungeonHeroIds) {
                for (int i = 0; i < this.r_cfg.dungeonHeroIds.Count; i++) {
                    this.l_heroIds2PreLoad.Add((ushort)this.r_cfg.dungeonHeroIds[i]);
                }
            }
        }
        // Marks that the map, flags, player table and preload list above are populated.
        this.b_bindClientOk = true;
    }
    /// <summary>
    /// Guild-war variant of OnBindClinetOK with the same resets, preload building and ready-flag
    /// logic. The difference is that each player also carries its side's guild name, id and icon.
    /// </summary>
    private void OnGvGBindClient3OK(byte _playerId, FSGvGBindClient3Ok _fsGvGBindClient3Ok) {
        this.ReconnectClear();
        this.b_takeTurns = _fsGvGBindClient3Ok._take_turns;
        this.i_dungeonId = _fsGvGBindClient3Ok._map_id;
        this.r_cfg = RefNetBattleSeting.GetRefData(this.i_dungeonId);
        this.b_loadingSync = _fsGvGBindClient3Ok._loading_sync;
        this.l_heroIds2PreLoad.Clear();


        if (null != _fsGvGBindClient3Ok._player_infos) {
            this.d_allNetPlayerInfos.Clear();
            for (int i = 0; i < _fsGvGBindClient3Ok._player_infos.Count; i++) {
                FSPlayerInfoForLoading2 fsPLoading = _fsGvGBindClient3Ok._player_infos[i];
                // Camp 1 takes the red guild fields and every other camp value takes the blue
                // ones; for example, a player with _camp 2 gets _blue_guild_name, _blue_guild_icon
                // and _blue_sg_id.
                string sgName = fsPLoading._camp != 1 ? _fsGvGBindClient3Ok._blue_guild_name : _fsGvGBindClient3Ok._red_guild_name;
                int sgIcon = fsPLoading._camp != 1 ? _fsGvGBindClient3Ok._blue_guild_icon : _fsGvGBindClient3Ok._red_guild_icon;
                uint sgId = fsPLoading._camp != 1 ? _fsGvGBindClient3Ok._blue_sg_id : _fsGvGBindClient3Ok._red_sg_id;
                NetPlayerInfo netPlayerInfo = new NetPlayerInfo(fsPLoading._loading_progress, _playerId == fsPLoading._player_id, fsPLoading._player_id, fsPLoading._camp, fsPLoading._name, fsPLoading._level, sgName, sgId, sgIcon);
                for (int j = 0; j < fsPLoading._hero_infos.Count; j++) {
                    this.l_heroIds2PreLoad.Add(fsPLoading._hero_infos[j]._hero_id);
                    netPlayerInfo.AddNetHeroInfo(new NetPlayerInfo.NetHeroInfo(fsPLoading._hero_infos[j]._hero_id, fsPLoading._hero_infos[j]._level, fsPLoading._hero_infos[j]._star / 10, (int)fsPLoading._hero_infos[j]._power, fsPLoading._hero_infos[j]._rank, fsPLoading._hero_infos[j]._breach_level));
                }
                this.d_allNetPlayerInfos.Add(netPlayerInfo.PlayerId, netPlayerInfo);
            }
        }
        if (_fsGvGBindClient3Ok._loading_sync) {
            this.b_enableSetReady = false;
        } else {
            this.b_enableSetReady = true;
        }
        this.b_enableSetReadyClient = false;
        if (null != this.r_cfg) {
            Singleton<DungeonMgr>.Instance.EDungeonType = this.r_cfg.dungeonType;
            if (null != this.r_cfg.dungeonHeroIds) {
                for (int i = 0; i < this.r_cfg.dungeonHeroIds.Count; i++) {
                    this.l_heroIds2PreLoad.Add((ushort)this.r_cfg.dungeonHeroIds[i]);
                }
            }
        }
        this.b_bindClientOk = true;
    }
    #endregion

    /// <summary>
    /// 协议，战场加载
    /// </summary>
    private void OnRecv_FSLoadingProgressNotify(ProtoRecv _protoRecv) {
        // Updates one player's loading progress from a server notify. A player id that is not in
        // d_allNetPlayerInfos, for example one arriving before the bind table exists, is ignored.
        FSLoadingProgressNotify fsLoadingProgressNotify = new FSLoadingProgressNotify();
        _protoRecv.UnPack(fsLoadingProgressNotify);
        NetPlayerInfo netPlayerInfo = null;
        if (this.d_allNetPlayerInfos.TryGetValue(fsLoadingProgressNotify._player_id, out netPlayerInfo)) {
            netPlayerInfo.LoadingProgress = fsLoadingProgressNotify._progress;
        }
    }

    #region ---------- SetReady ----------
    /// <summary>
    /// Called when local loading finishes. It stores the callback that closes the loading screen so
    /// that SetReady can invoke it later, then sets the client half of the handshake. With
    /// synchronised loading, SetReady runs here only if the server enable has already arrived;
    /// otherwise the server notify handler triggers it.
    /// </summary>
    private void OnLoadingEnd(System.Action _cb) {
        this.DoCloseLoading = _cb;
        this.b_enableSetReadyClient = true;
        if (this.b_loadingSync) {
            if (this.b_enableSetReady && this.b_enableSetReadyClient) {
                this.SetReady();
            }
        } else {
            this.SetReady();
        }
    }
    /// <summary>
    /// Server half of the handshake. With synchronised loading, whichever of this notify and
    /// OnLoadingEnd comes second is the one that calls SetReady.
    /// </summary>
    private void OnRecv_FSEnableSetReadyNotify(ProtoRecv _protoRecv) {
        this.b_enableSetReady = true;
        if (this.b_loadingSync) {
            if (this.b_enableSetReady && this.b_enableSetReadyClient) {
                this.SetReady();
            }
        } else {
            this.SetReady();
        }
    }
    /// <summary>
    /// Reports the local loading percentage to the server only when loading is synchronised. Only
    /// OpNg is checked in the reply, and its message is read and dropped.
    /// </summary>
    private void SyncMyLoadingProgress(byte _progress) {

        if (!this.b_loadingSync) {
            return;
        }

        ProtoSender.Send_FSSetLoadingProgress(_progress, delegate (ProtoSend _protoSend, ProtoRecv _protoRecv) {
            switch (_protoRecv.InCode) {
                case InCodes.OpNg:
                    _protoRecv.GetProtoBodyStream().ReadUtf8StringZ();
                    break;
            }
        }
        );
    }
    /// <summary>
    /// Coroutine that reports progress through _onProgress while gating on GetCurKnightProgress.
    /// Phase one waits for that value to reach 60 and then runs T_DoPreLoad to completion. Phase
    /// two hands actor asset loading to BattleObjPreloadingController. Phase three reports 40 and
    /// then 100 as the value reaches those thresholds, then ends.
    /// </summary>
    public IEnumerator PreLoad(Stage.OnProgress _onProgress) {
        bool bHero = false;
        bool bResource = false;
        byte bProgress = 0;

        List<string> _cloneResourceList = new List<string>();

        _onProgress(0); yield return null;
        // Each pass reports the current value and yields two frames. Once the value reaches 60 the
        // loop breaks without reporting it; that value is reported after T_DoPreLoad.
        while (bHero == false) {
            bProgress = NetBattleMgr.Instance.GetCurKnightProgress();
            if (bProgress >= 60) {
                bHero = true;
                break;
            }
            _onProgress(bProgress); yield return null;

            yield return null;
        }

        //1、PreLoadNetHeros
        yield return CoDelegator.Coroutine(this.T_DoPreLoad(_onProgress));

        _onProgress(bProgress); yield return null;
        // The work below is passed to the preloading controller as a delegate rather than run
        // inline, so the progress report that follows does not by itself mean the assets are
        // loaded.
        BattleObjPreloadingController.Instance.controll(delegate () {
            List<AssetInfo> assetInfos = new List<AssetInfo>();

            HashSet<int> setIgnoreIds = new HashSet<int>();

            // setIgnoreIds gathers ids for the equip chip key from both PDataInfo and PDataNet,
            // and every Actor.PreLoad call below receives this set together with the shared asset
            // list.
            PDataInfo.instance.getAvailableIds(BattlePreloader.equipChipStr, setIgnoreIds);
            PDataNet.instance.getAvailableIds(BattlePreloader.equipChipStr, setIgnoreIds);

            foreach (List<ActorInfo> actorInfos in d_actorInfosPreLoad.Values) {
                if (null == actorInfos) {
                    continue;
                }
                foreach (var item in actorInfos) {
                    // For each preloaded actor, monster properties are cached first when its
                    // details id has small-monster data for the current stage. Its assets are then
                    // appended to assetInfos, and it is shown without a life bar.
                    int detailsId = GameLogicUtil.GetDetailsIDByActorID(item.Refdata.Id);
                    if (null != CatRef.RefHelper.GetSmallMonsterData(detailsId, PDataNet.instance.getStageId())) {
                        StageGlobeParam globeParam = StageGlobeInfo.instance.getGlobeParam();
                        item.Actor.CacheMonsterProperty(globeParam, PDataNet.instance.getStageId());
                    }

                    item.Actor.PreLoad(assetInfos, setIgnoreIds, null);

                    item.Actor.ShowWithOutLifeBar(true);
                }
            }

            StageAssetLoader.Instance.LoadAssetInfoAsyn(_cloneResourceList);
            StageAssetLoader.Instance.LoadAssetInfoAsynAndLockResources(assetInfos, 2);

        });

        _onProgress(bProgress); yield return null;

        // cachedPF is what this phase reports. It moves only in steps of 0, 40 and 100, so the bar
        // does not follow every raw value.
        int cachedPF = 0;
        //2、CacheResources

        _onProgress(cachedPF); yield return null;
        while (bResource == false) {
            bProgress = NetBattleMgr.Instance.GetCurKnightProgress();

            // The 40 step is reported once, because after it is set this condition fails on later
            // passes. The continue skips the 100 check for that pass; for example, a raw 100 on
            // the first pass reports 40, and the next pass ends the loop with cachedPF at 100.
            if (cachedPF != 40 && bProgress >= 40) {
                cachedPF = 40;
                _onProgress(cachedPF); yield return null;
                continue;
            }

            if (bProgress >= 100) {
                bResource = true;
                cachedPF = 100;
                break;
            }

            yield return null;
        }

        // Final report, which is 100 once the wait loop has ended.
        _onProgress(cachedPF); yield return null;
    }
    #endregion
    /// <summary>
    /// Sends FSSetReady4 once the handshake allows it. On success it turns the server snapshot into
    /// heroes on the field, closes loading, starts the countdown and moves the stage to
    /// DungeonReady. It returns early once the stage is finished and, with synchronised loading,
    /// until both handshake flags are set.
    /// </summary>
    private void SetReady() {
        if (this.IsStage_Finish) {
            return;
        }
        if (this.b_loadingSync) {
            if (false == this.b_enableSetReady || false == this.b_enableSetReadyClient) {
                return;
            }
        }
        // A fight that finished before binding skips the request entirely: the stage goes to
        // Finish and loading closes with b_inDungeonStage set.
        if (this.b_isFinlish) {
            this.e_dungeonStage = EDungeonStage.Finish;
            if (null != this.DoCloseLoading) {
                this.b_inDungeonStage = true;
                this.DoCloseLoading();
            }
        } else {
            ProtoSender.Send_FSSetReady4(
                delegate (ProtoSend _protoSend, ProtoRecv _protoRecv) {
                    switch (_protoRecv.InCode) {
                        case InCodes.FSSetReady4Ok:
                            FSSetReady4Ok fSSetReady4Ok = new FSSetReady4Ok();
                            _protoRecv.UnPack(fSSetReady4Ok);
                            // The snapshot is kept in fields for Load to consume. The local and
                            // other players and the summons are held by reference, while each NPC
                            // hero is converted with FSHeroChgFSHero3 and appended.
                            this.f_myPlayer2Load = fSSetReady4Ok._my_infos;
                            this.l_otherPlayers2Load = fSSetReady4Ok._other_player_infos;
                            for (int i = 0; i < fSSetReady4Ok._npc_heros.Count; i++) { this.l_npcs2Load.Add(this.FSHeroChgFSHero3(fSSetReady4Ok._npc_heros[i])); }
                            this.l_summonHeros2Load = fSSetReady4Ok._summon_heros;
                            List<FSStopState> fSStopStates = fSSetReady4Ok._stop_states;
                            for (int i = 0; i < fSStopStates.Count; i++) {
                                FSStopState fSStopState = fSStopStates[i];
                                // The state dictionaries are keyed by hero instance id. Ids must
                                // be unique across stop states and cast-skill states, because both
                                // are added to d_stopStates.
                                this.d_stopStates.Add(fSStopState._hero_inst_id, fSStopState);
                            }
                            List<FSMoveAlongState> fSMoveAlongStates = fSSetReady4Ok._move_along_states;
                            for (int i = 0; i < fSMoveAlongStates.Count; i++) {
                                FSMoveAlongState fSMoveAlongState = fSMoveAlongStates[i];
                                this.d_moveAlongStates.Add(fSMoveAlongState._hero_inst_id, fSMoveAlongState);
                            }
                            List<FSMoveState> fSMoveStates = fSSetReady4Ok._move_states;
                            for (int i = 0; i < fSMoveStates.Count; i++) {
                                FSMoveState fSMoveState = fSMoveStates[i];
                                this.d_moveStates.Add(fSMoveState._hero_inst_id, fSMoveState);
                            }
                            List<FSCastSkillState> fSCastSkillStates = fSSetReady4Ok._cast_skill_states;
                            for (int i = 0; i < fSCastSkillStates.Count; i++) {
                                FSCastSkillState fSCastSkillState = fSCastSkillStates[i];
                                // A hero caught mid-cast is restored as a stop state at the cast
                                // position and time. Its rotation is not copied and keeps the
                                // FSStopState default.
                                FSStopState fSStopState = new FSStopState();
                                fSStopState._hero_inst_id = fSCastSkillState._hero_inst_id;
                                fSStopState._timestamp = fSCastSkillState._timestamp;
                                fSStopState._x = fSCastSkillState._x;
                                fSStopState._z = fSCastSkillState._z;
                                this.d_stopStates.Add(fSStopState._hero_inst_id, fSStopState);
                            }
                            // All times are on the local clock. For example, with LocalTimeMs
                            // 10000, _ms_left 3000 and _time_left 60000, i_readyTime becomes 13000
                            // and i_dungeonFinTickCount becomes 73000.
                            this.i_stateTime2Load = this.LocalTimeMs;
                            this.i_readyTime = this.LocalTimeMs + fSSetReady4Ok._ms_left;
                            this.i_dungeonFinTickCount = this.LocalTimeMs + fSSetReady4Ok._ms_left + fSSetReady4Ok._time_left;
                            // Load must run after the state dictionaries are filled, because
                            // CreateNetHero and the summon loop take each hero's starting state
                            // from them.
                            this.Load();


                            //关闭loading前先播放声音
                            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5) {
                                // Any exception from music playback is swallowed so that it cannot
                                // abort the rest of the ready sequence.
                                try {
                                    SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic("event:/music/Battle_01-NetherseaBones", true, -1.0f);
                                }
                                catch (Exception) {
                                 
                                }
                                // Two effect objects are created at the origin, the second rotated
                                // 179 degrees about Y. This happens only while b_guildWarBegin is
                                // false.
                                if (!this.b_guildWarBegin) {
                                    this.GvG5v5GroupAirWorld01 = new GameObject();
                                    this.GvG5v5GroupAirWorld01.transform.position = new Vector3(0.0f, 0.0f, 0.0f);//设置特效的位置
                                    Singleton<SFXPlay>.Instance.Play(this.GvG5v5GroupAirWorld01, "E_Scene_Sociaty_5V5_White_02", 1.0f, true, false);
                                    this.GvG5v5GroupAirWorld01.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                                    this.GvG5v5GroupAirWorld01.SetActive(true);
                                    this.GvG5v5GroupAirWorld01.name = "GvG5v5GroupAirWorld01";

                                    this.GvG5v5GroupAirWorld02 = new GameObject();
                                    this.GvG5v5GroupAirWorld02.transform.position = new Vector3(0.0f, 0.0f, 0.0f);//设置特效的位置
                                    Singleton<SFXPlay>.Instance.Play(this.GvG5v5GroupAirWorld02, "E_Scene_Sociaty_5V5_White_02", 1.0f, true, false);
                                    this.GvG5v5GroupAirWorld02.transform.rotation = Quaternion.Euler(0f, 179f, 0f);
                                    this.GvG5v5GroupAirWorld02.SetActive(true);
                                    this.GvG5v5GroupAirWorld02.name = "GvG5v5GroupAirWorld02";
                                }
                            }
                            // If loading has already been closed once (b_inDungeonStage is set),
                            // the preloaded display actors lose their life bars, are destroyed,
                            // and their lists are emptied before loading is closed again.
                            if (this.b_inDungeonStage) {
                                foreach (List<ActorInfo> list in this.d_actorInfosPreLoad.Values) {
                                    if (null == list) {
                                        continue;
                                    }
                                    for (int i = 0; i < list.Count; i++) {
                                        ActorInfo item = list[i];
                                        item.Actor.HideLifeBar();
                                        item.Destroy();
                                    }
                                    list.Clear();
                                }
                            }
                            if (null != this.DoCloseLoading) {
                                this.b_inDungeonStage = true;
                                this.DoCloseLoading();
                            }
                            // The countdown window opens only while the ready time is still ahead.
                            // The window receives the absolute local ready time cast to int, not
                            // the remaining duration.
                            if (this.i_readyTime > this.LocalTimeMs) {
                                Singleton<UIWindowController>.Instance.OpenWindowSync("CountDownWin");
                                WinMsg.SendMsg(WinMsgType.CountDownWinInit, (int)this.i_readyTime);
                                // In MeleeBattle, heroes already on the field are shown explicitly
                                // while the countdown runs.
                                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle) {
                                    foreach (NetHero alive in this.d_allAliveHerosOnField.Values) {
                                        if (null == alive) {
                                            continue;
                                        }
                                        ActorInfo ai2 = alive.ActorInfo;
                                        if (null == ai2) {
                                            continue;
                                        }
                                        Actor actor = ai2.Actor;
                                        if (null == actor) {
                                            continue;
                                        }
                                        actor.Show();
                                    }
                                }
                            }
                            // The stage becomes DungeonReady, the ready listeners are notified,
                            // and DoFrameUpdate is called once at the end of the success path.
                            this.e_dungeonStage = EDungeonStage.DungeonReady;

                            if (null != a_onDungeonReadyEvent) {
                                a_onDungeonReadyEvent();
                            }

                            this.DoFrameUpdate();
                            break;
                        // On OpNg the fight is treated as finished and loading is closed, so the
                        // loading screen does not stay open waiting for a ready reply.
                        case InCodes.OpNg:
                            CatDebugger.LogError("NetBattleMgr.SetReady()，OpNg");
                            this.e_dungeonStage = EDungeonStage.Finish;
                            if (null != this.DoCloseLoading) {
                                this.b_inDungeonStage = true;
                                this.DoCloseLoading();
                            }
                            break;
                    }
                }
            );
        }
    }
    /// <summary>
    /// Rebuilds the field from the stashed snapshot. It clears PlayerMgr and the leader, second and
    /// third hero slots, then creates the local player's heroes before the others, so that
    /// i_myGroupId is set when enemy flags are computed. NPCs and summons follow; every alive hero
    /// then gets a life bar, and all stashed data is cleared.
    /// </summary>
    private void Load() {
        PlayerMgr.Instance.Clear();
        PlayerMgr.Instance.PlayerInfo.LeaderHero = null;
        PlayerMgr.Instance.PlayerInfo.SecondHero = null;
        PlayerMgr.Instance.PlayerInfo.ThirdHero = null;

        this.CreatePlayerInfo(this.f_myPlayer2Load, true, this.i_stateTime2Load);
        for (int i = 0; i < this.l_otherPlayers2Load.Count; i++) {
            this.CreatePlayerInfo(this.l_otherPlayers2Load[i], false, this.i_stateTime2Load);
        }
        for (int i = 0; i < this.l_npcs2Load.Count; i++) {
            FSHero3 fSHero = this.l_npcs2Load[i];
            // NPCs are created with no player name, player id -1, and as not belonging to the
            // local player.
            this.CreateNetHero(fSHero, null, false, -1, false, this.i_stateTime2Load);
        }
        for (int i = 0; i < this.l_summonHeros2Load.Count; i++) {
            FSInitSummonHero fSInitSummonHero = this.l_summonHeros2Load[i];
            ushort heroInstId = fSInitSummonHero._hero_inst_id;
            FSStopState fSStopState = null;
            FSMoveState fSMoveState = null;
            FSMoveAlongState fSMoveAlongState = null;
            // Each summon's states are removed as they are taken, as CreateNetHero does for its
            // heroes, so a state is never used for two heroes.
            this.d_stopStates.TryGetValue(heroInstId, out fSStopState);
            this.d_stopStates.Remove(heroInstId);
            this.d_moveStates.TryGetValue(heroInstId, out fSMoveState);
            this.d_moveStates.Remove(heroInstId);
            this.d_moveAlongStates.TryGetValue(heroInstId, out fSMoveAlongState);
            this.d_moveAlongStates.Remove(heroInstId);

            FSSummonHero fSSummonHero = new FSSummonHero();
            fSSummonHero._hero_inst_id = fSInitSummonHero._hero_inst_id;
            fSSummonHero._hero_id = fSInitSummonHero._hero_id;
            fSSummonHero._level = fSInitSummonHero._level;
            fSSummonHero._super_armor = fSInitSummonHero._super_armor;
            fSSummonHero._super_armor_max = fSInitSummonHero._super_armor_max;
            fSSummonHero._hp = fSInitSummonHero._hp;
            fSSummonHero._hp_max = fSInitSummonHero._hp_max;
            fSSummonHero._camp = fSInitSummonHero._camp;
            // The snapshot's remaining lifetime becomes the summon's life time, which
            // CreateSummonNetHero adds to LocalTimeMs to get the expiry time.
            fSSummonHero._life_time = fSInitSummonHero._life_time_left;

            this.CreateSummonNetHero(1.0f, fSSummonHero, fSStopState, fSMoveState, fSMoveAlongState);
        }
        foreach (NetHero alive in this.d_allAliveHerosOnField.Values) {
            if (null == alive) {
                continue;
            }
            ActorInfo ai2 = alive.ActorInfo;
            if (null == ai2) {
                continue;
            }
            Actor actor = ai2.Actor;
            if (null == actor) {
                continue;
            }
            // Every hero on the field, including NPCs and summons, gets its life bar initialised
            // with its player name; heroes without an ActorInfo or Actor are skipped.
            actor.InitLifeBar(true, alive.PlayerName);
        }
        this.f_myPlayer2Load = null;
        this.l_otherPlayers2Load.Clear();
        this.l_npcs2Load.Clear();
        this.l_summonHeros2Load.Clear();
        this.d_stopStates.Clear();
        this.d_moveAlongStates.Clear();
        this.d_moveStates.Clear();
    }
    /// <summary>
    /// Sorts one player's heroes into field, bench and dead lists. In take-turns mode, the local
    /// player's first hero is forced to be leader and is the only one placed on the field, or
    /// recorded as dead if its hp is 0. The local player's remaining heroes go to
    /// l_myAliveHerosOffField. Other players' heroes with hp 0 are logged and skipped, and those
    /// that are alive are created on the field.
    /// </summary>
    private void CreatePlayerInfo(FSPlayerInfo3 _fsPlayerInfo, bool _isMyPlayer, uint _time) {
        for (int i = 0; i < _fsPlayerInfo._heros.Count; i++) {
            FSHero3 fsHero = _fsPlayerInfo._heros[i];
            if (this.b_takeTurns) {
                if (_isMyPlayer) {
                    if (i == 0) {
                        fsHero._is_leader = true;
						if (0 == fsHero._hp) {
							NetHeroBaseData netHeroBaseData = new NetHeroBaseData(_fsPlayerInfo._player_id, fsHero._hero_inst_id, fsHero._hero_id, fsHero._camp, fsHero._level, fsHero._hp, fsHero._hp_max, fsHero._is_leader, fsHero._star, fsHero._rank, (int)fsHero._power, fsHero._cool_down);
							this.i_myGroupId = fsHero._camp;
							this.l_myDeadHerosOnField.Add(netHeroBaseData);


							this.l_allMyHeroOnFieldInstIds.Add(netHeroBaseData.HeroInstId);
						} else {
                            NetHero netHero = this.CreateNetHero(fsHero, _fsPlayerInfo._name, true, _fsPlayerInfo._player_id, _isMyPlayer, _time);
                            // In MeleeBattle, each hero created on the field in take-turns mode
                            // gets the buff with id 9998.
                            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle) {
                                netHero.ActorInfo.BuffMgr.AddBuff(9998, 0, null, 0f);
                            }
						}
                    } else {
                        NetHeroBaseData netHeroBaseData = new NetHeroBaseData(_fsPlayerInfo._player_id, fsHero._hero_inst_id, fsHero._hero_id, fsHero._camp, fsHero._level, fsHero._hp, fsHero._hp_max, fsHero._is_leader, fsHero._star, fsHero._rank, (int)fsHero._power, fsHero._cool_down);
                        this.i_myGroupId = fsHero._camp;
                        this.l_myAliveHerosOffField.Add(netHeroBaseData);
                    }
                } else {
                    if (0 == fsHero._hp) {
                        CatDebugger.LogError("NetBattleMgr.CreatePlayerInfo()，其他玩家（轮流上场）‘fsHero._hp == 0’");
                    } else {
                        NetHero netHero = this.CreateNetHero(fsHero, _fsPlayerInfo._name, true, _fsPlayerInfo._player_id, _isMyPlayer, _time);
                        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle) {
                            netHero.ActorInfo.BuffMgr.AddBuff(9998, 0, null, 0f);
                        }
                    }
                }
            } else {
                if (_isMyPlayer) {
                    if (0 == fsHero._hp) {
                        NetHeroBaseData netHeroBaseData = new NetHeroBaseData(_fsPlayerInfo._player_id, fsHero._hero_inst_id, fsHero._hero_id, fsHero._camp, fsHero._level, fsHero._hp, fsHero._hp_max, fsHero._is_leader, fsHero._star, fsHero._rank, (int)fsHero._power, fsHero._cool_down);
                        this.i_myGroupId = fsHero._camp;
                        this.l_myDeadHerosOnField.Add(netHeroBaseData);
                        this.l_allMyHeroOnFieldInstIds.Add(netHeroBaseData.HeroInstId);
                        // Outside take-turns mode, a dead local hero still becomes PlayerMgr's
                        // leader through a TeamMateInfo built on a new actor. If several local
                        // heroes have hp 0, the last one processed holds the slot.
                        PlayerMgr.Instance.PlayerInfo.LeaderHero = new TeamMateInfo(ActorInfo.CreateActor(fsHero._hero_inst_id, fsHero._hero_id, false, true, 1.0f));
                    } else {
                        NetHero netHero = this.CreateNetHero(fsHero, _fsPlayerInfo._name, true, _fsPlayerInfo._player_id, _isMyPlayer, _time);
                    }
                } else {
                    if (0 == fsHero._hp) {
                        CatDebugger.LogError("NetBattleMgr.CreatePlayerInfo()，其他玩家（非轮流上场）‘fsHero._hp == 0’");
                    } else {
                        NetHero netHero = this.CreateNetHero(fsHero, _fsPlayerInfo._name, true, _fsPlayerInfo._player_id, _isMyPlayer, _time);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Creates a NetHero from a snapshot entry and registers it in the alive, per-group and, for
    /// the local player, own-hero collections. The hero's stop, move and move-along states are
    /// taken out of their dictionaries so that each is used once. Enemy status depends on whether
    /// the hero's camp differs from i_myGroupId at call time.
    /// </summary>
    private NetHero CreateNetHero(FSHero3 _fsHero, string _playerName, bool _isPlayer, int _playerId, bool _isMyPlayer, uint _time) {
        ushort heroInstId = _fsHero._hero_inst_id;
        FSStopState fSStopState = null;
        FSMoveState fSMoveState = null;
        FSMoveAlongState fSMoveAlongState = null;
        this.d_stopStates.TryGetValue(heroInstId, out fSStopState);
        this.d_stopStates.Remove(heroInstId);
        this.d_moveStates.TryGetValue(heroInstId, out fSMoveState);
        this.d_moveStates.Remove(heroInstId);
        this.d_moveAlongStates.TryGetValue(heroInstId, out fSMoveAlongState);
        this.d_moveAlongStates.Remove(heroInstId);

        NetHero netHero = new NetHero(_playerId, _playerName, heroInstId, _fsHero._rank, _fsHero._level, _fsHero._star, (int)_fsHero._power, _fsHero._cool_down);
        // Keyed by instance id, so two snapshot heroes with the same id cannot both be added.
        this.d_allAliveHerosOnField.Add(heroInstId, netHero);
        int _groupId = _fsHero._camp;
        if (_isMyPlayer) {
            if (_fsHero._is_leader) {
                this.i_myLeaderHeroInstId = _fsHero._hero_inst_id;
            }
            this.i_myGroupId = _groupId;
            // The Contains check avoids a duplicate id when a dead hero with this instance id was
            // recorded earlier.
            if (false == this.l_allMyHeroOnFieldInstIds.Contains(_fsHero._hero_inst_id)) {
                this.l_allMyHeroOnFieldInstIds.Add(_fsHero._hero_inst_id);
            }
            this.l_myAliveHerosOnField.Add(netHero);
        }
        List<NetHero> list = null;
        this.d_allGroupAliveHerosOnField.TryGetValue(_groupId, out list);
        if (null == list) {
            list = new List<NetHero>();
            this.d_allGroupAliveHerosOnField.Add(_groupId, list);
        }
        list.Add(netHero);
        // In WorldBoss fights, a Boss actor's hp and max hp are replaced by int.MaxValue before
        // its ActorInfo is created.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.WorldBoss) {
            if (RefActor.GetRefData(_fsHero._hero_id).ActorType == EActorType.Boss) {
                _fsHero._hp = int.MaxValue;
                _fsHero._hp_max = int.MaxValue;
            }
        }
        // For the local player, i_myGroupId was just set to this camp, so the local player's own
        // heroes are never flagged as enemies here.
        ActorInfo actorInfo = this.CreateActorInfo(_fsHero._hero_id, _fsHero._hero_inst_id, _fsHero._hp, _fsHero._hp_max, _fsHero._super_armor, _fsHero._super_armor_max, this.i_myGroupId != _groupId, _fsHero._cool_down);
        if (_isPlayer) {
            MsgSender.SendMsg(SendType.ActorCreate, actorInfo);
        }
        actorInfo.GroupID = _groupId;
        if (null != actorInfo.Actor.DeformationActor) {
            actorInfo.Actor.DeformationActor.ActorData.GroupID = _groupId;
        }
        actorInfo.FighterType = _groupId != this.i_myGroupId ? EFighterType.Enemy : EFighterType.Player;
        netHero.Init(actorInfo, fSStopState, fSMoveState, fSMoveAlongState, _fsHero._is_leader, _isMyPlayer, _groupId, false, -1, null, 0.0f, null, false, 0, 0, 0, _fsHero._drag_back_sn);
        // A combined actor is put into the form given by _special_state by applying a change skill
        // at its current position and facing. Noumenon uses the GetAssistChg2NoumenonRefSkill
        // skill and Spirit uses the GetNoumenonChg2assistRefSkill skill. Any other state marks the
        // part actor dead and then uses the GetAssistChg2NoumenonRefSkill skill.
        if (actorInfo.Actor is CombinedActor) {
            if (_fsHero._special_state == EnumNetHeroChangeState.Noumenon) {
                RefSkill RefSkill1 = NetBehaviorObj.GetAssistChg2NoumenonRefSkill(actorInfo);
                netHero.SetSkill(false, 0, 0f, 0f, 0f, actorInfo.Position.x, actorInfo.Position.z, actorInfo.Actor.transform.eulerAngles.y, (uint)RefSkill1.Id,0, new List<FSSummonHero>(), new List<ushort>(), this.LocalTimeMs, false);
            } else if (_fsHero._special_state == EnumNetHeroChangeState.Spirit) {
                RefSkill RefSkill1 = NetBehaviorObj.GetNoumenonChg2assistRefSkill(actorInfo);
                netHero.SetSkill(false, 0, 0f, 0f, 0f, actorInfo.Position.x, actorInfo.Position.z, actorInfo.Actor.transform.eulerAngles.y, (uint)RefSkill1.Id, 0, new List<FSSummonHero>(), new List<ushort>(), this.LocalTimeMs, false);
            } else {
                CombinedActor combinedActor = actorInfo.Actor as CombinedActor;
                combinedActor.PartActorDead();
                RefSkill RefSkill1 = NetBehaviorObj.GetAssistChg2NoumenonRefSkill(actorInfo);
                netHero.SetSkill(false, 0, 0f, 0f, 0f, actorInfo.Position.x, actorInfo.Position.z, actorInfo.Actor.transform.eulerAngles.y, (uint)RefSkill1.Id, 0, new List<FSSummonHero>(), new List<ushort>(), this.LocalTimeMs, false);
            }
        }
        return netHero;
    }
    /// <summary>
    /// Builds a split copy of a caster with the same hero id and instance id, placed by a stop
    /// state at the caster's position and rotation and given the caster's current hp and super
    /// armor. It is not added to any field dictionary. Returns null when the caster has no
    /// ActorInfo or Actor.
    /// </summary>
    public NetHero CreateSplitNetHero(NetHero _casterNetHero, RefSkill _refSkill, byte _index) {
        ActorInfo actorInfo = _casterNetHero.ActorInfo;
        if (null == actorInfo) {
            return null;
        }
        Actor actor = actorInfo.Actor;
        if (null == actor) {
            return null;
        }

        ushort heroId = (ushort)actorInfo.Refdata.Id;
        ushort heroInstId = _casterNetHero.InstId;
        Vector3 position = actor.Position;
        float eulerY = actor.transform.eulerAngles.y;
        FSStopState fSStopState = new FSStopState();
        fSStopState._hero_inst_id = heroInstId;
        fSStopState._x = position.x;
        fSStopState._z = position.z;
        fSStopState._rot = eulerY;
        NetHero netHero = new NetHero(-1, null, heroInstId, 0, 0, 0, 0, 0.0f);
        int groupId = _casterNetHero.GroupId;
        ActorInfo actorInfo2 = this.CreateActorInfo(heroId, heroInstId, (uint)actorInfo.Properties.Hp.Value, (uint)actorInfo.Properties.MaxHp.Value, (ushort)actorInfo.Properties.SuperArmor.Value, (ushort)actorInfo.Properties.MaxSuperArmor.Value, i_myGroupId != groupId, 0.0f);
        actorInfo2.GroupID = groupId;
        actorInfo2.Actor.isSpirit = true;
        actorInfo2.Actor.spiritIndex = _index;
        actorInfo2.Actor.name = actorInfo.Actor.name + "_split_" + _index;
        actorInfo2.Actor.HideLifeBar();
        // The first material of every renderer is switched to the spirit shader and tinted with
        // the caster's splitColor on both tint properties.
        for (int i = 0; i < actorInfo2.Actor.ActorRenders.Length; i++) {
            actorInfo2.Actor.ActorRenders[i].materials[0].shader = Shader.Find("Mechanist FX/Character/ Spirit (贵)");
            actorInfo2.Actor.ActorRenders[i].materials[0].SetColor("_TintColor", actor.splitColor);
            actorInfo2.Actor.ActorRenders[i].materials[0].SetColor("_TintColor2", actor.splitColor);
        }
        // SplitDelay_f is passed as a delay, and SplitDuration_f is added to LocalTimeMs to give
        // an absolute end time; for example, a duration of 2000 at LocalTimeMs 50000 ends at
        // 52000.
        netHero.Init(actorInfo2, fSStopState, null, null, _casterNetHero.IsLeader, _casterNetHero.IsMainPlayer, groupId, false, 0, null, 0.0f, null, true, _index, (uint)_refSkill.SplitDelay_f, _refSkill.SplitDuration_f + LocalTimeMs, 0);
        return netHero;
    }
    /// <summary>
    /// Creates and registers a summoned hero. When no state is supplied, a stop state at the
    /// summon's own x, z and rotation gives it a starting pose. The hero is added to the alive,
    /// per-group and summon dictionaries, and it expires at LocalTimeMs plus _life_time.
    /// </summary>
    public NetHero CreateSummonNetHero(float _summonEffectScale, FSSummonHero _fsSummonHero, FSStopState _fsStopState, FSMoveState _fsMoveState, FSMoveAlongState _fsMoveAlongState) {
        ushort nNewHeroInstId = _fsSummonHero._hero_inst_id;
        if (null == _fsStopState && null == _fsMoveState && null == _fsMoveAlongState) {
            _fsStopState = new FSStopState();
            _fsStopState._hero_inst_id = _fsSummonHero._hero_inst_id;
            _fsStopState._x = _fsSummonHero._x;
            _fsStopState._z = _fsSummonHero._z;
            _fsStopState._rot = _fsSummonHero._rot;
        }
        NetHero netHero = new NetHero(-1, null, nNewHeroInstId, 0, 0, 0, 0, 0.0f);
        this.d_allAliveHerosOnField.Add(nNewHeroInstId, netHero);
        int _groupId = _fsSummonHero._camp;
        List<NetHero> netHeros = null;
        this.d_allGroupAliveHerosOnField.TryGetValue(_groupId, out netHeros);
        if (null == netHeros) {
            netHeros = new List<NetHero>();
            this.d_allGroupAliveHerosOnField.Add(_groupId, netHeros);
        }
        netHeros.Add(netHero);
        ActorInfo actorInfo = this.CreateActorInfo(_fsSummonHero._hero_id, _fsSummonHero._hero_inst_id, _fsSummonHero._hp, _fsSummonHero._hp_max, _fsSummonHero._super_armor, _fsSummonHero._super_armor_max, this.i_myGroupId != _groupId, 0.0f);
        actorInfo.GroupID = _groupId;
        string summonEffect = actorInfo.Refdata.SummonEffect;
        string summonDisappearEffect = actorInfo.Refdata.SummonDisappearEffect;
        netHero.Init(actorInfo, _fsStopState, _fsMoveState, _fsMoveAlongState, false, false, _groupId, true, this.LocalTimeMs + _fsSummonHero._life_time, summonEffect, _summonEffectScale, summonDisappearEffect, false, 0, 0, 0, 0);
        this.d_allAliveSummonHeros.Add(nNewHeroInstId, netHero);
        return netHero;
    }
    /// <summary>
    /// Server notify that summons' lifetimes have ended. Each listed id still on the field gets
    /// LogicDead(true), and ids that are already gone are skipped.
    /// </summary>
    private void OnRecv_FSSummonHeroLifetimeFinNotify(ProtoRecv _protoRecv) {
        FSSummonHeroLifetimeFinNotify fS = new FSSummonHeroLifetimeFinNotify();
        _protoRecv.UnPack(fS);
        for (int i = 0; i < fS._hero_inst_ids.Count; i++) {
            NetHero netHero = null;
            if (!this.d_allAliveHerosOnField.TryGetValue(fS._hero_inst_ids[i], out netHero)) {
                continue;
            }
            netHero.LogicDead(true);
        }
    }
}
