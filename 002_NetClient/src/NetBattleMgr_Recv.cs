/*
 * Handles the server's battle notifications for the networked battle manager. Each OnRecv_ handler
 * unpacks a NetClient.ProtoRecv into its message type. Per-hero handlers then look the hero up by
 * instance id in d_allAliveHerosOnField and pass the data to that NetHero, doing nothing when the
 * id is unknown. OnAddHerosNotify and OnDead keep the shared hero collections in step: heroes
 * alive on the field, per-group alive lists, my dead and off-field lists, other players' dead
 * heroes, summons and stop states. They also fire the death and revive callbacks and move the
 * camera and input for each dungeon type. CreateActorInfo builds or reuses an actor for a server
 * hero, and GetTargetNetHero picks an enemy by distance bands and facing angle.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NetBattleMgr : Singleton<NetBattleMgr>
{

    /// <summary>
    /// Applies a server special-state change to a hero on the field. A notification for an id not
    /// in d_allAliveHerosOnField is dropped. Only state 2 has an effect; any other value falls
    /// through the switch and changes nothing.
    /// </summary>
    private void OnRecv_FSChangeSpecialStateNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSChangeSpecialStateNotify _proto = new NetClient.FSChangeSpecialStateNotify();
        _protoRecv.UnPack<NetClient.FSChangeSpecialStateNotify>(_proto);

        NetHero _hero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _hero))
        {
            return;
        }

        switch (_proto._special_state)
        {
            // rage
            case 2:
                _hero.SetRageMode();
                break;
        }
    }

    /// <summary>
    /// Copies each listed player's score into the matching NetPlayerInfo. Entries whose player id
    /// is unknown, or maps to a null info, are skipped, and an empty list changes nothing.
    /// </summary>
    private void OnRecv_FSDuelistPlayerInfoNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSDuelistPlayerInfoNotify _proto = new NetClient.FSDuelistPlayerInfoNotify();
        _protoRecv.UnPack<NetClient.FSDuelistPlayerInfoNotify>(_proto);

        NetPlayerInfo _netPlayerInfo = null;
        for (int i = 0; i < _proto._player_infos.Count; i++)
        {
            NetClient.FSDuelistPlayerInfo _playerInfo = _proto._player_infos[i];
            if (d_allNetPlayerInfos.TryGetValue(_playerInfo._player_id, out _netPlayerInfo) && _netPlayerInfo != null)
            {
                _netPlayerInfo.Score.Value = _playerInfo._score;
            }
        }
    }

    /// <summary>
    /// The team energy notification reaches this handler, but the body neither unpacks nor applies
    /// it.
    /// </summary>
    private void OnRecv_FSUpdateTeamEnergyNotify(NetClient.ProtoRecv _protoRecv)
    {
    }

    /// <summary>
    /// Shows a tip naming a teammate who came back online. It runs only while b_inDungeonStage is
    /// set; outside the dungeon stage the packet is not even unpacked.
    /// </summary>
    private void OnRecv_FSPlayerOnlineNotify(NetClient.ProtoRecv _protoRecv)
    {
        if (!b_inDungeonStage)
        {
            return;
        }

        NetClient.FSPlayerOnlineNotify _proto = new NetClient.FSPlayerOnlineNotify();
        _protoRecv.UnPack<NetClient.FSPlayerOnlineNotify>(_proto);

        // The localized "teamMateOnline" text is used as the format string, so its {0} placeholder
        // receives the player name. The values 200f and 1f are passed unchanged to TipsMessage.
        GameMessage.TipsMessage(String.Format(
            GameMessage.GetLang("teamMateOnline"), _proto._player_name),
            200f, 1f);
    }

    /// <summary>
    /// Same as the online handler, but uses the "teamMateOffline" text, and is also limited to the
    /// dungeon stage.
    /// </summary>
    private void OnRecv_FSPlayerOfflineNotify(NetClient.ProtoRecv _protoRecv)
    {
        if (!b_inDungeonStage)
        {
            return;
        }

        NetClient.FSPlayerOfflineNotify _proto = new NetClient.FSPlayerOfflineNotify();
        _protoRecv.UnPack<NetClient.FSPlayerOfflineNotify>(_proto);

        GameMessage.TipsMessage(String.Format(
            GameMessage.GetLang("teamMateOffline"), _proto._player_name),
            200f, 1f);
    }

    /// <summary>
    /// Returns an ActorInfo for a server hero, trying three sources in order. First a preloaded
    /// actor for _heroId, then the deformation form of a preloaded actor for the hero's
    /// deformationActorId, then a newly created actor, which is combined when CombinedPartId is
    /// nonzero. It then sets layers by side and copies the server hp, super armor and cooldown. It
    /// turns off AI, snaps the actor to the ground and registers battle data with the current
    /// stage. It returns null only when no actor could be obtained.
    /// </summary>
    private ActorInfo CreateActorInfo(ushort _heroId, ushort _heroInstId, uint _hp, uint _hpMax,
        ushort _superArmor, ushort _superArmorMax, bool _isEnemy, float _coolDown)
    {
        RefActor _refActor = RefActor.GetRefData(_heroId);

        ActorInfo _actorInfo = null;
        List<ActorInfo> _actorInfos;
        // Preloaded actors are consumed: the first entry is removed from the pool list, so the
        // same instance is not handed out twice. Its InstId is then overwritten with the server
        // instance id.
        if (d_actorInfosPreLoad.TryGetValue(_heroId, out _actorInfos) && _actorInfos.Count > 0)
        {
            _actorInfo = _actorInfos[0];
            _actorInfos.RemoveAt(0);

            _actorInfo.Actor.InstId = _heroInstId;
        }

        // Fallback when nothing is preloaded for _heroId. A preloaded actor of the deformation id
        // is taken from its pool, and its DeformationActor's data becomes the result. For example,
        // hero 101 with deformationActorId 102 and one pooled 102 entry yields that entry's
        // DeformationActor.ActorData.
        if (_actorInfo == null && _refActor.deformationActorId > 0 && d_actorInfosPreLoad.TryGetValue((ushort) _refActor.deformationActorId, out _actorInfos) && _actorInfos.Count > 0) {
            ActorInfo _tmpActorInfo = _actorInfos[0];
            _actorInfos.RemoveAt(0);

            _actorInfo = _tmpActorInfo.Actor.DeformationActor.ActorData;

            _actorInfo.Actor.InstId = _heroInstId;
        }

        // 创建数据
        if (_actorInfo == null)
        {
            if (_refActor.CombinedPartId != 0)
            {
                _actorInfo = ActorInfo.CreateCombinedActor(_heroInstId, _heroId);
            }
            else
            {
                _actorInfo = ActorInfo.CreateActor(_heroInstId, _heroId);
            }
        }

        // Reached only when none of the three sources produced an actor. The error is logged and
        // callers get null.
        if (_actorInfo == null)
        {
            CatDebugger.LogError("NetBattleMgr.CreateActorInfo()，actorInfo == null");
            return null;
        }

        
        // Enemies get MobLayer as their own layer and PlayerLayer as the second argument; allies
        // get the reverse. Any deformation form receives the same pair as the main actor.
        if (_isEnemy)
        {
            _actorInfo.Actor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
            if (_actorInfo.Actor.DeformationActor != null) {
                _actorInfo.Actor.DeformationActor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
            }
        }
        else
        {
            _actorInfo.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
            if (_actorInfo.Actor.DeformationActor != null) {
                _actorInfo.Actor.DeformationActor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
            }
        }

        // 副本中的战斗角色剔除 cullingmode
        _actorInfo.Actor.Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

        // InitBattleProperties receives the server values, and each property is then also set
        // explicitly. The uint hp values are cast to int, so a value above int.MaxValue would turn
        // negative.
        _actorInfo.InitBattleProperties((int)_hp, (int)_hpMax, _superArmor, _superArmorMax, true);
        _actorInfo.Properties.Hp.Value = (int)_hp;
        _actorInfo.Properties.MaxHp.Value = (int)_hpMax;
        _actorInfo.Properties.SuperArmor.Value = _superArmor;
        _actorInfo.Properties.MaxSuperArmor.Value = _superArmorMax;
        // The cooldown is stored scaled by 10000; for example, a server value of 0.25 is stored as
        // 2500.
        _actorInfo.Properties.Set(ActorPropertyType.CoolDown, _coolDown * 10000.0f);

        // The assembled part of a combined actor gets the same hp and super armor as the main
        // actor. It is initialised with false as the last argument, while the main actor used
        // true.
        if (_actorInfo.Actor is CombinedActor)
        {
            CombinedActor _combinedActor = _actorInfo.Actor as CombinedActor;
            if (_combinedActor != null)
            {
                _combinedActor.AssembleActor.ActorData.InitBattleProperties((int)_hp, (int)_hpMax, _superArmor, _superArmorMax, false);
                _combinedActor.AssembleActor.ActorData.Properties.Hp.Value = (int)_hp;
                _combinedActor.AssembleActor.ActorData.Properties.MaxHp.Value = (int)_hpMax;
                _combinedActor.AssembleActor.ActorData.Properties.SuperArmor.Value = _superArmor;
                _combinedActor.AssembleActor.ActorData.Properties.MaxSuperArmor.Value = _superArmorMax;
            }
        }

        // The deformation form receives the same hp, max hp and super armor, so both forms start
        // from equal values.
        if (_actorInfo.Actor.DeformationActor != null) {
            _actorInfo.Actor.DeformationActor.ActorData.InitBattleProperties((int)_hp, (int)_hpMax, _superArmor, _superArmorMax, false);
            _actorInfo.Actor.DeformationActor.ActorData.Properties.Hp.Value = (int)_hp;
            _actorInfo.Actor.DeformationActor.ActorData.Properties.Hp.Value = (int)_hp;
            _actorInfo.Actor.DeformationActor.ActorData.Properties.MaxHp.Value = (int)_hpMax;
            _actorInfo.Actor.DeformationActor.ActorData.Properties.SuperArmor.Value = _superArmor;
            _actorInfo.Actor.DeformationActor.ActorData.Properties.MaxSuperArmor.Value = _superArmorMax;
        }

        // AI control and path finding are switched off on the actor and on its deformation form.
        // Movement and skills for these heroes reach NetHero through the notification handlers in
        // this file.
        _actorInfo.Actor.EnableAIControl(false);
        if (_actorInfo.Actor.DeformationActor != null) {
            _actorInfo.Actor.DeformationActor.EnableAIControl(false);
        }
        _actorInfo.Actor.UsePathFinding = false;

        // Assigning null first drops any handler already attached, for example on a reused
        // preloaded actor. The lambda added next is then the only death handler.
        _actorInfo.Actor.OnDeadProcessEnd = null;
        _actorInfo.Actor.OnDeadProcessEnd += () =>
        {
			// The destroy runs as a coroutine on CatGame's instance and is deferred by
			// CO_DoDestory rather than run inside the death callback.
			CatGame.Instance.StartCoroutine(CO_DoDestory(_actorInfo));
        };


        // Ground height is refreshed first, so the position's y is snapped to it while x and z are
        // kept.
        _actorInfo.Actor.RefreshGroundHeight();

        Vector3 _actorPosition = _actorInfo.Actor.Position;
        _actorInfo.Actor.Position = new Vector3(_actorPosition.x, _actorInfo.Actor.GroundHeight, _actorPosition.z);

        _actorInfo.Actor.AttackedDeal.NextAtkDealState = EActorBodyState.None;

        // Registers battle data for this instance and ref id with the current dungeon stage's
        // BattleMgr. This expects GetCurrentDungeonStage to return a stage.
        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.CreatPlayerBattleData(_heroInstId, _refActor.Id);

        return _actorInfo;
    }

	/// <summary>
	/// WaitForSeconds resumes on a later frame, so the destroy runs at least one frame after the
	/// death callback. Setting the parameter to null afterwards clears only the coroutine's own
	/// reference.
	/// </summary>
	IEnumerator CO_DoDestory(ActorInfo _actorInfo)
	{
		yield return new WaitForSeconds(0.001f);  // 防止出现array index 错误问题
		_actorInfo.Destroy();
		_actorInfo = null;
	}


    /// <summary>
    /// Removes a dead hero from the alive collections in a fixed order: the id map, then its group
    /// list, then my alive list. The hero is recorded as dead, mine in l_myDeadHerosOnField and
    /// others in d_otherDeadHerosOnField. Then the death callback fires and summons are dropped. If
    /// the hero is missing from the id map or its group list, the error is logged and the method
    /// returns before any later step, including the camera handling.
    /// </summary>
    public void OnDead(ushort _instId)
    {
        NetHero _hero = null;
        d_allAliveHerosOnField.TryGetValue(_instId, out _hero);
        if (_hero == null)
        {
            CatDebugger.LogError("NetBattleMgr.OnDead()， ‘d_allNetHero’中不存在死亡英雄");
            return;
        }

        if (!d_allAliveHerosOnField.Remove(_instId))
        {
            CatDebugger.LogError("NetBattleMgr.OnDead()， 从‘d_allNetHero’移除死亡英雄错误");
            return;
        }

        List<NetHero> _tmpHeros = null;
        d_allGroupAliveHerosOnField.TryGetValue(_hero.GroupId, out _tmpHeros);
        if (_tmpHeros == null)
        {
            CatDebugger.LogError("NetBattleMgr.OnDead()， ‘d_allGroupNetHero’中不存在死亡英雄阵营");
            return;
        }
        if (!_tmpHeros.Remove(_hero))
        {
            CatDebugger.LogError("NetBattleMgr.OnDead()， 从‘d_allGroupNetHero’中移除死亡英雄错误");
            return;
        }

        // This snapshot is what OnAddHerosNotify later reads (CoolDown, PlayerId) when the same
        // instance id comes back. MaxHp is cast to ushort, so for example 70000 becomes 4464.
        NetHeroBaseData netHeroBaseData = new NetHeroBaseData(_hero.PlayerId, _hero.InstId, (ushort)_hero.ActorInfo.Refdata.Id, _hero.GroupId, (byte)_hero.Level, 0, (ushort)_hero.ActorInfo.Properties.MaxHp.Value, _hero.IsLeader,_hero.Stars,_hero.Rank,_hero.Power,_hero.CoolDown);
        if (_hero.IsMainPlayer)
        {
            if (!l_myAliveHerosOnField.Remove(_hero))
            {
                CatDebugger.LogError("NetBattleMgr.OnDead()， 从‘l_myNetHero’中移除死亡英雄错误");
            }

            l_myDeadHerosOnField.Add(netHeroBaseData);
        }
        else
        {
            // Dictionary.Add throws if the instance id is already recorded. An other-player hero's
            // death record is cleared only when OnAddHerosNotify revives that id.
            d_otherDeadHerosOnField.Add(netHeroBaseData.HeroInstId, netHeroBaseData);
        }

        if (OnHeroOnFieldDeadAction != null)
        {
            OnHeroOnFieldDeadAction(_hero.GroupId, _hero.IsMainPlayer, netHeroBaseData, _hero.IsLeader);
        }

        if (_hero.IsSummon)
        {
            if (!d_allAliveSummonHeros.Remove(_instId))
            {
                CatDebugger.LogError("NetBattleMgr.OnDead()， 从‘d_allSummonNetHero’中移除死亡英雄错误");
            }
        }

        // In BossInvade, a boss-dead message carrying the actor is sent when the dead hero's ref
        // id equals the first configured dungeon hero id.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
        {
            if (r_cfg != null && r_cfg.dungeonHeroIds.Count > 0 && r_cfg.dungeonHeroIds[0] == _hero.ActorInfo.Refdata.Id)
            {
                // 发送Boss挑战Boss死亡消息
                object[] _objs = new object[] { _hero.ActorInfo.Actor };
                MsgSender.SendMsg(SendType.BossInvadeBossDead, _objs);
            }
        }

        // 副本战斗存在复活机制,调整为存在队长时不判定胜利
        if ((Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade) || (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GlobalDungeon))
        {
            if (l_myAliveHerosOnField.Count > 0) { return; }
            DungeonStage _curStage = CurStage();
            if (_curStage == null)
            {
                CatDebugger.LogError("NetBattleMgr.OnDead()， 从‘stage==null’");
                return;
            }

            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
            {
                // In BossInvade, the battle window's controls are hidden via NetHideControl(true)
                // once my last hero has died.
                BossInvadeBattleWin _tmpWnd = Singleton<UIWindowController>.Instance.GetWindow<BossInvadeBattleWin>("BossInvadeBattleWin");
                if (_tmpWnd != null)
                {
                    _tmpWnd.NetHideControl(true);
                }
            }

            // Scans the remaining heroes, skipping null entries and summons. It keeps the last
            // boss-type hero and the last non-boss hero in dictionary order. If the camera already
            // traces any of them, no switch is made.
            bool _isNeedToSwitchCamera = true;
            NetHero _npcHero = null;
            NetHero _bossHero = null;
            foreach (KeyValuePair<ushort, NetHero> _kvp in d_allAliveHerosOnField)
            {
                NetHero _netHero = null;
                _netHero = _kvp.Value;
                if (_netHero == null)
                {
                    continue;
                }

                // 召唤物
                if (_netHero.IsSummon)
                {
                    continue;
                }

                if (_netHero.ActorInfo.ActorType == EActorType.Boss)
                {
                    _bossHero = _netHero;
                }
                else
                {
                    _npcHero = _netHero;
                }

                if (OrbitFollowCameraCtrl.Instance.traceTarget == _netHero.ActorInfo.Actor.transform)
                {
                    _isNeedToSwitchCamera = false;
                }
            }

            if (_isNeedToSwitchCamera)
            {
                // A remaining non-boss hero becomes MainPlayer and the joystick is disabled. With
                // useTpsCamera, the camera targets that hero and the TPS follow target is the
                // boss, when one exists.
                if (_npcHero != null)
                {
                    Actor _npcactor = _npcHero.ActorInfo.Actor;
                    _curStage.InputCtr.MainPlayer = _npcactor;

                    if (r_cfg != null && r_cfg.useTpsCamera)
                    {
                        if (_bossHero != null)
                        {
                            _curStage.InputCtr.SetCameraTarget(_npcactor.transform);
                            _curStage.InputCtr.SetTpsCameraFollowTarget(_bossHero.ActorInfo.Actor.transform);
                        }
                        // The TPS angle and distance come from RefGeneral, defaulting to 0. The
                        // scene centre, radius and local factors come from r_cfg.
                        _curStage.UseTpsCamera(true, RefGeneral.GetFloatValue("TpsRotateUpDownAngle", 0.0f), RefGeneral.GetFloatValue("TpsDistance", 0.0f),
                            r_cfg.tpsSceneCenterPosX, r_cfg.tpsSceneCenterPosZ, r_cfg.tpsSceneR, r_cfg.tpsFactorLocalY, r_cfg.tpsFactorLocalZ);

                    }
                    _curStage._JoyStick.Disable();
                }
                else if (_bossHero != null)
                {
                    _curStage.InputCtr.SetCameraTarget(_bossHero.ActorInfo.Actor.transform);
                    if (r_cfg != null && r_cfg.useTpsCamera)
                    {
                        _curStage.UseTpsCamera(false, 0.0f);
                        
                    }

                }
                else
                {
                    CatDebugger.LogError("NetBattleMgr.OnDead()， Boss和英雄全部死亡战斗还未结束");
                }
            }
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
        {
            // In GuildWar5V5, a remove message is sent for heroes that are neither split nor
            // summoned. If the dead hero was mine, the camera moves to the team's default
            // position.
            if (!_hero.IsSplit && !_hero.IsSummon)
            {
                object[] _objs = new object[] { _hero.ActorInfo };
                MsgSender.SendMsg(SendType.GB5v5ActorRemove, _objs);
            }

            DungeonStage _curStage = CurStage();
            if (_curStage == null)
            {
                CatDebugger.LogError("NetBattleMgr.OnDead()， 从‘stage==null’");
                return;
            }
            if (_hero.IsMainPlayer)
            {
                if (i_myGroupId == 1)
                {
                    // The red anchor is used when my group id is 1, the blue anchor for any other
                    // group. Each is a named GameObject created on first need and cached in its
                    // field, so later deaths reuse it.
                    if (g_redGroupDefaultCameraPos == null)
                    {
                        g_redGroupDefaultCameraPos = new GameObject();
                        g_redGroupDefaultCameraPos.name = "redGroupDefaultCameraPos";
                        g_redGroupDefaultCameraPos.transform.position = v_redGroupDefaultCameraPos;
                    }
                    _curStage.InputCtr.SetCameraTarget(g_redGroupDefaultCameraPos.transform);
                }
                else
                {
                    if (g_blueGroupDefaultCameraPos == null)
                    {
                        g_blueGroupDefaultCameraPos = new GameObject();
                        g_blueGroupDefaultCameraPos.name = "blueGroupDefaultCameraPos";
                        g_blueGroupDefaultCameraPos.transform.position = v_blueGroupDefaultCameraPos;
                    }
                    _curStage.InputCtr.SetCameraTarget(g_blueGroupDefaultCameraPos.transform);
                }
            }
        }
    }

    /// <summary>
    /// Adds or revives heroes from parallel lists indexed together. _stop_states sets the count, so
    /// _heros needs at least that many entries; _playerNames may be null or shorter, and missing
    /// names become null. In the GameBegin and DungeonReady stages NetHeroes are created at once;
    /// otherwise heroes are queued in l_npcs2Load. A final pass shows the listed heroes found alive
    /// on the field.
    /// </summary>
    private void OnAddHerosNotify(List<NetClient.FSHero> _heros, List<string> _playerNames, List<NetClient.FSStopState> _stop_states)
    {
        for (int i = 0; i < _stop_states.Count; i++)
        {
            NetClient.FSStopState _stopState = _stop_states[i];
            // Each FSHero is converted to FSHero3, whose fields, including _cool_down, are used
            // from here on.
            NetClient.FSHero3 _hero = FSHeroChgFSHero3(_heros[i]);

            string _playerName = null;
            if (_playerNames != null && i < _playerNames.Count)
            {
                _playerName = _playerNames[i];
            }

            ushort _heroInstId = _hero._hero_inst_id;
            // d_stopStates doubles as a duplicate guard: an id that already has a stop state is
            // logged and skipped. This method never removes entries from it.
            if (d_stopStates.ContainsKey(_heroInstId))
            {
                CatDebugger.LogError(String.Format("NetBattleMgr.OnRecv_FSAddHerosNotify()，Boss已经存在的英雄状态 heroId {0} heroInstId {1}", _hero._hero_id, _hero._hero_inst_id));
                continue;
            }

            if (IsStage_GameBegin || IsStage_DungeonReady)
            {
                // In the live stages, an id already alive on the field is also skipped, before its
                // stop state is stored.
                if (d_allAliveHerosOnField.ContainsKey(_heroInstId))
                {
                    CatDebugger.LogError(String.Format("NetBattleMgr.OnRecv_FSAddHerosNotify()，添加已经存在的英雄 heroId {0} heroInstId {1}", _hero._hero_id, _hero._hero_inst_id));
                    continue;
                }

                d_stopStates.Add(_heroInstId, _stopState);

                // A hero counts as mine if its id is in l_allMyHeroOnFieldInstIds or matches an
                // entry in l_myAliveHerosOffField.
                bool _isMyHero = l_allMyHeroOnFieldInstIds.Contains(_heroInstId);

                for (int j = 0; j < l_myAliveHerosOffField.Count; j++)
                {
                    if (l_myAliveHerosOffField[j].HeroInstId == _heroInstId)
                    {
                        _isMyHero = true;
                    }
                }

                // 符合自己阵营
                if (_isMyHero)
                {
                    // Restores the cooldown from the stored records. The dead record is read first
                    // and the off-field alive record overrides it; with neither, it is 0. For
                    // example, dead 3.5 and off-field 1.2 give 1.2.
                    float tmpCoolDown = 0;
                    NetHeroBaseData tmpDeadHero = null;
                    int index;
                    for (index = 0; index < l_myDeadHerosOnField.Count; index++)
                    {
                        if (l_myDeadHerosOnField[index].HeroInstId == _hero._hero_inst_id)
                        {
                            tmpDeadHero = l_myDeadHerosOnField[index];
                            break;
                        }
                    }

                    NetHeroBaseData tmpAliveHero = null;
                    int indexOfAlive;
                    for (indexOfAlive = 0; indexOfAlive < l_myAliveHerosOffField.Count; indexOfAlive++)
                    {
                        if (l_myAliveHerosOffField[indexOfAlive].HeroInstId == _hero._hero_inst_id)
                        {
                            tmpAliveHero = l_myAliveHerosOffField[indexOfAlive];
                            break;
                        }
                    }
                    if (tmpDeadHero != null)
                    {
                        tmpCoolDown = tmpDeadHero.CoolDown;
                    }
                    if (tmpAliveHero != null) {
                        tmpCoolDown = tmpAliveHero.CoolDown;
                    }
                    // 从死亡数据中找回CD
                    _hero._cool_down = tmpCoolDown;

                    // My heroes are created with b_fsPlayerId as the player id, and their life bar
                    // shows the player name.
                    NetHero _netHero = CreateNetHero(_hero, _playerName, false, b_fsPlayerId, _isMyHero, LocalTimeMs);
                    _netHero.ActorInfo.Actor.InitLifeBar(true, _netHero.PlayerName);

                    // In GuildWar5V5, the create message carries the actor info, true for my side,
                    // and whether both my group and the hero's group are 1. MeleeBattle adds buff
                    // 9998 instead.
                    if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
                    {
                        if (!_netHero.IsSplit && !_netHero.IsSummon)
                        {
                            object[] _objs = new object[] { _netHero.ActorInfo, true, (i_myGroupId == 1) && (_netHero.GroupId == 1) };
                            MsgSender.SendMsg(SendType.GB5v5ActorCreate, _objs);
                        }
                    }
                    else if ((Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle))
                    {
                        _netHero.ActorInfo.BuffMgr.AddBuff(9998);
                    }

                    NetHeroBaseData _deadHero = null;
                    var _index = 0;
                    for (_index = 0; _index < l_myDeadHerosOnField.Count; _index++)
                    {
                        if (l_myDeadHerosOnField[_index].HeroInstId == _netHero.InstId)
                        {
                            _deadHero = l_myDeadHerosOnField[_index];
                            break;
                        }
                    }

                    NetHeroBaseData _aliveHero = null;
                    for (int k = 0; k < l_myAliveHerosOffField.Count; k++)
                    {
                        if (l_myAliveHerosOffField[k].HeroInstId == _netHero.InstId)
                        {
                            _aliveHero = l_myAliveHerosOffField[k];
                            break;
                        }
                    }

                    // A match in either list means a known hero returned. Both records are
                    // removed; List.Remove of a null argument just returns false. The hero becomes
                    // leader, MainPlayer and camera target, and the joystick is re-enabled before
                    // the revive callback fires with true. A null stage returns from the whole
                    // method, so later entries and the show pass are not processed.
                    if ((_deadHero != null) || (_aliveHero != null))
                    {
                        l_myDeadHerosOnField.Remove(_deadHero);
                        l_myAliveHerosOffField.Remove(_aliveHero);

                        DungeonStage _curStage = CurStage();
                        if (_curStage == null)
                        {
                            CatDebugger.LogError("NetBattleMgr.OnRecv_FSAddHerosNotify()，stage == null");
                            return;
                        }

                        Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero = new TeamMateInfo(_netHero.ActorInfo);
                        _curStage.InputCtr.MainPlayer = _netHero.ActorInfo.Actor;
                        _curStage._JoyStick.Enable();
                        _curStage.InputCtr.SetCameraTarget(_netHero.ActorInfo.Actor.transform);

                        if (OnHeroOnFieldResuscitateAction != null)
                        {
                            OnHeroOnFieldResuscitateAction(_netHero.GroupId, true, _netHero.ActorInfo.Actor, _netHero.IsLeader);
                        }
                    }
                    else
                    {
                        // When none of my records matches, the hero has still been created, but
                        // input, camera and the revive callback are left unchanged.
                        CatDebugger.LogError("NetBattleMgr.OnRecv_FSAddHerosNotify()，复活英雄不存在于死亡数据列表中");
                    }
                }
                else
                {
                    // For other players, a recorded death is treated as a revive: the stored
                    // PlayerId is used, the record is removed and the callback fires with false.
                    // Without a record, the hero is created with player id -1 and no callback.
                    NetHeroBaseData _otherDeadHero = null;
                    if (d_otherDeadHerosOnField.TryGetValue(_hero._hero_inst_id, out _otherDeadHero))
                    {
                        NetHero _netHero = CreateNetHero(_hero, _playerName, false, _otherDeadHero.PlayerId, _isMyHero, LocalTimeMs);
                        _netHero.ActorInfo.Actor.InitLifeBar(true, _netHero.PlayerName);

                        // 公会战处理
                        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
                        {
                            if (!_netHero.IsSplit && !_netHero.IsSummon)
                            {
                                object[] _objs = new object[] { _netHero.ActorInfo, false, (i_myGroupId == 1) && (_netHero.GroupId == 1) };
                                MsgSender.SendMsg(SendType.GB5v5ActorCreate, _objs);
                            }
                        }
                        else if ((Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle))
                        {
                            _netHero.ActorInfo.BuffMgr.AddBuff(9998);
                        }
                        // 公会战处理


                        d_otherDeadHerosOnField.Remove(_hero._hero_inst_id);

                        if (OnHeroOnFieldResuscitateAction != null)
                        {
                            OnHeroOnFieldResuscitateAction(_netHero.GroupId, false, _netHero.ActorInfo.Actor, _netHero.IsLeader);
                        }
                    }
                    else
                    {
                        NetHero _netHero = CreateNetHero(_hero, _playerName, false, -1, _isMyHero, LocalTimeMs);
                        _netHero.ActorInfo.Actor.InitLifeBar(true, _netHero.PlayerName);

                        // 公会战处理
                        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
                        {
                            if (!_netHero.IsSplit && !_netHero.IsSummon)
                            {
                                object[] _objs = new object[] { _netHero.ActorInfo, false, (i_myGroupId == 1) && (_netHero.GroupId == 1) };
                                MsgSender.SendMsg(SendType.GB5v5ActorCreate, _objs);
                            }
                        }
                        else if ((Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle))
                        {
                            _netHero.ActorInfo.BuffMgr.AddBuff(9998);
                        }
                        // 公会战处理
                    }
                }
            }
            else
            {
                // Outside the live stages the stop state is stored and the hero is queued for
                // loading. A later add of the same id therefore hits the duplicate guard.
                d_stopStates.Add(_heroInstId, _stopState);

                l_npcs2Load.Add(_hero);
            }
        }

        // Shows only the listed heroes now found in d_allAliveHerosOnField, so heroes queued for
        // loading are not shown here.
        for (int i = 0; i < _stop_states.Count; i++)
        {
            NetClient.FSStopState _stopState = _stop_states[i];
            NetHero _netHero = null;

            d_allAliveHerosOnField.TryGetValue(_stopState._hero_inst_id, out _netHero);
            if (_netHero != null)
            {
                _netHero.Show();
            }
        }
    }

    /// <summary>
    /// This notification carries no player names, so null is passed and every added hero gets a
    /// null name.
    /// </summary>
    private void OnRecv_FSAddHerosNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSAddHerosNotify _proto = new NetClient.FSAddHerosNotify();
        _protoRecv.UnPack<NetClient.FSAddHerosNotify>(_proto);

        OnAddHerosNotify(_proto._heros, null, _proto._stop_states);
    }

    /// <summary>
    /// Forwards x, z, rotation, direction and speed to the hero's move command. Unknown ids are
    /// ignored here and in every per-hero handler below.
    /// </summary>
    private void OnRecv_FSMoveNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSMoveNotify _proto = new NetClient.FSMoveNotify();
        _protoRecv.UnPack<NetClient.FSMoveNotify>(_proto);
        
        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _netHero))
        {
            return;
        }

        _netHero.SetMoveCmd(_proto._x, _proto._z, _proto._rot, _proto._dir, _proto._speed);
    }

    /// <summary>
    /// Forwards a list of positions with speed and _stop_r, for movement along that path.
    /// </summary>
    private void OnRecv_FSMoveAlongNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSMoveAlongNotify _proto = new NetClient.FSMoveAlongNotify();
        _protoRecv.UnPack<NetClient.FSMoveAlongNotify>(_proto);

        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _netHero))
        {
            return;
        }

        _netHero.SetMoveAlongCmd(_proto._poss, _proto._speed, _proto._stop_r);
    }

    private void OnRecv_FSChangeMoveSpeedNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSChangeMoveSpeedNotify _proto = new NetClient.FSChangeMoveSpeedNotify();
        _protoRecv.UnPack<NetClient.FSChangeMoveSpeedNotify>(_proto);

        NetHero _netHero = null;
        // This message's instance id is cast to ushort before the lookup, so a value above 65535
        // wraps; for example, 65537 finds hero 1.
        if (!d_allAliveHerosOnField.TryGetValue((ushort)_proto._hero_inst_id, out _netHero))
        {
            return;
        }

        _netHero.ChangeMoveSpeed(_proto._speed);
    }

    /// <summary>
    /// Forwards the stop position x and z to the hero.
    /// </summary>
    private void OnRecv_FSStopNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSStopNotify _proto = new NetClient.FSStopNotify();
        _protoRecv.UnPack<NetClient.FSStopNotify>(_proto);

        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _netHero))
        {
            return;
        }

        _netHero.SetStopCmd(_proto._x, _proto._z);
    }

    /// <summary>
    /// Forwards the drag-back position and rotation to the hero.
    /// </summary>
    private void OnRecv_FSDragBackNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSDragBackNotify _proto = new NetClient.FSDragBackNotify();
        _protoRecv.UnPack<NetClient.FSDragBackNotify>(_proto);

        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _netHero))
        {
            return;
        }

        _netHero.OnDragBackNotify(_proto._x, _proto._z, _proto._rot);
    }

    /// <summary>
    /// Forwards the full skill cast: target hero and its pose, caster pose, skill ids, summoned
    /// heroes, removed instance ids, timestamp and the _raceable flag.
    /// </summary>
    private void OnRecv_FSCastSkillNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSCastSkillNotify _proto = new NetClient.FSCastSkillNotify();
        _protoRecv.UnPack<NetClient.FSCastSkillNotify>(_proto);
        
        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _netHero))
        {
            return;
        }


        _netHero.SetSkill(_proto._with_target_hero, _proto._target_hero_inst_id, _proto._target_hero_x, _proto._target_hero_z, _proto._target_hero_rot,
            _proto._x, _proto._z, _proto._rot, _proto._skill_id, _proto._skill_inst_id, _proto._summon_heros, _proto._remove_hero_inst_ids, _proto._timestamp, _proto._raceable);
    }

    /// <summary>
    /// Skill aimed at a position. It reuses SetSkill with no target hero (false, id 0) and rotation
    /// 0, and places the target position where the target hero's x and z would go.
    /// </summary>
    private void OnRecv_FSCastSkillToPosNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSCastSkillToPosNotify _proto = new NetClient.FSCastSkillToPosNotify();
        _protoRecv.UnPack<NetClient.FSCastSkillToPosNotify>(_proto);

        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _netHero))
        {
            return;
        }

        _netHero.SetSkill(false, 0, _proto._target_pos_x, _proto._target_pos_z, 0.0f, _proto._x, _proto._z, _proto._rot, _proto._skill_id, _proto._skill_inst_id, _proto._summon_heros, _proto._remove_hero_inst_ids, _proto._timestamp, _proto._raceable);
    }

    /// <summary>
    /// Public entry point for an attack by a hero on the field. The skill id, 0 by default, is
    /// passed through, and unknown ids are ignored.
    /// </summary>
    public void CastAttack(ushort _heroInstId, uint _skillId = 0)
    {
        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_heroInstId, out _netHero))
        {
            return;
        }

        _netHero.CastAttack(_skillId);
    }

    /// <summary>
    /// Picks an enemy target. _sqrtRanges holds squared-distance limits in increasing order, and
    /// every live hero of another group is placed in the first band it fits. Bands are searched
    /// nearest first, and the first band yielding a hero decides the result. In that band, the
    /// first boss found wins whatever its angle; otherwise the hero with the smallest angle under
    /// _angle wins. Null or empty ranges return null.
    /// </summary>
    public NetHero GetTargetNetHero(int _casterGroupId, Vector3 _casterPosV3, Vector3 _casterDirV3, List<int> _sqrtRanges, float _angle = 360.0f)
    {
        if (_sqrtRanges == null)
        {
            return null;
        }

        // l_targetNetHeros is reused across calls and resized to one list per band. Missing lists
        // are appended and surplus lists are removed from the front; for example, 2 cached lists
        // and 3 ranges add one list.
        int _workRangerCount = l_targetNetHeros.Count;
        int _sqrtRangesCount = _sqrtRanges.Count;

        if (_sqrtRangesCount == 0)
        {
            return null;
        }

        if (_workRangerCount <= _sqrtRangesCount)
        {
            for (var i = 0; i < _sqrtRangesCount - _workRangerCount; i++)
            {
                l_targetNetHeros.Add(new List<NetHero>());
            }
        }
        else
        {
            for (var i = 0; i < _workRangerCount - _sqrtRangesCount; i++)
            {
                l_targetNetHeros.RemoveAt(0);
            }
        }
        
        // 此时 _workRangerCount == _sqrtRangesCount

        _workRangerCount = l_targetNetHeros.Count;

        for (var i = 0; i < _workRangerCount; i++)
        {
            l_targetNetHeros[i].Clear();
        }

        Dictionary<ushort, NetHero>.Enumerator _enumHeros = d_allAliveHerosOnField.GetEnumerator();
        while (_enumHeros.MoveNext())
        {
            KeyValuePair<ushort, NetHero> _kvp = _enumHeros.Current;
            NetHero _otherHero = _kvp.Value;

            if (_otherHero.ActorInfo == null)
            {
                continue;
            }

            if (_otherHero.ActorInfo.Actor == null)
            {
                continue;
            }

            if (_otherHero.IsDead)
            {
                continue;
            }

            if (_otherHero.ActorInfo.IsDead())
            {
                continue;
            }

            if (_otherHero.GroupId == _casterGroupId)
            {
                continue;
            }

            Vector3 _otherHeroPos = _otherHero.ActorInfo.Actor.Position;

            float _otherHeroSqrt = (_casterPosV3 - _otherHeroPos).sqrMagnitude;

            for (var i = 0; i < _sqrtRangesCount; i++)
            {
                if (i == 0)
                {
                    // Band 0 takes distances below the first limit; band i takes distances between
                    // limits i-1 and i. With ranges [25, 100], a squared distance of 64 goes to
                    // band 1, and anything beyond 100 is never a candidate.
                    if (_otherHeroSqrt < _sqrtRanges[i])
                    {
                        l_targetNetHeros[0].Add(_otherHero);
                        break;
                    }
                }
                else
                {
                    if ((_otherHeroSqrt > _sqrtRanges[i - 1]) && (_otherHeroSqrt < _sqrtRanges[i]))
                    {
                        l_targetNetHeros[i].Add(_otherHero);
                        break;
                    }
                }
            }
        }

        NetHero _retTargetHero = null;
        float _matchAngle = float.MaxValue;

        for (var i = 0; i < _workRangerCount; i++)
        {
            for (var j = 0; j < l_targetNetHeros[i].Count; j++)
            {
                NetHero _netHero = l_targetNetHeros[i][j];
                if (_netHero == null)
                {
                    continue;
                }

                if (_netHero.ActorInfo == null)
                {
                    continue;
                }

                if (_netHero.ActorInfo.Actor == null)
                {
                    continue;
                }
                
                // The absolute angle in the XZ plane between the caster's facing and the direction
                // to the target. With the default _angle of 360, every angle below 360 passes.
                float _targetAngle = Mathf.Abs(VectorUtil.GetVectorAngleXZ(_casterDirV3, _netHero.ActorInfo.Position - _casterPosV3));
              
                // A boss ends the scan of this band at once and becomes the result, overriding any
                // hero picked earlier in the same band.
                if (_netHero.ActorInfo.ActorType == EActorType.Boss)
                {
                    _retTargetHero = _netHero;
                    break;
                }

                if ((_targetAngle < _angle) && (_targetAngle < _matchAngle))
                {
                    _matchAngle = _targetAngle;
                    _retTargetHero = _netHero;
                }
            }

            // A band that yielded a hero stops the search, so farther bands are never considered.
            if (_retTargetHero != null)
            {
                break;
            }
        }

        return _retTargetHero;
    }

    /// <summary>
    /// Returns the hero with this instance id if it is alive on the field, otherwise null.
    /// </summary>
    public NetHero GetNetHero(ushort _heroInstId)
    {
        NetHero _hero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_heroInstId, out _hero))
        {
            return null;
        }

        return _hero;
    }


    /// <summary>
    /// Forwards a skill-driven move with position, rotation, direction, speed and timestamp.
    /// </summary>
    private void OnRecv_FSSkillMoveNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSkillMoveNotify _proto = new NetClient.FSSkillMoveNotify();
        _protoRecv.UnPack<NetClient.FSSkillMoveNotify>(_proto);

        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _netHero))
        {
            return;
        }

        _netHero.SetSkillMove(_proto._x, _proto._z, _proto._rot, _proto._dir, _proto._speed, _proto._timestamp);
    }

    /// <summary>
    /// Forwards a skill-driven path with positions, speed and _stop_r.
    /// </summary>
    private void OnRecv_FSSkillMoveAlongNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSkillMoveAlongNotify _proto = new NetClient.FSSkillMoveAlongNotify();
        _protoRecv.UnPack<NetClient.FSSkillMoveAlongNotify>(_proto);

        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _netHero))
        {
            return;
        }

        _netHero.SetSkillMoveAlong(_proto._poss, _proto._speed, _proto._stop_r);
    }

    /// <summary>
    /// Forwards the skill's target rotation to the hero.
    /// </summary>
    private void OnRecv_FSSkillRotateToNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSSkillRotateToNotify _proto = new NetClient.FSSkillRotateToNotify();
        _protoRecv.UnPack<NetClient.FSSkillRotateToNotify>(_proto);

        NetHero _netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(_proto._hero_inst_id, out _netHero))
        {
            return;
        }

        _netHero.FSSkillRotateToNotify(_proto._to_rot);
    }

}
