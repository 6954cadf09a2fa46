/*
 * Moves a straight, fast bullet and checks hits against the whole path it covered this step, not
 * just its end point. ProcessMove saves the old position in __prevPosition before advancing, and
 * ProcessHit relies on that pair. Sphere overlaps spaced along the segment handle powder kegs and
 * wind walls. Capsule sweeps through CollisionHelper.ScanCollide then test every actor from the
 * battle manager and every breakable in the stage.
 */
using UnityEngine;

public class BulletFast : BulletObject
{
    /// <summary>
    /// Position at the start of the last move; together with __move_position it bounds the swept
    /// segment.
    /// </summary>
    private Vector3 __prevPosition;

    protected override void ProcessMove(float _delta)
    {
        __prevPosition = __move_position;
        __move_position = __prevPosition + __move_direction * __z_axis_speed * _delta;

        if (__bullet_tf != null)
        {
            __bullet_tf.transform.position = __move_position;
        }
    }

    protected override void ProcessHit(float _delta)
    {
        float scale = this.__caster.transform.localScale.x;
        if (!RefSkillRangeScale.TryGetScale(__caster.ActorData.Refdata.Id, __skill_id, out scale))
        {
            scale = this.__caster.transform.localScale.x;
        }
        DungeonStage dungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        __curHitTargetInfoList.Clear();


        int n = 0; // number of segments after split a segment into multiple segments
        // Sub-step radius; a Radius below 0.01 becomes 0.5 so the segment count stays finite.
        float radius = this.__hit_data.Radius < 0.01f ? 0.5f : this.__hit_data.Radius;
        float distSE = Vector3.Distance(__move_position, __prevPosition); // distance between start pos and end pos
        // One sphere per radius of travel, plus the start. E.g. 2.3 units at radius 0.5 gives 5
        // spheres at offsets 0, 0.5, 1.0, 1.5 and 2.0.
        int segments = (int)(distSE / radius) + 1; // indepedent segments

        for (; n < segments; n++)
        {
            // calculate the position of splitted segment
            Vector3 segmentPos = __prevPosition + __move_direction.normalized * radius * n;
            // Bullets from casters outside the player layer look for players, and player-layer
            // casters look for mobs; breakables are always included.
            int layerMask = this.__caster.ActorLayer != Layer.PlayerLayer ? Layer.PlayerLayerMask : Layer.MobLayerMask;
            
            Collider[] colliders = Physics.OverlapSphere(segmentPos, radius * scale, layerMask | Layer.BreakableLayerMask);
            if (colliders.Length > 0)
            {
                // The spheres only prime powder kegs and check wind walls; damage comes from the
                // sweeps further down.
                for (int j = 0; j < colliders.Length; j++)
                {
                    if (this.__caster.ActorType == EActorType.Player)
                    {
                        var _powKeg = colliders[j].GetComponent<PowderKeg>();
                        if (_powKeg != null)
                        {
                            _powKeg.DoPreExplosion();
                        }
                    }
					WindWallController _wind_wall = colliders[j].GetComponent<WindWallController>();
                    if (_wind_wall != null)
                    {
                        if (!__is_ignoreWindWall)
                        {
                            if(_wind_wall.GetHitData().WindWallDevourEffect != 0)
                            {
                                var _reflectEffect = Singleton<SFXPlay>.Instance.PlayInPos(colliders[j].ClosestPointOnBounds(this.__move_position), RefSkillEffect.GetRefData(_wind_wall.GetHitData().WindWallDevourEffect).EffectName);
                                _reflectEffect.transform.eulerAngles = _reflectEffect.transform.eulerAngles.SetY(_wind_wall.gameObject.transform.eulerAngles.y);
                            }

                            // A wind wall ends the bullet before any damage is dealt this step.
                            this.__is_need_destory = true;
                            return;
                        }
                    }
                }
            }
        }

        // m_AllActor is refilled from the battle manager and walked from the end.
        dungeon.BattleMgr.GetAllActorList(m_AllActor);
        for (int i = m_AllActor.Count - 1; i >= 0; i--)
        {
            ActorInfo actorInfo = m_AllActor[i];

            if (actorInfo == null || (actorInfo.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting))
                continue;

            Actor actor = actorInfo.Actor;

            // Actors whose layer is outside this bullet's attack mask are skipped, as are part
            // actors.
            if ((actorInfo.Actor.ActorLayerMask & this.__attack_layermask) == 0)
                continue;

            if (actorInfo.IsPartActor)
            {
                continue;
            }

            UnderAttackDealwithBase _attack_behaviour = actor.AttackedDeal;
            if (_attack_behaviour == null)
            {
                continue;
            }

            float actorRadius = actor.GetRadius();
            float height = actor.GetHeight();

            // use continuous collision detection scanner between two frames. Solving the problem
            // that the bullet might shoot through their target since the gap in the trajectroy is
            // too large.
            if (CollisionHelper.ScanCollide(__prevPosition, __move_position, this.__hit_data.Radius * scale, actor.Position, height, actorRadius) &&
                __caster.ActorData.CheckCanDamageTarget(actor.ActorData, __hit_data.effectTargetType))
            {
                // Single-hit skills skip actors already in __id_to_last_hit_time. The sweep radius
                // is __hit_data.Radius·scale, not the 0.5 fallback used for the spheres.
                if (!__hit_data.MultiHit && __id_to_last_hit_time.ContainsKey(actor.InstId))
                {
                    continue;
                }
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    HitTargetClient(_attack_behaviour);

                    if (this.__caster is TrapActor && actor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                    {
                        MsgSender.SendMsg(SendType.HeroHurtByTrap, null);
                    }
                }
                else
                {
                    HitTargetNet(actor);
                }
            }
        }

        // check breakable collision
        for (int i = dungeon.breakableList.Count - 1; i >= 0; i--)
        {
            UnderAttackDealwithBase _attack_behaviour = dungeon.breakableList[i];
            if (_attack_behaviour == null)
            {
                continue;
            }
            // Breakables are swept as fixed capsules of radius 0.5 and height 1, and they are hit
            // through HitTargetClient whatever the gameplay type.
            float r = 0.5f;
            float h = 1;

            if (CollisionHelper.ScanCollide(__prevPosition, __move_position, this.__hit_data.Radius * scale, 
                _attack_behaviour.transform.position, h, r))
            {
                HitTargetClient(_attack_behaviour);
            }
        }
    }
}
