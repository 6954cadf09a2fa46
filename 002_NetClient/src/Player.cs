/*
 * Specializes the actor for the player. AddComponects attaches path finding, hit handling,
 * effects, animation, AI and the player action controller, plus weapon and combo trails when the
 * present info asks for them. Animation callbacks stop active trails and any pending skill
 * warning. Movement defers to path finding when UsePathFinding is set and keeps that position in
 * step with the actor. RefreshTargetActor falls back to choosing between an enemy and a breakable
 * in front, and Attack patches combo animations during a run transition.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : Actor
{
    private TrailEventController trailEventController;

    public float PriorTargetAngle = 60f;

    public Player() : base() { }

    public static int WalkState = BaseActionObj.RunState + 10;

    protected sealed override void OnStart()
    {
        base.OnStart();
    }

    /// <summary>
    /// 通天塔设计用的QTE脚本组件添加
    /// </summary>
    public void AddComponentForGuild()
    {
        // Unlike AddComponects, this adds no hit handling and no trails.
        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);
        SFXEventHelperCache = UGUITool.AddMissingComponent<SFXEventHelper>(transform);

        animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
        ai = UGUITool.AddMissingComponent<ControledActorAI>(transform);
        actionController = UGUITool.AddMissingComponent<PlayerActionCtrl>(transform);
    }

    protected sealed override void AddComponects()
    {
        base.AddComponects();

        //通天塔状态加载移动检测  所有状态都要添加，否则卡顿
        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);
		attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(transform);
        SFXEventHelperCache = UGUITool.AddMissingComponent<SFXEventHelper>(transform);

        animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
        ai = UGUITool.AddMissingComponent<ControledActorAI>(transform);
        actionController = UGUITool.AddMissingComponent<PlayerActionCtrl>(transform);

        if (m_ActorPresentInfo != null)
        {

            if (m_ActorPresentInfo.hasTrailEventController)
            {
                trailEventController = UGUITool.AddMissingComponent<TrailEventController>(transform);

                if (m_ActorPresentInfo.TrailList != null)
                {
                    // Each listed name is looked up under this actor; names with no child or no
                    // XWeaponTrail are skipped, so the trail list may be only partly filled.
                    for (int i = 0; i < m_ActorPresentInfo.TrailList.Length; i++)
                    {
                        Transform traillongTempTrans = transform.Find(m_ActorPresentInfo.TrailList[i]);
                        if (traillongTempTrans)
                        {
                            Xft.XWeaponTrail trailTemp = traillongTempTrans.GetComponent<Xft.XWeaponTrail>();
                            if (trailTemp)
                            {
                                trailEventController.ProTraillong.Add(trailTemp);
                            }
                        }
                    }
                }

            }

            if ( !string.IsNullOrEmpty(m_ActorPresentInfo.hitPos) ) {
                attackedDeal.hitPos = transform.Find(m_ActorPresentInfo.hitPos);
            }

            if (m_ActorPresentInfo.hasComboTrail)
            {
                ComboTrailCache = UGUITool.AddMissingComponent<ComboTrail>(transform);
                ComboTrailCache.ShaderType = m_ActorPresentInfo.shaderType;
                ComboTrailCache.ghostColor = m_ActorPresentInfo.ghostColor;

                // Body and Weapon are filled only when the renderers are skinned meshes; other
                // renderer types leave them unset.
                if (BodyRender && BodyRender is SkinnedMeshRenderer)
                {
                    ComboTrailCache.Body = (object)BodyRender as SkinnedMeshRenderer;
                }
                if (WeaponRender && WeaponRender is SkinnedMeshRenderer)
                {
                    ComboTrailCache.Weapon = (object)WeaponRender as SkinnedMeshRenderer;
                }
            }
        }
    }

    protected override void AnimationEnd(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        base.AnimationEnd(_layer, _enterStateInfo, _exitStateInfo);

        if(trailEventController != null && trailEventController.IsTrailActive())
        {
            trailEventController.Stop();
        }

        // Ending an animation while the player controller still waits on a skill warning stops its
        // warning effect.
        PlayerActionCtrl t_PlayerActionCtrl = actionController as PlayerActionCtrl;
        if(t_PlayerActionCtrl && t_PlayerActionCtrl.WarnningWaitFlag)
        {
            t_PlayerActionCtrl.StopWarningEffect();
        }
    }

    protected sealed override void OnInit()
    {
        base.OnInit();

        ActorType = EActorType.Player;
    }

    protected sealed override void AnimationStateChange(int _layer, AnimatorStateInfo _oldStateInfo, AnimatorStateInfo _newStateInfo)
    {
        // Trails are stopped on state changes only when not attacking, so an attack keeps its
        // trail across states until AnimationEnd.
        if (!IsAttacking && trailEventController != null && trailEventController.IsTrailActive())
        {
            trailEventController.Stop();
        }

        base.AnimationStateChange(_layer, _oldStateInfo, _newStateInfo);

    }

    protected sealed override bool DoMove(Vector3 _motion, bool _force = false)
    {
        bool t_ReturnBoo = true;
        // With path finding on, a step that comes within 0.5 of another actor is refused in
        // RunStop_1 or RunIdle. It returns false without calling the base move, and any other
        // state moves normally.
        if (UsePathFinding && PathFindingAI != null)
        {
            Vector3 t_PosNext = Position + _motion;
            Actor t_Actorcollider = PathFindingAI.CollideWithOther(t_PosNext, 0.5f);
            if (t_Actorcollider != null)
            {
                AnimatorStateInfo t_AnimatorState = AnimatorStateInfo_BaseLayer;
                if (t_AnimatorState.IsName("RunStop_1") || AnimatorStateInfo_BaseLayer.IsName("RunIdle"))
                {
                    return false;
                }
            }
        }

        t_ReturnBoo =  base.DoMove(_motion, _force);

        return t_ReturnBoo;
    }

    public sealed override bool IsActorCanMove(Vector3 _dstPos)
    {
        bool canMove = true;

        canMove = base.IsActorCanMove(_dstPos);
        return canMove;
    }

    public sealed override void OnHit(HitData _hitData)
    {
        base.OnHit(_hitData);

        comboInput = global::ComboInputState.HitPost;
    }

    public sealed override void OnAttackAction(int _skillId)
    {
        StopFaceDirection();   // 停止之前的看向

        base.OnAttackAction(_skillId);

        comboInput = global::ComboInputState.HitBefore;
    }

    public sealed override bool RefreshTargetActor(float _sqrDist)
    {
        // A target found by the base search wins; otherwise the enemy and breakable searches below
        // run, and the method returns true either way.
        if( base.RefreshTargetActor( _sqrDist ) )
        {
            return true;
        }

        DungeonStage t_Stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> atkedList = t_Stage.BattleMgr.GetOtherGroupActorList( ActorData.GroupID );
        TargetActor = BaseBattleManager.GetShooterAtkTarget(atkedList, Position, Direction, AlertRanges,360f );

        TargetBreakable = GetBreakableTarget();

        // When both exist, an enemy within 30 degrees of the facing competes on distance, and one
        // further off is dropped. An enemy 5 away at 20 degrees loses to a breakable 3 away, and
        // one at 45 degrees loses whatever the distances.
        if(TargetActor != null && TargetBreakable != null)
        {
            float t_angle = VectorUtil.GetVectorAngleXZ(Direction, TargetActor.transform.position - Position);
            t_angle = Mathf.Abs(t_angle);
            if ( t_angle <= 30.0f )
            {
                if( Vector3.Distance( Position, TargetActor.Position)>Vector3.Distance( Position, TargetBreakable.transform.position))
                {
                    TargetActor = null;
                }
                else
                {
                    TargetBreakable = null;
                }
            }
            else
            {
                TargetActor = null;
            }
        }

        return true;
    }

    BreakableAttackedDeal GetBreakableTarget( )
    {
        DungeonStage t_Stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;

        BreakableAttackedDeal t_TagretObj = null;
        int index = -1;

        Transform trans;
        float dis = 0.0f;
        float disMin = float.MaxValue;
        float angle = 0.0f;

        for(int i = 0;i<t_Stage.breakableList.Count;i++ )
        {
            trans = t_Stage.breakableList[i].transform;
            dis = Vector3.Distance(trans.position, Position);
            // AlertRanges[0] is scaled by 0.0001 and widened by the radius, so 50000 gives 5 units
            // plus the radius.
            if (dis > ActorData.Refdata.AlertRanges[0] * 0.0001f + GetRadius())
            {
                continue;
            }

            angle = VectorUtil.GetVectorAngleXZ(Direction, trans.position - Position);
            angle = Mathf.Abs(angle);

            // Only breakables strictly within 30 degrees count, and the nearest one wins; if none
            // is found, index stays -1 and null is returned.
            if (angle < 30.0f && disMin > dis)
            {
                disMin = dis;
                index = i;
            }
        }

        if (index >= 0 && index < t_Stage.breakableList.Count)
        {
            t_TagretObj = t_Stage.breakableList[index];
        }

        return t_TagretObj;
    }

    // 重写每帧调用
    public sealed override void ProcessMove()
    {
        // With path finding on, PathFindingAI handles all movement and the base movement is
        // skipped.
        if (UsePathFinding)
        {
            PathFindingAI.ProcessMove();
        }
        else
        {
            base.ProcessMove();
        }

    }

	protected override void OnUpdateRotate(Quaternion lookRotate, float rotateSpeed) {
		
        // Turret states turn smoothly: rotateSpeed 10 with a 0.02 second frame covers 20 percent
        // of the remaining angle. Every other state snaps at once.
        if (GetCurrentAnimatorState() is TurretState)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRotate, Time.deltaTime * rotateSpeed);
        }
        else
        {
            transform.rotation = lookRotate;
        }
	}


    public sealed override void ProcessInputMove(Vector3 _direction, float _speedFactor)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Guild)
        {
            // Outside Guild dungeons, input is ignored during an unfinished attack that
            // CheckCanMove refuses, and a pending leader change turns path finding off and clears
            // the flag.
            if (!IsAttackComplete && !CheckCanMove())
            {
                return;
            }
            if (Singleton<PlayerMgr>.Instance.IsChangeLeader == true)
            {
                ActorData.Actor.UsePathFinding = false;
                Singleton<PlayerMgr>.Instance.IsChangeLeader = false;
            }
        }


        // DestDir changes mid-attack only in turret states; otherwise it waits for the attack to
        // finish.
        if (IsAttackComplete)
        {
            // 攻击时能否改变方向
            if (UnderControlMgr.CanAcceptMoveInput)
            {
                DestDir = _direction;
            }
        }
        else if (UnderControlMgr.CanAcceptMoveInput && GetCurrentAnimatorState() is TurretState)
        {
            DestDir = _direction;
        }

        base.ProcessInputMove(_direction, _speedFactor);

        //把偏移量进行校正
        if (PathFindingAI != null)
        {
            // After the base move, the path-finding position takes the actor's x and z and keeps
            // its own y, so the two positions stay in step.
            PF.Vector to = PathFindingAI._pos;
            Vector3 from = Position;
            to._x = from.x;
            to._z = Position.z;
            PathFindingAI._pos = to;
        }
    }

    public sealed override void OnReborn()
    {
        base.OnReborn();
    }

    public sealed override bool Attack(int _skillId)
    {
        bool bAtk = base.Attack( _skillId );
        int nNewActionId = GetSkillActionId(_skillId);

        // During a combo, a base-layer transition from any state to run is overridden by playing
        // combo 1002, 1003 or 1004 from the start; other action ids leave the transition alone.
        if ( IsComboing && animator.IsInTransition(0) )
        {
            if ( animator.GetAnimatorTransitionInfo( 0 ).nameHash == BaseActionObj.baseLayer_AnyStateToRun_Hash )
            {
                switch ( nNewActionId )
                {
                    case 1002:
                        animator.Play( BaseActionObj.Combo_1002_Hash, 0, 0f );
                        break;
                    case 1003:
                        animator.Play( BaseActionObj.Combo_1003_Hash, 0, 0f );
                        break;
                    case 1004:
                        animator.Play( BaseActionObj.Combo_1004_Hash, 0, 0f );
                        break;
                }
            }
        }

        return bAtk;
    }

    private void OnDrawGizmos()
    {
    }

}
