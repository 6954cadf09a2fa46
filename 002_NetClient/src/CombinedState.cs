/*
 * Animator state whose entry turns on the actor's AI control outside online play if it is off,
 * then queues a stop command; its exit only logs. Every input hook returns false and does nothing
 * else, and the skill and recording hooks are empty.
 */
using System;
using UnityEngine;

public class CombinedState : AnimatorState, ICatGameInputHandler, INormalAttackHandler, ISkillHandler, IRageSkillHandler, ITeamSkillHandler, ISpecialSkillHandler, ISkillInputHandler, IAnimationEventHandler
{
    public CombinedState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {

    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        base.Enter(_exit, _enter);

        // In online play AI is never switched on here. Elsewhere it is enabled only when it is
        // currently disabled.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online && !actorCache.AI.enabled)
        {
            actorCache.EnableAIControl(true);
        }

        // The stop command is queued after base.Enter has already set the body state.
        actorCache.PushAct(ActionCmd.Stop());
        CatDebugger.Log("进入螃蟹的炮塔状态");
    }


    protected override void Action(fsm.State _state)
    {
        base.Action(_state);
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        base.Exit(_exit, _enter);
        CatDebugger.Log("退出螃蟹的炮塔状态");
    }

    public void OnSkillStart(float _skillId)
    {
    }

    public void OnSkillEvent(HitData _data)
    {
    }

    public void OnSkillEnd()
    {
    }

    public void StartRecordingPlay()
    {
    }

    public void EndRecordingPlay()
    {
    }


    public bool OnNormalAttackInput()
    {
        return false;
    }

    public bool OnSkillInput(int _index)
    {
        return false;
    }

    public bool OnRageSkillInput(int _index)
    {
        return false;
    }

    public bool OnTeamSkillInput()
    {
        return false;
    }

    public bool OnSpecialSkillInput()
    {
        return false;
    }

}
