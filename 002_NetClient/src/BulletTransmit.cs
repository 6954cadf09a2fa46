/*
 * A bouncing bullet that flies at its target and hits it on arrival, then picks another target
 * within SphereRadius of its own position. It prefers an actor it has never hit and otherwise
 * takes the least-hit one, never the actor it just hit. Per-actor hit counts live in m_IdToCount
 * and are reset in Initialize and ProcessDestory. In standalone play the hit is applied on the
 * client; otherwise it is sent through HitTargetNet. The bullet destroys itself when a search
 * finds no eligible candidate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BulletTransmit : BulletObject
{
    #region 字段及其方法
    /// <summary>
    /// Hit counts per actor InstId. The starting target is seeded with 0, so it counts as a known
    /// actor, not a fresh one.
    /// </summary>
    private Dictionary<int,int> m_IdToCount;
    /// <summary>
    /// InstId of the actor hit most recently, or -1 before the first hit. It is used only to rule
    /// that actor out of the next choice.
    /// </summary>
    private int m_PreHitInstId;
    #endregion

    public BulletTransmit()
    {
    }
    #region 初始化、销毁 
    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform,  Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);

        if(m_IdToCount == null)
        {
            m_IdToCount = new Dictionary<int, int>();
        }
        else
        {
            m_IdToCount.Clear();
        }
        if(__target != null)
        {
            m_IdToCount.Add(__target.InstId,0);            
        }
        m_PreHitInstId = -1;
        // The move time limit is set to float.MaxValue, so only running out of targets ends this
        // bullet.
        __move_time_limit = float.MaxValue;
    }
    #endregion

    #region 核心业务
    protected sealed override void ProcessMove(float _delta)
    {
        base.ProcessMove(_delta);
        // While the current target is alive, the bullet heads for its hit point. Coming within a
        // squared distance of 0.1 (about 0.32 units) counts as a hit.
        if (__target != null && __target.ActorData != null && !__target.ActorData.IsDead())
        {
            Vector3 __dir = __target.AttackedDeal.hitPos.position - __move_position;
            __move_direction = __dir.normalized;
            float __sqrtTtoP = Vector3.SqrMagnitude(__dir);
            if (__sqrtTtoP < 0.1f)
            {
                if(Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    HitTargetClient(__target.AttackedDeal);
                }
                else
                {
                    HitTargetNet(__target);
                }
                if(m_IdToCount.ContainsKey(__target.InstId))
                {
                    m_IdToCount[__target.InstId] += 1;
                }
                else
                {
                    m_IdToCount.Add(__target.InstId,1);
                }
                m_PreHitInstId = __target.InstId;
                // Clearing the target makes the next ProcessMove run the search branch and pick
                // the next bounce.
                __target = null;
            }
        }
        else
        {
            List<ActorInfo> m_candidates = new List<ActorInfo>();
            BaseBattleManager _battle_manager = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;
            _battle_manager.GetAllActorList(this.m_AllActor);
            for (int i = 0; i < m_AllActor.Count; i++)
            {
                ActorInfo _info = m_AllActor[i];
                // Actors outside the attack layer mask and part actors are never candidates.
                if ((_info.Actor.ActorLayerMask & __attack_layermask) == 0)
                {
                    continue;
                }
                if (_info.IsPartActor)
                {
                    continue;
                }
                float __sqrtTtoP = Vector3.SqrMagnitude(_info.Position - __move_position);
                // The search is centred on the bullet's current position, not on the actor it just
                // hit.
                if (__sqrtTtoP < __hit_data.SphereRadius * __hit_data.SphereRadius)
                {
                    m_candidates.Add(_info);
                }
            }
            int __attackLimitNum = Int32.MaxValue;
            int __index = -1;
            // 筛选之前和自己碰撞次数最小的
            for(int i = 0; i < m_candidates.Count; i ++)
            {
                // The first never-hit candidate wins at once. Otherwise the lowest count wins,
                // with ties going to the earlier one. Example: with prev A at count 1, B at 2 and
                // C at 3, A is skipped and B is chosen. If every candidate is the previous actor,
                // __index stays -1.
                if(m_IdToCount.ContainsKey(m_candidates[i].InstId))
                {
                    if(__attackLimitNum > m_IdToCount[m_candidates[i].InstId])
                    {
                        if(m_PreHitInstId == m_candidates[i].InstId)
                        {
                            continue;
                        }
                        __attackLimitNum = m_IdToCount[m_candidates[i].InstId];
                        __index = i;
                    }
                }
                else
                {
                    __index = i;
                    break;
                }
            }

            if (__index != -1)
            {
                __target = m_candidates[__index].Actor;
            }
            else
            {
                // Nothing eligible is in range, so the manager recycles this bullet on its next
                // pass.
                __is_need_destory = true;
            }
            m_candidates.Clear();
            m_candidates = null;
        }

        // 更新当前位置
        __move_position += __move_direction * __z_axis_speed * Time.deltaTime;
        if (__bullet_tf)
        {
            // The visual turns toward the new position before moving there, so it faces its
            // direction of travel.
            __bullet_tf.transform.LookAt(__move_position);
            __bullet_tf.transform.position = __move_position;
        }

    }

    protected sealed override void ProcessHit(float _delta)
    {
        base.ProcessHit(_delta);
    }

    protected sealed override void ProcessDestory()
    {
        base.ProcessDestory();
        m_IdToCount.Clear();
    }
    #endregion
}
