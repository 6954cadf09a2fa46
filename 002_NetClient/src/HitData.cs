/*
 * Holds a flat set of public fields and no methods, marked [Serializable] so Unity can store it
 * inside another serialized object. A few fields start with non-default values, and the collection
 * and curve fields start as empty objects rather than null. Nothing here checks a field's value or
 * ties one field to another; every effect comes from the code that reads them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HitData
{
	public string Tag;

	public int SkillPhaseId;

	public bool AttackMoveTrue;

	public bool AttackMoveOnSky;

	public bool AttackMoveThroughTarget;

	public bool ToTargetBack;

	public float AttackMoveOffset;

	public float AttackMoveDuration;

	public float MoveAdjust;

	public bool controllTarget;

	public bool releaseTarget;

	public string bindToBoneName;

	public bool MeleeHit;

	public bool onlyTarget;

	public JudgementType judgmentType;

	/// <summary>
	/// Starts as Enemy explicitly, so a newly constructed instance carries that value until it is
	/// set otherwise.
	/// </summary>
	public HitEffectTargetType effectTargetType = HitEffectTargetType.Enemy;
	/// <summary>
	/// Still serialized and defaulted like the field above, but marked obsolete, so any code that
	/// reads or writes it gets a compiler warning.
	/// </summary>
	[Obsolete("这个配置废弃")]
	public HitDamageTargetType damageTargetType = HitDamageTargetType.Enemy;

	public CheckCollideType HitTestType;

	/// <summary>
	/// Created empty at construction, so code can iterate a freshly built instance without a null
	/// check; SweepPos and SummonPoses are initialised the same way.
	/// </summary>
	public List<Transform> SweepPoints = new List<Transform>();

	public List<Vector3> SweepPos = new List<Vector3>();

	public float SphereRadius;

	public string hitEffectName;

	public BloodEffectSize bloodSize;

	public string hitColliderName;

	public string AmmoName;

	public AmmoType AmmoType;

	public MutilBulletType MutilBulletAttackType;

	public int angleSpace;

	public int shootCount;

	public bool controlCount;

	public bool FollowActor;

	public ShootBoneParentType ShootBoneType;

	public string ShootBoneName;

	public Vector3 ShootPos;

	public float ShootTheta;

	public string ShootEffectName;

	public string EffectShakeName;

	public float Speed;

	public float Duration;

	public bool IsCurveThrow;

	public string blastEffectName;

	public bool collideWithGround;

	public bool hitWhenCollideGround;

	public bool aiming;

	/// <summary>
	/// Starts as a curve with no keys rather than null.
	/// </summary>
	public AnimationCurve animationCure = new AnimationCurve();

	/// <summary>
	/// Defaults to 1, not 0.
	/// </summary>
	public int maxHitCount = 1;

	/// <summary>
	/// LinearCheck, ConstantSpeedCheck, BeginAdjustRotate and needToAdjustRotate are the only bools
	/// that default to true; every other bool starts false.
	/// </summary>
	public bool LinearCheck = true;

	public bool ConstantSpeedCheck = true;

	public bool MultiHit;

	public bool SectorCheck;

	public float Radius;

	public TrapAppearType TrapAppearType;

	public float Offset;

	public float EffectiveDelay;

	public float AtkInterval;

	public float Distance;

	public bool BaseTarget;

	public bool syncCasterPos;

	public TrapBaseType TrapBaseType;

	public string followBonePath;

	public UGCTrapType ugcTrapType;

	public int maxHitTargetNum;

	public bool canHited;

	public Vector3 DistanceOffset;

	public bool enemyVisible;

	public string StateName;

	public bool isSummon;

	public bool SummonNeedShow;

	public int SummonId;

	public int SummonLifeTime;

	public float SummonCoefficient;

	public string triggerTrapIds;

	public EHitEffect hitEffect;

	public int IgnoreSuperArmor;

	public int damage;

	public int SuperArmorDamage;

	public float StaggeredDuration;

	public float knockBackDuration;

	public float KnockBackSpeed;

	public float KnockDownSpeed;

	public float lieDuration;

	public float KnockFlySpeed;

	public float KnockDeadFlySpeed;

	public bool IsLastHit;

	public bool TimeSlowTrue;

	public float TimeSlowAmount;

	public float TimeSlowDuration;

	public float TimeSlowDuration2;

	public float TimeSlowDuration3;

	public bool TimeSlowOnlyOnHit;

	public bool RadialBlurTrue;

	public float RadialBlurAmount;

	public float RadialBlurDuration;

	public bool RadialBlurOnlyOnHit;

	public bool CameraShakeTrue;

	public CameraShakeType cameraShakeType;

	public string CameraShakeName;

	public bool CameraShakeOnlyOnHit;

	public bool CameraZoomTrue;

	public float CameraZoomDuration;

	public float CameraZoomSpeed;

	public float CameraZoomDistance;

	public bool CameraZoomOnlyOnHit;

	public bool CameraWatchTarget;

	public float WatchTime;

	public bool LookFollow;

	public float KeepDistance;

	public bool HideWeapon;

	public float HideweaponDuration;

	public bool KnockBack_FixedDir;

	public float ColliderHit_Interval;

	public float JuggleHeight;

	public bool BeginAdjustRotate = true;

	public bool needToAdjustRotate = true;

	public Vector3 BlackHoleCenterPos;

	/// <summary>
	/// Stored separately from the Vector3 position above; nothing in this class keeps the two in
	/// step.
	/// </summary>
	public Transform BlackHoleCenterTransform;

	public float BlackHoleDuration;

	public float BlackHoleVelocity;

	public float BlackHoleAcceleratedVelocity;

	public float BlackHoleHeight;

	public bool attractToCaster;

	public int WindWallDevourEffect;

	public int hitedPauseMillisecond;

	/// <summary>
	/// Defaults to 1 rather than 0.
	/// </summary>
	public int cheatModifier = 1;

	public float animationSpeed;

	public bool evolve;

	public float new_space_distance;

	public float new_space_duration;

	public float new_space_height;

	public List<Vector3> SummonPoses = new List<Vector3>();
}
