/*
 * Base class for skill projectiles. Initialize copies the caster, the hit data and the launch
 * pose; it picks target layers, loads a hidden visual and resets all per-shot state. Update then
 * drives each frame: it shows the visual, calls the subclass's ProcessMove and ProcessHit, checks
 * the hit cap and lifetime, and once the bullet is marked for destruction it runs cleanup, spawns
 * traps, stops the visual and plays the blast effect. Subclasses call HitTargetClient to build and
 * push an AttackInfo locally, or HitTargetNet to report a hit through the caster's callback. Both
 * share __id_to_last_hit_time and __hit_count.
 */
using System.Collections.Generic;
using UnityEngine;
using NetClient;

public class BulletObject
{
	public AmmoType type;

	protected EffectCtrl __bullet_tf;

	protected List<ActorInfo> m_AllActor = new List<ActorInfo>();

	/// <summary>
	/// Keeps the blast effect to one play per shot, though two paths in Update can play it.
	/// </summary>
	protected bool m_HasPlayBlastEffect;

	protected Actor __caster;

	protected Actor __target;

	protected int __skill_id;

	protected HitEvent __hit_event;

	protected HitData __hit_data;

	/// <summary>
	/// Time.time at Initialize; the bullet's lifetime is measured from here.
	/// </summary>
	private float __start_time;

	protected float __interval_time;

	private float __last_hit_time;

	protected List<int> __hited_actor_list = new List<int>();

	protected float __move_duration;

	protected Vector3 __start_position = Vector3.zero;

	protected Vector3 __move_direction;

	protected Quaternion __quaternion;

	protected Vector3 __move_position = Vector3.zero;

	protected Vector3 __pre_position = Vector3.zero;

	/// <summary>
	/// Forward speed in units per second, taken from HitData.Speed.
	/// </summary>
	protected float __z_axis_speed;

	protected bool __is_need_destory;

	/// <summary>
	/// Hits applied this shot, compared against maxHitCount, where 0 means no cap.
	/// </summary>
	private int __hit_count;

	private BulletObjectManager __mgr;

	protected bool __is_ignoreWindWall;

	protected int __attack_layermask;

	protected byte __emitId;

	protected uint __skill_inst_id;

	protected int __object_layer;

	protected float __move_time_limit;

	/// <summary>
	/// Turns flight seconds into curve time so the curve is covered over the hit data's Duration.
	/// </summary>
	protected float __time_scale = 1f;

	protected Transform m_BindTransform;

	/// <summary>
	/// Last hit time for each target's instance id. Single-hit bullets store 0 just to mark a
	/// target as already hit.
	/// </summary>
	protected Dictionary<int, float> __id_to_last_hit_time = new Dictionary<int, float>();

	protected List<FSBulletHitTarget> __curHitTargetInfoList = new List<FSBulletHitTarget>();

	/// <summary>
	/// Keyed by the instance id cut to 16 bits; keeps each target's running hit index across
	/// reports.
	/// </summary>
	protected Dictionary<ushort, FSBulletHitTarget> __curBulletHitTargetInfoDic = new Dictionary<ushort, FSBulletHitTarget>();

	public EffectCtrl TfBullet
	{
		get
		{
			return __bullet_tf;
		}
	}

	public bool IsNeedDestory
	{
		get
		{
			return __is_need_destory;
		}
	}

	public virtual void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
	{
		__caster = _caster;
		__skill_id = _skill_id;
		__hit_event = _hit_event;
		__hit_data = _hit_data;
		__hit_count = 0;
		__emitId = _emitId;
		__skill_inst_id = _skill_inst_id;
		__mgr = Singleton<BulletObjectManager>.Instance;
		m_BindTransform = _bind_transform;
		__object_layer = __caster.ActorLayer;
		// With All, the bullet hits both mobs and players; otherwise it hits the other side. A
		// player caster hits mobs, and any other caster hits players. The breakable and
		// ignore-collision layers are always added.
		if (_hit_data.effectTargetType == HitEffectTargetType.All)
		{
			__attack_layermask = Layer.MobLayerMask | Layer.PlayerLayerMask;
		}
		else
		{
			__attack_layermask = ((__caster.ActorLayer != Layer.PlayerLayer) ? Layer.PlayerLayerMask : Layer.MobLayerMask);
		}
		__attack_layermask |= Layer.BreakableLayerMask;
		__attack_layermask |= Layer.IngoreCollisionLayerMask;
		if (__caster.TargetActor != null)
		{
			__target = __caster.TargetActor;
		}
		else
		{
			__target = null;
		}
		__is_need_destory = false;
		// The visual is loaded hidden; Update shows it on its first call.
		if (!DebugScene.StopEffect && !string.IsNullOrEmpty(_hit_data.AmmoName))
		{
			__bullet_tf = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(_hit_data.AmmoName);
			if (__bullet_tf != null)
			{
				Singleton<SFXPlay>.Instance.ScaleEffect(__bullet_tf, __caster.ActorData.Refdata.ActorScale, 1f);
				__bullet_tf.gameObject.SetActive(false);
			}
		}
		if (__bullet_tf != null)
		{
			__bullet_tf.transform.position = _pos;
			__bullet_tf.transform.rotation = _rot;
		}
		__start_position = (__move_position = _pos);
		__pre_position = _pos;
		__move_direction = _dir.normalized;
		__quaternion = _rot;
		__z_axis_speed = __hit_data.Speed;
		__is_ignoreWindWall = _hit_event.IsIgnoreWindWall;
		if (__hit_data.animationCure.length > 1)
		{
			// Example: a curve whose last key is at time 2, with a Duration of 1, gives a scale of
			// 2, so the curve's end is reached when Duration elapses.
			__time_scale = __hit_data.animationCure[__hit_data.animationCure.length - 1].time / __hit_data.Duration;
		}
		else
		{
			__time_scale = 1f;
		}
		__move_time_limit = __hit_data.Duration;
		// In UGC mode, player shots live for max range divided by speed; for example, a range of
		// 10 at speed 20 gives 0.5 s.
		if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && _caster.ActorData.Refdata.ActorType == EActorType.Player)
		{
			UGCModuleDungeon uGCModuleDungeon = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as UGCModuleDungeon;
			__move_time_limit = uGCModuleDungeon.ugcConfig.normalAttackMaxRange / __z_axis_speed;
		}
		__move_duration = 0f;
		__start_time = Time.time;
		// Clearing these lets one instance start a fresh shot each time Initialize is called
		// again.
		__hited_actor_list.Clear();
		__id_to_last_hit_time.Clear();
		__curHitTargetInfoList.Clear();
		__curBulletHitTargetInfoDic.Clear();
		m_HasPlayBlastEffect = false;
	}

	public void Update(float _delta)
	{
		if (__bullet_tf != null && !__bullet_tf.gameObject.activeSelf)
		{
			__bullet_tf.gameObject.SetActive(true);
		}
		ProcessMove(_delta);
		// A cap of 0 is unlimited; past the cap the bullet is only marked for destruction.
		if (__hit_data.maxHitCount == 0 || __hit_count <= __hit_data.maxHitCount)
		{
			// During a team skill, bullets skip their own scan and hit the team skill's target
			// directly.
			if (TeamSkillManager.Instance.IsTeamSkillCasting)
			{
				if (TeamSkillManager.Instance.TargetActor != null)
				{
					HitTargetClient(TeamSkillManager.Instance.TargetActor.Actor.AttackedDeal);
				}
			}
			else
			{
				ProcessHit(_delta);
			}
		}
		else
		{
			__is_need_destory = true;
		}
		// Lifetime uses elapsed Time.time, not the sum of _delta values.
		__move_duration = Time.time - __start_time;
		// Bullets flagged hitWhenCollideGround are not ended by the time limit here.
		if (!__hit_data.hitWhenCollideGround && __move_duration > __move_time_limit)
		{
			__is_need_destory = true;
			// The blast faces back along the flattened flight direction and drops to the caster's
			// height when collideWithGround is set.
			if (!string.IsNullOrEmpty(__hit_data.blastEffectName) && !m_HasPlayBlastEffect)
			{
				Vector3 flatDirection = __move_direction;
				flatDirection.y = 0f;
				Vector3 blastPosition = __move_position;
				if (__hit_data.collideWithGround)
				{
					blastPosition.y = __caster.Position.y;
				}
				Singleton<SFXPlay>.Instance.PlayInPos(blastPosition, Quaternion.LookRotation(-flatDirection), __hit_data.blastEffectName, 1f);
				m_HasPlayBlastEffect = true;
			}
		}
		// Destruction order: subclass cleanup, then traps, then the visual is stopped, then the
		// blast.
		if (__is_need_destory)
		{
			ProcessDestory();
			bool stoppedInCallback = false;
			if (!string.IsNullOrEmpty(__hit_data.triggerTrapIds))
			{
				// The trap's position and yaw come from the visual's transform.
				Vector3 trapPosition = __bullet_tf.transform.position;
				float y = __bullet_tf.transform.rotation.eulerAngles.y;
				if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
				{
					if (__caster != null && __caster.OnCreateBulletGroundTrap != null)
					{
						// Online, the caster's callback receives the spot. The delegate creates
						// the traps at the returned coordinates and only then stops the visual,
						// which is why the stop below is skipped.
						__caster.OnCreateBulletGroundTrap(__skill_inst_id, __emitId, trapPosition.x, trapPosition.z, y, delegate(float _x, float _z, float _rot)
						{
							Singleton<TrapFactory>.Instance.CreateTraps(__bullet_tf.transform, _x, _z, _rot, __caster, __hit_event, __hit_data.triggerTrapIds, __target, true, __emitId);
							if (__bullet_tf != null)
							{
								Singleton<SFXPlay>.Instance.StopSfx(__bullet_tf);
								__bullet_tf = null;
							}
						});
						stoppedInCallback = true;
					}
				}
				else
				{
					Singleton<TrapFactory>.Instance.CreateTraps(__bullet_tf.transform, trapPosition.x, trapPosition.z, y, __caster, __hit_event, __hit_data.triggerTrapIds, __target, true, __emitId);
				}
			}
			if (!stoppedInCallback && __bullet_tf != null)
			{
				Singleton<SFXPlay>.Instance.StopSfx(__bullet_tf);
				__bullet_tf = null;
			}
			if (!string.IsNullOrEmpty(__hit_data.blastEffectName) && !m_HasPlayBlastEffect)
			{
				Vector3 moveDirection = __move_direction;
				moveDirection.y = 0f;
				Vector3 position = __move_position;
				if (__hit_data.collideWithGround)
				{
					position.y = __caster.Position.y;
				}
				Singleton<SFXPlay>.Instance.PlayInPos(position, Quaternion.LookRotation(-moveDirection), __hit_data.blastEffectName, 1f);
				m_HasPlayBlastEffect = true;
			}
		}
	}

	protected virtual void ProcessMove(float _delta)
	{
	}

	protected virtual void ProcessHit(float _delta)
	{
	}

	protected virtual void ProcessDestory()
	{
		m_AllActor.Clear();
	}

	/// <summary>
	/// Applies one hit locally to the given handler, subject to the per-target cooldown and the hit
	/// cap.
	/// </summary>
	protected void HitTargetClient(UnderAttackDealwithBase _attack_deal)
	{
		// Once marked for destruction, the bullet lands no more hits.
		if (__is_need_destory || _attack_deal == null)
		{
			return;
		}
		if (_attack_deal is ActorAttackedDeal)
		{
			// Example with an AtkInterval of 0.5: a target last hit at 10.0 is skipped at 10.3 and
			// hit again at 10.6. New entries start at 0.
			if (__hit_data.MultiHit)
			{
				if (!__id_to_last_hit_time.ContainsKey(_attack_deal.actorCache.InstId))
				{
					__id_to_last_hit_time.Add(_attack_deal.actorCache.InstId, 0f);
				}
				if (Time.time - __id_to_last_hit_time[_attack_deal.actorCache.InstId] > __hit_data.AtkInterval)
				{
					__id_to_last_hit_time[_attack_deal.actorCache.InstId] = Time.time;
				}
				else
				{
					return;
				}
			}
			else
			{
				// Records the target so ProcessHit skips it on later frames.
				__id_to_last_hit_time[_attack_deal.actorCache.InstId] = 0f;
			}
		}
		AttackInfo attackInfo = AttackInfo.Spawn();
		attackInfo.casterActorInfo = __caster.ActorData;
		attackInfo.casterActor = __caster;
		attackInfo.hitCasterPosition = __caster.Position;
		attackInfo.hitCasterDirection = __caster.Direction;
		attackInfo.hitData = __hit_data;
		if (_attack_deal is BreakableAttackedDeal)
		{
			attackInfo.hitPos = _attack_deal.transform.position;
		}
		else if (_attack_deal is ActorAttackedDeal)
		{
			ActorAttackedDeal actorAttackedDeal = _attack_deal as ActorAttackedDeal;
			Actor component = _attack_deal.GetComponent<Actor>();
			// Traps are never hit; the pooled AttackInfo is returned through Recover.
			if (component is TrapActor)
			{
				attackInfo.Recover();
				return;
			}
			// When the target is held by SpecailSkill and faces the bullet (a negative dot
			// product), the hit point comes from the control effect's hit transform. It uses the
			// closest point on that transform's collider when one exists.
			if (component.UnderControlMgr.HasUnderControl(UnderControl.SpecailSkill))
			{
				float facingDot = Vector3.Dot(__move_direction, component.Direction);
				if (facingDot < 0f)
				{
					Transform hitTransform = component.UnderControlMgr.GetEffect(UnderControl.SpecailSkill).GetHitTransform();
					if (hitTransform != null)
					{
						Collider hitCollider = hitTransform.GetComponent<Collider>();
						if ((bool)hitCollider)
						{
							Vector3 position = hitCollider.ClosestPointOnBounds(__start_position);
							attackInfo.hitPos = hitCollider.ClosestPointOnBounds(position);
						}
						else
						{
							attackInfo.hitPos = hitTransform.position;
						}
					}
					else
					{
						attackInfo.hitPos = actorAttackedDeal.hitPos.position;
					}
				}
				else
				{
					attackInfo.hitPos = actorAttackedDeal.hitPos.position;
				}
			}
			else if ((bool)actorAttackedDeal.hitPos)
			{
				attackInfo.hitPos = actorAttackedDeal.hitPos.position;
			}
			else
			{
				attackInfo.hitPos = actorAttackedDeal.transform.position;
			}
		}
		attackInfo.hitDir = 0f;
		// Points from the hit point toward the bullet.
		attackInfo.hitDir_by_sp = (__move_position - attackInfo.hitPos).normalized;
		if (__skill_id != 0)
		{
			attackInfo.skillInfo = RefSkill.GetRefData(__skill_id);
		}
		if (__hit_data.SkillPhaseId != 0)
		{
			attackInfo.skillPhaseInfo = RefSkillPhase.GetRefData(__hit_data.SkillPhaseId);
		}
		attackInfo.hitEffectGenerater = (__bullet_tf != null) ? __bullet_tf.transform : null;
		if (attackInfo.skillPhaseInfo != null)
		{
			// Example: an AddAnger of 100 with an AngerBounus of 5000 adds 100 × 1.5 = 150 rage.
			__caster.ActorData.AddRage((int)(attackInfo.skillPhaseInfo.AddAnger * (1f + __caster.ActorData.Properties.AngerBounus * 0.0001f)));
		}
		_attack_deal.PushAttacked(attackInfo);
		__last_hit_time = Time.time;
		__hit_count++;
		// A max of 0 means unlimited hits, so the shot is not ended here.
		if (__hit_data.maxHitCount != 0 && __hit_count >= __hit_data.maxHitCount)
		{
			__is_need_destory = true;
		}
	}

	/// <summary>
	/// Reports a hit on the target through the caster's OnBulletHit callback, under the same cap
	/// and cooldown rules.
	/// </summary>
	protected void HitTargetNet(Actor _target)
	{
		// Here the cap is checked before the hit; HitTargetClient checks it after counting.
		if (__hit_data.maxHitCount != 0 && __hit_count >= __hit_data.maxHitCount)
		{
			__is_need_destory = true;
			return;
		}
		if (__hit_data.MultiHit)
		{
			if (!__id_to_last_hit_time.ContainsKey(_target.InstId))
			{
				__id_to_last_hit_time.Add(_target.InstId, 0f);
			}
			if (Time.time - __id_to_last_hit_time[_target.InstId] > __hit_data.AtkInterval)
			{
				__id_to_last_hit_time[_target.InstId] = Time.time;
			}
			else
			{
				return;
			}
		}
		if (__caster.OnBulletHit != null)
		{
			__curHitTargetInfoList.Clear();
			// The id is cut to ushort. Repeat hits on the same target raise _hit_idx, so the first
			// report sends 0 and the next sends 1. The stored position stays the first one.
			ushort key = (ushort)_target.InstId;
			Vector3 position = _target.Position;
			FSBulletHitTarget item;
			if (__curBulletHitTargetInfoDic.TryGetValue(key, out item))
			{
				item._hit_idx++;
			}
			else
			{
				item = new FSBulletHitTarget();
				item._hero_inst_id = key;
				item._hit_idx = 0;
				item._x = position.x;
				item._z = position.z;
				__curBulletHitTargetInfoDic.Add(key, item);
			}
			__curHitTargetInfoList.Add(item);
			// Tag is parsed as a number minus one, so a Tag of "1" sends 0. The list holds only
			// this target.
			__caster.OnBulletHit((uint)__skill_id, __skill_inst_id, (byte)(byte.Parse(__hit_data.Tag) - 1), (byte)(byte.Parse(__hit_data.Tag) - 1), __emitId, __move_position.x, __move_position.z, __curHitTargetInfoList);
		}
		// The count and interval advance even when no callback is set.
		__hit_count++;
		__interval_time = Time.time;
	}
}
