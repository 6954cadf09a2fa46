/*
 * Flies a bullet that launches with a random sideways wobble and then homes on a goal point: the
 * live target's hit point, or a scattered spot ahead of the caster. Initialize picks the first
 * goal and launch heading. ProcessMove refreshes the goal, steers, moves the bullet transform, and
 * on arrival flags destruction and plays a blast. ProcessHit applies overlap hits along the way.
 */
using UnityEngine;

public class BulletWaveFollow : BulletObject
{
    // 没有找到目标的时候飞行子弹的最终位置
    private Vector3 m_NoneTargetFinalPosition;

    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id,
                                    Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);
        // The goal point m_NoneTargetFinalPosition also holds the live target's hit point or
        // position, and ProcessMove refreshes it on every step while the target lives.
        if (__target != null && __target.ActorData != null && !__target.ActorData.IsDead())
        {
            if (__target.AttackedDeal != null && __target.AttackedDeal.hitPos != null)
                m_NoneTargetFinalPosition = __target.AttackedDeal.hitPos.position;
            else
                m_NoneTargetFinalPosition = __target.Position;
        }
        else
        {
            // With no live target the goal lies along the caster's facing at the skill range
            // scaled by 0.0001 (Distance_f 80000 gives 8 units), shifted by up to 4 units in a
            // random horizontal direction.
            RefSkill skill = RefSkill.GetRefData(_hit_event.SkillId);
            m_NoneTargetFinalPosition = __caster.Position + __caster.Direction * (skill.Distance_f * 0.0001f);
            var offset = Random.insideUnitCircle * 4f;
            m_NoneTargetFinalPosition += new Vector3(offset.x, 0f, offset.y);
        }

        // The launch heading is the caster's facing with x jittered by up to ±1 and a 0.3 upward
        // tilt, and it is not normalized. Later turns keep its length, so its magnitude scales
        // flight speed until the bullet is within 2 units of the goal.
        __move_direction = new Vector3(__caster.Direction.x + Random.Range(-1f, 1f), 0.3f, __caster.Direction.z);
    }

    protected override void ProcessMove(float _delta)
    {
        // This is taken before the goal refresh below, so arrival is judged against the previous
        // step's goal.
        float dist = Vector3.SqrMagnitude(__move_position - m_NoneTargetFinalPosition);

        // 目标实时更新
        if (__target != null && __target.ActorData != null && !__target.ActorData.IsDead())
        {
            if (__target.AttackedDeal != null && __target.AttackedDeal.hitPos != null)
                m_NoneTargetFinalPosition = __target.AttackedDeal.hitPos.position;
            else
                m_NoneTargetFinalPosition = __target.Position;
        }

        var aim_dir = (m_NoneTargetFinalPosition - __move_position).normalized;

        // Arrival is when the squared distance is at most speed × Time.deltaTime: speed 20 at 0.02
        // s gives 0.4, about 0.63 units. The bullet then stops without moving this step.
        if (dist <= __z_axis_speed * Time.deltaTime)
        {
            __is_need_destory = true;
            // The blast plays once, at the bullet's x/z and the goal's height, facing against the
            // horizontal travel direction.
            if (!string.IsNullOrEmpty(__hit_data.blastEffectName) && !m_HasPlayBlastEffect)
            {
                var dir = __move_direction;
                dir.y = 0;
                var pos = __move_position;
                Singleton<SFXPlay>.Instance.PlayInPos(new Vector3(pos.x, m_NoneTargetFinalPosition.y, pos.z), 
                                                      Quaternion.LookRotation(-dir), __hit_data.blastEffectName, 1f);
                m_HasPlayBlastEffect = true;
            }
            return;
        }
        else if (dist < 4f)
        {
            // A squared distance under 4 means within 2 units, so the bullet aims straight at the
            // goal.
            __move_direction = aim_dir;
        }
        else
        {
            // Farther out the heading turns at most 0.05 rad (about 2.9°) per call, whatever the
            // frame time, and a magnitude delta of 0 keeps the vector's length.
            __move_direction = Vector3.RotateTowards(__move_direction, aim_dir, 0.05f, 0f);
        }


        __move_position += __move_direction * __z_axis_speed * _delta;

        if (__bullet_tf != null)
        {
            __bullet_tf.transform.position = __move_position;
            __bullet_tf.transform.forward = __move_direction;
        }
    }
    protected override void ProcessDestory() { }

    protected override void ProcessHit(float _delta)
    {
        var _overlay_actors = Physics.OverlapSphere(__move_position, __hit_data.Radius, __attack_layermask);

        for (int i = 0; i < _overlay_actors.Length; ++i)
        {
            if (__caster.ActorType == EActorType.Player)
            {
                var keg = _overlay_actors[i].GetComponent<PowderKeg>();
                if (keg != null)
                {
                    keg.DoPreExplosion();
                }
            }

            WindWallController windCtrl = _overlay_actors[i].GetComponent<WindWallController>();
            // A wind wall ends the bullet unless it ignores walls, and the loop breaks, so
            // colliders after the wall get no hit. The devour effect plays only for a wall on
            // another layer with an effect id, and it is turned to the wall's yaw.
            if (windCtrl != null && !__is_ignoreWindWall)
            {
                if (windCtrl.gameObject.layer != __object_layer && windCtrl.GetHitData().WindWallDevourEffect != 0)
                {
                    EffectCtrl effect = Singleton<SFXPlay>.Instance.PlayInPos(_overlay_actors[i].ClosestPointOnBounds(__move_position), RefSkillEffect.GetRefData(windCtrl.GetHitData().WindWallDevourEffect).EffectName);
                    effect.transform.eulerAngles = effect.transform.eulerAngles.SetY(windCtrl.gameObject.transform.eulerAngles.y);
                }
                __is_need_destory = true;
                break;
            }

            UnderAttackDealwithBase atked_deal = _overlay_actors[i].GetComponent<UnderAttackDealwithBase>();
            if (atked_deal == null)
                continue;

            // In UGC mode, skill 11381 affects only actors whose arms type is Turret.
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode
                && __skill_id == 11381
                && atked_deal.actorCache.ActorData.Refdata.armsType != ArmsType.Turret)
                continue;

            if (atked_deal is ActorAttackedDeal)
            {
                // 目标
                Actor target = _overlay_actors[i].GetComponent<Actor>();
                // Dead actors are skipped unless a team skill is being cast.
                if (target.ActorData == null || (target.ActorData.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting))
                {
                    continue;
                }
                if (__caster.ActorData.CheckCanDamageTarget(target.ActorData, __hit_data.effectTargetType))
                {
                    // Without MultiHit, a target already in __id_to_last_hit_time is not hit
                    // again.
                    if (!__hit_data.MultiHit && __id_to_last_hit_time.ContainsKey(target.InstId))
                    {
                        continue;
                    }

                    if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                    {
                        HitTargetClient(atked_deal);

                        //陷阱类型的伤害打中主角时
                        if (__caster is TrapActor && target.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                        {
                            MsgSender.SendMsg(SendType.HeroHurtByTrap);
                        }
                    }
                    else
                        HitTargetNet(target);
                }
            }
            else
            {
                // Non-actor receivers are hit only offline.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    HitTargetClient(atked_deal);
                }
            }
        }
    }
}
