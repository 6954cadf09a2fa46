/*
 * Plays the hurt-stagger reaction: a hit scales the hurt clip to the control time, DoAction
 * freezes the clip briefly as a hit pause before letting it finish, and the actor returns to idle
 * when the control time runs out.
 */
using UnityEngine;

///AttackedAttackedDealState of Hurt
public class NetKnockHurtStateProcessor : AttackedDealProcessorBase
{
    private float f_controlDuration;
    private float f_staggerDuration;
    private float f_totalDuration;



    private float f_Hurt_2_speed = 1;


    public NetKnockHurtStateProcessor()
    {

    }

	public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
	{
        ActorCache.SetActorState(EActorBodyState.Staggered, true);
    }

	public override void DoAction(AnimatorState _state)
	{
        ActorCache.AnimatorSpeed = f_Hurt_2_speed; //动画速度
        f_controlDuration -= Time.deltaTime;
        if (f_controlDuration <= 0.00001f)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
        }

        //仿照网易 hit制造帧停顿效果
        ActorCache.AnimatorSpeed = 1;

        // After 10% of the clip, the animator is held at speed 0 until f_totalDuration has counted
        // up to f_staggerDuration; a 0.2 s stagger at 0.02 s frames freezes about 10 frames.
        if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime >= 0.1f && f_totalDuration < f_staggerDuration)
        {
            ActorCache.AnimatorSpeed = 0;
            f_totalDuration += Time.deltaTime;
        }
	}

	public override void DoExit(AnimatorState _enter, AnimatorState _Exit)
	{
		// 结束收尾
        ActorCache.AnimatorSpeed = 1;
        f_controlDuration = 0;
        f_staggerDuration = 0;
        f_totalDuration = 0;

        f_Hurt_2_speed = 1;
    }

	public override void DoHurtPresentation(AttackInfo _attackInfo)
	{
        //清除上一次设置的变量
        ActorCache.AnimatorSpeed = 1;
        f_controlDuration = 0;
        f_staggerDuration = 0;
        f_totalDuration = 0;


        ActorCache.SetHitDir(_attackInfo.hitDir);

        f_controlDuration = _attackInfo.ControlDuration;   // 攻击者给予的受控制时间
        f_staggerDuration = _attackInfo.hitData.StaggeredDuration;

        
        float Hurt_2 = ActorCache.AttackedAnimInfo.Hurt_2; //被击播动作时长
        float TotalAniLen = Hurt_2 + f_staggerDuration;
        // Example: Hurt_2 0.5 s plus a 0.3 s stagger gives 0.8 s; with 1.6 s of control the speed
        // is 0.5.
        f_Hurt_2_speed = Hurt_2 / (Hurt_2 / TotalAniLen * f_controlDuration);
        ActorCache.AnimatorSpeed = f_Hurt_2_speed;
        ActorCache.Play(ActorCache.Hurt_StateName, ActionObj.HurtState);
	}
}
