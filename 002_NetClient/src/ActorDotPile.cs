/*
 * Runs one stack of damage-over-time or heal-over-time effects of a single DotType on an actor.
 * The constructor registers UpdateCallBack with GameTimer, and it stays registered until Dispose
 * is called. Add stacks dots up to the OverLaps ceiling and adjusts the remaining tick count. Each
 * frame, UpdateCallBack spreads plague dots, fires DoAction when the next trigger time passes, and
 * clears the stack once the ticks run out. DoAction sums the harm of every stacked dot: a
 * non-negative total heals, capped at MaxHp, and a negative total hurts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorDotPile
{
    public delegate void ActorDotHandler(DotEffect _dot);
    private ActorInfo parent;
    private BaseBattleManager battleManager;
    /// <summary>
    /// Reused per tick to pass the ids of the dots that dealt damage to OnHurt.
    /// </summary>
    private List<int> dotid = new List<int>();

    /// <summary>
    /// Handles to the sustained effect and the head effect, stopped and cleared whenever the stack
    /// is refreshed or removed.
    /// </summary>
    private EffectCtrl effectGoBuffer = null;
    private EffectCtrl headEffectGoBuffer = null;

    #region 数值
    RefDotInfo dotInfo;
    RefDotType refDotType;
    /// <summary>
    /// Skill id passed to every DotEffect this pile creates and to dots it spreads by infection.
    /// </summary>
    public int m_SkillId;
    #endregion

    #region 伤害
    List<DotEffect> dotList;
    #endregion

    #region TimeLine
    int times; // 持续次数
    float nextTriggerTime; // 下次触发时间
    float interval; // 持续间隔
    #endregion

    //叠加属性
    int pileUpCeil;
    /// <summary>
    /// Scratch list refilled from the battle manager on each infection check.
    /// </summary>
    private List<ActorInfo> actorInfoList = new List<ActorInfo>();

    public ActorDotPile(DotType _type, ActorInfo _parent, int skillId)
    {
        parent = _parent;

        refDotType = RefDotType.GetRefdata(_type);
        m_SkillId = skillId;

        dotList = new List<DotEffect>();

        pileUpCeil = refDotType.OverLaps;

        //战场战斗管理
        battleManager = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;

        AddDotEvent += OnAddDot;

        GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack);
    }

    #region 属性
    public event ActorDotHandler AddDotEvent;

    // property
    public RefDotInfo DotInfo
    {
        get { return dotInfo; }
    }

    public RefDotType RefDotType
    {
        get { return refDotType; }
    }

    public List<DotEffect> DotList
    {
        get { return dotList; }
    }

    public int Times
    {
        get { return times; }
        set { times = value; }
    }

    public float NextTriggerTime
    {
        get { return nextTriggerTime; }
    }

    public float Interval
    {
        get { return interval; }
    }

    public int PileUpCeil
    {
        get { return pileUpCeil; }
    }
    #endregion

    #region 公共

    ~ActorDotPile()
    {
    }

    public void Add(int _dotId, ActorInfo _caster)
    {
        if (parent == null || parent.IsDead())
        {
            return;
        }

        // An actor resistant to this dot type ignores the dot entirely: nothing is stacked and no
        // effect is shown.
        if (refDotType.Type == (int)DotType.Poison && parent.Refdata.poisonRes)//毒
            return;
        if (refDotType.Type == (int)DotType.Burn && parent.Refdata.burnRes)//火
            return;
        if (refDotType.Type == (int)DotType.Bleed && parent.Refdata.bleedRes)//出血
            return;
        if (refDotType.Type == (int)DotType.Plague && parent.Refdata.plagueRes)//瘟疫
            return;

        dotInfo = RefDotInfo.GetRefData(_dotId);
        DotEffect dot = DotEffect.CreateDot(dotInfo, _caster, parent, m_SkillId);

        if (dotList.Count > 0)
        {   // 已经存在debuffer
            // 叠加 Dot
            if (dotList.Count >= pileUpCeil)
            {   // 当叠近上限时
                // At the ceiling, the oldest dot is dropped to make room for the new one.
                dotList.RemoveAt(0);
            }
            StopDotSustainEffect();

            dotList.Add(dot);

            // Restacking keeps the existing trigger time and interval, so the tick schedule does
            // not restart.
            times = CalulateDotSurplusTimes(times, refDotType.Times);
        }
        else
        {   // 添加新debuffer
            // 叠加 Dot
            dotList.Add(dot);

            // 设置持续次数
            times = refDotType.Times;
            // 设置下次触发时间
            nextTriggerTime = Time.time + refDotType.Delay * 0.001f;
            // 设置持续间隔
            interval = refDotType.Interval * 0.001f;
        }

        // 显示开始效果
        ShowDotStartEffect(RefBuffEffect.GetRefData(refDotType.DotEffectId));
    }

    /// <summary>
    /// Must be called when the pile is discarded; otherwise GameTimer keeps calling UpdateCallBack.
    /// </summary>
    public void Dispose()
    {
        GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
        actorInfoList.Clear();
    }

    /// <summary>
    /// The tick count is left as it is; the next Add sees an empty list and resets it.
    /// </summary>
    public void Remove()
    {
        StopDotSustainEffect();
        // 清除 Dot
        dotList.Clear();
    }
    #endregion

    #region 私有
    private void UpdateCallBack(float _deltaTime)
    {
        if (dotList.Count < 1) { return; }

        // Plague dots try to spread on every frame, not only on ticks.
        if (refDotType.Type == (int)DotType.Plague)
        {
            for (int i = 0; i < dotList.Count; i++)
            {
                Infect(dotList[i]);
            }
        }

        // 检测 是否触发持续
        if (Time.time > nextTriggerTime)
        {
            // 触发 buff
            DoAction();

            times--;
            // At most one tick per frame. Adding the interval to the trigger time, instead of
            // resetting it from now, keeps the ticks on their original spacing.
            nextTriggerTime += interval;
        }

        // 检测 是否完成 Debuff
        if (times <= 0 && dotList.Count > 0)
        {
            Remove();

            // 显示Debuff 移除效果
            ShowDotRemoveEffect(refDotType.DotEffectId);
        }

        if (headEffectGoBuffer != null && parent != null && !parent.IsDead())
        {
            UpdateHeadEffectPosition();
        }
    }

    private void DoAction()
    {
        // In Online gameplay ticks still count down, but no harm is applied here.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return;
        }

        //在行动前判断是否死亡
        if (parent == null || parent.IsDead())
        {
            return;
        }

        dotid.Clear();
        int totalHarm = 0;
        int singleHarm = 0;
        // Positive harm counts as cure and zero or negative harm as damage. Every dot also pushes
        // its own attack info to the target's AttackedDeal.
        for (int i = 0; i < dotList.Count; i++)
        {
            dotid.Add(dotList[i].DotId);
            singleHarm = dotList[i].CalculateHarmValue(refDotType.DmgType);
            totalHarm += singleHarm;
            if (singleHarm > 0)
            {
                battleManager.AddCure(dotList[i].DotCaster, singleHarm);
            }
            else
            {
                battleManager.AddDamage(dotList[i].DotCaster, singleHarm);
            }

            AttackInfo attackInfo = AttackInfo.Spawn();
            attackInfo.casterActor = dotList[i].DotCaster.Actor;
            attackInfo.hitCasterPosition = dotList[i].DotCaster.Position;
            attackInfo.hitCasterDirection = dotList[i].DotCaster.Actor.Direction;
            attackInfo.casterActorInfo = dotList[i].DotCaster;

            attackInfo.hitData = new HitData();
            if (refDotType.Type == (int)DotType.Slow)
            {
                attackInfo.hitData.effectTargetType = HitEffectTargetType.Allies;
            }
            else
            {
                attackInfo.hitData.effectTargetType = HitEffectTargetType.Enemy;
            }
            attackInfo.hitData.damage = singleHarm;

            parent.Actor.AttackedDeal.PushAttacked(attackInfo);
        }



        // The zero-or-positive total goes to healing. For example, dots of -30 and +10 give -20,
        // which goes to OnHurt. For healing, StarSoulMgr may change the amount by ref before it is
        // applied, and HP is capped: Hp 90, MaxHp 100 and a total of 25 give 100.
        if (totalHarm >= 0)
        {
            parent.StarSoulMgr.TriggerWhenAddCure(parent, ref totalHarm);
            int tempCurHp = parent.Properties.Get(ActorPropertyType.Hp).Value;
            tempCurHp += totalHarm;

            if (tempCurHp > parent.Properties.Get(ActorPropertyType.MaxHp).Value)
            {
                tempCurHp = parent.Properties.Get(ActorPropertyType.MaxHp).Value;
            }

            parent.Properties.Get(ActorPropertyType.Hp).Value = tempCurHp;
            parent.OnHeal(totalHarm, true);
            battleManager.AddUndertakeCure(parent, totalHarm);
        }
        else
        {
            // An invincible target takes no hurt, but the damage is still recorded as undertaken.
            if (!parent.Actor.IsInvincible())
            {
                parent.OnHurt(totalHarm, EAttackResult.Normal, dotid, true);
            }
            battleManager.AddUndertakeDamage(parent, totalHarm);
        }
    }

    /// <summary>
    /// Heal dots reset to the base count. Other dots extend the count when it exceeds the base: old
    /// 5 with base 3 gives 5 + 2 = 7. Otherwise the count is kept: old 2 with base 3 stays 2.
    /// </summary>
    private int CalulateDotSurplusTimes(int _oldTimes, int _testTimes)
    {
        int tmpSurplusTimes = 0;

        // 叠加规则
        if (refDotType.Type == (int)DotType.Heal)
        {
            tmpSurplusTimes = _testTimes;
        }
        else if (_oldTimes - _testTimes > 0)
        {
            tmpSurplusTimes = _oldTimes + (_oldTimes - _testTimes);
        }
        else    // 持续次数不变
        {
            tmpSurplusTimes = _oldTimes;
        }

        return tmpSurplusTimes;
    }

    private void StopDotSustainEffect()
    {
        Singleton<SFXPlay>.Instance.StopSfx(effectGoBuffer);
        Singleton<SFXPlay>.Instance.StopSfx(headEffectGoBuffer);

        effectGoBuffer = null;
        headEffectGoBuffer = null;
    }

    private void ShowDotRemoveEffect(int _effectId)
    {
        RefBuffEffect refBE = RefBuffEffect.GetRefData(_effectId);

        if (refBE != null &&
            parent != null &&
            parent.Actor != null &&
            !parent.IsDead() &&
             !string.IsNullOrEmpty(refBE.EndEffect))
        {
            // 目标遍历特效
            Singleton<SFXPlay>.Instance.PlayBuffEffect(parent.Actor.gameObject, refBE.EndEffect, Vector3.zero, parent.Refdata.BuffScale, true, false);
        }
    }

    /// <summary>
    /// Gives this dot to every actor outside the caster's group that stands within both actors'
    /// radii plus InfectRadius times 0.001. For example, radii of 0.5 and 0.5 with InfectRadius
    /// 2000 give a range of 3. A target already carrying this type only receives the dot when its
    /// DmgPer beats the target's first stacked dot.
    /// </summary>
    private void Infect(DotEffect _dot)
    {
        if (battleManager != null)
        {
            battleManager.GetAllActorList(actorInfoList);
            float tmpRadius = 0;
            for (int i = 0; i < actorInfoList.Count; i++)
            {
                if (actorInfoList[i] == null || actorInfoList[i].Actor == null)
                {
                    continue;
                }
                if (actorInfoList[i].GroupID == _dot.DotCaster.GroupID)
                {
                    continue;
                }

                tmpRadius = actorInfoList[i].Actor.ActorRadius + refDotType.InfectRadius * 0.001f + parent.Actor.ActorRadius;
                if (Vector3.Distance(parent.Actor.transform.position, actorInfoList[i].Actor.transform.position) < tmpRadius)
                {
                    ActorDotPile dotPile = actorInfoList[i].DotMgr.GetDotPile(_dot.RefData.Type);

                    if (dotPile != null && dotPile.dotList.Count > 0)
                    {
                        if (_dot.RefData.DmgPer > dotPile.dotList[0].RefData.DmgPer)
                        {
                            // The original caster is kept, so later spread skips the caster's own
                            // group.
                            actorInfoList[i].DotMgr.Add(_dot.RefData.Id, _dot.DotCaster, m_SkillId);
                        }
                    }
                    else
                    {
                        actorInfoList[i].DotMgr.Add(_dot.RefData.Id, _dot.DotCaster, m_SkillId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called every frame while the head effect exists, to keep it at the mount point plus the
    /// actor's BuffVector offset.
    /// </summary>
    private void UpdateHeadEffectPosition()
    {
        //确保buff的特效还附着在actor身上;
        headEffectGoBuffer.transform.position = parent.Actor.MountPoint.position + parent.Refdata.BuffVector;
    }

    /// <summary>
    /// The start effect is played without keeping a handle. The head effect and the sustained
    /// effect are stored so that StopDotSustainEffect can stop them later.
    /// </summary>
    private void ShowDotStartEffect(RefBuffEffect _effectInfo)
    {
        if (_effectInfo != null)
        {
            //持续作用特效，挂载的Actor身上;
            if (!string.IsNullOrEmpty(_effectInfo.StartEffect))
            {
                Singleton<SFXPlay>.Instance.PlayBuffEffect(parent.Actor.gameObject, _effectInfo.StartEffect, Vector3.zero, parent.Refdata.BuffScale * parent.Refdata.ActorScale, true, false);
            }
            //头部特效，固定在头部
            if (!string.IsNullOrEmpty(_effectInfo.HeadEffect))
            {
                headEffectGoBuffer = Singleton<SFXPlay>.Instance.PlayBuffEffect(parent.Actor.MountPoint.gameObject, _effectInfo.HeadEffect, parent.Refdata.BuffVector, parent.Refdata.BuffScale * parent.Refdata.ActorScale, false, false);
            }
            //持续特效
            if (!string.IsNullOrEmpty(_effectInfo.EffectName))
            {
                effectGoBuffer = Singleton<SFXPlay>.Instance.PlayBuffEffect(parent.Actor.gameObject, _effectInfo.EffectName, Vector3.zero, parent.Refdata.BuffScale * parent.Refdata.ActorScale, true, false);
            }
        }
    }

    /// <summary>
    /// Raises a head-up notice with the type's description, always flagged as a debuff.
    /// </summary>
    private void OnAddDot(DotEffect _dot)
    {
        Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(parent.Actor, GameMessage.GetLang(refDotType.DescriptionId), false);
    }
    #endregion
}
