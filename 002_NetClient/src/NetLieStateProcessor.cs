/*
 * Handles the lying phase after a knock-down or knock-fly, including hits taken while lying.
 * EnterState, called by the knock processors, and DoHurtPresentation split the control time
 * between the lie-hurt clips, the lie itself and the stand-up, in proportion to their lengths.
 * DoAction plays LieHurt1, then LieHurt2, then Lie, counts f_lieDuration down, and when it runs
 * out hands the remaining control time to NetLie2Standprocessor. It also reads and resets the lie
 * duration kept on ActorAttackedDeal, which the other processors may override.
 */
using UnityEngine;

///Lie
public class NetLieStateProcessor : AttackedDealProcessorBase
{
    /// <summary>
    /// Seconds of control left; when it runs out a living actor is sent to idle.
    /// </summary>
    private float f_controlDuration;


    /// <summary>
    /// Seconds still to lie before standing up, taken as its share of the control time.
    /// </summary>
    private float f_lieDuration;
    private float f_horizontalMoveDuration;
    private float f_totalHorizotalMoveDuration;

    private Vector3 f_horizontalMoveDir = Vector3.zero;


    /// <summary>
    /// Animator speeds for the two lie-hurt clips; 1 unless a hurt entry or a hit sets them.
    /// </summary>
    private float f_LieHurt_1_speed = 1;
    private float f_LieHurt_2_speed = 1;

    public NetLieStateProcessor()
    {

    }

	public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
	{
        ActorCache.SetActorState(EActorBodyState.Lie, true);
    }

	public override void DoAction(AnimatorState _state)
	{
        ActorCache.AnimatorSpeed = 1; //动画速度

        f_controlDuration -= Time.deltaTime;
        // A dead actor is never sent to idle here, so it keeps lying.
        if (f_controlDuration <= 0.00001f && !ActorCache.IsDead)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
        }



        if (ActorCache.AnimatorStateInfo_BaseLayer.IsName(ActorCache.LieHurt1_StateName))
        {
            ActorCache.AnimatorSpeed = f_LieHurt_1_speed; //动画速度
            // When LieHurt1 has almost ended, LieHurt2 starts at its own speed.
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.99f)
            {
                ActorCache.AnimatorSpeed = f_LieHurt_2_speed; //动画速度
                ActorCache.Play(ActorCache.LieHurt2_StateName, Actor.LieHurtAction_2);
            }
        }
        //LieHurt_2
        if (ActorCache.AnimatorStateInfo_BaseLayer.IsName(ActorCache.LieHurt2_StateName))
        {
            ActorCache.AnimatorSpeed = f_LieHurt_2_speed; //动画速度
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.99f)
            {
                ActorCache.AnimatorSpeed = 1; //动画速度
                ActorCache.Play(ActorCache.Lie_StateName, Actor.LieAction);
            }
        }
        else
        {
            // This branch also runs during LieHurt1 and Lie, so the lie countdown includes the
            // first hurt clip. When it reaches about zero, a living actor (or one with no
            // ActorData) starts standing up with the remaining control time, and the rest of this
            // frame is skipped.
            if (f_lieDuration < 0.00001f)  //Lie_1
            {
                if (ActorCache.ActorData == null || !ActorCache.ActorData.IsDead())
                {
                    ActorCache.Play(ActorCache.StandUp_StateName, Actor.StandUpAction);
                    AttackedDealState stand = ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Lie2Stand);
                    if (stand != null)
                    {
                        var standProcessor = stand.processor as NetLie2Standprocessor;

                        if (standProcessor != null)
                        {
                            standProcessor.EnterState(f_controlDuration);
                        }
                        else
                        {
                            CatDebugger.LogError("processor is null");
                        }
                    }
                    else
                    {
                        CatDebugger.LogError("can not found state processor");
                    }
                    return;
                }
            }
            f_lieDuration -= Time.deltaTime;
        }

        // 计算击飞位移
        if (f_totalHorizotalMoveDuration < f_horizontalMoveDuration)
        {
            // Knock-back movement runs while the elapsed time is below its duration; a duration of
            // 0 means no movement.
            ProcessKnockBack(f_totalHorizotalMoveDuration, f_horizontalMoveDuration, f_horizontalMoveDir);
            f_totalHorizotalMoveDuration += Time.deltaTime;

        }
    }

	public override void DoExit(AnimatorState _enter, AnimatorState _exit)
	{
        // Restoring the default keeps a lieDuration override from one hit from carrying over to
        // the next knock-down.
        this.ActorAttackedDeal.LieDuration = GeneralDefine.Instance.DefaultLieDurtaion;
    }
    /// <summary>
    /// 普通进入状态
    /// </summary>
    /// <param name="_controlDuration"></param>
    /// <param name="_hurt"></param>
    public void EnterState(float _controlDuration, bool _hurt)
    {
        f_lieDuration = 0;
        f_horizontalMoveDuration = 0;
        f_totalHorizotalMoveDuration = 0;
        f_horizontalMoveDir = Vector3.zero;
        f_controlDuration = _controlDuration;
        f_LieHurt_1_speed = 1;
        f_LieHurt_2_speed = 1;

        // A dead actor with no control time goes to idle and stops here; a dead one with time left
        // carries on without the Lie clip being played first.
        if (!ActorCache.IsDead)
        {
            ActorCache.Play(ActorCache.Lie_StateName, Actor.LieAction);
        }
        else if (f_controlDuration < 0.00001f)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
            return;
        }


        // _hurt true is used after a knock-fly or a hit on a grounded knock-down and reads the lie
        // duration those hits may have set; the knock-down clip's natural end passes false.
        if (_hurt)
        {
            float lieTime = this.ActorAttackedDeal.LieDuration;
            float LieHurt_1 = ActorCache.AttackedAnimInfo.LieHurt_1; //Lie动作时长
            float LieHurt_2 = ActorCache.AttackedAnimInfo.LieHurt_2; //Lie动作时长
            float StandUp_20 = ActorCache.AttackedAnimInfo.StandUp_20; //起身动作时长;
            float TotalAniLen = lieTime + LieHurt_1 + LieHurt_2 + StandUp_20;

            float factor1 = lieTime / TotalAniLen;
            // Example: lie 1 s, LieHurt_1 0.3 s, LieHurt_2 0.3 s and stand-up 0.4 s total 2 s;
            // with 4 s of control f_lieDuration is 2 s and each hurt clip's speed is 0.5, so every
            // part gets the same share of time as of length.
            f_lieDuration = factor1 * _controlDuration;

            f_LieHurt_1_speed = LieHurt_1 / (LieHurt_1 / TotalAniLen * f_controlDuration);
            f_LieHurt_2_speed = LieHurt_2 / (LieHurt_2 / TotalAniLen * f_controlDuration);


            ActorCache.Play(ActorCache.LieHurt1_StateName, Actor.LieHurtAction_1);
        }
        else
        {
            float lieTime = GeneralDefine.Instance.DefaultLieDurtaion;
            float StandUp_20 = ActorCache.AttackedAnimInfo.StandUp_20; //起身动作时长;

            float TotalAniLen = lieTime + StandUp_20;
            float factor1 = lieTime / TotalAniLen;

            // Example: a default lie of 1 s and a 0.5 s stand-up give 1.5 s; with 3 s of control
            // the actor lies for 2 s.
            f_lieDuration = factor1 * _controlDuration;

            ActorCache.Play(ActorCache.Lie_StateName, Actor.LieAction);
        }
    }

	public override void DoHurtPresentation(AttackInfo _attackInfo)
	{
        // Hits on a dead actor are ignored, leaving its current lie untouched.
        if (ActorCache.IsDead)
        {
            return;
        }

        f_lieDuration = 0;
        f_horizontalMoveDuration = 0;
        f_totalHorizotalMoveDuration = 0;
        f_horizontalMoveDir = Vector3.zero;
        f_controlDuration = _attackInfo.ControlDuration;   // 攻击者给予的受控制时间
        f_LieHurt_1_speed = 1;
        f_LieHurt_2_speed = 1;


        // No control time means the hit just ends the reaction in idle, and it avoids dividing by
        // zero below.
        if (f_controlDuration < 0.00001f)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
            return;
        }

        // A positive lieDuration from the hit replaces the default for this split only; the shared
        // value on ActorAttackedDeal is not changed here.
        float lieTime = GeneralDefine.Instance.DefaultLieDurtaion;
        if (_attackInfo.hitData.lieDuration > 0.00001f)
        {
            lieTime = _attackInfo.hitData.lieDuration;
        }
		 
        float LieHurt_1 = ActorCache.AttackedAnimInfo.LieHurt_1; //Lie动作时长
        float LieHurt_2 = ActorCache.AttackedAnimInfo.LieHurt_2; //Lie动作时长
        float StandUp_20 = ActorCache.AttackedAnimInfo.StandUp_20; //起身动作时长;

        float TotalAniLen = lieTime + LieHurt_1 + LieHurt_2 + StandUp_20;
        float factor1 = lieTime / TotalAniLen;

        f_lieDuration = factor1 * f_controlDuration;

        f_LieHurt_1_speed = LieHurt_1 / (LieHurt_1 / TotalAniLen * f_controlDuration);
        f_LieHurt_2_speed = LieHurt_2 / (LieHurt_2 / TotalAniLen * f_controlDuration);

        ActorCache.AnimatorSpeed = f_LieHurt_1_speed;
        ActorCache.Play(ActorCache.LieHurt1_StateName, Actor.LieHurtAction_1);

        Vector3 myPosition = ActorCache.transform.position;
        Vector3 attackerPosition = _attackInfo.casterActor.transform.position;
        // Only KnockBack and KnockDown add movement; for other effects f_horizontalMoveDuration
        // stays 0 and DoAction does no knock-back.
        switch (_attackInfo.result.hitEffect)
        {
            case EHitEffect.KnockBack:

                f_horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;

                myPosition = new Vector3(ActorCache.transform.position.x, 0, ActorCache.transform.position.z);
                attackerPosition = new Vector3(_attackInfo.casterActor.transform.position.x, 0, _attackInfo.casterActor.transform.position.z);
                //固定打击方向
                if (_attackInfo.hitData.KnockBack_FixedDir)
                {
                    f_horizontalMoveDir = _attackInfo.casterActor.transform.forward;
                }
                else
                {
                    f_horizontalMoveDir = (myPosition - attackerPosition).normalized;
                }

                f_horizontalMoveDir.y = 0;
                ActorCache.FaceDirectionImmediately(-f_horizontalMoveDir);

                // The speed is divided by ActorMass, and the curve, when the actor has one, is
                // started over f_horizontalMoveDuration.
                knockBackVelocity = _attackInfo.hitData.KnockBackSpeed / ActorCache.ActorMass;

                if (ActorCache.KnockBackSpeedCurve != null)
                {
                    knockBackSpeedCurve.data = ActorCache.KnockBackSpeedCurve;
                    knockBackSpeedCurve.Start(true, f_horizontalMoveDuration);
                }
                break;
            case EHitEffect.KnockDown:
                // The movement lasts for the length of the current base-layer animator state, and
                // the direction always points away from the caster, ignoring KnockBack_FixedDir.
                f_horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;

                // These positions are not flattened, so y is cleared only after normalizing.
                f_horizontalMoveDir = (myPosition - attackerPosition).normalized;
                f_horizontalMoveDir.y = 0;
                ActorCache.FaceDirectionImmediately(-f_horizontalMoveDir);

                knockBackVelocity = _attackInfo.hitData.KnockDownSpeed / ActorCache.ActorMass;

                //点击速度变化曲线
                if (ActorCache.KnockDownSpeedCurve != null)
                {
                    knockBackSpeedCurve.data = ActorCache.KnockDownSpeedCurve;
                    knockBackSpeedCurve.Start(true, f_horizontalMoveDuration);
                }
                break;
        }
    }
}
