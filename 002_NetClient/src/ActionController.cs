/*
 * Represents one queued actor action as a command object, and runs the actor's command queue each
 * frame. ActionCmd holds the action type, a destination or direction, an optional target
 * transform, a float argument array, some flags, and a status that moves from await to doing to
 * finish. The static factories fill these fields for each action type. ActionController takes its
 * actor from the base class on start. On each Update it clears every queued command when there is
 * no actor or when the actor's data reports death; otherwise the base class executes the head of
 * the queue.
 */
using UnityEngine;
using System;

public class ActionCmd
{
    /// <summary>
    /// Numeric parameters that depend on the command type. The movement factories put a distance in
    /// slot 0 and a speed in slot 1, and some tracking factories add a third value.
    /// </summary>
    public float[] args = null;
    public int actionId = 0;
    public Vector3 dest;
    public Transform target = null;
    public ActionType commandType;
    /// <summary>
    /// When true, the executor keeps this command at the head of the queue until its status reaches
    /// finish, instead of dropping it after one successful handler call.
    /// </summary>
    public bool waitForFinish = false;
    /// <summary>
    /// Used only when a handler returns false. True lets the command be dequeued anyway; false
    /// keeps it at the head, so it is tried again next frame.
    /// </summary>
    public bool giveUpWhenFailed = true;
    public string animationName;
    
    /// <summary>
    /// Starts at await. The executor sets doing after the first successful handler call, and
    /// handlers set finish.
    /// </summary>
    protected ActionStatus status = ActionStatus.@await;

    /// <summary>
    /// Copies every field, including status. args is an array reference, so the copy and the source
    /// share the same float array.
    /// </summary>
    public ActionCmd(ActionCmd _cmd)
    {
        commandType = _cmd.commandType;
        args = _cmd.args;
        actionId = _cmd.actionId;
        dest = _cmd.dest;
        target = _cmd.target;
        waitForFinish = _cmd.waitForFinish;
        giveUpWhenFailed = _cmd.giveUpWhenFailed;
        status = _cmd.status;
        animationName = _cmd.animationName;
    }

    /// <summary>
    /// Used by the parameterless factories: dest is zero, args is null and animationName stays
    /// null.
    /// </summary>
    public ActionCmd(ActionType _commandType)
    {
        commandType = _commandType;
        dest = Vector3.zero;
        args = null;
        actionId = 0;
        target = null;
        waitForFinish = false;
        giveUpWhenFailed = true;
        status = ActionStatus.@await;
    }

    /// <summary>
    /// Note the parameter order: giveUpWhenFailed comes before waitForFinish, which is why FaceTo
    /// passes true and then the inverted immediate flag.
    /// </summary>
    public ActionCmd(ActionType _commandType, Vector3 _dest, Transform _target = null,
        float[] _args = null, int _actionId = 0, bool _giveUpWhenFailed = true, bool _waitForFinish = false)
    {
        commandType = _commandType;
        dest = _dest;
        args = _args;
        actionId = _actionId;
        target = _target;
        waitForFinish = _waitForFinish;
        giveUpWhenFailed = _giveUpWhenFailed;
        status = ActionStatus.@await;
    }

    public ActionCmd(ActionType _commandType, string _animationName)
    {
        commandType = _commandType;
        dest = Vector3.zero;
        args = null;
        actionId = 0;
        target = null;
        waitForFinish = false;
        giveUpWhenFailed = true;
        status = ActionStatus.@await;
        animationName = _animationName;
    }

    //--------------------------------------------------------
    // in-order command
    public static ActionCmd RunForward()
    {
        return new ActionCmd(ActionType.RunForward);
    }

    public static ActionCmd MoveDir(Vector3 _dest, float _speed = 0.0f)
    {
        // Slot 0 is a fixed distance of 0.25 and slot 1 is the requested speed, which may be 0.
        float[] args = { 0.25f, _speed };
        return new ActionCmd(ActionType.MoveDir, _dest, null, args);
    }

    public static ActionCmd MoveTo(Vector3 _dest, float _speed = 0.0f)
    {
        float[] args = { 0.25f, _speed };
        return new ActionCmd(ActionType.MoveTo, _dest, null, args);
    }

    /// <summary>
    /// Target variant: dest stays zero, and the MoveTo handler takes its target branch because
    /// target is non-null. _distance becomes the arrival radius in args[0].
    /// </summary>
    public static ActionCmd MoveTo(Transform _target, float _distance = 0.25f, float _speed = 0.0f)
    {
        float[] args = { _distance, _speed };
        return new ActionCmd(ActionType.MoveTo, Vector3.zero, _target, args);
    }

    public static ActionCmd TrackingTarget(Transform _target, float _distance)
    {
        float[] args = { _distance, 0.0f };
        return new ActionCmd(ActionType.Tracking, Vector3.zero, _target, args);
    }

    public static ActionCmd TrackingPosition(Vector3 _dest)
    {
        // Both slots are zero, so no tracking distance or speed is given.
        float[] args = { 0, 0 };
        return new ActionCmd(ActionType.Tracking, _dest, null, args);
    }

    public static ActionCmd FarmFrom(Vector3 _dest, float _distance, float _maxdistance)
    {
        float[] args = { _distance, _maxdistance, 3 };
        return new ActionCmd(ActionType.Farfrom, _dest, null, args);
    }

    public static ActionCmd TrackingPositionStand(Vector3 _dest, float _distance)
    {
        float[] args = { _distance, 0, 4 };
        return new ActionCmd(ActionType.TrackingStand, _dest, null, args);
    }

    public static ActionCmd FaceTo(Vector3 _direction, bool _immidiately = false)
    {
        // waitForFinish is the inverse of _immidiately. A gradual turn keeps the command queued
        // until the rotation ends; an immediate turn completes in one handler call.
        return new ActionCmd(ActionType.FaceTo, _direction, null, null, 0, true, !_immidiately);
    }

    public static ActionCmd Attack(Vector3 _dest, int _actionId = 0)
    {
        // Sets giveUpWhenFailed to true, leaves args null and carries the action id.
        return new ActionCmd(ActionType.Attack, _dest, null, null, _actionId, true);
    }

    public static ActionCmd Attack(Actor _target = null, int _actionId = 0)
    {
        // The target is the transform of the given actor's GameObject, and dest is zero.
        return new ActionCmd(ActionType.Attack, Vector3.zero, _target.gameObject.transform, null, _actionId, true);
    }
    public static ActionCmd GainSkill(Actor _target = null, int _actionId = 0)
    {
        return new ActionCmd(ActionType.GainSkill, Vector3.zero, _target.gameObject.transform, null, _actionId, true);
    }
    public static ActionCmd Stand()
    {
        return new ActionCmd(ActionType.Stand);
    }

    public static ActionCmd Roll(Vector3 _dest, float _speed = 0.0f)
    {
        float[] args = { 0.25f, _speed };
        return new ActionCmd(ActionType.Roll, _dest, null, args);
    }

    public static ActionCmd Show()
    {
        return new ActionCmd(ActionType.Show);
    }

    public static ActionCmd Victory()
    {
        return new ActionCmd(ActionType.Victory);
    }
    
    /// <summary>
    /// 闪现技能指令
    /// </summary>
    /// <param name="_dest"> 目标.</param>
    /// <param name="_id"> 动作ID.</param>
    public static ActionCmd FlashSkill(Vector3 _dest, int _id)
    {
        return new ActionCmd(ActionType.FlashSkill, _dest, null, null, _id, true);
    }

    /// <summary>
    /// 实现攻击移动
    /// </summary>
    /// <param name="_dest">Dest.</param>
    /// <param name="_actionId"> 动作ID.</param>
    public static ActionCmd AuToAttack(Vector3 _dest, int _actionId = 0)
    {
        return new ActionCmd(ActionType.AuToAttack, _dest, null, null, _actionId, true);
    }

    public static ActionCmd Stop()
    {
        return new ActionCmd(ActionType.Stop);
    }

    public static ActionCmd Play(string _animationName)
    {
        // Uses the animation constructor, so only commandType and animationName carry values.
        return new ActionCmd(ActionType.Play, _animationName);
    }

    //--------------------------------------------------------

    public ActionCmd Copy()
    {
        // Returns a separate command object with the same status, which still shares the args
        // array with this one.
        return new ActionCmd(this);
    }

    public bool IsWaiting()
    {
        return status == ActionStatus.@await;
    }

    public bool IsDoing()
    {
        return status == ActionStatus.doing;
    }

    public void SetInDoing()
    {
        status = ActionStatus.doing;
    }

    public bool IsComplete()
    {
        return status == ActionStatus.finish;
    }

    public void SetComplete()
    {
        status = ActionStatus.finish;
    }

    public override string ToString()
    {
        // args is printed with the array's default ToString, so the values inside it are not
        // listed.
        return string.Format("cmd = {0}, status = {1}, actionId = {2}, args = {3}, target = {4}, dest = {5}, waitForFinish = {6}, giveUpWhenFailed = {7}",
            commandType.ToString(),
            status.ToString(),
            actionId.ToString(),
            args == null ? "null" : args.ToString(),
            target == null ? "null" : target.ToString(),
            dest.ToString(),
            waitForFinish.ToString(),
            giveUpWhenFailed.ToString()
            );
    }
}

/// <summary>
/// Adds a death check in front of the base class's per-frame command execution.
/// </summary>
public class ActionController : BaseActionController
{
    protected Actor actor;

    protected override void OnStart()
    {
        base.OnStart();
        // Caches the actor that base.OnStart resolved (possibly through GetComponent), so this
        // must run after the base call.
        actor = baseActionObj;
	}

	protected override void InitCommandDic()
	{
		base.InitCommandDic();
	}

    public override void Update()
    {
        // A missing actor or a dead one clears the queue on every frame instead of executing it;
        // actor data being null on its own does not stop execution.
        if (actor == null || (actor.ActorData != null && actor.ActorData.IsDead()))
        {
            Stop();
        }
        else
        {
            base.Update();
        }
    }
}
