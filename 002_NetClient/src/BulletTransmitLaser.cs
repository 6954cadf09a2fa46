/*
 * A chain laser. On Initialize, every LineRenderer under the bullet effect starts at the start
 * position. Phase 0 hits the initial target on the client and draws from the bind transform to its
 * hit point. The bullet then alternates between phase 2, which waits AtkInterval, and phase 1,
 * which jumps to a live enemy not yet hit within Radius of the last hit point. Each jump spawns
 * its own line effect from the previous point to the new target and hits that target. The chain
 * ends, and the bullet asks to be destroyed, when a target is missing or dead in phase 0 or no
 * jump target is found.
 */
using UnityEngine;
using System.Collections.Generic;

// 传递型激光子弹
public class BulletTransmitLaser : BulletObject
{
    #region 字段及其方法
    LineRenderer[] lineRenders;
    /// <summary>
    /// 0 means the first hit is pending, 2 means waiting out AtkInterval, and 1 means searching for
    /// the next jump target.
    /// </summary>
    private int m_Phase;
    /// <summary>
    /// Every actor InstId already hit in this chain, each stored with the value 1. Phase 1 skips
    /// these actors, which also keeps the Add calls from meeting a duplicate key.
    /// </summary>
    Dictionary<int,int> m_hitDict = new Dictionary<int, int>();
    private float m_CalculateTime;
    /// <summary>
    /// The last hit point; the next jump is searched around it and its line segment starts there.
    /// </summary>
    private Vector3 prevTargetPosition;
    private ActorInfo m_Obstruct;
    /// <summary>
    /// Line effects spawned for each jump, stopped together in ProcessDestory.
    /// </summary>
    private List<EffectCtrl> m_TranslateBullet;
    #endregion

    public BulletTransmitLaser()
    {
    }

    #region 初始化、销毁  
    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform,  Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);

        if (__bullet_tf != null)
        {
            lineRenders = __bullet_tf.GetComponentsInChildren<LineRenderer>(true);
            for(int i = 0; i < lineRenders.Length; i ++)
            {
                lineRenders[i].SetPosition(0,__start_position);
            }            
        }
        m_TranslateBullet = new List<EffectCtrl>();
        m_Phase = 0;
    }
    #endregion

    #region 核心业务
    protected override void ProcessHit(float _delta)
    {
        base.ProcessHit(_delta);
        switch (m_Phase)
        {
            case 0:
                if (__target == null || __target.ActorData == null || __target.ActorData.IsDead())
                {
                    __is_need_destory = true;
                    return;
                }
                // The main beam's endpoints are rewritten only when the target's hit point differs
                // from the last recorded one.
                if(prevTargetPosition != __target.AttackedDeal.hitPos.position)
                {
                    for (int i = 0; i < lineRenders.Length; i++)
                    {
                        lineRenders[i].SetPosition(0, m_BindTransform.position);
                        lineRenders[i].SetPosition(1, __target.AttackedDeal.hitPos.position);
                    }
                    prevTargetPosition = __target.AttackedDeal.hitPos.position;
                }                

                // Hits here always go through HitTargetClient, whatever the gameplay type.
                HitTargetClient(__target.AttackedDeal);

                m_hitDict.Add(__target.InstId, 1);
                m_CalculateTime = Time.time;
                m_Phase = 2;
                break;
            case 1:
                Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(m_AllActor);
                m_Obstruct = null;
                // The list is scanned from its end, and the first qualifying actor is taken, not
                // the nearest one.
                for (int i = m_AllActor.Count - 1; i >= 0; i--)
                {
                    var _actor = m_AllActor[i];
                    if (_actor.IsDead())
                    {
                        continue;
                    }
                    if(m_hitDict.ContainsKey(_actor.InstId))
                    {
                        continue;
                    }
                    if (object.ReferenceEquals(_actor, this.__caster.ActorData))
                    {
                        continue;
                    }
                    if (_actor.GroupID == this.__caster.ActorData.GroupID)
                    {
                        continue;
                    }
                    // 在上一目标附近选取第一个未被命中过的敌人进行弹跳
                    var distance = (_actor.Position - this.prevTargetPosition).sqrMagnitude;
                    // The jump range is __hit_data.Radius, measured from the last hit point.
                    if (distance < __hit_data.Radius * __hit_data.Radius)
                    {
                        m_Obstruct = _actor;
                        break;
                    }
                }

                if (m_Obstruct != null)
                {
                    EffectCtrl translate = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(__hit_data.AmmoName);
                    translate.gameObject.SetActive(true);
                    LineRenderer[] translateLineRender = translate.GetComponentsInChildren<LineRenderer>(true);
                    for (int i = 0; i < translateLineRender.Length; i++)
                    {
                        translateLineRender[i].SetPosition(0, prevTargetPosition);
                        translateLineRender[i].SetPosition(1, m_Obstruct.Actor.AttackedDeal.hitPos.position);
                    }

                    prevTargetPosition = m_Obstruct.Actor.AttackedDeal.hitPos.position;

                    HitTargetClient(m_Obstruct.Actor.AttackedDeal);

                    m_hitDict.Add(m_Obstruct.InstId, 1);
                    m_CalculateTime = Time.time;
                    m_Phase = 2;
                    m_TranslateBullet.Add(translate);
                }
                else
                {
                    __is_need_destory = true;
                }
                break;
            case 2:
                // With AtkInterval 0.5, the next jump search starts on the first tick more than
                // 0.5 seconds after the last hit.
                if ((Time.time - m_CalculateTime) > __hit_data.AtkInterval)
                {
                    m_Phase = 1;
                }
                break;
        }
    }

    protected override void ProcessDestory()
    {
        base.ProcessDestory();
        m_hitDict.Clear();
        if(lineRenders != null)
        {
            for (int i = 0; i < lineRenders.Length; i ++)
            {
                if (lineRenders[i])
                {
                    lineRenders[i].gameObject.SetActive(false);
                }
            }
        }
        // After the renderers are hidden, the array is dropped, and each spawned jump segment is
        // stopped through SFXPlay.
        lineRenders = null;
        for(int i = 0;i < m_TranslateBullet.Count;i ++)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_TranslateBullet[i]);
        }
        m_TranslateBullet.Clear();
    }
    #endregion
}
