/*
 * Moves a projectile either in a straight line or along a straight track plus a sideways offset
 * taken from the hit data's curve. Each frame it checks a sphere around its position for things to
 * hit. The base class's Update calls ProcessMove and then ProcessHit, and Initialize must run
 * first to set up the shared fields. Hits are applied locally through HitTargetClient when
 * offline, or reported through HitTargetNet when online.
 */
using UnityEngine;

public class BulletNormal : BulletObject
{
	/// <summary>
	/// Set in Initialize when the curve has more than one key; otherwise the bullet flies straight.
	/// </summary>
	private bool __is_curve_move;
	/// <summary>
	/// Position on the straight track only. The curve offset is added on top each frame and never
	/// stored here, so offsets do not pile up from frame to frame.
	/// </summary>
	private Vector3 __temp_move_position;
	/// <summary>
	/// Seconds flown in curve mode, before the base class's time scale is applied.
	/// </summary>
	private float __move_time;

	public BulletNormal()
		: base()
	{
	}

	public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
	{
		base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);
		__is_curve_move = this.__hit_data.animationCure.length > 1;
		__move_time = 0f;
		// The straight track starts at the launch point set by the base Initialize.
		__temp_move_position = base.__move_position;
	}

	protected override void ProcessMove(float _delta)
	{
		if (__is_curve_move)
		{
			__move_time += _delta;
			// Curve value is a lateral offset, scaled by speed, so it does not depend on frame
			// time. With time scale 2 and 0.5 s flown, the curve is sampled at 1.
			float lateralOffset = __hit_data.animationCure.Evaluate(base.__time_scale * __move_time) * base.__z_axis_speed;
			__temp_move_position += base.__z_axis_speed * base.__move_direction * _delta;
			// Only the x and z of this side vector are used, so the offset never changes the
			// bullet's height. For example, an offset of 0.5 with a side vector of (1,0,0) moves
			// the bullet 0.5 along x.
			Vector3 vector = CatMathUtil.RotateCCW90(base.__move_direction);
			base.__move_position = __temp_move_position + new Vector3(lateralOffset * vector.x, 0f, lateralOffset * vector.z);
		}
		else
		{
			base.__move_position += base.__move_direction * base.__z_axis_speed * _delta;
		}
		// Movement still runs when no visual was loaded; only the transform sync is skipped.
		if (base.__bullet_tf != null)
		{
			base.__bullet_tf.transform.position = base.__move_position;
		}
	}

	protected override void ProcessHit(float _delta)
	{
		// If the caster is gone or dead, the bullet ends without scanning for hits.
		if (__caster == null || __caster.ActorData == null || __caster.ActorData.IsDead())
		{
			base.__is_need_destory = true;
		}
		else
		{
			// Falls back to the caster's x scale when the table has no entry for this actor and
			// skill.
			float rangeScale = __caster.transform.localScale.x;
			if (!RefSkillRangeScale.TryGetScale(__caster.ActorData.Refdata.Id, base.__skill_id, out rangeScale))
			{
				rangeScale = __caster.transform.localScale.x;
			}
			// Example: a radius of 1 with a scale of 1.5 checks a sphere of 1.5 around the bullet.
			// The mask comes from Initialize.
			Collider[] colliders = Physics.OverlapSphere(base.__move_position, __hit_data.Radius * rangeScale, base.__attack_layermask);
			for (int i = 0; i < colliders.Length; i++)
			{
				PowderKeg powderKeg = colliders[i].GetComponent<PowderKeg>();
				// Powder kegs only pre-explode for player casters. The same collider then goes on
				// to the wind wall and handler checks.
				if (powderKeg != null && __caster.ActorType == EActorType.Player)
				{
					powderKeg.DoPreExplosion();
				}
				WindWallController windWall = colliders[i].GetComponent<WindWallController>();
				// A wind wall ends the bullet unless the hit event ignores walls. The devour
				// effect plays only for walls on a layer other than the caster's and with a
				// nonzero effect id. The return skips the remaining colliders and the interval
				// stamp.
				if (windWall != null && !base.__is_ignoreWindWall)
				{
					if (windWall.gameObject.layer != base.__object_layer && windWall.GetHitData().WindWallDevourEffect != 0)
					{
						EffectCtrl effectCtrl = Singleton<SFXPlay>.Instance.PlayInPos(colliders[i].ClosestPointOnBounds(base.__move_position), RefSkillEffect.GetRefData(windWall.GetHitData().WindWallDevourEffect).EffectName, 1f);
						effectCtrl.transform.eulerAngles = Unity.SetY(effectCtrl.transform.eulerAngles, windWall.gameObject.transform.eulerAngles.y);
					}
					base.__is_need_destory = true;
					return;
				}
				else
				{
					UnderAttackDealwithBase attackedDeal = colliders[i].GetComponent<UnderAttackDealwithBase>();
					if (attackedDeal == null)
					{
						continue;
					}
					if (attackedDeal is ActorAttackedDeal)
					{
						Actor targetActor = colliders[i].GetComponent<Actor>();
						// Skips targets that have no data, targets that are dead (unless a team
						// skill is casting), and targets the caster may not damage for this target
						// type.
						if (targetActor.ActorData == null || (targetActor.ActorData.IsDead() && !TeamSkillManager.Instance.IsTeamSkillCasting) || !__caster.ActorData.CheckCanDamageTarget(targetActor.ActorData, base.__hit_data.effectTargetType))
						{
							continue;
						}
						// A single-hit bullet hits each actor once, because HitTargetClient
						// records the actor's id.
						if (!__hit_data.MultiHit && __id_to_last_hit_time.ContainsKey(targetActor.InstId))
						{
							continue;
						}
						// Offline, hits resolve here; online, they are only reported to the
						// server.
						if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
						{
							HitTargetClient(attackedDeal);
							if (__caster is TrapActor && targetActor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
							{
								MsgSender.SendMsg(SendType.HeroHurtByTrap, null);
							}
						}
						else
						{
							HitTargetNet(targetActor);
						}
					}
					else if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
					{
						HitTargetClient(attackedDeal);
					}
				}
			}
			// Stamped after every completed scan.
			base.__interval_time = Time.time;
		}
	}
}
