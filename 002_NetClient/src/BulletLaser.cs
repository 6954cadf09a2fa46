/*
 * Draws a beam from the caster's bound transform to its target's hit point, or to the first actor
 * found standing in the way, and damages that end point on a timer. Initialize gathers the
 * LineRenderers and spawns a hit effect on the target. ProcessMove keeps the beam alive only while
 * the target lives and the caster is still casting, and it picks m_Obstruct, which ProcessHit then
 * prefers over the target. ProcessDestory stops the hit effect.
 */
using UnityEngine;

public class BulletLaser : BulletObject
{
    private LineRenderer[] lineRenders;
    /// <summary>
    /// Last beam end point; the renderers are rewritten only when it changes.
    /// </summary>
    private Vector3 prevTargetPosition;

    /// <summary>
    /// Time.time of the last offline ProcessHit call, compared against __interval_time.
    /// </summary>
    private float __start_calculate_time;

    private EffectCtrl m_HitEffect;
    /// <summary>
    /// Actor blocking the beam this step, or null when the path is clear.
    /// </summary>
    private ActorInfo m_Obstruct;

    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);

        if (this.__bullet_tf != null)
        {
            // Inactive children are included, so hidden renderers also get positions.
            lineRenders = __bullet_tf.GetComponentsInChildren<LineRenderer>(true);

            for (int i = 0; i < lineRenders.Length; i++)
            {
                lineRenders[i].SetPosition(0, __start_position);
            }
        }

        if (!string.IsNullOrEmpty(_hit_data.blastEffectName) && this.__target != null && __target.ActorData != null && !__target.ActorData.IsDead())
        {
            // The hit effect is scaled by the target's ActorScale.
            m_HitEffect = Singleton<SFXPlay>.Instance.PlayInPos(this.__target.AttackedDeal.hitPos.position, _hit_data.blastEffectName, this.__target.ActorData.Refdata.ActorScale);
        }

        // Set even when no hit effect was spawned.
        m_HasPlayBlastEffect = true;

        this.__start_calculate_time = Time.time;
    }

    protected override void ProcessMove(float _delta)
    {
        base.ProcessMove(_delta);

        // Ends the beam once the target is lost or dead, or once the caster stops casting.
        if (__target == null || __target.ActorData == null || __target.ActorData.IsDead() || !__caster.IsCastSkill)
        {
            this.__is_need_destory = true;
            return;
        }

        Vector3 _dir = (this.__target.Position - this.__caster.Position).normalized;
        this.__caster.FaceDirection(_dir);

        m_Obstruct = null;

        // With onlyTarget set, the beam passes through everyone else.
        if (!__hit_data.onlyTarget)
        {
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(m_AllActor);
            for (int i = m_AllActor.Count - 1; i >= 0; i--)
            {
                ActorInfo actorInfo = m_AllActor[i];

                if (actorInfo.IsDead())
                    continue;

                // The target and the caster are skipped, compared by reference.
                if (ReferenceEquals(actorInfo, __target.ActorData))
                    continue;

                if (ReferenceEquals(actorInfo, __caster.ActorData))
                    continue;

                // Enemy skills ignore same-faction actors, and Allies skills ignore other
                // factions.
                if ((__hit_data.effectTargetType == HitEffectTargetType.Enemy && actorInfo.Actor.ActorData.FighterType == __caster.ActorData.FighterType)
                    || (__hit_data.effectTargetType == HitEffectTargetType.Allies && actorInfo.Actor.ActorData.FighterType != __caster.ActorData.FighterType))
                    continue;

                float height = actorInfo.Actor.GetHeight();
                float radius = actorInfo.Actor.GetRadius();

                // Tests a 0.25-radius sweep from the bind transform to the target's hit point
                // against a 10-unit-high capsule. The first match in reverse list order wins, not
                // the nearest.
                if (CollisionHelper.ScanCollide(m_BindTransform.position, __target.AttackedDeal.hitPos.position, 0.25f, actorInfo.Position, 10, radius))
                {
                    m_Obstruct = actorInfo;
                    break;
                }
            }
        }

        if (m_Obstruct == null)
        {
            // The start point is also rewritten only when the end point moves.
            if (prevTargetPosition != this.__target.AttackedDeal.hitPos.position)
            {
                for (int i = 0; i < lineRenders.Length; i++)
                {
                    lineRenders[i].SetPosition(0, this.m_BindTransform.position);
                    lineRenders[i].SetPosition(1, this.__target.AttackedDeal.hitPos.position);
                }
                prevTargetPosition = this.__target.AttackedDeal.hitPos.position;
            }
        }
        else
        {
            if (prevTargetPosition != this.m_Obstruct.Actor.AttackedDeal.hitPos.position)
            {
                for (int i = 0; i < lineRenders.Length; i++)
                {
                    lineRenders[i].SetPosition(0, this.m_BindTransform.position);
                    lineRenders[i].SetPosition(1, m_Obstruct.Actor.AttackedDeal.hitPos.position);
                }
                prevTargetPosition = m_Obstruct.Actor.AttackedDeal.hitPos.position;
            }
        }

        if (m_HitEffect)
        {
            // The hit effect follows the beam's end point.
            m_HitEffect.transform.position = prevTargetPosition;
        }
    }

    protected override void ProcessHit(float _delta)
    {
        // Damage applies only offline; online this method does nothing.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            if (Time.time - this.__start_calculate_time > this.__interval_time)
            {
                // A living obstruction takes the hit instead of the target.
                if (this.m_Obstruct != null && !this.m_Obstruct.IsDead())
                {
                    HitTargetClient(this.m_Obstruct.Actor.AttackedDeal);
                }
                else if (this.__target != null && this.__target.ActorData != null && !__target.ActorData.IsDead())
                {
                    HitTargetClient(this.__target.AttackedDeal);
                }

            }

            this.__start_calculate_time = Time.time;
        }

    }

    protected override void ProcessDestory()
    {
        base.ProcessDestory();
        if (m_HitEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_HitEffect);
        }
        // Drops the renderer references once the bullet is destroyed.
        lineRenders = null;
    }
}
