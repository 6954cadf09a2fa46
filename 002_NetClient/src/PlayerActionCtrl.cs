/*
 * Extends actor action control for a player with two behaviours: a dash (assault) that closes the
 * gap to a melee target before the first combo hit, and a hold before casting a skill while its
 * range warning is shown. ComboAttack decides on each call whether to dash. While dashFlag is set,
 * every call runs ProcessDash, which moves the actor until it is close, times out or changes
 * target, and then starts the first combo attack. m_CanUseCd is the dash cooldown clock and is
 * advanced in Update. CastSkill is re-entered frame after frame with warnningWait set until the
 * show duration passes, and only then casts through the base class. Ranged arms types, online play
 * and UGC mode skip the dash completely.
 */
using UnityEngine;

public class PlayerActionCtrl : ActorActionCtrl
{
    /// <summary>
    /// The actor cast to Player, set in OnStart. Assault() and ActorData are reached through it.
    /// </summary>
    protected Player playerCache;

    /// <summary>  冲刺判断  </summary>
    bool dashFlag = false;
    public bool DashFlag
    {
        get { return dashFlag; }
    }

    /// <summary>
    /// Seconds since the last dash. A dash is allowed once this is at least m_AssaultCd, and Update
    /// caps it at m_AssaultCd + 1.
    /// </summary>
    float m_CanUseCd = 0.0f;

    //距离多远还是使用冲刺  不然选择直接攻击 单位米
    float m_AssaultDistance = 0.0f;
    //冲刺CD
    float m_AssaultCd = 0.0f;

    public float afterimageDistance = 3;//拖尾影出现的距离
    public float chargeDistance = 6;//冲锋距离
    /// <summary>
    /// Gap wanted between the two actors' edges when the dash stops. OnStart replaces it with the
    /// actor's Attack_1_Distance.
    /// </summary>
    private float attack1Distance = 1;//冲锋相对攻击1需要的距离

    [System.NonSerialized]
    private bool needWaitAttackEnd = false;

    /// <summary>
    /// True while CastSkill is holding a skill back to show its range. Update can cancel the hold
    /// between calls.
    /// </summary>
    bool warnningWait;//等待技能显示范围
    float waittingDuration = 2f;
    private float chargeDuration = 0.2f;
    private GameObject chargeEffectObj;  //主角冲刺时的特效
    private EffectCtrl startWarnningEffect;
    /// <summary>
    /// Time the current warning has been shown, built up across CastSkill calls and reset when the
    /// hold ends.
    /// </summary>
    private float waittingTime = 0f;
    private string warnningEffect;
    private EffectCtrl warnningEffectGo;
    private RefSkill m_RefSkill;

    protected override void OnStart()
    {
        base.OnStart();

        playerCache = actor as Player;

        if (null != playerCache.ActorData)                          // null != _getPlayer() ... due to monster generated at stage 2 do not call OnStart()
        {
            attack1Distance = playerCache.ActorData.Attack_1_Distance;
        }

        // Both limits come from general config with a default of 0, which makes the dash ready
        // immediately and allows it at any distance up to 0.
        m_AssaultCd = RefGeneral.GetFloatValue("AssaultCDLimit", 0);
        m_AssaultDistance = RefGeneral.GetFloatValue("AssaultDistanceLimit", 0);

        // float.MaxValue is not below m_AssaultCd, so the dash counts as ready. Update leaves this
        // value untouched until a dash resets it to 0.
        m_CanUseCd = float.MaxValue;               // to disable assault immediately after start
    }

    protected override void InitCommandDic()
    {
        base.InitCommandDic();
    }

    /// <summary>
    /// Dash clock. It is set to 0 when a dash starts and to -1 when ProcessDash finishes normally.
    /// </summary>
    float totalTime = -1;
    /// <summary>
    /// initialDis is the target distance when the dash starts, and it normalises the speed-curve
    /// progress. totalDis is the distance travelled so far.
    /// </summary>
    float initialDis;
    float totalDis;
    float expectDis;      // 期望冲刺距离

    float chargeValocity;
    bool hasDoAttack = false;
    Actor chargeActor = null;

    public override bool ComboAttack(ActionCmd _cmd)
    {
        // Ranged arms types never dash and go straight to the base combo.
        if (actor.ActorData.Refdata.armsType == ArmsType.FlyRange || actor.ActorData.Refdata.armsType == ArmsType.LandRange)
            return base.ComboAttack(_cmd);
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode ||
            Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return base.ComboAttack(_cmd);
        }

        // After DoTargetChange asks for a wait, calls do nothing and return true until the current
        // attack ends. Normal handling resumes on the call after that.
        if (needWaitAttackEnd)
        {
            if (!actor.IsAttacking)
            {
                needWaitAttackEnd = false;
            }
            return true;
        }

        bool useAssault = false;
        bool execute = true;
        if (!DashFlag)
        {
            // While the cooldown is running, the normal combo is used.
            if (m_CanUseCd < m_AssaultCd)
            {
                execute = base.ComboAttack(_cmd);
            }
            else if (actor.TargetActor != null)
            {
                float distance = actor.TargetDistance;
                if (distance <= m_AssaultDistance)
                {
                    // Example: radii 0.5 and 0.8 with attack1Distance 1 give expectDis 2.3, so a
                    // dash starts only when the target is farther than 2.3.
                    expectDis = actor.GetRadius() + actor.TargetActor.GetRadius() + attack1Distance;
                    if (expectDis < 0)      // Maybe minus radiusSize
                    {
                        expectDis = 0;
                    }

                    // Returns true only mid-combo, when the target has changed and is out of reach
                    // of the next skill. In that case the switch waits for the running attack to
                    // end.
                    needWaitAttackEnd = DoTargetChange(distance, out useAssault);
                    if (needWaitAttackEnd)
                    {
                        _cmd.waitForFinish = true;
                        return true;
                    }

                    if (useAssault)
                    {
                        chargeActor = actor.TargetActor;
                        actor.FaceDirectionImmediately(_cmd.dest - actor.Position);

                        playerCache.Assault();
                        string chargeEffectName = string.Empty;
                        if (actor.ActorData.Refdata.AssaultId != 0)
                        {
                            chargeEffectName = RefSkillEffect.GetRefData(actor.ActorData.Refdata.AssaultId).EffectName;
                            Singleton<SFXPlay>.Instance.Play(this.gameObject, chargeEffectName, Vector3.zero, transform.localScale.x, true, false);
                        }
                        // Base dash speed, which the speed curve can scale in ProcessDash.
                        chargeValocity = actor.FlySpeed;
                        initialDis = distance;      // GetSqrDistance is better
                        totalTime = 0;

                        _cmd.waitForFinish = true;
                        dashFlag = true;
                        // Starts the cooldown. Update counts it back up to m_AssaultCd.
                        m_CanUseCd = 0;
                        // When a speed curve is configured it is restarted, so ProcessDash scales
                        // velocity by dash progress.
                        if (AssaultSpeedCurve.data != null)
                        {
                            AssaultSpeedCurve.Start(true, 1);
                        }
                    }
                    else
                    {
                        execute = base.ComboAttack(_cmd);
                    }
                }
                else
                {
                    execute = base.ComboAttack(_cmd);
                }
            }
            else
            {
                execute = base.ComboAttack(_cmd);
            }
        }

        // The dash continues across calls. When ProcessDash reports completion, the command is
        // completed and dashFlag is cleared.
        if (DashFlag)
        {
            if (ProcessDash(_cmd.dest))
            {
                _cmd.SetComplete();
                dashFlag = false;
                return execute;
            }
            return execute; // 返回飞行尚未结束
        }

        // Commands flagged to wait, but which did not dash, are completed here.
        if (_cmd.waitForFinish)
        {
            _cmd.SetComplete();
            return execute;
        }

        return execute; // 返回攻击结束标志
    }

    public bool WarnningWaitFlag
    {
        get { return warnningWait; }
    }

    public override bool CastSkill(ActionCmd _cmd)
    {
        // A new cast first decides whether a range preview is shown at all. m_RefSkill is cached
        // across the repeated calls of one cast and cleared when the cast ends.
        if (!warnningWait)
        {
            if (m_RefSkill == null)
            {
                m_RefSkill = RefSkill.GetRefData(_cmd.actionId);
                // Converts milliseconds to seconds. For example, 1500 becomes 1.5.
                waittingDuration = m_RefSkill.SkillRangeShowDuration * 0.001f;
            }
            // Skills with no range display, Attacker fighters, zero duration, online play and
            // async battles all cast immediately without a preview.
            if (m_RefSkill.skillRangeShowType == SkillRangeShowType.None || actor.ActorData.FighterType == EFighterType.Attacker || waittingDuration <= 0
                || Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
            {
                m_RefSkill = null;
                waittingDuration = 0;
                return base.CastSkill(_cmd);
            }
        }

        // From here on, the same command is re-entered every frame, and waittingTime grows by the
        // frame time on each pass.
        warnningWait = true;
        _cmd.waitForFinish = true;
        waittingTime += UnityEngine.Time.deltaTime;
        if (startWarnningEffect == null && !string.IsNullOrEmpty(m_RefSkill.effectOnShowRange))
        {
            float scale = actor.transform.localScale.x;

            // The per-actor, per-skill scale from the table is preferred, with the actor's local x
            // scale as the fallback.
            if (!RefSkillRangeScale.TryGetScale(actor.ActorData.Refdata.Id, m_RefSkill.Id, out scale))
                scale = actor.transform.localScale.x;

            startWarnningEffect = Singleton<SFXPlay>.Instance.Play(this.gameObject, m_RefSkill.effectOnShowRange, scale, false, false);
        }
        // The range effect is created only once per hold. Before it appears, the actor turns to
        // face the cast destination.
        if (warnningEffectGo == null && _cmd.actionId != 0)
        {
            SetSkillInfo(m_RefSkill.Id, _cmd.target, _cmd.dest);
            Attack_FaceDirection(_cmd.dest - actor.Position);

            warnningEffectGo = actor.SFXEventHelperCache.ProcessSkillRange(actor.ActorData, m_RefSkill);
        }


        // The hold ends either when the show time runs out or when the actor can no longer cast.
        // Both cases stop the effects, reset state and call base.CastSkill.
        if (waittingTime > waittingDuration || actor == null || !actor.UnderControlMgr.CanCastSkill || actor.ActorData == null || actor.ActorData.IsDead())
        {
            StopWarningEffect();
            _cmd.SetComplete();
            waittingTime = 0;
            ClearCommand();
            warnningWait = false;
            m_RefSkill = null;

            return base.CastSkill(_cmd);
        }
        // Returning true keeps the command active for the next frame.
        return true;
    }

    public override void Update()
    {
        base.Update();

        //当冲刺处于非就绪状态时，累计CD时间，最大到 m_AssaultCD+1
        //反馈主角当前CD状态
        if (m_CanUseCd < m_AssaultCd + 1)
        {
            // Example: with m_AssaultCd at 3, after a dash the value climbs from 0, jumps to 4
            // once it reaches 3, and then stops changing.
            m_CanUseCd += UnityEngine.Time.deltaTime;
            if (m_CanUseCd >= m_AssaultCd)
                m_CanUseCd = m_AssaultCd + 1; //冲刺进入就绪状态
        }

        // Cancels a running hold between CastSkill calls when the actor is lost, is controlled or
        // has died. Unlike the exit inside CastSkill, this path does not cast the skill.
        if (warnningWait)
        {
            if (actor == null || !actor.UnderControlMgr.CanCastSkill || actor.ActorData == null || actor.ActorData.IsDead())
            {
                StopWarningEffect();
                waittingTime = 0;
                ClearCommand();
                warnningWait = false;
                m_RefSkill = null;
            }
        }
    }

    public void StopWarningEffect()
    {
        // Uses Unity's object truthiness, so destroyed effects also count as absent.
        if (warnningEffectGo)
        {
            Singleton<SFXPlay>.Instance.StopSfx(warnningEffectGo);
            warnningEffectGo = null;
        }

        if (startWarnningEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(startWarnningEffect);
            startWarnningEffect = null;
        }
    }

    /// <summary>
    /// On the first attack (not comboing), the method asks for a dash whenever dis exceeds
    /// expectDis and returns false. Mid-combo, it asks for a dash only when the target has changed
    /// and is beyond the next skill's reach, and only then returns true.
    /// </summary>
    bool DoTargetChange(float dis, out bool useAssault)
    {
        bool isTargetChange = false;
        useAssault = false;
        if (!actor.IsComboing)  // Execute 1 time:
        {
            useAssault = dis > expectDis;
        }
        else    // Maybe combo several times
        {
            isTargetChange = true;
            if (null != actor.LastTargetActor && !actor.LastTargetActor.Equals(actor.TargetActor))
            {
                // 获取下一招的距离.
                int currentSkillId = actor.GetCurrentSkillId();
                int nextSkillId = GetNextSkillId(currentSkillId);
                if (nextSkillId == 0)
                {
                    // A current skill with no follow-up falls back to the id returned for 0.
                    nextSkillId = GetNextSkillId(0);
                }

                RefSkill nextSkillData = RefSkill.GetRefData(nextSkillId);
                if (nextSkillData != null)
                {
                    // Distance_f is scaled by 1/10000. For example, 15000 gives 1.5 plus both
                    // radii.
                    float expectDistanceBetweenChargingTargetAndPlayer = nextSkillData.Distance_f / 10000f + actor.GetRadius() + actor.TargetActor.GetRadius();

                    useAssault = dis > expectDistanceBetweenChargingTargetAndPlayer;
                }
            }
        }
        //当目标没有发生更改时不衔接
        isTargetChange = isTargetChange && useAssault;
        return isTargetChange;
    }

    /// <summary>
    /// Returns true when the dash is over. The moving phase runs while the target is farther than
    /// expectDis, within ChargeDuration and unchanged. After that, the arrival phase waits for the
    /// first combo attack to start or gives up at ChargeDuration + 1.
    /// </summary>
    bool ProcessDash(Vector3 _targetPos)
    {
        float distance = actor.TargetDistance; // 只需要XZ距离即可

        //离开碰撞半径靠近目标时，达到冲锋时间额定时间时 自动停止
        if (distance <= expectDis || totalTime > actor.ChargeDuration || chargeActor != actor.TargetActor)
        {
            totalTime += UnityEngine.Time.deltaTime;
            if (totalTime > actor.ChargeDuration + 1)
            {
                return true;    // must stop walking here to enable player turning to attack
            }

            if (!hasDoAttack)
            {
                // Requesting the attack can fail, so returning false retries the request on the
                // next frame.
                hasDoAttack = DoFirstComboAttack(null, _targetPos);             // request charging attack  could failed when endGateActive==false
                return false;
            }
            else
            {
                // Once the attack is running, the dash state is reset so the next dash starts
                // clean.
                if (actor.IsAttacking)
                {
                    totalTime = -1;
                    expectDis = 0;
                    totalDis = 0;
                    chargeActor = null;

                    return true;  // reach end position and finish attack 
                }
            }

            return false;   // wait for majorCmd  到达指定应该出现的位置
        }

        // Clearing this means that reaching the arrival phase again requests a new attack.
        hasDoAttack = false;

        var velocity = chargeValocity;

        if (AssaultSpeedCurve.data != null)
        {
            // Progress fraction of the starting distance. For example, initialDis 8 and totalDis 2
            // give t = 0.25, and velocity becomes chargeValocity multiplied by the curve value at
            // 0.25.
            float t = totalDis / initialDis;
            float step = AssaultSpeedCurve.Step(t);
            velocity = chargeValocity * step;
        }

        totalDis += velocity * UnityEngine.Time.deltaTime;

        actor.ProcessMoveDir(actor.TargetDir, velocity);
        totalTime += UnityEngine.Time.deltaTime;

        // Probes a 0.5 radius sphere just ahead of the actor's edge in its facing direction.
        float aCircleRadius = 0.5f;
        Vector3 aCirclePosition = actor.Position + actor.Direction * (actor.GetRadius() + aCircleRadius);
        Collider[] cs = Physics.OverlapSphere(aCirclePosition, aCircleRadius, actor.EnemyLayerMask);
        if (cs.Length > 0)  // 冲锋过程中碰到了可破坏物品
        {
            // Breakables in the path explode. An actor hit becomes chargeActor, and if it differs
            // from TargetActor the check at the top ends movement on the next frame.
            for (int i = cs.Length - 1; i >= 0; i--)
            {
                UnderAttackDealwithBase underAttack = cs[i].transform.GetComponent<UnderAttackDealwithBase>();
                if (underAttack is BreakableAttackedDeal)
                {
                    (underAttack as BreakableAttackedDeal).DoExplosion(cs[i].transform.position);
                }
                else if (underAttack is ActorAttackedDeal)
                {
                    // 如果发生了变化，在DoTargetChange 会处理掉
                    chargeActor = (underAttack as ActorAttackedDeal).actorCache;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// While the main hero is a melee type and the joystick is touched, attack facing is skipped so
    /// the stick keeps control of the direction.
    /// </summary>
    protected override void Attack_FaceDirection(Vector3 _dir)
    {
        DungeonStage inst = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        PlayerInputListener pInst = inst.InputCtr;
        // The short-circuit order keeps pInst from being read when it is null, but inst itself
        // must exist.
        if (actor.IsMeleeType() &&
            actor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId &&
            pInst != null && pInst.IsTouched)
        {
            // 玩家近战类型时， 操作时禁止朝向转动
        }
        else
        {
            actor.FaceDirectionImmediately(_dir);
        }
    }

    void OnDestroy()
    {
        chargeActor = null;
        m_RefSkill = null;
        StopWarningEffect();
    }

    /// <summary>
    /// Only dashFlag is cleared here. The remaining dash fields keep their values until the next
    /// dash sets them.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        dashFlag = false;
    }
}
