/*
 * Builds and runs one monster in a UGC island battle. The constructor creates the actor, chooses a
 * level from its side, the view mode, the guide mission and the attacked island, and scales its
 * stats through InitBattleProperties. It then registers the monster with the battle manager and
 * attaches a spawn effect and a shadow. Update switches the actor's AI on only during the Fight
 * phase. The death callback spawns any summons, stops the shadow and reports to the manager. A
 * separate static table maps each dungeon type to team ids, built on first lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// UGC模式怪物逻辑
/// </summary>
public class UGCModuleMonster
{
    private UGCActionType __action_type;
    private UGCModuleBattleManager m_BattleManager;
    private UGCModuleDungeon m_Stage;

    private int m_WayPointIndex;

    public RefMosterCard refMonsterCard;
    public Actor actorCache;
    public ActorInfo actorInfoCache;

    private int m_WayIndex;
    private EffectCtrl m_Shadow;

    private bool _end;

    /// <summary>
    /// Nine (x, z) offsets for summon spawn points, scaled by 0.5 in OnDead: the centre first, then
    /// the four orthogonal neighbours, then the four diagonals. For example, summon i = 3 uses (1,
    /// 0), which moves it 0.5 along x.
    /// </summary>
    private float [,] __summon_pos =  new float[,] {
            { 0,0 },
            { -1,0 },
            { 0,1 },
            { 1,0 },
            { 0,-1 },
            { -1,-1 },
            { -1,1 },
            { 1,-1 },
            { 1,1 },
        };

    List<Vector2> m_WayPoints = new List<Vector2>();


    private enum UGCActionType : int
    {
        Move = 0,
        Fight = 1,
        End = 2,
    }

    /// <summary>
    /// Order matters here. FighterType is set before any InitBattleProperties call because the
    /// guide override reads it. The actor's base properties are initialised before level scaling,
    /// because scaling multiplies the current values.
    /// </summary>
    public UGCModuleMonster(UGCModuleDungeon stage, UGCModuleBattleManager battleManager, RefMosterCard _refMonsterCard, EFighterType fightType,Vector3 bornPos,int wayIndex)
    {
        m_Stage = stage;
        m_BattleManager = battleManager;
        refMonsterCard = _refMonsterCard;
        m_WayIndex = wayIndex;

        // Defenders get the green material; every other fighter type gets red.
        ActorMatType matType = fightType == EFighterType.Defencer ? ActorMatType.Green : ActorMatType.Red;

        actorInfoCache = ActorInfo.CreateActor(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().GenerateActorInstId(), refMonsterCard.actorId, true, false, 1.0f, null, matType);

        actorCache = actorInfoCache.Actor;

        actorInfoCache.FighterType = fightType;


        // Hooks OnDead to the actor's death, so summons, shadow cleanup and the manager
        // notification all happen from the actor's own death path.
        actorInfoCache.ActionCallBack_OnDead.Add(() =>
        {
            OnDead();
        }, false);

        actorInfoCache.Position = bornPos;
        // Seeds the base stats that InitBattleProperties later reads and multiplies. Without this
        // call, level growth would have no base to scale.
        actorInfoCache.InitBattleProperties(-1, -1, -1, -1, false);

        // Attackers, and every monster in Test, L_1_1 or UGC test runs, get level 1 during a guide
        // mission. Otherwise they take the player's cultivated level, and a card missing from
        // UGCCultivateModel keeps its base stats unscaled.
        if(fightType == EFighterType.Attacker || UGCModuleDungeon.viewMode==UGCModuleDungeon.ViewMode.Test
            || UGCModuleDungeon.viewMode ==UGCModuleDungeon.ViewMode.L_1_1
            ||CatGame.isUGCTest)
        {
            //攻击方岛屿怪物等级取自玩家自己所研究的
            if(UGCModuleBattleManager.GetUGCGuideMission() > 0)
            {
                InitBattleProperties(1);
            }
            else
            {
                var model = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
                UGCMonster hasMonster;
                if (model.TryGetMonster(_refMonsterCard.cardId, out hasMonster))
                {
                    InitBattleProperties(hasMonster.level);
                }
            }
     
        }
        else if(UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.World)
        {
            //防守方岛屿怪物等级取自岛屿上的

            var worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            // Defenders in World view take their level from the attacked island. If the island is
            // not found, or has neither handled type, no level scaling is applied.
            WorldMapModel.UGCIsland ugcIslandInfo;
            if(worldMapModel.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId,out ugcIslandInfo))
            {
                //默认岛屿情报
                if(ugcIslandInfo.islandType == WorldMapModel.IslandType.UgcBaseIsland)
                {
                    // A base island with no prefab uses the card's own cardLv outside the guide
                    // mission.
                    if (ugcIslandInfo.prefabId == 0)
                    {
                        if(UGCModuleBattleManager.GetUGCGuideMission() >0)
                        {
                            InitBattleProperties(1);
                        }
                        else
                        {
                            InitBattleProperties(refMonsterCard.cardLv);
                        }
                    }
                    else
                    {
                        if (UGCModuleBattleManager.GetUGCGuideMission() > 0)
                        {
                            InitBattleProperties(1);
                        }
                        else
                        {
                            var refUgcBaseIslandPrefab = RefUGCBaseIslandPrefab.GetRefData(ugcIslandInfo.prefabId);
                            var refUgcForm = RefUgcForm.GetRefData(refUgcBaseIslandPrefab.formId, refUgcBaseIslandPrefab.level);
                            // cardLevel is indexed by rarity minus one. For example, cardRare 3
                            // reads cardLevel[2].
                            InitBattleProperties(refUgcForm.cardLevel[refMonsterCard.cardRare - 1]);
                        }

                    }
                }
                else if(ugcIslandInfo.islandType == WorldMapModel.IslandType.UgcResIsland)
                {
                    if(ugcIslandInfo.prefabId == 0)
                    {
                        if (UGCModuleBattleManager.GetUGCGuideMission() > 0)
                        {
                            InitBattleProperties(1);
                        }
                        else
                        {
                            // A resource island with no prefab carries its own form id and level,
                            // read through the UgcResIslandInfo view of the island record.
                            var resInfo = ugcIslandInfo as WorldMapModel.UgcResIslandInfo;
                            var refUgcForm = RefUgcForm.GetRefData(resInfo.formId, resInfo.islandLevel);
                            InitBattleProperties(refUgcForm.cardLevel[refMonsterCard.cardRare - 1]);
                        }
                    }
                    else
                    {
                        if (UGCModuleBattleManager.GetUGCGuideMission() > 0)
                        {
                            InitBattleProperties(1);
                        }
                        else
                        {
                            var refUgcResIslandPrefab = RefUGCResIslandPrefab.GetRefData(ugcIslandInfo.prefabId);
                            var refUgcForm = RefUgcForm.GetRefData(refUgcResIslandPrefab.formId, refUgcResIslandPrefab.level);
                            InitBattleProperties(refUgcForm.cardLevel[refMonsterCard.cardRare - 1]);
                        }
                    }
                }
            }

        }

        // During a guide mission the level property is forced to 1 on every path, including paths
        // where no InitBattleProperties call happened.
        if (UGCModuleBattleManager.GetUGCGuideMission() > 0)
        {
            actorInfoCache.Properties.Set(ActorPropertyType.MonstetLevel, 1);
        }



        // The life bar is created only after all stat changes, so it starts from the final values.
        actorCache.InitLifeBar();
        if (fightType == EFighterType.Defencer)
        {
            // Defenders face back and attackers face forward, so the two sides spawn facing each
            // other along z.
            actorCache.Direction = Vector3.back;
        }
        else
        {
            actorCache.Direction = Vector3.forward;
        }

        // The fighter type is passed both as an int and as the enum.
        m_BattleManager.AddActor(actorInfoCache, (int)fightType, fightType);

        //无碰撞单位
        if(actorInfoCache.Refdata.collideWithOther == 0)
        {
            // Cards whose ref data sets collideWithOther to 0 pass through other units.
            actorCache.IgnoreUnitCollisions(true);
        }



        Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, "E_Getway_2");

        //播放阴影
        m_Shadow= Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, actorInfoCache.Refdata.ugcshadow);
        // The shadow sits 0.01 above the actor's origin. It is kept in m_Shadow so OnDead can stop
        // it.
        m_Shadow.transform.localPosition = new Vector3(0,0.01f,0);

        _end = false;
    }

    /// <summary>
    /// The lane index given at construction. Summons pick their lane through the manager instead of
    /// copying this value.
    /// </summary>
    public int WayIndex
    {
        get
        {
            return m_WayIndex;
        }
    }

    /// <summary>
    /// Multiplies each of the five stats by (1 + growFix) from the card's ref data at the given
    /// level. For example, MaxHp 1000 with growFix 0.5 becomes 1500, and Hp is set to the same
    /// value so the monster starts full. Because the stats are multiplied in place, a second call
    /// would compound them, and each constructor path makes at most one call.
    /// </summary>
    private void InitBattleProperties(int level)
    {
        RefMosterCard refMonsterCard = RefMosterCard.GetRefData(this.refMonsterCard.cardId, level);

        //初始化怪物属性 等级
        actorInfoCache.Properties.Set(ActorPropertyType.MonstetLevel, level);

        float value = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
        value = value * (1 + refMonsterCard.growFix);
        actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, value);
        actorInfoCache.Properties.Set(ActorPropertyType.Hp, value);

        value = actorInfoCache.Properties.Get(ActorPropertyType.PhysAtk).Value;
        value = value * (1 + refMonsterCard.growFix);
        actorInfoCache.Properties.Set(ActorPropertyType.PhysAtk, value);

        value = actorInfoCache.Properties.Get(ActorPropertyType.MagicAtk).Value;
        value = value * (1 + refMonsterCard.growFix);
        actorInfoCache.Properties.Set(ActorPropertyType.MagicAtk, value);

        value = actorInfoCache.Properties.Get(ActorPropertyType.PhysDef).Value;
        value = value * (1 + refMonsterCard.growFix);
        actorInfoCache.Properties.Set(ActorPropertyType.PhysDef, value);

        value = actorInfoCache.Properties.Get(ActorPropertyType.MagicDef).Value;
        value = value * (1 + refMonsterCard.growFix);
        actorInfoCache.Properties.Set(ActorPropertyType.MagicDef, value);


        //计算怪物受全局技能影响
        List<int> tempInt = new List<int>();
        // Each card type gets its three type-specific passives plus the same four shared ones. An
        // unknown type only logs a message, and no passives are applied.
        switch (this.refMonsterCard.CardType)
        {
            case UGCCardGroupType.Card_Melee:
                tempInt.Add((int)UGCPassvitySkillType.FightMelee);
                tempInt.Add((int)UGCPassvitySkillType.FightMelee2);
                tempInt.Add((int)UGCPassvitySkillType.FightMelee3);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee2);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee3);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee4);
                break;
            case UGCCardGroupType.Card_Ranged:
                tempInt.Add((int)UGCPassvitySkillType.FightDistance);
                tempInt.Add((int)UGCPassvitySkillType.FightDistance2);
                tempInt.Add((int)UGCPassvitySkillType.FightDistance3);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee2);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee3);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee4);
                break;
            case UGCCardGroupType.Card_Fly:
                tempInt.Add((int)UGCPassvitySkillType.FightFly);
                tempInt.Add((int)UGCPassvitySkillType.FightFly2);
                tempInt.Add((int)UGCPassvitySkillType.FightFly3);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee2);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee3);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee4);
                break;
            case UGCCardGroupType.Card_Siege:
                tempInt.Add((int)UGCPassvitySkillType.FightSiege);
                tempInt.Add((int)UGCPassvitySkillType.FightSiege2);
                tempInt.Add((int)UGCPassvitySkillType.FightSiege3);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee2);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee3);
                tempInt.Add((int)UGCPassvitySkillType.CandleMelee4);
                break;
            default:
                CatDebugger.Log(string.Format("计算怪物 {0} 受全局技能影响的时候发现类型出错 {1}", actorCache.name, this.refMonsterCard.CardType));
                break;
        }

        // The passives run after the growth multiply and before the guide or difficulty
        // adjustments below.
        for (int i = 0; i < tempInt.Count; ++i)
        {
            m_BattleManager.CalculatePassivity(actorInfoCache, (UGCPassvitySkillType)tempInt[i]);
        }




        // In the guide mission, defenders get a flat 800 HP, which replaces the growth and passive
        // results, and four times their PhysAtk (50 becomes 200). Attackers are left as they are.
        if (UGCModuleBattleManager.GetUGCGuideMission() > 0)
        {
            //新手引导关
            if (actorInfoCache.FighterType == EFighterType.Defencer)
            {
                //防守方怪物血量800,物攻提升
                actorInfoCache.Properties.Set(ActorPropertyType.MaxHp,800);
                actorInfoCache.Properties.Set(ActorPropertyType.Hp, 800);

                value = actorInfoCache.Properties.Get(ActorPropertyType.PhysAtk).Value;
                value = value * 4;
                actorInfoCache.Properties.Set(ActorPropertyType.PhysAtk, value);
            }

        }
        else
        {
            //调整难度系数
            if (m_Stage.needToFixDifficulty)
            {
                // When the stage asks for difficulty correction, all five stats are multiplied by
                // one configured factor. For example, a factor of 1.2 turns PhysAtk 100 into 120,
                // and Hp is reset to the new MaxHp.
                var fix = RefGeneral.GetFloatValue("UgcDiffDegreeOfDifficulty",0);
                value = actorInfoCache.Properties.Get(ActorPropertyType.PhysAtk).Value;
                value = value * fix;
                actorInfoCache.Properties.Set(ActorPropertyType.PhysAtk, value);

                value = actorInfoCache.Properties.Get(ActorPropertyType.MagicAtk).Value;
                value = value * fix;
                actorInfoCache.Properties.Set(ActorPropertyType.MagicAtk, value);


                value = actorInfoCache.Properties.Get(ActorPropertyType.PhysDef).Value;
                value = value * fix;
                actorInfoCache.Properties.Set(ActorPropertyType.PhysDef, value);


                value = actorInfoCache.Properties.Get(ActorPropertyType.MagicDef).Value;
                value = value * fix;
                actorInfoCache.Properties.Set(ActorPropertyType.MagicDef, value);

                value = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
                value = value * fix;
                actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, value);
                actorInfoCache.Properties.Set(ActorPropertyType.Hp, value);

            }

        }

        tempInt.Clear();
        tempInt = null;
    }

    /// <summary>
    /// Adds an extra callback to the same death list that already holds OnDead.
    /// </summary>
    public void AddDeadCallBack(Action callback)
    {
        actorInfoCache.ActionCallBack_OnDead.Add(callback, false);
    }

    /// <summary>
    /// Returns early after Destroy or death. The AI is enabled only while the battle is in the
    /// Fight phase, and the enable call is made only when the state actually changes.
    /// </summary>
    public void Update()
    {
        if (actorInfoCache == null || actorInfoCache.IsDead())
            return;

        if (m_BattleManager.battlePhase != UGCModuleBattleManager.BattlePhase.Fight)
        {
            if (actorCache.AI.enabled)
            {
                actorCache.EnableAIControl(false);
            }
            return;
        }
        else
        {
            if (!actorCache.AI.enabled)
            {
                actorCache.EnableAIControl(true);
            }
        }
    }

    /// <summary>
    /// 怪物阵亡
    /// </summary>
    /// <returns></returns>
    bool OnDead()
    {
        //召唤
        if (refMonsterCard.summonCardId != 0)
        {
            // Creates summonCardCount monsters of summonCardId on the dead monster's side. Each
            // new monster registers itself with the manager inside its constructor, so the local
            // variable is not kept.
            for (int i = 0; i < refMonsterCard.summonCardCount; ++i)
            {
                var refMonsterCard = RefMosterCard.GetRefData(this.refMonsterCard.summonCardId);
                var deadPos = actorCache.Position;
                var bornPos = new Vector3(deadPos.x + __summon_pos[i % 9, 0]*0.5f, actorCache.Position.y, actorCache.Position.z + __summon_pos[i % 9, 1] * 0.5f);
                // If the offset point lies outside every navigation polygon (index -1), the summon
                // spawns exactly where the dead monster stood.
                if (PF.MovingObject.GetPointInPolygonIndex(bornPos) == -1)
                {
                    bornPos = actorCache.Position;
                }

                UGCModuleMonster moduleMonster = new UGCModuleMonster(m_Stage, m_BattleManager
                    , refMonsterCard, actorInfoCache.FighterType, bornPos, m_BattleManager.GetWayIndex(actorInfoCache.FighterType));
            }
        }

        //召唤 疠鼠
        if(UnityEngine.Random.Range(0.0f,1.0f)<0.2f)
        {
            if (actorInfoCache.DotMgr.GetDotPile(DotType.Plague)!=null)
            {
                var refMonsterCard = RefMosterCard.GetRefData(1300);
                UGCModuleMonster moduleMonster = new UGCModuleMonster(m_Stage, m_BattleManager,
                    refMonsterCard, EFighterType.Defencer, actorCache.Position, m_BattleManager.GetWayIndex(actorInfoCache.FighterType));
            }
        }


        // The shadow reference is cleared after stopping, so the effect is stopped only once.
        if (m_Shadow)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_Shadow);
            m_Shadow = null;
        }
        // The manager is told last, after all summons have been created and registered.
        m_BattleManager.OnMonsterDead(this);
        return true;
    }



    /// <summary>
    /// Drops the actor references, which makes Update return immediately from then on.
    /// </summary>
    public void Destroy()
    {
        actorCache = null;
        actorInfoCache = null;
    }
}


/// <summary>
/// A static lookup from dungeon type to team-formation ids, filled on the first Get call.
/// </summary>
public static class DungeonTeamIds
{
    //每个副本对应的teamids
    //每个副本根据一定的规则 定制自己独特的阵型配置
    static bool b_init = false;
    static Dictionary<EDungeonType,byte[]> d_dungeonTeamsDic = new Dictionary<EDungeonType, byte[]>();
    /// <summary>
    /// The team type's enum value is the array index. For example, AsyncBattle returns 4 for index
    /// 0 and 9 for index 1. A missing dungeon type or an index past the end logs an error before
    /// the lookup proceeds.
    /// </summary>
    public static byte Get(EDungeonType _dungeonType,EDungeonTeamType _dungeonTeamType)
    {
        if(b_init == false)
        {
            init();
        }

        byte[] dByteDatas = null;
        bool isExit = d_dungeonTeamsDic.TryGetValue(_dungeonType, out dByteDatas);
        if (isExit == false)
        {
            CatDebugger.LogError("DungeonTeamIds err 1");
        }

        int ind = (int)_dungeonTeamType; // 按照enum类型 来找对应的ids
        if (dByteDatas.Length - 1 < ind)
        {
            CatDebugger.LogError("DungeonTeamIds err 2");
        }
        return dByteDatas[ind];
    }




    /// <summary>
    /// Registers one id array per dungeon type. Most types have a single id, and AsyncBattle has
    /// two. b_init is set only after every entry is added.
    /// </summary>
    private static void init()
    {
        
        //随着游戏系统不断扩充 这里也得相应的补充
        d_dungeonTeamsDic.Add(EDungeonType.LevelChallenge, new byte[] { 1 });
        d_dungeonTeamsDic.Add(EDungeonType.Duelist, new byte[] { 2 });
        d_dungeonTeamsDic.Add(EDungeonType.GlobalDungeon, new byte[] { 1 });//和主线副本的阵型配置通用
        d_dungeonTeamsDic.Add(EDungeonType.GuildWar5V5, new byte[] { 10 });

        d_dungeonTeamsDic.Add(EDungeonType.N_3V3, new byte[] { 3 });
        d_dungeonTeamsDic.Add(EDungeonType.AsyncBattle, new byte[] { 4,9 });
        d_dungeonTeamsDic.Add(EDungeonType.N_PVE, new byte[]{2 });
        d_dungeonTeamsDic.Add(EDungeonType.UGCMode, new byte[] { 6 });
        d_dungeonTeamsDic.Add(EDungeonType.BossInvade, new byte[] { 7});
        d_dungeonTeamsDic.Add(EDungeonType.Tower, new byte[] { 8 });
        d_dungeonTeamsDic.Add(EDungeonType.Trial, new byte[] { 1 });//和主线副本的阵型配置通用
        d_dungeonTeamsDic.Add(EDungeonType.WorldBoss, new byte[] { 16 });
        d_dungeonTeamsDic.Add(EDungeonType.MeleeBattle, new byte[] { 17 });

        b_init = true;
    }
}
