/*
 * Collects fight-data check entries for a battle. AddCheatData packs a check type, an actor id and
 * a value into a FightDataCheatCheck and appends it to dataList; CheatDataList exposes that list
 * and RequestBattleDataInspect clears it. The constructor subscribes OnBattleBegin to EnterStage
 * messages and the finalizer unsubscribes it. FightResultDataRequireCheckCallBack only logs
 * whether the reply was OpOk or OpNg.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public class BattleDataInspector
{
    /// <summary>
    /// Values 1 to 43 are actor attributes, 99 ends that block, and 100 to 106 are settlement
    /// totals; AddCheatData sends the number as a ushort data type.
    /// </summary>
    public enum E_CheatDataType
    {
        //角色属性,数据检查
        str = 1,//力量 
        intelligence = 2,//智力
        con = 3,//耐力
        dex = 4,//灵巧
        hpMax = 5,//血量上限
        sArmMax = 6,//护盾上限
        phyAtk = 7,//物理攻击力
        magAtk = 8,//魔法攻击力
        phyDef = 9,//物理防御力
        magDef = 10,//魔法防御力
        mvSpd = 11,//移动速度
        flySpd = 12,//飞行速度
        crit = 13,//暴击率
        critDmg = 14,//暴击伤害
        phyDefIgnore = 15,//无视目标物理防御资源
        magDefIgnore = 16,//无视目标魔法防御资源
        atkSpdBonus = 17,//攻击速度加成
        mvSpdBonus = 18,//移动速度加成
        coolDown = 19,//技能冷却缩减
        nAtkDmgBonus = 20,//普通攻击伤害加成
        skDmgBonus = 21,//技能攻击伤害加成
        phyDmgBonus = 22,//物理伤害加成
        magDmgBonus = 23,//魔法伤害加成
        sArmDmgBonus = 24,//护盾伤害加成
        teamSkEngBonus = 25,//全队伤害技能蓄力加成
        nAtkLeech = 26,//普通攻击吸血强度
        skLeech = 27,//技能吸血强度
        cureBonus = 28,//治疗效果加成
        cureFix = 29,//受到治疗加成
        critRes = 30,//暴击抗性
        critDmgRes = 31,//暴击伤害抗性
        hpRegen = 32, //hp恢复速度 20160621
        dmgRfl = 33, //伤害反射
        nAtkDmgRdu = 34,//普通攻击伤害减免
        skDmgRdu = 35,//技能伤害减免
        phyDmgRdu = 36,//物理伤害减免
        magDmgRdu = 37,//魔法伤害减免
        sArmDmgRdu = 38,//护盾减伤

        angerBonus = 39,//战灵刻印气血加成
        poisonRdu = 40,//中毒持续减伤
        burnRdu = 41,//燃烧持续减伤
        bleedRdu = 42,//流血持续减伤
        plagueRdu = 43,//瘟疫持续减伤

        attrMaxType = 99,

        //结算计算正确性检查
        ATTACK_TIMES = 100,//攻击次数
        ATTACKED_TIMES = 101,//受到攻击次数
        ATTACK_DAMAGE_TOTAL = 102,//总伤害量
        ATTACKED_DAMAGE_TOTAL = 103,//总承受伤害量
        DEFEND_TOTAL = 104,//总防御量
        CRIT_TOTAL = 105,//暴击次数
        BE_DEFEND_TOTAL = 106,//被防御总量
    }
    /// <summary>
    /// Max HP and physical and magic attack and defence, listed by the constructor.
    /// </summary>
    ActorPropertyType[] propertySet;
    private int teamEnergy = 0;

    public BattleDataInspector()
    {
        dataList = new List<FightDataCheatCheck>();
        propertySet = new ActorPropertyType[]{
                 ActorPropertyType.MaxHp
                ,ActorPropertyType.PhysAtk
                ,ActorPropertyType.PhysDef
                ,ActorPropertyType.MagicAtk
                ,ActorPropertyType.MagicDef
             };
        MsgSender.RegisterMsg(SendType.EnterStage, OnBattleBegin);
    }

    List<FightDataCheatCheck> dataList;
    public List<FightDataCheatCheck> CheatDataList { get { return dataList; } }
    Dictionary<int, FightDataCheatCheck> dataDict;

    /// <summary>
    /// Null whenever the current stage is not a DungeonStage.
    /// </summary>
    BaseBattleManager battleManager
    {
        get
        {
            BaseBattleManager bm = null;
            DungeonStage ds = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (ds != null)
            {
                bm = ds.BattleMgr;
            }
            return bm;
        }
    }

    /// <summary>
    /// 析构
    /// </summary>
    ~BattleDataInspector()
    {
        // Runs only when the garbage collector finalises the inspector, so the EnterStage handler
        // stays registered until then.
        MsgSender.UnregisterMsg(SendType.EnterStage, OnBattleBegin);
    }
    /// <summary>
    /// 检查战斗数据
    /// </summary>
    public void RequestBattleDataInspect(EDungeonType _type, int _stageId)
    {
        switch (_type)
        {
            case EDungeonType.LevelChallenge:
                break;
            case EDungeonType.Tower:
                break;
            case EDungeonType.Trial:
                break;
            case EDungeonType.AsyncBattle:
                break;
        }
        // The list is emptied for every dungeon type.
        dataList.Clear();
    }

    void OnBattleBegin(object[] _objs)
    {

    }

    void OnBattleEnd(object[] _objs)
    {
    }

    void OnActorBorn(object[] _objs)
    {
    }



    /// <summary>
    /// 添加检查数据
    /// </summary>
    public void AddCheatData(E_CheatDataType type, int _actorId, int value, EFighterType _fighterType = EFighterType.Attacker)
    {
        // Every call appends a new entry, duplicates included. The uint casts reinterpret
        // negatives, e.g. value -1 is stored as 4294967295. _object_from_self is true only for
        // attackers, and _obj_type is fixed at 1.
        FightDataCheatCheck data = new FightDataCheatCheck();
        data._object_id = (uint)_actorId;
        data._object_from_self = _fighterType == EFighterType.Attacker;
        data._obj_type = 1;
        data._data_type = (ushort)type;
        data._data_value = (uint)value;
        dataList.Add(data);
    }

    void FightResultDataRequireCheckCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        // Any other result code is ignored.
        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("FightResultDataRequireCheck OpNg!");
                break;
            case InCodes.OpOk:
                {
                    CatDebugger.Log("FightResultDataRequireCheck OpOk!");
                }
                break;
        }
    }
}
