/*
 * Runs the knocked-into-the-air reaction on the network client. A hit stores the control time, can
 * override the lie duration kept on ActorAttackedDeal, sets the flight speed and a flattened
 * direction, and scales the fly clip so it fills its share of the control time. Each frame
 * DoAction counts the control time down, hands the actor to the NetLieStateProcessor with _hurt
 * true when the fly clip finishes, and calls ProcessKnockFly. If control runs out first, a dead
 * actor still goes to lie and a living one to idle.
 */
using UnityEngine;

///AttackedAttackedDealState of Knock Fly
public class NetKnockFlyStateProcessor : AttackedDealProcessorBase
{
    /// <summary>
    /// Remaining control time in seconds, counted down in DoAction; it is also the time handed on
    /// to the lie processor.
    /// </summary>
    private float f_controlDuration;


    /// <summary>
    /// Animator speed for the fly clip, applied only while that clip is playing.
    /// </summary>
    private float f_AttackedFly_22_speed = 1;

    public NetKnockFlyStateProcessor()
    {

    }

	public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
	{
        ActorCache.SetActorState(EActorBodyState.KnockFly, true);
    }

	public override void DoAction(AnimatorState _state)
	{
        f_controlDuration -= Time.deltaTime;
        if (f_controlDuration <= 0.00001f)
        {
            // A dead actor must end up lying, so it is sent to the lie state without the hurt
            // clips instead of to idle.
            if (ActorCache.IsDead)
            {
                AttackedDealState lie = ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Lie);
                if (lie != null)
                {
                    var lieProcessor = lie.processor as NetLieStateProcessor;

                    if (lieProcessor != null)
                    {
                        lieProcessor.EnterState(f_controlDuration, false);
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

            }
            else
            {
                ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
            }
        }

        // Matched by state name, so the speed and the handoff apply only while the fly clip itself
        // plays.
        if (ActorCache.AnimatorStateInfo_BaseLayer.IsName(ActorCache.AttackedFly_StateName))
        {
            ActorCache.AnimatorSpeed = f_AttackedFly_22_speed;//动画速度
            //如果Knockdown的部分播放结束，进入lie状态或者起身
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.99f)
            {
                AttackedDealState lie = ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Lie);
                if (lie != null)
                {
                    var lieProcessor = lie.processor as NetLieStateProcessor;

                    if (lieProcessor != null)
                    {
                        // _hurt true makes the lie processor play its lie-hurt clips and read the
                        // lie duration this hit may have set.
                        lieProcessor.EnterState(f_controlDuration, true);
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
            } 
        }

        ProcessKnockFly();
	}

	public override void DoExit(AnimatorState _enter, AnimatorState _exit)
	{
        // Resetting here means a later hit starts from the default speed and no leftover control
        // time.
        f_controlDuration = 0;

        f_AttackedFly_22_speed = 1;
    }

	public override void DoHurtPresentation(AttackInfo _attackInfo)
	{
        f_controlDuration = _attackInfo.ControlDuration;   // 攻击者给予的受控制时间

        // Only a positive lieDuration overrides the shared value; it stays set until
        // NetLieStateProcessor's DoExit restores the default.
        if (_attackInfo.hitData.lieDuration > 0.00001f)
        {
            this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
        }

        //如果被击时角色身在地面，则不会播放KnockFly动画
        if (IsActiveState && ActorCache.IsGround())
        {
            // A grounded actor already in this state only reacts once the current clip has almost
            // finished; earlier hits just refresh the control time.
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.99f)
            {
                AttackedDealState lie = ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Lie);
                if (lie != null)
                {
                    var lieProcessor = lie.processor as NetLieStateProcessor;

                    if (lieProcessor != null)
                    {
                        lieProcessor.EnterState(f_controlDuration, true);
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
            }
        }
        else
        {
			// Dividing by ActorMass makes heavier actors fly slower; for example speed 12 on mass
			// 3 gives 4.
			knockFlyVelocity = _attackInfo.hitData.KnockFlySpeed / ActorCache.ActorMass;

			//固定打击方向
			if (_attackInfo.hitData.KnockBack_FixedDir) 
			{
				konckFlyDir = _attackInfo.casterActor.transform.forward;
			} 
			else 
			{
				konckFlyDir = (ActorCache.Position - _attackInfo.casterActor.Position).normalized;
			}
			
			// Zeroing y keeps the flight push horizontal, and facing the reverse turns the actor
			// toward the attacker.
			konckFlyDir.y = 0;
            ActorCache.FaceDirectionImmediately(-konckFlyDir);
			
			if (ActorCache.KnockFlySpeedCurve != null)
			{
				knockFlySpeedCurve.data = ActorCache.KnockFlySpeedCurve;
				knockFlySpeedCurve.Start(true, 1);
			}
			
			// 动作
			float AttackedFly_22 = ActorCache.AttackedAnimInfo.AttackedFly_22; //被击飞动作时长
			float lieTime = this.ActorAttackedDeal.LieDuration;
			float Lie_30 = ActorCache.AttackedAnimInfo.Lie_30; //躺下动作时长
			
			float TotalAniLen = AttackedFly_22 + lieTime + Lie_30;
			// As with the other clips, the speed reduces to TotalAniLen / f_controlDuration.
			// Example: fly 0.6 s, lie 1 s and Lie_30 0.4 s total 2 s; with 4 s of control the
			// speed is 0.5 and the fly clip plays for 1.2 s.
			f_AttackedFly_22_speed = AttackedFly_22 / (AttackedFly_22 / TotalAniLen * f_controlDuration);

            ActorCache.AnimatorSpeed = f_AttackedFly_22_speed;
			ActorCache.Play(ActorCache.AttackedFly_StateName, Actor.AttackedFlyAction);
        }
    }
}
