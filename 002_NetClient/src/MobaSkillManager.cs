/*
 * Tracks the main hero's multi-step skill as a small state machine, driven by broadcast messages
 * and a time-polled update. CastMobaSkill buffers the requested skill and issues the cast. When
 * the captain's cast message arrives, the buffered skill becomes current and the enter and
 * start-cast events fire. Completing a step either ends the skill or, after a delay, opens a
 * connect window; UpdateCall exits the skill if that window runs out. Interrupts, special, team
 * and captain-switch messages, or the captain leaving the Normal state, end the current skill at
 * once.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MobaSkillManager : Singleton<MobaSkillManager>
{
    /// <summary>
    /// Seconds from a step's completion to the opening of its connect window; read from
    /// skillSliderDelayTime.
    /// </summary>
    private float delayConnectTime;

    /// <summary>
    /// Length of the connect window in seconds, added to Time.time when the window opens; read from
    /// ComboSkillConnectionTime.
    /// </summary>
    private float connectTime;

    /// <summary>
    /// Exit delay passed to listeners when the last step completes; read from ComboSkillDelayTime.
    /// </summary>
    private float delayExitTime;

    /// <summary>
    /// Time.time after which CheckDelayConnect opens the window; meaningful only while
    /// delayConnectCheck is set.
    /// </summary>
    private float startConnectTime;

    /// <summary>
    /// Time.time after which CheckDuringConnect closes the window and exits the skill; meaningful
    /// only while duringConnectCheck is set.
    /// </summary>
    private float endConnectTime;

    private bool delayConnectCheck;

    private bool duringConnectCheck;

    public bool IsCastingMobaSkill;

    private MobaSkillManager.EnterMobaSkillHandler enterMobaSkillHandler;

    private MobaSkillManager.ExitMobaSkillHandler exitMobaSkillHandler;

    private MobaSkillManager.CastMobaSkillHandler startCastMobaSkillHandler;

    private MobaSkillManager.CastMobaSkillHandler castMobaSkillCompleteHandler;

    private MobaSkillManager.ConnectHandler startConnectHandler;

    private MobaSkillManager.ConnectHandler endConnectHandler;

    /// <summary>
    /// Skill whose steps are in progress, or null when none is; cleared only by
    /// OnAfterExitMobaSkill and UnInit.
    /// </summary>
    private ActorMobaSkillInfo currentMobaSkillInfo;

    /// <summary>
    /// Set by CastMobaSkill before the cast message returns, then read to decide whether the
    /// captain's cast starts a skill or switches to another one; only UnInit clears it.
    /// </summary>
    private ActorMobaSkillInfo bufferedMobaSkillInfo;

    public event MobaSkillManager.EnterMobaSkillHandler EnterMobaSkillEvent
    {
        // Synchronized add and remove lock this instance, so concurrent subscriptions cannot lose
        // each other's delegates.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.enterMobaSkillHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.enterMobaSkillHandler -= value;
        }
    }

    public event MobaSkillManager.ExitMobaSkillHandler ExitMobaSkillEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.exitMobaSkillHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.exitMobaSkillHandler -= value;
        }
    }

    public event MobaSkillManager.CastMobaSkillHandler StartCastMobaSkill
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.startCastMobaSkillHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.startCastMobaSkillHandler -= value;
        }
    }

    public event MobaSkillManager.CastMobaSkillHandler CastMobaSkillComplete
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.castMobaSkillCompleteHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.castMobaSkillCompleteHandler -= value;
        }
    }

    public event MobaSkillManager.ConnectHandler StartConnectEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.startConnectHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.startConnectHandler -= value;
        }
    }

    public event MobaSkillManager.ConnectHandler EndConnectEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.endConnectHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.endConnectHandler -= value;
        }
    }

    /// <summary>
    /// Resolved on every access, so all checks compare against whoever is the main hero at that
    /// moment.
    /// </summary>
    private Actor CaptainActor
    {
        get
        {
            return Singleton<PlayerMgr>.Instance.GetMainHero();
        }
    }

    private ActorMobaSkillInfo curMobaSkillInfo
    {
        get
        {
            return this.currentMobaSkillInfo;
        }
        set
        {
            this.currentMobaSkillInfo = value;
        }
    }

    private ActorMobaSkillInfo bufMobaSkillInfo
    {
        get
        {
            return this.bufferedMobaSkillInfo;
        }
        set
        {
            this.bufferedMobaSkillInfo = value;
        }
    }

    /// <summary>
    /// Must run before casting. It hooks six broadcast messages, loads three timing settings
    /// (passing 0 as the fallback argument), and subscribes this manager's own handlers to its
    /// events, so state flags change through the same events that outside listeners receive.
    /// </summary>
    public void Init()
    {
        this.IsCastingMobaSkill = false;
        MsgSender.RegisterMsg(SendType.ActorCastSkill, new BroadcastCallBack(this.OnActorCastSkill));
        MsgSender.RegisterMsg(SendType.ActorCastSpecialSkill, new BroadcastCallBack(this.OnActorCastOffsettingSkill));
        MsgSender.RegisterMsg(SendType.ActorCastSkillComplete, new BroadcastCallBack(this.OnActorCastSkillComplete));
        MsgSender.RegisterMsg(SendType.AppointCaptain, new BroadcastCallBack(this.OnSwitchCaptain));
        MsgSender.RegisterMsg(SendType.ActorCastTeamSkill, new BroadcastCallBack(this.OnActorCastTeamSkill));
        MsgSender.RegisterMsg(SendType.ActorSkillInterruptted, new BroadcastCallBack(this.OnActorSkillInterruptted));
        this.connectTime = RefGeneral.GetFloatValue("ComboSkillConnectionTime", 0f);
        this.delayExitTime = RefGeneral.GetFloatValue("ComboSkillDelayTime", 0f);
        this.delayConnectTime = RefGeneral.GetFloatValue("skillSliderDelayTime", 0f);
        // These subscriptions also guarantee exitMobaSkillHandler is non-null, so every exit path
        // below reaches OnAfterExitMobaSkill.
        Singleton<MobaSkillManager>.Instance.enterMobaSkillHandler += new MobaSkillManager.EnterMobaSkillHandler(this.OnEnterMobaSKill);
        Singleton<MobaSkillManager>.Instance.exitMobaSkillHandler += new MobaSkillManager.ExitMobaSkillHandler(this.OnExitMobaSkill);
        Singleton<MobaSkillManager>.Instance.startCastMobaSkillHandler += new MobaSkillManager.CastMobaSkillHandler(this.OnStartCastMobaSkill);
        Singleton<MobaSkillManager>.Instance.castMobaSkillCompleteHandler += new MobaSkillManager.CastMobaSkillHandler(this.OnCastMobaSkillComplete);
        Singleton<MobaSkillManager>.Instance.startConnectHandler += new MobaSkillManager.ConnectHandler(this.OnStartConnect);
        Singleton<MobaSkillManager>.Instance.endConnectHandler += new MobaSkillManager.ConnectHandler(this.OnEndConnect);
    }

    /// <summary>
    /// Unregisters using newly built delegates; this works because delegates for the same method on
    /// the same target compare equal.
    /// </summary>
    public void UnInit()
    {
        MsgSender.UnregisterMsg(SendType.ActorCastSkill, new BroadcastCallBack(this.OnActorCastSkill));
        MsgSender.UnregisterMsg(SendType.ActorCastSpecialSkill, new BroadcastCallBack(this.OnActorCastOffsettingSkill));
        MsgSender.UnregisterMsg(SendType.ActorCastSkillComplete, new BroadcastCallBack(this.OnActorCastSkillComplete));
        MsgSender.UnregisterMsg(SendType.AppointCaptain, new BroadcastCallBack(this.OnSwitchCaptain));
        MsgSender.UnregisterMsg(SendType.ActorCastTeamSkill, new BroadcastCallBack(this.OnActorCastTeamSkill));
        MsgSender.UnregisterMsg(SendType.ActorSkillInterruptted, new BroadcastCallBack(this.OnActorSkillInterruptted));
        Singleton<MobaSkillManager>.Instance.enterMobaSkillHandler -= new MobaSkillManager.EnterMobaSkillHandler(this.OnEnterMobaSKill);
        Singleton<MobaSkillManager>.Instance.exitMobaSkillHandler -= new MobaSkillManager.ExitMobaSkillHandler(this.OnExitMobaSkill);
        Singleton<MobaSkillManager>.Instance.startCastMobaSkillHandler -= new MobaSkillManager.CastMobaSkillHandler(this.OnStartCastMobaSkill);
        Singleton<MobaSkillManager>.Instance.castMobaSkillCompleteHandler -= new MobaSkillManager.CastMobaSkillHandler(this.OnCastMobaSkillComplete);
        Singleton<MobaSkillManager>.Instance.startConnectHandler -= new MobaSkillManager.ConnectHandler(this.OnStartConnect);
        Singleton<MobaSkillManager>.Instance.endConnectHandler -= new MobaSkillManager.ConnectHandler(this.OnEndConnect);
        this.curMobaSkillInfo = null;
        this.bufMobaSkillInfo = null;
    }

    /// <summary>
    /// Returns false, before buffering anything, when the captain rejects the skill or no step can
    /// be requested. When online, it stops the captain and sends the step to the server. When
    /// offline, it queues the action locally and repeats the cast on each split that has a
    /// controller.
    /// </summary>
    public bool CastMobaSkill(int _mobaSkillId)
    {
        ActorMobaSkillInfo mobaSkillInfo = this.CaptainActor.ActorData.SkillMgr.GetMobaSkillInfo(_mobaSkillId);
        if (!this.CaptainActor.CheckMobaSkill(mobaSkillInfo))
        {
            return false;
        }
        ActorSkillInfo actorSkillInfo = mobaSkillInfo.RequestCastSkill();
        if (actorSkillInfo == null)
        {
            return false;
        }
        this.bufMobaSkillInfo = mobaSkillInfo;
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            this.CaptainActor.PushAct(ActionCmd.Stop());
            Singleton<NetBattleMgr>.Instance.CastAttack((ushort)this.CaptainActor.InstId, (uint)actorSkillInfo.SkillId);
        }
        else
        {
            this.CaptainActor.PushAct(ActionCmd.Stop());
            if (this.CaptainActor.TargetActor != null)
            {
                // A target with the same FighterType receives the skill as a GainSkill action; any
                // other target is attacked with it.
                if (this.CaptainActor.ActorData.FighterType == this.CaptainActor.TargetActor.ActorData.FighterType)
                {
                    this.CaptainActor.PushAct(ActionCmd.GainSkill(this.CaptainActor.TargetActor, actorSkillInfo.SkillId));
                }
                else
                {
                    this.CaptainActor.PushAct(ActionCmd.Attack(this.CaptainActor.TargetActor, actorSkillInfo.SkillId));
                }
            }
            else
            {
                // With no target, the attack aims at Position + Direction.
                this.CaptainActor.PushAct(ActionCmd.Attack(this.CaptainActor.Position + this.CaptainActor.Direction, actorSkillInfo.SkillId));
            }
            this.CaptainActor.RefreshAct();
            for (int i = 0; i < this.CaptainActor.Splits.Count; i++)
            {
                BodySplitController splitController = this.CaptainActor.Splits[i].SplitController;
                if (splitController != null)
                {
                    splitController.CastMobaSkill(_mobaSkillId);
                }
            }
        }
        this.CaptainActor.PatternType = actorSkillInfo.Refdata.Pattern;
        return true;
    }

    public float GetCaptainerMobaSkillResdueCD(int _mobaSkillId)
    {
        ActorMobaSkillInfo mobaSkillInfo = this.CaptainActor.ActorData.SkillMgr.GetMobaSkillInfo(_mobaSkillId);
        return mobaSkillInfo.GetResidueCD(Time.time);
    }

    public float GetCaptainerMobaSkillCD(int _mobaSkillId)
    {
        ActorMobaSkillInfo mobaSkillInfo = this.CaptainActor.ActorData.SkillMgr.GetMobaSkillInfo(_mobaSkillId);
        return mobaSkillInfo.MobaSkillCDms;
    }

    private void OnEnterMobaSKill(ActorMobaSkillInfo _info)
    {
        this.IsCastingMobaSkill = true;
    }

    /// <summary>
    /// Reads curMobaSkillInfo, not _info, so each exit path raises this event before
    /// OnAfterExitMobaSkill nulls the field. It stops both timers and starts the cooldown at
    /// Time.time.
    /// </summary>
    private void OnExitMobaSkill(ActorMobaSkillInfo _info, float _exitDelay)
    {
        this.IsCastingMobaSkill = false;
        this.delayConnectCheck = false;
        this.duringConnectCheck = false;
        this.curMobaSkillInfo.SetMobaSkillCD(Time.time);
    }

    public void OnStartCastMobaSkill(ActorMobaSkillInfo _info, int _index)
    {
        this.IsCastingMobaSkill = true;
        this.delayConnectCheck = false;
        this.duringConnectCheck = false;
    }

    /// <summary>
    /// Schedules the connect window; for example, completing at Time.time 10 with a 0.2 delay sets
    /// startConnectTime to 10.2, and UpdateCall opens the window on its first call after that.
    /// </summary>
    public void OnCastMobaSkillComplete(ActorMobaSkillInfo _info, int index)
    {
        this.IsCastingMobaSkill = false;
        this.startConnectTime = Time.time + this.delayConnectTime;
        this.delayConnectCheck = true;
    }

    /// <summary>
    /// The deadline runs from the current time, not from _connectTime; for example, opening at
    /// 10.25 with a 1.5 connection time gives endConnectTime 11.75.
    /// </summary>
    private void OnStartConnect(int _index, float _connectTime)
    {
        this.endConnectTime = Time.time + this.connectTime;
        this.duringConnectCheck = true;
    }

    private void OnEndConnect(int _index, float _connectTime)
    {
        this.duringConnectCheck = false;
    }

    /// <summary>
    /// The skill id is at index 0 and the actor at index 1. Skills outside the actor's moba skill
    /// list are ignored. Casts by other actors, or made while nothing is buffered, only start that
    /// skill's cooldown.
    /// </summary>
    private void OnActorCastSkill(params object[] _objs)
    {
        int skillId = (int)_objs[0];
        Actor actor = (Actor)_objs[1];
        if (!actor.ActorData.Refdata.mobaSkillIds.Contains(skillId))
        {
            return;
        }
        if (this.bufMobaSkillInfo == null || actor != this.CaptainActor)
        {
            ActorMobaSkillInfo mobaSkillInfo = actor.ActorData.SkillMgr.GetMobaSkillInfo(skillId);
            if (mobaSkillInfo != null)
            {
                mobaSkillInfo.SetMobaSkillCD(Time.time);
                return;
            }
            CatDebugger.Log(string.Format("can not found ActorMobaSkillInfo skillId {0}", skillId));
            return;
        }
        else
        {
            // First cast of a skill: the buffered skill becomes current and the enter event fires.
            if (this.curMobaSkillInfo == null)
            {
                this.curMobaSkillInfo = this.bufMobaSkillInfo;
                if (this.enterMobaSkillHandler != null)
                {
                    this.enterMobaSkillHandler(this.curMobaSkillInfo);
                }
            }
            else if (this.curMobaSkillInfo != this.bufMobaSkillInfo)
            {
                // Reached when a different skill replaces the current one: its window is closed,
                // it is exited (which starts its cooldown), and then the buffered skill is
                // entered.
                if (this.endConnectHandler != null && this.duringConnectCheck)
                {
                    int mobaSkillIndex = this.curMobaSkillInfo.GetMobaSkillIndex();
                    this.endConnectHandler(mobaSkillIndex, 0f);
                }
                if (this.exitMobaSkillHandler != null)
                {
                    this.exitMobaSkillHandler(this.curMobaSkillInfo, 0f);
                    this.OnAfterExitMobaSkill();
                }
                this.curMobaSkillInfo = this.bufMobaSkillInfo;
                if (this.enterMobaSkillHandler != null)
                {
                    this.enterMobaSkillHandler(this.curMobaSkillInfo);
                }
            }
            // Casting the next step inside the window closes it. After a switch, the exit has
            // already cleared duringConnectCheck, so the end event does not fire twice.
            if (this.endConnectHandler != null && this.duringConnectCheck)
            {
                int mobaSkillIndex = this.curMobaSkillInfo.GetMobaSkillIndex();
                this.endConnectHandler(mobaSkillIndex, 0f);
            }
            if (this.startCastMobaSkillHandler != null)
            {
                // OnStartCastMobaSkill clears both timers here, so a pending delay cannot open a
                // window in the middle of a step.
                this.startCastMobaSkillHandler(this.curMobaSkillInfo, this.curMobaSkillInfo.GetSkillIndex(skillId));
            }
            return;
        }
    }

    /// <summary>
    /// Only steps of the current skill count. The last step exits with the configured delay; an
    /// earlier step raises the completion event that schedules the window.
    /// </summary>
    private void OnActorCastSkillComplete(params object[] _objs)
    {
        int skillId = (int)_objs[0];
        if (this.curMobaSkillInfo == null || !this.curMobaSkillInfo.CheckContainSkill(skillId))
        {
            return;
        }
        if (this.curMobaSkillInfo.IsLastSkill(skillId))
        {
            if (this.exitMobaSkillHandler != null)
            {
                this.exitMobaSkillHandler(this.curMobaSkillInfo, this.delayExitTime);
                this.OnAfterExitMobaSkill();
            }
        }
        else if (this.castMobaSkillCompleteHandler != null)
        {
            this.castMobaSkillCompleteHandler(this.curMobaSkillInfo, this.curMobaSkillInfo.GetSkillIndex(skillId));
        }
    }

    /// <summary>
    /// Uses only the actor at index 1, and closes the window without checking duringConnectCheck
    /// before exiting immediately.
    /// </summary>
    private void OnActorSkillInterruptted(params object[] _objs)
    {
        Actor actor = (Actor)_objs[1];
        if (this.curMobaSkillInfo == null || actor != this.CaptainActor)
        {
            return;
        }
        if (this.endConnectHandler != null)
        {
            int mobaSkillIndex = this.curMobaSkillInfo.GetMobaSkillIndex();
            this.endConnectHandler(mobaSkillIndex, 0f);
        }
        if (this.exitMobaSkillHandler != null)
        {
            this.exitMobaSkillHandler(this.curMobaSkillInfo, 0f);
            this.OnAfterExitMobaSkill();
        }
    }

    /// <summary>
    /// Handled the same way as an interruption of the captain's skill.
    /// </summary>
    private void OnActorCastOffsettingSkill(params object[] _objs)
    {
        Actor actor = (Actor)_objs[1];
        if (this.curMobaSkillInfo == null || actor != this.CaptainActor)
        {
            return;
        }
        if (this.endConnectHandler != null)
        {
            int mobaSkillIndex = this.curMobaSkillInfo.GetMobaSkillIndex();
            this.endConnectHandler(mobaSkillIndex, 0f);
        }
        if (this.exitMobaSkillHandler != null)
        {
            this.exitMobaSkillHandler(this.curMobaSkillInfo, 0f);
            this.OnAfterExitMobaSkill();
        }
    }

    /// <summary>
    /// Unlike the two handlers above, this does not check who cast, so any team skill message ends
    /// the current skill.
    /// </summary>
    private void OnActorCastTeamSkill(params object[] _objs)
    {
        if (this.curMobaSkillInfo == null)
        {
            return;
        }
        if (this.endConnectHandler != null)
        {
            int mobaSkillIndex = this.curMobaSkillInfo.GetMobaSkillIndex();
            this.endConnectHandler(mobaSkillIndex, 0f);
        }
        if (this.exitMobaSkillHandler != null)
        {
            this.exitMobaSkillHandler(this.curMobaSkillInfo, 0f);
            this.OnAfterExitMobaSkill();
        }
    }

    private void OnSwitchCaptain(params object[] _objs)
    {
        if (this.endConnectHandler != null && this.duringConnectCheck)
        {
            int mobaSkillIndex = this.curMobaSkillInfo.GetMobaSkillIndex();
            this.endConnectHandler(mobaSkillIndex, 0f);
        }
        if (this.exitMobaSkillHandler != null && this.curMobaSkillInfo != null)
        {
            this.exitMobaSkillHandler(this.curMobaSkillInfo, 0f);
            this.OnAfterExitMobaSkill();
        }
    }

    /// <summary>
    /// Called only after the exit listeners have run, so they can still read the current skill.
    /// </summary>
    private void OnAfterExitMobaSkill()
    {
        this.curMobaSkillInfo = null;
    }

    /// <summary>
    /// The timers compare against Time.time, so _delta is not read; the captain-state check runs on
    /// every call.
    /// </summary>
    private void UpdateCall(float _delta)
    {
        if (this.delayConnectCheck)
        {
            this.CheckDelayConnect(Time.time);
        }
        if (this.duringConnectCheck)
        {
            this.CheckDuringConnect(Time.time);
        }
        this.CheckCaptainerState();
    }

    /// <summary>
    /// Fires once: the flag is cleared first, and the event, through OnStartConnect, then sets the
    /// deadline and turns on the in-window check.
    /// </summary>
    private void CheckDelayConnect(float _now)
    {
        if (_now > this.startConnectTime)
        {
            this.delayConnectCheck = false;
            if (this.startConnectHandler != null)
            {
                int mobaSkillIndex = this.curMobaSkillInfo.GetMobaSkillIndex();
                this.startConnectHandler(mobaSkillIndex, this.connectTime);
            }
        }
    }

    /// <summary>
    /// The window ran out with no next step, so the window is closed and the skill exits with no
    /// delay, which also stops both timers.
    /// </summary>
    private void CheckDuringConnect(float _now)
    {
        if (_now > this.endConnectTime)
        {
            if (this.endConnectHandler != null)
            {
                int mobaSkillIndex = this.curMobaSkillInfo.GetMobaSkillIndex();
                this.endConnectHandler(mobaSkillIndex, 0f);
            }
            if (this.exitMobaSkillHandler != null)
            {
                this.exitMobaSkillHandler(this.curMobaSkillInfo, 0f);
                this.OnAfterExitMobaSkill();
            }
        }
    }

    /// <summary>
    /// Exits the current skill as soon as the captain's body state is anything other than Normal.
    /// </summary>
    private void CheckCaptainerState()
    {
        if (this.curMobaSkillInfo != null && this.CaptainActor.ActorState != EActorBodyState.Normal && this.exitMobaSkillHandler != null)
        {
            this.exitMobaSkillHandler(this.curMobaSkillInfo, 0f);
            this.OnAfterExitMobaSkill();
        }
    }

    /// <summary>
    /// ConnectHandler receives the skill's index from GetMobaSkillIndex and a window length, which
    /// is 0 when the window is being closed.
    /// </summary>
    public delegate void CastMobaSkillHandler(ActorMobaSkillInfo _info, int _index);
    public delegate void ConnectHandler(int _index, float _connectTime);
    public delegate void EnterMobaSkillHandler(ActorMobaSkillInfo _info);
    public delegate void ExitMobaSkillHandler(ActorMobaSkillInfo _info, float _exitDelay);
}
