/*
 * Moves a homing bullet toward a living target and damages whatever its overlap sphere touches.
 * ProcessMove steers each step straight at the target's mid-height. ProcessHit tests a sphere
 * around the new position, stops at wind walls, and sends hits through HitTargetClient offline or
 * HitTargetNet online.
 */
using UnityEngine;

public class BulletFollow : BulletObject
{
    protected override void ProcessMove(float _delta)
    {
        if (this.__target != null && this.__target.ActorData != null && !this.__target.ActorData.IsDead())
        {
            Quaternion rotation = Quaternion.identity;
            if (__target.ActorData != null && __target.ActorData.IsAlive.Value)
            {
                // Aims half the target's height above its position. The heading is replaced
                // outright each step, so there is no turning limit: the bullet moves speed·_delta
                // along the current line to the target.
                Vector3 _dir = (this.__target.Position - this.__move_position + new Vector3(0, this.__target.GetHeight() * 0.5f, 0f)).normalized;
                rotation *= Quaternion.FromToRotation(this.__move_direction, _dir);
                this.__move_direction = _dir;
                this.__move_position += _dir * this.__z_axis_speed * _delta;
                if (this.__bullet_tf != null)
                {
                    this.__bullet_tf.transform.forward = _dir;
                    this.__bullet_tf.transform.position = this.__move_position;
                }
            }
        }
        else
        {
            // Without a living target it keeps __move_direction, the last heading set by the
            // homing branch.
            this.__move_position += this.__move_direction * this.__z_axis_speed * _delta;
            if (this.__bullet_tf != null)
            {
                this.__bullet_tf.transform.position = this.__move_position;
            }
        }
    }

    protected override void ProcessHit(float _delta)
    {
        Actor p_hited_actor;
        UnderAttackDealwithBase _attack_behaviour;
        WindWallController _wind_wall;
        // A per-skill range scale, when found, replaces the caster's x scale as the radius
        // multiplier.
        float scale = this.__caster.transform.localScale.x;
        if (!RefSkillRangeScale.TryGetScale(__caster.ActorData.Refdata.Id, __skill_id, out scale))
        {
            scale = this.__caster.transform.localScale.x;
        }
        var _overacts = Physics.OverlapSphere(this.__move_position, this.__hit_data.Radius * scale, this.__attack_layermask);
        for (int i = 0; i < _overacts.Length; ++i)
        {
            _wind_wall = _overacts[i].GetComponent<WindWallController>();
            // A wind wall destroys the bullet and ends this scan unless __is_ignoreWindWall is
            // set; its devour effect plays only for walls on another layer.
            if (_wind_wall != null && !this.__is_ignoreWindWall)
            {
                if (_wind_wall.gameObject.layer != this.__object_layer)
                {
                    if(_wind_wall.GetHitData().WindWallDevourEffect != 0)
                    {
                        var _reflectEffect = Singleton<SFXPlay>.Instance.PlayInPos(_overacts[i].ClosestPointOnBounds(this.__move_position), RefSkillEffect.GetRefData(_wind_wall.GetHitData().WindWallDevourEffect).EffectName);
                        _reflectEffect.transform.eulerAngles = _reflectEffect.transform.eulerAngles.SetY(_wind_wall.gameObject.transform.eulerAngles.y);
                    }
                }
                this.__is_need_destory = true;
                return;
            }
            _attack_behaviour = _overacts[i].GetComponent<UnderAttackDealwithBase>();
            if (_attack_behaviour == null)
            {
                continue;
            }
            //UGC战场 只允许导弹打到敌方塔
            if ((Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode) && __skill_id == 11381)
            {
                // Besides turrets, BarrackActor instances are also allowed as targets for this
                // skill.
                if (_attack_behaviour.actorCache.ActorData.Refdata.armsType != ArmsType.Turret && _attack_behaviour.actorCache.GetType() != typeof(BarrackActor))
                    continue;
            }
            if (_attack_behaviour is ActorAttackedDeal)
            {
                p_hited_actor = _overacts[i].GetComponent<Actor>();
                // Dead actors are skipped unless a team skill is casting.
                if (p_hited_actor.ActorData == null || (p_hited_actor.ActorData.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting))
                {
                    continue;
                }
                if (this.__caster.ActorData.CheckCanDamageTarget(p_hited_actor.ActorData, this.__hit_data.effectTargetType))
                {
                    // Single-hit skills skip actors already in __id_to_last_hit_time.
                    if (!this.__hit_data.MultiHit && this.__id_to_last_hit_time.ContainsKey(p_hited_actor.InstId))
                    {
                        continue;
                    }

                    if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                    {
                        HitTargetClient(_attack_behaviour);
                        // Offline only, a trap that hits the main hero also sends HeroHurtByTrap.
                        if (this.__caster is TrapActor && p_hited_actor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                        {
                            MsgSender.SendMsg(SendType.HeroHurtByTrap, null);
                        }
                    }
                    else
                    {
                        HitTargetNet(p_hited_actor);
                    }
                }


            }
            else//wall
            {
                // Non-actor receivers such as walls are hit only offline.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    HitTargetClient(_attack_behaviour);
                }
            }
        }
    }
}
