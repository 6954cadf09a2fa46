/*
 * Base for animator-driven states. It ties an actor and a body-state value to an fsm.State, and it
 * routes the state's enter, action and exit hooks to virtual methods that subclasses override.
 * AnimatorFSM links these states with to() and attaches each target's OnCheck as the guard.
 */
using System;
using UnityEngine;

/// <summary>
/// 动画基础状态
/// 有一个Actor 做上下文操作
/// </summary>
public class AnimatorState : fsm.State
{
    protected Actor actorCache;

    /// <summary>
    /// 此状态对应的BodyState 
    /// </summary>
    protected EActorBodyState bodyState;

    /// <summary>
    /// 条件校验方法
    /// </summary>
    protected Func<bool> onCheck;

    private bool syncGroundHeight = true;

    /// <summary>
    /// The state takes the enum value's name, so EActorBodyState.Move becomes "Move". A null actor
    /// is only logged; construction continues, and Enter would then throw on actorCache.
    /// </summary>
    public AnimatorState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState.ToString(), _parent)
    {
        if (_actor == null)
        {
            CatDebugger.LogError("Actor 为空");
        }

        actorCache = _actor;

        bodyState = _bodyState;
        onEnter = Enter;
        onAction = Action;
        onExit = Exit;
        onCheck = _onCheck;
    }

    public EActorBodyState BodyState { get { return bodyState; } }
    /// <summary>
    /// 转换条件判断
    /// </summary>
    public Func<bool> OnCheck { get { return onCheck; } }

    ~AnimatorState()
    {
        actorCache = null;
    }

    /// <summary>
    /// 进入状态处理
    /// </summary>
    /// <param name="_exit">退出FSM</param>
    /// <param name="_enter">进入FSM</param>
    protected virtual void Enter(fsm.State _exit, fsm.State _enter)
    {
        // Every entry pushes this state's body state to the actor and turns ground-height syncing
        // back on. A subclass that switches syncing off must therefore do so again on each entry.
        actorCache.SetActorState(bodyState);
        SyncGroundHeight = true;
    }

    /// <summary>
    /// 状态逻辑执行
    /// </summary>
    protected virtual void Action(fsm.State _state)
    {
    }

    /// <summary>
    /// 退出状态
    /// </summary>
    protected virtual void Exit(fsm.State _exit, fsm.State _enter)
    {
    }

    /// <summary>
    /// FSM 扩展
    /// </summary>
    public AnimatorStateTransition to(AnimatorState _targetState)
    {
        // Adds the transition to this state's list and returns it, so the caller can attach a
        // guard with when().
        AnimatorStateTransition transition;
        transition = new AnimatorStateTransition()
        {
            source = this,
            target = _targetState
        };
        transitionList.Add(transition);
        return transition;
    }

    public bool SyncGroundHeight
    {
        get
        {
            return syncGroundHeight;
        }
        protected set
        {
            syncGroundHeight = value;
        }
    }
}
