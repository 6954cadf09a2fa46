/*
 * Builds a combined unit from two actors. SetAssembleActor parents a second actor under this one's
 * Dummy001 bone, switches off that part's own control, and destroys the part's ActorInfo after its
 * death process ends. While Assembled holds and the animator is in a CombinedState, Attack and
 * both facing methods drive the part instead of this actor. PartActorDead detaches the part,
 * zeroes its HP and marks it broken, so Assembled turns false and everything reverts to this
 * actor.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 凤凰组合技 由一个依附在另一个上面的单位结合后发动
/// </summary>
public class CombinedActor : Actor
{
    public const int S_ACTION = 9001, F_ACTION = 9002;

    private Actor assembleActor;
    public Actor AssembleActor { get { return assembleActor; } }

    protected sealed override void AddComponects()
    {
        base.AddComponects();

        // 一般挂到 Root 上
        attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(transform);
        SFXEventHelperCache = UGUITool.AddMissingComponent<SFXEventHelper>(transform);
        animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
        UGUITool.AddMissingComponent<ControledActorAI>(transform);
        UGUITool.AddMissingComponent<MobActCtrl>(transform);
        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);

        if (m_ActorPresentInfo != null)
        {
            // hitPos is a child path under this transform; Find returns null when nothing matches,
            // leaving hitPos null.
            if (!string.IsNullOrEmpty(m_ActorPresentInfo.hitPos))
                attackedDeal.hitPos = transform.Find(m_ActorPresentInfo.hitPos);

            if (m_ActorPresentInfo.hasComboTrail)
            {
                ComboTrailCache = UGUITool.AddMissingComponent<ComboTrail>(transform);
                ComboTrailCache.ShaderType = m_ActorPresentInfo.shaderType;
                ComboTrailCache.ghostColor = m_ActorPresentInfo.ghostColor;

                // The trail only takes skinned renderers; other renderer types leave Body or
                // Weapon unset.
                if (BodyRender && BodyRender is SkinnedMeshRenderer)
                    ComboTrailCache.Body = BodyRender as SkinnedMeshRenderer;

                if (WeaponRender && WeaponRender is SkinnedMeshRenderer)
                    ComboTrailCache.Weapon = WeaponRender as SkinnedMeshRenderer;
            }
        }

        BodyCollider = UGUITool.AddMissingComponent<CapsuleCollider>(transform);
        BodyCollider.center = new Vector3(0f, 1f, 1f);
        // Direction 1 is the Y axis; with height 3 below twice the radius (6.7), Unity treats the
        // capsule as a sphere of radius 3.35.
        BodyCollider.radius = 3.35f;
        BodyCollider.height = 3f;
        BodyCollider.direction = 1;
    }

    public void SetAssembleActor(Actor _actor)
    {
        if (_actor != null)
        {
            assembleActor = _actor;

            // The part is snapped onto the Dummy001 child with zero local offset and rotation, so
            // it moves with this actor's bone.
            _actor.transform.SetParent(transform.FindChild("Dummy001")); _actor.transform.localRotation = Quaternion.identity; _actor.transform.localPosition = Vector3.zero;
            _actor.MountPoint = this.MountPoint;

            // Hit handling, AI and the controller are switched off so the part only acts through
            // calls routed from this actor.
            if (_actor.AttackedDeal) _actor.AttackedDeal.enabled = false;
            if (_actor.AI) _actor.EnableAIControl(false);
            if (_actor.Controller) _actor.Controller.enabled = false;

            _actor.ActorData.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);

            // When the part's death process finishes, CO_DoDestory is started by name with the
            // part's ActorInfo as its argument.
            _actor.OnDeadProcessEnd += () => { StartCoroutine("CO_DoDestory", _actor.ActorData); };
            _actor.IgnoreUnitCollisions(true);

            // Clearing the flag makes Assembled true again for a newly attached part.
            __is_part_broken = false;
        }
    }

    private bool __is_part_broken;
    /// <summary>
    /// 上部分角色 死亡（或者可以析解）
    /// </summary>
    private IEnumerator CO_DoDestory(ActorInfo _info)
    {
        while (_info.Actor.DeadGroundHeight) yield return null;
        _info.Destroy();
    }

    public bool Assembled { get { return assembleActor != null && !__is_part_broken; } }

    public void PartActorDead()
    {
        if (assembleActor != null)
        {
            assembleActor.transform.SetParent(null);
            // The reference is kept; the flag set below is what sends later Attack and facing
            // calls back to this actor.
            assembleActor.ActorData.Properties.Set(ActorPropertyType.Hp, 0f, 0, 0);
            __is_part_broken = true;
        }
    }

    public sealed override bool Attack(int _skillId)
    {
        int skillAction = GetSkillActionId(_skillId);
        // Actions S_ACTION, F_ACTION and 0 run on this actor even when assembled; other skills are
        // cast by the part.
        if (Assembled && GetCurrentAnimatorState() is CombinedState && skillAction != S_ACTION && skillAction != F_ACTION && skillAction != 0)
        {
            // 调出 _bodypart 的技能动画 攻击敌方
            Vector3 targetPos;
            // Without a target, aim one unit ahead along this actor's forward.
            if (TargetActor != null) targetPos = TargetActor.Position;
            else targetPos = this.Position + transform.forward;
            // The part's skill id is this id plus 100, e.g. skill 3201 becomes 3301; the result is
            // the part's CastSkill return value.
            ActionCmd _cmd = ActionCmd.Attack(targetPos, _skillId + 100);
            return (assembleActor.ActionController as ActorActionCtrl).CastSkill(_cmd);
        }
        else return base.Attack(_skillId);
    }

    /// <summary>
    /// 播放子角色 或 主角色动作
    /// </summary>
    public void Attack(int _skillId, string _animatorStateName, int _baseLayerActionId)
    {
        // _skillId only selects which actor plays; the animation comes from the state name and
        // action id.
        int skillAction = GetSkillActionId(_skillId);
        // Like Attack(int), this checks Assembled, so with a broken or missing part the animation
        // plays on this actor.
        if (Assembled && GetCurrentAnimatorState() is CombinedState && skillAction != S_ACTION && skillAction != F_ACTION && skillAction != 0)
            assembleActor.Play(_animatorStateName, _baseLayerActionId);
        else Play(_animatorStateName, _baseLayerActionId);
    }

    public sealed override void ProcessMove()
    {
        if (UsePathFinding) PathFindingAI.ProcessMove();
        else base.ProcessMove();
    }

    public sealed override void FaceDirection(Vector3 direction)
    {
        // Facing follows the part while combined, using the same test as Attack without the skill
        // check.
        if (Assembled && GetCurrentAnimatorState() is CombinedState) assembleActor.FaceDirection(direction); 
        else base.FaceDirection(direction);
    }

    public sealed override void FaceDirectionImmediately(Vector3 direction)
    {
        if (Assembled && GetCurrentAnimatorState() is CombinedState) assembleActor.FaceDirectionImmediately(direction);
        else base.FaceDirectionImmediately(direction);
    }
}
