/*
 * Runs the networked dungeon battle's stage machine, acting only in the dungeon-ready and finish
 * stages and returning at once in game-begin and end. In the ready stage, once the stage has
 * loaded, it does a one-time camera and joystick setup. It then waits for i_readyTime and, in
 * guild war, two notification flags, before starting every hero and opening the battle window for
 * the dungeon type. In the finish stage it tears down windows, managers and the fight session,
 * then shows or requests the result. Each branch that reaches its end moves e_dungeonStage
 * forward, so its work is not repeated on later calls.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using LitJson;

public partial class NetBattleMgr : Singleton<NetBattleMgr>
{
    #region 每帧

    /// <summary>
    /// Only two stages do work here. DungeonReady runs setup, waiting and window creation, then
    /// sets GameBegin. Finish runs teardown and result handling, then sets End. Any early return
    /// inside a branch leaves the stage unchanged, so the same branch is tried again on the next
    /// call.
    /// </summary>
    public void DoFrameUpdate()
    {
        // GameBegin is the stage the ready branch sets when it finishes, so returning here keeps
        // that one-time battle start from running a second time.
        if (IsStage_GameBegin)
        {
            return;
        }

        // End is set at the close of the finish branch, so once the result has been shown or
        // requested, later calls do nothing.
        if (IsStage_End)
        {
            return;
        }

        if (IsStage_DungeonReady)
        {
            // Nothing below runs while the stage is loading, because the setup needs CurStage's
            // input controller, joystick and scene objects to exist.
            if (Singleton<StageMgr>.Instance.IsLoading)
            {
                return;
            }

            #region 阶段开始 host/客户端共用

            #region b_setReadyStageInit

            // b_setReadyStageInit becomes true only after the camera and joystick setup below
            // completes. The setup therefore runs on the first loaded frame, while the ready-time
            // and notification waits further down may repeat over many frames without redoing it.
            if (!b_setReadyStageInit)
            {
                // A null stage returns before the flag is set, so the whole setup is retried on
                // the next call instead of being skipped.
                var _curStage = this.CurStage();
                if (_curStage == null)
                {
                    CatDebugger.LogError(
                        "NetBattleMgr.DoFrameUpdate()，‘IsStage_DungeonReady==true’时‘stage==null’"
                        );
                    return;
                }

                #region 代码创建战斗摄像机

                // In the five-versus-five guild war the camera side depends on the group. Group 1
                // gets a 180-degree side rotation and any other group gets 0, so the two groups
                // view the field from opposite sides.
                if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
                {
                    if(i_myGroupId == 1)
                    {
                        OrbitFollowCameraCtrl.Instance.destCameraRotSide = 180f;
                    }
                    else
                    {
                        OrbitFollowCameraCtrl.Instance.destCameraRotSide = 0f;
                    }
                }

                // This branch handles a local side with no hero alive on the field. The camera is
                // then pointed at some other hero, or at the scene centre, and no own leader data
                // is rebuilt.
                if (l_myAliveHerosOnField.Count <= 0)
                {
                    NetHero _myHero = null;
                    NetHero _bossHero = null;
                    // Null entries and summons are skipped. In non-boss dungeons every remaining
                    // hero overwrites _myHero. With the TPS camera in such a dungeon _bossHero
                    // stays null, so the loop never breaks and _myHero ends as the last non-summon
                    // hero in the dictionary's enumeration order.
                    foreach (var item in d_allAliveHerosOnField)
                    {
                        var _nh = item.Value;
                        if (_nh == null)
                        {
                            continue;
                        }
                        //召唤物
                        if (_nh.IsSummon)
                        {
                            continue;
                        }

                        // In boss-invade and world-boss dungeons each visited hero still becomes
                        // _myHero, while a Boss actor is also kept in _bossHero. This lets the TPS
                        // camera follow one hero and face the boss.
                        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade
                            || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.WorldBoss)
                        {
                            _myHero = _nh;
                            if (_nh.ActorInfo.ActorType == EActorType.Boss)
                            {
                                _bossHero = _nh;
                            }
                        }
                        else
                        {
                            _myHero = _nh;
                        }

                        // The TPS camera needs both a hero and a boss before it stops searching;
                        // the other camera stops at the first hero. Example in a boss dungeon: if
                        // the first non-summon entry is the boss, _myHero and _bossHero are both
                        // the boss and the loop breaks at once.
                        if (r_cfg.useTpsCamera)
                        {
                            if (_bossHero != null && _myHero != null)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (_myHero != null)
                            {
                                break;
                            }
                        }
                    }

                    if (r_cfg.useTpsCamera)
                    {
                        //没有可控制的角色
                        if (_myHero == null)
                        {
                            // No hero at all means there is nothing to follow. The camera targets
                            // g_sceneCenterGo and the TPS camera is switched off with a fixed
                            // fallback parameter set.
                            _curStage.InputCtr.SetCameraTarget(g_sceneCenterGo.transform);

                            _curStage.UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, .3f, .4f);
                        }
                        else
                        {
                            // Following the example above, when the boss is the only hero found,
                            // _bossHero is cleared. The camera then sits on the boss and follows
                            // the scene centre instead of facing itself.
                            if (_myHero == _bossHero)
                            {
                                _bossHero = null;
                            }

                            var _actor = _myHero.ActorInfo.Actor;
                            // Making the hero InputCtr.MainPlayer here ties input to that actor
                            // even though the joystick is disabled until the battle begins.
                            _curStage.InputCtr.MainPlayer = _actor;

                            // Without a boss the TPS follow target is the scene centre. With a
                            // boss it is the boss actor's transform, so the view is set around the
                            // line between the hero and the boss.
                            if (_bossHero == null)
                            {
                                _curStage.InputCtr.SetCameraTarget(_actor.transform);
                                _curStage.InputCtr.SetTpsCameraFollowTarget(g_sceneCenterGo.transform);

                                // The up-down angle and distance come from the general config keys
                                // TpsRotateUpDownAngle and TpsDistance. Scene centre, radius and
                                // local Y/Z factors come from r_cfg.
                                _curStage.UseTpsCamera(
                                    true,
                                    RefGeneral.GetFloatValue("TpsRotateUpDownAngle"),
                                    RefGeneral.GetFloatValue("TpsDistance"),
                                    r_cfg.tpsSceneCenterPosX,
                                    r_cfg.tpsSceneCenterPosZ,
                                    r_cfg.tpsSceneR,
                                    r_cfg.tpsFactorLocalY,
                                    r_cfg.tpsFactorLocalZ
                                    );
                            }
                            else
                            {
                                _curStage.InputCtr.SetCameraTarget(_actor.transform);
                                _curStage.InputCtr.SetTpsCameraFollowTarget(_bossHero.ActorInfo.Actor.transform);

                                _curStage.UseTpsCamera(
                                    true,
                                    RefGeneral.GetFloatValue("TpsRotateUpDownAngle"),
                                    RefGeneral.GetFloatValue("TpsDistance"),
                                    r_cfg.tpsSceneCenterPosX,
                                    r_cfg.tpsSceneCenterPosZ,
                                    r_cfg.tpsSceneR,
                                    r_cfg.tpsFactorLocalY,
                                    r_cfg.tpsFactorLocalZ
                                    );
                            }
                        }
                    }
                    else
                    {
                        // In guild war without the TPS camera, a spectator with no own hero is
                        // aimed at a fixed default point for its group instead of at any hero.
                        if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
                        {
                            if(i_myGroupId == 1 )
                            {
                                // The anchor GameObject is created lazily and kept in a field, so
                                // later stages reuse it. Unity's equality treats a destroyed
                                // object as null, so a destroyed anchor is created again at
                                // v_redGroupDefaultCameraPos.
                                if(g_redGroupDefaultCameraPos == null)
                                {
                                    g_redGroupDefaultCameraPos = new GameObject();
                                    g_redGroupDefaultCameraPos.name = "redGroupDefaultCameraPos";
                                    g_redGroupDefaultCameraPos.transform.position = v_redGroupDefaultCameraPos;
                                }
                                
                                _curStage.InputCtr.SetCameraTarget(g_redGroupDefaultCameraPos.transform);

                                // Apply is called after the target is set so that the
                                // destCameraRotSide chosen earlier for this group takes effect
                                // together with the new target.
                                OrbitFollowCameraCtrl.Instance.Apply();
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

                                OrbitFollowCameraCtrl.Instance.Apply();
                            }
                        }
                        else
                        {
                            // Outside guild war the non-TPS camera also falls back to the scene
                            // centre. Whether or not a hero exists, the TPS camera is switched off
                            // with the same fallback parameters.
                            if (_myHero == null)
                            {
                                _curStage.InputCtr.SetCameraTarget(g_sceneCenterGo.transform);

                                _curStage.UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, .3f, .4f);
                            }
                            else
                            {                            
                                var _actor = _myHero.ActorInfo.Actor;
                                _curStage.InputCtr.MainPlayer = _actor;

                                _curStage.InputCtr.SetCameraTarget(_actor.transform);
                                _curStage.UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, .3f, .4f);
                            }
                        }
                    }
                }
                else
                {
#region //使用‘BattlefieldMgr.OnLoadFinish’代码创建英雄的方式

                    // With own heroes alive, PlayerMgr is cleared and its LeaderHero reset first.
                    // The loop below can then rebuild LeaderHero from the battle's current leader
                    // instead of keeping data from a previous fight.
                    Singleton<PlayerMgr>.Instance.Clear();

                    Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero = null;
                    PlayerInfo _playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
                    if (_playerInfo == null)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，‘IsStage_DungeonReady==true’时‘playerInfo == nul’"
                            );
                        return;
                    }

                    #region 找到leader和boss

                    // Unlike the spectator loop, this loop does not break. In boss dungeons the
                    // last Boss visited wins, and in every dungeon the last hero that is both main
                    // player and leader becomes _myHero.
                    NetHero _myHero = null;
                    NetHero _bossHero = null;
                    foreach (var item in d_allAliveHerosOnField)
                    {
                        var _nh = item.Value;
                        if (_nh == null)
                        {
                            continue;
                        }
                        //召唤物
                        if (_nh.IsSummon)
                        {
                            continue;
                        }

                        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade
                            || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.WorldBoss
                            )
                        {
                            if (_nh.ActorInfo.ActorType == EActorType.Boss)
                            {
                                _bossHero = _nh;
                            }

                            if (_nh.IsMainPlayer && _nh.IsLeader)
                            {
                                _myHero = _nh;
                            }
                        }
                        else
                        {
                            if (_nh.IsMainPlayer && _nh.IsLeader)
                            {
                                _myHero = _nh;
                            }
                        }

                        // LeaderHero is replaced with a fresh TeamMateInfo built from the leader's
                        // actor info. This happens for every matching hero, so the last match in
                        // enumeration order is the one kept.
                        if (_nh.IsMainPlayer && _nh.IsLeader)
                        {
                            _playerInfo.LeaderHero = new TeamMateInfo(_nh.ActorInfo);
                        }
                    }

                    #endregion

                    // The camera choice repeats the spectator case, except _myHero can only be the
                    // local main-player leader. If that leader is dead, _myHero is null and the
                    // view falls back to the scene centre.
                    if (r_cfg.useTpsCamera)
                    {
                        //没有可控制的角色
                        if (_myHero == null)
                        {
                            _curStage.InputCtr.SetCameraTarget(g_sceneCenterGo.transform);

                            _curStage.UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, .3f, .4f);
                        }
                        else
                        {
                            if (_myHero == _bossHero)
                            {
                                _bossHero = null;
                            }

                            var _actor = _myHero.ActorInfo.Actor;
                            _curStage.InputCtr.MainPlayer = _actor;

                            if (_bossHero == null)
                            {
                                _curStage.InputCtr.SetCameraTarget(_actor.transform);
                                _curStage.InputCtr.SetTpsCameraFollowTarget(g_sceneCenterGo.transform);

                                _curStage.UseTpsCamera(
                                    true,
                                    RefGeneral.GetFloatValue("TpsRotateUpDownAngle"),
                                    RefGeneral.GetFloatValue("TpsDistance"),
                                    r_cfg.tpsSceneCenterPosX,
                                    r_cfg.tpsSceneCenterPosZ,
                                    r_cfg.tpsSceneR,
                                    r_cfg.tpsFactorLocalY,
                                    r_cfg.tpsFactorLocalZ
                                    );
                            }
                            else
                            {
                                _curStage.InputCtr.SetCameraTarget(_actor.transform);
                                _curStage.InputCtr.SetTpsCameraFollowTarget(_bossHero.ActorInfo.Actor.transform);

                                _curStage.UseTpsCamera(
                                    true,
                                    RefGeneral.GetFloatValue("TpsRotateUpDownAngle"),
                                    RefGeneral.GetFloatValue("TpsDistance"),
                                    r_cfg.tpsSceneCenterPosX,
                                    r_cfg.tpsSceneCenterPosZ,
                                    r_cfg.tpsSceneR,
                                    r_cfg.tpsFactorLocalY,
                                    r_cfg.tpsFactorLocalZ
                                    );
                            }
                        }
                    }
                    else
                    {
                        if (_myHero == null)
                        {
                            _curStage.InputCtr.SetCameraTarget(g_sceneCenterGo.transform);

                            _curStage.UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, .3f, .4f);
                        }
                        else
                        {
                            var _actor = _myHero.ActorInfo.Actor;
                            _curStage.InputCtr.MainPlayer = _actor;

                            _curStage.InputCtr.SetCameraTarget(_actor.transform);
                            _curStage.UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, .3f, .4f);
                        }
                    }

#endregion
                }

                #endregion

                // The joystick stays disabled through the waiting period. It is enabled again only
                // when the battle begins with a living leader.
                _curStage._JoyStick.Disable();

                b_setReadyStageInit = true;
            }

            #endregion

            //节点1：等客户端填充resource、给客户端发送‘HeroCreate’协议和客户端加载资源
            if (this.i_readyTime <= 0)
            {
                // A ready time of zero or less means no start time has been set yet. The method
                // waits here and returns until one is assigned.
                return;
            }

            //节点2：等到预设的时间
            if(LocalTimeMs < this.i_readyTime)
            {
                // The battle starts on the first call where LocalTimeMs has reached i_readyTime.
                // Example: with i_readyTime 5000, a call at 4990 returns, and a call at 5010
                // continues.
                return;
            }

            //公会战
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
            {
                //等待收到‘GuildWarUpdateAllPlayerNotify’
                if (!b_gvgUpdateAllPlayerNotify)
                {
                    // Both guild-war flags must be true before the battle begins. Each missing
                    // flag logs once per call and returns, so the wait can last several frames.
                    CatDebugger.Log("等待工会战更新玩家信息协议");
                    return;
                }

                //进入第一阶段之前等待‘GuildWarSituationChangeNotify’
                if (!b_gvgUpdateInfoNotify)
                {
                    CatDebugger.Log("等待工会战更新占领信息协议");
                    return;
                }
            }

            #region 设置NetBattleMgr的leader控制英雄

            // GameBegin is called on every non-null hero, summons included, before any window is
            // opened. As in the earlier loops, the last Boss and the last main-player leader in
            // enumeration order are the ones kept.
            NetHero _nhLeader = null;
            NetHero _nhBoss = null;
            foreach (var item in d_allAliveHerosOnField)
            {
                var _nh = item.Value;
                if (_nh == null)
                {
                    continue;
                }
                _nh.GameBegin();

                if (_nh.ActorInfo.ActorType == EActorType.Boss)
                {
                    _nhBoss = _nh;
                }

                if (_nh.IsMainPlayer && _nh.IsLeader)
                {
                    _nhLeader = _nh;
                }
            }

            #endregion

            #region 检测leader控制英雄对象，设置摇杆控制的英雄

            // Without a living local leader the joystick stays disabled from the setup above and
            // no finger handlers are attached, so a spectator or a side whose leader is dead gets
            // no movement input.
            if (_nhLeader != null)
            {
                var _curStage = this.CurStage();
                if (_curStage == null)
                {
                    CatDebugger.LogError(
                        "NetBattleMgr.DoFrameUpdate()，‘IsStage_DungeonReady==true’时‘stage==null’"
                        );
                    return;
                }

                // MainPlayer is set again to the leader's actor so the joystick enabled next
                // drives that hero, whatever the camera setup chose earlier.
                _curStage.InputCtr.MainPlayer = _nhLeader.ActorInfo.Actor;
                _curStage._JoyStick.Enable();

                // The finger touch and lift handlers are added here on the battle start, after the
                // joystick is enabled.
                _curStage._JoyStick.FingerTouchedEvent += OnFingerTouched;
                _curStage._JoyStick.FingerLiftedEvent += OnFingerLifted;

                #region 定位光跟随英雄

                //声光、地图传送门
                if (SingletonMonoBehaviour<MechLightManager>.IsValid())
                {
                    // The light manager is updated only when its singleton instance is valid. Its
                    // centerPoint is set to the leader's transform so the lights follow that hero.
                    SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = _nhLeader.ActorInfo.Actor.transform;
                }

                #endregion

                if (!r_cfg.useTpsCamera)
                {
                    // The hero-entrance message is sent only when the TPS camera is not used.
                    MsgSender.SendMsg(SendType.HeroComeOnTheStage, new object[] { _nhLeader.ActorInfo });
                }
            }

            #endregion

            #region BattleWin

            #region 销毁非本战斗场景的战斗窗口

            // Battle windows belonging to other scene environments are destroyed before the
            // dungeon-specific window is opened below.
            Singleton<UIWindowController>.Instance.DestroyOtherSeceneWin(WindowEnvironment.Dungeon);

            #endregion

            #region 决斗

            // Duelist builds a battle window showing three slots for each side, the two players'
            // scores and names, and the captain's slot.
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Duelist)
            {
                NetPlayerInfo _myNpi = null;
                NetPlayerInfo _enemyNpi = null;

                //寻找玩家的player
                if (!this.MyNetPlayers(out _myNpi))
                {
                    CatDebugger.LogError(string.Empty);
                }

                //寻找敌人的player
                var _enemyNpis = this.EnemyNetPlayers();
                // Only the first enemy player record is used; any further enemy players are
                // ignored.
                if (_enemyNpis.Count > 0)
                {
                    _enemyNpi = _enemyNpis[0];
                }
                else
                {
                    CatDebugger.LogError(string.Empty);
                }

                //寻找主角
                Int32 _captainOsPos = 0;
                Actor _myHero01 = null;
                Actor _myHero02 = null;
                Actor _myHero03 = null;

                NetHeroBaseData _deadHero01 = null;
                NetHeroBaseData _deadHero02 = null;
                NetHeroBaseData _deadHero03 = null;

                Int32 _mvpPos = 0;						//MVP的位置

                Actor _enemyHero01 = null;
                Actor _enemyHero02 = null;
                Actor _enemyHero03 = null;

                // The first three living own heroes fill slots 1 to 3 in list order. _captainOsPos
                // becomes the 1-based slot of a living leader, or stays 0 if no leader is among
                // the first three. Example: a list of [A, B(leader)] gives slots A, B, empty and
                // captain position 2.
                if (this.l_myAliveHerosOnField.Count > 0)
                {
                    var _nh = this.l_myAliveHerosOnField[0];
                    _myHero01 = _nh.ActorInfo.Actor;

                    if (_nh.IsLeader)
                    {
                        _captainOsPos = 1;
                    }
                }

                if (this.l_myAliveHerosOnField.Count > 1)
                {
                    var _nh = this.l_myAliveHerosOnField[1];
                    _myHero02 = _nh.ActorInfo.Actor;

                    if (_nh.IsLeader)
                    {
                        _captainOsPos = 2;
                    }
                }

                if (this.l_myAliveHerosOnField.Count > 2)
                {
                    var _nh = this.l_myAliveHerosOnField[2];
                    _myHero03 = _nh.ActorInfo.Actor;

                    if (_nh.IsLeader)
                    {
                        _captainOsPos = 3;
                    }
                }

                // Dead heroes fill the slots that have no living actor. Null entries and entries
                // whose id matches a living slot are logged and skipped.
                for (int i = 0; i < l_myDeadHerosOnField.Count; ++i)
                {
                    var _d = l_myDeadHerosOnField[i];
                    if (_d == null)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置DuelistBattleWin时 l_myDeadHerosOnField[i] == null"
                            );
                        continue;
                    }

                    if (_myHero01 != null && _myHero01.InstId == _d.HeroInstId)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置DuelistBattleWin时 myHero01 != null && myHero01.InstId == deadHeroBaseData.HeroInstId"
                            );
                        continue;
                    }

                    if (_myHero02 != null && _myHero02.InstId == _d.HeroInstId)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置DuelistBattleWin时 myHero02 != null && myHero02.InstId == deadHeroBaseData.HeroInstId"
                            );
                        continue;
                    }

                    if (_myHero03 != null && _myHero03.InstId == _d.HeroInstId)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置DuelistBattleWin时 myHero03 != null && myHero03.InstId == deadHeroBaseData.HeroInstId"
                            );
                        continue;
                    }

                    // Each dead hero takes the first slot, in order, that has no living actor and
                    // no dead entry yet. A dead leader that finds a slot's dead entry already
                    // taken sets the captain position to that slot and moves on. Example: with
                    // only slot 1 alive, dead A goes to slot 2, then dead B goes to slot 3,
                    // setting captain to 2 first if B is a leader.
                    if (_myHero01 == null)
                    {
                        if (_deadHero01 == null)
                        {
                            _deadHero01 = _d;
                            continue;
                        }
                        else
                        {
                            if (_d.IsLeader)
                            {
                                _captainOsPos = 1;
                            }
                        }
                    }

                    if (_myHero02 == null)
                    {
                        if (_deadHero02 == null)
                        {
                            _deadHero02 = _d;
                            continue;
                        }
                        else
                        {
                            if (_d.IsLeader)
                            {
                                _captainOsPos = 2;
                            }
                        }
                    }

                    if (_myHero03 == null)
                    {
                        if (_deadHero03 == null)
                        {
                            _deadHero03 = _d;
                            continue;
                        }
                        else
                        {
                            if (_d.IsLeader)
                            {
                                _captainOsPos = 3;
                            }
                        }
                    }
                }

                // Enemy slots take the first three non-null heroes from any other group, in the
                // dictionary's enumeration order. Summons are not filtered here, and further
                // enemies beyond three are ignored.
                foreach (var item in d_allAliveHerosOnField)
                {
                    var _nh = item.Value;
                    if (_nh == null)
                    {
                        continue;
                    }

                    if (_nh.GroupId == this.i_myGroupId)
                    {
                        continue;
                    }

                    if (_enemyHero01 == null)
                    {
                        _enemyHero01 = _nh.ActorInfo.Actor;
                        continue;
                    }

                    if (_enemyHero02 == null)
                    {
                        _enemyHero02 = _nh.ActorInfo.Actor;
                        continue;
                    }

                    if (_enemyHero03 == null)
                    {
                        _enemyHero03 = _nh.ActorInfo.Actor;
                        continue;
                    }
                }

                // BattleWinMgr is initialised before the business object is built.
                Singleton<BattleWinMgr>.Instance.Init();

                // Enemy dead data and the MVP position are passed as null and 0. The four event
                // fields are passed by ref, which lets the constructor assign to them, for example
                // to attach its own handlers to this manager's fields. DoSwitchLeaderHero is
                // handed over as the leader-switch callback.
                DuelistBattleBiz _biz = new DuelistBattleBiz(
                    this.i_dungeonFinTickCount,
                    _myNpi != null ? _myNpi.Score.Value : 0, _myNpi != null ? _myNpi.Name : null,
                    _enemyNpi != null ? _enemyNpi.Score.Value : 0, _enemyNpi != null ? _enemyNpi.Name : null,
                    _myHero01, _deadHero01,
                    _myHero02, _deadHero02,
                    _myHero03, _deadHero03,
                    _captainOsPos,
                    _enemyHero01, null,
                    _enemyHero02, null,
                    _enemyHero03, null, _mvpPos,
                    ref OnHeroOnFieldDeadAction,
                    ref OnHeroOnFieldDeformateAction,
                    ref OnHeroOnFieldResuscitateAction,
                    ref OnMyHeroOnFieldSwitchLeaderAction,
                    this.DoSwitchLeaderHero
                    );

                // An already open window of this name is closed first, then opened again with the
                // new business object.
                if (Singleton<UIWindowController>.Instance.IsWindowOpened("DuelistBattleWin"))
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("DuelistBattleWin", true);
                }

                Singleton<UIWindowController>.Instance.OpenWindow("DuelistBattleWin", _biz);
            }

            #endregion

            #region 死亡真实边境

            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
            {
                if (Singleton<UIWindowController>.Instance.IsWindowOpened("BossInvadeBattleWin"))
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeBattleWin", true);
                }

                // Own slots, dead-hero filling and captain position follow exactly the same rules
                // as the duelist branch above.
                Int32 _captainOsPos = 0;

                Actor _myHero01 = null;
                Actor _myHero02 = null;
                Actor _myHero03 = null;

                NetHeroBaseData _deadHero01 = null;
                NetHeroBaseData _deadHero02 = null;
                NetHeroBaseData _deadHero03 = null;

                Actor _enemyBoss = null;

                if (this.l_myAliveHerosOnField.Count > 0)
                {
                    var _nh = this.l_myAliveHerosOnField[0];
                    _myHero01 = _nh.ActorInfo.Actor;

                    if (_nh.IsLeader)
                    {
                        _captainOsPos = 1;
                    }
                }

                if (this.l_myAliveHerosOnField.Count > 1)
                {
                    var _nh = this.l_myAliveHerosOnField[1];
                    _myHero02 = _nh.ActorInfo.Actor;

                    if (_nh.IsLeader)
                    {
                        _captainOsPos = 2;
                    }
                }

                if (this.l_myAliveHerosOnField.Count > 2)
                {
                    var _nh = this.l_myAliveHerosOnField[2];
                    _myHero03 = _nh.ActorInfo.Actor;

                    if (_nh.IsLeader)
                    {
                        _captainOsPos = 3;
                    }
                }

                for (int i = 0; i < l_myDeadHerosOnField.Count; ++i)
                {
                    var _d = l_myDeadHerosOnField[i];
                    if (_d == null)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置BossInvadeBattleWin时 l_myDeadHerosOnField[i] == null"
                            );
                        continue;
                    }

                    if (_myHero01 != null && _myHero01.InstId == _d.HeroInstId)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置BossInvadeBattleWin时 myHero01 != null && myHero01.InstId == deadHeroBaseData.HeroInstId"
                            );
                        continue;
                    }

                    if (_myHero02 != null && _myHero02.InstId == _d.HeroInstId)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置BossInvadeBattleWin时 myHero02 != null && myHero02.InstId == deadHeroBaseData.HeroInstId"
                            );
                        continue;
                    }

                    if (_myHero03 != null && _myHero03.InstId == _d.HeroInstId)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置BossInvadeBattleWin时 myHero03 != null && myHero03.InstId == deadHeroBaseData.HeroInstId"
                            );
                        continue;
                    }

                    if (_myHero01 == null)
                    {
                        if (_deadHero01 == null)
                        {
                            _deadHero01 = _d;
                            continue;
                        }
                        else
                        {
                            if (_d.IsLeader)
                            {
                                _captainOsPos = 1;
                            }
                        }
                    }

                    if (_myHero02 == null)
                    {
                        if (_deadHero02 == null)
                        {
                            _deadHero02 = _d;
                            continue;
                        }
                        else
                        {
                            if (_d.IsLeader)
                            {
                                _captainOsPos = 2;
                            }
                        }
                    }

                    if (_myHero03 == null)
                    {
                        if (_deadHero03 == null)
                        {
                            _deadHero03 = _d;
                            continue;
                        }
                        else
                        {
                            if (_d.IsLeader)
                            {
                                _captainOsPos = 3;
                            }
                        }
                    }
                }

                // The boss is the last Boss actor found among other groups' heroes. Without one,
                // _enemyBoss stays null and the window still opens.
                foreach (var item in d_allAliveHerosOnField)
                {
                    var _nh = item.Value;
                    if (_nh == null)
                    {
                        continue;
                    }

                    if (_nh.GroupId == this.i_myGroupId)
                    {
                        continue;
                    }

                    if (_nh.ActorInfo.ActorType == EActorType.Boss)
                    {
                        _enemyBoss = _nh.ActorInfo.Actor;
                    }
                }

                Singleton<BattleWinMgr>.Instance.Init();

                BossInvadeBattleBiz _biz = new BossInvadeBattleBiz(
                    this.i_dungeonFinTickCount,
                    _enemyBoss, null,
                    _myHero01, _deadHero01,
                    _myHero02, _deadHero02,
                    _myHero03, _deadHero03,
                    _captainOsPos,
                    ref this.OnHeroOnFieldDeadAction,
                    ref this.OnHeroOnFieldDeformateAction,
                    ref this.OnHeroOnFieldResuscitateAction,
                    ref this.OnMyHeroOnFieldSwitchLeaderAction,
                    this.DoSwitchLeaderHero
                    );

                // The code fetches the window right after this synchronous open and treats a
                // missing window as an error. A null window returns before the stage is advanced.
                Singleton<UIWindowController>.Instance.OpenWindowSync("BossInvadeBattleWin", _biz);

                var _battleWin = Singleton<UIWindowController>.Instance.GetWindow<BossInvadeBattleWin>("BossInvadeBattleWin");
                if (_battleWin == null)
                {
                    CatDebugger.LogError("NetBattleMgr.DoFrameUpdate()，‘battleWin != null’");
                    return;
                }

                // The window's controls are hidden when the local side has no living hero on the
                // field, and shown otherwise.
                if (this.l_myAliveHerosOnField.Count <= 0)
                {
                    _battleWin.NetHideControl(true);
                }
                else
                {
                    _battleWin.NetHideControl(false);
                }

                //边境boss出场战斗提示音
                if (_nhBoss != null && !b_bossAppear)
                {
                    // b_bossAppear makes the boss-appear message fire only once while the flag
                    // stays set, even if this branch runs again.
                    b_bossAppear = true;
                    MsgSender.SendMsg(SendType.BossAppear, new object[] { _nhBoss.ActorInfo });
                }
            }

            #endregion

            #region 世界大战

            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GlobalDungeon)
            {
                if (Singleton<UIWindowController>.Instance.IsWindowOpened("WorldWarBattleWin"))
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("WorldWarBattleWin", true);
                }

                // The world-war window shows one active hero, as a live actor or as dead data,
                // plus up to two off-field reserve heroes.
                Actor _main = null;
                NetHeroBaseData _dead = null;
                NetHeroBaseData _alive01 = null;
                NetHeroBaseData _alive02 = null;

                // Without a living leader, exactly one dead own hero is expected to take its
                // place. Zero or several dead heroes are logged and leave _dead null.
                if (_nhLeader == null)
                {
                    if (l_myDeadHerosOnField.Count == 1)
                    {
                        _dead = l_myDeadHerosOnField[0];
                    }
                    else
                    {
                        CatDebugger.LogError(string.Format(
                            "NetBattleMgr.DoFrameUpdate()，‘mainHero == null’ 并且 ‘l_myDeadHerosOnField.Count = {0}’",
                            l_myDeadHerosOnField.Count
                            ));
                    }
                }
                else
                {
                    // With a living leader, any dead own hero is unexpected and only logged. _dead
                    // stays null and the leader's actor becomes _main.
                    _main = _nhLeader.ActorInfo.Actor;

                    if (l_myDeadHerosOnField.Count > 0)
                    {
                        CatDebugger.LogError(string.Format(
                            "NetBattleMgr.DoFrameUpdate()，‘mainHero != null’ 并且 ‘l_myDeadHerosOnField.Count = {0}’",
                            l_myDeadHerosOnField.Count
                            ));
                    }
                }

                // The first two off-field heroes fill the reserve slots in list order. Any further
                // ones are skipped because both slots are already set.
                for (int i = 0; i < l_myAliveHerosOffField.Count; ++i)
                {
                    if (_alive01 == null)
                    {
                        _alive01 = l_myAliveHerosOffField[i];
                        continue;
                    }

                    if (_alive02 == null)
                    {
                        _alive02 = l_myAliveHerosOffField[i];
                        continue;
                    }
                }

                Singleton<BattleWinMgr>.Instance.Init();
                // This window receives DoSwitchHero, not the leader-switch callback, and gets no
                // leader-switch event.
                Singleton<UIWindowController>.Instance.OpenWindowSync(
                    "WorldWarBattleWin", 
                    new WorldWarBattleBiz(
                        _main, _dead, _alive01, _alive02, 
                        ref this.OnHeroOnFieldDeadAction,
                        ref this.OnHeroOnFieldDeformateAction,
                        ref this.OnHeroOnFieldResuscitateAction,
                        DoSwitchHero
                        )
                    );
            }

            #endregion

            #region 公会战

            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
            {
                if (Singleton<UIWindowController>.Instance.IsWindowOpened("GuildWar5V5BattleWin"))
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("GuildWar5V5BattleWin", true);
                }

                #region HUD赋值

                // These defaults stay in place when the local player's info or hero is missing:
                // player id -1, null name, and 1 for rank, hero level, stars and power.
                Int32 _myselfReliveSecLeft = 0;
                Int32 _myselfPlayerId = -1;
                String _myselfName = null;
                Int32 _myselfLevel = 0;
                Int32 _myselfRank = 1;
                Int32 _myselfHeroLevel = 1;
                Int32 _myselfStars = 1;
                Int32 _myselfPower = 1;

                NetGvGPlayerInfo _myselfPi = null;
                Actor _main = null;
                NetHeroBaseData _dead = null;
                NetHeroBaseData _alive01 = null;
                NetHeroBaseData _alive02 = null;

                // The local player's relive countdown, id, name and level come from the guild-war
                // player table keyed by b_fsPlayerId.
                if (!this.d_allNetGvGPlayerInfos.TryGetValue(b_fsPlayerId, out _myselfPi))
                {
                    CatDebugger.LogError(
                        "NetBattleMgr.DoFrameUpdate()，‘d_allNetGvGPlayerInfos.TryGetValue(b_fsPlayerId, myPi) == false’"
                        );
                }
                else
                {
                    _myselfReliveSecLeft = _myselfPi.ReliveSecLeft;
                    _myselfPlayerId = _myselfPi.PlayerId;
                    _myselfName = _myselfPi.Name;
                    _myselfLevel = _myselfPi.Level;
                }

                // The hero stats shown for the local player come from whichever hero is active. A
                // lone dead hero is used when there is no living leader, otherwise the living
                // leader; the same one-dead-hero rule as world war applies.
                if (_nhLeader == null)
                {
                    if (l_myDeadHerosOnField.Count == 1)
                    {
                        _dead = l_myDeadHerosOnField[0];

                        _myselfRank = _dead.Rank;
                        _myselfHeroLevel = _dead.Level;
                        _myselfStars = _dead.Stars;
                        _myselfPower = _dead.Power;
                    }
                    else
                    {
                        CatDebugger.LogError(string.Format(
                            "NetBattleMgr.DoFrameUpdate()，‘mainHero == null’ 并且 ‘l_myDeadHerosOnField.Count = {0}’",
                            l_myDeadHerosOnField.Count
                            ));
                    }
                }
                else
                {
                    _main = _nhLeader.ActorInfo.Actor;

                    _myselfRank = _nhLeader.Rank;
                    _myselfHeroLevel = _nhLeader.Level;
                    _myselfStars = _nhLeader.Stars;
                    _myselfPower = _nhLeader.Power;

                    if (l_myDeadHerosOnField.Count > 0)
                    {
                        CatDebugger.LogError(string.Format(
                            "NetBattleMgr.DoFrameUpdate()，‘mainHero != null’ 并且 ‘l_myDeadHerosOnField.Count = {0}’",
                            l_myDeadHerosOnField.Count
                            ));
                    }
                }

                for (int i = 0; i < l_myAliveHerosOffField.Count; ++i)
                {
                    if (_alive01 == null)
                    {
                        _alive01 = l_myAliveHerosOffField[i];
                        continue;
                    }

                    if (_alive02 == null)
                    {
                        _alive02 = l_myAliveHerosOffField[i];
                        continue;
                    }
                }

                // Teammate slots start as id -1, empty name and level 0, and keep these values
                // when fewer than four teammates are found.
                Int32 _teammate01 = -1;
                Int32 _teammate02 = -1;
                Int32 _teammate03 = -1;
                Int32 _teammate04 = -1;
                String _teammateName01 = string.Empty;
                String _teammateName02 = string.Empty;
                String _teammateName03 = string.Empty;
                String _teammateName04 = string.Empty;
                Int32 _teammateLevel01 = 0;
                Int32 _teammateLevel02 = 0;
                Int32 _teammateLevel03 = 0;
                Int32 _teammateLevel04 = 0;

                NetGvGPlayerInfo _pi01 = null;
                NetGvGPlayerInfo _pi02 = null;
                NetGvGPlayerInfo _pi03 = null;
                NetGvGPlayerInfo _pi04 = null;
                Actor _hero01 = null;
                Actor _hero02 = null;
                Actor _hero03 = null;
                Actor _hero04 = null;
                NetHeroBaseData _heroBase01 = null;
                NetHeroBaseData _heroBase02 = null;
                NetHeroBaseData _heroBase03 = null;
                NetHeroBaseData _heroBase04 = null;

                // Up to four players of the local group, other than the local player, fill the
                // teammate slots in the table's enumeration order. A fifth or later teammate is
                // ignored.
                foreach (var _pi in d_allNetGvGPlayerInfos.Values)
                {
                    if (_pi == null)
                    {
                        continue;
                    }

                    if (_pi.Group != i_myGroupId)
                    {
                        continue;
                    }
                    if (_pi.PlayerId == b_fsPlayerId)
                    {
                        continue;
                    }

                    if (_pi01 == null)
                    {
                        _pi01 = _pi;
                        _teammate01 = _pi.PlayerId;
                        _teammateName01 = _pi.Name;
                        _teammateLevel01 = _pi.Level;
                        continue;
                    }

                    if (_pi02 == null)
                    {
                        _pi02 = _pi;
                        _teammate02 = _pi.PlayerId;
                        _teammateName02 = _pi.Name;
                        _teammateLevel02 = _pi.Level;
                        continue;
                    }

                    if (_pi03 == null)
                    {
                        _pi03 = _pi;
                        _teammate03 = _pi.PlayerId;
                        _teammateName03 = _pi.Name;
                        _teammateLevel03 = _pi.Level;
                        continue;
                    }

                    if (_pi04 == null)
                    {
                        _pi04 = _pi;
                        _teammate04 = _pi.PlayerId;
                        _teammateName04 = _pi.Name;
                        _teammateLevel04 = _pi.Level;
                        continue;
                    }
                }

                // For each teammate the hero is looked up alive on the field first, and then in
                // the other-dead table. Exactly one of actor or base data is set for a found hero;
                // if neither table has it, both stay null and an error is logged.
                NetHero _tmpNh = null;
                if (_pi01 != null)
                {
                    if (!this.d_allAliveHerosOnField.TryGetValue(_pi01.HeroInstId, out _tmpNh))
                    {
                        if (!this.d_otherDeadHerosOnField.TryGetValue(_pi01.HeroInstId, out _heroBase01))
                        {
                            CatDebugger.LogError("NetBattleMgr.DoFrameUpdate()，找不到 ‘teammatePi01’ 的英雄数据");
                        }
                    }
                    else
                    {
                        _hero01 = _tmpNh.ActorInfo.Actor;
                    }
                }

                if (_pi02 != null)
                {
                    if (!this.d_allAliveHerosOnField.TryGetValue(_pi02.HeroInstId, out _tmpNh))
                    {
                        if (!this.d_otherDeadHerosOnField.TryGetValue(_pi02.HeroInstId, out _heroBase02))
                        {
                            CatDebugger.LogError("NetBattleMgr.DoFrameUpdate()，找不到 ‘teammatePi02’ 的英雄数据");
                        }
                    }
                    else
                    {
                        _hero02 = _tmpNh.ActorInfo.Actor;
                    }
                }

                if (_pi03 != null)
                {
                    if (!this.d_allAliveHerosOnField.TryGetValue(_pi03.HeroInstId, out _tmpNh))
                    {
                        if (!this.d_otherDeadHerosOnField.TryGetValue(_pi03.HeroInstId, out _heroBase03))
                        {
                            CatDebugger.LogError("NetBattleMgr.DoFrameUpdate()，找不到 ‘teammatePi03’ 的英雄数据");
                        }
                    }
                    else
                    {
                        _hero03 = _tmpNh.ActorInfo.Actor;
                    }
                }

                if (_pi04 != null)
                {
                    if (!this.d_allAliveHerosOnField.TryGetValue(_pi04.HeroInstId, out _tmpNh))
                    {
                        if (!this.d_otherDeadHerosOnField.TryGetValue(_pi04.HeroInstId, out _heroBase04))
                        {
                            CatDebugger.LogError("NetBattleMgr.DoFrameUpdate()，找不到 ‘teammatePi04’ 的英雄数据");
                        }
                    }
                    else
                    {
                        _hero04 = _tmpNh.ActorInfo.Actor;
                    }
                }

                #endregion

                #region 其他变量赋值

                // These locals mirror the initial guild-war score and capture-point state. The
                // camp codes follow the comments beside them.
                Int32 _blue_score = 0;		        //蓝方阵营积分
                Int32 _red_score = 0;			    //红方阵营积分
                Int32 _owner_camp = 0;				//坐标的拥有者(0:无拥有者 1:红色阵营 2:蓝色阵营)
                Int32 _switching_camp = 0;			//切换坐标阵营(0:无切换阵营 1:切换到红方 2:切换到蓝方)
                Int32 _switching_step = 0;			//坐标点步骤(切换时当前步骤)
                Int32 _switching_step_max = 0;		//坐标点步骤(切换时最大步骤)
                Int32 _overtime = 0;				//坐标点倒计时(切换时系数倒计时)
                Int32 _overtime_max = 0;			//坐标点倒计时(切换时系数)

                #endregion

                // Group 1 copies both scores straight across; any other group swaps them. With the
                // camp numbering above (1 red, 2 blue), a group-2 player thus gets its own side's
                // score in the red slot.
                if (i_myGroupId != 1)
                {
                    _red_score = f_gvgScoreInitInfo._blue_score;
                    _blue_score = f_gvgScoreInitInfo._red_score;

                }
                else
                {
                    _red_score = f_gvgScoreInitInfo._red_score;
                    _blue_score = f_gvgScoreInitInfo._blue_score;
                }

                // The business object below reads these camp and switching fields straight from
                // f_gvgScoreInitInfo. Only the two scores reach it through the possibly swapped
                // locals.
                _owner_camp = f_gvgScoreInitInfo._owner_camp;				//所属阵营（0：无，1：红，2：蓝）
                _switching_camp = f_gvgScoreInitInfo._switching_camp;		//切换阵营（0：无，1：切换到红方 2：切换到蓝方）
                _switching_step = f_gvgScoreInitInfo._switching_step;		//切换坐标点步骤（切换时当前步骤）
                _switching_step_max = f_gvgScoreInitInfo._switching_step_max;//切换坐标点步骤（切换时最大步骤）
                _overtime = f_gvgScoreInitInfo._overtime;					//切换坐标点系数（切换实际倒计时）
                _overtime_max = f_gvgScoreInitInfo._overtime_max;			//切换坐标点倒计时（切换时系数）

                Singleton<BattleWinMgr>.Instance.Init();

                // Besides the hero event fields, the guild-war business object also receives by
                // ref the online, offline, hero-switch, score, owner, camp-switch, overtime, kill
                // and fight-begin events, so it can attach to all of them on construction.
                GuildWar5V5BattleBiz _biz = new GuildWar5V5BattleBiz(
                    this.b_guildWarBegin,
                    this.g_sceneCenterGo,
                    _myselfReliveSecLeft,
                    this.i_myGroupId,
                    _red_score,
                    _blue_score,
                    f_gvgScoreInitInfo._owner_camp,
                    f_gvgScoreInitInfo._switching_camp,
                    f_gvgScoreInitInfo._switching_step,
                    f_gvgScoreInitInfo._switching_step_max,
                    f_gvgScoreInitInfo._overtime,
                    f_gvgScoreInitInfo._overtime_max,
                    _myselfPlayerId,
                    _myselfName,
                    _myselfLevel,
                    _myselfRank,
                    _myselfHeroLevel,
                    _myselfStars,
                    _myselfPower,
                    _teammate01,
                    _teammateName01,
                    _teammateLevel01,
                    _teammate02,
                    _teammateName02,
                    _teammateLevel02,
                    _teammate03,
                    _teammateName03,
                    _teammateLevel03,
                    _teammate04,
                    _teammateName04,
                    _teammateLevel04,
                    _main, _dead, _alive01, _alive02,
                    _hero01, _heroBase01,
                    _hero02, _heroBase02,
                    _hero03, _heroBase03,
                    _hero04, _heroBase04,
                    ref this.OnHeroOnFieldDeadAction,
                    ref this.OnHeroOnFieldDeformateAction,
                    ref this.OnHeroOnFieldResuscitateAction,
                    ref this.OnPlayerOnLineAction,
                    ref this.OnPlayerOffLineAction,
                    ref this.OnSwitchHeroAction,
                    this.DoSwitchHero,
                    ref OnUpdateScore,
                    ref OnUpdateOwner,
                    ref OnSwitchingCamp,
                    ref OnOvertime,
                    ref OnKillMsg,
                    ref OnBeginFight
                    );

                Singleton<UIWindowController>.Instance.OpenWindowSync("GuildWar5V5BattleWin", _biz);

                // After the window is open, one actor-create message is sent per real hero. Null
                // entries, summons, split copies and heroes without actor info or actor are
                // skipped. The last value is true only when both the local player and that hero
                // are in group 1.
                foreach (var item in this.d_allAliveHerosOnField.Values)
                {
                    var _nh = item;
                    if (_nh == null)
                    {
                        continue;
                    }
                    if (_nh.IsSummon)
                    {
                        continue;
                    }
                    if (_nh.IsSplit)
                    {
                        continue;
                    }

                    if (_nh.ActorInfo == null)
                    {
                        continue;
                    }

                    if (_nh.ActorInfo.Actor == null)
                    {
                        continue;
                    }

                    MsgSender.SendMsg(SendType.GB5v5ActorCreate, new object[] { _nh.ActorInfo, _nh.IsMainPlayer, i_myGroupId == 1 && _nh.GroupId == 1 });
                }

                // Every scene buff item currently known is announced after the heroes, one message
                // per item.
                foreach (var item in this.d_allSceneBuffItems.Values)
                {
                    MsgSender.SendMsg(SendType.GB5v5BuffCreate, new object[]
                    {
                        item
                    });
                }
            }

            #endregion

            #region 世界BOSS

            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.WorldBoss)
            {
                // World boss uses the same three-slot, dead-hero and captain rules as duelist.
                // Living heroes beyond the third are not dropped.
                Int32 _captainOsPos = 0;

                Actor _myHero01 = null;
                Actor _myHero02 = null;
                Actor _myHero03 = null;

                NetHeroBaseData _deadHero01 = null;
                NetHeroBaseData _deadHero02 = null;
                NetHeroBaseData _deadHero03 = null;

                List<Actor> _myAliveHeroGaps = new List<Actor>();

                if (this.l_myAliveHerosOnField.Count > 0)
                {
                    var _nh = this.l_myAliveHerosOnField[0];
                    _myHero01 = _nh.ActorInfo.Actor;

                    if (_nh.IsLeader)
                    {
                        _captainOsPos = 1;
                    }
                }

                if (this.l_myAliveHerosOnField.Count > 1)
                {
                    var _nh = this.l_myAliveHerosOnField[1];
                    _myHero02 = _nh.ActorInfo.Actor;

                    if (_nh.IsLeader)
                    {
                        _captainOsPos = 2;
                    }
                }

                if (this.l_myAliveHerosOnField.Count > 2)
                {
                    var _nh = this.l_myAliveHerosOnField[2];
                    _myHero03 = _nh.ActorInfo.Actor;

                    if (_nh.IsLeader)
                    {
                        _captainOsPos = 3;
                    }
                }

                // Living heroes from index 3 onwards are collected into _myAliveHeroGaps. Example:
                // five living heroes put two actors in this list.
                for (int i = 3; i < this.l_myAliveHerosOnField.Count; ++i)
                {
                    var _nh = this.l_myAliveHerosOnField[i];
                    _myAliveHeroGaps.Add(_nh.ActorInfo.Actor);
                }

                for (int i = 0; i < l_myDeadHerosOnField.Count; ++i)
                {
                    var _d = l_myDeadHerosOnField[i];
                    if (_d == null)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置WorldBossBattleWin时 l_myDeadHerosOnField[i] == null"
                            );
                        continue;
                    }

                    if (_myHero01 != null && _myHero01.InstId == _d.HeroInstId)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置WorldBossBattleWin时 myHero01 != null && myHero01.InstId == deadHeroBaseData.HeroInstId"
                            );
                        continue;
                    }

                    if (_myHero02 != null && _myHero02.InstId == _d.HeroInstId)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置WorldBossBattleWin时 myHero02 != null && myHero02.InstId == deadHeroBaseData.HeroInstId"
                            );
                        continue;
                    }

                    if (_myHero03 != null && _myHero03.InstId == _d.HeroInstId)
                    {
                        CatDebugger.LogError(
                            "NetBattleMgr.DoFrameUpdate()，设置WorldBossBattleWin时 myHero03 != null && myHero03.InstId == deadHeroBaseData.HeroInstId"
                            );
                        continue;
                    }

                    if (_myHero01 == null)
                    {
                        if (_deadHero01 == null)
                        {
                            _deadHero01 = _d;
                            continue;
                        }
                        else
                        {
                            if (_d.IsLeader)
                            {
                                _captainOsPos = 1;
                            }
                        }
                    }

                    if (_myHero02 == null)
                    {
                        if (_deadHero02 == null)
                        {
                            _deadHero02 = _d;
                            continue;
                        }
                        else
                        {
                            if (_d.IsLeader)
                            {
                                _captainOsPos = 2;
                            }
                        }
                    }

                    if (_myHero03 == null)
                    {
                        if (_deadHero03 == null)
                        {
                            _deadHero03 = _d;
                            continue;
                        }
                        else
                        {
                            if (_d.IsLeader)
                            {
                                _captainOsPos = 3;
                            }
                        }
                    }
                }

                // The world boss's instance id is stored in i_worldBossBossInstId from the last
                // Boss found among other groups. If none is found, the field keeps its previous
                // value.
                foreach (var item in d_allAliveHerosOnField.Values)
                {
                    var _nh = item;
                    if (_nh == null)
                    {
                        continue;
                    }

                    if (_nh.GroupId == this.i_myGroupId)
                    {
                        continue;
                    }

                    if (_nh.ActorInfo.ActorType == EActorType.Boss)
                    {
                        i_worldBossBossInstId = _nh.InstId;
                    }
                }

                Singleton<BattleWinMgr>.Instance.Init();

                // The running total damage and inspire count are passed in with the slots. The
                // boss-damage event is passed by ref alongside the dead, deformate and
                // leader-switch events.
                WorldBossBattleBiz _biz = new WorldBossBattleBiz(
                    this.i_worldBossTotalDemage,
                    this.i_worldBossInspireTimes,
                    _captainOsPos,
                    _myHero01,
                    _deadHero01,
                    _myHero02,
                    _deadHero02,
                    _myHero03,
                    _deadHero03,
                    _myAliveHeroGaps,
                    ref this.OnHeroOnFieldDeadAction,
                    ref this.OnHeroOnFieldDeformateAction,
                    ref this.OnMyHeroOnFieldSwitchLeaderAction,
                    this.DoSwitchLeaderHero,
                    ref OnDemageBoss
                    );

                Singleton<UIWindowController>.Instance.OpenWindowSync("WorldBossBattleWin", _biz);
            }

            #endregion

            #region 比武窗口

            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle)
            {
                if (Singleton<UIWindowController>.Instance.IsWindowOpened("MeleeBattleWin"))
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("MeleeBattleWin", true);
                }

                Actor _main = null;
                NetHeroBaseData _dead = null;
                NetHeroBaseData _alive01 = null;
                NetHeroBaseData _alive02 = null;

                // A living leader becomes _main, and _dead gets a snapshot of it built from live
                // data. Level, hit points and reference id are cast to the narrower types the
                // constructor takes, and true is passed for its flag.
                if (_nhLeader != null)
                {
                    _main = _nhLeader.ActorInfo.Actor;
                    _dead = new NetHeroBaseData(
                        b_fsPlayerId,
                        _nhLeader.InstId,
                        (UInt16)_nhLeader.ActorInfo.Refdata.Id,
                        _nhLeader.GroupId,
                        (Byte)_nhLeader.Level,
                        (UInt32)_nhLeader.ActorInfo.Properties.Hp.Value,
                        (UInt32)_nhLeader.ActorInfo.Properties.MaxHp.Value,
                        true,
                        _nhLeader.Stars,
                        _nhLeader.Rank,
                        _nhLeader.Power,
                        _nhLeader.CoolDown
                        );
                }

                // Dead heroes, then off-field heroes, fill _dead, _alive01 and _alive02 in that
                // order, skipping filled slots. Example: with a living leader, one dead D and one
                // off-field O, the result is _dead = leader snapshot, _alive01 = D, _alive02 = O.
                for (int i = 0; i < l_myDeadHerosOnField.Count; ++i)
                {
                    if (_dead == null)
                    {
                        _dead = l_myDeadHerosOnField[i];
                        continue;
                    }

                    if (_alive01 == null)
                    {
                        _alive01 = l_myDeadHerosOnField[i];
                        continue;
                    }

                    if (_alive02 == null)
                    {
                        _alive02 = l_myDeadHerosOnField[i];
                        continue;
                    }
                }

                for (int i = 0; i < l_myAliveHerosOffField.Count; ++i)
                {
                    if (_dead == null)
                    {
                        _dead = l_myAliveHerosOffField[i];
                        continue;
                    }

                    if (_alive01 == null)
                    {
                        _alive01 = l_myAliveHerosOffField[i];
                        continue;
                    }

                    if (_alive02 == null)
                    {
                        _alive02 = l_myAliveHerosOffField[i];
                        continue;
                    }
                }

                // Maps each player id to the reference id of that player's hero. Summons and split
                // copies are skipped so each player normally contributes one entry.
                Dictionary<Int32, Int32> _allPlayerHeroDic = new Dictionary<Int32, Int32>();
                foreach (var item in d_allAliveHerosOnField.Values)
                {
                    var _nh = item;

                    if (_nh.IsSummon)
                    {
                        continue;
                    }

                    if (_nh.IsSplit)
                    {
                        continue;
                    }

                    // A second hero for the same player id is logged, and the first entry is kept.
                    if (!_allPlayerHeroDic.ContainsKey(_nh.PlayerId))
                    {
                        _allPlayerHeroDic.Add(_nh.PlayerId, _nh.ActorInfo.Refdata.Id);
                    }
                    else
                    {
                        CatDebugger.LogError("pid 重复 " + _nh.PlayerId);
                    }
                }

                Singleton<BattleWinMgr>.Instance.Init();

                MeleeBattleBiz _biz = new MeleeBattleBiz(
                    b_fsPlayerId,
                    _main, _dead, _alive01, _alive02,
                    _allPlayerHeroDic,
                    f_FreePvPGameInfo,
                    ref this.OnHeroOnFieldDeadAction,
                    ref this.OnHeroOnFieldResuscitateAction,
                    ref this.OnAddPlayer, ref this.OnRemovePlayer
                    );

                Singleton<UIWindowController>.Instance.OpenWindowSync("MeleeBattleWin", _biz);
            }

            #endregion

            else
            {
                // An unknown dungeon type opens no battle window, but the load-finished message
                // and the move to GameBegin below still happen.
                CatDebugger.LogError(string.Format(
                            "NetBattleMgr.DoFrameUpdate()，‘DungeonMgr.Instance.EDungeonType=={0}’",
                            Singleton<DungeonMgr>.Instance.EDungeonType
                            ));
            }

            #endregion

            // The load-finished message goes out after the battle window is open. The stage then
            // becomes GameBegin, which stops this branch from running again.
            MsgSender.SendMsg(SendType.DungeonLoadFinished);

            this.e_dungeonStage = EDungeonStage.GameBegin;

            #endregion
        }
        else if (IsStage_Finish)
        {
            #region 阶段结束 host/客户端共用

            // The finish branch needs the current stage. A null stage logs and returns without
            // moving to End, so teardown is retried on the next call.
            var _curStage = this.CurStage();
            if (_curStage == null)
            {
                CatDebugger.LogError(
                    "NetBattleMgr.DoFrameUpdate()，‘IsStage_Finish==true’时‘stage==null’"
                    );
                return;
            }

            // The joystick is null-checked here, unlike in the ready branch.
            if (_curStage._JoyStick != null)
            {
                _curStage._JoyStick.Disable();
            }

            //destroy windows
            Singleton<UIWindowController>.Instance.CloseAllWindow();

            //destroy other radar
            Singleton<BattleWinMgr>.Instance.UnInit();
            // After all windows are closed, the battle-window, head-up notice and skill managers
            // are uninitialised so their per-battle state is released before the result screens.
            Singleton<HeadUpNoticeMgr>.Instance.UnInit();
            Singleton<MobaSkillManager>.Instance.UnInit();

            //重置摄像机目标点
            if (r_cfg != null)
            {
                // The camera's backup target is reset to the configured scene centre, now
                // including the Y value, whenever r_cfg exists.
                var _v3 = new Vector3(
                    r_cfg.tpsSceneCenterPosX, 
                    r_cfg.tpsSceneCenterPosY, 
                    r_cfg.tpsSceneCenterPosZ
                    );
                OrbitFollowCameraCtrl.Instance.backupTargetPos = _v3;
            }

            //这里是网络销毁场景
            NetClient.FightSession.Instance.Destroy();

            //工会战
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
            {
                // A received guild-war result starts the closing sequence; without one, a
                // connection-timeout box is shown that returns to the guild stage on confirm.
                if (f_guildWar5v5Res != null)
                {
                    OrbitFollowCameraCtrl.Instance.traceTarget = null;
                    // Before the closing sequence, every living actor's life bar is hidden, the
                    // actor is destroyed and its guide arrow recycled. The dictionary is cleared,
                    // and the camera stops tracing a target.
                    foreach (var _nh in this.d_allAliveHerosOnField.Values)
                    {
                        _nh.ActorInfo.Actor.HideLifeBar();
                        _nh.ActorInfo.Destroy();
                        GuideArrowMgr.Recycle(_nh.ActorInfo.Actor.GuideArrow);
                    }
                    d_allAliveHerosOnField.Clear();
                    
                    // The closing sequence gets a result business object built from the result and
                    // the local group, plus the MVP hero id.
                    GuildWarOverProcess.Start(new GuildWar5V5FightResBiz(f_guildWar5v5Res, i_myGroupId), f_guildWar5v5Res._mvp_hero_id, "bestshow_guildwar");
                }
                else
                {
                    GameMessage.NetConfirmCancelBox(GameMessage.GetLang("FreePVPConnectionTimeout"), null, RefLanguage.GetLanguage("Confirm").Content, null, () =>
                    {
                        SingletonMonoBehaviour<CatGame>.Instance.EnterGuildStage();
                    });
                }
            }
            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.WorldBoss)
            {
                if (f_worldBossRes != null)
                {
                    // With a world-boss result the result window opens directly; without one a
                    // timeout box is shown.
                    Singleton<UIWindowController>.Instance.OpenWindow("WorldBossBattleWinWin", new WorldBossFightResBiz(f_worldBossRes));
                }
                else
                {
                    GameMessage.NetConfirmCancelBox(GameMessage.GetLang("FreePVPConnectionTimeout"), null, RefLanguage.GetLanguage("Confirm").Content, null, () =>
                    {
                        // On confirm the game returns to the main stage. The callback first calls
                        // cb and only then opens the main and resource windows.
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(true, (Action cb) =>
                        {
                            cb();
                            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                        });
                    });
                }
            }
            else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle)
            {
                if (f_freePvPRes != null)
                {
                    // The melee settlement uses the local player id and the per-player stats from
                    // the result.
                    MeleeBattleSettlementWinBiz _biz = new MeleeBattleSettlementWinBiz(b_fsPlayerId, f_freePvPRes._player_stats);

                    MeleeBattleOverProcess.Start(_biz);
                }
                else
                {
                    GameMessage.NetConfirmCancelBox(GameMessage.GetLang("FreePVPConnectionTimeout"), null, RefLanguage.GetLanguage("Confirm").Content, null, () =>
                    {
                        // On a melee timeout this manager is cleared before returning to the main
                        // stage, unlike in the world-boss timeout path.
                        Singleton<NetBattleMgr>.Instance.Clear();
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(true, (Action cb) =>
                        {
                            cb();
                            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                        });
                    });
                }
            }
            else
            {
                #region 请求单机副本结算信息

                // Other dungeon types ask the server for the fight result. The reply is passed on
                // to a_onFightResEvent, and a null handler is logged when the reply arrives.
                ProtoSender.Send_GetFightResult(
                    delegate (NetClient.ProtoSend _ps, NetClient.ProtoRecv _pr)
                    {
                        if (a_onFightResEvent != null)
                        {
                            a_onFightResEvent(_pr);
                        }
                        else
                        {
                            CatDebugger.LogError("NetBattleMgr.DoFrameUpdate()，‘ProtoSender.Send_GetFightResult’回调中‘a_onFightResEvent == null’");
                        }
                    }
                    );

                #endregion
            }

            #endregion

            // End is set right after the request is sent, without waiting for the reply, so later
            // calls return at the top while the result callback is still pending.
            this.e_dungeonStage = EDungeonStage.End;
        }
    }

    #endregion
}
