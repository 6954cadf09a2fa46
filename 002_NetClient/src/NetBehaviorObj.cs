/*
 * Drives one networked hero's actor from movement, idle and skill commands, in two modes: a
 * locally controlled object (Cpc) predicts its own motion and sends move, stop, skill and hit
 * messages through ProtoSender, while a remote object (Opc) moves its actor toward the positions
 * carried by received commands. Each Set*Cmd method stores a command object, sets e_behavior,
 * clears the other commands and calls RefreshState, which starts the matching animation. Callbacks
 * attached to the actor's animation-state, frame-update, skill-complete and hit events in the
 * constructor then move the actor each frame, end transitions and report hits. Split copies can
 * queue commands and replay them after the hero's SplitDelayMs. When the actor is a CombinedActor,
 * a nested instance drives its assembled part, and Clear detaches everything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PF;

// NetBehaviorObj 服务器驱动演示obj
public class NetBehaviorObj
{
	/* 通用属性 */
	private bool b_activity;
	/// <summary>
	/// Cpc or Opc, set only through ChgNetObj. The animation callbacks branch on it: Cpc moves the
	/// actor itself and sends its own moves and stops, Opc extrapolates from the received move
	/// command.
	/// </summary>
	private ENetObj e_netObj;
    /// <summary>
    /// Owning hero; supplies InstId, split and death state, drag-back serial, and the SetSplit*
    /// forwarding used to mirror commands to split copies.
    /// </summary>
    private NetHero n_netHero;
	/// <summary>
	/// Actor this instance moves and animates; for a combine-part instance it is the
	/// CombinedActor's AssembleActor rather than the hero's main actor.
	/// </summary>
	private Actor a_actor;
	/// <summary>
	/// Non-null only when a_actor is a CombinedActor; IsCombineActor tests it, and
	/// EnterCastSkillState calls Attack on it for actors whose Refdata has a CombinedPartId.
	/// </summary>
	private CombinedActor a_combineActor;
	/// <summary>
	/// True for the nested instance created for a combined actor; most frame and animation
	/// callbacks return at once for it, and the move setters refuse it.
	/// </summary>
	private bool b_isCombinePart;
    /// <summary>
    /// Nested instance driving the assembled part; Clear cascades to it.
    /// </summary>
    private NetBehaviorObj n_combinePartBehaviorObj;
    /// <summary>
    /// Local move speed, seeded from RunSpeed and changed by ChgMoveSpeed. It scales local and
    /// extrapolated steps and also the lerp factors used to smooth the actor toward targets, and it
    /// is sent in FSMove.
    /// </summary>
    private float f_speed;

    /* 行为对象 */
    private ENetBehavior e_behavior;
    /// <summary>
    /// Current command for each behaviour. Only the one matching e_behavior is in force; each
    /// setter replaces its own command and calls Clear on the others, so stale commands stay
    /// allocated but inactive.
    /// </summary>
    private NetIdleCmd n_idleCmd;
    private NetNoumenon2assistCmd n_noumenon2assistCmd;
    private NetAssist2noumenonCmd n_assist2noumenonCmd;
    private NetAssistCmd n_assistCmd;
    private NetMoveCmd n_moveCmd;
    private NetMoveAlongCmd n_moveAlongCmd;
    /// <summary>
    /// Besides the cast parameters, this command also holds the in-skill straight move from
    /// ChgSkillMoveState and the in-skill path move from SetMoveAlongCmd.
    /// </summary>
    private NetCastSkillCmd n_castSkillCmd;

    /* 移动状态计时器 */
    private float f_inMoveAnimationStateTime;

    /* Action */
    private Action<int> OnAnimationState;
	/// <summary>
	/// Multicast delegates built up by several lambdas in the constructor; each lambda runs in the
	/// order it was added, and each checks its own preconditions.
	/// </summary>
	private Action OnFrameUpdate;
	private Action OnSkillComplete;
    /// <summary>
    /// Hit callbacks raised by the actor; each sends the hit to the server and applies the returned
    /// results.
    /// </summary>
    private Action<uint, byte, byte, List<NetClient.FSSkillHitTarget>> OnSkillHit;
    private Action<uint, uint, byte, byte, byte, float, float, List<NetClient.FSBulletHitTarget>> OnBulletHit;
    private Action<uint, uint, byte, byte, byte, float, List<NetClient.FSTrapHitTarget>> OnTrapHit;
    private Action<uint, uint, byte, byte, byte, float, float, float, List<NetClient.FSTrapHitTarget>> OnCasterTrapHit;

    // 分身延时指令集
    private List<NetIdleCmd> l_splitIdleCmds = new List<NetIdleCmd>();
    /// <summary>
    /// Queued commands for split copies, each stamped with SetLocalTime. The first frame callback
    /// replays them one at a time, oldest first, once LocalTimeMs reaches SetLocalTime plus the
    /// hero's SplitDelayMs.
    /// </summary>
    private List<NetMoveCmd> l_splitMoveCmds = new List<NetMoveCmd>();
    private List<NetMoveAlongCmd> l_splitMoveAlongCmds = new List<NetMoveAlongCmd>();
    private List<NetCastSkillCmd> l_splitCastSkillCmds = new List<NetCastSkillCmd>();

    // FSSkillHitOk回包集
    private List<NetClient.FSHitResult> l_fsHitResults = new List<NetClient.FSHitResult>();

    /// <summary>
    /// Builds the instance and wires it to the actor. When _isCombinePart is true the hero's actor
    /// must be a CombinedActor, since the as-cast result is dereferenced directly. An outer
    /// instance whose actor is a CombinedActor builds the nested part instance before its own
    /// callbacks are attached.
    /// </summary>
    public NetBehaviorObj(NetHero _netHero, bool _isCombinePart = false)
	{
		// Every public entry point and most callbacks check this flag first; only Clear sets it
		// back to false.
		this.b_activity = true;
		this.n_netHero = _netHero;
		this.b_isCombinePart = _isCombinePart;
		if (_isCombinePart)
		{
			this.a_actor = (_netHero.ActorInfo.Actor as CombinedActor).AssembleActor;
		}
		else
		{
			this.a_actor = _netHero.ActorInfo.Actor;
		}

		// The combine-part check uses a_actor as chosen just above, so the outer instance sees the
		// hero's CombinedActor and builds the nested part for it.
		if (this.a_actor is CombinedActor)
		{
			this.n_combinePartBehaviorObj = new NetBehaviorObj(_netHero, true);
			this.a_combineActor = this.a_actor as CombinedActor;
		}

		// Speed is read once here; later changes to the actor's RunSpeed are not picked up unless
		// ChgMoveSpeed is called.
		this.f_speed = this.a_actor.RunSpeed;

        /* 通用回调 */
        this.OnFrameUpdate += () =>
        {
            // Replays delayed split commands. It runs only on the outer instance of a living split
            // hero, within the split's life time (SplitLifeTimeMs of -1 means no limit), and only
            // while some queue holds a command.
            if (this.b_isCombinePart)
            {
                return;
            }
            if (this.n_netHero.IsDead)
            {
                return;
            }
            if (!this.n_netHero.IsSplit)
            {
                return;
            }
            if ( this.n_netHero.SplitLifeTimeMs != -1L && this.LocalTimeMs >= this.n_netHero.SplitLifeTimeMs)
            {
                return;
            }
            if (this.l_splitIdleCmds.Count == 0 && this.l_splitMoveCmds.Count == 0 && this.l_splitMoveAlongCmds.Count == 0 && this.l_splitCastSkillCmds.Count == 0)
            {
                return;
            }

            // Each queue's time starts at UInt32.MaxValue, so an empty queue never wins the
            // comparison below.
            uint _idleTime = UInt32.MaxValue;
            uint _moveTime = UInt32.MaxValue;
            uint _moveAlongTime = UInt32.MaxValue;
            uint _castSkillTime = UInt32.MaxValue;

            NetIdleCmd _netIdleCmd = null;
            NetMoveCmd _netMoveCmd = null;
            NetMoveAlongCmd _netMoveAlongCmd = null;
            NetCastSkillCmd _netCastSkillCmd = null;

            // Linear scan for the earliest SetLocalTime in this queue; on equal times the first
            // one found is kept.
            for (int i = 0; i < this.l_splitIdleCmds.Count; i++)
            {
                if (_netIdleCmd == null)
                {
                    _netIdleCmd = this.l_splitIdleCmds[i];
                }
                else
                {
                    if (this.l_splitIdleCmds[i].SetLocalTime < _netIdleCmd.SetLocalTime)
                    {
                        _netIdleCmd = this.l_splitIdleCmds[i];
                    }
                }
                _idleTime = _netIdleCmd.SetLocalTime;
            }

            for (int i = 0; i < this.l_splitMoveCmds.Count; i++)
            {
                if (_netMoveCmd == null)
                {
                    _netMoveCmd = this.l_splitMoveCmds[i];
                }
                else
                {
                    if (this.l_splitMoveCmds[i].SetLocalTime < _netMoveCmd.SetLocalTime)
                    {
                        _netMoveCmd = this.l_splitMoveCmds[i];
                    }
                }
                _moveTime = _netMoveCmd.SetLocalTime;
            }

            for (int i = 0; i < this.l_splitMoveAlongCmds.Count; i++)
            {
                if (_netMoveAlongCmd == null)
                {
                    _netMoveAlongCmd = this.l_splitMoveAlongCmds[i];
                }
                else
                {
                    if (this.l_splitMoveAlongCmds[i].SetLocalTime < _netMoveAlongCmd.SetLocalTime)
                    {
                        _netMoveAlongCmd = this.l_splitMoveAlongCmds[i];
                    }
                }
                _moveAlongTime = _netMoveAlongCmd.SetLocalTime;
            }

            for (int i = 0; i < this.l_splitCastSkillCmds.Count; i++)
            {
                if (_netCastSkillCmd == null)
                {
                    _netCastSkillCmd = this.l_splitCastSkillCmds[i];
                }
                else
                {
                    if (this.l_splitCastSkillCmds[i].SetLocalTime < _netCastSkillCmd.SetLocalTime)
                    {
                        _netCastSkillCmd = this.l_splitCastSkillCmds[i];
                    }
                }
                _castSkillTime = _netCastSkillCmd.SetLocalTime;
            }

            // Picks the queue whose oldest command is oldest overall; ties go to idle, then move,
            // then path move, then cast. Only that command is considered, and if it is not yet due
            // nothing else runs this frame. Example with SplitDelayMs 300: idle at 1000 and move
            // at 1200 give nothing at 1250, the idle at 1300, and the move on a later frame once
            // time reaches 1500.
            if (_idleTime <= _moveTime && _idleTime <= _moveAlongTime && _idleTime <= _castSkillTime)
            {
                if (this.LocalTimeMs >= _idleTime + this.n_netHero.SplitDelayMs)
                {
                    this.l_splitIdleCmds.Remove(_netIdleCmd);
                    // Replayed without the delay flag, so the command executes immediately instead
                    // of being queued again.
                    this.SetIdleCmd(_netIdleCmd.PosV2, false);
                }
                return;
            }
            else if (_moveTime <= _idleTime && _moveTime <= _moveAlongTime && _moveTime <= _castSkillTime)
            {
                if (this.LocalTimeMs >= _moveTime + this.n_netHero.SplitDelayMs)
                {
                    this.l_splitMoveCmds.Remove(_netMoveCmd);
                    this.SetMoveCmd(_netMoveCmd.PosV2, _netMoveCmd.DirV2);
                }
                return;
            }
            else if (_moveAlongTime <= _idleTime && _moveAlongTime <= _moveTime && _moveAlongTime <= _castSkillTime)
            {
                if (this.LocalTimeMs >= _moveAlongTime + this.n_netHero.SplitDelayMs)
                {
                    this.l_splitMoveAlongCmds.Remove(_netMoveAlongCmd);
                    this.SetMoveAlongCmd(_netMoveAlongCmd.PosV2s, _netMoveAlongCmd.ReachStand, _netMoveAlongCmd.StopR, _netMoveAlongCmd.Speed);
                }
                return;
            }
            else if (_castSkillTime <= _idleTime && _castSkillTime <= _moveTime && _castSkillTime <= _moveAlongTime)
            {
                if (this.LocalTimeMs >= _castSkillTime + this.n_netHero.SplitDelayMs)
                {
                    this.l_splitCastSkillCmds.Remove(_netCastSkillCmd);
                    // The stored target actor is passed along, so the replayed cast takes its
                    // target position from that actor's current position rather than the stored
                    // coordinates.
                    this.SetCastSkillCmd(_netCastSkillCmd.WithTarget, _netCastSkillCmd.TargetInstId, _netCastSkillCmd.TargetActor, _netCastSkillCmd.TargetPosV2.x, _netCastSkillCmd.TargetPosV2.y, _netCastSkillCmd.TargetRot, _netCastSkillCmd.CastPosV2.x, _netCastSkillCmd.CastPosV2.y, _netCastSkillCmd.CastRot, _netCastSkillCmd.SkillId, _netCastSkillCmd.SkillInstId, _netCastSkillCmd.Raceable);
                }
                return;
            }
            else
            {
                return;
            }
        };
        // Re-runs RefreshState every frame so a state that was blocked earlier, such as idle or
        // move while a hit presentation is pending, is entered once allowed.
        this.OnFrameUpdate += () =>
        {
            if (!this.b_activity)
            {
                return;
            }
            RefreshState();
        };

        /* State相关 */

        this.f_inMoveAnimationStateTime = 0.0f;
        // Accumulates how long the base layer has stayed in the move-tagged state; any other tag
        // resets it to zero.
        this.OnAnimationState += (int _tagHash) => {
            if (_tagHash == MoveTagHash)
            {
                this.f_inMoveAnimationStateTime += Time.deltaTime;
            }
            else
            {
                this.f_inMoveAnimationStateTime = 0.0f;
            }
        };
        // Local control for Cpc: while the animator is in move, steps the actor and sends FSMove
        // when its heading changes; when it reaches idle or Run2Stop, sends FSStop once. Skipped
        // while an idle command waits for a skill, while the actor cannot take move input, and
        // during path moves.
        this.OnAnimationState += (int _tagHash)=> {
            if (b_isCombinePart)
            {
                return;
            }
			if (!this.b_activity)
			{
				return;
			}
			if (this.e_netObj != ENetObj.Cpc)
			{
				return;
			}
			if (this.a_actor == null)
			{
				return;
			}
            if (this.n_idleCmd != null && this.n_idleCmd.WaitingSkill)
            {
                return;
            }
            if (!this.a_actor.UnderControlMgr.CanAcceptMoveInput)
            {
                return;
            }
            if (this.e_behavior == ENetBehavior.moveAlong)
            {
                return;
            }
			// SearchTargetNetHero and the local step run even for split copies; only the network
			// send below is skipped for them.
			if (_tagHash == MoveTagHash)
			{
                this.n_netHero.SearchTargetNetHero();
                this.RefreshPos_MoveCtrl();

				if (this.n_netHero.IsSplit)
				{
					return;
				}
				float _chrRotY = this.a_actor.transform.eulerAngles.y;
				Vector3 _chrDirV3 = this.a_actor.Direction;
				// Atan2(x, z) turns a direction into a yaw in degrees measured from +z toward +x,
				// the same convention as Unity's Y rotation; for example (1, 0, 0) gives 90 and
				// (0, 0, -1) gives 180.
				float _chrDirAngle = Mathf.Atan2(_chrDirV3.x, _chrDirV3.z) / Mathf.PI * 180.0f;
				Vector3 _chrPosV3 = this.a_actor.Position;
				// 判断行为是否一致
				bool _keyChange = false;
				if (this.e_behavior == ENetBehavior.move)
				{
					// DirV2 holds world x and z, so the same formula gives the command's heading.
					// A resend happens when it differs from the actor's heading by more than 0.5
					// degrees, or on every fifth slide index while the last step slid along an
					// obstacle.
					float _dirAngle = Mathf.Atan2(this.n_moveCmd.DirV2.x, this.n_moveCmd.DirV2.y) / Mathf.PI * 180.0f;
					float _diff = Mathf.Abs(_dirAngle - _chrDirAngle);
					if (_diff > 0.5f || (this.n_moveCmd.Slide && this.n_moveCmd.SlideIdx % 5 == 0))
					{
						_keyChange = true;
					}
				}
				else
				{
					// Any behaviour other than move counts as a change, so the first move frame
					// after idle or a skill always sends.
					_keyChange = true;
				}

				if (!_keyChange)
				{
					return;
				}

                // The local move is stored as the current command before sending, so the next
                // frame compares the heading against what was just sent; the server reply is
                // ignored.
                this.SetMoveCmd(new Vector2(_chrPosV3.x, _chrPosV3.z), new Vector2(_chrDirV3.x, _chrDirV3.z));
                ProtoSender.Send_FSMove(this.n_netHero.InstId, _chrPosV3.x, _chrPosV3.z, _chrRotY, _chrDirAngle, this.f_speed, this.n_netHero.DragBackSn, this.DungeonDurationMs, (_protoSend, _protoRecv)=> {
					
				});
			}
            else if (this.a_actor.AnimatorStateInfo_BaseLayer.IsName(this.a_actor.Run2Stop_StateName) || _tagHash == IdleTagHash)
            {
				if (this.n_netHero.IsSplit)
				{
					return;
				}
				Vector3 _chrPosV3 = this.a_actor.Position;
				if (this.e_behavior == ENetBehavior.move)
                {
                    this.SetIdleCmd(new Vector2(_chrPosV3.x, _chrPosV3.z), false);
					ProtoSender.Send_FSStop(this.n_netHero.InstId, _chrPosV3.x, _chrPosV3.z, this.n_netHero.DragBackSn, this.DungeonDurationMs, (_protoSend, _protoRecv) => {
						
					});
				}
			}
        };
        // Remote heroes: while the animator is in move, the actor follows the extrapolated
        // position of the last received move command.
        this.OnAnimationState += (int _tagHash)=> {
            if (b_isCombinePart)
            {
                return;
            }
            if (!this.b_activity)
            {
                return;
            }
            if (this.e_netObj != ENetObj.Opc)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            if (_tagHash == MoveTagHash)
            {
                RefreshPos_MoveVector();
            }
        };
        // Path moves run for both Cpc and Opc; RefreshPos_MoveAlong itself returns unless
        // behaviour is moveAlong.
        this.OnAnimationState += (int _tagHash) => {
            if (b_isCombinePart)
            {
                return;
            }
            if (!this.b_activity)
            {
                return;
            }
            RefreshPos_MoveAlong();
        };
        // Slides the actor to an unreached idle position after a stop; the method checks behaviour
        // and reach state itself.
        this.OnAnimationState += (int _tagHash) => {
            if (b_isCombinePart)
            {
                return;
            }
            if (!this.b_activity)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            this.RefreshPos_TransitionIdle();
        };
        // Walks the actor to the cast position of a pending noumenon-to-assist switch before its
        // animation starts.
        this.OnAnimationState += (int _tagHash) => {
            if (b_isCombinePart)
            {
                return;
            }
            if (!this.b_activity)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            this.RefreshPos_TransitionNoumenon2assist();
        };
        // Ends the noumenon-to-assist switch once the actor has reached the cast position and the
        // animator shows a state tagged "Combined". Setting ExecuteEnd lifts the guard that blocks
        // new commands. FSSkillFin is sent only for a server-issued instance id, because locally
        // created switches use 0. The object then enters assist.
        this.OnAnimationState += (int _tagHash) => {
            if (!this.b_activity)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            if (this.e_behavior != ENetBehavior.noumenon2assist)
            {
                return;
            }
            if (this.n_noumenon2assistCmd == null)
            {
                return;
            }
            if (!this.n_noumenon2assistCmd.IsReach)
            {
                return;
            }
            if (!this.IsCombineActor)
            {
                return;
            }
            if (this.a_actor.AnimatorStateInfo_BaseLayer.IsTag("Combined"))
            {
                Vector3 _chrPosV3 = this.a_actor.Position;
                float _chrRot = this.a_actor.transform.eulerAngles.y;
                this.n_noumenon2assistCmd.ExecuteEnd = true;
                uint _skillInstId = this.n_noumenon2assistCmd.SkillInstId;
                if (_skillInstId != 0)
                {
                    ProtoSender.Send_FSSkillFin(this.n_netHero.InstId, _skillInstId, _chrPosV3.x, _chrPosV3.z, _chrRot, this.DungeonDurationMs, (_protoSend, _protoRecv) => {

                    });
                }
                this.SetAssistCmd();
            }
        };
        // Ends the assist-to-noumenon switch when the animator returns to idle or move, reporting
        // FSSkillFin for a non-zero instance id and falling back to idle at the current position.
        this.OnAnimationState += (int _tagHash) => {
            if (!this.b_activity)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            if (this.e_behavior != ENetBehavior.assist2noumenon)
            {
                return;
            }
            if (!this.IsCombineActor)
            {
                return;
            }
            if (_tagHash == IdleTagHash || _tagHash == MoveTagHash)
            {
                Vector3 _chrPosV3 = this.a_actor.Position;
                float _chrRot = this.a_actor.transform.eulerAngles.y;
                this.n_assist2noumenonCmd.ExecuteEnd = true;
                uint _skillInstId = this.n_assist2noumenonCmd.SkillInstId;
                if (_skillInstId != 0)
                {
                    ProtoSender.Send_FSSkillFin(this.n_netHero.InstId, _skillInstId, _chrPosV3.x, _chrPosV3.z, _chrRot, this.DungeonDurationMs, (_protoSend, _protoRecv) => {

                    });
                }
                this.SetIdleCmd(new Vector2(this.a_actor.Position.x, this.a_actor.Position.z), false);
            }
        };
        // A skill counts as finished when the animator leaves it for idle or move. Raceable skills
        // also report FSSkillFin with the final position and yaw. The idle command clears the cast
        // command and changes behaviour, so this fires once per cast.
        this.OnAnimationState += (int _tagHash) => {
            if (!this.b_activity)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            if (this.e_behavior != ENetBehavior.skill)
            {
                return;
            }
            if (_tagHash == IdleTagHash || _tagHash == MoveTagHash)
            {
                if (!this.n_castSkillCmd.IsComplete)
                {
                    this.n_castSkillCmd.IsComplete = true;
                }
                if (this.n_castSkillCmd.Raceable)
                {
                    Vector3 _chrPosV3 = this.a_actor.Position;
                    float _chrRot = this.a_actor.transform.eulerAngles.y;
                    uint _skillInstId = this.n_castSkillCmd.SkillInstId;
                    ProtoSender.Send_FSSkillFin(this.n_netHero.InstId, _skillInstId, _chrPosV3.x, _chrPosV3.z, _chrRot, this.DungeonDurationMs, (_protoSend, _protoRecv) => {

                    });
                    this.SetIdleCmd(new Vector2(this.a_actor.Position.x, this.a_actor.Position.z), false);
                }
                this.SetIdleCmd(new Vector2(this.a_actor.Position.x, this.a_actor.Position.z), false);
            }
        };
        // The skill's complete event can arrive before the animation leaves the skill; marking
        // IsComplete early releases CanCastSkill and the input locks.
        this.OnSkillComplete += () =>
        {
            if (!this.b_activity)
            {
                return;
            }
            if (this.e_behavior == ENetBehavior.skill)
            {
                this.n_castSkillCmd.IsComplete = true;
            }
        };
        // In-skill straight movement from ChgSkillMoveState: the expected point is MovePosV2 +
        // MoveDirV2 * MoveSpeed * elapsed seconds, and the actor goes 95% of the way there, only
        // if that point lies inside the pathfinding polygons. Example: start (0,0), direction
        // (1,0), speed 4, 500 ms gives (2,0); an actor at (1.8,0) moves to (1.99,0).
        this.OnFrameUpdate += () =>
        {
            if (this.b_isCombinePart)
            {
                return;
            }
            if (!this.b_activity)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            if (!this.IsCastSkill)
            {
                return;
            }
            if (this.n_castSkillCmd.IsComplete)
            {
                return;
            }
            if (this.n_castSkillCmd.IsSkillMove)
            {
                float _timeSecond = (this.LocalTimeMs - this.n_castSkillCmd.MoveTime) / 1000.0f;
                Vector2 _posV2 = this.n_castSkillCmd.MovePosV2 + this.n_castSkillCmd.MoveDirV2 * this.n_castSkillCmd.MoveSpeed * _timeSecond;
                Vector2 _pos = new Vector2(this.a_actor.Position.x, this.a_actor.Position.z);
                Vector2 _lerpV2 = Vector2.Lerp(_pos, _posV2, 0.95f);
                Vector3 _result = new Vector3(_lerpV2.x, this.a_actor.Position.y, _lerpV2.y);
                if (this.a_actor.PathFindingAI.IsPointInPolygons(_result))
                {
                    this.a_actor.Position = _result;
                }
            }
        };
        // In-skill path movement set through SetMoveAlongCmd with its skill flag; it stops once
        // the cast command is complete.
        this.OnFrameUpdate += () =>
        {
            if (this.b_isCombinePart)
            {
                return;
            }
            if (!this.b_activity)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            if (!this.IsCastSkill)
            {
                return;
            }
            if (this.n_castSkillCmd.IsComplete)
            {
                return;
            }
            if (!this.n_castSkillCmd.IsSkillMoveAlong)
            {
                return;
            }
            this.RefreshPos_SkillMoveAlong();
        };

        // Only Raceable skills report hits. A normal hero sends FSSkillHit and applies the reply's
        // rage and hit results. A split copy sends FSShadowSkillHit with its SplitIndex and
        // converts the reply to the normal result type before handing it to NetBattleMgr.
        this.OnSkillHit += (uint _skillId, byte _hitId, byte _hitDataIdx, List<NetClient.FSSkillHitTarget> _targets) => {
            if (!this.b_activity)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            if (!this.IsCastSkill)
            {
                return;
            }
            if (!this.n_castSkillCmd.Raceable)
            {
                return;
            }
            Vector3 _chrPosV3 = this.a_actor.Position;
            float _chrRot = this.a_actor.transform.eulerAngles.y;
            if (!this.n_netHero.IsSplit)
            {
                ProtoSender.Send_FSSkillHit(this.n_netHero.InstId, _chrPosV3.x, _chrPosV3.z, _chrRot, _skillId, _hitId, _hitDataIdx, _targets, this.DungeonDurationMs, (_protoSend, _protoRecv) => {
                    // The reply arrives later; it is dropped if the actor reference is null by
                    // then.
                    if (this.a_actor == null)
                    {
                        return;
                    }
                    if (_protoRecv.InCode == NetClient.InCodes.FSSkillHitOk)
                    {
                        NetClient.FSSkillHitOk _protoBody = new NetClient.FSSkillHitOk();
						_protoRecv.UnPack(_protoBody);
                        List<NetClient.FSHitResult> _hitRess = _protoBody._hit_results;
                        // A combine part writes rage to the hero's ActorInfo instead of its
                        // assembled actor's data, so both parts share one rage value.
                        if (this.b_isCombinePart)
                        {
                            this.n_netHero.ActorInfo.Rage.Value = _protoBody._anger;
                        }
                        else
                        {
                            this.a_actor.ActorData.Rage.Value = _protoBody._anger;
                        }
                        NetBattleMgr.Instance.DealHitRess(_skillId, this.n_netHero.InstId, _hitDataIdx, _hitRess);
                    }
                });
            }
            else
            {
                ProtoSender.Send_FSShadowSkillHit(this.n_netHero.InstId, this.n_netHero.SplitIndex, _chrPosV3.x, _chrPosV3.z, _chrRot, _hitId, _targets, this.DungeonDurationMs, (_protoSend, _protoRecv) => {
                    if (this.a_actor == null)
                    {
                        return;
                    }
                    if (_protoRecv.InCode == NetClient.InCodes.FSShadowSkillHitOk)
                    {
                        NetClient.FSShadowSkillHitOk _protoBody = new NetClient.FSShadowSkillHitOk();
						_protoRecv.UnPack(_protoBody);
                        List<NetClient.FSShadowHitResult> _hitRess = _protoBody._hit_results;
                        // Copies each shadow result field by field into an FSHitResult, so
                        // DealHitRess receives the same list type as for a normal hero.
                        for(int i = 0; i < _hitRess.Count; i++)
                        {
                            NetClient.FSShadowHitResult _hitRes = _hitRess[i];
                            NetClient.FSHitResult _changeHitRes = new NetClient.FSHitResult();
                            _changeHitRes._target_hero_inst_id = _hitRes._target_hero_inst_id;
                            _changeHitRes._hit_x = _hitRes._hit_x;
                            _changeHitRes._hit_z = _hitRes._hit_z;
                            _changeHitRes._hurt = _hitRes._hurt;
                            _changeHitRes._super_armor = _hitRes._super_armor;
                            _changeHitRes._body_state_type = _hitRes._body_state_type;
                            _changeHitRes._body_state_left = _hitRes._body_state_left;
                            _changeHitRes._hit_stop_id = _hitRes._hit_stop_id;
                            _changeHitRes._dead_flag = _hitRes._dead_flag;
                            this.l_fsHitResults.Add(_changeHitRes);
                        }
                        // l_fsHitResults is a reused buffer; clearing it right after the call
                        // keeps one reply's results out of the next.
                        NetBattleMgr.Instance.DealHitRess(_skillId, this.n_netHero.InstId, _hitDataIdx, this.l_fsHitResults);
                        this.l_fsHitResults.Clear();
                    }
                });
            }
        };
        // Bullet hits are sent whatever the skill's Raceable flag or split state; the reply is
        // handled like a skill hit.
        this.OnBulletHit += ( uint _skillId, uint _skillInstId, byte _hitId, byte _hitDataIdx, byte _emitId, float _bulletPosX, float _bulletPosZ, List<NetClient.FSBulletHitTarget> _targets ) => {
            if (!this.b_activity)
            {
                return;
            }
            if (this.a_actor == null)
            {
                return;
            }
            ProtoSender.Send_FSBulletHit(_skillId, _skillInstId, _hitId, _hitDataIdx, _emitId, _bulletPosX, _bulletPosZ, _targets, this.DungeonDurationMs, (_protoSend, _protoRecv) => {
                if (this.a_actor == null)
                {
                    return;
                }
                if (_protoRecv.InCode == NetClient.InCodes.FSBulletHitOk)
                {
                    NetClient.FSBulletHitOk _protoBody = new NetClient.FSBulletHitOk();
                    _protoRecv.UnPack(_protoBody);
                    List<NetClient.FSHitResult> _hitRess = _protoBody._hit_results;
                    if (this.b_isCombinePart)
                    {
                        this.n_netHero.ActorInfo.Rage.Value = _protoBody._anger;
                    }
                    else
                    {
                        this.a_actor.ActorData.Rage.Value = _protoBody._anger;
                    }
                    NetBattleMgr.Instance.DealHitRess(_skillId, this.n_netHero.InstId, _hitDataIdx, _hitRess);
                }
            });
        };
        // Unlike the bullet hit, the trap hit is sent without checking the actor; only the reply
        // handler checks it.
        this.OnTrapHit += (uint _skillId, uint _skillInstId, byte _hitId, byte _hitIdx, byte _hitDataIdx, float _rot, List<NetClient.FSTrapHitTarget> _targets) => {
            if (!this.b_activity)
            {
                return;
            }
            ProtoSender.Send_FSTrapHit(_skillId, _skillInstId, _hitId, _hitIdx, _hitDataIdx, _rot, _targets, this.DungeonDurationMs, (_protoSend, _protoRecv) => {
                if (this.a_actor == null)
                {
                    return;
                }
                if (_protoRecv.InCode == NetClient.InCodes.FSTrapHitOk)
                {
                    NetClient.FSTrapHitOk _protoBody = new NetClient.FSTrapHitOk();
                    _protoRecv.UnPack(_protoBody);
                    List<NetClient.FSHitResult> _hitRess = _protoBody._hit_results;
                    if (this.b_isCombinePart)
                    {
                        this.n_netHero.ActorInfo.Rage.Value = _protoBody._anger;
                    }
                    else
                    {
                        this.a_actor.ActorData.Rage.Value = _protoBody._anger;
                    }
                    NetBattleMgr.Instance.DealHitRess(_skillId, this.n_netHero.InstId, _hitDataIdx, _hitRess);
                }
            });
        };
        // The caster trap carries the trap's x and z as well; in the send call these come before
        // the rotation, unlike this callback's parameter order.
        this.OnCasterTrapHit += (uint _skillId, uint _skillInstId, byte _hitId, byte _hitIdx, byte _hitDataIdx, float _rot, float _x, float _z, List<NetClient.FSTrapHitTarget> _targets) => {
            if (!this.b_activity)
            {
                return;
            }
            ProtoSender.Send_FSCasterTrapHit(_skillId, _skillInstId, _hitId, _hitIdx, _hitDataIdx, _x, _z, _rot, _targets, this.DungeonDurationMs, (_protoSend, _protoRecv) => {
                if (this.a_actor == null)
                {
                    return;
                }
                if (_protoRecv.InCode == NetClient.InCodes.FSTrapHitOk)
                {
                    NetClient.FSTrapHitOk _protoBody = new NetClient.FSTrapHitOk();
                    _protoRecv.UnPack(_protoBody);
                    List<NetClient.FSHitResult> _hitRess = _protoBody._hit_results;
                    if (this.b_isCombinePart)
                    {
                        this.n_netHero.ActorInfo.Rage.Value = _protoBody._anger;
                    }
                    else
                    {
                        this.a_actor.ActorData.Rage.Value = _protoBody._anger;
                    }
                    NetBattleMgr.Instance.DealHitRess(_skillId, this.n_netHero.InstId, _hitDataIdx, _hitRess);
                }
            });
        };

        // 对应NEndRole,destroy动作取消订阅action
        this.a_actor.OnAnimationState += this.OnAnimationState;
		// These exact delegate fields are removed again in Clear, which must happen before the
		// fields are set to null there.
		this.a_actor.OnFrameUpdate += this.OnFrameUpdate;
		this.a_actor.SFXEventHelperCache.SkillCompleteEvent += this.OnSkillComplete;
		this.a_actor.OnSkillHit += this.OnSkillHit;
        this.a_actor.OnBulletHit += this.OnBulletHit;
        this.a_actor.OnTrapHit += this.OnTrapHit;
        this.a_actor.OnCasterTrapHit += this.OnCasterTrapHit;
    }

    /// <summary>
    /// True only on an instance whose own actor is a CombinedActor; switch transitions and assist
    /// handling depend on it.
    /// </summary>
    private bool IsCombineActor
    {
        get
        {
            return this.a_combineActor != null;
        }
    }

    /// <summary>
    /// Dungeon clock stamped on every outgoing message.
    /// </summary>
    private uint DungeonDurationMs
    {
        get
        {
            return NetBattleMgr.Instance.DungeonDurationMs;
        }
    }

    /// <summary>
    /// Local clock in milliseconds used for all command timing: queue stamps, extrapolation and
    /// path progress.
    /// </summary>
    private uint LocalTimeMs
    {
        get
        {
            return NetBattleMgr.Instance.LocalTimeMs;
        }
    }

    /// <summary>
    /// Animator tag hashes are shared through NetBattleMgr and compared against state tag hashes
    /// passed to the animation callbacks.
    /// </summary>
    protected int MoveTagHash
    {
        get
        {
            return NetBattleMgr.Instance.MoveTagHash;
        }
    }

    protected int IdleTagHash
    {
        get
        {
            return NetBattleMgr.Instance.IdleTagHash;
        }
    }


    /// <summary>
    /// Ignored after Clear. Until it is called, e_netObj keeps its default value, so neither the
    /// Cpc nor the Opc callbacks may run.
    /// </summary>
    public void ChgNetObj( ENetObj _netObj)
	{
		if (!this.b_activity)
		{
			return;
		}
		this.e_netObj = _netObj;
	}

    #region "相关指令" 
    /// <summary>
    /// While a switch transition has started its animation and not ended, all new commands are
    /// ignored. With _splitDelayExecute the command is only queued; otherwise it becomes current
    /// and clears the rest. Both paths mirror the call to split copies when this hero is not a
    /// split.
    /// </summary>
    public void SetIdleCmd(Vector2 _posV2, bool _waitingSkill, bool _splitDelayExecute = false)
    {
        if (!this.b_activity)
        {
            return;
        }
        if (this.a_actor == null)
        {
            return;
        }
        if (this.n_noumenon2assistCmd != null && this.n_noumenon2assistCmd.IsActivity && this.n_noumenon2assistCmd.ExecuteFlag && !this.n_noumenon2assistCmd.ExecuteEnd)
        {
            return;
        }
        if (this.n_assist2noumenonCmd != null && this.n_assist2noumenonCmd.IsActivity && this.n_assist2noumenonCmd.ExecuteFlag && !this.n_assist2noumenonCmd.ExecuteEnd)
        {
            return;
        }
        NetIdleCmd _netIdleCmd = new NetIdleCmd();
        // The stamp orders queued commands and sets when they become due.
        _netIdleCmd.SetLocalTime = this.LocalTimeMs;
        _netIdleCmd.IsActivity = true;
        _netIdleCmd.IsReach = false;
        _netIdleCmd.WaitingSkill = _waitingSkill;
        _netIdleCmd.PosV2 = _posV2;
        if (_splitDelayExecute)
        {
            this.l_splitIdleCmds.Add(_netIdleCmd);
        }
        else
        {
            this.e_behavior = ENetBehavior.idle;
            this.n_idleCmd = _netIdleCmd;
            Vector2 _chrPosV2 = new Vector2(this.a_actor.Position.x, this.a_actor.Position.z);
            // A split copy snaps to the hero registered under the same InstId: it takes that
            // hero's position and facing and counts as reached at once, so RefreshState makes it
            // stand.
            if (this.n_netHero.IsSplit)
            {
                NetHero _target = NetBattleMgr.Instance.GetNetHero(this.n_netHero.InstId);
                if (_target != null)
                {
                    this.n_idleCmd.IsReach = true;
                    Vector3 _targetPosV3 = _target.ActorInfo.Position;
                    _netIdleCmd.PosV2 = new Vector2(_targetPosV3.x, _targetPosV3.z);
                    this.a_actor.Position = new Vector3(_targetPosV3.x, this.a_actor.Position.y, _targetPosV3.z);
                    this.a_actor.FaceDirection(_target.ActorInfo.Actor.Direction);
                }
            }
            else if (Vector2.Distance(_chrPosV2, _posV2) < 0.00001f)
            {
                // 不用配置每帧移动距离
                this.n_idleCmd.IsReach = true;
                // Within 0.00001 of the target the actor is placed exactly and counts as reached;
                // farther away RefreshState starts the run animation and the idle transition
                // callback slides it there.
                this.a_actor.Position = new Vector3(_posV2.x, this.a_actor.Position.y, _posV2.y);
            }
            // Only the other commands are cleared; the new idle command has already replaced the
            // previous one.
            if (this.n_noumenon2assistCmd != null)
            {
                this.n_noumenon2assistCmd.Clear();
            }
            if (this.n_assist2noumenonCmd != null)
            {
                this.n_assist2noumenonCmd.Clear();
            }
            if (this.n_assistCmd != null)
            {
                this.n_assistCmd.Clear();
            }
            if (this.n_moveCmd != null)
            {
                this.n_moveCmd.Clear();
            }
            if (this.n_moveAlongCmd != null)
            {
                this.n_moveAlongCmd.Clear();
            }
            if (this.n_castSkillCmd != null)
            {
                this.n_castSkillCmd.Clear();
            }
            this.RefreshState();
        }
        // Split copies receive the position passed in, not the snapped position of a split.
        if (!this.n_netHero.IsSplit)
        {
            this.n_netHero.SetSplitIdle(_posV2, _waitingSkill);
        }
    }

    /// <summary>
    /// Combine parts cannot take move commands; the call is logged and dropped. The same transition
    /// guard as the other setters applies.
    /// </summary>
    public void SetMoveCmd( Vector2 _posV2, Vector2 _dirV2, bool _splitDelayExecute = false)
    {
        if (this.b_isCombinePart)
        {
            CatDebugger.LogError("combinePart set move");
            return;
        }
        if (!this.b_activity)
		{
			return;
		}
		if(this.a_actor == null)
		{
			return;
		}
		if (this.n_noumenon2assistCmd != null && this.n_noumenon2assistCmd.IsActivity && this.n_noumenon2assistCmd.ExecuteFlag && !this.n_noumenon2assistCmd.ExecuteEnd)
		{
			return;
		}
		if (this.n_assist2noumenonCmd != null && this.n_assist2noumenonCmd.IsActivity && this.n_assist2noumenonCmd.ExecuteFlag && !this.n_assist2noumenonCmd.ExecuteEnd)
		{
			return;
		}
		NetMoveCmd _netMoveCmd = new NetMoveCmd();
        _netMoveCmd.SetLocalTime = this.LocalTimeMs;
        _netMoveCmd.IsActivity = true;
        _netMoveCmd.PosV2 = _posV2;
        _netMoveCmd.DirV2 = _dirV2;
        // If already moving, the new command keeps the previous command's LastTime, the time of
        // the last extrapolation frame, as its start. RefreshPos_MoveVector then extrapolates from
        // the new PosV2 starting at that time. Example: last frame at 5000 ms and a new command at
        // 5016 ms at speed 6 puts the actor 0.096 ahead of PosV2 straight away.
        if (this.e_behavior == ENetBehavior.move)
        {
            if (this.n_moveCmd.LastTime != 0)
            {
                _netMoveCmd.Time = this.n_moveCmd.LastTime;
            }
            else
            {
                _netMoveCmd.Time = this.LocalTimeMs;
            }
        }
        else
        {
            // Starting a move from another behaviour begins extrapolating at the current local
            // time.
            _netMoveCmd.Time = this.LocalTimeMs;
            _netMoveCmd.LastTime = this.LocalTimeMs;
        }
        // Split copies are mirrored below whether or not the command is queued.
        if (_splitDelayExecute)
        {
            this.l_splitMoveCmds.Add(_netMoveCmd);
        }
        else
        {
            this.e_behavior = ENetBehavior.move;
            this.n_moveCmd = _netMoveCmd;
            if (this.n_idleCmd != null)
            {
                this.n_idleCmd.Clear();
            }
            if (this.n_noumenon2assistCmd != null)
            {
                this.n_noumenon2assistCmd.Clear();
            }
            if (this.n_assist2noumenonCmd != null)
            {
                this.n_assist2noumenonCmd.Clear();
            }
            if (this.n_assistCmd != null)
            {
                this.n_assistCmd.Clear();
            }
            if (this.n_moveAlongCmd != null)
            {
                this.n_moveAlongCmd.Clear();
            }
            if (this.n_castSkillCmd != null)
            {
                this.n_castSkillCmd.Clear();
            }
            this.RefreshState();
        }
        if (!this.n_netHero.IsSplit)
        {
            this.n_netHero.SetSplitMove(_posV2, _dirV2);
        }
    }

    /// <summary>
    /// Needs at least two points. On a combined actor in assist, a path request instead starts the
    /// switch back to noumenon and the path is dropped. During a skill with _isSkillMoveAlong, the
    /// path goes into the cast command and behaviour is unchanged. Otherwise a path command is
    /// queued or made current.
    /// </summary>
    public void SetMoveAlongCmd (List<Vector2> _posV2s, bool _reachStand, float _stopR, float _speed, bool _splitDelayExecute = false, bool _isSkillMoveAlong = false)
    {
        if (this.b_isCombinePart)
        {
            CatDebugger.LogError("combinePart set SetMoveAlongCmd");
            return;
        }
        if (!this.b_activity)
        {
            return;
        }
        if (this.a_actor == null)
        {
            return;
        }
		if (this.n_noumenon2assistCmd != null && this.n_noumenon2assistCmd.IsActivity && this.n_noumenon2assistCmd.ExecuteFlag && !this.n_noumenon2assistCmd.ExecuteEnd)
		{
			return;
		}
		if (this.n_assist2noumenonCmd != null && this.n_assist2noumenonCmd.IsActivity && this.n_assist2noumenonCmd.ExecuteFlag && !this.n_assist2noumenonCmd.ExecuteEnd)
		{
			return;
		}
		if (_posV2s.Count < 2)
        {
            CatDebugger.LogError("路点移动错误 路点数量小于 2");
            return;
        }
        if (this.IsCombineActor && this.e_behavior == ENetBehavior.assist)
        {
            // The switch skill is looked up by the actor's Refdata Id and sent with instance id 0,
            // marking it as locally created.
            RefSkill _refSkill = NetBehaviorObj.GetAssistChg2NoumenonRefSkill(this.a_actor.ActorData);
            this.SetAssist2noumenonCmd((uint)_refSkill.Id, 0);
            return;
        }
        else if (_isSkillMoveAlong && this.e_behavior == ENetBehavior.skill)
        {
            // The cast command's path state is reset to the first segment, so a new path replaces
            // any previous in-skill path.
            if(this.n_castSkillCmd == null)
            {
                this.n_castSkillCmd = new NetCastSkillCmd();
            }
            this.n_castSkillCmd.IsSkillMoveAlong = true;
            this.n_castSkillCmd.MoveAlongTime = this.LocalTimeMs;
            this.n_castSkillCmd.PosV2s.Clear();
            this.n_castSkillCmd.PosV2s.AddRange(_posV2s);
            this.n_castSkillCmd.SegIdx = 0;
            this.n_castSkillCmd.IsReach = false;
            this.n_castSkillCmd.StopR = _stopR;
            this.n_castSkillCmd.Speed = _speed;
            this.n_castSkillCmd.LastUpdateTime = this.LocalTimeMs;
            Vector2 _posV2 = _posV2s[0];
            this.n_castSkillCmd.PosV2 = _posV2;
            Vector2 _otherPosV2 = _posV2s[1];
            // The first segment runs from point 0 to point 1. Example: (0,0) to (3,4) gives
            // direction (0.6,0.8) and 5 units left in the segment.
            Vector2 _del = _otherPosV2 - _posV2;
            this.n_castSkillCmd.DirV2 = _del.normalized;
            this.n_castSkillCmd.SegLengthLeft = _del.magnitude;
        }
        else
        {
            NetMoveAlongCmd _netMoveAlongCmd = new NetMoveAlongCmd();
            _netMoveAlongCmd.SetLocalTime = this.LocalTimeMs;
            _netMoveAlongCmd.IsActivity = true;
            _netMoveAlongCmd.PosV2s.AddRange(_posV2s);
            _netMoveAlongCmd.StopR = _stopR;
            _netMoveAlongCmd.Speed = _speed;
            _netMoveAlongCmd.LastUpdateTime = this.LocalTimeMs;
            Vector2 _posV2 = _posV2s[0];
            _netMoveAlongCmd.PosV2 = _posV2;
            Vector2 _otherPosV2 = _posV2s[1];
            Vector2 _del = _otherPosV2 - _posV2;
            _netMoveAlongCmd.DirV2 = _del.normalized;
            _netMoveAlongCmd.SegLengthLeft = _del.magnitude;
            if (_splitDelayExecute)
            {
                this.l_splitMoveAlongCmds.Add(_netMoveAlongCmd);
            }
            else
            {
                this.e_behavior = ENetBehavior.moveAlong;
                this.n_moveAlongCmd = _netMoveAlongCmd;
                if (this.n_idleCmd != null)
                {
                    this.n_idleCmd.Clear();
                }
                if (this.n_noumenon2assistCmd != null)
                {
                    this.n_noumenon2assistCmd.Clear();
                }
                if (this.n_assist2noumenonCmd != null)
                {
                    this.n_assist2noumenonCmd.Clear();
                }
                if (this.n_assistCmd != null)
                {
                    this.n_assistCmd.Clear();
                }
                if (this.n_moveCmd != null)
                {
                    this.n_moveCmd.Clear();
                }
                if (this.n_castSkillCmd != null)
                {
                    this.n_castSkillCmd.Clear();
                }
                // Unlike idle and move, a path is mirrored to split copies only when it runs
                // immediately, not when it is queued.
                if (!this.n_netHero.IsSplit)
                {
                    this.n_netHero.SetSplitMoveAlong(_posV2s, _reachStand, _stopR, _speed);
                }
            }
            // Called for queued path commands as well; it acts on whatever behaviour is current.
            this.RefreshState();
        }
    }

    /// <summary>
    /// Scans all RefSkill entries for a skill cast by this actor's Refdata Id with type
    /// NoumenonChg2assist; entries with CasterId 0 are skipped. Returns null when none matches.
    /// </summary>
    public static RefSkill GetNoumenonChg2assistRefSkill(ActorInfo _actorInfo)
    {
        RefSkill _result = null;
        RefSkill.Foreach((RefSkill _refK) =>
        {
            if (_refK.CasterId == 0)
            {
                return false;
            }
            if (_refK.CasterId != _actorInfo.Refdata.Id)
            {
                return false;
            }
            if (_refK.SkillType != SkillType.NoumenonChg2assist)
            {
                return false;
            }
            _result = _refK;
            return true;
        });
        return _result;
    }
    /// <summary>
    /// Same scan as above, but for the AssistChg2noumenon switch skill.
    /// </summary>
    public static RefSkill GetAssistChg2NoumenonRefSkill(ActorInfo _actorInfo)
    {
        RefSkill _result = null;
        RefSkill.Foreach((RefSkill _refK) =>
        {
            if (_refK.CasterId == 0)
            {
                return false;
            }
            if (_refK.CasterId != _actorInfo.Refdata.Id)
            {
                return false;
            }
            if (_refK.SkillType != SkillType.AssistChg2noumenon)
            {
                return false;
            }
            _result = _refK;
            return true;
        });
        return _result;
    }

    /// <summary>
    /// Sorts the requested skill into one of four handlings. On the outer instance, the two switch
    /// types go to their transition commands, and while in assist any other skill is replaced by
    /// the switch-back skill with instance id 0. Everything else, and every skill on a combine
    /// part, is cast as an ordinary skill. Unknown skill ids are ignored.
    /// </summary>
    public void SetCastSkillCmd( bool _withTarget, ushort _targetInstId, Actor _targetActor, float _targetPosX, float _targetPosZ, float _targetRot, float _x, float _z, float _rot, uint _skillId, uint _skillInstId, bool _raceable, bool _splitDelayExecute = false)
    {
        if (!this.b_activity)
		{
			return;
		}
		if (this.a_actor == null)
		{
			return;
		}
		if (this.n_noumenon2assistCmd != null && this.n_noumenon2assistCmd.IsActivity && this.n_noumenon2assistCmd.ExecuteFlag && !this.n_noumenon2assistCmd.ExecuteEnd)
		{
			return;
		}
		if (this.n_assist2noumenonCmd != null && this.n_assist2noumenonCmd.IsActivity && this.n_assist2noumenonCmd.ExecuteFlag && !this.n_assist2noumenonCmd.ExecuteEnd)
		{
			return;
		}
		RefSkill _refSkill = RefSkill.GetRefData((int)_skillId);
		if (_refSkill == null)
		{
			return;
		}
		bool _skillIsNoumenonChg2assistType = false;
		bool _skillIsAssistChg2noumenonType = false;
        bool _skillIsOrdinaryType = false;
        bool _skillIsCombinePart = false;
		if (!this.b_isCombinePart)
		{
            if (_refSkill.SkillType == SkillType.NoumenonChg2assist)
            {
                _skillIsNoumenonChg2assistType = true;
            }
            else if (_refSkill.SkillType == SkillType.AssistChg2noumenon)
            {
                _skillIsAssistChg2noumenonType = true;
            }
            else if (this.e_behavior == ENetBehavior.assist)
            {
                // Swapping in the switch-back skill turns a cast made while in assist into the
                // return to noumenon, not the skill that was asked for.
                _skillIsAssistChg2noumenonType = true;
                RefSkill _refSkillA = NetBehaviorObj.GetAssistChg2NoumenonRefSkill(this.a_actor.ActorData);
                if (_refSkillA != null)
                {
                    _skillId = (uint)_refSkillA.Id;
                    _skillInstId = 0;
                }
                else
                {
                    CatDebugger.LogError(string.Format("SetCastSkillCmd错误 找不到转换技能配置"));
                    return;
                }
            }
            else
            {
                _skillIsOrdinaryType = true;
            }
        }
		else
		{
            _skillIsOrdinaryType = true;
        }
		// Exactly one flag is set above, so only its branch runs.
		if (_skillIsNoumenonChg2assistType && !_skillIsAssistChg2noumenonType && !_skillIsOrdinaryType && !_skillIsCombinePart)
		{
			this.SetNoumenon2assistCmd(_skillId, _skillInstId, _x, _z, _rot);
		}
		else if (!_skillIsNoumenonChg2assistType && _skillIsAssistChg2noumenonType != false && !_skillIsOrdinaryType && !_skillIsCombinePart)
		{
            this.SetAssist2noumenonCmd(_skillId, _skillInstId);
        }
		else if (!_skillIsNoumenonChg2assistType && !_skillIsAssistChg2noumenonType && _skillIsOrdinaryType != false && !_skillIsCombinePart)
		{
            NetCastSkillCmd _skillCmd = new NetCastSkillCmd();
            _skillCmd.SetLocalTime = this.LocalTimeMs;
            _skillCmd.Raceable = _raceable;
            _skillCmd.WithTarget = _withTarget;
            // With a live target actor, the target position comes from that actor's current
            // position and the passed coordinates are ignored; TargetRot is stored either way.
            if (_withTarget && _targetActor != null)
            {
                _skillCmd.TargetInstId = _targetInstId;
                _skillCmd.TargetActor = _targetActor;
                Vector3 _targetPosV3 = _targetActor.Position;
                _skillCmd.TargetPosV2 = new Vector2(_targetPosV3.x, _targetPosV3.z);
            }
            else
            {
                _skillCmd.TargetPosV2 = new Vector2(_targetPosX, _targetPosZ);
            }
            _skillCmd.TargetRot = _targetRot;
            _skillCmd.CastPosV2 = new Vector2(_x, _z);
            _skillCmd.CastRot = _rot;
            _skillCmd.SkillId = _skillId;
            _skillCmd.SkillInstId = _skillInstId;
            // Queued casts wait for the split delay; immediate ones replace the current behaviour
            // and clear every other command.
            if (_splitDelayExecute)
            {
                this.l_splitCastSkillCmds.Add(_skillCmd);
            }
            else
            {
                this.e_behavior = ENetBehavior.skill;

                this.n_castSkillCmd = _skillCmd;
                if (this.n_idleCmd != null)
                {
                    this.n_idleCmd.Clear();
                }
                if (this.n_noumenon2assistCmd != null)
                {
                    this.n_noumenon2assistCmd.Clear();
                }
                if (this.n_assist2noumenonCmd != null)
                {
                    this.n_assist2noumenonCmd.Clear();
                }
                if (this.n_assistCmd != null)
                {
                    this.n_assistCmd.Clear();
                }
                if (this.n_moveCmd != null)
                {
                    this.n_moveCmd.Clear();
                }
                if (this.n_moveAlongCmd != null)
                {
                    this.n_moveAlongCmd.Clear();
                }
                this.RefreshState();
            }
            // Split copies receive the original arguments, including the passed target
            // coordinates.
            if (!this.n_netHero.IsSplit)
            {
                this.n_netHero.SetSplitCastSkill(_withTarget, _targetInstId, _targetActor, _targetPosX, _targetPosZ, _targetRot, _x, _z, _rot, _skillId, _skillInstId, _raceable);
            }
        }
		else if (!_skillIsNoumenonChg2assistType && !_skillIsAssistChg2noumenonType && !_skillIsOrdinaryType && _skillIsCombinePart != false)
		{
            if (this.n_combinePartBehaviorObj != null)
            {
                this.n_combinePartBehaviorObj.SetCastSkillCmd( _withTarget, _targetInstId, _targetActor, _targetPosX, _targetPosZ, _targetRot, _x, _z, _rot, _skillId, _skillInstId, _raceable, _splitDelayExecute);
            }
            else
            {
                CatDebugger.LogError("SetCastSkillCmd err n_combinePartBehaviorObj is null");
            }
        }
        else
        {
            CatDebugger.LogError("SetCastSkillCmd err");
        }
    }

    /// <summary>
    /// No transition guard here, so a new switch replaces any in-progress one. The command starts
    /// unreached: RefreshState runs the move animation while RefreshPos_TransitionNoumenon2assist
    /// walks the actor to the cast point (_y is the world z), and the switch animation starts on
    /// arrival.
    /// </summary>
    public void SetNoumenon2assistCmd(uint _skillId, uint _skillInstId, float _x, float _y, float _rot)
    {
        if (!this.b_activity)
        {
            return;
        }
        if (this.a_actor == null)
        {
            return;
        }
        this.e_behavior = ENetBehavior.noumenon2assist;
        this.n_noumenon2assistCmd = new NetNoumenon2assistCmd();
        this.n_noumenon2assistCmd.IsActivity = true;
        this.n_noumenon2assistCmd.ExecuteFlag = false;
        this.n_noumenon2assistCmd.IsReach = false;
        this.n_noumenon2assistCmd.SkillId = _skillId;
        this.n_noumenon2assistCmd.SkillInstId = _skillInstId;
        this.n_noumenon2assistCmd.CastPosV2 = new Vector2(_x, _y);
        this.n_noumenon2assistCmd.CastRot = _rot;
        if (this.n_idleCmd != null)
        {
            this.n_idleCmd.Clear();
        }
        if (this.n_assist2noumenonCmd != null)
        {
            this.n_assist2noumenonCmd.Clear();
        }
        if (this.n_assistCmd != null)
        {
            this.n_assistCmd.Clear();
        }
        if (this.n_moveCmd != null)
        {
            this.n_moveCmd.Clear();
        }
        if (this.n_moveAlongCmd != null)
        {
            this.n_moveAlongCmd.Clear();
        }
        if (this.n_castSkillCmd != null)
        {
            this.n_castSkillCmd.Clear();
        }
        this.RefreshState();
    }

    /// <summary>
    /// No walk-in step: RefreshState plays the switch animation at once, and the animation callback
    /// ends it when idle or move is reached.
    /// </summary>
    public void SetAssist2noumenonCmd(uint _skillId, uint _skillInstId)
    {
        if (!this.b_activity)
        {
            return;
        }
        if (this.a_actor == null)
        {
            return;
        }
        this.e_behavior = ENetBehavior.assist2noumenon;
        this.n_assist2noumenonCmd = new NetAssist2noumenonCmd();
        this.n_assist2noumenonCmd.IsActivity = true;
        this.n_assist2noumenonCmd.ExecuteFlag = false;
        this.n_assist2noumenonCmd.SkillId = _skillId;
        this.n_assist2noumenonCmd.SkillInstId = _skillInstId;
        if (this.n_idleCmd != null)
        {
            this.n_idleCmd.Clear();
        }
        if (this.n_noumenon2assistCmd != null)
        {
            this.n_noumenon2assistCmd.Clear();
        }
        if (this.n_assistCmd != null)
        {
            this.n_assistCmd.Clear();
        }
        if (this.n_moveCmd != null)
        {
            this.n_moveCmd.Clear();
        }
        if (this.n_moveAlongCmd != null)
        {
            this.n_moveAlongCmd.Clear();
        }
        if (this.n_castSkillCmd != null)
        {
            this.n_castSkillCmd.Clear();
        }
        this.RefreshState();
    }

    /// <summary>
    /// Leaves the two transition commands alone. It is reached from the animation callback after
    /// ExecuteEnd has been set, so their guard no longer blocks new commands.
    /// </summary>
    public void SetAssistCmd()
    {
        if (!this.b_activity)
        {
            return;
        }
        if (this.a_actor == null)
        {
            return;
        }
        this.e_behavior = ENetBehavior.assist;
        this.n_assistCmd = new NetAssistCmd();
        if (this.n_idleCmd != null)
        {
            this.n_idleCmd.Clear();
        }
        if (this.n_moveCmd != null)
        {
            this.n_moveCmd.Clear();
        }
        if (this.n_moveAlongCmd != null)
        {
            this.n_moveAlongCmd.Clear();
        }
        if (this.n_castSkillCmd != null)
        {
            this.n_castSkillCmd.Clear();
        }
        this.RefreshState();
    }
    #endregion
    
    // 一直在调用,计算别的人计算不了的
	public virtual void ChgSkillMoveState(Vector2 _movePosV2, Vector2 _moveDirV2, float _moveSpeed, bool _stop)
    {
        // Updates the cast command's straight in-skill move, which the frame callback applies to
        // the actor. Ignored unless a cast is running and not complete. A Cpc sends FSStop with
        // the actor's position on stop, otherwise FSSkillMove with the move start and current yaw.
        if (this.b_isCombinePart)
        {
            CatDebugger.LogError("combinePart ChgSkillMoveState");
            return;
        }

        if (!this.b_activity)
		{
			return;
		}
		if(this.a_actor == null)
		{
			return;
		}
		if (!this.IsCastSkill)
		{
			return;
		}
		if (this.n_castSkillCmd == null)
		{
			return;
		}
		if (this.n_castSkillCmd.IsComplete)
		{
			return;
		}
        // MoveTime is the time base for the frame callback's extrapolation, so each call restarts
        // from _movePosV2.
        this.n_castSkillCmd.IsSkillMove = !_stop;
        this.n_castSkillCmd.MovePosV2 = _movePosV2;
        this.n_castSkillCmd.MoveDirV2 = _moveDirV2;
        this.n_castSkillCmd.MoveSpeed = _moveSpeed;
        this.n_castSkillCmd.MoveTime = this.LocalTimeMs;
        if (this.e_netObj == ENetObj.Cpc)
		{
			if (_stop)
			{
				ProtoSender.Send_FSStop(this.n_netHero.InstId, this.a_actor.Position.x, this.a_actor.Position.z, this.n_netHero.DragBackSn, this.DungeonDurationMs, (_protoSend, _protoRecv) => {

				});
			}
			else
			{
				float _chrRotY = this.a_actor.transform.eulerAngles.y;
				float _dirAngle = Mathf.Atan2(_moveDirV2.x, _moveDirV2.y);
                ProtoSender.Send_FSSkillMove(this.n_netHero.InstId, this.SkillInstId, _movePosV2.x, _movePosV2.y, _chrRotY, _dirAngle, this.DungeonDurationMs, (_protoSend, _protoRecv) => {

				});
			}
		}
	}

	// 一直在调用,计算别的人计算不了的
	// 主公技能转向
	public virtual void ChgSkillRotateState(Vector3 _rotateDirV3, bool _stop)
    {
        // Turns the actor during a running cast at the skill's configured speed, scaled down by
        // 10000 (a config value of 50000 gives 5). A Cpc reports a stop with the final yaw, and
        // reports new headings only when they differ from the last one sent by more than 0.01.
        if (this.b_isCombinePart)
        {
            CatDebugger.LogError("combinePart ChgSkillRotateState");
            return;
        }
        if (!this.b_activity)
		{
			return;
		}
		if(this.a_actor == null)
		{
			return;
		}
		if (!this.IsCastSkill)
		{
			return;
		}
		if (this.n_castSkillCmd == null)
		{
			return;
		}
		if (this.n_castSkillCmd.IsComplete)
		{
			return;
		}
		if (_stop)
		{
			this.a_actor.StopFactDirectionWithSpeed();
		}
		else
		{
			RefSkill _skillData = RefSkill.GetRefData((int)this.n_castSkillCmd.SkillId);
			float _speed = _skillData.SkillRotSpeed_f / 10000;
            this.a_actor.FaceDirectionWithSpeed (_rotateDirV3, _speed);
        }
        if (this.e_netObj == ENetObj.Cpc)
        {
            if (_stop)
            {
                ProtoSender.Send_FSSkillRotateStop(this.n_netHero.InstId, this.n_castSkillCmd.SkillInstId, this.a_actor.transform.eulerAngles.y, this.DungeonDurationMs, (_protoSend, _protoRecv) => {

                });
            }
            else
            {
                float _rot = Mathf.Atan2(_rotateDirV3.x, _rotateDirV3.z);
                // LastSKillRotate of 0 is read as nothing sent yet, so a heading of exactly 0 is
                // sent again on every call.
                if (this.n_castSkillCmd.LastSKillRotate == 0 || Mathf.Abs(this.n_castSkillCmd.LastSKillRotate - _rot) > 0.01f)
                {
                    this.n_castSkillCmd.LastSKillRotate = _rot;
                    ProtoSender.Send_FSSkillRotateTo(this.n_netHero.InstId, this.n_castSkillCmd.SkillInstId, _rot, this.DungeonDurationMs, (_protoSend, _protoRecv) => {

                    });
                }
            }
        }
    }

    /// <summary>
    /// Only the outer, active instance takes speed changes; the nested part keeps its initial
    /// RunSpeed.
    /// </summary>
    public void ChgMoveSpeed(float _speed)
    {
        if (this.b_isCombinePart)
        {
            CatDebugger.LogError("combinePart ChgMoveSpeed");
            return;
        }
        if (!this.b_activity)
        {
            return;
        }
        this.f_speed = _speed;
    }

    /// <summary>
    /// Permanently deactivates the object and its nested part, clears every current command and
    /// detaches from the actor; after this every setter and callback returns at once. The split
    /// queues are left as they are.
    /// </summary>
    public void Clear()
    {
        this.b_activity = false;
        if (n_combinePartBehaviorObj != null)
        {
            this.n_combinePartBehaviorObj.Clear();
        }
        if (this.n_idleCmd != null)
        {
            this.n_idleCmd.Clear();
        }
        if (this.n_noumenon2assistCmd != null)
        {
            this.n_noumenon2assistCmd.Clear();
        }
        if (this.n_assist2noumenonCmd != null)
        {
            this.n_assist2noumenonCmd.Clear();
        }
        if (this.n_assistCmd != null)
        {
            this.n_assistCmd.Clear();
        }
        if (this.n_moveCmd != null)
        {
            this.n_moveCmd.Clear();
        }
        if (this.n_moveAlongCmd != null)
        {
            this.n_moveAlongCmd.Clear();
        }
        if (this.n_castSkillCmd != null)
        {
            this.n_castSkillCmd.Clear();
        }
        // Removal uses the same delegate instances that were added in the constructor, so it must
        // come before the fields are set to null below.
        a_actor.OnAnimationState -= OnAnimationState;
        a_actor.OnFrameUpdate -= OnFrameUpdate;
        a_actor.SFXEventHelperCache.SkillCompleteEvent -= OnSkillComplete;
		a_actor.OnSkillHit -= OnSkillHit;
        a_actor.OnBulletHit -= OnBulletHit;
        a_actor.OnTrapHit -= OnTrapHit;
        a_actor.OnCasterTrapHit -= OnCasterTrapHit;
        OnAnimationState = null;
		OnFrameUpdate = null;
		OnSkillComplete = null;
		OnSkillHit = null;
        OnBulletHit = null;
        OnTrapHit = null;
        OnCasterTrapHit = null;
    }

    // 清除行为，关联回原位置
    public void ClearBehavior()
    {
        // Does nothing for a dead hero. A split copy drops its pending delayed commands. The hero
        // is then put idle at its current position, which counts as reached at once because the
        // distance is zero.
        if (this.n_netHero.IsDead)
        {
            return;
        }
        if (this.n_netHero.IsSplit)
        {
            // 清除本地思维
            this.l_splitIdleCmds.Clear();
            this.l_splitMoveCmds.Clear();
            this.l_splitMoveAlongCmds.Clear();
            this.l_splitCastSkillCmds.Clear();
        }
        this.SetIdleCmd(new Vector2(this.a_actor.Position.x, this.a_actor.Position.z), false);
    }

    #region "Refresh State"

    /// <summary>
    /// Maps the current behaviour to an animation state. It runs after every setter and on every
    /// frame, so each Enter* method must be safe to call repeatedly. Dead heroes are left
    /// untouched.
    /// </summary>
    protected void RefreshState()
    {
        if (!this.b_activity)
        {
            return;
        }
        if (this.n_netHero.IsDead)
        {
            return;
        }
        switch (this.e_behavior)
        {
            case ENetBehavior.idle:
                if (this.n_idleCmd == null)
                {
                    break;
                }
                // Once the actor has stood, ExecuteEnd stops later frames from calling Stand
                // again.
                if (this.n_idleCmd.ExecuteEnd)
                {
                    break;
                }
                // An unreached idle target keeps the run animation until RefreshPos_TransitionIdle
                // marks it reached.
                if (this.n_idleCmd.IsReach)
                {
                    this.EnterIdleState();
                }
                else
                {
                    this.EnterMoveState();
                }
                break;
            case ENetBehavior.noumenon2assist:
                if (this.n_noumenon2assistCmd == null)
                {
                    break;
                }
                if (this.n_noumenon2assistCmd.IsReach)
                {
                    this.EnterNoumenon2assistState();
                }
                else
                {
                    this.EnterMoveState();
                }
                break;
            case ENetBehavior.assist:
                // EnterAssistState keeps no execute flag, so Play is called on each RefreshState
                // while in assist.
                this.EnterAssistState();
                break;
            case ENetBehavior.assist2noumenon:
                this.EnterAssist2noumenonState();
                break;
            case ENetBehavior.move:
            case ENetBehavior.moveAlong:
                this.EnterMoveState();
                break;
            case ENetBehavior.skill:
                this.EnterCastSkillState();
                break;
            default:
                CatDebugger.LogError("指令类型错误");
                break;
        }
    }

    private void EnterIdleState()
    {
        // Standing waits while a hit presentation is pending; the frame callback retries on later
        // frames.
        if (this.a_actor.AttackedDeal.WaitForHitPresent)
        {
            return;
        }
        this.a_actor.Stand();
        this.n_idleCmd.ExecuteEnd = true;
    }

    private void EnterNoumenon2assistState()
    {
        if (this.n_noumenon2assistCmd == null)
        {
            return;
        }
        // ExecuteFlag makes the switch animation play only once, although RefreshState runs every
        // frame.
        if (this.n_noumenon2assistCmd.ExecuteFlag)
        {
            return;
        }
        RefSkill _refSkill = RefSkill.GetRefData((int)this.n_noumenon2assistCmd.SkillId);
        if (_refSkill != null)
        {
            this.a_actor.Play(_refSkill.AnimatorStateName, _refSkill.BaseLayerAction);
            this.n_noumenon2assistCmd.ExecuteFlag = true;
        }
        else
        {
            CatDebugger.LogError("EnterNoumenon2assistState can not find RefSkill");
        }
    }

    private void EnterAssist2noumenonState()
    {
        if (this.n_assist2noumenonCmd == null)
        {
            return;
        }
        if (this.n_assist2noumenonCmd.ExecuteFlag)
        {
            return;
        }
        RefSkill _refSkill = RefSkill.GetRefData((int)this.n_assist2noumenonCmd.SkillId);
        if (_refSkill != null)
        {
            this.a_actor.Play(_refSkill.AnimatorStateName, _refSkill.BaseLayerAction);
            this.n_assist2noumenonCmd.ExecuteFlag = true;
        }
        else
        {
            CatDebugger.LogError("EnterAssist2noumenonState can not find RefSkill");
        }
    }

    private void EnterAssistState()
    {
        this.a_actor.Play("Skill_1_M", 0);
    }

    /// <summary>
    /// Run is called only when the base layer is not already in a move-tagged state, so repeated
    /// calls do not restart the run, and it waits while a hit presentation is pending.
    /// </summary>
    private void EnterMoveState()
    {
        if (this.a_actor.AttackedDeal.WaitForHitPresent)
        {
            return;
        }
        if (this.a_actor.AnimatorStateInfo_BaseLayer.tagHash != this.MoveTagHash)
        {
            this.a_actor.NormalizeSpeed = 1.0f;
            this.a_actor.Run();
        }
    }
    
    /// <summary>
    /// Starts the cast once: it snaps the actor to the cast position and yaw, aims the skill, and
    /// plays it. Ground skills aim at TargetPosV2 with y 0. Targeted skills take the target's
    /// transform and position, and a direction built from TargetRot in degrees, e.g. 90 gives
    /// (1,0,0). Config or skill-info errors leave ExecuteFlag false, so the next frame tries again.
    /// </summary>
    private void EnterCastSkillState()
    {
        if (this.n_castSkillCmd == null)
        {
            CatDebugger.LogError("EnterCastSkillState err");
            return;
        }
        if (this.n_castSkillCmd.ExecuteFlag)
        {
            return;
        }

        this.a_actor.Position = new Vector3(this.n_castSkillCmd.CastPosV2.x, this.a_actor.Position.y, this.n_castSkillCmd.CastPosV2.y);
        this.a_actor.FaceDirectionImmediately(this.n_castSkillCmd.CastRot);

        int _skillId = (int)this.n_castSkillCmd.SkillId;

        RefSkill _refSkill = RefSkill.GetRefData(_skillId);
		if (_refSkill == null)
		{
			CatDebugger.LogError(string.Format("技能配置错误 角色ID {0} 技能ID {1}", this.a_actor.ActorData.Refdata.Id, _skillId));
			return;
		}

        ActorSkillInfo _skillInfo = this.a_actor.ActorData.SkillMgr.GetSkillInfo(_skillId);
		if (_skillInfo == null)
		{
			CatDebugger.LogError(string.Format("技能释放错误 技能ID {0} actorId {1}", _skillId, this.a_actor.ActorData.Refdata.Id));
			return;
		}

        if (_refSkill.SkillType == SkillType.Ground)
        {
            _skillInfo.SetTargetPos(new Vector3(this.n_castSkillCmd.TargetPosV2.x, 0, this.n_castSkillCmd.TargetPosV2.y));
        }
        else
        {
            if (this.n_castSkillCmd.WithTarget && this.n_castSkillCmd.TargetActor != null)
            {
                _skillInfo.SetTarget(this.n_castSkillCmd.TargetActor.transform);
                _skillInfo.SetTargetPos(this.n_castSkillCmd.TargetActor.Position);
                float _rotY = Mathf.PI * this.n_castSkillCmd.TargetRot / 180.0f;
                _skillInfo.SetTargetRot(new Vector3(Mathf.Sin(_rotY), 0.0f, Mathf.Cos(_rotY)).normalized);
                this.a_actor.TargetActor = this.n_castSkillCmd.TargetActor;

                // 瞬间转过去 当前无匹配
                if (this.a_actor.TargetActor != null)
                {
                    // The target is also turned to the server's TargetRot at once.
                    this.a_actor.TargetActor.FaceDirectionImmediately(this.n_castSkillCmd.TargetRot);
                }
            }
        }

        // The instance id is copied to the SFX helper before the animation starts, so events
        // raised by the skill can carry it.
        this.n_castSkillCmd.ExecuteFlag = true;
        this.a_actor.SFXEventHelperCache.skillInstId = this.n_castSkillCmd.SkillInstId;

		// Actors whose Refdata has a CombinedPartId cast through the combined actor's Attack; all
		// others play the animation directly.
		if (this.a_actor.ActorData.Refdata.CombinedPartId != 0)
		{
			this.a_combineActor.Attack(_skillId, _refSkill.AnimatorStateName, _refSkill.BaseLayerAction);
		}
		else
		{
            this.a_actor.Play(_refSkill.AnimatorStateName, _refSkill.BaseLayerAction);
        }
        
    }

    /// <summary>
    /// True only while active, in skill behaviour, with a cast command present; the skill accessors
    /// below return 0 or false otherwise.
    /// </summary>
    public bool IsCastSkill
    {
        get
        {
            return this.b_activity && this.e_behavior == ENetBehavior.skill && this.n_castSkillCmd != null;
        }
    }

    /// <summary>
    /// A new skill may start once the current one is marked complete, either by the complete event
    /// or by leaving the skill animation.
    /// </summary>
    public bool CanCastSkill
    {
        get
        {
            return this.IsCastSkill && this.n_castSkillCmd.IsComplete;
        }
    }

    public uint SkillId
    {
        get
        {
            if (!this.IsCastSkill)
            {
                return 0;
            }
            return this.n_castSkillCmd.SkillId;
        }
    }

    public uint SkillInstId
    {
        get
        {
            if (!this.IsCastSkill)
            {
                return 0;
            }
            return this.n_castSkillCmd.SkillInstId;
        }
    }

    public bool SkillWithTarget
    {
        get
        {
            if (!this.IsCastSkill)
            {
                return false;
            }
            return this.n_castSkillCmd.WithTarget;
        }
    }

    /// <summary>
    /// Without a target, returns the caster's own position.
    /// </summary>
    public Vector2 SkillTargetNetHeroPosV2
    {
        get
        {
            if (!this.SkillWithTarget)
            {
                Vector3 _heroPosV3 = this.a_actor.Position;
                return new Vector2(_heroPosV3.x, this.a_actor.Position.z);
            }
            return this.n_castSkillCmd.TargetPosV2;
        }
    }

    /// <summary>
    /// 0 when there is no live target actor.
    /// </summary>
    public float SkillTargetNetHeroRadius
    {
        get
        {
            if (!this.SkillWithTarget || this.n_castSkillCmd.TargetActor == null)
            {
                return 0;
            }
            return this.n_castSkillCmd.TargetActor.ActorRadius;
        }
    }

    /// <summary>
    /// Tornado and Turret body states never lock input. A requested normal attack is locked until
    /// the current skill completes. Any other request is free while the current skill is a normal
    /// attack and locked otherwise. Example with normal attacks [101,102]: while 201 runs, a
    /// request for 101 is locked until 201 completes, and a request for 301 stays locked; while 101
    /// runs, 301 is free.
    /// </summary>
    public bool IsLockSkillInput(uint _skillId)
    {
        if (!this.IsCastSkill)
        {
            return false;
        }
        RefSkill _refSkill = RefSkill.GetRefData((int)this.SkillId);
        if (_refSkill.BodyState == EActorBodyState.Tornado || _refSkill.BodyState == EActorBodyState.Turret)
        {
            return false;
        }
        bool _inputIsNormalAttack = false;
        bool _currIsNormalAttack = false;
        List<int> _normalAttack = this.a_actor.ActorData.Refdata.normalAttack;
        for (int i = 0; i < _normalAttack.Count; i++)
        {
            if ((int)_skillId == _normalAttack[i])
            {
                _inputIsNormalAttack = true;
            }
            if ((int)this.n_castSkillCmd.SkillId == _normalAttack[i])
            {
                _currIsNormalAttack = true;
            }
        }
        if (_inputIsNormalAttack)
        {
            if (n_castSkillCmd.IsComplete)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else if (_currIsNormalAttack)
        {
            return false;
        }
        return true;
    }

    // 当前是否锁定移动输入
    public bool IsLockMoveInput()
    {
        // Movement is locked only during an incomplete cast whose body state is neither Tornado
        // nor Turret.
        if (!this.IsCastSkill)
        {
            return false;
        }
        if (this.n_castSkillCmd.IsComplete)
        {
            return false;
        }
        RefSkill _refSkill = RefSkill.GetRefData((int)this.SkillId);
        if (_refSkill.BodyState == EActorBodyState.Tornado || _refSkill.BodyState == EActorBodyState.Turret)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region "指令刷新位置控制"

    /// <summary>
    /// One local Cpc step along the move command's direction at f_speed for this frame, e.g. speed
    /// 6 at 1/60 s gives 0.1 units. The navigation check adjusts the target in place, and its First
    /// value records whether the step slid along an obstacle.
    /// </summary>
    private void RefreshPos_MoveCtrl()
	{
		if (this.e_netObj != ENetObj.Cpc)
		{
			return;
		}
        if (this.e_behavior != ENetBehavior.move)
        {
            return;
        }
        if (this.n_moveCmd == null)
        {
            return;
        }
        if (!this.n_moveCmd.IsActivity)
        {
            return;
        }
        Vector2 _from;
		Vector2 _to;
        PF.Vector _v;
        // A Vector3 built from x and z converts to a Vector2 of (x, z), so _from is the actor's
        // ground position.
        _from = (Vector2)(new Vector3(a_actor.Position.x, a_actor.Position.z));
        _to = _from + n_moveCmd.DirV2 * this.f_speed * Time.deltaTime;
        _v = new PF.Vector(_to.x, _to.y);
        // 碰撞检测
        if (this.a_actor.PathFindingAI.TrySetAndAdjustPos(new PF.Vector(_from.x, _from.y), ref _v, new PF.Vector(n_moveCmd.DirV2.x, n_moveCmd.DirV2.y)).First)
        {
            this.n_moveCmd.Slide = true;
        }
        else
        {
            this.n_moveCmd.Slide = false;
        }
        this.a_actor.Position = new Vector3(_v._x, a_actor.Position.y, _v._z);
    }

    /// <summary>
    /// Remote dead reckoning for Opc. The expected point is PosV2 plus DirV2 times speed times the
    /// seconds since Time, adjusted by the navigation mesh. The actor is lerped toward it only when
    /// more than 1 unit away, and never backwards against the command's direction. Example: start
    /// (0,0), direction (1,0), speed 5, 400 ms gives (2,0); an actor at (0.5,0) with a 0.02 s frame
    /// moves 10% of the way, to (0.65,0).
    /// </summary>
    private void RefreshPos_MoveVector()
	{
		if (this.e_netObj != ENetObj.Opc)
		{
			return;
		}
		if (this.e_behavior != ENetBehavior.move)
		{
			return;
		}
		if (this.n_moveCmd == null)
		{
			return;
		}
		if (!this.n_moveCmd.IsActivity)
		{
			return;
		}

		// 内插补点 根据时间算出当前需要的坐标位置
		uint _currTimeMs = this.LocalTimeMs;
		uint _deltaTimeMs = _currTimeMs - this.n_moveCmd.Time;
		// LastTime records this frame so a following SetMoveCmd can keep extrapolating from it.
		this.n_moveCmd.LastTime = this.LocalTimeMs;
		float _moveTimeS = _deltaTimeMs / 1000.0f;
		Vector2 _currPosV2 = this.n_moveCmd.PosV2 + this.n_moveCmd.DirV2 * _moveTimeS * this.f_speed;
		Vector2 _finalPosV2 = _currPosV2;
		PF.Vector _preV = new PF.Vector(_currPosV2.x, _currPosV2.y);
        PF.Pair<bool, bool> _result = this.a_actor.PathFindingAI.TrySetAndAdjustPos(new PF.Vector(this.n_moveCmd.PosV2.x, this.n_moveCmd.PosV2.y), ref _preV, new PF.Vector(n_moveCmd.DirV2.x, n_moveCmd.DirV2.y));
        if (_result.First)
        {
            this.n_moveCmd.Slide = true;
        }
        else
        {
            this.n_moveCmd.Slide = false;
        }
        _currPosV2 = new Vector2(_preV._x, _preV._z);
        Vector3 _tmpV3 = this.a_actor.Position;
		Vector2 _chrPosV2 = new Vector2(_tmpV3.x, _tmpV3.z);

		Vector2 _newPosV2;
		Vector2 _delta = _chrPosV2 - _currPosV2; 
		// Within one unit (squared distance 1 or less) the actor stays put, so small gaps are left
		// as they are.
		if (_delta.SqrMagnitude() > 1.0f)
		{
			_newPosV2 = Vector2.Lerp(_chrPosV2, _currPosV2, Time.deltaTime * this.f_speed);
		}
		else
		{
			_newPosV2 = _chrPosV2;
        }

		Vector2 _currDir = (_finalPosV2 - this.n_moveCmd.PosV2).normalized;
		Vector2 _lerpDir = (_newPosV2 - _chrPosV2).normalized;

		float _dot = Vector2.Dot(_currDir, _lerpDir);
		// A lerp step that is perpendicular to, or against, the command's direction is cancelled,
		// so the actor never steps back. A zero-length step also ends up here.
		if (_dot < 0.0001f)
		{
            Vector3 _curChrPosV3 = this.a_actor.Position;
			_newPosV2 = new Vector2(_curChrPosV3.x, this.a_actor.Position.z);
		}

		Vector3 _newPosV3 = new Vector3(_newPosV2.x, this.a_actor.Position.y, _newPosV2.y);
		// When sliding, the actor faces the command's own heading instead of its adjusted step, so
		// it does not turn along the wall.
		if (!this.n_moveCmd.Slide)
		{
            this.a_actor.FaceDirection(_newPosV3 - this.a_actor.Position);
        }
		else
		{
            this.a_actor.FaceDirection(new Vector3(_finalPosV2.x, this.a_actor.Position.y, _finalPosV2.y) - new Vector3(this.n_moveCmd.PosV2.x, this.a_actor.Position.y, this.n_moveCmd.PosV2.y));
        }

        this.a_actor.Position = _newPosV3;
    }

    /// <summary>
    /// Advances along the path by Speed times the seconds since LastUpdateTime, crossing as many
    /// segment ends as that distance covers. JudgeReach can end the move early, and the last point
    /// always ends it. Example: points (0,0),(2,0),(2,3), speed 4, 750 ms gives 3 units: the first
    /// 2 units finish segment 0, the next 1 unit reaches (2,1) on segment 1.
    /// </summary>
    private void RefreshPos_MoveAlong()
	{
		if (this.e_behavior != ENetBehavior.moveAlong)
		{
			return;
		}
		if (this.n_moveAlongCmd == null)
		{
			return;
		}
		if (!this.n_moveAlongCmd.IsActivity)
		{
			return;
		}
		if (this.n_moveAlongCmd.IsReach)
		{
			return;
		}

		uint _currTimeMs = this.LocalTimeMs;
		float _deltaMoveLength = this.n_moveAlongCmd.Speed * ((_currTimeMs - this.n_moveAlongCmd.LastUpdateTime) / 1000.0f);

		while (_deltaMoveLength > 0.0f)
		{
			if (_deltaMoveLength >= this.n_moveAlongCmd.SegLengthLeft)
			{
				_deltaMoveLength -= this.n_moveAlongCmd.SegLengthLeft;
				this.n_moveAlongCmd.SegIdx++;
				// Passing the last segment snaps PosV2 to the final point and clamps SegIdx to the
				// last index, so later calls return early via IsReach.
				if (this.n_moveAlongCmd.SegIdx >= this.n_moveAlongCmd.PosV2s.Count - 1)
				{
					this.n_moveAlongCmd.PosV2 = this.n_moveAlongCmd.PosV2s[this.n_moveAlongCmd.PosV2s.Count - 1];
					this.n_moveAlongCmd.SegIdx = (ushort)(this.n_moveAlongCmd.PosV2s.Count - 1);
					this.n_moveAlongCmd.IsReach = true;
					break;
				}
				Vector2 _del = this.n_moveAlongCmd.PosV2s[this.n_moveAlongCmd.SegIdx + 1] - this.n_moveAlongCmd.PosV2s[this.n_moveAlongCmd.SegIdx];
				this.n_moveAlongCmd.SegLengthLeft = _del.magnitude;
				this.n_moveAlongCmd.DirV2 = _del.normalized;
				this.n_moveAlongCmd.PosV2 = this.n_moveAlongCmd.PosV2s[this.n_moveAlongCmd.SegIdx];

				this.n_moveAlongCmd.JudgeReach();
				if (this.n_moveAlongCmd.IsReach)
				{
					break;
				}
			}
			else
			{
				this.n_moveAlongCmd.SegLengthLeft -= _deltaMoveLength;
				this.n_moveAlongCmd.PosV2 = this.n_moveAlongCmd.PosV2 + this.n_moveAlongCmd.DirV2 * _deltaMoveLength;
				this.n_moveAlongCmd.JudgeReach();
				break;
			}
		}

        Vector3 _newPosV3 = new Vector3(this.n_moveAlongCmd.PosV2.x, this.a_actor.Position.y, this.n_moveAlongCmd.PosV2.y);
        this.a_actor.FaceDirection(_newPosV3 - this.a_actor.Position);
        // The path point advances at the command's Speed, but the actor is smoothed toward it with
        // f_speed; the extra 0.25 keeps it closing at least a quarter of the gap each frame.
        this.a_actor.Position = Vector3.Lerp(this.a_actor.Position, _newPosV3, Time.deltaTime * this.f_speed + 0.25f);

        // Storing the time ensures that each call only adds the distance travelled since the
        // previous call.
        this.n_moveAlongCmd.LastUpdateTime = _currTimeMs;
	}

	/// <summary>
	/// Same segment walk as RefreshPos_MoveAlong, but driven by the path stored in the cast command
	/// during a skill and stopping when the cast completes.
	/// </summary>
	private void RefreshPos_SkillMoveAlong()
    {
		if (this.e_behavior != ENetBehavior.skill)
		{
			return;
		}
		if (this.n_castSkillCmd == null)
		{
			return;
		}
		if (!this.n_castSkillCmd.IsActivity)
		{
			return;
		}
		if (!this.n_castSkillCmd.IsSkillMoveAlong)
		{
			return;
		}
		if (this.n_castSkillCmd.IsReach)
		{
			return;
		}

		uint _currTimeMs = this.LocalTimeMs;
		float _deltaMoveLength = this.n_castSkillCmd.Speed * ((_currTimeMs - this.n_castSkillCmd.LastUpdateTime) / 1000.0f);

		while (_deltaMoveLength > 0.0f)
		{
			if (_deltaMoveLength >= this.n_castSkillCmd.SegLengthLeft)
			{
				_deltaMoveLength -= this.n_castSkillCmd.SegLengthLeft;
				this.n_castSkillCmd.SegIdx++;
				if (this.n_castSkillCmd.SegIdx >= this.n_castSkillCmd.PosV2s.Count - 1)
				{
					this.n_castSkillCmd.PosV2 = this.n_castSkillCmd.PosV2s[this.n_castSkillCmd.PosV2s.Count - 1];
					this.n_castSkillCmd.SegIdx = (ushort)(this.n_castSkillCmd.PosV2s.Count - 1);
					this.n_castSkillCmd.IsReach = true;
					break;
				}
				Vector2 _del = this.n_castSkillCmd.PosV2s[this.n_castSkillCmd.SegIdx + 1] - this.n_castSkillCmd.PosV2s[this.n_castSkillCmd.SegIdx];
				this.n_castSkillCmd.SegLengthLeft = _del.magnitude;
				this.n_castSkillCmd.DirV2 = _del.normalized;
				this.n_castSkillCmd.PosV2 = this.n_castSkillCmd.PosV2s[this.n_castSkillCmd.SegIdx];

				this.n_castSkillCmd.JudgeReach();
				if (this.n_castSkillCmd.IsReach)
				{
					break;
				}
			}
			else
			{
				this.n_castSkillCmd.SegLengthLeft -= _deltaMoveLength;
				this.n_castSkillCmd.PosV2 = this.n_castSkillCmd.PosV2 + this.n_castSkillCmd.DirV2 * _deltaMoveLength;
				this.n_castSkillCmd.JudgeReach();
				break;
			}
		}

        Vector3 _targetPosV3 = new Vector3(this.n_castSkillCmd.PosV2.x, this.a_actor.Position.y, this.n_castSkillCmd.PosV2.y);
        this.a_actor.FaceDirection(_targetPosV3 - this.a_actor.Position);
        this.a_actor.Position = Vector3.Lerp(this.a_actor.Position, _targetPosV3, Time.deltaTime * this.f_speed + 0.25f);

        this.n_castSkillCmd.LastUpdateTime = _currTimeMs;
    }

	/// <summary>
	/// Slides the actor to the idle target. The target counts as reached within two 60 fps frames
	/// of travel at f_speed (speed 6 gives 0.2 units) and the actor then snaps onto it. Otherwise
	/// it covers deltaTime * f_speed + 0.25 of the gap (0.346 at 16 ms and speed 6) and faces the
	/// step it made.
	/// </summary>
	private void RefreshPos_TransitionIdle()
	{
		if (this.e_behavior != ENetBehavior.idle)
		{
			return;
		}
		if (this.n_idleCmd == null)
		{
			return;
		}
		if (!this.n_idleCmd.IsActivity)
		{
			return;
		}
		if (this.n_idleCmd.IsReach)
		{
			return;
		}
        Vector3 _chrPosV3 = this.a_actor.Position;
		Vector2 _currentChrPosV2 = new Vector2(_chrPosV3.x, _chrPosV3.z);
		float _currentDis = (this.n_idleCmd.PosV2 - _currentChrPosV2).magnitude;
		if (_currentDis < (1.0f / 60.0f) * this.f_speed * 2)
        {
			this.n_idleCmd.IsReach = true;
            this.a_actor.Position = new Vector3(this.n_idleCmd.PosV2.x, _chrPosV3.y, this.n_idleCmd.PosV2.y);
		}
		else
		{
			_currentChrPosV2 = Vector2.Lerp(_currentChrPosV2, this.n_idleCmd.PosV2, Time.deltaTime * this.f_speed + 0.25f);
            this.a_actor.Position = new Vector3(_currentChrPosV2.x, _chrPosV3.y, _currentChrPosV2.y);
            this.a_actor.FaceDirection(this.a_actor.Position - _chrPosV3);
        }
    }

	/// <summary>
	/// Same approach-and-snap as the idle transition, aimed at the switch's CastPosV2; reaching it
	/// lets RefreshState start the switch animation.
	/// </summary>
	private void RefreshPos_TransitionNoumenon2assist()
	{
		if (this.e_behavior != ENetBehavior.noumenon2assist)
		{
			return;
		}
		if (this.n_noumenon2assistCmd == null)
		{
			return;
		}
		if (!this.n_noumenon2assistCmd.IsActivity)
		{
			return;
		}
		if (this.n_noumenon2assistCmd.IsReach)
		{
			return;
		}
        Vector3 _chrPosV3 = this.a_actor.Position;
		Vector2 _currentChrPosV2 = new Vector2(_chrPosV3.x, _chrPosV3.z);
		float _currentDis = (this.n_noumenon2assistCmd.CastPosV2 - _currentChrPosV2).magnitude;
		if (_currentDis < (1.0f / 60.0f) * this.f_speed * 2)
		{
			this.n_noumenon2assistCmd.IsReach = true;
            this.a_actor.Position = new Vector3(this.n_noumenon2assistCmd.CastPosV2.x, _chrPosV3.y, this.n_noumenon2assistCmd.CastPosV2.y);
		}
		else
		{
			_currentChrPosV2 = Vector2.Lerp(_currentChrPosV2, this.n_noumenon2assistCmd.CastPosV2, Time.deltaTime * this.f_speed + 0.25f);
            this.a_actor.Position = new Vector3(_currentChrPosV2.x, _chrPosV3.y, _currentChrPosV2.y);
            this.a_actor.FaceDirection(this.a_actor.Position - _chrPosV3);
        }
    }

    #endregion
}
