/*
 * Drives one lane monster spawned from a monster card. The constructor copies its lane's
 * waypoints, keeps only those ahead of the spawn point in the direction its side walks, creates
 * and registers the actor, and scales its stats by map growth and team level. Update, called each
 * frame, picks Move while waypoints remain and no enemy is near, steering the actor node by node
 * with its AI off; otherwise it picks Fight, which hands control to the actor's AI. OnDead, hooked
 * to the actor's death callback, spawns any summoned monsters around the body and then reports the
 * death to the battle manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PF;

public class NewUGCMonster
{
    private enum UGCActionType
    { 
        Move = 0,
        Fight = 1,
        End = 2,
    }

    /// <summary>
    /// Nine XZ offsets for summons: the centre, four side neighbours, then four diagonals; OnDead
    /// scales them by 0.5 and indexes with i % 9, so a tenth summon reuses the centre.
    /// </summary>
    private readonly float[,] __summon_pos = new float[,]
    {
        {0.0f, 0.0f},
        {-1.0f, 0.0f},
        {0.0f, 1.0f},
        {1.0f, 0.0f},
        {0.0f, -1.0f},
        {-1.0f, -1.0f},
        {-1.0f, 1.0f},
        {1.0f, -1.0f},
        {1.0f, 1.0f}
    };

    UGCActionType __action_type = UGCActionType.Move;

    Actor    __actor_cache;
    ActorInfo __actor_info_cache;
    public UGCWayType wayType;
    /// <summary>
    /// Waypoints are node coordinates, x across and y along the world z axis; Update converts them
    /// to world positions with m_NodeSize3d.
    /// </summary>
    List<UnityEngine.Vector2> __waypoint = new List<UnityEngine.Vector2>();
    NewUGCDungeonStage __stage;
    NewUGCBattleManager __battle_manager;
    /// <summary>
    /// Index of the next waypoint to reach; it equals __waypoint.Count once the path is used up.
    /// </summary>
    int __waypoint_index;
    public RefMosterCard MonsterCardRefData;

    private float m_GrowFix;

    public NewUGCMonster(UGCWayType _wayType, RefMosterCard _ref_data, EFighterType _fightType, UnityEngine.Vector3 _bron_pos, NewUGCDungeonStage _stage, NewUGCBattleManager _battleManager)
    {
        wayType = _wayType;
        __stage = _stage;
        __battle_manager = _battleManager;
        MonsterCardRefData = _ref_data;

        m_GrowFix = _ref_data.growFix;

        __waypoint_index = 0;
        // AddRange copies the lane's points into this monster's own list, so the Reverse and
        // RemoveAt calls below leave the battle manager's list unchanged.
        __waypoint.AddRange(__battle_manager.wayPoint[(int)_wayType]);
        if (_fightType == EFighterType.Defencer)
        {
            // Defenders walk the lane backwards, toward lower z.
            __waypoint.Reverse();
            // The spawn z is truncated to a node row. Example: z 10.5 with a node size of 2 gives
            // row 5; a defender then keeps only points with y below 5 and an attacker only those
            // above 5, so the spawn row itself is dropped either way.
            int tmp_Bron_z = (int)(_bron_pos.z / NewUGCBattleManager.m_NodeSize3d);
            // Walking backwards lets RemoveAt run without skipping the element that follows each
            // removal.
            for (int i=__waypoint.Count-1; i>=0; --i)
            {
                UnityEngine.Vector2 point = __waypoint[i];
                if (point.y >= tmp_Bron_z)
                {
                    __waypoint.RemoveAt(i);
                }
            }
        }
        else
        {
            int tmp_Bron_z = (int)(_bron_pos.z / NewUGCBattleManager.m_NodeSize3d);
            for (int i=__waypoint.Count-1; i>=0; --i)
            {
                if (__waypoint[i].y <= tmp_Bron_z)
                {
                    __waypoint.RemoveAt(i);
                }
            }
        }

        __actor_info_cache = ActorInfo.CreateActor(
            __stage.GenerateActorInstId(),
            MonsterCardRefData.actorId,
            true,
            false,
            1.0f);

        __actor_cache = __actor_info_cache.Actor;

        __actor_info_cache.FighterType = _fightType;
        // OnDead runs through the actor's death callback; the lambda discards its result.
        __actor_info_cache.ActionCallBack_OnDead.Add(() => OnDead(), false);
        __actor_info_cache.Position = _bron_pos;
        __actor_info_cache.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
        __actor_cache.InitLifeBar(false, string.Empty);
        if (_fightType == EFighterType.Defencer)
        {
            __actor_cache.Direction = UnityEngine.Vector3.back;
            __actor_cache.SwitchMatByType(ActorMatType.UGCDefend, __actor_info_cache.Refdata.ModelId);
            MsgSender.SendMsg(SendType.UGCActorCreated, UGCActorType.UGCActorDefMonster, this);
        }
        else
        {
            __actor_cache.Direction = UnityEngine.Vector3.forward;
            __actor_cache.SwitchMatByType(ActorMatType.UGCAttack, __actor_info_cache.Refdata.ModelId);
            MsgSender.SendMsg(SendType.UGCActorCreated, UGCActorType.UGCActorAtkMonster, this);
        }

        __battle_manager.AddActor(__actor_info_cache, (int)_fightType, _fightType);
        // A collideWithOther of 0 turns off collisions with other units.
        if (__actor_info_cache.Refdata.collideWithOther == 0)
        {
            __actor_cache.IgnoreUnitCollisions(true);
        }

        // Runs last because it reads the properties set up by InitBattleProperties.
        CalculateProperties();
    }

    /// <summary>
    /// Returns null when the actor is dead as well as when there is none, so callers treat a dead
    /// monster as gone.
    /// </summary>
    public ActorInfo ActorData
    {
        get
        {
            if (__actor_info_cache == null || __actor_info_cache.IsDead())
            {
                return null;
            }

            return __actor_info_cache;
        }
    }

    public string Name
    {
        get
        {
            if (__actor_info_cache != null)
            {
                return __actor_info_cache.Name;
            }

            return "未知";
        }
    }

    public EFighterType FightType
    {
        get
        {
            if (__actor_info_cache != null)
            {
                return __actor_info_cache.FighterType;
            }

            return EFighterType.None;
        }
    }

    void CalculateProperties()
    {
        UGCMapModel mapInterface = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        
        // 新手引导完成才开启UGC成长性
        if(!mapInterface.IsGuideFinished)
        {
            return;
        }

        // Without a camp attribute the base stats are kept unchanged.
        if (Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr == UGCCampAttr.UGC_CAMP_ATTR_NONE)
            return;
        
        RefFloatIslandRank monsterRefData;
        float teamLevelFix;
        // Defenders scale by the opponent's team level; attackers by the player's own team level
        // from CharacterMgr.
        if (FightType == EFighterType.Defencer)
        {
            __actor_cache.Direction = UnityEngine.Vector3.back;
            __actor_cache.SwitchMatByType(ActorMatType.UGCDefend, __actor_info_cache.Refdata.ModelId);

            UGCSceneOpponentInfo info = mapInterface.GetCurUGCSceneOpponentInfo();
            monsterRefData = RefFloatIslandRank.GetRefData(info.mMapLevel);
            // Example: team level 50 with a factor of 1 gives 1 + 50 * 0.01 * 1 = 1.5.
            teamLevelFix = 1 + info.mTeamLevel * 0.01f * NewUGCBattleManager.m_UGCScoreTeamLevelFactor;
        }
        else
        {
            __actor_cache.Direction = UnityEngine.Vector3.forward;
            __actor_cache.SwitchMatByType(ActorMatType.UGCAttack, __actor_info_cache.Refdata.ModelId);

            int myMapLevel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland).Level.Value;
            monsterRefData = RefFloatIslandRank.GetRefData(myMapLevel);
            teamLevelFix = 1 + Singleton<CharacterMgr>.Instance.TeamLevel.Value * 0.01f * NewUGCBattleManager.m_UGCScoreTeamLevelFactor;
        }

        // Every stat uses the same multiplier, (1 + m_GrowFix) * teamLevelFix: with growFix 0.2
        // and teamLevelFix 1.5 a PhysAtk of 100 becomes 180. The multiplier is applied to the
        // current values, so a second call would compound it.
        float tmp_prop = __actor_info_cache.Properties.Get(ActorPropertyType.PhysAtk).Value;
        tmp_prop = tmp_prop * (1 + m_GrowFix) * teamLevelFix;
        __actor_info_cache.Properties.Set(ActorPropertyType.PhysAtk, tmp_prop, 0, 0);
        tmp_prop = __actor_info_cache.Properties.Get(ActorPropertyType.MagicAtk).Value;
        tmp_prop = tmp_prop * (1 + m_GrowFix) * teamLevelFix;
        __actor_info_cache.Properties.Set(ActorPropertyType.MagicAtk, tmp_prop, 0, 0);
        tmp_prop = __actor_info_cache.Properties.Get(ActorPropertyType.PhysDef).Value;
        tmp_prop = tmp_prop * (1 + m_GrowFix) * teamLevelFix;
        __actor_info_cache.Properties.Set(ActorPropertyType.PhysDef, tmp_prop, 0, 0);
        tmp_prop = __actor_info_cache.Properties.Get(ActorPropertyType.MagicDef).Value;
        tmp_prop = tmp_prop * (1 + m_GrowFix) * teamLevelFix;
        __actor_info_cache.Properties.Set(ActorPropertyType.MagicDef, tmp_prop, 0, 0);
        tmp_prop = __actor_info_cache.Properties.Get(ActorPropertyType.MaxHp).Value;
        tmp_prop = tmp_prop * (1 + m_GrowFix) * teamLevelFix;
        __actor_info_cache.Properties.Set(ActorPropertyType.MaxHp, tmp_prop, 0, 0);
        // Hp is set to the new MaxHp so the monster starts at full health.
        __actor_info_cache.Properties.Set(ActorPropertyType.Hp, tmp_prop, 0, 0);
    }

    public void Update()
    {
        if (__actor_info_cache == null || __actor_info_cache.IsDead() == true)
        {
            return;
        }
        // Actors outside this monster's group are the enemies checked against the alert range.
        List<ActorInfo> group1 = __battle_manager.GetOtherGroupActorList(__actor_info_cache.GroupID, false);

        // While the actor targets a barrack it stays in Fight, whatever waypoints remain.
        if (__actor_cache.TargetActor != null && __actor_cache.TargetActor is BarrackActor)
        {
            __action_type = UGCActionType.Fight;
        }
        else
        {
            // When the path is used up and no barrack is targeted, __action_type keeps its
            // previous value, which the Move branch set to Fight on reaching the last waypoint.
            if (__waypoint_index < __waypoint.Count)
            {
                __action_type = UGCActionType.Move;
                for (int i = 0; i < group1.Count; ++i)
                {
                    // The test subtracts the squared sum of radii from the squared centre
                    // distance. Example: centres 5 apart with radii 1 and 1 give 25 - 4 = 21,
                    // which is under an alert range of 5 squared (25), so the monster switches to
                    // Fight.
                    float dis = UnityEngine.Vector3.SqrMagnitude(group1[i].Position - __actor_info_cache.Position);
                    float radius = group1[i].Actor.GetRadius() + __actor_cache.GetRadius();
                    dis -= radius * radius;
                    if (dis < __battle_manager.UgcConfigs.amrsAlertRange * __battle_manager.UgcConfigs.amrsAlertRange)
                    {
                        __action_type = UGCActionType.Fight;
                        break;
                    }
                }
            }
        }

        switch (__action_type)
        {
            case UGCActionType.Move:
                {
                    // AI is disabled in Move and enabled in Fight; each branch toggles it only
                    // when its state differs.
                    if (__actor_cache.AI.enabled == true)
                    {
                        __actor_cache.EnableAIControl(false);
                    }
                    __actor_cache.UsePathFinding = true;
                    if(__waypoint_index < __waypoint.Count)
                    {
                        UnityEngine.Vector2 pos = __waypoint[__waypoint_index];
                        // Targets the centre of the node, x * size + size / 2 on both axes,
                        // keeping the actor's current height.
                        UnityEngine.Vector3 pos_3d = new UnityEngine.Vector3(pos.x*NewUGCBattleManager.m_NodeSize3d+NewUGCBattleManager.m_NodeSize3d/2.0f
                                                                             , __actor_info_cache.Position.y
                                                                             , pos.y*NewUGCBattleManager.m_NodeSize3d+NewUGCBattleManager.m_NodeSize3d/2.0f);
                        // A new tracking command is pushed on every Move frame, aimed at the
                        // current waypoint.
                        ActionCmd cmd = ActionCmd.TrackingPosition(pos_3d);
                        __actor_cache.PushAct(cmd);

                        float dis = UnityEngine.Vector3.SqrMagnitude(pos_3d - __actor_info_cache.Position);
                        // Being within one node size of the centre counts as reaching it.
                        if (dis < NewUGCBattleManager.m_NodeSize3d * NewUGCBattleManager.m_NodeSize3d)
                        {
                            if (__waypoint_index+1 < __waypoint.Count)
                            {
                                ++__waypoint_index;
                            }
                            else
                            {
                                // The path is now used up, and Fight takes over from the next
                                // frame.
                                ++__waypoint_index;
                                __action_type = UGCActionType.Fight;
                            }
                        }
                    }
                }
                break;
            case UGCActionType.Fight:
                {
                    if (__actor_cache.AI.enabled == false)
                    {
                        __actor_cache.EnableAIControl(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns true after spawning summonCardCount monsters of summonCardId on this monster's side
    /// and reporting the death. Each summon goes through the full constructor, so it registers
    /// itself and sends its creation message, and it is added under the lane that GetWayType picks,
    /// which need not be this monster's lane.
    /// </summary>
    bool OnDead()
    {
        // 召唤英雄
        if (MonsterCardRefData.summonCardId != 0)
        {
            for (int i = 0; i < MonsterCardRefData.summonCardCount; ++i )
            {
                UGCWayType way = __battle_manager.GetWayType(FightType);
                RefMosterCard tmp_mc = RefMosterCard.GetRefData(MonsterCardRefData.summonCardId);
                UnityEngine.Vector3 pos = __actor_cache.Position;

                UnityEngine.Vector3 bron_pos = new UnityEngine.Vector3(pos.x + __summon_pos[i%9, 0] * 0.5f, __actor_cache.Position.y, __actor_cache.Position.z + __summon_pos[i % 9, 1] * 0.5f);
                // A point outside the walkable polygons (index -1) falls back to the death
                // position, so those summons share one spot.
                if (MovingObject.GetPointInPolygonIndex(bron_pos) == -1)
                {
                    bron_pos = __actor_cache.Position;
                }
                NewUGCMonster newMonster = new NewUGCMonster(way, tmp_mc, FightType, bron_pos, __stage, __battle_manager);
                if (FightType == EFighterType.Attacker)
                {
                    __battle_manager.attackWayMonsterDict[way].Add(newMonster);
                }
                else
                {
                    __battle_manager.defendWayMonsterDict[way].Add(newMonster);
                }
            }
        }

        // Reported only after the summons are created.
        __battle_manager.OnMonsterDead(this);
        return true;
    }
}
