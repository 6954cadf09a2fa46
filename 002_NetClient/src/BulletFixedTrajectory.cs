/*
 * Moves a bullet through a fixed list of waypoints taken from hit-data SweepPos and hits actors
 * along each step's segment. Initialize converts the offsets to world space once and lifts the
 * time limit, so the bullet ends only when ProcessMove runs past the last waypoint. ProcessHit
 * sweeps from __pre_position, which ProcessMove sets, to the new position.
 */
using UnityEngine;

public class BulletFixedTrajectory : BulletObject
{
    /// <summary>
    /// Index of the waypoint being approached; it equals the array length once the path is done.
    /// </summary>
    private int m_CurrentIndex;
    private Vector3[] m_FixedPosition;
    private byte m_Step;
    private bool m_ProcessHit;

    public sealed override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);

        //预计算好路径
        m_FixedPosition = new Vector3[_hit_data.SweepPos.Count];
        for (int i = 0; i < _hit_data.SweepPos.Count; i++)
        {
            // Converted with the caster's transform at launch, so the path does not follow the
            // caster afterwards.
            m_FixedPosition[i] = _caster.transform.TransformPoint(_hit_data.SweepPos[i]);
        }
        m_CurrentIndex = 0;
        //无寿命时间
        __move_time_limit = float.MaxValue;
    }

    protected sealed override void ProcessMove(float _delta)
    {
        base.ProcessMove(_delta);
        if (m_CurrentIndex < m_FixedPosition.Length)
        {
            __pre_position = __move_position;
            __move_direction = (m_FixedPosition[m_CurrentIndex] - __move_position).normalized;
            // Uses Time.deltaTime instead of _delta; the step stops at the waypoint when speed *
            // dt exceeds the gap.
            __move_position = Vector3.MoveTowards(__move_position, m_FixedPosition[m_CurrentIndex], __z_axis_speed * Time.deltaTime);

            if (__bullet_tf)
            {
                __bullet_tf.transform.position = __move_position;
                __bullet_tf.transform.TransformDirection(__move_direction);
            }

            float sqrDist = Vector3.SqrMagnitude(m_FixedPosition[m_CurrentIndex] - __move_position);
            // A waypoint counts as reached within about 0.316 units (square distance 0.1), and the
            // next one is targeted on the following step.
            if (sqrDist < 0.1f)
            {
                m_CurrentIndex++;
                m_ProcessHit = true;
            }
        }
        else
        {
            // Past the last waypoint the bullet is destroyed; an empty SweepPos ends it on its
            // first step.
            __is_need_destory = true;
        }
    }

    protected override void ProcessHit(float _delta)
    {
        base.ProcessHit(_delta);

        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(m_AllActor);
        for (int i = 0; i < m_AllActor.Count; i++)
        {
            ActorInfo _info = m_AllActor[i];
            if (_info == null || (_info.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting))
			{
				continue;
			}

            Actor _actor = _info.Actor;
            if ((_info.Actor.ActorLayerMask & __attack_layermask) == 0)
            {
                continue;
            }

            if (_info.IsPartActor)
            {
                continue;
            }
            UnderAttackDealwithBase _attack_behaviour = _actor.AttackedDeal;
            if (_attack_behaviour == null)
            {
                continue;
            }
            if (_attack_behaviour is ActorAttackedDeal)
            {
                float r = this.__hit_data.Radius * this.__hit_data.Radius;
                float sqDist = Vector3.SqrMagnitude(_actor.Position - this.__move_position);
                if (CollisionHelper.ScanCollide(__pre_position, this.__move_position, r, _actor.Position, _actor.GetHeight(), _actor.GetRadius()))
                {
                    if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                    {
                        //add new target to time recorder
                        if (!__id_to_last_hit_time.ContainsKey(_actor.InstId))
                        {
                            __id_to_last_hit_time.Add(_actor.InstId, 0);
                        }

                        // The energy effect plays only when more than AtkInterval seconds have
                        // passed since the recorded time; HitTargetClient is called either way.
                        if (Time.time - __id_to_last_hit_time[_actor.InstId] > __hit_data.AtkInterval)
                        {
                            ProcessEnergyEffect(_actor.AttackedDeal.hitPos.position);
                        }

                        HitTargetClient(_attack_behaviour);
                    }
                    else
                    {
                        HitTargetNet(_actor);
                    }
                }
            }
        }

       
    }
    /// <summary>
    /// Spawns ShootEffectName at the hit actor and makes it follow the caster's hit point.
    /// </summary>
    private void ProcessEnergyEffect(Vector3 startPosition)
    {
        var _path = __hit_data.ShootEffectName;
        EffectCtrl _ctrl = Singleton<SFXPlay>.Instance.PlayInPos(startPosition, _path);
        var _follower = UGUITool.AddMissingComponent<BulletSimpleFollow>(_ctrl);
        _follower.Initialize(this.__caster.AttackedDeal.hitPos);
    }

}
