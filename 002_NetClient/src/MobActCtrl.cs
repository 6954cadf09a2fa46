/*
 * Delays a mob's skill behind a range warning. The first CastSkill call loads the skill data, and
 * if no skip rule applies it keeps returning true while it plays warning effects and adds up frame
 * time. Once the wait has elapsed it stops the effects and performs the attack. Update can abandon
 * a pending warning, resetting the same fields that the completion path resets.
 */
using UnityEngine;

public class MobActCtrl :  ActorActionCtrl {

    /// <summary>
    /// True from the first deferred CastSkill call until the attack or a cancel; while it is set,
    /// the skill data is not reloaded and the skip checks are not repeated.
    /// </summary>
    bool warnningWait = false;
    float waittingTime;
    float waittingDuration = 2.0f;

    RefSkill m_RefSkill;


    private EffectCtrl startWarnningEffect;//预警特效,特效等级最低1级。
    private string warnningEffect;//预警特效,特效等级最低1级。
    private EffectCtrl warnningEffectGo;
    public MobActCtrl()
        : base() {
    }

    public override bool CastSkill(ActionCmd _cmd) {

        if (!warnningWait) {
            
            if(m_RefSkill == null) {
                m_RefSkill= RefSkill.GetRefData(_cmd.actionId);
                // A SkillRangeShowDuration of 1500 becomes a 1.5 second wait; m_RefSkill stays
                // cached until the warning ends or is skipped.
                waittingDuration = m_RefSkill.SkillRangeShowDuration * 0.001f;
            }

            if( m_RefSkill.skillRangeShowType == 0
                   || waittingDuration <= 0 
                   || Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online
                   || string.IsNullOrEmpty(m_RefSkill.effectOnShowRange))
            {
                m_RefSkill = null;
                waittingDuration = 0;
                return base.CastSkill(_cmd);
            }
        }

        warnningWait = true;
        // The timer grows by Time.deltaTime on each call, so the wait matches waittingDuration
        // when the command is processed once per frame.
        _cmd.waitForFinish = true;


        waittingTime += Time.deltaTime;
        // 预警开始的特效
        if( startWarnningEffect == null && !string.IsNullOrEmpty ( m_RefSkill.effectOnShowRange))
        {
            startWarnningEffect = Singleton<SFXPlay>.Instance.Play( this.gameObject, m_RefSkill.effectOnShowRange, actor.transform.localScale.x );
        }

        // 预警时间的特效
        if (warnningEffectGo == null && _cmd.actionId != 0) {

            // Skill info and facing are set only once per warning, because warnningEffectGo stays
            // non-null until the wait ends.
            SetSkillInfo (m_RefSkill.Id, _cmd.target, _cmd.dest);
            
            Attack_FaceDirection(_cmd.dest - actor.Position);
			warnningEffectGo = actor.SFXEventHelperCache.ProcessSkillRange(actor.ActorData, m_RefSkill);
        }

        

        if (waittingTime > waittingDuration) {
            if (warnningEffectGo) {
				Singleton<SFXPlay>.Instance.StopSfx(warnningEffectGo);
                warnningEffectGo = null;
            }

            if (startWarnningEffect) {
                Singleton<SFXPlay>.Instance.StopSfx (startWarnningEffect);
                startWarnningEffect = null;
            }

            _cmd.SetComplete ();
            waittingTime = 0;

			ClearCommand ();
            warnningWait = false;
            m_RefSkill = null;
            return actor.Attack(_cmd.actionId);
        } 
        return true;

    }
    

    public override void Update() {
        base.Update();

        // A pending warning is cancelled when the actor is missing, dead or can no longer cast, for
        // example while under a control effect.
        if( warnningWait )
        {
            if(actor == null || actor.ActorData == null || actor.ActorData.IsDead() || !actor.UnderControlMgr.CanCastSkill)
            {
                if (warnningEffectGo) {
                    Singleton<SFXPlay>.Instance.StopSfx (warnningEffectGo);
                    warnningEffectGo = null;
                }
                if (startWarnningEffect) {
                    Singleton<SFXPlay>.Instance.StopSfx (startWarnningEffect);
                    startWarnningEffect = null;
                }
                waittingTime = 0;
                ClearCommand();
                warnningWait = false;
                m_RefSkill = null;
            }
        }

    }
}
