/*
 * A boss mob that, when ride data exists for its actor id, spawns a mount actor, registers it in
 * the battle and pins its own rider bone to a bone on the mount. While RidingDead is false, the
 * action and state overrides forward the same call to the mount before running their base version,
 * movement goes only through the mount, and LateUpdate copies the mount's position and direction
 * back onto the boss. The mount's death flips RidingDead, restores the rider bone, swaps animation
 * clips and plays Show, after which the boss acts alone. The mount's AI is kept off every fixed
 * step and IsProtecting mirrors whether the mount lives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FloodDragon : Mob {
    /// <summary>
    /// Set in CreateRiding and nulled in OnRidingDead, so RidingActorInfo returns null once the
    /// mount has died.
    /// </summary>
    private ActorInfo m_RidingActorInfo;
    public ActorInfo RidingActorInfo { get { return m_RidingActorInfo; }}

    private Actor m_RidingActor;
    private Transform m_RidingTransform, m_RiderTransform;

    private Vector3 m_OrigionPosition, m_OrigionDirection;

    /// <summary>
    /// Real time of the last accepted Attack call, used for a 0.3 s throttle.
    /// </summary>
    private float _useSkillWaitting;
    /// <summary>
    /// True from the mount's death until the base layer leaves a Show-tagged state; Attack is
    /// refused meanwhile.
    /// </summary>
    private bool _DoingShow;

    private RefRideActor m_RefRideActor;
    /// <summary>
    /// True when there is no mount at all or after it died; every method that touches the mount
    /// checks it first.
    /// </summary>
    public bool RidingDead { get; private set; }

    protected override void OnInit()
    {
        base.OnInit();
        RidingDead = false;
    }

    protected override void OnInitActorData()
    {
        base.OnInitActorData();

        // The mount is created after the base actor data is set up, since the lookup uses
        // ActorData.Refdata.Id.
        CreateRiding();
    }

    private void CreateRiding()
    {
        // Without ride data for this actor id the boss has no mount and acts on its own, as after
        // its mount's death.
        m_RefRideActor = RefRideActor.GetRefData(ActorData.Refdata.Id);
        if (m_RefRideActor != null)
        {
            m_RidingActorInfo = ActorInfo.CreateActor(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().GenerateActorInstId(),
                m_RefRideActor.ridingId, true, true, 1f, null, ActorMatType.InGame);
            m_RidingActor = m_RidingActorInfo.Actor;
            // Bone lookups by name; if either comes back null, LateUpdate stops syncing the rider
            // to the mount.
            m_RidingTransform = m_RidingActor.transform.Find(m_RefRideActor.ridingBindBone);
            m_RiderTransform = this.transform.Find(m_RefRideActor.riderBindBone);

            // Local position and world euler angles of the rider bone, restored when the mount dies.
            m_OrigionPosition = m_RiderTransform.localPosition;
            m_OrigionDirection = m_RiderTransform.transform.eulerAngles;

            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddActor(m_RidingActorInfo, 2,
                                                                                             EFighterType.Defencer);

            m_RidingActorInfo.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
            // AI is turned off here and again in OnFixedUpdate whenever it is found enabled.
            m_RidingActor.EnableAIControl(false); // break AI
            // The mount starts at the origin with identity rotation; LateUpdate later copies its
            // position onto the boss.
            m_RidingActor.Position = new Vector3(0f, 0f, 0f);
            m_RidingActor.transform.rotation = Quaternion.identity;
            m_RidingActor.gameObject.SetActive(true);

            UGUITool.AddMissingComponent<ControledActorAI>(m_RidingActor).InitAICtrl();
            m_RidingActor.GetComponent<SFXEventHelper>().DrawSweapPoint = true;
            // OnRidingDead runs when the mount dies; it is what flips RidingDead.
            m_RidingActorInfo.ActionCallBack_OnDead.Add(new System.Action(OnRidingDead), false);
            // Clip swaps apply only when both the origin and replacement lists are non-null and
            // non-empty.
            if (m_RefRideActor.riderInitOriginClipNames != null && m_RefRideActor.riderInitOriginClipNames.Count > 0
                && m_RefRideActor.riderInitReplaceClipNames != null && m_RefRideActor.riderInitReplaceClipNames.Count > 0)
            {
                ChangeAnimationClip(m_RefRideActor.riderInitOriginClipNames.ToArray(),
                                    m_RefRideActor.riderInitReplaceClipNames.ToArray());
            }

            if (m_RefRideActor.ridingInitOriginClipNames != null && m_RefRideActor.ridingInitOriginClipNames.Count > 0
                && m_RefRideActor.ridingInitReplaceClipNames != null && m_RefRideActor.ridingInitReplaceClipNames.Count > 0)
            {
                m_RidingActor.ChangeAnimationClip(m_RefRideActor.ridingInitOriginClipNames.ToArray(),
                                                  m_RefRideActor.ridingInitReplaceClipNames.ToArray());
            }
        }
        else
        {
            RidingDead = true;
        }
    }

    protected override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if (!RidingDead)
        {
            // Anything that re-enables the mount's AI is undone on the next fixed step.
            if (m_RidingActorInfo.Actor.AI.enabled)
            {
                m_RidingActorInfo.Actor.EnableAIControl(false);
            }
            // IsProtecting stays true exactly while the mount is alive.
            IsProtecting = true;
        }
        else
        {
            IsProtecting = false;
        }
    }

    protected override sealed bool DoMove(Vector3 _motion, bool _force = false)
    {
        if (!RidingDead)
        {
            // Motion moves the mount, not the boss: mount at (10,0,5) with motion (1,0,0) targets
            // (11,0,5), and the boss follows in LateUpdate.
            Vector3 _dest = m_RidingActorInfo.Position + _motion;
            return m_RidingActorInfo.Actor.MoveToDest(_dest, _force);
        }
        else
        {
            return base.DoMove(_motion, _force);
        }
        
    }

    public override sealed bool Show()
    {
        // Show is not forwarded to the mount; DoRidingDead calls it once the boss is on its own.
        return base.Show();
    }


    public override sealed bool Stand()
    {
        if (!RidingDead)
        {
            // Pattern used below: the mount does the same action first, its return value is
            // ignored, and the boss's base result is returned.
            m_RidingActorInfo.Actor.Stand();
        }
        return base.Stand();
    }

    public override sealed bool Run()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.Run();
        }
        return base.Run();
    }

    public override sealed bool Attack(int _skillId)
    {
        // Calls within 0.3 s of the last accepted one are rejected without resetting the timer; as
        // the timer starts at 0, calls in the first 0.3 s of real time are rejected too.
        if (Time.realtimeSinceStartup - _useSkillWaitting <= 0.3f)
        {
            return false;
        }

        if (_DoingShow)
        {
            return false;
        }

        _useSkillWaitting = Time.realtimeSinceStartup;
        if (!RidingDead)
        {
            // The mount's skill id keeps the last two digits and prefixes ridingId: skill 1203
            // with ridingId 57 gives 57*100 + 3 = 5703.
            int descSkillId = (_skillId%100);
            descSkillId = m_RefRideActor.ridingId*100 + descSkillId;
            m_RidingActorInfo.Actor.Attack(descSkillId);
        }
        
        return base.Attack(_skillId);
    }

    public override sealed bool Hurt()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.Hurt();
        }
        return base.Hurt();
    }

    public override sealed bool AttackedFly()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.AttackedFly();
        }
        return base.AttackedFly();
    }

    public override sealed bool AttackedJuggle()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.AttackedJuggle();
        }
        return base.AttackedJuggle();
    }

    public override sealed bool AttackedJuggleDown()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.AttackedJuggleDown();
        }
        return base.AttackedJuggleDown();
    }

    public override sealed bool Lie(bool _now = true)
    {
        if (!RidingDead)
        {
            // Both mount and boss are given true, whatever _now is.
            m_RidingActorInfo.Actor.Lie(true);
        }
        return base.Lie(true);
    }

    public override sealed bool AttackedDown()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.AttackedDown();
        }
        return base.AttackedDown();
    }

    public override sealed bool AttackedJuggleGround()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.AttackedJuggleGround();
        }
        return base.AttackedJuggleGround();
    }

    public override sealed bool BlackHole()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.BlackHole();
        }
        return base.BlackHole();
    }

    public override sealed bool AttackedRestartJuggleDown()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.AttackedRestartJuggleDown();
        }
        return base.AttackedRestartJuggleDown();
    }

    public override sealed void FaceDirection(Vector3 direction)
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.FaceDirection(direction);
        }

        base.FaceDirection(direction);
    }

    public override sealed bool Play(string animatorStateName, int baseLayerAction = 0)
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.Play(animatorStateName, baseLayerAction);
        }

        return base.Play(animatorStateName, baseLayerAction);
    }

    public override sealed void FaceDirectionImmediately(float rot)
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.FaceDirectionImmediately(rot);
        }
        base.FaceDirectionImmediately(rot);
    }

    public override sealed void FaceDirectionImmediately(Vector3 direction)
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.FaceDirectionImmediately(direction);
        }

        base.FaceDirectionImmediately(direction);
    }

    public override sealed bool knockBack(float _normalTime = -1)
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.knockBack(_normalTime);
        }

        return base.knockBack(_normalTime);
    }

    public override sealed bool LieHurt()
    {
        if (!RidingDead)
        {
            m_RidingActorInfo.Actor.LieHurt();
        }

        return base.LieHurt();
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (_DoingShow)
        {
            // Once the base layer is no longer in a Show-tagged state, Attack is allowed again.
            if(!AnimatorStateInfo_BaseLayer.IsTag("Show"))
            {
                _DoingShow = false;
            }
        }

        if (RidingDead)
        {
            return;
        }
        if (!m_RidingTransform)
        {
            return;
        }
        if (!m_RiderTransform)
        {
            return;
        }

        // In LateUpdate, after animation, the rider bone is pinned to the mount bone's world pose,
        // then the boss takes the mount's position and direction.
        m_RiderTransform.position = m_RidingTransform.position;
        m_RiderTransform.rotation = m_RidingTransform.rotation;

        Position = m_RidingActor.Position;
        Direction = m_RidingActorInfo.Actor.Direction;
    }

    private void OnRidingDead()
    {
        // Position is read from the mount before the reference is cleared; later calls rely on
        // RidingDead to skip the null reference.
        Position = m_RidingActorInfo.Position;
        Direction = Vector3.zero;
        
        RidingDead = true;
        m_RidingActorInfo = null;
        m_RidingTransform = null;
        // Attack stays blocked while the death sequence started below runs.
        _DoingShow = true;
        StartCoroutine(DoRidingDead());
    }

    private IEnumerator DoRidingDead()
    {
        // Restores the saved local position and world euler angles.
        m_RiderTransform.localPosition = m_OrigionPosition;
        m_RiderTransform.transform.eulerAngles = m_OrigionDirection;
        // Each yield waits one frame, separating the bone reset, the clip changes and Show.
        yield return null;
        // Same test as the rider's initial swap in CreateRiding, so this branch runs only when
        // that swap was applied.
        if (m_RefRideActor.riderInitOriginClipNames != null && m_RefRideActor.riderInitOriginClipNames.Count > 0
            && m_RefRideActor.riderInitReplaceClipNames != null && m_RefRideActor.riderInitReplaceClipNames.Count > 0)
        {
            ChangeAnimationClip(null, null);
            if (m_RefRideActor.ridingDeadOriginClipNames != null && m_RefRideActor.ridingDeadOriginClipNames.Count > 0
                && m_RefRideActor.ridingDeadReplaceClipNames != null && m_RefRideActor.ridingDeadReplaceClipNames.Count > 0)
            {
                ChangeAnimationClip(m_RefRideActor.ridingDeadOriginClipNames.ToArray(),
                                    m_RefRideActor.ridingDeadReplaceClipNames.ToArray());
            }
        }
        else if (m_RefRideActor.ridingDeadOriginClipNames != null && m_RefRideActor.ridingDeadOriginClipNames.Count > 0
            && m_RefRideActor.ridingDeadReplaceClipNames != null && m_RefRideActor.ridingDeadReplaceClipNames.Count > 0)
        {
            // This branch applies the death clips when both lists are present.
            ChangeAnimationClip(m_RefRideActor.ridingDeadOriginClipNames.ToArray(),
                                m_RefRideActor.ridingDeadReplaceClipNames.ToArray());
        }
        yield return null;
        // Final step: the boss plays Show two frames after the mount's death.
        Show();
    }
}
