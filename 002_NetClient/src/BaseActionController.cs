/*
 * Runs an actor's queued action commands one at a time. On each frame, Update first runs the start
 * logic if it has not run yet. ExecuteCommands then peeks at the head command and passes it to the
 * handler registered for its type in commandDic, and the head is dequeued only when ExecuteCommand
 * returns true. When a handler returns true, an awaiting command is marked doing, and a command
 * flagged waitForFinish stays at the head until a handler marks it finished. PushCommand appends
 * commands, except that a Stop command clears the queue instead. Subclasses add or replace
 * handlers through AddCommandFunc.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseActionController : MonoBehaviour, IActionController
{
    protected Actor baseActionObj;

    /// <summary>
    /// First-in, first-out list of pending commands; only the head runs each frame.
    /// </summary>
    private Queue<ActionCmd> cmdQueue = new Queue<ActionCmd>();
    /// <summary>
    /// Maps a command type to its handler. ExecuteCommand treats a type with no entry as done, so
    /// it is dequeued at once.
    /// </summary>
    private Dictionary<ActionType, Func<ActionCmd, bool>> commandDic = new Dictionary<ActionType, Func<ActionCmd, bool>>();
    /// <summary>
    /// False until OnStart has run; Update calls OnStart itself if Start has not done so.
    /// </summary>
    private bool isStart = false;

    protected enum MOTIONLAYER
    {
        BASE = 0,
        UPPERBODY = 1
    }

    /// <summary>
    /// Overrides can call this first and then add or replace entries through AddCommandFunc.
    /// </summary>
    protected virtual void InitCommandDic()
    {
        commandDic.Clear();
        AddCommandFunc(ActionType.Stand, CMD_Stand);
        AddCommandFunc(ActionType.FaceTo, CMD_FaceTo);
        AddCommandFunc(ActionType.RunForward, CMD_Run);
        AddCommandFunc(ActionType.MoveDir, CMD_MoveDir);
        AddCommandFunc(ActionType.MoveTo, CMD_MoveTo);
    }

    protected void AddCommandFunc(ActionType _actionType, Func<ActionCmd, bool> _func)
    {
        // Registering a type again replaces its handler instead of throwing.
        if (commandDic.ContainsKey(_actionType))
        {
            commandDic[_actionType] = _func;
        }
        else
        {
            commandDic.Add(_actionType, _func);
        }
    }


    protected virtual void OnInit()
    {
        InitCommandDic();
    }

    /// <summary>
    /// Handlers are registered in Awake, so they exist before any Update executes commands.
    /// </summary>
    protected void Awake()
    {
        OnInit();
    }

    public bool IsStarted
    {
        get { return isStart; }
        set { isStart = value; }
    }

    protected virtual void OnStart()
    {
        if (baseActionObj == null)
        {
            // Falls back to the Actor on the same GameObject when no actor was assigned.
            baseActionObj = GetComponent<Actor>();
        }

        //清空队列里目前未完成的Action，转而执行优先的。
        ClearCommand();
        // The actor's preset commands are queued in order, and then its preset list is emptied so
        // they are queued only once.
        foreach (var action in baseActionObj.GetPresetActionCmdList())
        {
            PushCommand(action);
        }
        baseActionObj.ClearPresetActionCmdList();
        isStart = true;
    }

    protected void Start()
    {
        OnStart();
    }

    public virtual void Update()
    {
        if (!isStart)
        {
            OnStart();
        }
        ExecuteCommands();
    }

    void PrintActionCmd()
    {
        if (cmdQueue.Count > 0)
        {
            string debugMsg = @"ExecuteCommands framecount: {0} , ActionCmdQueue: ";
            for (int i = 0; i < cmdQueue.Count; i++)
            {
                ActionCmd actionCmd = cmdQueue.Peek();
                debugMsg = debugMsg + " cmd type: " + actionCmd.commandType.ToString()
                    + " cmd actionId:" + actionCmd.actionId.ToString() + " |  ";
            }
            CatDebugger.Log(debugMsg, Time.frameCount);
        }
    }

    protected void ExecuteCommands()
    {
        if (cmdQueue.Count > 0)
        {
            ActionCmd cmd = cmdQueue.Peek();

            // The Count check covers the case where the queue was emptied during the handler call,
            // so Dequeue never runs on an empty queue.
            if (ExecuteCommand(cmd) && cmdQueue.Count > 0)
            {
                cmdQueue.Dequeue();
            }
        }
    }

    public virtual void Reset()
    {
        ClearCommand();

        if (baseActionObj != null)
        {
            baseActionObj.Stand();
            baseActionObj.ResetMoveState();
        }
    }

    /// <summary>
    /// Only clears the queue; unlike Reset, it does not change the actor's stand or movement state.
    /// </summary>
    public virtual void Stop()
    {
        ClearCommand();
    }

    # region 动作执行

    /// <summary>
    /// 移动动作
    /// </summary>
    /// <returns><c>true</c>, if run was cmded, <c>false</c> otherwise.</returns>
    public bool CMD_Run(ActionCmd _cmd)
    {
        if (this.baseActionObj is Actor)
        {
            Actor baseActor = baseActionObj;
            // Running goes through the actor's move handler toward dest; without a move handler
            // the command counts as failed.
            ICatMoveHandler moveHandler = baseActor.GetMoveHandler();
            if (moveHandler != null)
            {
                moveHandler.Run(_cmd.dest);
                return true;
            }

            return false;
        }
        else
        {
            return baseActionObj.Run();
        }
    }

    public bool CMD_Stand(ActionCmd _cmd)
    {
        if (this.baseActionObj is Actor)
        {
            // Movement state is reset before the death check, so a dead actor's movement state is
            // still cleared.
            baseActionObj.ResetMoveState();
            Actor baseActor = baseActionObj;

            //避免死亡Actor的Action信息被重置。
            if (baseActor.ActorData != null && baseActor.ActorData.IsDead())
            {
                return false;
            }

            ICatMoveHandler moveHandler = baseActor.GetMoveHandler();
            if (moveHandler != null)
            {
                // With a move handler, standing means ending its move input; otherwise the actor's
                // own Stand result decides success.
                moveHandler.OnStopMoveInput();
                return true;
            }

            return baseActionObj.Stand();
        }
        else
        {
            return baseActionObj.Stand();
        }
    }

    public bool CMD_FaceTo(ActionCmd _cmd)
    {
        // Gradual turn: the first call, while status is await, starts the rotation toward dest.
        // Later calls, after the executor has set doing, poll IsRotationEnd and mark the command
        // finished. An immediate turn snaps to the direction and succeeds in one call.
        if (_cmd.waitForFinish)
        {
            if (_cmd.IsWaiting())
            {
                baseActionObj.FaceDirection(_cmd.dest);
            }
            else if (baseActionObj.IsRotationEnd())
            {
                _cmd.SetComplete();
            }
        }
        else
        {
            baseActionObj.FaceDirectionImmediately(_cmd.dest);
        }

        return true;
    }

    /// <summary>
    /// For MoveDir, dest arrives as a direction. On the first call it becomes a world point by
    /// adding the current position: a direction of (2,0,0) from (5,0,5) becomes (7,0,5). Later
    /// calls only check for arrival within 0.25 and then stand.
    /// </summary>
    public bool CMD_MoveDir(ActionCmd _cmd)
    {
        if (_cmd.IsWaiting())
        {
            baseActionObj.FaceDirection(_cmd.dest);
            // This changes the command itself, which is why the addition happens only while the
            // command is waiting.
            _cmd.dest += baseActionObj.transform.position;

            if (baseActionObj.IsArrivePosition(_cmd.dest, 0.25f))
            {
                _cmd.SetComplete();
                this.CMD_Stand(ActionCmd.Stand());
            }
            else
            {
                return this.CMD_Run(_cmd);
            }
        }
        else
        {
            if (baseActionObj.IsArrivePosition(_cmd.dest, 0.25f))
            {
                _cmd.SetComplete();
                this.CMD_Stand(ActionCmd.Stand());
            }
        }

        return true;
    }

    /// <summary>
    /// Once the actor is within args[0] of dest, the command completes and the actor stands.
    /// Otherwise the actor faces dest, and on the first call only it starts running and sets
    /// waitForFinish, so the executor keeps the command until arrival.
    /// </summary>
    public bool CMD_MoveToPos(ActionCmd _cmd)
    {
        if (baseActionObj.IsArrivePosition(_cmd.dest, _cmd.args[0]))
        {
            _cmd.SetComplete();
            this.CMD_Stand(ActionCmd.Stand());
        }
        else
        {
            baseActionObj.FaceDirection(_cmd.dest - baseActionObj.transform.position);

            if (_cmd.IsWaiting())
            {
                // using move to position command in move to target command's scope, wait for this move command finish.
                _cmd.waitForFinish = true;
                // Later calls only turn toward dest; Run is not issued again.
                return this.CMD_Run(_cmd);
            }
        }
        return true;
    }

    public bool CMD_MoveToTarget(ActionCmd _cmd)
    {
        // Arrival is measured against the target's current position on every call, so a moving
        // target keeps the command going.
        if (baseActionObj.IsArrivePosition(_cmd.target.position, _cmd.args[0]))
        {
            _cmd.SetComplete();
            this.CMD_Stand(ActionCmd.Stand());
        }
        else
        {
            baseActionObj.FaceDirection(_cmd.target.position - baseActionObj.transform.position);

            if (_cmd.IsWaiting())
            {
                //using move to position command in move to target command's scope, wait for this move command finish.
                _cmd.waitForFinish = true;
                // The first call passes a new MoveTo-position command, aimed at the target's
                // current position, to CMD_MoveToPos. That call sets waitForFinish only on the new
                // object; this command is held in the queue by the flag set just above.
                return this.CMD_MoveToPos(ActionCmd.MoveTo(_cmd.target.position, 0.0f));
            }
            else
            {
                // On later calls only DestPos is updated, so the actor keeps following the target.
                baseActionObj.DestPos = _cmd.target.position;
            }
        }

        return true;
    }

    public bool CMD_MoveTo(ActionCmd _cmd)
    {
        // A non-null target selects target following; otherwise dest is treated as a fixed
        // position.
        if (_cmd.target != null)
        {
            return this.CMD_MoveToTarget(_cmd);
        }
        else
        {
            return this.CMD_MoveToPos(_cmd);
        }
    }

    public bool CMD_FlyTo(ActionCmd _cmd)
    {
        CatDebugger.LogWarning("CMD_FlyTo 未实现!");
        return false;
    }
    #endregion

    #region interface

    /// <summary>
    /// Returns whether the command may leave the queue. For example, a MoveTo whose handler returns
    /// true on its first call moves from await to doing, and because the handler set waitForFinish
    /// the result is false until a handler marks it finished. When a handler returns false the
    /// result is giveUpWhenFailed, which defaults to true, so a failed command is usually dropped.
    /// </summary>
    public bool ExecuteCommand(ActionCmd _cmd)
    {
        bool result = true;

        if (commandDic.ContainsKey(_cmd.commandType))
        {
            if (commandDic[_cmd.commandType](_cmd))
            {
                if (_cmd.IsWaiting())
                {
                    _cmd.SetInDoing();
                }

                if (_cmd.waitForFinish)
                {
                    result = _cmd.IsComplete();
                }
            }
            else
            {
                result = _cmd.giveUpWhenFailed;
            }
        }

        return result;
    }

    public bool CheckIsHaveCommand(ActionType _type)
    {
        // Scans the whole queue, including the head command that is currently executing.
        foreach (ActionCmd action in cmdQueue)
        {
            if (action.commandType == _type)
            {
                return true;
            }
        }

        return false;
    }

    public bool PushCommand(ActionCmd _cmd)
    {
        if (_cmd.commandType == ActionType.Stop)
        {
            Stop();
        }
        else
        {
            // RunForward and MoveDir commands are discarded, while still returning true, whenever
            // an Attack or Roll is anywhere in the queue.
            if(_cmd.commandType == ActionType.RunForward || _cmd.commandType == ActionType.MoveDir)
            {
               foreach(ActionCmd cmd in cmdQueue)
               {
                     if (cmd.commandType == ActionType.Attack || cmd.commandType == ActionType.Roll)
                    {
                        return true;
                    }       
               }
            }

            cmdQueue.Enqueue(_cmd);
        }

        return true;
    }


    /// <summary>
    /// Removes every queued entry that is this same instance by rebuilding the queue without it;
    /// the other commands keep their order.
    /// </summary>
    public void CancelCommand(ActionCmd _cmd)
    {
        ActionCmd[] commandList = cmdQueue.ToArray();
        for (int i = 0; i < commandList.Length; i++)
        {
            if (commandList[i] == _cmd)
            {
                commandList[i] = null;
            }
        }

        cmdQueue.Clear();

        for (int i = 0; i < commandList.Length; i++)
        {
            if (commandList[i] != null)
            {
                cmdQueue.Enqueue(commandList[i]);
            }
        } 
    }
    

    public void ClearCommand()
    {
        cmdQueue.Clear();
    }

    #endregion interface
}
