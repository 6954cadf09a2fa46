/*
 * Moves a boomerang bullet out along its direction for the first half of HitData.Duration and back
 * for the rest, and tests a sphere around it for targets. Initialize resets the per-flight state
 * that ProcessMove reads. ProcessMove either offsets a straight base path sideways by the
 * configured curve, or flies back toward the caster and flags itself for destruction on arrival.
 * ProcessHit uses the position ProcessMove wrote, stops at wind walls, and sends each damageable
 * hit to client-side or network handling depending on the gameplay type.
 */
using UnityEngine;

public class BulletBoomerang : BulletObject
{
    #region 私有字段
    /// <summary>
    /// Set once elapsed time passes half of the hit duration, switching to the return leg; only
    /// Initialize clears it.
    /// </summary>
    private bool __turn_over = false;
    /// <summary>
    /// Base point of the curved path without the sideways offset; each curved frame sets
    /// __move_position to this point plus the offset.
    /// </summary>
    private Vector3 __temp_move_position;
    private float __move_time = 0;
    /// <summary>
    /// Chosen in Initialize; a curve with zero or one key means a straight flight that homes back
    /// on the caster instead.
    /// </summary>
    private bool __is_curve_move = false;
    #endregion

    #region 方法
    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);
        __turn_over = false;
        __move_time = 0f;
        __is_curve_move = __hit_data.animationCure.length > 1;
        // Copied after base.Initialize, so the curved path starts from __move_position as it
        // stands once the base call returns.
        __temp_move_position = __move_position;
    }

    protected override void ProcessMove(float _delta)
    {
        __move_time += _delta;
        // Example: with Duration 2, the turn happens on the first frame whose accumulated time
        // exceeds 1.0; the flag never reverts mid-flight.
        if (!__turn_over && __move_time > __hit_data.Duration * 0.5f)
        {
            __turn_over = true;
        }
        if (__is_curve_move)
        {
            // Sideways axis: the move direction rotated a quarter turn counter-clockwise.
            Vector3 __move_offset_vertical = CatMathUtil.RotateCCW90(__move_direction);
            // The curve is sampled at scaled elapsed time, then multiplied by speed, so the
            // sideways offset does not depend on frame time.
            float __horz_move_offset = __hit_data.animationCure.Evaluate(__time_scale * __move_time);
            __horz_move_offset *= __z_axis_speed;

            // The outbound leg advances the base point and negates the curve value, and the return
            // leg walks the base point back with the value positive, so the sideways offset flips
            // sign at the turn.
            if (__turn_over)
            {
                __temp_move_position += -__z_axis_speed * __move_direction * _delta;
            }
            else
            {
                __temp_move_position += __z_axis_speed * __move_direction *  _delta;
                __horz_move_offset = -__horz_move_offset;
            }

            // Only x and z of the sideways axis are used, so the curve never changes the bullet's
            // height.
            __move_position = __temp_move_position + new Vector3(__horz_move_offset * __move_offset_vertical.x, 0, __horz_move_offset * __move_offset_vertical.z);
        }
        else
        {
            if (__turn_over)
            {
                // Recomputed every frame of the return leg, so the bullet homes on a caster that
                // moves.
                __move_direction = (__caster.Position - __move_position).normalized;
                float __dist2 = Vector3.SqrMagnitude((__caster.Position - __move_position));
                // Squared distance 0.01 means within 0.1 units. The bullet is also destroyed when
                // this frame's step would reach the caster, so a fast bullet cannot step past it.
                float __step = __z_axis_speed * _delta;
                if (__dist2 < 0.01f || __dist2 <= __step * __step)
                {
                    // Example: speed 10 at delta 0.02 gives a step of 0.2, so any squared distance
                    // up to 0.04 ends the flight; the move below still runs this frame.
                    __is_need_destory = true;
                }
            }

            __move_position += __move_direction * __z_axis_speed * _delta;
        }

        if (__bullet_tf != null)
        {
            __bullet_tf.transform.position = __move_position;
        }
    }

    protected override void ProcessHit(float _delta)
    {
        Vector3 _scale = __caster.transform.localScale;
        float i_Scale = _scale.x;

        //获取技能释放范围前端宽度配置
        if (!RefSkillRangeScale.TryGetScale(__caster.ActorData.Refdata.Id, __skill_id, out i_Scale))
        {
            Vector3 _localscale = __caster.transform.localScale;
            i_Scale = _localscale.x;
        }

        //考虑释放者的缩放对技能范围的影响
        Collider[] _colliders = Physics.OverlapSphere(__move_position, __hit_data.Radius * i_Scale, __attack_layermask);
        for (int _col_idx = 0; _col_idx < _colliders.Length; _col_idx++)
        {
            WindWallController wind_wall_controller = _colliders[_col_idx].GetComponent<WindWallController>();
            // Any wind wall in range ends the bullet unless it ignores wind walls. The devour
            // effect plays only for a wall on another layer with a nonzero effect id. The early
            // return also skips the __interval_time stamp at the end.
            if (wind_wall_controller != null && !__is_ignoreWindWall)
            {
                if (wind_wall_controller.gameObject.layer != __object_layer && wind_wall_controller.GetHitData().WindWallDevourEffect != 0)
                {
                    var effect = Singleton<SFXPlay>.Instance.PlayInPos(_colliders[_col_idx].ClosestPointOnBounds(__move_position),RefSkillEffect.GetRefData(wind_wall_controller.GetHitData().WindWallDevourEffect).EffectName, 1f);
                    // The effect is turned to the wall's yaw.
                    effect.transform.eulerAngles = effect.transform.eulerAngles.SetY(wind_wall_controller.gameObject.transform.eulerAngles.y);
                }
                __is_need_destory = true;
                return;
            }

            UnderAttackDealwithBase _uaDdeal = _colliders[_col_idx].GetComponent<UnderAttackDealwithBase>();
            if (_uaDdeal == null)
            {
                continue;
            }

            if (_uaDdeal is ActorAttackedDeal)
            {
                Actor _target = _colliders[_col_idx].GetComponent<Actor>();
                //Actor死亡而且非组合技范围内的不受技能影响
                if (_target.ActorData == null || (_target.ActorData.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting))
                {
                    continue;
                }
                else
                {
                    if (__caster.ActorData.CheckCanDamageTarget(_target.ActorData, __hit_data.effectTargetType))
                    {
                        // __id_to_last_hit_time marks targets already hit, so without MultiHit
                        // each target is hit once per flight.
                        if (!__hit_data.MultiHit && __id_to_last_hit_time.ContainsKey(_target.InstId))
                        {
                            continue;
                        }

                        //伪多人必须client计算伤害
                        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                        {
                            HitTargetClient(_uaDdeal);

                            if (__caster is TrapActor && _target.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                            {
                                MsgSender.SendMsg(SendType.HeroHurtByTrap, null);
                            }
                        }
                        else
                        {
                            // Online play sends actor hits through HitTargetNet instead of
                            // applying them locally.
                            HitTargetNet(_target);
                        }
                    }
                }
            }
            else
            {
                // Handlers that are not ActorAttackedDeal get no target checks and are processed
                // only outside online play.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    HitTargetClient(_uaDdeal);
                }
            }
        }

        __interval_time = Time.time;
    }

    #endregion
}
