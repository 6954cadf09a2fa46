/*
 * Plays the stand-up after lying, stretched over the control time left, then returns the actor to
 * idle.
 */
using UnityEngine;

///Lie to stand up
public class NetLie2Standprocessor : AttackedDealProcessorBase
{
    private float f_controlDuration;


    private float f_standUpSpeed = 1;

    public NetLie2Standprocessor()
    {

    }

	public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
	{
        // EnterState must set f_controlDuration first; the speed StandUp_20 / f_controlDuration
        // makes the clip last exactly that long, so 0.8 s of clip in 0.4 s gives speed 2. With no
        // time left, the speed and the state flag are left unchanged.
        float StandUp_20 = ActorCache.AttackedAnimInfo.StandUp_20; //起身动作时长

        if (f_controlDuration < 0.00001f)
        {
            return;
        }


        f_standUpSpeed = StandUp_20 / f_controlDuration;
        ActorCache.AnimatorSpeed = f_standUpSpeed;
        ActorCache.SetActorState(EActorBodyState.Lie2Stand, true);
    }

	public override void DoAction(AnimatorState _state)
	{
        ActorCache.AnimatorSpeed = f_standUpSpeed;
        f_controlDuration -= Time.deltaTime;
        if (f_controlDuration <= 0)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
        }
    }

	public override void DoExit(AnimatorState _enter, AnimatorState _exit)
	{
    }

    /// <summary>
    /// 进入起身状态
    /// </summary>
    /// <param name="_controlDuration"></param>
    public void EnterState(float _controlDuration)
	{
        f_controlDuration = _controlDuration;
        ActorCache.Play(ActorCache.StandUp_StateName, Actor.StandUpAction);
    }
}
