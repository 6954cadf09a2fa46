/*
 * Runs one battle on a user-built map between an attacking side and a defending headquarters with
 * army flags, turrets, traps, barriers and station heroes; the attacker spends regenerating energy
 * to send monsters down a tiled path. Awake reads tuning values and waits for the EnterStage
 * message. PreloadFight turns the map's walkable tile list into path-finder polygons, three-lane
 * turning corners, road and build tile records and the defence objects, and StartBattle starts the
 * per-frame StandBy countdown and Fight phase. Victory comes from OnBuildingDead on the defend
 * headquarters, defeat from the timer or the last attacking hero dying; both report by island type
 * and open a result window. Two scripted guides, chosen by a static part number, run as numbered
 * phase state machines inside Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using LuaFramework;
using LuaInterface;
using NetClient;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// UGC关卡动态管理
///     包括创建关卡创建
///     包括关卡自身的逻辑整合
/// </summary>
public class UGCModuleBattleManager : BaseBattleManager
{
    /// <summary>
    /// Update does work only in StandBy, which counts m_StandByTime down and then switches to
    /// Fight, and in Fight, which runs the whole battle. GuideWaitting, Guide and Over leave the
    /// frame idle apart from UpdateGuide, and LateUpdate also steers the camera only in Fight.
    /// </summary>
    public enum BattlePhase
    {
        GuideWaitting,
        StandBy,
        Fight,
        Guide,
        Over,
    }

    /// <summary>
    /// 战斗阶段
    /// </summary>
    BattlePhase m_BattlePhase = BattlePhase.StandBy;
    /// <summary>
    /// Read-only view of m_BattlePhase; only methods of this class change the phase.
    /// </summary>
    public BattlePhase battlePhase
    {
        get { return m_BattlePhase; }
    }

    /// <summary>
    /// 奔跑的怪物列表
    /// </summary>
    [NonSerialized] public List<UGCModuleMonster> attackWayMonsterList = new List<UGCModuleMonster>();

    /// <summary>
    /// 怪物字典
    /// </summary>
    [NonSerialized] public Dictionary<int, UGCModuleMonster> idToMonsterDict = new Dictionary<int, UGCModuleMonster>();

    /// <summary>
    /// 此字典储存的是每一个炮塔对应的多边形
    /// </summary>
    private Dictionary<int, List<PF.Vector>> m_TurretIdToPolygonIndex = new Dictionary<int, List<PF.Vector>>();

    /// <summary>
    /// Stays false until StartBattle. Update returns before base.Update and all battle logic while
    /// it is false, so loading and stand-by setup cannot advance the battle.
    /// </summary>
    bool m_BattleStart = false; //是否开始

    UGCModuleDungeon m_Stage = null; //关卡数据

    public UGCModuleDungeon StageCache
    {
        get
        {
            // The stage is fetched lazily from DungeonMgr with an as cast, so the getter yields
            // null when the current stage is not a UGCModuleDungeon, and then repeats the lookup
            // on every access.
            if (m_Stage == null)
            {
                m_Stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as UGCModuleDungeon;
            }
            return m_Stage;
        }
    }

    /// <summary>
    /// Both headquarters are created in PreloadFight and nulled on teardown; Update's Fight case,
    /// CreateTrap and defendStrongHold all need them to exist.
    /// </summary>
    [NonSerialized] public NewUGCAttackHq attackHq;
    [NonSerialized] public NewUGCDefendHq defendHq;

    /// <summary>
    /// The battle tuning asset the stage loaded (tile size, times, round lengths).
    /// </summary>
    public NewUGCConfigs UgcConfigs
    {
        get { return StageCache.ugcConfig; }
    }

    /// <summary>
    /// The round-timed card drive that flags and barracks speed up when they fall. This battle
    /// sends troops on energy instead and creates neither, so nothing sets it here.
    /// </summary>
    [NonSerialized] public NewUGCMonsterCardManager MonsterCardManager;

    UGCModuleGlobalSkillManager m_GlobalSkillManager = null;

    /// <summary>
    /// Created in Awake with the stage and this manager. OnDungeonLoadFinished initializes it,
    /// Update ticks it during Fight, and OnDestroy or DoQuitStage uninitialize it and drop the
    /// reference.
    /// </summary>
    public UGCModuleGlobalSkillManager GlobalSkillManager
    {
        get { return m_GlobalSkillManager; }
    }

    /// <summary>
    /// Seconds the attacker has left. It is set when the stage is entered, shifted by passive
    /// skills, counted down in Fight only outside the guides, and clamped to 0 when HandleFail
    /// fires; once it falls to CONF_UGCCountDownTime it also switches energy regen to
    /// m_RecoverSpeed1.
    /// </summary>
    [NonSerialized] public float gameOverCd = 0.0f;

    /// <summary>
    /// The base limit in seconds before passive adjustments; only gameOverCd is counted down.
    /// </summary>
    [NonSerialized] public float timeLimit = 0.0f; //时间限制

    /// <summary>
    /// Ids of attacking heroes still alive. Every id here must also be a key in heroSwitchCdDict,
    /// because Update and IsHeroSwitchEnable index that dictionary directly; AddHero and
    /// OnActorDead keep the two in step.
    /// </summary>
    [NonSerialized] public List<int> heroIdList = new List<int>(); //玩家选择的英雄

    /// <summary>
    /// Remaining switch cooldown in seconds per hero id, counted down to 0 during Fight only.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, float> heroSwitchCdDict = new Dictionary<int, float>(); //所有英雄的切换CD

    int m_AttackSelectWayIndex = 0;
    int m_DefendSelectWayIndex = 0;

    /// <summary>
    /// Attacker energy. It starts at UGCInitialCost, grows during Fight and is spent by
    /// CreateAttackMonster; the guides compare it against 4 and 10 to show button hints.
    /// </summary>
    [NonSerialized] public float currentEnegry = 0f;
    /// <summary>
    /// Cap read from UGCTotalCost; Update snaps energy back to it whenever energy reaches or passes
    /// it.
    /// </summary>
    float m_TotalEnegryLimit = 0f;
    /// <summary>
    /// Normal regen per second, UGCRecoverCostNum divided by UGCRecoverTime: 3 per 6 seconds gives
    /// 0.5 per second.
    /// </summary>
    float m_RecoverSpeed = 0f;

    /// <summary>
    /// Regen per second once the remaining time falls to CONF_UGCCountDownTime, computed as 1 /
    /// UGCInitialDoubleCost: a value of 2 gives 0.5 per second.
    /// </summary>
    float m_RecoverSpeed1 = 0f;

    /// <summary>
    /// StandBy countdown in seconds, loaded from ugcConfig.standByTime when the stage is entered.
    /// </summary>
    float m_StandByTime = 0.0f;


    #region  相机设置

    private int m_CameraSplitRage = 5;
    /// <summary>
    /// 镜头水平角度
    /// </summary>
    private float[] m_CameraRotateValueList = null;

    #endregion

    #region 路径设置

    /// <summary>
    /// Every polygon handed to PF.PathFinder. InitializePath and CreateTrap fill it, and
    /// RemoveTurretPolygon and ChangeTurretPolygon clear the path finder and re-add everything from
    /// this list, so it must hold every polygon the path finder should keep.
    /// </summary>
    [NonSerialized] public List<List<PF.Vector>> m_BasePathPolygon = new List<List<PF.Vector>>();

    /// <summary>
    /// Road tiles on the walkable list, keyed by tile.y * 11 + tile.x: tile (3, 2) has key 2 * 11 +
    /// 3 = 25. CreateTrap computes keys with the same formula to look them up.
    /// </summary>
    [NonSerialized] public Dictionary<int, UGCMapRoadTile> roadTileDict = new Dictionary<int, UGCMapRoadTile>();

    /// <summary>
    /// Off-path tiles that touch the road, keyed with the same formula. A tile that borders two
    /// road tiles is a single shared UGCMapTile listed by both.
    /// </summary>
    [NonSerialized] public Dictionary<int, UGCMapTile> buildTileDict = new Dictionary<int, UGCMapTile>();

    #endregion

    #region 攻防节点设置

    /// <summary>
    /// Lane count. InitializeWayPoints builds one corner list per lane, while GetWayIndex cycles
    /// lanes with a fixed % 3, so the two must agree.
    /// </summary>
    int m_WayCount = 3;

    /// <summary>
    /// Walkable-list index of each turning tile in path order. Entry k belongs to corner k of every
    /// lane in m_WayConnerList, because InitializeWayPoints always appends one corner per lane
    /// together with this index.
    /// </summary>
    List<int> m_WayPointIndexList = new List<int>();
    /// <summary>
    /// Per lane, the world target points at the first tile, at each turn and at the last tile; a
    /// corner's x is world x and its y is world z.
    /// </summary>
    public List<List<Vector2>> m_WayConnerList = new List<List<Vector2>>();

    /// <summary>
    /// Spawn point for attack monsters, set to the attack headquarters position in PreloadFight.
    /// </summary>
    public Vector3 attackStrongHold
    {
        get { return m_AttackStrongHold; }
        set { m_AttackStrongHold = value; }
    }

    public Vector3 defendStrongHold
    {
        // Read live from defendHq, so it has a value only between PreloadFight and teardown.
        get { return defendHq.Position; }
    }

    /// <summary>
    /// 进攻方出生位置索引
    /// </summary>
    int m_AttackBornIndex = 0;
    /// <summary>
    /// 把防军出生位置索引
    /// </summary>
    int m_DefendBornIndex = 0;

    #endregion

    #region 回合数控制系统

    /// <summary>
    /// 技能效果制成
    /// </summary>
    public Dictionary<int, float> atkPassvitySkillTypePer = new Dictionary<int, float>();

    /// <summary>
    /// Flat bonus per passive type for attackers, added unchanged; the scaled or percent values sit
    /// in atkPassvitySkillTypePer.
    /// </summary>
    public Dictionary<int, int> atkPassvitySkillTypeNoPer = new Dictionary<int, int>();

    /// <summary>
    /// Defender counterpart of the attacker percent dictionary, read by CalculatePassivity and by
    /// the attack-time adjustment on stage entry.
    /// </summary>
    public Dictionary<int, float> defPassvitySkillTypePer = new Dictionary<int, float>();

    /// <summary>
    /// Defender flat bonuses, added unchanged on top of the percent result.
    /// </summary>
    public Dictionary<int, int> defPassvitySkillTypeNoPer = new Dictionary<int, int>();

    #endregion

    #region 战斗技能相关属性

    /// <summary>
    /// Loaded from UGCDifficultyTeamLevelFactor in Awake.
    /// </summary>
    [NonSerialized]
    public float CONF_UGCScoreTeamLevelFactor = 0; // 战队等级系数

    /// <summary>
    /// Remaining-time threshold in seconds at or below which Update switches energy regen to
    /// m_RecoverSpeed1; loaded in Awake.
    /// </summary>
    [NonSerialized]
    public float CONF_UGCCountDownTime = 0; // 倒计时*


    [NonSerialized]
    public float CONF_UGCInitialDoubleCost = 0; // 倒计时双倍恢复时间*

    #endregion

    #region 英雄属性

    /// <summary>
    /// Defender name used when the resource island result windows build their enemy title.
    /// </summary>
    [NonSerialized] public string attackIslandName;

    #endregion

    #region 音效

    /// <summary>
    /// 剩余30s时 , 需要播放的UGC音效
    /// </summary>
    private bool isPlay30sMusic = false;

    #endregion

    /// <summary>
    /// 生命值不足20％报警音效和持续指示音效
    /// </summary>
    private EffectCtrl __life_less_20_per_warnning_effect;

    /// <summary>
    /// FMOD heartbeat instance, created on demand by SetLifeWarnning and released from this field
    /// when the warning turns off.
    /// </summary>
    private EventInstance __life_less_20_per_warnning_sound;

    /// <summary>
    /// Set when the transition mask message arrives; the listener removes itself the first time.
    /// </summary>
    private bool IsTranslateFinished = false;


    #region 攻防角色被动技能在UGC中计算方法

    /// <summary>
    /// 被动技能类型 - 属性类型的查找表
    /// </summary>
    Dictionary<int, List<int>> m_PassvityTypeToPropertyTypes = null;

    /// <summary>
    /// 计算被动技能带来的属性变化
    /// </summary>
    public void CalculatePassivity(ActorInfo actorInfo, UGCPassvitySkillType passvityType)
    {

        // 先判定这个被动技能是属于什么属性类型的 然后将有属性类型关注的进攻方属性修改后给出
        // 如果是百分比法 则与当前人物的血量计数器相加
        // 如果是绝对数 则与原来初始的属性相加
        if (m_PassvityTypeToPropertyTypes == null)
        {
            // The lookup table is built by BuildPassivityToProperties at the start of
            // PreloadFight; a call before that only logs and changes no property.
            CatDebugger.Log("计算被动技能属性的时候, 发现对应关系没有建立");
            return;
        }
        // Each property mapped to the passive type gets the bonus for the actor's side: the
        // percent dictionary first, then the flat dictionary on top of the value already raised. A
        // passive type missing from the table, or an actor that is neither Attacker nor Defencer,
        // is left unchanged.
        if (m_PassvityTypeToPropertyTypes.ContainsKey((int) passvityType))
        {
            List<int> effectPropertyList = m_PassvityTypeToPropertyTypes[(int) passvityType];
            float effectValue, currentValue, originalValue;
            for (int i = 0; i < effectPropertyList.Count; i++)
            {
                // originalValue keeps the starting value for the log; currentValue carries the
                // running total, so the flat bonus stacks on the percent result. Both are reloaded
                // for each property in the list.
                originalValue = currentValue = actorInfo.Properties.Get((ActorPropertyType) effectPropertyList[i]).Value;
                if (actorInfo.FighterType == EFighterType.Attacker)
                {
                    //进攻型修改
                    if (atkPassvitySkillTypePer.ContainsKey((int) passvityType))
                    {
                        effectValue = atkPassvitySkillTypePer[(int) passvityType];

                        // 如果属性类型在 22~53 之间 那么被动技能属性中的数值 × 100 = 属性的改变值
                        // 如果是其他属性 那么按百分比改变

                        if (effectPropertyList[i] >= 22 && effectPropertyList[i] <= 53)
                        {
                            // Inside the 22 to 53 band the stored value is scaled by 100 and
                            // added: 0.5 becomes +50.
                            effectValue*= 100;
                            //增加
                            currentValue += effectValue;

                        }

                        else
                        {
                             //增加
                            effectValue = (currentValue*effectValue*0.01f);
                            // Outside the band it is a percentage of the current value: 200 with
                            // 10 gives 200 * 10 * 0.01 = 20, so 220.
                            currentValue += effectValue;



                        }


                        // Written back at once, so the property already carries the percent bonus
                        // before the flat bonus below is added.
                        actorInfo.Properties.Set((ActorPropertyType) effectPropertyList[i], currentValue, int.MaxValue, int.MinValue);

                        CatDebugger.Log(string.Format("{0}方{5}由于被动技能增加了{1}属性{2}, 原值 {3} ,现值 {4}",
                                                      actorInfo.FighterType.ToString(),
                                                      ((ActorPropertyType) effectPropertyList[i]).ToString(),
                                                      effectValue, originalValue, currentValue, actorInfo.Refdata.Id));
                    }

                    if (atkPassvitySkillTypeNoPer.ContainsKey((int) passvityType))
                    {
                        // The flat value is added to the running total: 220 after the percent step
                        // with a flat 15 stores 235.
                        effectValue = atkPassvitySkillTypeNoPer[(int) passvityType];
                        //增加
                        currentValue += effectValue;
                        actorInfo.Properties.Set((ActorPropertyType) effectPropertyList[i], currentValue, int.MaxValue, int.MinValue);

                        CatDebugger.Log(string.Format("{0}方{5}由于被动技能增加了{1}属性{2}, 原值 {3} ,现值 {4}",
                                                      actorInfo.FighterType.ToString(),
                                                      ((ActorPropertyType) effectPropertyList[i]).ToString(),
                                                      effectValue, originalValue, currentValue, actorInfo.Refdata.Id));

                    }
                }
                else if (actorInfo.FighterType == EFighterType.Defencer)
                {
                    //防守型修改
                    if (defPassvitySkillTypePer.ContainsKey((int) passvityType))
                    {
                        // Same two rules as the attacker branch, read from the defender
                        // dictionaries.
                        effectValue = defPassvitySkillTypePer[(int) passvityType];

                        // 如果属性类型在 22~53 之间 那么被动技能属性中的数值 × 100 = 固定值
                        // 如果是其他属性 那么按百分比改变


                        if (effectPropertyList[i] >= 22 && effectPropertyList[i] <= 53)
                        {
                            effectValue *= 100.0f;
                            //增加
                            currentValue += effectValue;
                           
                        }

                        else
                        {
                            //增加
                            effectValue = (currentValue * effectValue * 0.01f);
                            currentValue += effectValue;
                        }
                        actorInfo.Properties.Set((ActorPropertyType) effectPropertyList[i], currentValue, int.MaxValue, int.MinValue);

                        CatDebugger.Log(string.Format("{0}方{5}由于被动技能增加了{1}属性{2}, 原值 {3} ,现值 {4}",
                                                      actorInfo.FighterType.ToString(),
                                                      ((ActorPropertyType) effectPropertyList[i]).ToString(),
                                                      effectValue, originalValue, currentValue, actorInfo.Refdata.Id));
                    }


                    if (defPassvitySkillTypeNoPer.ContainsKey((int) passvityType))
                    {
                        // The defender flat bonus stacks on the percent result the same way as for
                        // attackers.
                        effectValue = defPassvitySkillTypeNoPer[(int) passvityType];
                        //增加
                        currentValue += effectValue;
                        actorInfo.Properties.Set((ActorPropertyType) effectPropertyList[i], currentValue, int.MaxValue, int.MinValue);
                        CatDebugger.Log(string.Format("{0}方{5}由于被动技能增加了{1}属性{2}, 原值 {3} ,现值 {4}",
                                                      actorInfo.FighterType.ToString(),
                                                      ((ActorPropertyType) effectPropertyList[i]).ToString(),
                                                      effectValue, originalValue, currentValue, actorInfo.Refdata.Id));
                    }
                }
            }
        }
    }

    /// <summary>
    /// 构建被动技能到属性的查找表
    /// </summary>
    void BuildPassivityToProperties()
    {
        // The table is rebuilt from scratch on each call, so a second call does not trip
        // Dictionary.Add on existing keys. Several passive types share one list instance, so a
        // list must not be edited for one key alone.
        m_PassvityTypeToPropertyTypes = new Dictionary<int, List<int>>();
        List<int> tempList = new List<int>();
        // Group for atk and atkInterval, shared by the physical attack types and the fixed
        // stronghold attack types.
        tempList.Add((int) ActorPropertyType.atk);
        tempList.Add((int) ActorPropertyType.atkInterval);
        //增加 物理攻击
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.PhysicsATK, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.PhysicsATKInterval, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_ATK_UP_FIX11, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_ATK_CD_UP_FIX14, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_ATK_UP_FIX17, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_ATK_CD_UP_FIX20, tempList);

        tempList = new List<int>();
        // Group for menzoku and menzokuInterval, shared by the magic attack types and their fixed
        // stronghold variants.
        tempList.Add((int) ActorPropertyType.menzoku);
        tempList.Add((int) ActorPropertyType.menzokuInterval);

        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.MagicATK, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.MagicATKInterval, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_MEN_UP_FIX12, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_MEN_CD_UP_FIX15, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_MEN_UP_FIX18, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_MEN_CD_UP_FIX21, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_MEN_UP_FIX29, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_MEN_CD_UP_FIX30, tempList);

        tempList = new List<int>();
        // Group for magic and speed. Both MagicDEF and PhysicsDEF map here, so when
        // OnDungeonLoadFinished applies both to a hero, their bonuses stack on these two
        // properties.
        tempList.Add((int) ActorPropertyType.magic);
        tempList.Add((int) ActorPropertyType.speed);

        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.PhysicsDEF, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.PhysicsDEFRange, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_DEF_UP_FIX13, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_DEF_RANGE_UP_FIX16, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.STRONG_HOLD_DEF_MOVE_UP_FIX19, tempList);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.MagicDEF, tempList);

        tempList = new List<int>();
        // SuperArmor alone, for BaseSuperArmor.
        tempList.Add((int) ActorPropertyType.SuperArmor);
        m_PassvityTypeToPropertyTypes.Add((int) UGCPassvitySkillType.BaseSuperArmor, tempList);
    }

    #endregion


    private void InitializeSendArmyFlag()
    {
        // Places defend army flags on the walkable path every bornPosDistance tiles, counted back
        // from the last tile, and adds them to the defend headquarters in that order.
        int currentLevel;

        if (CatGame.isUGCTest)
        {
            currentLevel = StageCache.mapInfo.defendHeadquarters.level;
        }
        else
        {
            currentLevel = 1;
        }

        //决定出生点
        int layerCount = StageCache.mapInfo.walkableList.Count/StageCache.ugcConfig.bornPosDistance;
        // With 20 walkable tiles and bornPosDistance 6, layerCount is 3 and the flags go on
        // indices 13, 7 and 1; the layer number i is passed to each flag.
        for (int i = 0; i < layerCount; i++)
        {
            int index = StageCache.mapInfo.walkableList.Count - (i + 1)*StageCache.ugcConfig.bornPosDistance - 1;
            // The index reaches -1 only when the tile count is an exact multiple of the distance:
            // 18 tiles with distance 6 give -1 for the third layer, which is skipped.
            if (index >= 0)
            {
                Vector2 pathTile = StageCache.mapInfo.walkableList[index];
                // Tile y maps to world x and tile x to world z; adding half a tile puts the flag
                // on the tile centre.
                UGCModuleArmyFlag flag =
                    new UGCModuleArmyFlag(StageCache, this,
                                          new Vector3(pathTile.y*UGCModuleDungeon.TILE_SIZE +
                                                      UGCModuleDungeon.TILE_SIZE*0.5f, 0.0f,
                                                      pathTile.x*UGCModuleDungeon.TILE_SIZE +
                                                      UGCModuleDungeon.TILE_SIZE*0.5f), defendHq, i);

                // Flags are appended in descending path index. CreateTrap relies on this when it
                // hands each turret or trap to the first flag at or below it.
                defendHq.ArmyFlags.Add(flag);
            }
        }
    }

    public sealed override void Awake()
    {
        base.Awake();
        // All tuning comes from RefGeneral keys. The remaining setup waits for the EnterStage
        // message, handled by OnDungeonLoadFinished.
        m_TotalEnegryLimit = RefGeneral.GetFloatValue("UGCTotalCost");
        CONF_UGCCountDownTime = RefGeneral.GetFloatValue("UGCCountDownTime");
        m_RecoverSpeed = RefGeneral.GetFloatValue("UGCRecoverCostNum")/
                         RefGeneral.GetFloatValue("UGCRecoverTime");
        m_RecoverSpeed1 = 1.0f/RefGeneral.GetFloatValue("UGCInitialDoubleCost");

        attackWayMonsterList.Clear();
        heroIdList.Clear();
        heroSwitchCdDict.Clear();

        m_WayPointIndexList.Clear();
        m_WayConnerList.Clear();
        m_TurretIdToPolygonIndex.Clear();

        // The path finder is a shared instance, so its node list is emptied before PreloadFight
        // adds this battle's polygons.
        PF.PathFinder.Instance._nodes.Clear();

        m_BasePathPolygon.Clear();

        // StageCache is resolved here for the first time, which also fills m_Stage for Update and
        // the other code that reads the field directly.
        m_GlobalSkillManager = new UGCModuleGlobalSkillManager(StageCache, this);

        //设置起手能量
        currentEnegry = RefGeneral.GetIntValue("UGCInitialCost") ;

        //设置团队系数
        CONF_UGCScoreTeamLevelFactor = RefGeneral.GetFloatValue("UGCDifficultyTeamLevelFactor");

        // OnDungeonLoadFinished unregisters itself, so its setup runs once per battle.
        MsgSender.RegisterMsg(SendType.EnterStage, OnDungeonLoadFinished);
    }

    private void OnDungeonLoadFinished(params object[] _objs)
    {
        // Unregistering first keeps a repeated EnterStage message from applying the time and
        // passive bonuses twice.
        MsgSender.UnregisterMsg(SendType.EnterStage, OnDungeonLoadFinished);
        m_StandByTime = StageCache.ugcConfig.standByTime;
        // In UGC test mode the limit comes from ugcConfig.limitTime in minutes, so 2 becomes 120
        // seconds; otherwise it comes from the rank table row for the player's castle level.
        if (CatGame.isUGCTest)
        {
            gameOverCd = StageCache.ugcConfig.limitTime*60f;
            timeLimit = StageCache.ugcConfig.limitTime*60f;
        }
        else
        {
            UGCCultivateModel castleData = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            RefFloatIslandRank refData = RefFloatIslandRank.GetRefData(castleData.castleData.level);
            gameOverCd = refData.timeLimit;
            timeLimit = refData.timeLimit;
        }


        #region ugc被动技能，进攻方进攻时间  1来自进攻方，1来自防守方

        // Passive key 27 adds attack time and key 28 removes it. The percent value is scaled by
        // 0.01 and applied as seconds, so 500 adds 5 seconds; the flat value is applied as whole
        // seconds.
        float percentValue = -1;
        if (atkPassvitySkillTypePer.TryGetValue(27, out percentValue))
        {
            gameOverCd += percentValue*0.01f;
            CatDebugger.Log(string.Format("进攻方由于被动技能增加了进攻时间{0}", percentValue*0.01f));
        }
        int flatSeconds = -1;
        if (atkPassvitySkillTypeNoPer.TryGetValue(27, out flatSeconds))
        {
            gameOverCd += flatSeconds;
            CatDebugger.Log(string.Format("进攻方由于被动技能增加了进攻时间{0}", flatSeconds));
        }


        // The defender side uses the same scaling but subtracts from the remaining time.
        percentValue = -1;
        if (defPassvitySkillTypePer.TryGetValue(28, out percentValue))
        {
            gameOverCd -= percentValue * 0.01f;
            CatDebugger.Log(string.Format("防守方由于被动技能减少了进攻方的进攻时间{0}", percentValue * 0.01f));
        }

        flatSeconds = -1;
        if (defPassvitySkillTypeNoPer.TryGetValue(28, out flatSeconds))
        {
            gameOverCd -= flatSeconds;
            CatDebugger.Log(string.Format("防守方由于被动技能减少了进攻方的进攻时间{0}", flatSeconds * 0.01f));
        }

        #endregion

        //计算上场英雄的被动技能, 并整合
        Player tempHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        // The implicit bool test skips a missing hero. Each present hero gets both MagicDEF and
        // PhysicsDEF, which map to the same magic and speed properties.
        if (tempHero)
        {
            CalculatePassivity(tempHero.ActorData, UGCPassvitySkillType.MagicDEF);
            CalculatePassivity(tempHero.ActorData, UGCPassvitySkillType.PhysicsDEF);
        }
        tempHero = Singleton<PlayerMgr>.Instance.GetSecondHero();
        if (tempHero)
        {
            CalculatePassivity(tempHero.ActorData, UGCPassvitySkillType.MagicDEF);
            CalculatePassivity(tempHero.ActorData, UGCPassvitySkillType.PhysicsDEF);
        }
        tempHero = Singleton<PlayerMgr>.Instance.GetThirdHero();
        if (tempHero)
        {
            CalculatePassivity(tempHero.ActorData, UGCPassvitySkillType.MagicDEF);
            CalculatePassivity(tempHero.ActorData, UGCPassvitySkillType.PhysicsDEF);
        }

        // Global skills are initialized last, after the heroes' passive bonuses are applied.
        GlobalSkillManager.Initialize();
    }

    public sealed override void Start()
    {
        base.Start();
        // The phase is reset to StandBy, but m_BattleStart is still false, so nothing advances
        // until StartBattle.
        m_BattlePhase = BattlePhase.StandBy;
        MsgSender.RegisterMsg(SendType.TranslateMaskDisapeared, OnTranslateMaskDisapeared);
    }

    private void OnTranslateMaskDisapeared(params object[] objs)
    {
        MsgSender.UnregisterMsg(SendType.TranslateMaskDisapeared, OnTranslateMaskDisapeared);
        IsTranslateFinished = true;
    }

    public IEnumerator PreloadFight(Stage.OnProgress onProcess)
    {
        // Order matters here. The passive table comes first. The road data comes next, because
        // CreateTrap looks up roadTileDict and appends turret polygons. Headquarters precede
        // flags, flags precede traps and turrets so each can be given an owner, and the path
        // finder is built only after every polygon is in m_BasePathPolygon.
        BuildPassivityToProperties();
        UGCBuildingMapInfo tempMapInfo = StageCache.mapInfo;
        InitializePath(tempMapInfo.mapColumns, tempMapInfo.mapRows);
        InitializeWayPoints();
        // Yields once, so this coroutine spreads the loading over two frames.
        yield return null;
        // Headquarters records are stamped with their types before the headquarters objects are
        // built from them.
        tempMapInfo.attackHeadquarters.type = UGC_BUILDING_TYPE.ATTACK_HQ;
        tempMapInfo.defendHeadquarters.type = UGC_BUILDING_TYPE.DEFEND_HQ;

        attackHq = new NewUGCAttackHq(tempMapInfo.attackHeadquarters, (int) EFighterType.Attacker);
        defendHq = new NewUGCDefendHq(tempMapInfo.defendHeadquarters, (int) EFighterType.Defencer);
        attackStrongHold = attackHq.Position;
        InitializeSendArmyFlag();

        for (int i = 0; i < tempMapInfo.defendHeadquarters.stationHeros.Count; i++)
        {
            // Station heroes stand on their tile centre, with tile y mapped to world x and tile x
            // to world z.
            Vector3 position = new Vector3(
                tempMapInfo.defendHeadquarters.stationHeros[i].mapPosition.y*UGCModuleDungeon.TILE_SIZE +
                UGCModuleDungeon.TILE_SIZE*0.5f, 0.0f,
                tempMapInfo.defendHeadquarters.stationHeros[i].mapPosition.x*UGCModuleDungeon.TILE_SIZE +
                UGCModuleDungeon.TILE_SIZE*0.5f);
            NewUGCStationHero stationHero = new NewUGCStationHero(
                tempMapInfo.defendHeadquarters.stationHeros[i].id, position);
            defendHq.StationHero.Add(stationHero);
        }

        for (int i = 0; i < tempMapInfo.defendHeadquarters.barriers.Count; i++)
        {
            // Barriers go through CreateTrap like traps; a null result is not added.
            NewUGCTrap barrier = CreateTrap(tempMapInfo.defendHeadquarters.barriers[i]);
            int index = (int) (tempMapInfo.defendHeadquarters.barriers[i].mapPosition.y*tempMapInfo.mapColumns +
                               tempMapInfo.defendHeadquarters.barriers[i].mapPosition.x);
            if (barrier != null)
            {
                defendHq.Barriers.Add(barrier);
            }
        }

        for (int i = 0; i < tempMapInfo.defendHeadquarters.traps.Count; i++)
        {
            NewUGCTrap trap = CreateTrap(tempMapInfo.defendHeadquarters.traps[i]);
            if (trap != null)
            {
                defendHq.Traps.Add(trap);
            }
        }
        for (int i = 0; i < tempMapInfo.defendHeadquarters.turrents.Count; i++)
        {
            Vector2 turretPosition = tempMapInfo.defendHeadquarters.turrents[i].mapPosition;
            // CreateTrap also registers each turret's polygons and its flag or headquarters owner.
            NewUGCTrap turret = CreateTrap(tempMapInfo.defendHeadquarters.turrents[i]);
            Vector2 startPoint = new Vector2(turretPosition.x + 1, turretPosition.y);

            if (turret != null)
            {
                defendHq.Turrents.Add(turret);
            }
        }
        // The polygons from InitializePath and CreateTrap are handed over in one pass, then the
        // path finder is built.
        for (int i = 0; i < m_BasePathPolygon.Count; i++)
        {
            PF.PathFinder.Instance.AddPolygon(m_BasePathPolygon[i]);
        }
        PF.PathFinder.Instance.Build();
        // The fake lightmap is applied on every view mode except L_1_1, and only if the camera
        // object and its component exist.
        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
        {
            GameObject lobby = GameObject.Find("FakeLightmapCamera");
            if (lobby)
            {
                SetFakeLightmap setFakeMap = lobby.GetComponent<SetFakeLightmap>();
                if (setFakeMap)
                {
                    setFakeMap.DoSetFakeLightmap();
                }
            }
        }
    }

    /// <summary>
    /// Puts the monster in both the run list and the id lookup. idToMonsterDict.Add throws on a
    /// repeated InstId, and OnMonsterDead must remove the monster from both collections.
    /// </summary>
    UGCModuleMonster CreateAttackMonster(RefMosterCard monsterCard, Vector3 position, int wayIndex)
    {
        UGCModuleMonster monster =
            new UGCModuleMonster(StageCache, this, monsterCard, EFighterType.Attacker, position, wayIndex);
        attackWayMonsterList.Add(monster);
        idToMonsterDict.Add(monster.actorInfoCache.InstId, monster);
        return monster;
    }

    Vector3 m_AttackStrongHold;

    public UGCModuleMonster CreateAttackMonster(RefMosterCard monsterCard)
    {
        // Spawns at the attack stronghold, shifted across the path by 0.3 tile per lane so three
        // lanes stand side by side, then subtracts the card's cardRound from energy; no energy
        // check is made here.
        float tempOffset = UGCModuleDungeon.TILE_SIZE*0.3f;
        Vector3 position = attackStrongHold;
        Vector2 strongHoldTile = GetTileByVector3(position);
        int strongHoldTileIndex = StageCache.mapInfo.walkableList.IndexOf(strongHoldTile);

        int wayIndex = 1;
        // The step toward the previous walkable tile picks the spread axis. If tile x is
        // unchanged, the path runs along world x and the spread goes on z: wayIndex 0, 1 and 2
        // give +0.3, 0 and -0.3 tile.
        if (strongHoldTileIndex - 1 >= 0)
        {
            wayIndex = GetWayIndex(EFighterType.Attacker);
            Vector2 diff = StageCache.mapInfo.walkableList[strongHoldTileIndex - 1] - strongHoldTile;
            if (diff.x == 0f)
            {
                position.z = position.z + tempOffset;
                position.z = position.z - wayIndex*tempOffset;
            }
            else if (diff.y == 0f)
            {
                position.x = position.x + tempOffset;
                position.x = position.x - wayIndex*tempOffset;
            }
        }
        else
        {
            // When the stronghold tile is the first walkable tile or is not on the list, the
            // spread goes on x as -0.3, 0 and +0.3 tile for the next rotating lane, while the
            // wayIndex passed to the monster stays 1.
            position.x = position.x - tempOffset;
            position.x = position.x + GetWayIndex(EFighterType.Attacker)*tempOffset;
        }

        UGCModuleMonster monster = CreateAttackMonster(monsterCard, position, wayIndex);

        //计算消耗的能量
        currentEnegry -= monsterCard.cardRound;

        return monster;
    }

    public NewUGCTrap CreateTrap(UGCBuildingMapInfo.UGCBuildingBase buildingInfo,
                                 EFighterType fightType = EFighterType.Defencer, bool isGlobalSkill = false)
    {
        // Builds a trap, turret or barrier from a map record. The class is chosen by the ref
        // table's trigger type, and the attack effect named in the table is preloaded first.
        NewUGCTrap trap = null;
        RefUGCTrap refData = RefUGCTrap.GetRefData(buildingInfo.id, buildingInfo.level);
        if (!string.IsNullOrEmpty(refData.attackEffectName))
        {
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(refData.attackEffectName, 1);
        }
        switch (refData.triggerType)
        {
            case UGCTrapType.Interval:
                trap = new NewUGCTrapInterval(buildingInfo, (int) fightType, defendHq);
                break;
            case UGCTrapType.Condition:
                trap = new NewUGCTrapCondition(buildingInfo, (int) fightType, defendHq);
                break;
            case UGCTrapType.Multi:
                trap = new NewUGCTrapShootMulti(buildingInfo, (int) fightType, defendHq);
                break;
            case UGCTrapType.Laser:
                trap = new NewUGCTrapShootLaser(buildingInfo, (int) fightType, defendHq);
                break;
            case UGCTrapType.Shoot:
                trap = new NewUGCTrapShootNormal(buildingInfo, (int) fightType, defendHq);
                break;
            case UGCTrapType.Barrier:
                trap = new NewUGCTrapBarrier(buildingInfo, (int) fightType, defendHq);
                break;
        }
        // A turret adds its tile square to the path polygons and stores that same list under its
        // InstId, so RemoveTurretPolygon can later find it by reference.
        if (refData.tileType == UGC_BUILDING_TYPE.TURRET)
        {
            Vector2 position = buildingInfo.mapPosition;

            List<PF.Vector> tilePolygons = GeneralPathPolygon(position);

            m_BasePathPolygon.Add(tilePolygons);

            m_TurretIdToPolygonIndex.Add(trap.ActorCache.InstId, tilePolygons);

            Vector2 trapTile = GetTileByVector3(trap.Position);
            CatDebugger.Log("当前的创建的陷阱位置为_trapTile : " + trapTile);
            int trapTileInWalkableIndex;
            // The turret sits beside the road, and its anchor is the neighbour with the highest
            // walkable index. A strip polygon joins the turret tile to that anchor.
            if (TryGetClosestWalkableTileIndex(trapTile, out trapTileInWalkableIndex))
            {
                Vector2 walkableTile = StageCache.mapInfo.walkableList[trapTileInWalkableIndex];
                List<PF.Vector> tilePolygons2 = GeneralLongPolygon(position, walkableTile - position);
                m_BasePathPolygon.Add(tilePolygons2);
                //轉成第一個字型的index
                int walkableIndex = (int) (walkableTile.y*11 + walkableTile.x);
                if (roadTileDict.ContainsKey(walkableIndex))
                {
                    UGCMapTile buildTile = null;
                    for (int j = 0; j < roadTileDict[walkableIndex].buildTileList.Count; j++)
                    {
                        if (trapTile == roadTileDict[walkableIndex].buildTileList[j].position)
                        {
                            buildTile = roadTileDict[walkableIndex].buildTileList[j];
                            break;
                        }
                    }
                    if (buildTile == null)
                    {
                        CatDebugger.LogError("创建陷阱的时候找不到_buildTile对象 , 路的位置 : " +
                                             roadTileDict[walkableIndex].position);
                    }
                    else
                    {
                        buildTile.buildingInstId = trap.ActorCache.InstId;
                    }
                }
                else
                {
                    CatDebugger.LogError("创建陷阱的时候寻找路点对象不存在 : " + trap.BuildingId + " , [" + walkableIndex + "]");
                }

                // center is the one-tile step from the turret to its anchor, so the turret moves 2
                // world units toward the road: an anchor one step up in tile x adds 2 to world z.
                Vector2 center = walkableTile - trapTile;
                trap.Position += new Vector3(center.y*2f, 0, center.x*2f);
                // Global-skill turrets get no owner. Others go to the first flag whose path index
                // is not above the anchor index, or to the headquarters when there are no flags or
                // none matches.
                if (!isGlobalSkill)
                {
                    //将炮塔的父哨位丢给他
                    if (defendHq.ArmyFlags.Count == 0)
                    {
                        trap.belongDefHq = defendHq;
                    }
                    else
                    {
                        for (int i = 0; i < defendHq.ArmyFlags.Count; i++)
                        {
                            Vector2 flagWalkableTile = GetTileByVector3(defendHq.ArmyFlags[i].Position);
                            int flagWalkableIndex = StageCache.mapInfo.walkableList.IndexOf(flagWalkableTile);
                            if (flagWalkableIndex >= 0 && trapTileInWalkableIndex >= flagWalkableIndex)
                            {
                                defendHq.ArmyFlags[i].TurretList.Add(trap);
                                trap.belongFlag = defendHq.ArmyFlags[i];
                                break;
                            }
                            else
                            {
                                if (i == defendHq.ArmyFlags.Count - 1)
                                {
                                    trap.belongDefHq = defendHq;
                                }
                            }
                        }
                    }
                }
            }
        }
        else if (refData.tileType == UGC_BUILDING_TYPE.TRAP)
        {
            // A trap stands on a road tile, so it is recorded on the road tile itself, and its own
            // path index is compared with the flags.
            Vector2 trapTile = GetTileByVector3(trap.Position);
            int trapTileInWalkableIndex = StageCache.mapInfo.walkableList.IndexOf(trapTile);
            int walkableIndex = (int) (trapTile.y*11 + trapTile.x);
            if (roadTileDict.ContainsKey(walkableIndex))
            {
                roadTileDict[walkableIndex].buildingInstId = trap.ActorCache.InstId;
            }
            else
            {
                CatDebugger.LogError("创建陷阱的时候寻找路点对象不存在 : " + trap.BuildingId + " , [" + trapTile + "]");
            }
            // Unlike turrets, a trap that matches no flag gets no owner.
            if (!isGlobalSkill)
            {
                //将陷阱的父哨位丢给他
                for (int i = 0; i < defendHq.ArmyFlags.Count; i++)
                {
                    Vector2 flagWalkableTile = GetTileByVector3(defendHq.ArmyFlags[i].Position);
                    int flagWalkableIndex = StageCache.mapInfo.walkableList.IndexOf(flagWalkableTile);
                    if (flagWalkableIndex >= 0 && trapTileInWalkableIndex >= flagWalkableIndex)
                    {
                        defendHq.ArmyFlags[i].TrapList.Add(trap);
                        trap.belongFlag = defendHq.ArmyFlags[i];
                        break;
                    }
                }
            }
        }
        // trap is null when the trigger type matches no case in the switch.
        return trap;
    }

    public Vector3 PointInTile(ActorInfo self, ActorInfo target, float keepDistance)
    {
        // Returns where a monster should head next on its way to target. Actors that are not
        // registered monsters get the target's position directly.
        if (!idToMonsterDict.ContainsKey(self.InstId))
        {
            return target.Position;
        }
        Vector3 result = target.Position;
        int wayIndex;

        if (idToMonsterDict.ContainsKey(self.InstId))
        {
            UGCModuleMonster monster = idToMonsterDict[self.InstId];
            wayIndex = monster.WayIndex;
        }
        else
        {
            wayIndex = m_WayConnerList.Count/2;
        }

        Vector3 selfPosition = self.Position;

        // Tile from world position, computed the same way as GetTileByVector3.
        Vector2 selfTile = new Vector2((int) ((selfPosition.z)/UGCModuleDungeon.TILE_SIZE),
                                       (int) ((self.Position.x)/UGCModuleDungeon.TILE_SIZE));

        int selfTileInWalkableListIndex = StageCache.mapInfo.walkableList.IndexOf(selfTile);

        // Heading for the defend headquarters: a monster off the path or on its first tile goes to
        // the stand position the headquarters offers; any other goes to the next turning corner
        // below its path index.
        if (defendHq != null && defendHq.ActorCache != null && target.InstId == defendHq.ActorCache.InstId)
        {
            if (selfTileInWalkableListIndex < 1)
            {
                return defendHq.GetStandPosition(self, keepDistance);
            }
            result = GetNearestWayPoint(wayIndex, false, selfTile);
        }
        else
        {
            Vector3 targetPosition = target.Position;
            Vector2 targetTile = new Vector2((int) ((targetPosition.z)/UGCModuleDungeon.TILE_SIZE),
                                             (int) ((target.Position.x)/UGCModuleDungeon.TILE_SIZE));

            // A turret is off the path, so it is compared through its highest-index walkable
            // neighbour. A higher index steers to the next corner above, a lower one to the next
            // corner below, and the same tile uses the turret's stand position. With no walkable
            // neighbour the result stays the target position.
            if (target.Actor is Turret)
            {
                int closestTargetTileInWalkableListIndex;
                if (TryGetClosestWalkableTileIndex(targetTile, out closestTargetTileInWalkableListIndex))
                {
                    if (closestTargetTileInWalkableListIndex - selfTileInWalkableListIndex > 0)
                    {
                        result = GetNearestWayPoint(wayIndex, true, selfTile);
                    }
                    else if (closestTargetTileInWalkableListIndex - selfTileInWalkableListIndex < 0)
                    {
                        result = GetNearestWayPoint(wayIndex, false, selfTile);
                    }
                    else
                    {
                        result = target.GetStandPosition(self, keepDistance);
                    }
                }
            }
            else 
            {   
                // Other targets: one off the path uses its stand position, one on the same tile is
                // approached directly, and otherwise the monster steers by the next turning corner
                // toward the target's index.
                int targetTileInWalkableListIndex = StageCache.mapInfo.walkableList.IndexOf(targetTile);
                
                //陷阱的动态阻挡
                if (targetTileInWalkableListIndex == -1)
                {
                    result = target.GetStandPosition(self, keepDistance);
                }
                else if (selfTileInWalkableListIndex == targetTileInWalkableListIndex)
                {
                    result = target.Position;
                }
                else if (targetTileInWalkableListIndex - selfTileInWalkableListIndex > 0)
                {
                    result = GetNearestWayPoint(wayIndex, true, selfTile);
                }
                else if (targetTileInWalkableListIndex - selfTileInWalkableListIndex < 0)
                {
                    result = GetNearestWayPoint(wayIndex, false, selfTile);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 在该格周围四个方向的格子中, 查找可走路径列表里索引最大的格子
    /// 依赖静态的可走路径表, 找不到时返回false
    /// </summary>
    public bool TryGetClosestWalkableTileIndex(Vector2 tile, out int index)
    {
        // Checks every offset in Constant.ROUND_TILE_4 and keeps the largest walkable index, so
        // neighbours at indices 5 and 9 give 9. Each IndexOf is a linear scan of the walkable
        // list.
        bool result = false;
        index = -1;
        for (int i = 0; i < Constant.ROUND_TILE_4.Length; i++)
        {
            //获取每一格进行
            Vector2 centerTile = tile + Constant.ROUND_TILE_4[i];
            int tempIndex = StageCache.mapInfo.walkableList.IndexOf(centerTile);
            if (tempIndex == -1)
            {
                continue;
            }
            if (tempIndex > index)
            {
                index = tempIndex;
            }
        }
        if (index != -1)
        {
            result = true;
        }
        return result;
    }

    public Vector2 GetTileByVector3(Vector3 position)
    {
        // Tile x comes from world z and tile y from world x, truncated toward zero: with a tile
        // size of 4, position (10, 0, 6) gives tile (1, 2).
        return new Vector2((int) ((position.z)/UGCModuleDungeon.TILE_SIZE),
                           (int) ((position.x)/UGCModuleDungeon.TILE_SIZE));
    }

    public int GetTileIndexInWalkable(Vector3 position)
    {
        // Returns -1 for a position whose tile is not on the walkable list.
        return StageCache.mapInfo.walkableList.IndexOf(GetTileByVector3(position));
    }

    public sealed override void Update()
    {
        if (!m_BattleStart)
        {
            return;
        }
        base.Update();
        
        // Guides run every frame once the battle has started, in every phase, so their state
        // machines can change the phase themselves.
        UpdateGuide();

        switch (m_BattlePhase)
        {
            case BattlePhase.GuideWaitting:
                break;
            case BattlePhase.StandBy:
                // When the countdown runs out, Fight begins and the battle window and joystick
                // closed by StartBattle come back.
                m_StandByTime -= Time.deltaTime;
                if (m_StandByTime <= 0)
                {
                    m_BattlePhase = BattlePhase.Fight;
                    // m_Stage is read directly here; it is already set because Awake resolved
                    // StageCache while creating the global skill manager.
                    m_Stage.OpenBattleWin();
                    m_Stage._JoyStick.Enable();
                }
                break;
            case BattlePhase.Fight:
                // The timer runs only when no guide part is active, meaning m_GameGuidePart is
                // below 0.
                if (m_GameGuidePart < 0)
                {
                    gameOverCd -= Time.deltaTime;
                    if (gameOverCd <= 0)
                    {
                        gameOverCd = 0.0f;
                        // HandleFail moves the phase to Over, so later frames skip this case; the
                        // rest of this frame's Fight work still runs.
                        HandleFail();
                    }

                    // The music switch happens once, at 35 seconds left. isPlay30sMusic also tells
                    // HandleFail and OnBuildingDead to restore the music.
                    if (isPlay30sMusic == false && gameOverCd <= 35f)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.StopMusic();
                        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(
                            "event:/music/ugc@@transition@@0", true, 1f);
                        isPlay30sMusic = true;
                    }
                }

                // Energy is snapped to the cap once it reaches it. Below the cap it grows at the
                // rate for the current time band, unless a guide has paused growth through
                // isEnergyCanGrow. A frame's gain can pass the cap, and the next Fight frame
                // brings it back.
                if (currentEnegry >= m_TotalEnegryLimit)
                {
                    currentEnegry = m_TotalEnegryLimit;
                }
                else if (isEnergyCanGrow)
                {
                    if (gameOverCd <= CONF_UGCCountDownTime)
                    {
                        currentEnegry += m_RecoverSpeed1 * Time.deltaTime;
                    }
                    else
                    {
                        currentEnegry += m_RecoverSpeed * Time.deltaTime;

                    }
                }


                // Cooldowns tick only in Fight, so they stay frozen during stand-by and guide
                // pauses.
                for (int i = 0; i < heroIdList.Count; i++)
                {
                    if (heroSwitchCdDict[heroIdList[i]] > 0)
                    {
                        heroSwitchCdDict[heroIdList[i]] -= Time.deltaTime;
                        if (heroSwitchCdDict[heroIdList[i]] < 0)
                        {
                            heroSwitchCdDict[heroIdList[i]] = 0;
                        }
                    }
                }

                // Iterating from the end keeps the loop valid if an update removes its own monster
                // from the list, as OnMonsterDead does.
                for (int i = attackWayMonsterList.Count - 1; i >= 0; i--)
                {
                    attackWayMonsterList[i].Update();
                }

                // The headquarters and global skills tick after the monsters each frame.
                defendHq.Update();
                attackHq.Update();
                m_GlobalSkillManager.Update();
                // While the stage asks for guide points, a hint effect sits on the first card
                // button above 10 energy and is removed at or below it.
                if (m_Stage.needShowGuidePoint)
                {
                    if (currentEnegry > 10f)
                    {
                        if (m_TempHighLightGo == null)
                        {

                            string btnPath = "UGCBattleWin/Go_PlayerCard/Go_UGCBattleCard_0";
                            GameObject btn = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(btnPath).gameObject;
                            m_TempHighLightGo = Singleton<SFXPlay>.Instance.PlayUIEffect(btn, "E_UI_NewbieGuide_1",1f,true);
                        }

                    }
                    else
                    {
                        if (m_TempHighLightGo != null)
                        {
                            Singleton<SFXPlay>.Instance.StopSfx(m_TempHighLightGo);
                            m_TempHighLightGo = null;
                        }
                    }
                }
                
                break;
            case BattlePhase.Guide:
                break;
            case BattlePhase.Over:
                break;
        }
    }

    EffectCtrl m_TempHighLightGo = null;

    Transform m_CameraLookAt;

    Vector2 m_PrevPlayerTile;

    Vector2 m_PrevPlayerTileDiff;

    private void LateUpdate()

    {
            // Camera steering and hiding the benched heroes happen only in Fight.
            if (m_BattlePhase == BattlePhase.Fight)
            {
                Player mainPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();


                // During a guide part the main hero is held at full HP every frame; in part 1 the
                // camera work below waits until guide phase 2.
                if (m_GameGuidePart > 0)
                {
                    if (
                    mainPlayer.ActorData.Properties.Get(ActorPropertyType.Hp).Value !=
                              mainPlayer.ActorData.Properties.Get(ActorPropertyType.MaxHp).Value)
                    {
                        mainPlayer.ActorData.Properties.Set(ActorPropertyType.Hp, mainPlayer.ActorData.Properties.Get(ActorPropertyType.MaxHp).Value);
                    }
                    if (m_GameGuidePart == 1 && m_CurrentGuidePhase < 2)
                    {
                        return;
                    }
                }

                // The camera is turned only while it traces the main hero, so guide shots aimed
                // elsewhere are left alone.
                if (OrbitFollowCameraCtrl.Instance.traceTarget != mainPlayer.transform)
                {
                    return;
                }
                // Defaults to the main hero; SwitchHero and the second guide reassign it.
                if (m_CameraLookAt == null)
                {
                    m_CameraLookAt = mainPlayer.transform;
                }
                    Vector3 cameraForward = m_CameraLookAt.position;
                    Vector3 armyFlagPosition = Vector3.zero;
                    if (defendHq.ArmyFlags.Count > 0)
                    {
                        armyFlagPosition = defendHq.ArmyFlags[0].Position;
                    }
                    else
                    {
                        armyFlagPosition = defendHq.Position;
                    }
                    // The camera turns only when the first flag, or the headquarters once no flag
                    // is left, is more than 3 units away; the check compares squared distance with
                    // 9.
                    float distance = Vector3.SqrMagnitude(armyFlagPosition - cameraForward);
                    if (distance > 9f)
                    {
                        Vector3 deltaForward = (armyFlagPosition - cameraForward).normalized;
                        // Yaw toward the goal in degrees. A goal straight along +z gives atan(0) =
                        // 0, side 90 and a camera side rotation of 0. A goal along +x divides by
                        // zero to +infinity, so atan gives 90, side 0 and rotation 90.
                        float sideAngle = Mathf.Atan(deltaForward.x/deltaForward.z)*180f/Mathf.PI;
                        if (deltaForward.z >= 0)
                        {
                            sideAngle = 90f - sideAngle;
                        }
                        else
                        {
                            sideAngle = 270f - sideAngle;
                        }
                        OrbitFollowCameraCtrl.Instance.destCameraRotSide = -sideAngle+90f;

                    }

                // 隐藏其他两位玩家

                mainPlayer = Singleton<PlayerMgr>.Instance.GetSecondHero();
                // The second and third heroes are kept at SPECIAL_POSITION_FOR_HIDE every frame
                // while alive, so only the main hero is on the field.
                if (mainPlayer != null &&
                    mainPlayer.ActorData != null &&
                    !mainPlayer.ActorData.IsDead() &&
                    mainPlayer.Position != Constant.SPECIAL_POSITION_FOR_HIDE)
                {
                    mainPlayer.Position = Constant.SPECIAL_POSITION_FOR_HIDE;
                }

                mainPlayer = Singleton<PlayerMgr>.Instance.GetThirdHero();
                if (mainPlayer != null &&
                    mainPlayer.ActorData != null &&
                    !mainPlayer.ActorData.IsDead() &&
                    mainPlayer.Position != Constant.SPECIAL_POSITION_FOR_HIDE)
                {
                    mainPlayer.Position = Constant.SPECIAL_POSITION_FOR_HIDE;
                }
            }
   }

    public void StartBattle()
    {
        // Outside the guides the battle begins in StandBy with the countdown window, the joystick
        // off and the battle window closed; Update reopens both when the countdown ends. Inside a
        // guide it goes straight to Fight.
        if (m_GameGuidePart < 0)
        {
            m_BattlePhase = BattlePhase.StandBy;
            m_Stage._JoyStick.Disable();
            m_Stage.CloseBattleWin();
            UGCCountDownWinBiz ugCountDownWinBiz = new UGCCountDownWinBiz(m_Stage.ugcConfig.standByTime);
            Singleton<UIWindowController>.Instance.OpenWindowSync("UGCCountDownWin", ugCountDownWinBiz);
        }
        else
        {
            //默认是进攻地对第一次新手引导系统
            m_BattlePhase = BattlePhase.Fight;
        }

        // From here Update runs the battle; the 35-second music flag is reset for the new battle.
        m_BattleStart = true;
        isPlay30sMusic = false;
        // Below high quality, a shadow effect is attached under the main hero; SwitchHero moves it
        // to each incoming hero.
        if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() != QualityLevel.High)
        {
            Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            m_MainPlayerShadow = Singleton<SFXPlay>.Instance.Play(hero.gameObject, hero.ActorData.Refdata.ugcshadow, 1f, true, false);
            m_MainPlayerShadow.transform.localPosition = new Vector3(0f, 0.02f, 0f);
        }
        // Guide part 1 takes over. The camera is parked on a fixed shot with following disabled,
        // input is off, three scripted attack monsters stand with their AI off, energy is frozen,
        // and the global skill button is hidden until the guide shows it.
        if (m_GameGuidePart == 1)
        {
            m_BattlePhase = BattlePhase.GuideWaitting;
            OrbitFollowCameraCtrl.Instance.enabled = false;
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(null, true);
            OrbitFollowCameraCtrl.Instance.transform.position = new Vector3(33f, 3f, 76f);
            Vector3 euler = OrbitFollowCameraCtrl.Instance.transform.eulerAngles;
            OrbitFollowCameraCtrl.Instance.transform.eulerAngles = new Vector3(25f,euler.y,euler.z);
            OrbitFollowCameraCtrl.Instance.moveDampingDuration = 2f;
            OrbitFollowCameraCtrl.Instance.rotDampingDuration = 2f;
            StageCache._JoyStick.Disable();

            m_Stage.CloseBattleWin();
            //添加怪物
            RefMosterCard refMonsterCard = RefMosterCard.GetRefData(7, 1);

            // The three monsters share tile (1, 5) in tile (x, y) terms and stand at 0.2, 0.5 and
            // 0.8 of its width along world x.
            Vector3 monsterPosition = new Vector3(5*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.2f,
                                                  0.0f,
                                                  1*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
            // Each monster takes the next rotating attack lane.
            UGCModuleMonster monster = CreateAttackMonster(refMonsterCard, monsterPosition, GetWayIndex(EFighterType.Attacker));
            monster.actorCache.EnableAIControl(false);
            monsterPosition = new Vector3(5*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f,
                                                  0.0f,
                                                  1*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
            monster = CreateAttackMonster(refMonsterCard, monsterPosition, GetWayIndex(EFighterType.Attacker));
            monster.actorCache.EnableAIControl(false);
            monsterPosition = new Vector3(5*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.8f,
                                                  0.0f,
                                                  1*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
            monster = CreateAttackMonster(refMonsterCard, monsterPosition, GetWayIndex(EFighterType.Attacker));
            monster.actorCache.EnableAIControl(false);
            isEnergyCanGrow = false;
            string btnPath = "UGCBattleWin/Go_GlobalSkill/Btn_GlobalSkill_0";
            m_HighLightGo = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(btnPath).gameObject;
            m_HighLightGo.SetActive(false);
        }
        else
        {
            // Outside guide part 1 only the camera rotation damping is set.
            OrbitFollowCameraCtrl.Instance.rotDampingDuration = 2f;
        }

        //播放背景音乐
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic("event:/music/ugc@@transition@@0", true, 0f);
    }

    /// <summary>
    /// 英雄切换是否可用
    /// </summary>
    public bool IsHeroSwitchEnable()
    {
        // One hero still cooling down blocks every switch and shows the tip. A clicked switch puts
        // all other heroes on cooldown, so switching stays locked until that countdown runs out.
        for (int i = 0; i < heroIdList.Count; i++)
        {
            if (heroSwitchCdDict[heroIdList[i]] > 0f)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("SwitchHeroIsCDing"), 200f, 1f);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 英雄显示切换
    /// </summary>
    /// <param name="_prev"></param>
    /// <param name="_new"></param>
    /// <param name="_isClicked">是否是点击上方英雄切换造成的</param>
    public void SwitchHero(Actor _prev, Actor _new, bool _isClicked = true)
    {
        // The incoming hero appears halfway between the tile centre and the outgoing hero: with
        // the centre at (10, y, 10) and the old hero at (11, y, 10), it lands at (10.5, y, 10).
        // Height follows the outgoing hero.
        Vector2 prevTile = GetTileByVector3(_prev.Position);
        Vector3 switchPosition = new Vector3(prevTile.y*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f,
                                             _prev.Position.y,
                                             prevTile.x*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);

        float distance = Vector3.Distance(switchPosition, _prev.Position);
        Vector3 normalPosition = (_prev.Position - switchPosition).normalized;
        switchPosition += normalPosition*distance*0.5f;
        _new.Position = switchPosition;

        //激活
        _new.ShowModel(true, false);
        _new.PushAct(ActionCmd.Show());
        _new.IsProtecting = false;
        _new.enabled = true;
        //屏蔽技能按钮
        MsgSender.SendMsg(SendType.ActorForceSkillEnable, false);

        //英雄死亡后的再次切换令其可用
        if (_prev.ActorData == null || _prev.ActorData.IsDead())
        {
            // After a death the incoming hero's cooldown is cleared, so the player can switch
            // again.
            heroSwitchCdDict[_new.ActorData.Refdata.Id] = 0;
        }

        // The incoming hero is announced as captain; the camera target and shadow follow it.
        MsgSender.SendMsg(SendType.AppointCaptain, _new.ActorData);
        m_CameraLookAt = _new.transform;
        if (m_MainPlayerShadow)
        {
            m_MainPlayerShadow.transform.SetParent(_new.transform);
            m_MainPlayerShadow.transform.localPosition = new Vector3(0.0f, 0.1f, 0.0f);
        }

        // At 20% HP or less the warning turns on: 150 of 1000 is 0.15, so it is on.
        int currentHPValue = _new.ActorData.Properties.Get(ActorPropertyType.Hp).Value;
        int totalHPValue = _new.ActorData.Properties.Get(ActorPropertyType.MaxHp).Value;


        float per = currentHPValue*1.0f/totalHPValue;
        if (per <= 0.2f)
        {
            SetLifeWarnning(true);
        }
        else
        {
            SetLifeWarnning(false);
        }

        // The incoming hero never keeps a cooldown after a switch.
        heroSwitchCdDict[_new.ActorData.Refdata.Id] = 0;
        //隐藏英雄死亡后不动
        if (_prev == null || _prev.ActorData == null || _prev.ActorData.IsDead())
        {
            return;
        }

        // A living outgoing hero is reset for its next entry: idle animation, full super armor,
        // and all control effects, buffs, DoTs and shields cleared; then it is hidden, disabled,
        // parked at the hide position and protected.
        _prev.Stand();
        _prev.Animator.Play("Idle_0");
        //重置超级格挡
        _prev.ActorData.Properties.Set(ActorPropertyType.SuperArmor, _prev.ActorData.Properties.MaxSuperArmor.Value);

        _prev.UnderControlMgr.DellAllUnderControl();
        _prev.ActorData.BuffMgr.Clear();
        _prev.ActorData.DotMgr.Clear();
        _prev.ActorData.ShieldMgr.Clear();
        _prev.ShowModel(false, false);
        _prev.enabled = false;
        _prev.Position = Constant.SPECIAL_POSITION_FOR_HIDE;
        _prev.IsProtecting = true;
        //下面借交换英雄做了一个非常特殊的设定
        if (_isClicked)
        {
            // A clicked switch puts every hero except the new one, the outgoing one included, on
            // heroSwitchCoundDown; a switch made with _isClicked false sets no cooldowns.
            for (int i = heroIdList.Count - 1; i >= 0; i--)
            {
                if (_new.ActorData.Refdata.Id == heroIdList[i])
                {
                    continue;
                }
                heroSwitchCdDict[heroIdList[i]] = StageCache.ugcConfig.heroSwitchCoundDown;
            }
        }
    }

    /// <summary>
    /// 设置生命值报警器的状态
    /// </summary>
    /// <param name="active"></param>
    private void SetLifeWarnning(bool active)
    {
        // The effect and the sound are created only when missing, so repeated true calls on every
        // hit keep a single one of each.
        if (active)
        {
            if (__life_less_20_per_warnning_effect == null)
            {
                __life_less_20_per_warnning_effect =
                    Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject,
                                                     "E_Hongkuang",1f,true,true);
            }

            if (__life_less_20_per_warnning_sound == null)
            {
                __life_less_20_per_warnning_sound = RuntimeManager.CreateInstance("event:/music/heartBeat");
                __life_less_20_per_warnning_sound.start();
            }
        }
        else
        {
            if (__life_less_20_per_warnning_effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__life_less_20_per_warnning_effect);
                __life_less_20_per_warnning_effect = null;
            }

            if (__life_less_20_per_warnning_sound != null)
            {
                // The sound is not stopped here. Only its transition parameter is set to 1 before
                // the reference is dropped, so the next warning creates a new instance.
                __life_less_20_per_warnning_sound.setParameterValue("transition", 1);
                __life_less_20_per_warnning_sound = null;
            }
        }
    }
    
    EffectCtrl m_MainPlayerShadow = null;

    public void AddHero(int heroId)
    {
        // Dictionary.Add throws if the id is already present, so each hero is added once per
        // battle.
        heroIdList.Add(heroId);
        heroSwitchCdDict.Add(heroId, 0f);
    }

    void HandleFail()
    {
        // If the 35-second music had started, the regular battle music is restored first.
        if (isPlay30sMusic)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.StopMusic();
            SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic("event:/music/ugc@@transition@@0", true, 0f);
        }
        m_BattlePhase = BattlePhase.Over;
        StageCache._JoyStick.Disable();
        StageCache.CloseBattleWin();
        // Test view shows a local defeat window with the player's own team in both name slots and
        // no rewards.
        if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.Test)
        {
            UGCBattleFailureWinBiz ugcWinBiz = new UGCBattleFailureWinBiz();

            ugcWinBiz.myName = Singleton<CharacterMgr>.Instance.TeamName.Value;
            ugcWinBiz.enemyName = Singleton<CharacterMgr>.Instance.TeamName.Value;
            ugcWinBiz.myIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
            ugcWinBiz.enemyIcon = "UgcNullHero";
            ugcWinBiz.addCup = 0;
            ugcWinBiz.finalCup = Singleton<CharacterMgr>.Instance.UgcScore.Value;
            ugcWinBiz.addCastleExp = 0;
            Singleton<UIWindowController>.Instance.OpenWindow("UGCBattleFailureWin", ugcWinBiz);
        }
        else
        {
            // 通知服务器该关卡失败

            WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            WorldMapModel.UGCIsland ugcIsland;
            // Otherwise the loss is reported by island type; the result window opens from the
            // server reply.
            if (worldMapModel.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out ugcIsland))
            {
                if (ugcIsland.islandType == WorldMapModel.IslandType.UgcBaseIsland)
                {
                    UgcAttackBaseIslandLose(UGCModuleDungeon.currentAttackBaseId);
                }
                else if (ugcIsland.islandType == WorldMapModel.IslandType.UgcResIsland)
                {
                    UgcAttackResIslandLose(UGCModuleDungeon.currentAttackBaseId);
                }
            }
        }
        // The warnings go off and every unit on both sides is frozen.
        SetLifeWarnning(false);
        StopAllActorAI();
    }

    /// <summary>
    /// 判断进攻单位寻路正确点
    /// 前进方式: 前进方式 应该为当前地块的中心点
    /// 后退方式:
    /// </summary>
    public Vector3 GetNearestWayPoint(int wayIndex, bool isForward, Vector2 currentPos)
    {
        // Forward picks the first turning above the current path index, falling back to the lane's
        // last corner; backward picks the last turning below it, falling back to corner 0. With
        // turnings at 0, 4, 9 and 15 and the monster on index 6, forward gives corner 2 and
        // backward corner 1. A tile off the path has index -1, so both give corner 0.
        Vector3 result = Vector3.zero;

        int currentWalkableIndex = StageCache.mapInfo.walkableList.IndexOf(currentPos);

        int turningPointIndex = -1;

        // 下一个点
        if (isForward)
        {
            for (int i = 0; i < m_WayPointIndexList.Count; i++)
            {
                if (m_WayPointIndexList[i] > currentWalkableIndex)
                {
                    turningPointIndex = i;
                    break;
                }
            }
            if (turningPointIndex == -1)
            {
                turningPointIndex = m_WayConnerList[wayIndex].Count - 1;
            }
        }
        else
        {
            for (int i = m_WayPointIndexList.Count - 1; i >= 0; i--)
            {
                if (m_WayPointIndexList[i] < currentWalkableIndex)
                {
                    turningPointIndex = i;
                    break;
                }
            }
            if (turningPointIndex == -1)
            {
                turningPointIndex = 0;
            }
        }

        // Corner (x, y) becomes the world point (x, 0, y).
        Vector2 corner = m_WayConnerList[wayIndex][turningPointIndex];
        result = new Vector3(corner.x, 0, m_WayConnerList[wayIndex][turningPointIndex].y);
        return result;
    }

    void InitializeWayPoints()
    {
        // Walks the walkable list once to build lane corners and, outside L_1_1 view, to lay a
        // ground piece on each road tile. Straight tiles get only a ground piece; the first tile,
        // the last tile and every turn add one corner per lane and record the path index.
        GameObject goLand = null;
        GameObject goCorner = null;
        GameObject goEdge = null;
        GameObject addObj = null;
        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
        {
            goLand = Singleton<LocalAssetMgr>.Instance.Load_Map("UGC_Ground_CT");
            goCorner = Singleton<LocalAssetMgr>.Instance.Load_Map("UGC_Ground_ET");
            goEdge = Singleton<LocalAssetMgr>.Instance.Load_Map("UGC_Ground_DL");
        }

        // Ground pieces are scaled on x and z by TILE_SIZE / 6 to fit one tile.
        float landScale = UGCModuleDungeon.TILE_SIZE/6.0f;

        List<Vector2> ps = StageCache.mapInfo.walkableList;

        // With three lanes, offset is TILE_SIZE / 4, so lane j sits (j + 1) quarters of a tile
        // from a tile edge.
        float offset = UGCModuleDungeon.TILE_SIZE*1.0f/(m_WayCount + 1);

        for (int i = 0; i < m_WayCount; i++)
        {
            m_WayConnerList.Add(new List<Vector2>());
        }

        for (int i = 0; i < ps.Count; i++)
        {

            Vector2 point = ps[i];

            if (i == 0)
            {
                for (int j = 0; j < m_WayCount; j++)
                {
                    // First tile: lanes sit at world x = (tile.y + 1) * T - (j + 1) * T / 4, all
                    // at the tile's z centre. With T = 4 and tile (2, 3) they are x = 15, 14 and
                    // 13 at z = 10.
                    Vector2 corner = new Vector2(
                        (point.y + 1.0f)*UGCModuleDungeon.TILE_SIZE - offset*(j + 1),
                        point.x*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f
                        );

                    m_WayConnerList[j].Add(corner);
                }
                m_WayPointIndexList.Add(i);


                if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                {
                    if (i + 1 < ps.Count)
                    {
                        Vector2 next = ps[i + 1];
                        Vector2 diff = next - ps[i];
                        // The piece and its rotation follow the step to the next tile; a one-tile
                        // path gets the end piece.
                        if (diff.x < 0)
                        {
                            addObj = GameObject.Instantiate(goEdge);
                            addObj.transform.eulerAngles = new Vector3(0, 90.0f, 0);
                        }
                        else if (diff.y > 0)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.eulerAngles = new Vector3(0, 180f, 0);
                        }
                        else if (diff.y < 0)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.eulerAngles = new Vector3(0, 90f, 0);
                        }
                    }
                    else
                    {
                        addObj = GameObject.Instantiate(goCorner);
                        addObj.transform.eulerAngles = new Vector3(0, -90.0f, 0);
                    }
                    addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                            UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                            point.x*UGCModuleDungeon.TILE_SIZE +
                                                            UGCModuleDungeon.TILE_SIZE*0.5f);
                    addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                              addObj.transform.localScale.y,
                                                              addObj.transform.localScale.z*landScale);
                }
            }
            else if (i == ps.Count - 1)
            {
                // Last tile: when the final step changes tile y, the corners are spread along
                // world z at the tile's x centre; otherwise they are spread along world x at its z
                // centre.
                Vector2 pre = ps[ps.Count - 2];
                Vector2 diff = point - pre;
                if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                {
                    addObj = GameObject.Instantiate(goCorner);
                    addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                            UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                            point.x*UGCModuleDungeon.TILE_SIZE +
                                                            UGCModuleDungeon.TILE_SIZE*0.5f);
                    addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                              addObj.transform.localScale.y,
                                                              addObj.transform.localScale.z*landScale);
                }
                if (diff.y != 0)
                {
                    for (int j = 0; j < m_WayCount; j++)
                    {
                        Vector2 corner = new Vector2(
                            point.y*UGCModuleDungeon.TILE_SIZE +
                            UGCModuleDungeon.TILE_SIZE*0.5f,
                            (point.x + 1.0f)*UGCModuleDungeon.TILE_SIZE - offset*(j + 1)
                            );

                        m_WayConnerList[j].Add(corner);
                    }
                    if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1 && diff.y > 0)
                    {
                        addObj.transform.eulerAngles = new Vector3(0, 180.0f, 0);
                    }
                }
                else
                {
                    for (int j = 0; j < m_WayCount; j++)
                    {
                        Vector2 corner = new Vector2(
                            (point.y + 1.0f)*UGCModuleDungeon.TILE_SIZE - offset*(j + 1),
                            point.x*UGCModuleDungeon.TILE_SIZE +
                            UGCModuleDungeon.TILE_SIZE*0.5f
                            );

                        m_WayConnerList[j].Add(corner);
                    }
                    if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                    {
                        if (diff.x > 0)
                        {
                            addObj.transform.eulerAngles = new Vector3(0, 90.0f, 0);
                        }
                        else
                        {
                            addObj.transform.eulerAngles = new Vector3(0, -90.0f, 0);
                        }
                    }
                }
                m_WayPointIndexList.Add(i);
            }
            else
            {
                Vector2 pre = ps[i - 1];
                Vector2 next = ps[i + 1];

                Vector2 preDiff = point - pre;
                Vector2 nextDiff = next - point;

                // A straight run that keeps tile y on both sides gets an edge piece turned 90
                // degrees and no corner.
                if (preDiff.y == 0 && nextDiff.y == 0)
                {
                    if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                    {
                        addObj = GameObject.Instantiate(goEdge);
                        addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                point.x*UGCModuleDungeon.TILE_SIZE +
                                                                UGCModuleDungeon.TILE_SIZE*0.5f);
                        addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                  addObj.transform.localScale.y,
                                                                  addObj.transform.localScale.z*landScale); //四方向


                        addObj.transform.eulerAngles = new Vector3(0, 90, 0);
                    }
                    continue;
                }
                // A straight run that keeps tile x on both sides gets an unturned edge piece and
                // no corner.
                if (preDiff.x == 0 && nextDiff.x == 0)
                {
                    if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                    {
                        addObj = GameObject.Instantiate(goEdge);
                        addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                point.x*UGCModuleDungeon.TILE_SIZE +
                                                                UGCModuleDungeon.TILE_SIZE*0.5f);
                        addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                  addObj.transform.localScale.y,
                                                                  addObj.transform.localScale.z*landScale);
                    }
                }
                else if (preDiff.x > 0)
                {
                    // Each turn combination puts the lane corners on a diagonal of the tile, lane
                    // 0 a quarter tile from one tile corner and lane 2 three quarters, then
                    // records the path index.
                    if (nextDiff.y > 0)
                    {
                        for (int j = 0; j < m_WayCount; j++)
                        {
                            Vector2 corner = new Vector2(
                                point.y*UGCModuleDungeon.TILE_SIZE +
                                offset*(j + 1),
                                point.x*UGCModuleDungeon.TILE_SIZE +
                                offset*(j + 1)
                                );

                            m_WayConnerList[j].Add(corner);
                        }

                        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                    point.x*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f);
                            addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                      addObj.transform.localScale.y,
                                                                      addObj.transform.localScale.z*landScale);
                            addObj.transform.eulerAngles = new Vector3(0, -90, 0);
                        }

                        m_WayPointIndexList.Add(i);
                    }
                    else if (nextDiff.y < 0)
                    {
                        for (int j = 0; j < m_WayCount; j++)
                        {
                            Vector2 corner = new Vector2(
                                point.y*UGCModuleDungeon.TILE_SIZE +
                                offset*(j + 1),
                                (point.x + 1f)*UGCModuleDungeon.TILE_SIZE - offset*(j + 1)
                                );

                            m_WayConnerList[j].Add(corner);
                        }

                        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                    point.x*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f);
                            addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                      addObj.transform.localScale.y,
                                                                      addObj.transform.localScale.z*landScale);
                        }

                        m_WayPointIndexList.Add(i);
                    }
                }
                else if (preDiff.x < 0)
                {
                    if (nextDiff.y > 0)
                    {
                        for (int j = 0; j < m_WayCount; j++)
                        {
                            Vector2 corner = new Vector2(
                                (point.y + 1.0f)*UGCModuleDungeon.TILE_SIZE -
                                offset*(j + 1),
                                point.x*UGCModuleDungeon.TILE_SIZE +
                                offset*(j + 1)
                                );

                            m_WayConnerList[j].Add(corner);
                        }
                        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                    point.x*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f);
                            addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                      addObj.transform.localScale.y,
                                                                      addObj.transform.localScale.z*landScale);
                            addObj.transform.eulerAngles = new Vector3(0, 180, 0);
                        }

                        m_WayPointIndexList.Add(i);
                    }
                    else if (nextDiff.y < 0)
                    {
                        for (int j = 0; j < m_WayCount; j++)
                        {
                            Vector2 corner = new Vector2(
                                (point.y + 1.0f)*UGCModuleDungeon.TILE_SIZE -
                                offset*(j + 1),
                                (point.x + 1.0f)*UGCModuleDungeon.TILE_SIZE - offset*(j + 1)
                                );

                            m_WayConnerList[j].Add(corner);
                        }

                        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                    point.x*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f);
                            addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                      addObj.transform.localScale.y,
                                                                      addObj.transform.localScale.z*landScale);
                            addObj.transform.eulerAngles = new Vector3(0, 90, 0);
                        }

                        m_WayPointIndexList.Add(i);
                    }
                }
                else if (preDiff.y > 0)
                {
                    if (nextDiff.x > 0)
                    {
                        for (int j = 0; j < m_WayCount; j++)
                        {
                            Vector2 corner = new Vector2(
                                point.y*UGCModuleDungeon.TILE_SIZE +
                                offset*(j + 1),
                                point.x*UGCModuleDungeon.TILE_SIZE +
                                offset*(j + 1)
                                );

                            m_WayConnerList[j].Add(corner);
                        }
                        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                    point.x*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f);
                            addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                      addObj.transform.localScale.y,
                                                                      addObj.transform.localScale.z*landScale);
                            addObj.transform.eulerAngles = new Vector3(0, 90, 0);
                        }

                        m_WayPointIndexList.Add(i);
                    }
                    else if (nextDiff.x < 0)
                    {
                        for (int j = 0; j < m_WayCount; j++)
                        {
                            Vector2 corner = new Vector2(
                                (point.y + 1.0f)*UGCModuleDungeon.TILE_SIZE -
                                offset*(j + 1),
                                point.x*UGCModuleDungeon.TILE_SIZE +
                                offset*(j + 1)
                                );

                            m_WayConnerList[j].Add(corner);
                        }
                        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                    point.x*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f);
                            addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                      addObj.transform.localScale.y,
                                                                      addObj.transform.localScale.z*landScale);
                            addObj.transform.eulerAngles = new Vector3(0, 0, 0);
                        }
                        m_WayPointIndexList.Add(i);
                    }
                }
                else if (preDiff.y < 0)
                {
                    if (nextDiff.x > 0)
                    {
                        for (int j = 0; j < m_WayCount; j++)
                        {
                            Vector2 corner = new Vector2(
                                point.y*UGCModuleDungeon.TILE_SIZE +
                                offset*(j + 1),
                                (point.x + 1.0f)*UGCModuleDungeon.TILE_SIZE - offset*(j + 1)
                                );

                            m_WayConnerList[j].Add(corner);
                        }
                        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                    point.x*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f);
                            addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                      addObj.transform.localScale.y,
                                                                      addObj.transform.localScale.z*landScale);
                            addObj.transform.eulerAngles = new Vector3(0, -180, 0);
                        }
                        m_WayPointIndexList.Add(i);
                    }
                    else if (nextDiff.x < 0)
                    {
                        for (int j = 0; j < m_WayCount; j++)
                        {
                            Vector2 corner = new Vector2(
                                (point.y + 1.0f)*UGCModuleDungeon.TILE_SIZE -
                                offset*(j + 1),
                                (point.x + 1.0f)*UGCModuleDungeon.TILE_SIZE - offset*(j + 1)
                                );

                            m_WayConnerList[j].Add(corner);
                        }
                        if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
                        {
                            addObj = GameObject.Instantiate(goLand);
                            addObj.transform.position = new Vector3(point.y*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f, 0.5f,
                                                                    point.x*UGCModuleDungeon.TILE_SIZE +
                                                                    UGCModuleDungeon.TILE_SIZE*0.5f);
                            addObj.transform.localScale = new Vector3(addObj.transform.localScale.x*landScale,
                                                                      addObj.transform.localScale.y,
                                                                      addObj.transform.localScale.z*landScale);
                            addObj.transform.eulerAngles = new Vector3(0, -90, 0);
                        }
                        m_WayPointIndexList.Add(i);
                    }
                }
            }
        }
    }

    public void InitializePath(int column, int row)
    {
        // For each road tile this adds its square and the strip to the next tile, creates its road
        // record with the build tiles around it, and hides the scenery object on it.
        List<Vector2> ps = StageCache.mapInfo.walkableList;

        for (int i = 0; i < ps.Count; i++)
        {
            m_BasePathPolygon.Add(GeneralPathPolygon(ps[i]));

            UGCMapRoadTile tempRoadTile = new UGCMapRoadTile();
            tempRoadTile.position = ps[i];
            // Same y * 11 + x key used by CreateTrap and buildTileDict.
            tempRoadTile.index = (int) (tempRoadTile.position.y*11 + tempRoadTile.position.x);
            tempRoadTile.buildTileList = new List<UGCMapTile>();
            //定向生成构造位置的点

            for (int j = 0; j < Constant.ROUND_TILE_4.Length; j++)
            {
                Vector2 newPosition = ps[i] + Constant.ROUND_TILE_4[j];
                // A neighbour becomes a build tile when it is off the path and inside the
                // mapColumns by mapRows grid.
                if (ps.IndexOf(newPosition) == -1 &&
                    (int) newPosition.x >= 0 && (int) newPosition.x < StageCache.mapInfo.mapColumns &&
                    (int) newPosition.y >= 0 && (int) newPosition.y < StageCache.mapInfo.mapRows)
                {
                    int tileIndex = (int) (newPosition.y*11 + newPosition.x);
                    if (!buildTileDict.ContainsKey(tileIndex))
                    {
                        UGCMapTile tempTile = new UGCMapTile();
                        tempTile.position = newPosition;
                        tempTile.index = tileIndex;
                        buildTileDict.Add(tileIndex, tempTile);
                    }
                    tempRoadTile.buildTileList.Add(buildTileDict[tileIndex]);
                }
            }


            // Dictionary.Add throws if two walkable tiles produce the same key.
            roadTileDict.Add(tempRoadTile.index, tempRoadTile);


            // A strip polygon bridges the gap between consecutive road squares.
            if (i +1 < ps.Count)
            {
                Vector2 diff = ps[i+1] - ps[i];
                m_BasePathPolygon.Add(GeneralLongPolygon(ps[i],diff));
            }

            if (UGCModuleDungeon.viewMode != UGCModuleDungeon.ViewMode.L_1_1)
            {
                // Scenery objects are named with 1-based tile coordinates: tile (0, 4) hides
                // Stuff_1-5.
                GameObject scenery = GameObject.Find(string.Format("Group_Stuff11X11/Stuff_{0}-{1}", ps[i].x+1, ps[i].y+1));
                if (scenery)
                {
                    scenery.SetActive(false);
                }
            }
        }
        // After the loop come a strip from the first tile toward +tile x and a fixed block of
        // squares and strips from column mapColumns to mapColumns + 5 around the middle row; with
        // mapRows 11 that row is 5, flanked by 4 and 6.
        m_BasePathPolygon.Add(GeneralLongPolygon(ps[0], new Vector2(1, 0)));

        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2, StageCache.mapInfo.mapColumns));
        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2 - 1, StageCache.mapInfo.mapColumns));
        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2 + 1, StageCache.mapInfo.mapColumns));

        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns, StageCache.mapInfo.mapRows/2), new Vector2(1, 0)));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns, StageCache.mapInfo.mapRows/2), new Vector2(0, 1)));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns, StageCache.mapInfo.mapRows/2), new Vector2(0, -1)));

        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns, StageCache.mapInfo.mapRows/2 - 1), new Vector2(1, 0)));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns, StageCache.mapInfo.mapRows/2 + 1), new Vector2(1, 0)));


        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2, StageCache.mapInfo.mapColumns + 1));
        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2 - 1, StageCache.mapInfo.mapColumns + 1));
        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2 + 1, StageCache.mapInfo.mapColumns + 1));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns + 1, StageCache.mapInfo.mapRows/2), new Vector2(1, 0)));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns + 1, StageCache.mapInfo.mapRows/2), new Vector2(0, 1)));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns + 1, StageCache.mapInfo.mapRows/2), new Vector2(0, -1)));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns + 1, StageCache.mapInfo.mapRows/2 - 1), new Vector2(1, 0)));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns + 1, StageCache.mapInfo.mapRows/2 + 1), new Vector2(1, 0)));

        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2, StageCache.mapInfo.mapColumns + 2));
        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2 - 1, StageCache.mapInfo.mapColumns + 2));
        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2 + 1, StageCache.mapInfo.mapColumns + 2));

        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2, StageCache.mapInfo.mapColumns + 3));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns + 2, StageCache.mapInfo.mapRows/2), new Vector2(1, 0)));

        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2, StageCache.mapInfo.mapColumns + 4));

        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns + 3, StageCache.mapInfo.mapRows/2), new Vector2(1, 0)));

        m_BasePathPolygon.Add(GeneralPathPolygon(StageCache.mapInfo.mapRows/2, StageCache.mapInfo.mapColumns + 5));
        m_BasePathPolygon.Add(GeneralLongPolygon(new Vector2(StageCache.mapInfo.mapColumns + 4, StageCache.mapInfo.mapRows/2), new Vector2(1, 0)));

        // Small squares filling the gaps where four tiles meet, at world grid points 5T or 6T on x
        // and 12T or 13T on z.
        m_BasePathPolygon.Add(GeneralLittlePolygon(4, 11));
        m_BasePathPolygon.Add(GeneralLittlePolygon(5, 11));
        m_BasePathPolygon.Add(GeneralLittlePolygon(4, 12));
        m_BasePathPolygon.Add(GeneralLittlePolygon(5, 12));
    }

    List<PF.Vector> GeneralPathPolygon(Vector2 position)
    {
        // Passes (tile.y, tile.x) as (row, column), so each vertex comes out as world (x, z).
        return GeneralPathPolygon(position.y, position.x);
    }

    List<PF.Vector> GeneralPathPolygon(float row, float column)
    {
        // Square for one tile, inset by half of TILE_SPACE_SIZE on every side so neighbouring
        // squares leave a TILE_SPACE_SIZE gap. With T = 4 and spacing 0.4, row 1 and column 2 span
        // x 4.2 to 7.8 and z 8.2 to 11.8.
        List<PF.Vector> tilePolygons = new List<PF.Vector>();
        tilePolygons.Add(new PF.Vector(row*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SPACE_SIZE*0.5f,
                                       column*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SPACE_SIZE*0.5f));
        tilePolygons.Add(new PF.Vector(row*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SPACE_SIZE*0.5f,
                                       column*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE -
                                       UGCModuleDungeon.TILE_SPACE_SIZE*0.5f));
        tilePolygons.Add(new PF.Vector(row*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE -
                                       UGCModuleDungeon.TILE_SPACE_SIZE*0.5f,
                                       column*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE -
                                       UGCModuleDungeon.TILE_SPACE_SIZE*0.5f));
        tilePolygons.Add(new PF.Vector(row*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE -
                                       UGCModuleDungeon.TILE_SPACE_SIZE*0.5f,
                                       column*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SPACE_SIZE*0.5f));
        return tilePolygons;
    }

    List<PF.Vector> GeneralLittlePolygon(float row, float column)
    {
        
        // A TILE_SPACE_SIZE square centred on the grid point ((row + 1) * T, (column + 1) * T),
        // covering the spot that no tile square or strip reaches.
        List<PF.Vector> tilePolygons = new List<PF.Vector>();
        tilePolygons.Add(new PF.Vector((row+1f)*UGCModuleDungeon.TILE_SIZE - UGCModuleDungeon.TILE_SPACE_SIZE*0.5f,
                                       (column+1f)*UGCModuleDungeon.TILE_SIZE - UGCModuleDungeon.TILE_SPACE_SIZE*0.5f));
        tilePolygons.Add(new PF.Vector((row+1f)*UGCModuleDungeon.TILE_SIZE - UGCModuleDungeon.TILE_SPACE_SIZE*0.5f,
                                      (column+1f) * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SPACE_SIZE * 0.5f));
        tilePolygons.Add(new PF.Vector((row + 1f) * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SPACE_SIZE * 0.5f,
                                      (column+1f) * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SPACE_SIZE * 0.5f));
        tilePolygons.Add(new PF.Vector((row + 1f) * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SPACE_SIZE * 0.5f,
                                      (column+1f) * UGCModuleDungeon.TILE_SIZE - UGCModuleDungeon.TILE_SPACE_SIZE * 0.5f));
        return tilePolygons;
    }

    List<PF.Vector> GeneralLongPolygon(Vector2 position, Vector2 diff)
    {

        // Strip filling the gap between this tile's square and its neighbour in direction diff, as
        // wide as the inset square. Only the sign of the first non-zero component counts, x before
        // y, and a zero diff gives an empty list. With T = 4, spacing 0.4 and tile (2, 1) stepping
        // +x, it spans x 4.2 to 7.8 and z 11.8 to 12.2.
        float defaultTileSize = UGCModuleDungeon.TILE_SIZE;
        float tileSpace = UGCModuleDungeon.TILE_SPACE_SIZE;
        List<PF.Vector> tilePolygons = new List<PF.Vector>();
        if (diff.x > 0)
        {
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + tileSpace*0.5f,
                                           position.x*defaultTileSize + defaultTileSize - tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + defaultTileSize - tileSpace*0.5f,
                                           position.x*defaultTileSize + defaultTileSize - tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + defaultTileSize - tileSpace*0.5f,
                                           position.x*defaultTileSize + defaultTileSize + tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + tileSpace*0.5f,
                                           position.x*defaultTileSize + defaultTileSize + tileSpace*0.5f));
        }
        else if (diff.x < 0)
        {
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + tileSpace*0.5f,
                                           position.x*defaultTileSize - tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + defaultTileSize - tileSpace*0.5f,
                                           position.x*defaultTileSize - tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + defaultTileSize - tileSpace*0.5f,
                                           position.x*defaultTileSize + tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + tileSpace*0.5f,
                                           position.x*defaultTileSize + tileSpace*0.5f));
        }
        else if (diff.y > 0)
        {
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + defaultTileSize - tileSpace*0.5f,
                                           position.x*defaultTileSize + tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + defaultTileSize + tileSpace*0.5f,
                                           position.x*defaultTileSize + tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + defaultTileSize + tileSpace*0.5f,
                                           position.x*defaultTileSize + defaultTileSize - tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + defaultTileSize - tileSpace*0.5f,
                                           position.x*defaultTileSize + defaultTileSize - tileSpace*0.5f));
        }
        else if (diff.y < 0)
        {
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize - tileSpace*0.5f,
                                           position.x*defaultTileSize + tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + tileSpace*0.5f,
                                           position.x*defaultTileSize + tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize + tileSpace*0.5f,
                                           position.x*defaultTileSize + defaultTileSize - tileSpace*0.5f));
            tilePolygons.Add(new PF.Vector(position.y*defaultTileSize - tileSpace*0.5f,
                                           position.x*defaultTileSize + defaultTileSize - tileSpace*0.5f));
        }
        return tilePolygons;
    }

    public override bool OnActorHurt(ActorInfo _info, int _damage)
    {
        // The base result is returned unchanged; only the main hero's hit updates the low-HP
        // warning.
        bool isLoop = base.OnActorHurt(_info, _damage);
        Player mainPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (_info.InstId == mainPlayer.InstId)
        {
            int currentHPValue = _info.Properties.Get(ActorPropertyType.Hp).Value;
            int totalHPValue = _info.Properties.Get(ActorPropertyType.MaxHp).Value;
            float per = currentHPValue*1.0f/totalHPValue;

            if (per <= 0.2f)
            {
                SetLifeWarnning(true);
            }
            else
            {
                SetLifeWarnning(false);
            }
        }

        return isLoop;
    }

    public override void OnBeforeHurt(ActorInfo _info, AttackInfo attackInfo)
    {
        // Attackers within one tile on both axes of the last walkable tile take no damage: last
        // tile (10, 5) and attacker tile (9, 6) give differences of 1 and 1, so hurt becomes 0.
        if (_info.FighterType == EFighterType.Attacker)
        {
            Vector2 selfPosition = GetTileByVector3(_info.Position);

            Vector2 lastNode = m_Stage.mapInfo.walkableList[m_Stage.mapInfo.walkableList.Count - 1];

            if (Mathf.Abs(selfPosition.x - lastNode.x) <= 1.0f && Mathf.Abs(selfPosition.y - lastNode.y) <= 1.0f)
            {
                attackInfo.result.hurt = 0;
            }
        }
    }

    public sealed override bool OnActorDead(ActorInfo _info)
    {
        // Actors the base manager does not hold skip these side effects; the dead message below is
        // still sent.
        if (_info != null && HasActor(_info.InstId))
        {
            DelActor(_info.InstId);
            if (_info.ActorType == EActorType.Player)
            {
                if (_info.FighterType == EFighterType.Attacker)
                {
                    heroIdList.Remove(_info.Refdata.Id);
                    heroSwitchCdDict.Remove(_info.Refdata.Id);
                    // Losing the last attacking hero ends the battle as a defeat.
                    if (heroIdList.Count == 0)
                    {
                        HandleFail();
                    }
                    MsgSender.SendMsg(SendType.E_UGCAttackHeroDead, _info.Refdata.Id);
                }
                else
                {
                    // Other dead actors are destroyed through CO_DoDestory once their death
                    // process ends.
                    _info.Actor.OnDeadProcessEndCallBack.Add(delegate { StartCoroutine(CO_DoDestory(_info)); });
                }
            }
            else
            {
                //怪物死亡触发处理
                _info.Actor.OnDeadProcessEndCallBack.Add(delegate { StartCoroutine(CO_DoDestory(_info)); });
            }
        }
        // The dead message is sent and true is returned on every call.
        MsgSender.SendMsg(SendType.E_UGCActorDead, _info.InstId);
        return true;
    }

    IEnumerator CO_DoDestory(ActorInfo _info)
    {
        // Waits frame by frame while the actor's DeadGroundHeight flag is set.
        while (_info.Actor.DeadGroundHeight)
        {
            yield return null;
        }
        // The actor with ref id 803 is not destroyed; the camera returns to the main hero instead.
        if (_info.Refdata.Id == 803)
        {
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
        }
        else
        {
            _info.Destroy();
        }
    }

    /// <summary>
    /// 处理建筑被摧毁, 包括战斗胜利
    /// </summary>
    public void OnBuildingDead(NewUGCBuilding building)
    {
        // Barriers leave the headquarters list. Turrets also drop their polygon, which rebuilds
        // the path finder, and leave every flag's turret list and the headquarters list. Other
        // building types, apart from the defend headquarters, change nothing here.
        switch (building.Type)
        {
            case UGC_BUILDING_TYPE.BARRIER:
                defendHq.Barriers.Remove(building);
                break;
            case UGC_BUILDING_TYPE.TURRET:
                RemoveTurretPolygon(building.ActorCache.InstId);
                int index = -1;
                for (int i = 0; i < defendHq.ArmyFlags.Count; i++)
                {
                    index = defendHq.ArmyFlags[i].TurretList.IndexOf(building);
                    if (index != -1)
                    {
                        defendHq.ArmyFlags[i].TurretList.RemoveAt(index);
                    }
                }

                index = defendHq.Turrents.IndexOf(building);
                if (index != -1)
                {
                    defendHq.Turrents.RemoveAt(index);
                }
                break;
            case UGC_BUILDING_TYPE.DEFEND_HQ:
                // The fall of the defend headquarters is the victory: a local window in Test view,
                // a closing story in L_1_1 view, otherwise a win report chosen by island type.
                if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.Test)
                {
                    UGCBattleVictoryWinBiz ugcWinBiz = new UGCBattleVictoryWinBiz();
                    ugcWinBiz.attackType = UGCBattleVictoryWinBiz.E_AttackType.ResIsland;
                    ugcWinBiz.myPlayerName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    ugcWinBiz.playerIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;

                    ugcWinBiz.enemyName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    RefActor refActor = RefActor.GetRefData(ugcWinBiz.playerIcon);
                    ugcWinBiz.enemyIcon = refActor.HeadIcon;
                    ugcWinBiz.addCup = 0;
                    ugcWinBiz.finalCup = Singleton<CharacterMgr>.Instance.UgcScore.Value;
                    ugcWinBiz.addCastleExp = 0;

                    Singleton<UIWindowController>.Instance.OpenWindow("UGCBattleVictoryWin", ugcWinBiz);
                }
                else if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.L_1_1)
                {
                    m_Stage.SwitchUGCTeamToChallengeTeam(false);
                    // lastStageData.Id is set to -1 before the story coroutine ends the dungeon.
                    DungeonStage.lastStageData.Id = -1;
                    StartCoroutine(HandleFirstFinishedGuide());
                }
                else
                {
                    WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
                    WorldMapModel.UGCIsland ugcIsland;
                    if (worldMapModel.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out ugcIsland))
                    {
                        if (ugcIsland.islandType == WorldMapModel.IslandType.UgcBaseIsland)
                        {
                            UgcAttackBaseIslandWin(UGCModuleDungeon.currentAttackBaseId);
                        }
                        else if (ugcIsland.islandType == WorldMapModel.IslandType.UgcResIsland)
                        {
                            UgcAttackResIslandWin(UGCModuleDungeon.currentAttackBaseId);
                        }
                    }

                    if (m_GameGuidePart == 1)
                    {
                        BattleTeamBiz tempteam = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(
                            DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
                        tempteam.Clear();
                    }
                }
                // The same shutdown as HandleFail: music restored if needed, warnings off, every
                // unit frozen, battle window closed and phase Over.
                if (isPlay30sMusic)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.StopMusic();
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic("event:/music/ugc@@transition@@0",
                                                                            true, 0f);
                }
                SetLifeWarnning(false);
                StopAllActorAI();
                m_Stage.CloseBattleWin();
                m_BattlePhase = BattlePhase.Over;

                break;
        }
    }

    public void RemoveTurretPolygon(int instId)
    {
        // Looks up the polygon by the list reference stored at creation and removes it, then
        // clears the path finder and rebuilds it from the whole of m_BasePathPolygon. The
        // dictionary indexer throws for an unregistered id.
        int index = m_BasePathPolygon.IndexOf(m_TurretIdToPolygonIndex[instId]);
        m_BasePathPolygon.RemoveAt(index);
        PF.PathFinder.Instance.ClearBuild();
        PF.PathFinder.Instance._nodes.Clear();
        for (int i = 0; i < m_BasePathPolygon.Count; i++)
        {
            PF.PathFinder.Instance.AddPolygon(m_BasePathPolygon[i]);
        }
        PF.PathFinder.Instance.Build();
    }

    public void ChangeTurretPolygon(NewUGCBuilding ugcBuilding)
    {
        // Moves a turret's blocking: the old square goes, a square on its current tile and a strip
        // to its highest-index walkable neighbour are added, and the path finder is rebuilt again
        // from the full list. The id mapping is replaced only when the id was already registered.
        RemoveTurretPolygon(ugcBuilding.ActorCache.InstId);
        Vector2 position;
        List<PF.Vector> tilePolygons;
        Vector3 tilePosition = ugcBuilding.Position;
        position = new Vector2((int) ((tilePosition.z)/UGCModuleDungeon.TILE_SIZE),
                               (int) ((ugcBuilding.Position.x)/UGCModuleDungeon.TILE_SIZE));
        tilePolygons = GeneralPathPolygon(position);
        if (m_TurretIdToPolygonIndex.ContainsKey(ugcBuilding.ActorCache.InstId))
        {
            m_TurretIdToPolygonIndex[ugcBuilding.ActorCache.InstId] = tilePolygons;
        }
        m_BasePathPolygon.Add(tilePolygons);

        Vector2 trapTile = GetTileByVector3(ugcBuilding.Position);
        int trapTileInWalkableIndex;
        if (TryGetClosestWalkableTileIndex(trapTile, out trapTileInWalkableIndex))
        {
            Vector2 walkableTile = StageCache.mapInfo.walkableList[trapTileInWalkableIndex];

            List<PF.Vector> tilePolygons2 = GeneralLongPolygon(position, walkableTile - position);
            m_BasePathPolygon.Add(tilePolygons2);
        }

        PF.PathFinder.Instance.ClearBuild();
        PF.PathFinder.Instance._nodes.Clear();
        for (int i = 0; i < m_BasePathPolygon.Count; i++)
        {
            PF.PathFinder.Instance.AddPolygon(m_BasePathPolygon[i]);
        }
        PF.PathFinder.Instance.Build();
    }

    /// <summary>
    /// 防守和进攻方均停止ai
    /// </summary>
    void StopAllActorAI()
    {
        // Freezes attack monsters, flag monsters, flag turrets and station heroes.
        attackMonsterAllIdle();
        defendMonsterAllIdle();
        defendTurretAllIdle();
        stationHeroAllIdle();
    }

    public void OnMonsterDead(UGCModuleMonster monster)
    {
        // Removes the monster from both collections filled by CreateAttackMonster.
        if (attackWayMonsterList.Contains(monster))
        {
            attackWayMonsterList.Remove(monster);
        }
        if (idToMonsterDict.ContainsKey(monster.actorCache.InstId))
        {
            idToMonsterDict.Remove(monster.actorInfoCache.InstId);
        }
    }

    public int GetWayIndex(EFighterType fightType)
    {
        int wayIndex = 0;
        if (fightType == EFighterType.Attacker)
        {
            // Each side keeps its own counter and hands out lanes 0, 1, 2, 0 and so on in call
            // order; any other fighter type gets lane 0.
            wayIndex = m_AttackBornIndex++%3;
        }
        else if (fightType == EFighterType.Defencer)
        {
            wayIndex = m_DefendBornIndex++%3;
        }
        return wayIndex;
    }

    public override void OnDestroy()
    {
        // Coroutines stop first so no pending destroy or story coroutine runs against the
        // torn-down state.
        base.OnDestroy();
        StopAllCoroutines();
        //去除生命报警 BGM
        SetLifeWarnning(false);
        if (attackHq != null)
        {
            attackHq.Destroy();
            attackHq = null;
        }
        if (defendHq != null)
        {
            defendHq.Destroy();
            defendHq = null;
        }
        if (attackWayMonsterList != null)
        {
            attackWayMonsterList.Clear();
        }
        if (m_GlobalSkillManager != null)
        {
            m_GlobalSkillManager.UnInitialize();
            m_GlobalSkillManager = null;
        }
        if (m_TurretIdToPolygonIndex != null)
        {
            m_TurretIdToPolygonIndex.Clear();
        }
        if (idToMonsterDict != null)
        {
            idToMonsterDict.Clear();
        }
        // The guide part is static, so it is reset here to keep the next battle from inheriting
        // it.
        m_GameGuidePart = -1;

        if (m_PassvityTypeToPropertyTypes != null)
        {
            m_PassvityTypeToPropertyTypes.Clear();
        }

        if (m_MainPlayerShadow)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_MainPlayerShadow);
            m_MainPlayerShadow = null;
        }
    }

    public void CalculateHurtPersent(ActorInfo attacker, ActorInfo defender, ref int damageValue)
    {
        // Scales damage in place. Only registered monsters as attackers change it; players, UGC
        // buildings and other attackers leave it as is, as do monster hits on players.
        float percent = 1.0f;
        if (attacker.Refdata.ActorType == EActorType.Player)
        {
        }
        else if (attacker.Refdata.ActorType == EActorType.UGCBuild)
        {
        }
        else if (idToMonsterDict.ContainsKey(attacker.InstId))
        {
            //1.搜索怪物资料
            UGCModuleMonster monster = idToMonsterDict[attacker.InstId];

            //2.区分攻击和防守负责分别计算系数
            if (defender.Refdata.ActorType == EActorType.UGCBuild)
            {
                //2.1.攻击方监测防御墙伤害系数
                switch (monster.refMonsterCard.AtkType)
                {
                    // Against buildings the factor comes from the monster's attack type: 100
                    // damage becomes 60 for Normal, 20 for Sting or Magic and 100 for Siege. The
                    // int cast truncates, so 7 at 0.2 becomes 1.
                    case UGCMonsterAtkType.Normal:
                        percent = 0.6f;
                        break;
                    case UGCMonsterAtkType.Sting:
                        percent = 0.2f;
                        // A Sting hit on a building during guide part 2 raises m_IsSting, which
                        // UpdateSecondGuide watches in its phase 3.
                        if (m_GameGuidePart == 2)
                        {
                            m_IsSting = true;
                        }
                        break;
                    case UGCMonsterAtkType.Siege:
                        percent = 1f;
                        break;
                    case UGCMonsterAtkType.Magic:
                        percent = 0.2f;
                        break;
                }
                float originalDamage = damageValue;
                damageValue = (int) (damageValue*percent);
            }
            else if (defender.Refdata.ActorType == EActorType.Player)
            {
            }
            else if (idToMonsterDict.ContainsKey(defender.InstId))
            {
                //2.2.攻击方监测保卫者伤害系数
                UGCModuleMonster defenderMonster = idToMonsterDict[defender.InstId];

                UGCCardGroupType attackType = monster.refMonsterCard.CardType;
                UGCCardGroupType defendType = defenderMonster.refMonsterCard.CardType;

                // A monster hitting a monster uses the restraint row for the attacker's card type.
                // When its AtkType is 0, or the defender's card type has no case, percent stays 1
                // and damage is unchanged.
                RefUgcRestrain refData = RefUgcRestrain.GetRefData(attackType);
                if (refData.AtkType != 0)
                {
                    switch (defendType)
                    {
                        case UGCCardGroupType.Card_Melee:
                            percent = refData.DefMelee;
                            break;
                        case UGCCardGroupType.Card_Ranged:
                            percent = refData.DefRanged;
                            break;
                        case UGCCardGroupType.Card_Fly:
                            percent = refData.DefFly;
                            break;
                        case UGCCardGroupType.Card_Siege:
                            percent = refData.DefSiege;
                            break;
                    }
                }
                float originalDamage = damageValue;
                damageValue = (int) (damageValue*percent);
            }
        }
    }


    public void DoQuitStage()
    {
        // The same teardown as OnDestroy, plus phase Over and a QuitStage message. Each step
        // checks for null first, so either method can run after the other.
        m_BattlePhase = BattlePhase.Over;
        StopAllCoroutines();
        if (attackHq != null)
        {
            attackHq.Destroy();
            attackHq = null;
        }
        if (defendHq != null)
        {
            defendHq.Destroy();
            defendHq = null;
        }
        if (attackWayMonsterList != null)
        {
            attackWayMonsterList.Clear();
        }
        if (m_GlobalSkillManager != null)
        {
            m_GlobalSkillManager.UnInitialize();
            m_GlobalSkillManager = null;
        }
        if (m_TurretIdToPolygonIndex != null)
        {
            m_TurretIdToPolygonIndex.Clear();
        }
        if (idToMonsterDict != null)
        {
            idToMonsterDict.Clear();
        }
        m_GameGuidePart = -1;

        if (m_PassvityTypeToPropertyTypes != null)
        {
            m_PassvityTypeToPropertyTypes.Clear();
        }

        if (m_MainPlayerShadow)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_MainPlayerShadow);
            m_MainPlayerShadow = null;
        }

        MsgSender.SendMsg(SendType.QuitStage);
    }

    #region 联网接口

    public void UgcAttackBaseIslandWin(int baseId)
    {
        // The victory window is pre-created, then the win for this base is sent; the base id is
        // narrowed to a byte for the message field.
        Singleton<UIWindowController>.Instance.PreCreateWins("UGCBattleVictoryWin");
        UgcAttackBaseIslandWin msg = new UgcAttackBaseIslandWin();
        msg._base_id = (byte) baseId;
        ProtoSend st = new ProtoSend(OutCodes.UgcAttackBaseIslandWin, MessageType.Request, 122, msg);
        LogicSession.Instance.Send(st, BaseIslandWinCallBack);
    }

    void BaseIslandWinCallBack(ProtoSend _sender, ProtoRecv _recv)
    {
        // Only the OK and OpNg reply codes are handled; any other code does nothing.
        switch (_recv.InCode)
        {
            case InCodes.UgcAttackBaseIslandWinOk:
                CatDebugger.Log("UGCModuleBattleManager.UgcAttackBaseIslandWinCallBack() => 服务端返回 UgcAttackBaseIslandWinOk .");
                UgcAttackBaseIslandWinOk recv = new UgcAttackBaseIslandWinOk();
                _recv.UnPack(recv);

                WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
                WorldMapModel.UGCIsland ugcIsland;
                if (worldMapModel.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out ugcIsland))
                {
                    UGCBattleVictoryWinBiz ugcWinBiz = new UGCBattleVictoryWinBiz();
                    ugcWinBiz.attackType = UGCBattleVictoryWinBiz.E_AttackType.BaseIsland;
                    ugcWinBiz.myPlayerName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    ugcWinBiz.playerIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
                    ugcWinBiz.enemyIcon = "UgcNullHero";



                    // An Npc-owned island shows the UGCBasePrefabName_01 text; any other owner
                    // shows the island's player name.
                    if (ugcIsland.belongType == WorldMapModel.IslandBelongType.Npc)
                    {
                        // "废弃基地"
                        ugcWinBiz.enemyName = GameMessage.GetLang("UGCBasePrefabName_01");
                    }
                    else
                    {
                        ugcWinBiz.enemyName = ugcIsland.playerName;
                    }

                    // The first station hero's head icon replaces the placeholder when the defence
                    // has one.
                    if (StageCache.mapInfo.defendHeadquarters.stationHeros.Count > 0)
                    {
                        RefActor refActor =
                            RefActor.GetRefData(StageCache.mapInfo.defendHeadquarters.stationHeros[0].id);
                        ugcWinBiz.enemyIcon = refActor.HeadIcon;
                    }
                    ugcWinBiz.addCup = (int) recv._add_score;
                    ugcWinBiz.finalCup = Singleton<CharacterMgr>.Instance.UgcScore.Value;
                    ugcWinBiz.addCastleExp = (int) recv._add_exp;

                    // Every rewarded item is listed with its quantity.
                    foreach (OtherItem2 item in recv._gain_item_batch._item_set)
                    {
                        ugcWinBiz.itemDict.Add(item._item_id, (int) item._quantity);
                    }

                    Singleton<UIWindowController>.Instance.OpenWindow("UGCBattleVictoryWin", ugcWinBiz);
                }
                else
                {
                    CatDebugger.LogError("UGCModuleBattleManager.UgcAttackBaseIslandWinCallBack() => 查询当前攻击对象时发现对象不存在.");
                }
                // In guide part 2 a successful win also calls SaveUgcGold1.
                if (m_GameGuidePart == 1)
                {
                }
                else if (m_GameGuidePart == 2)
                {
                    Singleton<GameGuideManager>.Instance.SaveUgcGold1();
                }
                break;
            case InCodes.OpNg:
                // A rejected request falls back to the generic defeat window.
                OpenCommonFailWin();
                CatDebugger.LogError("UGCModuleBattleManager.UgcAttackBaseIslandWinCallBack() => 服务端返回 OpNg .");
                break;
        }
    }

    void UgcAttackBaseIslandLose(int baseId)
    {
        // Sends the loss for this base; the id is narrowed to a byte like the win request.
        UgcAttackBaseIslandLose msg = new UgcAttackBaseIslandLose();
        msg._base_id = (byte) baseId;
        ProtoSend st = new ProtoSend(OutCodes.UgcAttackBaseIslandLose, MessageType.Request, 122, msg);
        LogicSession.Instance.Send(st, BaseIslandLoseCallBack);
    }

    void BaseIslandLoseCallBack(ProtoSend _sender, ProtoRecv _recv)
    {
        switch (_recv.InCode)
        {
            case InCodes.UgcAttackBaseIslandLoseOk:
                CatDebugger.Log("UGCModuleBattleManager.UgcAttackBaseIslandLoseCallBack() => 服务端返回 UgcAttackBaseIslandLoseOk .");
                UgcAttackBaseIslandLoseOk recv = new UgcAttackBaseIslandLoseOk();
                _recv.UnPack(recv);

                WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
                WorldMapModel.UGCIsland ugcIsland;
                if (worldMapModel.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out ugcIsland))
                {
                    UGCBattleFailureWinBiz ugcWinBiz = new UGCBattleFailureWinBiz();

                    ugcWinBiz.myName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    ugcWinBiz.myIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
                    if (ugcIsland.belongType == WorldMapModel.IslandBelongType.Npc)
                    {
                        // "废弃据点"
                        ugcWinBiz.enemyName = GameMessage.GetLang("UGCBasePrefabName_01");
                    }
                    else
                    {
                        ugcWinBiz.enemyName = ugcIsland.playerName;
                    }
                    ugcWinBiz.enemyIcon = "UgcNullHero";
                    if (StageCache.mapInfo.defendHeadquarters.stationHeros.Count > 0)
                    {
                        RefActor refActor =
                            RefActor.GetRefData(StageCache.mapInfo.defendHeadquarters.stationHeros[0].id);
                        ugcWinBiz.enemyIcon = refActor.HeadIcon;
                    }
                    ugcWinBiz.addCup = 0;
                    ugcWinBiz.finalCup = Singleton<CharacterMgr>.Instance.UgcScore.Value;
                    ugcWinBiz.addCastleExp = (int) recv._add_exp;

                    // Only items of type TeamExp are kept; with several, the last quantity wins.
                    foreach (OtherItem3 item in recv._gain_item_batch._item_set)
                    {
                        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(item._item_id);
                        if (refUniformItem.ItemType == ItemType.TeamExp)
                        {
                            ugcWinBiz.addTeamExp = (int) item._quantity;
                            CatDebugger.Log("攻打基地岛失败增加了队伍经验 : " + ugcWinBiz.addTeamExp);
                        }
                    }

                    Singleton<UIWindowController>.Instance.OpenWindow("UGCBattleFailureWin", ugcWinBiz);
                }
                else
                {
                    CatDebugger.LogError("UGCModuleBattleManager.UgcAttackBaseIslandLoseCallBack() => 查询当前攻击对象时发现对象不存在.");
                }
                break;
            case InCodes.OpNg:
                OpenCommonFailWin();
                CatDebugger.Log("UGCModuleBattleManager.UgcAttackBaseIslandLoseCallBack() => 服务端返回 OpNg .");
                break;
        }
    }

    void UgcAttackResIslandWin(int resIslandId)
    {
        // Sends the win for this resource island; the id is narrowed to a byte.
        UgcAttackResIslandWin msg = new UgcAttackResIslandWin();
        msg._base_id = (byte) resIslandId;
        ProtoSend st = new ProtoSend(OutCodes.UgcAttackResIslandWin, MessageType.Request, 122, msg);
        LogicSession.Instance.Send(st, ResIslandWinCallBack);
    }

    void ResIslandWinCallBack(ProtoSend _sender, ProtoRecv _recv)
    {
        switch (_recv.InCode)
        {
            case InCodes.UgcAttackResIslandWinOk:
                CatDebugger.Log("UGCModuleBattleManager.UgcAttackResIslandWinCallBack() => 服务端返回 UgcAttackResIslandWinCallBack .");
                UgcAttackResIslandWinOk recv = new UgcAttackResIslandWinOk();
                _recv.UnPack(recv);

                WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
                WorldMapModel.UGCIsland ugcIsland;
                if (worldMapModel.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out ugcIsland))
                {
                    UGCBattleVictoryWinBiz ugcWinBiz = new UGCBattleVictoryWinBiz();
                    ugcWinBiz.attackType = UGCBattleVictoryWinBiz.E_AttackType.ResIsland;
                    ugcWinBiz.myPlayerName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    ugcWinBiz.playerIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
                    ugcWinBiz.enemyName = attackIslandName;
                    ugcWinBiz.enemyIcon = "UgcNullHero";

                    string resIslandName = string.Empty;
                    // The island record is cast to the resource island type to read its resource
                    // kind, and the localized name key for each kind comes from RefGeneral.
                    WorldMapModel.UgcResIslandInfo ugcResIslandInfo = ugcIsland as WorldMapModel.UgcResIslandInfo;
                    switch (ugcResIslandInfo.resourceType)
                    {
                        case UgcResIslandTypes.Diamond:
                            resIslandName = GameMessage.GetLang(RefGeneral.GetStringValue("UgcDiamondResIslandName"));
                            break;
                        case UgcResIslandTypes.Gold:
                            resIslandName = GameMessage.GetLang(RefGeneral.GetStringValue("UgcGoldResIslandName"));
                            break;
                        case UgcResIslandTypes.MagicSpar:
                            resIslandName = GameMessage.GetLang(RefGeneral.GetStringValue("UgcMagicSparResIslandName"));
                            break;
                        case UgcResIslandTypes.TrainStone:
                            resIslandName = GameMessage.GetLang(RefGeneral.GetStringValue("UgcTrainStoneResIslandName"));
                            break;
                    }

                    // Enemy-owned islands combine the resource name with attackIslandName,
                    // Npc-owned ones with the UGCBasePrefabName_01 text, and other owners keep
                    // attackIslandName.
                    if (ugcIsland.belongType == WorldMapModel.IslandBelongType.Enemy)
                    {
                        ugcWinBiz.enemyName = GameMessage.GetLang("UgcResIslandName", resIslandName, attackIslandName);
                    }
                    else if (ugcIsland.belongType == WorldMapModel.IslandBelongType.Npc)
                    {
                        ugcWinBiz.enemyName = GameMessage.GetLang("UgcResIslandName", resIslandName,
                                                                  GameMessage.GetLang("UGCBasePrefabName_01"));
                    }

                    if (StageCache.mapInfo.defendHeadquarters.stationHeros.Count > 0)
                    {
                        RefActor refActor =
                            RefActor.GetRefData(StageCache.mapInfo.defendHeadquarters.stationHeros[0].id);
                        ugcWinBiz.enemyIcon = refActor.HeadIcon;
                    }
                    ugcWinBiz.addCup = 0;
                    ugcWinBiz.finalCup = Singleton<CharacterMgr>.Instance.UgcScore.Value;
                    ugcWinBiz.addCastleExp = (int) recv._add_exp;

                    foreach (OtherItem2 item in recv._gain_item_batch._item_set)
                    {
                        ugcWinBiz.itemDict.Add(item._item_id, (int) item._quantity);
                    }

                    Singleton<UIWindowController>.Instance.OpenWindow("UGCBattleVictoryWin", ugcWinBiz);
                }
                else
                {
                    CatDebugger.LogError("UGCModuleBattleManager.UgcAttackResIslandWinCallBack() => 查询当前攻击对象时发现对象不存在.");
                }
                break;
            case InCodes.OpNg:
                OpenCommonFailWin();
                CatDebugger.Log("UGCModuleBattleManager.UgcAttackResIslandWinCallBack() => 服务端返回 OpNg .");
                break;
        }
    }

    void UgcAttackResIslandLose(int resIslandId)
    {
        // Sends the loss for this resource island; the id is narrowed to a byte.
        UgcAttackResIslandLose msg = new UgcAttackResIslandLose();
        msg._base_id = (byte) resIslandId;
        ProtoSend st = new ProtoSend(OutCodes.UgcAttackResIslandLose, MessageType.Request, 122, msg);
        LogicSession.Instance.Send(st, ResIslandLoseCallBack);
    }

    void ResIslandLoseCallBack(ProtoSend _sender, ProtoRecv _recv)
    {
        switch (_recv.InCode)
        {
            case InCodes.UgcAttackResIslandLoseOk:
                CatDebugger.Log("UGCModuleBattleManager.UgcAttackResIslandLoseCallBack() => 服务端返回 UgcAttackResIslandLoseOk .");
                UgcAttackResIslandLoseOk recv = new UgcAttackResIslandLoseOk();
                _recv.UnPack(recv);

                WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
                WorldMapModel.UGCIsland ugcIsland;
                if (worldMapModel.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out ugcIsland))
                {
                    UGCBattleFailureWinBiz ugcWinBiz = new UGCBattleFailureWinBiz();

                    ugcWinBiz.myName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    ugcWinBiz.myIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
                    ugcWinBiz.enemyName = attackIslandName;
                    ugcWinBiz.enemyIcon = "UgcNullHero";

                    string resIslandName = string.Empty;
                    string resIslandPlayerName = ugcWinBiz.enemyName;
                    WorldMapModel.UgcResIslandInfo ugcResIslandInfo = ugcIsland as WorldMapModel.UgcResIslandInfo;
                    // Same resource-name lookup and owner-based title as the resource island win.
                    switch (ugcResIslandInfo.resourceType)
                    {
                        case UgcResIslandTypes.Diamond:
                            resIslandName = GameMessage.GetLang(RefGeneral.GetStringValue("UgcDiamondResIslandName"));
                            break;
                        case UgcResIslandTypes.Gold:
                            resIslandName = GameMessage.GetLang(RefGeneral.GetStringValue("UgcGoldResIslandName"));
                            break;
                        case UgcResIslandTypes.MagicSpar:
                            resIslandName = GameMessage.GetLang(RefGeneral.GetStringValue("UgcMagicSparResIslandName"));
                            break;
                        case UgcResIslandTypes.TrainStone:
                            resIslandName = GameMessage.GetLang(RefGeneral.GetStringValue("UgcTrainStoneResIslandName"));
                            break;
                    }

                    if (ugcIsland.belongType == WorldMapModel.IslandBelongType.Enemy)
                    {
                        ugcWinBiz.enemyName = GameMessage.GetLang("UgcResIslandName", resIslandName, attackIslandName);
                    }
                    else if (ugcIsland.belongType == WorldMapModel.IslandBelongType.Npc)
                    {
                        ugcWinBiz.enemyName = GameMessage.GetLang("UgcResIslandName", resIslandName,
                                                                  GameMessage.GetLang("UGCBasePrefabName_01"));
                    }

                    if (StageCache.mapInfo.defendHeadquarters.stationHeros.Count > 0)
                    {
                        RefActor refActor =
                            RefActor.GetRefData(StageCache.mapInfo.defendHeadquarters.stationHeros[0].id);
                        ugcWinBiz.enemyIcon = refActor.HeadIcon;
                    }
                    ugcWinBiz.addCup = 0;
                    ugcWinBiz.finalCup = Singleton<CharacterMgr>.Instance.UgcScore.Value;
                    ugcWinBiz.addCastleExp = (int) recv._add_exp;

                    // As with the base island loss, only TeamExp items are kept, the last one
                    // winning.
                    foreach (OtherItem3 item in recv._gain_item_batch._item_set)
                    {
                        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(item._item_id);
                        if (refUniformItem.ItemType == ItemType.TeamExp)
                        {
                            ugcWinBiz.addTeamExp = (int) item._quantity;
                            CatDebugger.Log("攻打资源岛失败增加了队伍经验 : " + ugcWinBiz.addTeamExp);
                        }
                    }

                    Singleton<UIWindowController>.Instance.OpenWindow("UGCBattleFailureWin", ugcWinBiz);
                }
                else
                {
                    CatDebugger.LogError("UGCModuleBattleManager.UgcAttackBaseIslandLoseCallBack() => 查询当前攻击对象时发现对象不存在.");
                }
                break;
            case InCodes.OpNg:
                OpenCommonFailWin();
                CatDebugger.Log("UGCModuleBattleManager.UgcAttackResIslandLoseCallBack() => 服务端返回 OpNg .");
                break;
        }
    }

    void OpenCommonFailWin()
    {
        // Generic defeat window for OpNg replies: the player's own team fills both name slots and
        // every reward is zero.
        UGCBattleFailureWinBiz ugcWinBiz = new UGCBattleFailureWinBiz();

        ugcWinBiz.myName = Singleton<CharacterMgr>.Instance.TeamName.Value;
        ugcWinBiz.enemyName = Singleton<CharacterMgr>.Instance.TeamName.Value;
        ugcWinBiz.myIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
        ugcWinBiz.enemyIcon = "UgcNullHero";
        ugcWinBiz.addCup = 0;
        ugcWinBiz.finalCup = Singleton<CharacterMgr>.Instance.UgcScore.Value;
        ugcWinBiz.addCastleExp = 0;
        Singleton<UIWindowController>.Instance.OpenWindow("UGCBattleFailureWin", ugcWinBiz);
    }

    private void CheckTeamUpdate()
    {
        // Opens the team level-up window once for a pending level-up batch, then clears the flag
        // so it is not shown again.
        if (Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior)
        {
            GainItemBatch mrTeamLevelMessage = Singleton<CharacterMgr>.Instance.teamLevelUpItemBatch;
            TeamLevelUpBiz bizA = new TeamLevelUpBiz(mrTeamLevelMessage._hero_set, mrTeamLevelMessage._equip_set,
                                                     mrTeamLevelMessage._item_set);
            Singleton<UIWindowController>.Instance.OpenWindow("TeamLevelUPWin", bizA);
            Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior = false;
        }
    }

    #endregion


    #region ugc新手引导

    /// <summary>
    /// Static, so it is set through SetUGCGuideMission before the battle and survives until
    /// OnDestroy or DoQuitStage resets it to -1; below 0 means no guide.
    /// </summary>
    static int m_GameGuidePart = -1; // 2 代表新手副本第二步 1代表新手副本第一步

    /// <summary>
    /// Current step of the active guide's state machine; its numbers are not in sequence, and steps
    /// without a case simply wait.
    /// </summary>
    int m_CurrentGuidePhase = 0;
    /// <summary>
    /// Hint effect on a card button, shown and removed by energy checks.
    /// </summary>
    EffectCtrl m_GuideEffect = null;
    /// <summary>
    /// Pointer effect on the global skill button, stopped when that button is pressed.
    /// </summary>
    EffectCtrl m_PointToEffect = null;
    /// <summary>
    /// The global skill button object, hidden in guide part 1 until phase 5 reveals it.
    /// </summary>
    GameObject m_HighLightGo = null;
    /// <summary>
    /// Button currently holding a guide listener; each step removes its own listener before moving
    /// on.
    /// </summary>
    Button m_CacheButton = null;
    /// <summary>
    /// Seconds counted inside timed guide phases, reset whenever a phase starts timing.
    /// </summary>
    float m_TimeEscape = 0f;
    float m_OriginalCameraDistance = 0f;
    float m_OriginalCameraRotA = 0f;
    float m_OriginalCameraRotR = 0f;
    /// <summary>
    /// Raised by CalculateHurtPersent on a Sting hit during guide part 2 and cleared when phase 3
    /// begins.
    /// </summary>
    bool m_IsSting = false;
    /// <summary>
    /// Set by OpenContentWin after it closes the UI event system; UpdateGuide reopens input half a
    /// second later.
    /// </summary>
    bool m_StartCloseEventSystem = false;
    float m_WaitForOpenTime = 0f;
    /// <summary>
    /// Squared reach of the global skill, compared with SqrMagnitude in guide phase 5; 0 until
    /// First_Step_3_Start sets it.
    /// </summary>
    float m_GlobalSkillRange = 0f;
    /// <summary>
    /// Cleared at the start of guide part 1 to freeze energy and set again when the first card step
    /// begins.
    /// </summary>
    bool isEnergyCanGrow = true;

    public static void SetUGCGuideMission(int mission)
    {
        m_GameGuidePart = mission;
    }

    public static int GetUGCGuideMission()
    {
        return m_GameGuidePart;
    }

    void UpdateGuide()
    {
        // Parts other than 1 and 2 run no state machine, but the delayed input reopening below
        // still works.
        switch (m_GameGuidePart)
        {
            case 1:
                UpdateFirstGuide();
                break;
            case 2:
                UpdateSecondGuide();
                break;
        }
        // OpenContentWin closes the UI event system and sets this flag; once more than half a
        // second has passed it is reopened here, so input stays off for the first half second of
        // each guide window.
        if (m_StartCloseEventSystem)
        {
            m_WaitForOpenTime += Time.deltaTime;
            if (m_WaitForOpenTime > 0.5f)
            {
                UGUITool.OpenEventSystem();
                m_StartCloseEventSystem = false;
                m_WaitForOpenTime = 0f;
            }
        }
    }

    IEnumerator HandleFirstFinishedGuide()
    {
        // Shows two closing story entries, waits for the story window's finish callback, then ends
        // the dungeon as a win.
        bool finish = false;
        List<int> value = new List<int>();
        value.Add(9990463);
        value.Add(9990464);
        StoryWinBiz storyBiz = new StoryWinBiz(value, false, null, () => { finish = true; });
        UIBaseWindow tempStoryWin = Singleton<UIWindowController>.Instance.OpenWindowSync("StoryModeNewWin", storyBiz);
        tempStoryWin.transform.SetAsLastSibling();
        while (!finish)
        {
            yield return null;
        }
        m_Stage.SendDungeonEnd(true);
    }

    void UpdateFirstGuide()
    {
        // Phases run 0, 11, 1, 22, 2, 5, 6, 7 and end at 8, which has no case; 22 waits for a
        // story callback and each later phase waits for a battle condition.
        switch (m_CurrentGuidePhase)
        {
            case 0:
                //打开前的准备 显示开始
                m_CurrentGuidePhase = 11;
                break;
            case 11:
                m_TimeEscape += Time.deltaTime;
                // After a one-second pause the follow camera's target angle and distance are set
                // for the upcoming approach.
                if (m_TimeEscape > 1.0f)
                {
                    OrbitFollowCameraCtrl.Instance.destCameraRotUp = 45f;
                    OrbitFollowCameraCtrl.Instance.destDistance = 14f;
                    m_TimeEscape = 0;
                    m_CurrentGuidePhase = 1;
                }
                break;
            case 1:
                // The parked camera flies toward the main hero at 30 units per second.
                Vector3 cameraPosition = Singleton<PlayerMgr>.Instance.GetMainHero().Position;
                Vector3 diff = (cameraPosition - OrbitFollowCameraCtrl.Instance.transform.position).normalized;
                OrbitFollowCameraCtrl.Instance.transform.position += diff*30*Time.deltaTime;
                float distance = Vector3.SqrMagnitude(cameraPosition - OrbitFollowCameraCtrl.Instance.transform.position);
                // A squared distance under 1 means within 1 unit; then follow mode returns, input
                // reopens and the opening story plays.
                if (distance < 1.0f)
                {
                    OrbitFollowCameraCtrl.Instance.enabled = true;
                    OrbitFollowCameraCtrl.Instance.moveDampingDuration = 0.1f;
                    OrbitFollowCameraCtrl.Instance.rotDampingDuration = 2f;
                    OrbitFollowCameraCtrl.Instance.SetTraceTarget(
                        Singleton<PlayerMgr>.Instance.GetMainHero().transform);
                    UGUITool.OpenEventSystem();
                    List<int> value = new List<int>();
                    value.Add(9990460);
                    value.Add(9990461);
                    value.Add(9990462);
                    StoryWinBiz storyBiz = new StoryWinBiz(value, false, null, OnFisrtInsertChatFinished);
                    UIBaseWindow tempStoryWin =
                        Singleton<UIWindowController>.Instance.OpenWindowSync("StoryModeNewWin", storyBiz);
                    tempStoryWin.transform.SetAsLastSibling();
                    // Phase 22 waits for OnFisrtInsertChatFinished, which moves the guide to phase
                    // 2.
                    m_CurrentGuidePhase = 22;
                }
                break;
            case 22:
                break;
            case 2:
                CheckShowEnergy();
                // Phase 2 ends once the first flag has no turrets or monsters and the headquarters
                // has no barriers; this needs at least one flag.
                if (defendHq.ArmyFlags[0].TurretList.Count == 0 && defendHq.Barriers.Count == 0 &&
                    defendHq.ArmyFlags[0].MonsterList.Count == 0)
                {
                    OpenContentWin(new Vector2(0, 370), null, GameMessage.GetLang("UGCbattle_03"),
                                   First_Step_2_Finished);
                    attackMonsterAllIdle();
                    m_CurrentGuidePhase = 5;
                    m_TimeEscape = 0f;
                }
                break;
            case 5:
                CheckShowEnergy();
                // Phase 5 waits until the main hero is within the global skill's reach of the
                // first station hero, or within 4 units of a first-flag monster.
                Vector3 positionInTile = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Position;
                int count = 0;
                distance = Vector3.SqrMagnitude(defendHq.StationHero[0].ActorData.Position - positionInTile);
                if (distance <= m_GlobalSkillRange)
                {
                    count++;
                }
                if (defendHq.ArmyFlags.Count > 0)
                {
                    for (int i = 0; i < defendHq.ArmyFlags[0].MonsterList.Count; i++)
                    {
                        distance = Vector3.SqrMagnitude(defendHq.ArmyFlags[0].MonsterList[i].actorCache.Position -
                                                        positionInTile);
                        // 16 is 4 units squared.
                        if (distance <= 16f)
                        {
                            count++;
                            break;
                        }
                    }
                }
                if (count > 0)
                {
                    m_CurrentGuidePhase = 6;
                    string btnPath = "UGCBattleWin/Go_GlobalSkill/Btn_GlobalSkill_0";
                    m_CacheButton = UGUITool.GetChildControl<Button>(SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.gameObject, btnPath);
                    m_HighLightGo.SetActive(true);
                    // Pressing the global skill button calls First_Stop_4_Finished, which removes
                    // this listener.
                    m_CacheButton.onClick.AddListener(First_Stop_4_Finished);
                    OpenContentWin(new Vector2(0, 370), m_HighLightGo.transform, GameMessage.GetLang("UGCbattle_05"),
                                   null);
                    UGUITool.OpenEventSystem();
                    m_PointToEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(m_HighLightGo.gameObject,
                                                                          "E_UI_NewbieGuide_1",1f,true);
                }
                break;
            case 6:
                if (m_GuideEffect != null)
                {
                    Singleton<SFXPlay>.Instance.StopSfx(m_GuideEffect);
                    m_GuideEffect = null;
                }
                // Phase 6 waits until the first flag has no turrets and no monsters, then shows
                // the flag with input locked and the camera on it.
                if (defendHq.ArmyFlags[0].TurretList.Count == 0 && defendHq.ArmyFlags[0].MonsterList.Count == 0)
                {
                    List<GameObject> tempGoList = new List<GameObject>();
                    tempGoList.Add(defendHq.ArmyFlags[0].ArmyTramsform.gameObject);
                    tempGoList.Add(defendHq.ArmyFlags[0].GoMatrix.gameObject);
                    OpenContentWin(new Vector2(0, 370), null, GameMessage.GetLang("UGCbattle_06"),
                                   First_See_ArmyFlag_Finished, tempGoList);
                    m_Stage._JoyStick.Disable();
                    UGUITool.CloseEventSystem();
                    OrbitFollowCameraCtrl.Instance.SetTraceTarget(defendHq.ArmyFlags[0].ArmyTramsform);
                    attackMonsterAllIdle();
                    m_BattlePhase = BattlePhase.GuideWaitting;
                    m_TimeEscape = 0f;
                    m_CurrentGuidePhase = 7;
                }
                break;
            case 7:
                CheckShowEnergy();
                m_TimeEscape += Time.deltaTime;
                // After three seconds input reopens and the guide moves to phase 8, which has no
                // case, so this part of the guide waits there.
                if (m_TimeEscape > 3f)
                {
                    UGUITool.OpenEventSystem();
                    m_CurrentGuidePhase = 8;
                }
                break;
        }

        //如果是1和2的情况下，视为危险值，需要强制补血，防止一怪清屏让新手不完整
        if (m_CurrentGuidePhase <= 2)
        {
            // In phases 0 to 2 each attack monster is topped back up to 1000 HP.
            for (int i = 0; i < attackWayMonsterList.Count; i++)
            {
                if (attackWayMonsterList[i].actorInfoCache.Properties.Get(ActorPropertyType.Hp).Value < 1000)
                {
                    attackWayMonsterList[i].actorInfoCache.Properties.Get(ActorPropertyType.Hp).Value = 1000;
                }
            }
        }
    }

    void CheckShowEnergy()
    {
        //能量够的时候，需要有个引导点，能量不够的时候需要消失
        if (currentEnegry > 4f)
        {
            // The hint is created once above 4 energy and removed at or below it; its local
            // position is reset to sit on the button.
            if (m_GuideEffect == null)
            {
                string btnPath = "UGCBattleWin/Go_PlayerCard/Go_UGCBattleCard_0";
                Transform btn = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(btnPath);
                m_GuideEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(btn.gameObject, "E_UI_NewbieGuide_1",1f,true);
                m_GuideEffect.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            if (m_GuideEffect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(m_GuideEffect);
                m_GuideEffect = null;
            }
        }
    }

    void OnFisrtInsertChatFinished()
    {
        // Moves the guide to phase 2 and shows the first tip, whose close action is First_Step_1.
        m_CurrentGuidePhase = 2;
        OpenContentWin(new Vector2(-220, -170), null, GameMessage.GetLang("UGCbattle_01"), First_Step_1);
    }

    void First_Step_1()
    {
        // Hooks the first card button so that pressing it advances the guide, opens the battle
        // window, points at the card and resumes energy growth.
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        string btnPath = "UGCBattleWin/Go_PlayerCard/Go_UGCBattleCard_0";
        Transform btn = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(btnPath);
        m_CacheButton = UGUITool.GetChildControl<Button>(SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.gameObject, btnPath);
        m_CacheButton.onClick.AddListener(First_Step_1_Finished);
        m_Stage.OpenBattleWin();
        OpenContentWin(new Vector2(0, 370), btn, GameMessage.GetLang("UGCbattle_02"), null);
        isEnergyCanGrow = true;
    }

    void First_Step_1_Finished()
    {
        // The listener is removed so later presses of the card do not repeat this step; the first
        // flag stops sending troops while the player attacks.
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        StageCache._JoyStick.Enable();
        if (m_CacheButton)
        {
            m_CacheButton.onClick.RemoveListener(First_Step_1_Finished);
        }
        m_BattlePhase = BattlePhase.Fight;
        defendHq.ArmyFlags[0].canSendArmy = false;
        //Save this mission
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(
            Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 72004);
    }

    void First_Step_2_Finished()
    {
        // The first station hero is put into a hurt state against the main hero and the first flag
        // may send troops again.
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        defendHq.StationHero[0].SetHurtState(Singleton<PlayerMgr>.Instance.GetMainHero(), 9999f);
        defendHq.ArmyFlags[0].canSendArmy = true;
        m_BattlePhase = BattlePhase.Fight;
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(
            Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 72005);
    }

    void First_Step_3_Start()
    {
        // The skill id is the main hero's ref id times 100 plus 81, so hero 12 gives 1281. Its
        // Distance_f is scaled by 0.0001 and squared, so 50000 becomes 5 and then 25, ready for
        // SqrMagnitude comparisons.
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        m_CurrentGuidePhase = 5;
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
        m_Stage._JoyStick.Enable();
        UGUITool.OpenEventSystem();
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
        int skillId = player.ActorData.Refdata.Id*100 + 81; //UGC第二个全局技能 范围
        RefSkill refSkill = RefSkill.GetRefData(skillId);
        m_GlobalSkillRange = refSkill.Distance_f*0.0001f;
        m_GlobalSkillRange *= m_GlobalSkillRange;
        string btnPath = "UGCBattleWin/Go_GlobalSkill/Btn_GlobalSkill_0";
        m_HighLightGo = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(btnPath).gameObject;
        m_HighLightGo.SetActive(true);
        m_BattlePhase = BattlePhase.Fight;
    }

    void First_Stop_4_Finished()
    {
        // The listener is removed before anything else, so a second press does nothing.
        if (m_CacheButton)
        {
            m_CacheButton.onClick.RemoveListener(First_Stop_4_Finished);
            m_CacheButton = null;
        }
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        defendHq.StationHero[0].SetHurtState(Singleton<PlayerMgr>.Instance.GetMainHero(), 999f);
        if (m_PointToEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_PointToEffect);
            m_PointToEffect = null;
        }
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
        m_Stage._JoyStick.Enable();
        m_BattlePhase = BattlePhase.Fight;
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(
            Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 72006);
    }

    void First_See_ArmyFlag_Finished()
    {
        // Returns the camera to the main hero at the guide's fixed distance and angle, then
        // restores input and Fight.
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
        OrbitFollowCameraCtrl.Instance.destDistance = 14f;
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = 45f;
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(
            Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 72007);
        UGUITool.OpenEventSystem();
        m_Stage._JoyStick.Enable();
        m_BattlePhase = BattlePhase.Fight;
    }

    void First_See_defendHq_Finished()
    {
        // Same camera and input restore as after the flag shot, without reporting a guide step.
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
        OrbitFollowCameraCtrl.Instance.destDistance = 14f;
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = 45f;
        UGUITool.OpenEventSystem();
        m_Stage._JoyStick.Enable();
        m_BattlePhase = BattlePhase.Fight;
    }

    void UpdateSecondGuide()
    {
        // Phases run 0, 1, 2, 3 and 4; 2 waits for Second_Step_1_Finished to be closed and
        // Second_Step_2_Finished moves the guide to 3.
        switch (m_CurrentGuidePhase)
        {
            case 0:
                StageCache._JoyStick.Disable();
                UGUITool.CloseEventSystem();
                // Four attack monsters with 1 HP stand on tile (7, 9) and five first-flag
                // defenders on tile (9, 9); all take lanes from the defender counter.
                RefMosterCard refMonsterCard = RefMosterCard.GetRefData(7, 1);
                Vector3 monsterPosition = new Vector3(9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.1f,
                                                      0.0f,
                                                      7*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
                UGCModuleMonster monster = CreateAttackMonster(refMonsterCard, monsterPosition, GetWayIndex(EFighterType.Defencer));
                // MaxHp and Hp are both forced to 1, so any single hit kills.
                monster.actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, 1);
                monster.actorInfoCache.Properties.Set(ActorPropertyType.Hp, 1);
                monsterPosition = new Vector3(9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.3f, 0.0f,
                                              7*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
                monster = CreateAttackMonster(refMonsterCard, monsterPosition, GetWayIndex(EFighterType.Defencer));
                monster.actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, 1);
                monster.actorInfoCache.Properties.Set(ActorPropertyType.Hp, 1);
                monsterPosition = new Vector3(9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.6f, 0.0f,
                                              7*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
                monster = CreateAttackMonster(refMonsterCard, monsterPosition, GetWayIndex(EFighterType.Defencer));
                monster.actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, 1);
                monster.actorInfoCache.Properties.Set(ActorPropertyType.Hp, 1);
                monsterPosition = new Vector3(9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.9f, 0.0f,
                                              7*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
                monster = CreateAttackMonster(refMonsterCard, monsterPosition, GetWayIndex(EFighterType.Defencer));
                monster.actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, 1);
                monster.actorInfoCache.Properties.Set(ActorPropertyType.Hp, 1);

                monsterPosition = new Vector3(9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.3f, 0.0f,
                                              9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
                defendHq.ArmyFlags[0].CreateEnemyMonster(1, 1, monsterPosition, GetWayIndex(EFighterType.Defencer));
                monsterPosition = new Vector3(9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f, 0.0f,
                                              9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.6f);
                defendHq.ArmyFlags[0].CreateEnemyMonster(1, 1, monsterPosition, GetWayIndex(EFighterType.Defencer));
                monsterPosition = new Vector3(9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.6f, 0.0f,
                                              9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.9f);
                defendHq.ArmyFlags[0].CreateEnemyMonster(1, 1, monsterPosition, GetWayIndex(EFighterType.Defencer));
                monsterPosition = new Vector3(9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.7f, 0.0f,
                                              9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
                defendHq.ArmyFlags[0].CreateEnemyMonster(1, 1, monsterPosition, GetWayIndex(EFighterType.Defencer));
                monsterPosition = new Vector3(9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.9f, 0.0f,
                                              9*UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE*0.5f);
                defendHq.ArmyFlags[0].CreateEnemyMonster(1, 1, monsterPosition, GetWayIndex(EFighterType.Defencer));

                // The camera follows the last spawned attack monster while the opening fight plays
                // out.
                OrbitFollowCameraCtrl.Instance.SetTraceTarget(monster.actorCache.transform);
                m_CameraLookAt = monster.actorCache.transform;
                m_CurrentGuidePhase = 1;
                        m_BattlePhase = BattlePhase.Fight;
                break;
            case 1:
                // Once every attack monster is gone, a tip opens and the flag monsters and flag
                // turrets are frozen.
                if (attackWayMonsterList.Count == 0)
                {
                    OpenContentWin(new Vector2(-220, -170), null, GameMessage.GetLang("UGCbattle_08"),
                                   Second_Step_1_Finished);
                    m_CurrentGuidePhase = 2;
                    m_BattlePhase = BattlePhase.GuideWaitting;
                    for (int j = 0; j < defendHq.ArmyFlags.Count; j++)
                    {
                        for (int i = 0; i < defendHq.ArmyFlags[j].MonsterList.Count; i++)
                        {
                            monster = defendHq.ArmyFlags[j].MonsterList[i];
                            monster.actorCache.EnableAIControl(false);
                        }
                        for (int i = 0; i < defendHq.ArmyFlags[j].TurretList.Count; i++)
                        {
                            NewUGCTrap trap = defendHq.ArmyFlags[j].TurretList[i] as NewUGCTrap;
                            trap.DisableAttackEffect();
                        }
                    }
                }
                break;
            case 2:
                break;
            case 3:
                // Phase 3 hints at the second card above 4 energy and waits for a Sting hit on a
                // building.
                if (currentEnegry > 4f)
                {
                    if (m_GuideEffect == null)
                    {
                        string btnPath = "UGCBattleWin/Go_PlayerCard/Go_UGCBattleCard_1";
                        Transform btn = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(btnPath);
                        m_GuideEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(btn.gameObject, "E_UI_NewbieGuide_1",1f,true);
                    }
                }
                else
                {
                    if (m_GuideEffect != null)
                    {
                        Singleton<SFXPlay>.Instance.StopSfx(m_GuideEffect);
                        m_GuideEffect = null;
                    }
                }
                // The Sting hit freezes everyone, locks the joystick and opens the next tip.
                if (m_IsSting)
                {
                    OpenContentWin(new Vector2(-220, -170), null, GameMessage.GetLang("UGCbattle_10"),
                                   Second_Step_3_Finished);
                    m_CurrentGuidePhase = 4;
                    if (m_GuideEffect != null)
                    {
                        Singleton<SFXPlay>.Instance.StopSfx(m_GuideEffect);
                        m_GuideEffect = null;
                    }
                    defendMonsterAllIdle();
                    stationHeroAllIdle();
                    attackMonsterAllIdle();
                    m_BattlePhase = BattlePhase.GuideWaitting;
                    StageCache._JoyStick.Disable();
                    //Save this mission
                    LuaFramework.UtilGame.SendNoviceStageStepToPHP(
                        Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 72105);
                }
                break;
            case 4:
                // Phase 4 only keeps the first card hint in step with energy.
                if (currentEnegry > 4f)
                {
                    if (m_GuideEffect == null)
                    {
                        string btnPath = "UGCBattleWin/Go_PlayerCard/Go_UGCBattleCard_0";
                        Transform btn = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(btnPath);
                        m_GuideEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(btn.gameObject, "E_UI_NewbieGuide_1",1f,true);
                    }
                }
                else
                {
                    if (m_GuideEffect != null)
                    {
                        Singleton<SFXPlay>.Instance.StopSfx(m_GuideEffect);
                        m_GuideEffect = null;
                    }
                }
                break;
        }
    }

    void Second_Step_1_Finished()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        // Points at the second card, hooks its button to Second_Step_2_Finished, and lets the
        // first flag send troops.
        string btnPath = "UGCBattleWin/Go_PlayerCard/Go_UGCBattleCard_1";
        Transform btn = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.transform.Find(btnPath);
        m_GuideEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(btn.gameObject, "E_UI_NewbieGuide_1",1f,true);
        m_CacheButton = UGUITool.GetChildControl<Button>(SingletonMonoBehaviour<UIRootTwoD>.Instance.normalCanvas.gameObject, btnPath);
        m_CacheButton.onClick.AddListener(Second_Step_2_Finished);
        OpenContentWin(new Vector2(0, 370), btn, GameMessage.GetLang("UGCbattle_09"), null);
        defendHq.ArmyFlags[0].canSendArmy = true;
    }

    void Second_Step_2_Finished()
    {
        // Stops the card hint, returns the camera and look target to the main hero, moves to phase
        // 3 and clears m_IsSting for the watch that follows.
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        if (m_GuideEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_GuideEffect);
            m_GuideEffect = null;
        }
        m_CameraLookAt = Singleton<PlayerMgr>.Instance.GetMainHero().transform;
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform);
        m_BattlePhase = BattlePhase.Fight;
        StageCache._JoyStick.Enable();
        m_CurrentGuidePhase = 3;
        m_IsSting = false;
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(
            Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 72104);
    }

    void Second_Step_3_Finished()
    {
        // Closes the tip and hands control back in Fight.
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin", true);
        m_BattlePhase = BattlePhase.Fight;
        StageCache._JoyStick.Enable();
    }

    void attackMonsterAllIdle()
    {
        // Freezing means AI off, target cleared, Stop then Stand pushed and the action queue
        // refreshed; the same sequence is used for flag monsters and station heroes.
        for (int i = 0; i < attackWayMonsterList.Count; i++)
        {
            attackWayMonsterList[i].actorCache.EnableAIControl(false);
            attackWayMonsterList[i].actorCache.TargetActor = null;
            attackWayMonsterList[i].actorCache.PushAct(ActionCmd.Stop());
            attackWayMonsterList[i].actorCache.PushAct(ActionCmd.Stand());
            attackWayMonsterList[i].actorCache.RefreshAct();
        }
    }

    void defendMonsterAllIdle()
    {
        // Covers monsters listed under any army flag.
        for (int j = 0; j < defendHq.ArmyFlags.Count; j++)
        {
            for (int i = 0; i < defendHq.ArmyFlags[j].MonsterList.Count; i++)
            {
                defendHq.ArmyFlags[j].MonsterList[i].actorCache.EnableAIControl(false);
                defendHq.ArmyFlags[j].MonsterList[i].actorCache.TargetActor = null;
                defendHq.ArmyFlags[j].MonsterList[i].actorCache.PushAct(ActionCmd.Stop());
                defendHq.ArmyFlags[j].MonsterList[i].actorCache.PushAct(ActionCmd.Stand());
                defendHq.ArmyFlags[j].MonsterList[i].actorCache.RefreshAct();
            }
        }
    }

    void stationHeroAllIdle()
    {
        // The station hero's actor is reached through its ActorData.
        for (int i = 0; i < defendHq.StationHero.Count; i++)
        {
            defendHq.StationHero[i].ActorData.Actor.EnableAIControl(false);
            defendHq.StationHero[i].ActorData.Actor.TargetActor = null;
            defendHq.StationHero[i].ActorData.Actor.PushAct(ActionCmd.Stop());
            defendHq.StationHero[i].ActorData.Actor.PushAct(ActionCmd.Stand());
            defendHq.StationHero[i].ActorData.Actor.RefreshAct();
        }
    }

    void defendTurretAllIdle()
    {
        // Only turrets listed under flags are silenced; turrets owned directly by the headquarters
        // are not in these lists.
        for (int j = 0; j < defendHq.ArmyFlags.Count; j++)
        {
            for (int i = 0; i < defendHq.ArmyFlags[j].TurretList.Count; i++)
            {
                (defendHq.ArmyFlags[j].TurretList[i] as NewUGCTrap).DisableAttackEffect();
            }
        }
    }

    void OpenContentWin(Vector2 offset, Transform highLightComponent, string content, UnityAction closeAction,
                        List<GameObject> highLightGo = null)
    {
        // Every guide tip closes input, opens the guide window with its offset, highlight and
        // close action, schedules input to reopen after half a second, and freezes both sides and
        // the main hero.
        UGUITool.CloseEventSystem();
        UGCGuideBiz ugcGuideBiz = new UGCGuideBiz(content, offset, closeAction, highLightComponent);
        ugcGuideBiz.highLightGoList = highLightGo;
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", ugcGuideBiz);
        m_StartCloseEventSystem = true;
        defendTurretAllIdle();
        stationHeroAllIdle();
        defendMonsterAllIdle();
        attackMonsterAllIdle();
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stop());
        Singleton<PlayerMgr>.Instance.GetMainHero().PushAct(ActionCmd.Stand());
    }

    #endregion
}
