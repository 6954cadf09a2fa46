/*
 * Describes one attack against a target as a pooled, reusable record. AttackInfo holds the caster,
 * the positions and direction, the skill data and the server hit data. It also owns an
 * AttackResultInfo that receives the computed outcome: damage, shield absorption, applied buff,
 * dot and shield ids, control effects and death flags. Spawn takes an instance from the
 * AttackInfoMgr pool and Recover hands it back, where it is cleared before reuse, so nothing
 * should keep a reference after Recover. AttackedAnimInfo stores per-model reaction durations, and
 * AttackAnimClipInfo wraps one model's set as a ScriptableObject asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///后台服务器硬直时间
/// </summary>
[Serializable]
public class AttackedAnimInfo
{
    public float StandUp_20;
    public float AttackedDown_21;
    public float AttackedFly_22;
    public float KnockJuggle_1;
    public float KnockJuggle_2;
    public float KnockJuggle_3;
    public float Lie_30;
    public float LieHurt_1;
    public float LieHurt_2;
    public float Hurt_2;
    public float AttackedBack_24;
}

/// <summary>
/// A ScriptableObject asset that pairs a model name with its reaction durations. The field
/// initializer means a freshly created asset already has a non-null AttAnimInfo to fill in.
/// </summary>
public class AttackAnimClipInfo : ScriptableObject
{
    public string ModelName;
    public AttackedAnimInfo AttAnimInfo = new AttackedAnimInfo();
}

public class AttackInfo
{
    public ActorInfo casterActorInfo;   //施法者
    public Actor casterActor;   //施法者
    public Vector3 hitPos = Vector3.zero;  //法术起始位置
    public Vector3 hitCasterPosition;      //施爆者位置
    public Vector3 hitCasterDirection; //施法者状态
    public float hitDir = 0.0f; //法术弹出的角度
    public Vector3 hitDir_by_sp = Vector3.zero; //不改变hitdir,由服务器单独下
    public RefSkill skillInfo = null;  //存的是技能信息，这个直接的BuffInfo信息交给SkillInfo处理
    public RefSkillPhase skillPhaseInfo = null;

    public Transform hitEffectGenerater = null;    //攻击Transform
    public bool isPlayHitAudio = true;      //是否播放音效
    public HitData hitData = null;      //后台服务器的数据

    /// <summary>
    /// Allocated once per AttackInfo and kept for the object's whole pooled lifetime; Clear resets
    /// it in place instead of replacing it.
    /// </summary>
    public AttackResultInfo result = new AttackResultInfo();

    public float ControlDuration = 0f; //眩晕持续时间

    #region pool

    /// <summary>
    /// 生成AttackedInfo
    /// </summary>
    /// <returns></returns>
    public static AttackInfo Spawn()
    {
        // Borrows from the shared pool instead of allocating, so pair each Spawn with one Recover
        // to send the instance back.
        AttackInfo attackInfo = Singleton<AttackInfoMgr>.Instance.SpawnAttackInfo();

        return attackInfo;
    }

    /// <summary>
    /// 回收AttackedInfo
    /// </summary>
    public void Recover()
    {
        // Despawn calls Clear before returning this object, so every field is reset by the time
        // this returns.
        Singleton<AttackInfoMgr>.Instance.Despawn(this);
    }

    /// <summary>
    /// 清理AttackInfo
    /// </summary>
    public void Clear()
    {
        casterActorInfo = null;
        casterActor = null;
        hitPos = Vector3.zero;
        hitDir = 0f;
        hitDir_by_sp = Vector3.zero;
        skillInfo = null;
        skillPhaseInfo = null;
        hitEffectGenerater = null;
        isPlayHitAudio = true;
        hitData = null;
        ControlDuration = 0f;
        
        // Resets the nested result too, so a respawned AttackInfo does not carry over the previous
        // hit's damage, ids or death flags.
        result.Clear();
    }

    #endregion
}

public class AttackResultInfo
{
    public EAttackResult attackResult; //攻击模式 
    public int hurt;                    //伤害值
    public int shieldPhyHurt;         //护盾抵挡物理伤害值
    public int shieldMagHurt;         //护盾抵挡魔法伤害值

    public List<int> buffIds = new List<int>();            //Buff Id
    public List<int> dotIds = new List<int>();             //Dot Id
    public List<int> shieldsIds = new List<int>();         //随机ShieldsIds
    public int superArmorDamage;       //霸体值

    public UnderControl underControl;   //UnderControl
    public EHitEffect hitEffect;        //HIT效果
    public float controlDurationSec;   //控制持续时间
    public int leech;              //吸血
    public int reflect;            //弹伤

    public List<int> enhanceDamageBuffId = new List<int>(); //增伤BuffId   

    // 施法者Ids 
    public List<int> casterBuffIds = new List<int>();    //施法者Buff Id
    public List<int> casterDotIds = new List<int>();    //施法者Dot Id
    public List<int> casterShieldsIds = new List<int>();    //施法者随机ShieldsIds

    public bool dead; //目标是否死亡     
    public bool casterDead; //攻击者是否死亡

    /// <summary>
    /// Any attackResult other than Failed counts as success.
    /// </summary>
    public bool IsSucceed()
    {
        return attackResult != EAttackResult.Failed;
    }

    public void Clear()
    {
        // Failed is the reset value, so a freshly cleared result reports IsSucceed as false until
        // an outcome is written.
        attackResult = EAttackResult.Failed;
        hurt = 0;
        shieldPhyHurt = 0;
        shieldMagHurt = 0;
        // Lists are emptied in place rather than reallocated, so they keep their capacity for the
        // next use of the pooled object.
        buffIds.Clear();
        dotIds.Clear();
        shieldsIds.Clear();
        superArmorDamage = 0;
        underControl = UnderControl.None;
        hitEffect = EHitEffect.None;
        controlDurationSec = 0f;
        leech = 0;
        reflect = 0;
        enhanceDamageBuffId.Clear();
        casterBuffIds.Clear();
        casterDotIds.Clear();
        casterShieldsIds.Clear();
        dead = false;
        casterDead = false;

    }
}
