/*
 * Runs the defending headquarters in battle. It sets its hit points from the island rank and
 * attaches a blood bar. On frames while it is alive, it creates a door collider whenever it has
 * none and spawns two guard actors once, then updates every building list it owns. Turrets, traps,
 * barriers, stationed heroes and army flags sit in lists that Update ticks and Destroy tears down,
 * and ChangeTurretGroup moves a turret between the defending and attacking turret lists. While any
 * defending turret stands, a before-hurt callback holds the headquarters at full hit points.
 * GetStandPosition hands out slots in front of the headquarters, one actor per slot, grouped by
 * keep distance.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewUGCDefendHq : NewUGCHq
{
    private List<NewUGCBuilding> __traps = new List<NewUGCBuilding>();
    private List<NewUGCBuilding> __turrents = new List<NewUGCBuilding>();
    private List<NewUGCBuilding> __barriers = new List<NewUGCBuilding>();
    private List<NewUGCStationHero> __stationHero = new List<NewUGCStationHero>();
    private List<UGCModuleArmyFlag> __armyFlag = new List<UGCModuleArmyFlag>();

    /// <summary>
    /// Turrets on the attacking side. ChangeTurretGroup moves turrets between this list and
    /// __turrents, so each turret sits in only one of the two at a time.
    /// </summary>
    private List<NewUGCBuilding> __attackTurrets = new List<NewUGCBuilding>();

    /// <summary>
    /// Attacking-side traps; this class only ticks them in Update and destroys them in Destroy.
    /// </summary>
    private List<NewUGCBuilding> __attackTraps = new List<NewUGCBuilding>();

    /// <summary>
    /// Two guard actors, created once in Update and killed and destroyed in OnDeadHandler or
    /// destroyed in Destroy.
    /// </summary>
    private ActorInfo m_LeftMonster;
    private ActorInfo m_RightMonster;
    /// <summary>
    /// Fixed world spots for the two guards; they do not follow the headquarters' own position.
    /// </summary>
    private Vector3 m_LeftPosition = new Vector3(38.57f, 2.79f, 77.86f);
    private Vector3 m_RightPosition = new Vector3(27.48f, 2.79f, 77.93f);

    private RefFloatIslandRank m_floatIslandRank;

    private UGCBuildingBloodBar m_BloodBar;

    private BoxCollider m_Door;

    private bool __has_create_hero_icon = false;
    /// <summary>
    /// Set the first time the matching guard is spawned, so Update spawns each guard at most once,
    /// even after the guard is nulled.
    /// </summary>
    private bool hasCreateLeft;
    private bool hasCreateRight;
    /// <summary>
    /// Every keep distance that has a slot array, in creation order, so the death cleanup can walk
    /// all arrays.
    /// </summary>
    private List<int> m_KeepDistanceList = new List<int>();
    /// <summary>
    /// Keep distance to its array of 20 stand slots; each slot holds at most one actor's InstId,
    /// and 0 marks it free.
    /// </summary>
    private Dictionary<int, AttackPosInfo[]> m_DistanceToPosIndexDict = new Dictionary<int, AttackPosInfo[]>();
    /// <summary>
    /// Actor InstId to the keep distance of the slot array it last claimed from, used to release
    /// its old slot when the distance changes.
    /// </summary>
    private Dictionary<int, int> m_RequestIdToDistance = new Dictionary<int, int>();
    /// <summary>
    /// Indexed by slot parity, so even slots go right of centre and odd slots go left.
    /// </summary>
    private int[] m_DirArray = new int[] { 1, -1 };
    public NewUGCDefendHq(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group)
        : base(_baseBuildingInfo, _group)
    {
        // The headquarters sits at half the map's row width in x, and at two tiles plus 21 beyond
        // the last column in z.
        this.actorCache.Direction = Vector3.back;
        this.actorCache.Position = new Vector3(__stage.mapInfo.mapRows * UGCModuleDungeon.TILE_SIZE * 0.5f, 0, (__stage.mapInfo.mapColumns + 2) * UGCModuleDungeon.TILE_SIZE + 21);

        // Must run before Update spawns the guards, which read attack values from
        // m_floatIslandRank.
        this.CalculateProperties();

        // With no team skill configured, it logs and returns, so the preloads, the blood bar and
        // the before-hurt hook below are all skipped.
        if (this.actorInfoCache.Refdata.TeamSkillId == 0)
        {
            CatDebugger.LogError(string.Format("陷阱{0}的TeamSkill上技能数据没有配置！", actorCache.name));
            return;
        }
        // Preloads the effects used later: the explosion on death in NewUGCHq, the door in Update,
        // and the smoke on hurt.
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_Crystalexplosion_1");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("Prefab_Common_Door");


        Singleton<MaterialFactory>.Instance.DirectCreateCache("Race_851_Dead");
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_803_Smoke_01");
        GameObject bloodBar = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("UGCBuildingBloodBar"));
        m_BloodBar = bloodBar.GetComponent<UGCBuildingBloodBar>();
        // Parented to the headquarters actor so the bar moves with it, and it sits 17 units
        // forward in local space.
        m_BloodBar.gameObject.transform.SetParent(this.actorCache.transform);
        m_BloodBar.gameObject.transform.localPosition = new Vector3(0, 0.1f, 17);
        m_BloodBar.gameObject.transform.localRotation = Quaternion.identity;
        m_BloodBar.gameObject.transform.localScale = new Vector3(3, 1, 3);//随便写write死

        // Lets OnBeforeHurtHandler change each hit before the damage is applied.
        actorInfoCache.ActionCallBack_BeforeHurt.Add(OnBeforeHurtHandler);
    }


    public List<NewUGCBuilding> Turrents
    {
        get { return __turrents; }
    }

    public List<NewUGCBuilding> Traps
    {
        get { return __traps; }
    }

    public List<NewUGCBuilding> Barriers
    {
        get { return __barriers; }
    }

    public List<NewUGCStationHero> StationHero
    {
        get { return __stationHero; }
    }

    /// <summary>
    /// 驻守点（兵营）
    /// The strongholds in front of the headquarters, the nearest first; a fallen
    /// barrack leaves the queue.
    /// </summary>
    public Queue<NewUGCBuilding> Barracks { get; } = new Queue<NewUGCBuilding>();

    /// <summary>
    /// The hero stationed at the headquarters; it joins StationHero, which the headquarters
    /// updates and destroys with itself.
    /// </summary>
    public NewUGCStationHero stationHero
    {
        get { return __stationHero.Count > 0 ? __stationHero[0] : null; }
        set
        {
            if (value != null && !__stationHero.Contains(value))
            {
                __stationHero.Add(value);
            }
        }
    }

    public List<UGCModuleArmyFlag> ArmyFlags
    {
        get { return __armyFlag; }

    }

    public List<NewUGCBuilding> AttackTurret
    {
        get { return __attackTurrets; }
    }

    public List<NewUGCBuilding> AttackTrap
    {
        get { return __attackTraps; }
    }
    protected override void CalculateProperties()
    {
        // Level stays 0 outside PVP and Test view modes, so rank 0 data applies there.
        int level = 0;
        if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.PVP)
        {
            WorldMapModel wMMgr = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            WorldMapModel.UGCIsland islandUGCInfo;
            if (wMMgr.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out islandUGCInfo))
            {
                level = islandUGCInfo.islandLevel;
            }
            else
            {
                CatDebugger.LogError("初始化地方总部属性的时候找不到敌方数据，id ：" + UGCModuleDungeon.currentAttackBaseId);
            }
        }
        else if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.Test)
        {
            UGCCultivateModel ugcCtrl = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            level = ugcCtrl.castleData.level;
        }

        // The island rank sets max and current hit points alike, so the headquarters starts at
        // full health.
        m_floatIslandRank = RefFloatIslandRank.GetRefData(level);
        actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, m_floatIslandRank.CampHp);
        actorInfoCache.Properties.Set(ActorPropertyType.Hp, m_floatIslandRank.CampHp);
        // In a guide mission the hit points are halved, for example a CampHp of 10000 becomes
        // 5000; mission 1 then overrides both values with 3000.
        if (UGCModuleBattleManager.GetUGCGuideMission() > 0)
        {
            int hp = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
            hp /= 2;
            actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, hp);
            actorInfoCache.Properties.Set(ActorPropertyType.Hp, hp);
            if (UGCModuleBattleManager.GetUGCGuideMission() == 1)
            {
                actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, 3000);
                actorInfoCache.Properties.Set(ActorPropertyType.Hp, 3000);
            }
        }
    }
    public override void Update()
    {
        base.Update();
        // Once the headquarters is dead or gone, nothing below runs, so the owned lists stop being
        // ticked.
        if (actorCache == null || actorInfoCache == null || actorInfoCache.IsDead())
        {
            return;
        }
        // The door is created at a fixed world point with a box collider on the wall layer, and is
        // rebuilt whenever the reference reads as null.
        if (m_Door == null)
        {
            EffectCtrl door = Singleton<SFXPlay>.Instance.PlayInPos(new Vector3(33, 0, 66), "Prefab_Common_Door");
            m_Door = UGUITool.AddMissingComponent<BoxCollider>(door.gameObject);
            m_Door.center = new Vector3(0, 1, 3);
            m_Door.size = new Vector3(8, 9, 6);
            m_Door.gameObject.layer = Layer.WallLayer;
        }

        // Once every defending turret is gone, the door is hidden; nothing here shows it again.
        if (__turrents.Count == 0 && m_Door && m_Door.gameObject.activeSelf)
        {
            m_Door.gameObject.SetActive(false);
        }

        if (!hasCreateLeft)
        {
            hasCreateLeft = true;
            // Each guard gets a fresh instance id from the stage and is placed on the defending
            // group 2 with the headquarters' facing.
            this.m_LeftMonster = ActorInfo.CreateActor(__stage.GenerateActorInstId(), 6406, true, false, 1f);
            this.m_LeftMonster.Actor.DeadGroundHeight = true;
            this.m_LeftMonster.Position = m_LeftPosition;
            this.m_LeftMonster.Actor.Direction = actorCache.Direction;
            m_LeftMonster.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
            m_LeftMonster.GroupID = 2;
            m_LeftMonster.FighterType = EFighterType.Defencer;
            m_LeftMonster.Actor.IsProtecting = true;
            m_LeftMonster.Actor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
            // Guard attack values come from the same rank data as the headquarters' hit points.
            m_LeftMonster.Properties.Set(ActorPropertyType.PhysAtk, m_floatIslandRank.CampPhysAtk);
            m_LeftMonster.Properties.Set(ActorPropertyType.MagicAtk, m_floatIslandRank.CampMagicAtk);
        }

        if (!hasCreateRight)
        {
            hasCreateRight = true;
            this.m_RightMonster = ActorInfo.CreateActor(__stage.GenerateActorInstId(), 6406, true, false, 1f);
            this.m_RightMonster.Actor.DeadGroundHeight = true;
            this.m_RightMonster.Position = m_RightPosition;
            this.m_RightMonster.Actor.Direction = actorCache.Direction;
            m_RightMonster.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
            m_RightMonster.GroupID = 2;
            m_RightMonster.FighterType = EFighterType.Defencer;
            m_RightMonster.Actor.IsProtecting = true;
            m_RightMonster.Actor.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
            m_RightMonster.Properties.Set(ActorPropertyType.PhysAtk, m_floatIslandRank.CampPhysAtk);
            m_RightMonster.Properties.Set(ActorPropertyType.MagicAtk, m_floatIslandRank.CampMagicAtk);
        }

        // Loops run backwards so indices stay valid if an entry leaves its list while the loop
        // runs; army flags are removed here once IsOver.
        for (int i = __traps.Count - 1; i >= 0; i--)
        {
            __traps[i].Update();
        }

        for (int i = __attackTraps.Count - 1; i >= 0; i--)
        {
            __attackTraps[i].Update();
        }

        for (int i = __turrents.Count - 1; i >= 0; i--)
        {
            __turrents[i].Update();
        }

        for (int i = __barriers.Count - 1; i >= 0; i--)
        {
            __barriers[i].Update();
        }

        for (int i = __stationHero.Count - 1; i >= 0; i--)
        {
            __stationHero[i].Update();
        }

        for (int i = __armyFlag.Count - 1; i >= 0; i--)
        {
            __armyFlag[i].Update();
            if (__armyFlag[i].IsOver)
            {
                __armyFlag.RemoveAt(i);
            }
        }

        for (int i = __attackTurrets.Count - 1; i >= 0; i--)
        {
            __attackTurrets[i].Update();
        }
    }

    /// <summary>
    /// 改变防线类型
    /// </summary>
    /// <param name="actorInfo"></param>
    public void ChangeTurretGroup(ActorInfo actorInfo)
    {
        // Finds the building whose actor has this InstId on the actor's current side and passes it
        // to the building overload.
        if (actorInfo.FighterType == EFighterType.Attacker)
        {
            for (int i = 0; i < __attackTurrets.Count; i++)
            {
                if (__attackTurrets[i].ActorCache.InstId == actorInfo.InstId)
                {
                    ChangeTurretGroup(__attackTurrets[i]);
                    break;
                }
            }
        }
        else if (actorInfo.FighterType == EFighterType.Defencer)
        {
            for (int i = 0; i < __turrents.Count; i++)
            {
                if (__turrents[i].ActorCache.InstId == actorInfo.InstId)
                {
                    ChangeTurretGroup(__turrents[i]);
                    break;
                }
            }
            // A defending turret is also taken out of every army flag's TurretList, matched by
            // InstId.
            for (int i = 0; i < __armyFlag.Count; i++)
            {
                for (int j = __armyFlag[i].TurretList.Count - 1; j >= 0; j--)
                {
                    if (__armyFlag[i].TurretList[j].ActorCache.InstId == actorInfo.InstId)
                    {
                        __armyFlag[i].TurretList.RemoveAt(j);
                    }
                }
            }
        }
    }

    /// <summary>
    /// FightType is the turret's current side. The turret moves to the other side's list, and
    /// ChangeFightGroup runs only when it was found in the list it was expected in.
    /// </summary>
    public void ChangeTurretGroup(NewUGCBuilding ugcBuilding)
    {
        switch (ugcBuilding.FightType)
        {
            case EFighterType.Attacker:
                if (__attackTurrets.IndexOf(ugcBuilding) == -1)
                {
                    CatDebugger.Log("改变阵营的时候在攻击方找不到这个炮塔 : " + ugcBuilding.ActorCache.name);
                    return;
                }
                __attackTurrets.Remove(ugcBuilding);
                __turrents.Add(ugcBuilding);
                break;
            case EFighterType.Defencer:
                if (__turrents.IndexOf(ugcBuilding) == -1)
                {
                    CatDebugger.Log("改变阵营的时候在防守方找不到这个炮塔 : " + ugcBuilding.ActorCache.name);
                    return;
                }
                __turrents.Remove(ugcBuilding);
                __attackTurrets.Add(ugcBuilding);
                break;
        }
        ugcBuilding.ChangeFightGroup();
    }
    protected override void OnHurtHandler(int _value)
    {
        base.OnHurtHandler(_value);
        int hp = actorInfoCache.Properties.Get(ActorPropertyType.Hp).Value;
        int maxHp = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
        // The bar shows the remaining share, for example 1500 of 3000 hit points gives 0.5.
        m_BloodBar.SetProgress(hp / (float)maxHp);
        if (actorCache != null && actorCache.Animator)
        {
            Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, "E_803_Smoke_01", 1);
        }
    }

    private void OnBeforeHurtHandler(ActorInfo actorInfo, AttackInfo _attackInfo)
    {
        // While any defending turret stands, negative hurt is clamped to 0, hit points are
        // restored to max before the hit lands, and a protect tip is shown.
        if (__turrents.Count > 0)
        {
            if (_attackInfo.result.hurt < 0)
            {
                _attackInfo.result.hurt = 0;
            }
            int hp = actorInfoCache.Properties.Get(ActorPropertyType.Hp).Value;
            int maxHp = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
            if (hp != maxHp)
            {
                actorInfoCache.Properties.Set(ActorPropertyType.Hp, maxHp);
            }
            MsgSender.SendMsg(SendType.UGCShowMessage, GameMessage.GetLang("UGCCastleProtectTip"));
        }
    }

    protected override void OnDeadHandler()
    {
        // The base call plays the explosion and points the camera at the headquarters. Unhooking
        // the before-hurt callback stops the full-health reset after death.
        base.OnDeadHandler();
        actorInfoCache.ActionCallBack_BeforeHurt.Del(OnBeforeHurtHandler);

        if (m_LeftMonster != null)
        {
            m_LeftMonster.DeadBySelf();
            m_LeftMonster.Destroy();
            m_LeftMonster = null;
        }

        if (m_RightMonster != null)
        {
            m_RightMonster.DeadBySelf();
            m_RightMonster.Destroy();
            m_RightMonster = null;
        }

        if (m_BloodBar)
        {
            m_BloodBar.gameObject.SetActive(false);
        }
        // The dead headquarters' actor is shifted 19 units back along z.
        actorCache.Position += new Vector3(0f, 0f, -19f);
    }

    public override void Destroy()
    {
        // Guards are destroyed here without DeadBySelf, unlike in OnDeadHandler; every owned list
        // is destroyed and then cleared, but Barracks and FlagStack are left as they are.
        base.Destroy();

        if (m_LeftMonster != null)
        {
            m_LeftMonster.Destroy();
            m_LeftMonster = null;
        }

        if (m_RightMonster != null)
        {
            m_RightMonster.Destroy();
            m_RightMonster = null;
        }
        if (actorInfoCache != null)
        {
            actorInfoCache.ActionCallBack_BeforeHurt.Del(OnBeforeHurtHandler);
        }

        for (int i = 0; i < __turrents.Count; i++)
        {
            __turrents[i].Destroy();
        }
        m_Door = null;

        __turrents.Clear();

        for (int i = 0; i < __armyFlag.Count; i++)
        {
            __armyFlag[i].Destroy();
        }
        __armyFlag.Clear();

        for (int i = 0; i < __traps.Count; i++)
        {
            __traps[i].Destroy();
        }
        __traps.Clear();

        for (int i = 0; i < __barriers.Count; i++)
        {
            __barriers[i].Destroy();
        }
        __barriers.Clear();

        for (int i = 0; i < __attackTraps.Count; i++)
        {
            __attackTraps[i].Destroy();
        }
        __attackTraps.Clear();

        for (int i = 0; i < __attackTurrets.Count; i++)
        {
            __attackTurrets[i].Destroy();
        }
        __attackTurrets.Clear();

        for (int i = 0; i < __stationHero.Count; i++)
        {
            __stationHero[i].Destroy();
        }
        __stationHero.Clear();
    }



    /// <summary>
    /// One stand slot: the occupying actor's InstId, with 0 for free, and its world position.
    /// </summary>
    struct AttackPosInfo
    {
        public int occupiedActorInstId;
        public Vector3 position;
    }

    /// <summary>
    /// Picks the free or already-owned slot nearest the actor for this keep distance and claims it,
    /// returning the headquarters' position when none is usable.
    /// </summary>
    public Vector3 GetStandPosition(ActorInfo actorInfo, float distance)
    {
        // The slot array is keyed by the truncated distance plus 4. For example, a distance of 3.5
        // gives key 7, and slot 5 lies at x offset 2 * 0.8 * -1 = -1.6 and z offset -3.5 - 21 =
        // -24.5.
        int realKeepDistance = (int)distance + 4;
        if (!m_DistanceToPosIndexDict.ContainsKey(realKeepDistance))
        {
            AttackPosInfo[] positionarr = new AttackPosInfo[20];
            for (int i = 0; i < positionarr.Length; i++)
            {
                positionarr[i].occupiedActorInstId = 0;
                positionarr[i].position = this.Position + new Vector3((i / 2) * 0.8f * m_DirArray[i%2], 0, -distance - 21);
            }
            m_KeepDistanceList.Add(realKeepDistance);
            m_DistanceToPosIndexDict.Add(realKeepDistance, positionarr);
        }
        // If the actor held a slot under another keep distance, that slot is freed first, so an
        // actor holds at most one slot.
        if (m_RequestIdToDistance.ContainsKey(actorInfo.InstId) && m_RequestIdToDistance[actorInfo.InstId] != realKeepDistance)
        {
            AttackPosInfo[] positionarr = m_DistanceToPosIndexDict[m_RequestIdToDistance[actorInfo.InstId]];
            for (int i = 0; i < positionarr.Length; i++)
            {
                if (positionarr[i].occupiedActorInstId == actorInfo.InstId)
                {
                    positionarr[i].occupiedActorInstId = 0;
                    break;
                }
            }
            m_RequestIdToDistance[actorInfo.InstId] = realKeepDistance;
        }

        AttackPosInfo[] posarr = m_DistanceToPosIndexDict[realKeepDistance];
        float minDistance = float.MaxValue;
        int targetIndex = -1;
        int oActorIndex = -1;
        for (int i = 0; i < posarr.Length; i++)
        {
            // A slot outside every walkable polygon is freed and skipped.
            int index = PF.MovingObject.GetPointInPolygonIndex(posarr[i].position);
            if (index == -1)
            {
                posarr[i].occupiedActorInstId = 0;
                continue;
            }
            // A slot held by another actor is skipped, while the actor's own slot stays a
            // candidate and its index is remembered.
            if (posarr[i].occupiedActorInstId > 0)
            {
                if (posarr[i].occupiedActorInstId == actorInfo.InstId)
                {
                    oActorIndex = i;
                }
                else
                {
                    continue;
                }
            }
            float distanceActor = Vector3.SqrMagnitude(actorInfo.Position - posarr[i].position);
            if (distanceActor < minDistance)
            {
                targetIndex = i;
                minDistance = distanceActor;
            }
        }

        actorInfo.ActionCallBack_OnDead.Del(() => OnRequestStandPositionActorDead(actorInfo));
        if (targetIndex != -1)
        {
            // The death callback frees the actor's slot when it dies.
            actorInfo.ActionCallBack_OnDead.Add(() => OnRequestStandPositionActorDead(actorInfo));
            if (oActorIndex != -1)
            {
                // If the nearest slot is the one it already holds, the position is returned
                // unchanged; otherwise the old slot is released before the new one is claimed.
                if (oActorIndex == targetIndex)
                {
                    return posarr[oActorIndex].position;
                }
                else
                {
                    posarr[oActorIndex].occupiedActorInstId = 0;
                }
            }
            m_RequestIdToDistance[actorInfo.InstId] = realKeepDistance;
            posarr[targetIndex].occupiedActorInstId = actorInfo.InstId;
            return posarr[targetIndex].position;
        }
        else
        {
            return this.Position;
        }
    }

    /// <summary>
    /// Frees the first slot held by the actor across all keep distances and stops there, since
    /// claiming a slot releases any earlier one.
    /// </summary>
    void OnRequestStandPositionActorDead(ActorInfo actorInfo)
    {
        for (int i = 0; i < m_KeepDistanceList.Count; i++)
        {
            AttackPosInfo[] pos = m_DistanceToPosIndexDict[m_KeepDistanceList[i]];
            for (int j = 0; j < pos.Length; j++)
            {
                if (pos[j].occupiedActorInstId == actorInfo.InstId)
                {
                    pos[j].occupiedActorInstId = 0;
                    return;
                }
            }
        }
    }
}
