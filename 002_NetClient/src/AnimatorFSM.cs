/*
 * Drives an actor's body state from its Animator. Every state is linked both ways to every other
 * state, and each link is guarded by the check of the state it leads to; most checks read a tag on
 * the base layer's current animator state. Init, run from Awake, finds the Actor and
 * ActorAttackedDeal on the same object and builds the default states once, and Update ticks the
 * machine every frame. Hurt-type states pair an AttackedDealState with a processor that shares the
 * actor, the attacked-deal component and its own state. Clear and OnDestroy tear the states down
 * and stop the machine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色状态的有限状态机
/// 需求: 每个角色需要播放不同的动画
/// 里面有动画相关的各种状态
/// 1) 正常 Normal
/// 会主动判断, 假设角色不是攻击状态和受击状态的话, 那么就是正常状态.
/// 2) 移动 Move
/// 通过 移动方式主动实现.
/// 3) 受击 Hurt
/// 4) 目眩 Vertigo
/// 通过类似 受击 方式主动实现
/// 5) 死亡 Dead
/// </summary>
public class AnimatorFSM : FSMBase
{
    /// <summary>
    /// 角色
    /// </summary>
    private Actor actorCache;
    private ActorAttackedDeal attackDeal;
    /// <summary>
    /// Guards Init so the states are built at most once, even if Init runs again.
    /// </summary>
    private bool fsmInited = false;

    /// <summary>
    /// 状态列表
    /// </summary>
    private List<AnimatorState> stateList = new List<AnimatorState>();

    public AnimatorFSM()
    {
    }

    /// <summary>
    /// Links the new state both ways with each existing state, so n states end with n*(n-1)
    /// transitions; the twelve default states give 132. The warning is checked before the add, so
    /// it first fires when the 102nd state is added.
    /// </summary>
    public void AddState(AnimatorState _newAnimatorState)
    {
        if (stateList.Count > 100)
        {
            CatDebugger.LogWarning("{0} 的状态个数超过100个, 请检查是否合理!!!!!", name);
        }
        for (int i = 0; i < stateList.Count; i++)
        {
            AnimatorState state = stateList[i];
            state.to(_newAnimatorState).when(_newAnimatorState.OnCheck);
            _newAnimatorState.to(state).when(state.OnCheck);
        }

        stateList.Add(_newAnimatorState);
    }

    /// <summary>
    /// Builds one hurt-type state. A new processor of type T gets the actor and the attacked-deal
    /// component, and once the state exists it gets a reference back to the state that owns it. The
    /// state joins attackDeal's list only when that component exists, but it always joins the
    /// machine.
    /// </summary>
    private void CreateAttackedDealState<T>(EActorBodyState _state, Func<bool> _onCheck) where T : AttackedDealProcessorBase, new()
    {
        T newProcessor = new T();
        newProcessor.ActorAttackedDeal = attackDeal;
        newProcessor.ActorCache = actorCache;

        AttackedDealState state = new AttackedDealState(newProcessor, _state, stateMachine, _onCheck);
        newProcessor.AtkDealState = state;

        if (attackDeal != null)
        {
            if (attackDeal.attackedDealStateList.Count > 100)
            {
                CatDebugger.LogWarning("{0} 的受击状态个数超过100个, 请检查是否合理!!!!!", name);
            }

            attackDeal.attackedDealStateList.Add(state);
        }

        AddState(state);
    }

    private void CreateNormalState(Func<bool> _onCheck)
    {
        AnimatorState normalState = new NormalState(EActorBodyState.Normal, actorCache, stateMachine, toNormal);
        stateMachine.initState = normalState;    // Normal 状态为 默认状态

        AddState(normalState);
    }

    private void CreateMoveState(Func<bool> _onCheck)
    {
        AnimatorState moveState = new MoveState(EActorBodyState.Move, actorCache, stateMachine, toMove);

        AddState(moveState);
    }

    private void CreateShowState(Func<bool> _onCheck)
    {
        ShowState showState = new ShowState(EActorBodyState.Show, actorCache, stateMachine, ToShow);

        AddState(showState);
    }

    /// <summary>
    /// 初始化默认状态
    /// </summary>
    private void InitDefaultState()
    {
        // 建立默认状态
        CreateNormalState(toNormal);                          // 正常状态
        CreateShowState(toShow);                              // 出生状态

        // 受击相关的状态
        CreateAttackedDealState<KnockHurtStateProcessor>(EActorBodyState.Staggered, toHurt);  // 受击
        CreateAttackedDealState<KnockBackStateProcessor>(EActorBodyState.KnockBack, toKnockBack);  // 击退
        CreateAttackedDealState<KnockDownStateProcessor>(EActorBodyState.KnockDown, toKnockDown);  // 击倒
        CreateAttackedDealState<DeadStateProcessor>(EActorBodyState.Dead, toDead);              // 死亡状态
        CreateAttackedDealState<KnockFlyStateProcessor>(EActorBodyState.KnockFly, toKnockFly);  // 击飞
        CreateAttackedDealState<KnockJuggleStateProcessor>(EActorBodyState.Juggled, toJuggle); // 击飞后的再触碰
        CreateAttackedDealState<LieStateProcessor>(EActorBodyState.Lie, toLie);  // 躺下
        CreateAttackedDealState<Lie2Standprocessor>(EActorBodyState.Lie2Stand, toStand);  // 起立
        CreateAttackedDealState<BlackHoleStateProcessor>(EActorBodyState.BlackHole, toBlackHole); // 黑洞大招
        CreateAttackedDealState<VertigoStateProcessor>(EActorBodyState.Vertigo, toVertigo); // 目眩
    }

    private bool ToShow()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.ShowTag);
    }

    /// <summary>
    /// Each of these checks is true while the base layer's current animator state carries the
    /// matching tag.
    /// </summary>
    private bool toHurt()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.HurtTag);
    }

    private bool toKnockBack()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.KnockBackTag);
    }


    private bool toKnockDown()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.KnockDownTag);
    }

    private bool toDead()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.DeadTag);
    }
    private bool toKnockFly()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.KnockFlyTag);
    }
    private bool toJuggle()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.KnockJuggleTag);
    }
    private bool toStand()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.Lie2StandTag);
    }
    private bool toLie()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.LieTag);
    }
    private bool toBlackHole()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.BlackHoleTag);
    }

    /// <summary>
    /// 转换到Normal
    /// 条件: 处于 Actor.IdleTag 且不在转换动画中
    /// OR
    /// 动画正常, 攻击完成, 不是出生和组合状态, 且角色未死亡
    /// </summary>
    private bool toNormal()
    {
        // 目标死亡后，就不再切换
        if (actorCache.ActorData == null || actorCache.ActorData.IsDead())
        {
            return false;
        }

        // The Idle tag only counts once layer 0 is no longer blending into it. Otherwise the
        // broader test below decides, and that test also excludes the Show and Combined
        // animations.
        if (actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.IdleTag) && !actorCache.Animator.IsInTransition(0))
        {
            return true;
        }
        if (actorCache.IsAnimatorNormal
            && actorCache.IsAttackComplete
            && !actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.ShowTag)
            && !actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.CombinedTag)
            && actorCache.ActorData != null && !actorCache.ActorData.IsDead())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Matches the base layer state by name rather than by tag, unlike the other checks.
    /// </summary>
    private bool toVertigo()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsName(Actor.VertigoStateName);
    }

    private bool toShow()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.ShowTag);
    }

    private bool toMove()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.MoveTag);
    }

    public override void Init()
    {
        // Components are looked up on every call, but states are built only on the first call that
        // finds an Actor. With no Actor the machine stays empty, and a later Init can still build
        // it.
        actorCache = transform.GetComponent<Actor>();
        attackDeal = transform.GetComponent<ActorAttackedDeal>();
        if (!fsmInited && actorCache != null)
        {
            InitDefaultState();
            fsmInited = true;
        }
    }

    private void Awake()
    {
        Init();
    }

    private void Update()
    {
        Tick();
    }

    public void Clear()
    {
        // Each state's nested current states are cleared before the list is emptied and the
        // machine stopped. fsmInited stays true afterwards, so Init will not rebuild the states.
        for (int i = 0; i < stateList.Count; i++)
        {
            stateList[i].ClearCurrentStatesRecursively();
        }
        stateList.Clear();
        StopFSM();
    }

    private void OnDestroy()
    {
        // References are dropped before Clear, which only works on the state list and the machine.
        actorCache = null;
        attackDeal = null;
        Clear();
    }
}
