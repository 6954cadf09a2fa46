/*
 * One absorbing shield on an actor. Initialize fixes the caster and the protected actor, sizes the
 * shield's HP from a stat of one of them, starts its visual effects and registers Update with the
 * game timer. Update runs each tick. It removes the shield through the owner's ShieldMgr when the
 * duration has passed or, outside online play, when ReduceShieldLife has brought its HP to zero or
 * below; at that moment it can also damage nearby enemies. RemoveSelf undoes the timer
 * registration and the effects, and ActorShieldManager.Remove calls it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 护盾效果
/// 说明：护盾的效果和Buff的效果是不一样的，所以单开一个类来做
/// </summary>
public class ShieldEffect
{
    /// <summary>
    /// 护盾释放者
    /// </summary>
    protected ActorInfo __Caster;
    /// <summary>
    /// 护盾产生作用角色
    /// </summary>
    protected ActorInfo __ActorInfo;
    /// <summary>
    /// 配置表数据
    /// </summary>
    public RefShield RefData;
    /// <summary>
    /// 护盾生成的时间
    /// </summary>
    private float __BeganTime;
    /// <summary>
    /// 护盾血量
    /// </summary>
    private float __life;
    /// <summary>
    /// The HP set at Initialize, kept as __life drops. The break damage is based on it.
    /// </summary>
    private float __recordLife;
    /// <summary>
    /// 绑定在身上特效
    /// </summary>
    private EffectCtrl __Effect;
    /// <summary>
    /// 头上特效
    /// </summary>
    private EffectCtrl __Head_Effect;
    /// <summary>
    /// 开始时特效
    /// </summary>
    private EffectCtrl __Start_Effect;

    public ShieldEffect(RefShield _shield)
    {
        RefData = _shield;
    }

    public ActorInfo Caster
    {
        get
        {
            return this.__Caster;
        }
    }

    public int ShieldId
    {
        get
        {
            return RefData.id;
        }
    }

    public int GroupId
    {
        get
        {
            return RefData.group;
        }
    }

    public float Life
    {
        get
        {
            return __life;
        }
    }

    /// <summary>
    /// Update and ReduceShieldLife rely on the actors stored here, so this runs before either.
    /// </summary>
    public void Initialize(ActorInfo _caster, ActorInfo _target)
    {
        this.__Caster = _caster;
        this.__ActorInfo = _target;

        this.__BeganTime = Time.time;

        // lifeFrom picks whose stat sizes the shield. Any value other than caster uses the
        // protected actor.
        ActorInfo lifeSource = this.RefData.lifeFrom == LifeFrom.caster ? _caster : _target;
        // A lifeBase not listed here leaves the base at 0, so only the flat val counts.
        switch (this.RefData.lifeBase)
        {
            case ShieldLifeBase.hpMax:
                __life = lifeSource.Properties.Get(ActorPropertyType.MaxHp).Value;
                break;
            case ShieldLifeBase.magAtk:
                __life = lifeSource.Properties.Get(ActorPropertyType.MagicAtk).Value;
                break;
            case ShieldLifeBase.magDef:
                __life = lifeSource.Properties.Get(ActorPropertyType.MagicDef).Value;
                break;
            case ShieldLifeBase.phyAtk:
                __life = lifeSource.Properties.Get(ActorPropertyType.PhysAtk).Value;
                break;
            case ShieldLifeBase.phyDef:
                __life = lifeSource.Properties.Get(ActorPropertyType.PhysDef).Value;
                break;
        }
        // Base times valPer percent, plus val: 2000 max HP, valPer 10 and val 50 give 250.
        this.__recordLife = this.__life = this.__life * RefData.valPer / 100f + RefData.val;
        RefBuffEffect BuffEffectRef;
        BuffEffectRef = RefBuffEffect.GetRefData(RefData.effectId);
        if (BuffEffectRef != null)
        {
            if (!string.IsNullOrEmpty(BuffEffectRef.StartEffect))
            {
                __Start_Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.__ActorInfo.Actor.gameObject, BuffEffectRef.StartEffect, Vector3.zero, __ActorInfo.Refdata.BuffScale, true, false);
                this.__Start_Effect.gameObject.SetActive(true);
            }
            if (!string.IsNullOrEmpty(BuffEffectRef.HeadEffect))
            {
                __Head_Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.__ActorInfo.Actor.MountPoint.gameObject, BuffEffectRef.HeadEffect, __ActorInfo.Refdata.BuffVector, __ActorInfo.Refdata.BuffScale, false, false);
                this.__Head_Effect.gameObject.SetActive(true);
            }
            if (!string.IsNullOrEmpty(BuffEffectRef.EffectName))
            {
                __Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(this.__ActorInfo.Actor.gameObject, BuffEffectRef.EffectName, Vector3.zero, __ActorInfo.Refdata.BuffScale, true, false);
                this.__Effect.gameObject.SetActive(true);
            }
        }
        // From here Update runs every tick until DoRemove removes the callback.
        GameTimer.Instance.UpdateCallBack.Add(Update);
    }

    void Update(float _delta)
    {
        // Binding type 1 keeps the body effect at the mount point offset and facing the camera.
        if (__Effect != null && RefData.BindingType == 1)
        {
            __Effect.transform.position = __ActorInfo.Actor.MountPoint.position + __ActorInfo.Refdata.BuffVector;
            __Effect.transform.rotation = CameraManager.MainCamera.transform.rotation;
        }
        bool _removeSelfFlag = false;
        // duration is in milliseconds and is compared against seconds from Time.time.
        if (Time.time - __BeganTime >= RefData.duration / 1000f)
        {
            _removeSelfFlag = true;
        }
        // Breaking on HP and the break damage only happen when the gameplay type is not Online.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            if (__life <= 0)
            {
                _removeSelfFlag = true;

                //每当护盾生命值小于零时触发的效果(伤害指定范围内的敌人)
                if (RefData.damagePer > 0)
                {
                    // Targets the side opposite the caster's fighter type: an attacker caster hits
                    // kind 2, any other caster hits kind 1.
                    int _toKind = (this.__Caster.FighterType == EFighterType.Attacker) ? 2 : 1;//与_caster相反的组
                    List<ActorInfo> _retActors = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetRangeActorInfo(_toKind, __Caster.Position, this.RefData.range);
                    // Uses the starting HP, not the overflow: 250 starting HP with damagePer 4000
                    // deals 100 to each actor in range.
                    int hitValue = (int)(this.__recordLife * RefData.damagePer * 0.0001f);
                    for (int i = 0; i < _retActors.Count; i++)
                    {
                        AttackInfo info = AttackInfo.Spawn();
                        info.casterActor = __ActorInfo.Actor;
                        info.hitCasterPosition = __ActorInfo.Position;
                        info.hitCasterDirection = __ActorInfo.Actor.Direction;
                        info.casterActorInfo = __ActorInfo;
                        info.hitData = new HitData();
                        info.hitData.effectTargetType = HitEffectTargetType.Enemy;
                        info.hitData.damage = hitValue;
                        // The attack is queued with the protected actor as its source, not the
                        // caster.
                        _retActors[i].Actor.AttackedDeal.PushAttacked(info);
                    }
                }

            }
        }

        // Rage and the end effect come before Remove, because Remove runs DoRemove, which clears
        // __ActorInfo.
        if (_removeSelfFlag)
        {
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            {
                __ActorInfo.AddRage(RefData.disappearIncreaseRage);
            }
            if (__ActorInfo != null && !__ActorInfo.IsDead() && __ActorInfo.Actor != null)
            {
                RefBuffEffect _tmpEffectRef = RefBuffEffect.GetRefData(RefData.effectId);
                if (_tmpEffectRef != null && !string.IsNullOrEmpty(_tmpEffectRef.EndEffect))
                {
                    Singleton<SFXPlay>.Instance.PlayBuffEffect(__ActorInfo.Actor.gameObject, _tmpEffectRef.EndEffect, Vector3.zero, __ActorInfo.Refdata.BuffScale, true, false);
                }
            }
            __ActorInfo.ShieldMgr.Remove(this);
        }
    }
    /// <summary>
    /// 扣盾
    /// </summary>
    /// <param name="_value"></param>
    public void ReduceShieldLife(int _value, RefSkillPhase _skill_phase)
    {
        // For incShieldHurt skills, the first ';'-separated value scales the hit, so 0.5 turns 100
        // into 150. An unparsable value leaves the hit unchanged.
        if (_skill_phase != null && _skill_phase.extraEffectVals != null)
        {
            string[] tmps = _skill_phase.extraEffectVals.Split(';');
            if (_skill_phase.extraEffectType == AttackExtraEffectType.incShieldHurt)
            {
                float increase = 0;
                float.TryParse(tmps[0], out increase);
                _value = (int)(_value * (1 + increase));
            }
        }
        // Only lowers HP. The shield is removed on the next Update, not here.
        __life -= _value;
        if (RefData.reduceLifeToRage > 0 && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            // Rage gained is rounded up: 150 absorbed at 0.01 gives 2.
            __ActorInfo.AddRage(Mathf.CeilToInt(_value * RefData.reduceLifeToRage));
        }
    }

    public float RemainingTime()
    {
        // Seconds left, negative once the duration has passed.
        return this.RefData.duration / 1000f - (Time.time - this.__BeganTime);
    }

    /// <summary>
    /// 护盾触发的动作，子类根据实际情况实现
    /// </summary>
    protected virtual void DoAction()
    {

    }

    /// <summary>
    /// 移除护盾的方法，由客户端自己移除
    /// </summary>
    public void RemoveSelf()
    {
        // ActorShieldManager.Remove and Clear call this before dropping the shield.
        DoRemove();
    }

    /// <summary>
    /// 实现具体的移除操作
    /// </summary>
    protected virtual void DoRemove()
    {
        // The callback is removed first, so Update no longer runs on a shield whose actors are
        // about to be cleared.
        GameTimer.Instance.UpdateCallBack.Del(Update);
        //移除特效
        RefBuffEffect _tmpEffectRef = RefBuffEffect.GetRefData(RefData.effectId);
        // Effects are stopped only when the config record exists, but all references are cleared
        // either way.
        if (_tmpEffectRef != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(this.__Effect);
            Singleton<SFXPlay>.Instance.StopSfx(this.__Head_Effect);
            Singleton<SFXPlay>.Instance.StopSfx(this.__Start_Effect);
        }
        this.__Effect = null;
        this.__Head_Effect = null;
        this.__Start_Effect = null;
        this.__Caster = null;
        this.__ActorInfo = null;
    }
}
