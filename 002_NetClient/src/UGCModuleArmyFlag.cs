/*
 * Runs one enemy spawn point in a UGC defend battle. The constructor places a matrix prefab, finds
 * the point's index in walkableList and queues one monster card per monster of its wave. Each
 * Update drives a small phase machine. While _phase is not 0 or 1, DoUpdate waits until a listed
 * actor comes within sendArmyCheckDistance path steps, then releases queued monsters in timed
 * batches and updates them. Once nothing remains, ChangeFightType swaps the effects, sets the
 * battle's attack stronghold and marks the flag over. Monsters leave m_MonsterList through the
 * death callback set in CreateEnemyMonster.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UGCModuleArmyFlag
{
    EffectCtrl m_Effect;
    UGCModuleDungeon m_Stage;
    UGCModuleBattleManager m_BattleManager;
    NewUGCDefendHq m_Parent;
    int m_PosIndex;
    int m_WaveIndex;
    GameObject m_GoMatrix;
    private bool m_IsOver;
    private List<UGCBuildingMapInfo.MonsterCard> m_MonsterInfoList;
    public bool canSendArmy = false;
    private bool m_HasCreateArmy = false;
    private List<UGCModuleMonster> m_MonsterList = new List<UGCModuleMonster>();
    private List<NewUGCBuilding> m_TurretList = new List<NewUGCBuilding>();
    private List<NewUGCBuilding> m_TrapList = new List<NewUGCBuilding>();
    Vector3 m_Position = Vector3.zero;
    Vector3 m_CachePosition;
    /// <summary>
    /// -1 means normal play (DoUpdate runs); ChangeFightType sets 0, which waits 4 seconds, then
    /// passes through 1 to 2, which falls back to DoUpdate.
    /// </summary>
    int _phase = -1;
    float m_EscapeTime;
    float m_CreateEscapeTime;

    public UGCModuleArmyFlag(UGCModuleDungeon stage, UGCModuleBattleManager battleManager, Vector3 position, NewUGCDefendHq parent, int waveIndex)
    {
        m_Stage = stage;
        m_BattleManager = battleManager;
        m_Parent = parent;
        m_WaveIndex = waveIndex;
        m_Position = position;
        m_MonsterInfoList = new List<UGCBuildingMapInfo.MonsterCard>();
        // Load Effect & Prefab
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UGC_Ground_Matrix_01", 1);
        m_GoMatrix = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("UGC_Ground_Matrix"));
        m_GoMatrix.transform.position = Position;

        // cal posIndex
        int posZ = (int)(position.z / UGCModuleDungeon.TILE_SIZE);
        int posX = (int)(position.x / UGCModuleDungeon.TILE_SIZE);
        // Tiles are keyed as (z, x), the order walkableList is searched with here and in DoUpdate;
        // if TILE_SIZE were 2, position (x 3.2, z 10.5) would give (5, 1).
        Vector2 posVector2 = new Vector2(posZ, posX);
        // Stays -1 when the tile is not in walkableList, which then takes part in the distance
        // check as is.
        m_PosIndex = m_Stage.mapInfo.walkableList.IndexOf(posVector2);
        m_IsOver = false;
        _phase = -1;

        // In guide mission 1 the flag cannot trigger until something outside sets the public
        // canSendArmy field.
        if (UGCModuleBattleManager.GetUGCGuideMission() != 1)
            canSendArmy = true;
        BuildMonsterList();
    }

    #region interface
    public Transform ArmyTramsform
    {
        get { return m_Effect.transform; }
    }
    public List<UGCModuleMonster> MonsterList
    {
        get { return m_MonsterList; }
    }
    public List<NewUGCBuilding> TurretList
    {
        get { return m_TurretList; }
    }
    public List<NewUGCBuilding> TrapList
    {
        get { return m_TrapList; }
    }
    public Vector3 Position
    {
        get
        {
            // A zero position stands for "unset" and falls back to the HQ position.
            if (m_Position != Vector3.zero)
                return m_Position;
            else
                return m_BattleManager.defendHq.Position;
        }
    }

    public GameObject GoMatrix
    {
        get { return m_GoMatrix; }
    }

    public bool IsOver
    {
        get { return m_IsOver; }
    }
    #endregion

    #region NewUpdate
    public void Update()
    {
        // Recreated whenever null, at the raw m_Position rather than the Position fallback.
        if (m_Effect == null)
        {
            // Create Effect
            m_Effect = Singleton<SFXPlay>.Instance.PlayInPos(m_Position, "E_UGC_Ground_Matrix_01", 1f);
        }
        switch (_phase)
        {
            case 0:
                m_EscapeTime += Time.deltaTime;
                if (m_EscapeTime > 4)
                {
                    _phase = 1;
                    if (m_Effect != null)
                    {
                        Singleton<SFXPlay>.Instance.StopSfx(m_Effect);
                        m_Effect = null;
                    }
                    m_Effect = Singleton<SFXPlay>.Instance.PlayInPos(m_Position, "E_UGC_Ground_Matrix_01", 1f);
                    // Only the effect and its direct children are moved to the team skill layer.
                    if (m_Effect != null && UGCModuleBattleManager.GetUGCGuideMission() == 1)
                    {
                        m_Effect.gameObject.layer = Layer.TeamSkillEffectLayer;
                        for (int i = 0; i < m_Effect.transform.childCount; i++)
                            m_Effect.transform.GetChild(i).gameObject.layer = Layer.TeamSkillEffectLayer;
                    }
                }
                break;
            case 1:
                _phase = 2;
                break;
            default:
                DoUpdate();
                break;
        }
    }

    private void DoUpdate()
    {
        int updateFlagIndex;

        // Send Monster
        if (!m_HasCreateArmy && canSendArmy)
        {
            updateFlagIndex = m_BattleManager.defendHq.ArmyFlags.IndexOf(this);
            // Only the first flag in the HQ list checks the trigger; the others return here,
            // skipping their monster updates until they have spawned.
            if (updateFlagIndex != 0)
                return;

            List<ActorInfo> list = m_BattleManager.GetOtherGroupActorList(2, false);
            bool bCheck = false;
            for (int j = 0; j < list.Count; j++)
            {
                if (PF.MovingObject.GetPointInPolygonIndex(list[j].Position) == -1)
                    continue;
                int unitZ = (int)(list[j].Position.z / UGCModuleDungeon.TILE_SIZE);
                int unitX = (int)(list[j].Position.x / UGCModuleDungeon.TILE_SIZE);
                Vector2 unitVector2 = new Vector2(unitZ, unitX);
                int index = m_Stage.mapInfo.walkableList.IndexOf(unitVector2);
                // Distance is counted in path steps, not world units: flag at index 10, actor at
                // 13 and a check distance of 3 gives 3 ≤ 3, so it triggers.
                if (Mathf.Abs(index - m_PosIndex) <= m_Stage.ugcConfig.sendArmyCheckDistance)
                    bCheck = true;
            }

            if (bCheck)
            {
                m_HasCreateArmy = true;
                // With the timer at zero, the first batch goes out as soon as Time.time exceeds
                // 0.5.
                m_CreateEscapeTime = 0f;
            }
        }

        if (m_HasCreateArmy)
        {
            int releaseCount = m_MonsterInfoList.Count;
            // Up to three monsters leave every half second; seven queued cards go out as 3, 3,
            // then 1.
            if (releaseCount > 0 && (Time.time - m_CreateEscapeTime) > 0.5f)
            {
                if (releaseCount > 3)
                    releaseCount = 3;
                for (int i = 0; i < releaseCount; i++)
                {
                    UGCBuildingMapInfo.MonsterCard monsterCard = m_MonsterInfoList[i];
                    // Any guide mission forces level 1 regardless of the card's level.
                    if (UGCModuleBattleManager.GetUGCGuideMission() > 0)
                        CreateEnemyMonster(monsterCard.id, 1);
                    else
                        CreateEnemyMonster(monsterCard.id, monsterCard.level);

                }
                m_MonsterInfoList.RemoveRange(0, releaseCount);
                m_CreateEscapeTime = Time.time;
            }
        }

        // Update Monsters
        for (int i = m_MonsterList.Count - 1; i >= 0; i--)
        {
            // Walks backwards because a monster's Update may fire its death callback, which
            // removes it from this list.
            m_MonsterList[i].Update();
        }

        // Monster
        if (m_MonsterList.Count == 0 && m_MonsterInfoList.Count == 0 && TurretList.Count == 0 && m_HasCreateArmy)
        {
            // Reached only after the army started and no live monster, queued card or turret is
            // left; traps are not counted.
            ChangeFightType();
        }
    }

    private void ChangeFightType()
    {
        if (m_Effect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_Effect);
            m_Effect = null;
        }
        // The _02 effect is fired and not kept; only _03 is held in m_Effect for later stopping.
        Singleton<SFXPlay>.Instance.PlayInPos(Position, "E_UGC_Ground_Matrix_02", 1f);
        m_Effect = Singleton<SFXPlay>.Instance.PlayInPos(Position, "E_UGC_Ground_Matrix_03", 1f);
        if (UGCModuleBattleManager.GetUGCGuideMission() == 1)
        {
            m_Effect.gameObject.layer = Layer.TeamSkillEffectLayer;
            for (int i = 0; i < m_Effect.transform.childCount; i++)
                m_Effect.transform.GetChild(i).gameObject.layer = Layer.TeamSkillEffectLayer;
        }
        // The battle manager uses this position as the new attack target once the flag is over.
        m_BattleManager.attackStrongHold = Position;
        _phase = 0;
        m_EscapeTime = 0;
        m_IsOver = true;
        m_MonsterInfoList.Clear();
        MsgSender.SendMsg(SendType.UGCShowMessage, GameMessage.GetLang("UGCEntryPointChangeTip"));
    }

    private void BuildMonsterList()
    {
        // An out-of-range wave leaves the queue empty, so the flag ends right after it triggers.
        if (m_WaveIndex < 0 || m_WaveIndex >= m_Stage.mapInfo.defendMonsterCards.Count)
            return;
        for (int i = 0; i < m_Stage.mapInfo.defendMonsterCards[m_WaveIndex].monsterCards.Count; i++)
        {
            UGCBuildingMapInfo.MonsterCard monsterCardInfo = m_Stage.mapInfo.defendMonsterCards[m_WaveIndex].monsterCards[i];
            // A card with count 4 is added four times, so the queue holds one entry per monster.
            for (int j = 0; j < monsterCardInfo.count; j++)
                m_MonsterInfoList.Add(monsterCardInfo);
        }
    }

    #endregion

    #region CreateMonster
    public UGCModuleMonster CreateEnemyMonster(int id, int level, Vector3 position, int wayIndex)
    {
        RefMosterCard monsterCardRef = RefMosterCard.GetRefData(id, level);
        UGCModuleMonster monster = new UGCModuleMonster(m_Stage, m_BattleManager, monsterCardRef, EFighterType.Defencer, position, wayIndex);
        monster.AddDeadCallBack(()=>
        { OnMonsterDead(monster); });
        // Dictionary.Add throws if a monster with the same InstId is already registered.
        m_BattleManager.idToMonsterDict.Add(monster.actorCache.InstId, monster);
        m_MonsterList.Add(monster);
        return monster;
    }

    public void CreateEnemyMonster(int id, int level)
    {
        // One third of the tile width left after removing the spacing on both sides, used as the
        // lane width.
        float sizeOffset = (UGCModuleDungeon.TILE_SIZE - 2 * UGCModuleDungeon.TILE_SPACE_SIZE) / 3;

        Vector3 position = Position;
        Vector2 tilePos = m_BattleManager.GetTileByVector3(position);
        int tilePosIndex = m_BattleManager.StageCache.mapInfo.walkableList.IndexOf(tilePos);
        int wayIndex = 1;
        // On the last walkable tile there is no next step, so the monster spawns unshifted with
        // lane 1.
        if (tilePosIndex + 1 < m_BattleManager.StageCache.mapInfo.walkableList.Count)
        {
            wayIndex = m_BattleManager.GetWayIndex(EFighterType.Defencer);
            Vector2 nextTilePos = m_BattleManager.StageCache.mapInfo.walkableList[tilePosIndex + 1] - tilePos;

            // A zero z step means the path runs along world x, so the lane shift goes on z; the
            // net shift is sizeOffset × (1 − wayIndex), giving +sizeOffset for lane 0, none for
            // lane 1 and −sizeOffset for lane 2.
            if (nextTilePos.x == 0)
            {
                position.z += sizeOffset;
                position.z -= wayIndex * sizeOffset;
            }
            else if (nextTilePos.y == 0)
            {
                position.x += sizeOffset;
                position.x -= wayIndex * sizeOffset;
            }
        }
        CreateEnemyMonster(id, level, position, wayIndex);
    }

    #endregion

    #region Dead Monster 

    /// <summary>
    /// Called through the death callback, so this list only ever holds living monsters.
    /// </summary>
    public void OnMonsterDead(UGCModuleMonster monster)
    {
        m_MonsterList.Remove(monster);
    }

    #endregion

    /// <summary>
    /// References are cleared first; monsters, turrets and traps are then destroyed and their lists
    /// emptied, while the effect and matrix object are only dereferenced here.
    /// </summary>
    public void Destroy()
    {
        m_Effect = null;
        m_GoMatrix = null;
        m_Stage = null;
        m_BattleManager = null;
        m_Parent = null;
        for (int i = 0; i < m_MonsterList.Count; i++)
            m_MonsterList[i].Destroy();
        m_MonsterList.Clear();
        
        for (int i = 0; i < m_TurretList.Count; i++)
            m_TurretList[i].Destroy();
        m_TurretList.Clear();
        for (int i = 0; i < m_TrapList.Count; i++)
            m_TrapList[i].Destroy();
        m_TrapList.Clear();
    }
}
