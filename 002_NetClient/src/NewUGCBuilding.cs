/*
 * Wraps one building from the map snapshot as a battle actor. The constructor resolves the actor
 * ref id from the building type and creates the ActorInfo. It hooks hurt and death callbacks,
 * places the actor at its tile centre, registers buildings other than headquarters with the battle
 * manager and turns turrets toward the enemy. On death, the virtual handler runs and the battle
 * manager is notified. Then both actor references are cleared, so IsDead reports true and the
 * position and id getters fall back to defaults. Subclasses extend it through OnHurtHandler,
 * OnDeadHandler, Update and Destroy.
 */
using UnityEngine;

public class NewUGCBuilding
{
    public bool isUnderController = false;  //是否受控
    /// <summary>
    /// Set by AddUnderController and zeroed by ClearUnderController.
    /// </summary>
    public float underControllerTime = 0;   //受控计时器
    private EffectCtrl m_ControllerEffect = null;   //受控制特效

    protected UGCModuleDungeon __stage = null;
    protected UGCModuleBattleManager __battle_manager = null;

    protected Actor   actorCache = null;
    protected ActorInfo actorInfoCache = null;
    
    /// <summary>
    /// 从地图快照获取的基本数据
    /// </summary>
    public UGCBuildingMapInfo.UGCBuildingBase   baseBuildingInfo = null;
    public NewUGCBuilding parent = null;   //挂载在base上

    /// <summary>
    /// The castle editor's component on this building's model, while the building is shown there.
    /// </summary>
    public UGCBuilding editBuilding = null;

    public NewUGCBuilding(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo , int _group)
    {
        __stage = DungeonMgr.Instance.GetCurrentDungeonStage() as UGCModuleDungeon;
        __battle_manager = __stage.BattleMgr as UGCModuleBattleManager;
        baseBuildingInfo = _baseBuildingInfo;

        // Used as-is for any building type not listed in the switch below.
        int refActorId = 10000;

        switch (baseBuildingInfo.type)
        {
            case UGC_BUILDING_TYPE.DEFEND_HQ:
            case UGC_BUILDING_TYPE.ATTACK_HQ:
            {
                // Both headquarters types read their actor id from the barrack table; traps,
                // turrets and barriers read theirs from the trap table.
                RefBarrack refBarrack = RefBarrack.GetRefData(baseBuildingInfo.id, baseBuildingInfo.level);
                refActorId = refBarrack.actorId;
                break;
            }
            case UGC_BUILDING_TYPE.TRAP:
            case UGC_BUILDING_TYPE.TURRET:
            case UGC_BUILDING_TYPE.BARRIER:
            {
                RefUGCTrap refTrap = RefUGCTrap.GetRefData(baseBuildingInfo.id, baseBuildingInfo.level);               
                refActorId = refTrap.actorID;
                break;

            }
        }

        RefActor refActor = RefActor.GetRefData(refActorId);
        RefActorEffects.PreLoadActorEffect(refActor.Id, 1);
        __stage.PreLoadAllSkillHitEvent(refActor);

        //create ActorInfo in battle
        actorInfoCache = ActorInfo.CreateActor(__stage.GenerateActorInstId(), refActorId, true, false, 1.0f, null, ActorMatType.InGame); 
        actorCache = actorInfoCache.Actor;

        // The lambdas forward to private handlers, which call the virtual hooks subclasses
        // override.
        actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => { OnHurt(_damge); });
        actorInfoCache.ActionCallBack_OnDead.Add(() => { OnDead(); });

        actorInfoCache.InitBattleProperties(-1, -1, -1, -1, false);
        actorCache.EnableAIControl(false);
        // Row (map y) sets world x and Columnn (map x) sets world z, the same tile-centre formula
        // as BornPosition.
        actorCache.Position = new Vector3(Row * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE * 0.5f, 0, Columnn * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE * 0.5f);



        // Every type other than DEFEND_HQ and ATTACK_HQ, barriers included, joins the battle
        // manager. The group number doubles as the fighter type.
        if (Type != UGC_BUILDING_TYPE.DEFEND_HQ && Type != UGC_BUILDING_TYPE.ATTACK_HQ || Type == UGC_BUILDING_TYPE.BARRIER)
        {
            __battle_manager.AddActor(actorInfoCache, _group, (EFighterType)_group);
        }
        
        // Attacker turrets face +z; any other side, None included, faces -z.
        if(FightType == EFighterType.Attacker)
        {
            if(Type == UGC_BUILDING_TYPE.TURRET)
                actorCache.Direction = Vector3.forward;
            
        }
        else
        {
            if(Type == UGC_BUILDING_TYPE.TURRET)
                actorCache.Direction = Vector3.back;
           
        }
        

        // Ground height is refreshed after the position has been set.
        actorCache.RefreshGroundHeight();


    }

    public Actor ActorCache
    {
        get
        {
            return actorCache;
        }
    }

    /// <summary>
    /// Returns 0 once the actor has been cleared by death or Destroy.
    /// </summary>
    public int InstanceID
    {
        get 
        {
            if(actorCache != null)
            {
                return actorCache.InstId;
            }
            return 0;
        }
    }

    public EFighterType FightType
    {
        get
        {
            if(actorInfoCache != null)
            {
                return actorInfoCache.FighterType;
            }

            return EFighterType.None;
        }
    }

    public int BuildingId
    {
        get
        {
            if(baseBuildingInfo != null)
            {
                return baseBuildingInfo.id;
            }

            return 0;
        }
    }

    public UGC_BUILDING_TYPE Type
    {
        get
        {
            if (baseBuildingInfo != null)
            {
                return baseBuildingInfo.type;
            }
            return UGC_BUILDING_TYPE.NONE;
        }
    }

    public int Row
    {
        get
        {
			// Truncates the map coordinate to an int.
			if(baseBuildingInfo != null)
			{
				return (int)baseBuildingInfo.mapPosition.y;
			}
            return 0;
        }
    }

    public int Columnn
    {
        get
        {
			if(baseBuildingInfo != null)
			{
				return (int)baseBuildingInfo.mapPosition.x;
			}
            return 0;
        }
    }

    public virtual Vector3 Position
    {
        get
        {
            if(actorCache != null)
            {
                return actorCache.Position;
            }
            return Vector3.zero;
        }
        // Writes are ignored once the actor has been cleared.
        set
        {
            if (actorCache != null)
            {
                actorCache.Position = value;
            }
        }
    }

    //This Should be implement by derived type
    public virtual void ChangeFightGroup()
    {

    }

    //此方法只能保证建筑可明确作为真正的Battle单位的Actor的计算
    protected virtual void CalculateProperties()
    {

    }

    public virtual void Update()
    {

    }

    /// <summary>
    /// 被武器烟幕弹控制
    /// </summary>
    /// <param name="refUgcglobalSkill"></param>
    public void AddUnderController(RefUGCGlobalSkill refUgcglobalSkill)
    {
        // A new control replaces the remaining time instead of adding to it. The previous effect
        // is stopped so only one plays.
        underControllerTime = refUgcglobalSkill.controllTime;

        //停止之前的特效
        if (m_ControllerEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_ControllerEffect);
            m_ControllerEffect = null;
        }

        if (!string.IsNullOrEmpty(refUgcglobalSkill.controllEffect))
        {
            m_ControllerEffect = Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, refUgcglobalSkill.controllEffect);

            // Widens the effect by a quarter on x and z.
            m_ControllerEffect.transform.localScale = new Vector3(1.25f, 1, 1.25f);
        }
    }

    public void ClearUnderController()
    {
        underControllerTime = 0;

        if (m_ControllerEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_ControllerEffect);
            m_ControllerEffect = null;
        }
    }

    /// <summary>
    /// 获取建筑的出生点
    /// </summary>
    public Vector3  BornPosition
    {
        get
        {
            // Computed from the map info, so it still gives the tile centre after death, when
            // Position returns zero. For example, map (4, 1) with a tile size of 5 gives (7.5, 0,
            // 22.5).
            return new Vector3(baseBuildingInfo.mapPosition.y  * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE * 0.5f, 0, baseBuildingInfo.mapPosition.x * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE * 0.5f);
        }
    }

    public float Radius
    {
        get
        {
			if(actorCache != null)
			{
				return actorCache.GetRadius();
			}

            return 0;
        }
    }

    public Actor GetActor()
    {
        return actorCache;
    }

    public void Hurt(int _damge_value)
    {
        // Any hit to the defending headquarters sets its Hp to 0, whatever the damage value.
        if (baseBuildingInfo.type == UGC_BUILDING_TYPE.DEFEND_HQ)   //总部受到的伤害和其他的不一样
        {
            actorInfoCache.Properties.Set(ActorPropertyType.Hp, 0);
        }
        else
        {
            actorInfoCache.HurtBySelf(_damge_value);
        }
    }


    /// <summary>
    /// The subclass handler runs first, while the actor references are still set. Then the battle
    /// manager is notified, and finally the references are cleared.
    /// </summary>
    private bool OnDead()
    {

        OnDeadHandler();

        __battle_manager.OnBuildingDead(this);

        actorCache = null;
        actorInfoCache = null;

        return true;
    }

    private void OnHurt(int _value)
    {
        OnHurtHandler(_value);
    }


    protected virtual void OnHurtHandler(int _value)
    {
        //Do Nothing Here
    }

    protected virtual void OnDeadHandler()
    {
        //Do Nothing Here
    }

	/// <summary>
	/// Only drops references; no effect is stopped and the actor is not removed from the battle
	/// here.
	/// </summary>
	public virtual void Destroy()
	{
        __stage = null;
        __battle_manager = null;
        actorCache = null;
        actorInfoCache = null;
    }


    /// <summary>
    /// Has no effect once the building is dead.
    /// </summary>
    public void SetIsInvincible(bool _value)
    {
        if(actorCache != null)
        actorCache.IsProtecting = _value;
    }

    /// <summary>
    /// Also true after Destroy, since that clears both references.
    /// </summary>
    public bool IsDead()
    {
        //这里的建筑要么活着活着要么死亡。无OBJECT_STATE.BJS_INVALID状态
        return (null == actorCache || null == actorInfoCache || actorInfoCache.IsDead());
    }
}
