/*
 * Flies a lobbed projectile along a parabola from its start point to a ground point or a locked
 * target. It then applies skill hits either once on landing or on every step of the flight.
 * Initialize solves a launch velocity from the flight time, which is distance divided by hit-data
 * speed. ProcessMove adds that velocity plus a growing downward term each step, and ProcessHit
 * sweeps overlap spheres at the resulting __move_position. Hits go through HitTargetClient when
 * the dungeon is not online and HitTargetNet when it is, and every exit path sets
 * __is_need_destory so that ProcessDestory plays the blast effect.
 */
using UnityEngine;

public class BulletCurveThrow : BulletObject
{
    private bool __is_play_ground_effect;
    /// <summary>
    /// Set once the landing scan has run, so a hitWhenCollideGround bullet deals its ground hit at
    /// most once.
    /// </summary>
    private bool __is_calu_ground_hited;
    /// <summary>
    /// Planned flight time in seconds (T below); __speed is solved from it so the arc reaches the
    /// aim point when it runs out.
    /// </summary>
    protected float __calu_move_time;
    private Vector3 __speed;
    private Vector3 __gravity;
    /// <summary>
    /// Seconds of flight left; reset to 5 in Initialize and counted down in ProcessMove as a hard
    /// lifetime cap.
    /// </summary>
    public float _limitTime;

    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);
        this._limitTime = 5.0f;
        Vector3 p_target_pos;

        // Without a target, or when the skill does not aim, the bullet lands Distance units along
        // _dir at the caster's height; e.g. Distance 10 and Speed 5 give a 2 second flight.
        if (this.__target == null || !_hit_data.aiming)
        {
            this.__calu_move_time = this.__hit_data.Distance / this.__hit_data.Speed;
            p_target_pos = this.__start_position + _dir * _hit_data.Distance;
            p_target_pos.y = _caster.Position.y;
        }
        else
        {
            // When the target exposes a hit point and the skill does not collide with ground, aim
            // at that point; otherwise aim at the actor's position.
            if (this.__target.AttackedDeal.hitPos && (!_hit_data.collideWithGround))
            {
                p_target_pos = this.__target.AttackedDeal.hitPos.position;
            }
            else
            {
                p_target_pos = this.__target.Position;
            }
            float p_distance = Vector3.Distance(p_target_pos, this.__start_position);     
            this.__calu_move_time = p_distance / this.__hit_data.Speed;
            // The heading is measured from the caster rather than from __start_position, and it is
            // stored so ProcessDestory can orient the blast effect.
            _dir = (p_target_pos - _caster.Position).normalized;
            this.__move_direction = _dir;

        }
        // Horizontal components are displacement over T. The vertical term adds 5·T to cancel the
        // drop from ProcessMove's gravity: a downward velocity of 10·t over time T falls 5·T², and
        // 5·T·T restores it when __move_duration counts flight time. With T = 2 and no height
        // change, vertical speed is 10. A zero distance makes T zero, and the divisions then give
        // infinite or NaN components.
        this.__speed = new Vector3(
            (p_target_pos.x - this.__start_position.x) / this.__calu_move_time,
           /*加上重力影响平衡垂直方向的速率*/
            (p_target_pos.y - this.__start_position.y) / this.__calu_move_time - (-5.0f) * this.__calu_move_time,
            (p_target_pos.z - this.__start_position.z) / this.__calu_move_time
        );
        this.__is_calu_ground_hited = false;
        // Gravity is rebuilt each ProcessMove from __move_duration, and only its y component is
        // ever set.
        this.__gravity = Vector3.zero;
    }

    protected override void ProcessMove(float _delta)
    {
        // Counts real frame time rather than _delta; after 5 seconds the bullet is flagged for
        // destruction but still moves this step.
        this._limitTime -= Time.deltaTime;
        if (this._limitTime <= 0)
        {
            this.__is_need_destory = true;
        }

        // Downward velocity grows linearly with __move_duration and adds to the constant launch
        // velocity to form the parabola.
        this.__gravity.y = -10.0f * this.__move_duration;
        this.__move_position += (this.__speed * _delta);
        this.__move_position += (this.__gravity * _delta);

        if (this.__bullet_tf != null)
        {
            // LookAt runs before the transform moves, so the bullet faces its new position from
            // the old one and points along the arc.
            this.__bullet_tf.transform.LookAt(this.__move_position);
            this.__bullet_tf.transform.position = this.__move_position;
        }

       
        if (this.__hit_data.collideWithGround)
        {
            var _root_height = 0.0f;
            if(this.__caster.TargetActor != null && this.__caster.TargetActor.ActorData != null && !this.__caster.TargetActor.ActorData.IsDead())
            {
                _root_height = this.__caster.TargetActor.GroundHeight;
            }
            else if(Singleton<PlayerMgr>.Instance.GetMainHero() != null && Singleton<PlayerMgr>.Instance.GetMainHero().ActorData != null && !Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.IsDead())
            {
                _root_height = Singleton<PlayerMgr>.Instance.GetMainHero().GroundHeight;
            }
            else
            {
                _root_height = this.__caster.Position.y;
            }
        }
    }

    protected override void ProcessHit(float _delta)
    {
        Actor p_hited_actor;
        UnderAttackDealwithBase _attack_behaviour;
        // If TryGetScale finds a per-skill range scale, its out value multiplies the hit radius;
        // otherwise the caster's x scale does.
        float scale = this.__caster.transform.localScale.x;
        if(!RefSkillRangeScale.TryGetScale(__caster.ActorData.Refdata.Id, __skill_id, out scale))
        {
            scale = this.__caster.transform.localScale.x;
        }
        WindWallController _wind_wall;
        PowderKeg _powKeg;
        /*落地扫描*/
        if (this.__hit_data.hitWhenCollideGround)
        {
            if (!this.__is_calu_ground_hited)
            {
                float _circle_radius = this.__hit_data.SphereRadius;
                float _root_height = 0.0f;
				// Ground height comes from the caster's living target, else from the living main
				// hero, else from the caster's own height.
				if (this.__caster.TargetActor != null && this.__caster.TargetActor.ActorData != null && !this.__caster.TargetActor.ActorData.IsDead())
				{
                    _root_height = this.__caster.TargetActor.GroundHeight;
				}
				else if (Singleton<PlayerMgr>.Instance.GetMainHero() != null && Singleton<PlayerMgr>.Instance.GetMainHero().ActorData != null && !Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.IsDead())
				{
					_root_height = Singleton<PlayerMgr>.Instance.GetMainHero().GroundHeight;
				}
				else
				{
					_root_height = this.__caster.Position.y;
				}
				// The bullet lands once it is less than 10·_delta above the ground, e.g. 0.2 units
				// at a 0.02 step. Any position below the ground also passes, so a step that
				// overshoots still lands.
				if (this.__move_position.y - _root_height < 10 * _delta)
                {

                    var _overacts = Physics.OverlapSphere(this.__move_position, _circle_radius * scale, this.__attack_layermask);
                    for(int i=0;i< _overacts.Length;i++)
                    {
                        _attack_behaviour = _overacts[i].GetComponent<UnderAttackDealwithBase>();
                        if(_attack_behaviour == null)
                        {
                            continue;
                        }
                        // In UGC dungeons, UGC buildings cannot hit flying melee or flying ranged
                        // units.
                        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                        {
                            if (this.__caster.ActorType == EActorType.UGCBuild && (_attack_behaviour.actorCache.ActorData.Refdata.armsType == ArmsType.FlyMeele || _attack_behaviour.actorCache.ActorData.Refdata.armsType == ArmsType.FlyRange))
                            {
                                continue;
                            }
                        }

                        if(_attack_behaviour is ActorAttackedDeal)
                        {
                            p_hited_actor = _overacts[i].GetComponent<Actor>();                    
                            // Dead actors are skipped unless a team skill is casting.
                            if(p_hited_actor.ActorData == null || (p_hited_actor.ActorData.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting))
                            {
                                continue;
                            }

                            if(this.__caster.ActorData.CheckCanDamageTarget(p_hited_actor.ActorData, this.__hit_data.effectTargetType))
                            {
                                // Single-hit skills skip actors already in __id_to_last_hit_time;
                                // this branch checks that map, while the in-flight branch checks
                                // __hited_actor_list.
                                if(!this.__hit_data.MultiHit && this.__id_to_last_hit_time.ContainsKey(p_hited_actor.InstId))
                                {
                                    continue;
                                }
                                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                                {
                                    HitTargetClient(_attack_behaviour);
                                    // Offline only, a trap that hits the main hero also sends
                                    // HeroHurtByTrap.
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
                            // Non-actor hit receivers such as walls are handled only offline;
                            // online nothing is sent for them.
                            if(Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                            {
                                HitTargetClient(_attack_behaviour);
                            }
                        }
                    }
                    // Landing ends the bullet whether or not anything was in range.
                    this.__is_need_destory = true;
                    this.__is_calu_ground_hited = true;
		            if(!string.IsNullOrEmpty(__hit_data.EffectShakeName))
			        {
				        PostEffect.Instance.DO_CameraShake(__hit_data.EffectShakeName);
			        }
		        }
            }
        }
        else
        {
            // Flight mode: every step checks a sphere of Radius·scale around the current position.
            var _overacts = Physics.OverlapSphere(this.__move_position, this.__hit_data.Radius * scale, this.__attack_layermask);
            for (int i = 0; i < _overacts.Length; ++i )
            {
                // Player-cast bullets prime any powder keg they touch before wind walls are
                // considered.
                if(this.__caster.ActorType == EActorType.Player)
                {
                    _powKeg = _overacts[i].GetComponent<PowderKeg>();
                    if(_powKeg != null)
                    {
                        _powKeg.DoPreExplosion();
                    }
                }
                _wind_wall = _overacts[i].GetComponent<WindWallController>();
                
                // A wind wall stops the bullet and ends the scan unless __is_ignoreWindWall is
                // set. The devour effect plays only for walls on a layer other than the bullet's,
                // at the nearest bounds point, turned to the wall's yaw.
                if (_wind_wall != null && !this.__is_ignoreWindWall)
                {
                    if(_wind_wall.gameObject.layer != this.__object_layer)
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
                if(_attack_behaviour == null)
                {
                    continue;
                }
                if(_attack_behaviour is ActorAttackedDeal)
                {
                    p_hited_actor = _overacts[i].GetComponent<Actor>();
                    // With onlyTarget set, every actor but the locked target is ignored.
                    if (this.__hit_data.onlyTarget && this.__target != null && p_hited_actor.InstId != this.__target.InstId) continue;
                    if (p_hited_actor.ActorData == null || (p_hited_actor.ActorData.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting))
                    {
                        continue;
                    }

                    if (this.__caster.ActorData.CheckCanDamageTarget(p_hited_actor.ActorData, this.__hit_data.effectTargetType))
                    {
                        if(!this.__hit_data.MultiHit && this.__hited_actor_list.Contains(p_hited_actor.InstId))
                        {
                            continue;
                        }
                        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                        {
                            HitTargetClient(_attack_behaviour);
                        }
                        else
                        {

                            HitTargetNet(p_hited_actor);
                        }
                        // Recorded after the hit so that later steps skip this actor when MultiHit
                        // is off.
                        this.__hited_actor_list.Add(p_hited_actor.InstId);
                    }

                }
                else//wall
                {
                    if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                    {
                        HitTargetClient(_attack_behaviour);
                    }
                }
            }
        }
    }

    protected override void ProcessDestory()
    {
        if (!string.IsNullOrEmpty(this.__hit_data.blastEffectName))
        {
            Vector3 _dir = this.__move_direction;
            // Flattened so that only the horizontal heading feeds the effect rotation.
            _dir.y = 0f;
            Vector3 _effect_pos = this.__move_position;
            if (this.__hit_data.collideWithGround)
            {
                // Ground-colliding bullets place the blast at the caster's height instead of the
                // bullet's.
                _effect_pos.y = this.__caster.Position.y;
            }

            Singleton<SFXPlay>.Instance.PlayInPos(_effect_pos, Quaternion.Euler(_dir), this.__hit_data.blastEffectName);
            this.m_HasPlayBlastEffect = true;
        }
    }
}
