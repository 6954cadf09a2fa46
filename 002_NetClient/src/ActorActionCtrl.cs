/*
 * Routes each action command type to a handler that makes the actor attack, cast skills, roll,
 * track, retreat or play animations. InitCommandDic registers the handlers. Most handlers check
 * that the actor has the needed skill or tracking handler and return false if it does not. Attack
 * commands first fill in the command's target and destination from the actor's current target,
 * then either advance the normal-attack combo or cast a skill. Combo progress is kept in
 * nextSkillId and curComboActionId, and the combo chain is built lazily from the actor's
 * normalAttack list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorActionCtrl : ActionController
{
    /// <summary>
    /// Action id of the skill last started by DoComboAttack. ComboAttack compares it with the
    /// successor's action id to decide whether a new combo step may start.
    /// </summary>
    private int curComboActionId = 0;
    /// <summary>
    /// Skill id of the combo step last started. ComboAttack rejects a request whose successor
    /// equals this id.
    /// </summary>
    private int     nextSkillId;
    //连击节点

    protected Dictionary<int, int> comboAttackSequenceDict;

    /// <summary>
    /// Static, so every instance shares it. OnDestroy on any instance sets it to null, and the next
    /// OnStart creates a new one before loading its data.
    /// </summary>
    protected static exTimebasedCurve AssaultSpeedCurve = new exTimebasedCurve();

    protected override void OnStart()
    {
        base.OnStart();
        if (AssaultSpeedCurve == null)
        {
            AssaultSpeedCurve = new exTimebasedCurve();
        }
        // The "as" cast leaves data null if the asset is missing or has a different type.
        AssaultSpeedCurve.data = Resources.Load("Curves/AssaultSpeedCurve", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
    }

    void OnDestroy()
    {
        if (AssaultSpeedCurve != null)
        {
            AssaultSpeedCurve.data = null;
            AssaultSpeedCurve = null;
        }
    }

    protected override void InitCommandDic()
    {
        base.InitCommandDic();

        //命令列表

        AddCommandFunc(ActionType.GainSkill,    CMD_GainSkill);    //技能
        AddCommandFunc(ActionType.Attack,       CMD_Attack);       //攻击
        AddCommandFunc(ActionType.Roll,         CMD_Roll);         //冲锋
        AddCommandFunc(ActionType.Show,         CMD_Show);         //登场
        AddCommandFunc(ActionType.Victory,      CMD_Victory);      //胜利
        AddCommandFunc(ActionType.Play,         Cmd_Play);         //动作
        AddCommandFunc(ActionType.Tracking,     CMD_Tracking);     //追踪
        AddCommandFunc(ActionType.Farfrom,      CMD_Farfrom);      //远离
        AddCommandFunc(ActionType.FlashSkill,   CMD_FlashSkill);   //瞬发技能
        AddCommandFunc(ActionType.AuToAttack,   CMD_AuToAttack);   //用于抵挡ai 执行a b 技能
        AddCommandFunc(ActionType.TrackingStand, CMD_TrackingStand);//追踪完成后停驻
    }

    /// <summary>
    /// Attacks with the command's action id directly and skips the target resolution and combo
    /// logic of CMD_Attack.
    /// </summary>
    public bool CMD_AuToAttack(ActionCmd _cmd)
    {
        ISkillInputHandler skillHandler = actor.GetSkillHandler(_cmd.actionId);

        if (skillHandler == null)
        {
            return false;
        }

        return actor.Attack(_cmd.actionId);
    }

    /// <summary>
    /// Reached only through CMD_Tracking when _cmd.target is set. args[0] is passed to the tracker
    /// with the target actor. Returns false if the target has no Actor component or the actor has
    /// no tracking handler.
    /// </summary>
    public bool CMD_TrackingActor(ActionCmd _cmd)
    {
        Actor targetActor = _cmd.target.GetComponent<Actor>();

        if (targetActor != null)
        {
            ICatAITracking aiTracking = actor.GetTrackingHandler();

            if (aiTracking!=null)
	        {
	           return aiTracking.TrackingTargetActor(targetActor,_cmd.args[0]);
	        }
        }
        return false;
    }

    public bool CMD_FlashSkill(ActionCmd _cmd)
    {
        ISkillInputHandler skillHandler = actor.GetSkillHandler(_cmd.actionId);

        if (skillHandler == null)
        {
            return false;
        }
        // Turns instantly with FaceDirectionImmediately rather than through the overridable
        // Attack_FaceDirection.
        actor.FaceDirectionImmediately(_cmd.dest - actor.Position);

        return actor.Attack(_cmd.actionId);
    }

    public bool CMD_TrackingPosition(ActionCmd _cmd)
    {
        ICatAITracking aiTracking = actor.GetTrackingHandler();

        if (aiTracking != null)
        {
            return aiTracking.TrackingTargetPosition(_cmd.dest);
        }
        return false;
    }

    public bool CMD_Tracking(ActionCmd _cmd)
    {
        if (_cmd.target == null)
        {
            return CMD_TrackingPosition(_cmd);
        }
        else
        {
            return CMD_TrackingActor(_cmd);
        }
    }

    /// <summary>
    /// Called on each update until the command is completed. args[0] is the arrival radius and
    /// args[2] is the remaining time in seconds. It always returns true; completion is signalled
    /// only through SetComplete. For example, args[2] = 1.5 at 60 fps times out after about 90
    /// calls.
    /// </summary>
    public bool CMD_TrackingStand(ActionCmd _cmd)
    {
        ICatAITracking aiTracking = actor.GetTrackingHandler();
        ICatMoveHandler moveHandler = actor.GetMoveHandler();

        // The countdown runs before the arrival check, so this frame's time is already counted by
        // the timeout test below.
        _cmd.args[2] -= Time.deltaTime;

        if (baseActionObj.IsArrivePosition(_cmd.dest, _cmd.args[0]))
        {
            _cmd.SetComplete();
            baseActionObj.Stand();

            if (moveHandler != null)
            {
                moveHandler.OnStopMoveInput();
            }
        }
        else if (aiTracking != null)
        {
            aiTracking.TrackingTargetPosition(_cmd.dest);
        }

        if (_cmd.args[2] < 0)
        {
            _cmd.SetComplete();
            baseActionObj.Stand();
        }

        return true;
    }

    /// <summary>
    /// Moves toward _cmd.dest to gain distance from the current target. args[0] is the arrival
    /// radius, args[1] is the wanted distance and args[2] is the time budget. It completes on
    /// arrival, when the target is missing or dead, when the distance is reached, or when time runs
    /// out.
    /// </summary>
    public bool CMD_Farfrom(ActionCmd _cmd)
    {
        ICatAITracking aiTracking = actor.GetTrackingHandler();
        ICatMoveHandler moveHandler = actor.GetMoveHandler();

        if (baseActionObj.IsArrivePosition(_cmd.dest, _cmd.args[0]))
        {
            _cmd.SetComplete();
            baseActionObj.Stand();
            
            if (moveHandler != null)
            {
                moveHandler.OnStopMoveInput();
            }
        }
        else
        {
            if (actor.TargetActor == null || actor.TargetActor.ActorData == null ||
                actor.TargetActor.ActorData.IsDead())
            {
                // This path completes the command without calling Stand.
                _cmd.SetComplete();
            }
            else
            {
                // Distance is measured on the XZ plane between centres, then both radii are added.
                // With centres 4 apart and radii 0.5 and 1, dis is 5.5, so args[1] = 5 completes
                // the command.
                float dis = VectorUtil.GetSqrMagnitudeFromXZ(actor.Position, actor.TargetActor.Position);
                dis = Mathf.Sqrt(dis);
                dis += actor.TargetActor.GetRadius()+actor.GetRadius();

                if (dis >= _cmd.args[1])
                {
                    _cmd.SetComplete();
                    baseActionObj.Stand();
                }
                else if (aiTracking != null && actor.PathFindingAI.IsPathFindingFinished)
                {
                    // A new path is requested only after the previous path search has finished, so
                    // a search still in progress is not restarted each frame.
                    aiTracking.TrackingTargetPosition(_cmd.dest);
                }
            }
        }

        // Unlike CMD_TrackingStand, the time is deducted after the distance checks.
        _cmd.args[2] -= Time.deltaTime;
        
        if (_cmd.args[2] < 0)
        {
            _cmd.SetComplete();
            baseActionObj.Stand();
        }

        return true;
    }

    public bool CMD_Show(ActionCmd _cmd)
    {
        return actor.Show();
    }

    public bool CMD_Victory(ActionCmd _cmd)
    {
        return actor.Victory();
    }

    public bool Cmd_Play(ActionCmd _cmd)
    {
        return actor.Play(_cmd.animationName, 0);
    }

    public bool CMD_Roll(ActionCmd _cmd)
    {
        // The handler for the command's action id only gates the roll. Roll itself takes no skill
        // id.
        ISpecialSkillHandler skillHandler = actor.GetSkillHandler(_cmd.actionId);

        if (skillHandler != null)
        {
            actor.FaceDirectionImmediately(_cmd.dest-actor.Position);
            return actor.Roll();
        }
        return false;
    }

    public bool CMD_GainSkill(ActionCmd _cmd)
    {
        ISkillInputHandler skillHandler = actor.GetSkillHandler(_cmd.actionId);

        if (skillHandler == null)
        {
            return false;
        }
        // An id of 0 is logged as an error, but the cast still goes ahead.
        if (_cmd.actionId == 0)
        {
            CatDebugger.LogError("增益技能错误");
        }
        return CastSkill(_cmd);
    }

    public bool CMD_Attack(ActionCmd _cmd)
    {
        ISkillInputHandler skillHandler = actor.GetSkillHandler(_cmd.actionId);

        if (skillHandler == null)
        {
            return false;
        }

        // The target is refreshed only for actors with a positive alert range that are not being
        // driven by their AI. AI-driven actors keep the target their AI chose.
        if (actor.SqrAlertRange > 0.001f)
        {
            if (!actor.AI.enabled || !actor.AI.AiEnbled)
            {
                actor.RefreshTargetActor(actor.SqrAlertRange);
            }            
        }

        if (actor.TargetActor != null && !actor.TargetActor.ActorData.IsDead())
        {
            _cmd.target = actor.TargetActor.transform;
            // The destination tracks the target while the actor may turn. Otherwise it is a point
            // one unit ahead, which keeps the current facing. With no target and no breakable, the
            // command's own target and destination are left unchanged.
            if ((actor.IsAttacking && actor.AllowTurnInAttaking) || !actor.IsAttacking)
            {
                _cmd.dest = actor.TargetActor.Position;
            }
            else
            {
                _cmd.dest = actor.Position+actor.transform.forward;
            }
        }
        else if (actor.TargetBreakable != null)
        {
            _cmd.target = actor.TargetBreakable.transform;
            if ((actor.IsAttacking && actor.AllowTurnInAttaking) || !actor.IsAttacking)
            {
                _cmd.dest = actor.TargetBreakable.transform.position;
            }
            else
            {
                _cmd.dest = actor.Position+actor.transform.forward;
            }
        }
        // Action id 0 means normal attack and enters the combo. Any other id is cast as a skill.
        if (_cmd.actionId == 0)//普通攻击
        {
            return ComboAttack(_cmd);
        }

        return CastSkill(_cmd);
    }
   
	/// <summary>
    /// 技能
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns></returns>
	public virtual bool CastSkill(ActionCmd _cmd)
    {
        // Needs both a skill handler and RefSkill data. The target is stored on the skill info
        // before turning and attacking.
        ISkillInputHandler skillHandler = actor.GetSkillHandler(_cmd.actionId);

        if (skillHandler == null)
        {
            return false;
        }

        RefSkill skill = RefSkill.GetRefData(_cmd.actionId);

        if (skill != null)
        {
            SetSkillInfo(skill.Id,_cmd.target,_cmd.dest);

            Attack_FaceDirection(_cmd.dest - actor.Position);

            return actor.Attack(skill.Id);
        }
        return false;
    }

    /// <summary>
    /// 设置技能信息
    /// </summary>
    /// <param name="_skillId"></param>
    /// <param name="_targetObj"></param>
    /// <param name="_targetPos"></param>
    protected void SetSkillInfo(int _skillId, Transform _targetObj, Vector3 _targetPos)
    {
        // Does nothing if the actor's skill manager has no info for this id.
        ActorSkillInfo skillInfo = actor.ActorData.SkillMgr.GetSkillInfo(_skillId);

        if (skillInfo != null)
        {
            skillInfo.SetTarget(_targetObj);
            skillInfo.SetTargetPos(_targetPos);
        }

    }

    /// <summary>
    /// 连击
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns></returns>
    public virtual bool ComboAttack(ActionCmd _cmd)
    {
        // While a combo runs, the successor of the current skill is looked up in the chain from
        // GetNextSkillId.
        if (!actor.UnderControlMgr.CanNormalAtk)
        {
            return false;
        }
        //1.正在连击
        if (actor.IsComboing)
        {
            //1.1是否已经在连续的技能中,如果不是,则过
            int curSkillId = actor.GetCurrentSkillId();

            int skillId = GetNextSkillId(curSkillId);

            // The step was already started, so it is not started again.
            if (nextSkillId == skillId)
            {
                return false;
            }

            // If the successor has the same action id as the step last started, nothing is started
            // and true is returned.
            if (curComboActionId != actor.GetSkillActionId(skillId))                 //1.2是否为合法连击节点,如果不是,则无效
            {
                // A resting AI starts the step and ignores the result. On the last normalAttack
                // entry, or when the list has a single entry, it stamps aitime and pushes Stop to
                // end the combo.
                if (actor.AI.enabled && actor.AI.AiEnbled && actor.AI.AiRest)
                {
                    DoComboAttack(skillId, _cmd.target, _cmd.dest);

                    if (skillId == actor.ActorData.Refdata.normalAttack[actor.ActorData.Refdata.normalAttack.Count - 1] ||
                        actor.ActorData.Refdata.normalAttack.Count == 1)
                    {
                        actor.AI.aitime = Time.time;
                        actor.PushAct(ActionCmd.Stop());
                    }
                }
                else
                {
                    return DoComboAttack(skillId, _cmd.target, _cmd.dest);                              //1.42.执行下一个连击
                }
            }

            return true;
        }
        //2.开始连击
        else
        {
            // Outside a combo, the first step starts only once the previous common attack is
            // complete; otherwise the request reports true and does nothing.
            if (actor.IsCommonAttackComplete)
            {
                return DoFirstComboAttack(_cmd.target, _cmd.dest);                             //2.1执行第一个连击
            }
            return true;
        }
    }

    protected bool DoFirstComboAttack(Transform _targetObj, Vector3 _targetPos)
    {
        this.nextSkillId = GetNextSkillId(0);

        return DoComboAttack(nextSkillId, _targetObj, _targetPos);
    }

    public int GetNextSkillId(int skillId=0)
    {
        // The chain is built once and kept, so later changes to normalAttack are not picked up.
        // Duplicate ids overwrite earlier entries. A single-entry list [101] gives 0→101 and
        // 101→0, because the loop does not run.
        if (comboAttackSequenceDict == null)
        {
            comboAttackSequenceDict = new Dictionary<int, int>();
            //有些怪物没有普通技能，暂时识别这种情况
            if (actor.ActorData.Refdata.normalAttack != null && actor.ActorData.Refdata.normalAttack.Count > 0)
            {
                comboAttackSequenceDict[0] = actor.ActorData.Refdata.normalAttack[0];
                comboAttackSequenceDict[actor.ActorData.Refdata.normalAttack[actor.ActorData.Refdata.normalAttack.Count - 1]] = 0;

                for (int i = 1; i < actor.ActorData.Refdata.normalAttack.Count; i++)
                {
                    comboAttackSequenceDict[actor.ActorData.Refdata.normalAttack[i - 1]] = actor.ActorData.Refdata.normalAttack[i];
                }
            }
        }
        // Unknown ids, and any lookup when the list is empty, return 0.
        int ret = 0;

        comboAttackSequenceDict.TryGetValue(skillId, out ret);

        return ret;
    }

    protected bool DoComboAttack(int _nextSkillId,Transform _targetObj, Vector3 _targetPos)
    {
        // The handler for id 0, the normal attack, gates every combo step whatever _nextSkillId
        // is.
        ISkillInputHandler skillHandler = actor.GetSkillHandler(0);

        if (skillHandler == null)
        {
            return false;
        }
        //攻击范围内有可能没有目标 ，此时Action会自动设置跟踪目标，并设置攻击的方向到某个位置
        //如果这个时候技能连接没有结束，会发生攻击下一段技能的时候，方向按第一段技能的方向来
        if (_nextSkillId == 0 && actor.IsCommonAttackComplete)  //当第一次连击的时候 
        {
            _nextSkillId = GetNextSkillId(0);

            nextSkillId=_nextSkillId;
        }

        if (_nextSkillId != 0)
        {
            RefSkill skill = RefSkill.GetRefData(_nextSkillId);

            if (skill != null)
            {
                nextSkillId = _nextSkillId;

                SetSkillInfo(skill.Id, _targetObj, _targetPos);

                Attack_FaceDirection(_targetPos - actor.Position);

                // Recorded for the action-id comparison in ComboAttack.
                curComboActionId = actor.GetSkillActionId(nextSkillId);

                return actor.Attack(nextSkillId);
            }
        }

        return false;
    }

    /// <summary>
    /// Turning hook used by CastSkill and DoComboAttack. Subclasses can override it; the default
    /// turns instantly.
    /// </summary>
    protected virtual void Attack_FaceDirection(Vector3 _dir)
    {
        actor.FaceDirectionImmediately(_dir);
    }

}
