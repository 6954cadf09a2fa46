/*
 * Drives an actor's skill presentation and hit resolution from single-parameter handlers that take
 * a float or a string. OnSkillStart closes the previous skill, captures the base-layer state hash
 * into HitAnimatorStateHash, and then calls DoSkillStart. DoSkillStart resolves the skill id,
 * loads its hit data, applies rage, armor and hatred, plays the parent effect and shows the range
 * warning. OnSkillEvent picks one HitData by index, dispatches it by judgement type (sweep,
 * collider, bullet, trap, wind wall, special state, deformation) and then triggers camera
 * post-effects. Spawned effects are filed per state hash so that hit pause, feature pause and
 * OnSkillEnd can reach them. Update and LateUpdate run the hit-pause, feature and warning timers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using NetClient;
using AR;

/// <summary>
/// Expects an Actor on the same GameObject. Awake returns early without one, and only OnPlayEffect
/// and OnGenerateGhost branch on a missing actor; the other handlers dereference actorCache
/// directly.
/// </summary>
public class SFXEventHelper : MonoBehaviour
{
    private const int BaseActionLayer = 0;

    /// <summary>
    /// Set from GetComponent in Awake and nulled in OnDestroy after the animation-end callback has
    /// been removed.
    /// </summary>
    Actor actorCache;
    /// <summary>
    /// Hit data of the running skill. DoSkillStart loads it from the resolved skill id, and Reset
    /// nulls it. While it is null, OnSkillEvent rejects every event index.
    /// </summary>
    HitEvent hitEventInfo;
	/// <summary>
	/// Written at the end of every DoSkillStart, and set to 0 when no id was resolved. Reset also
	/// clears it to 0.
	/// </summary>
	int __lastSkillId;
	
	/// <summary>
	/// Prefers the SkillId of the loaded hit data. Without hit data it falls back to the last
	/// resolved id, but only while the actor is attacking; otherwise it returns 0. Example:
	/// DoSkillStart resolves 1203 but finds no hit data, so this returns 1203 during the attack and
	/// 0 after it.
	/// </summary>
	public int CurrentSkillId
	{
		get 
		{
			if(hitEventInfo != null)
			    return hitEventInfo.SkillId;
			else if(actorCache.IsAttacking)
                return __lastSkillId;
            else
                return 0;
		}
	}
	
	public int LastSkillId
	{
		get 
		{
			return __lastSkillId;
		}
	}

    /// <summary>
    /// Effect started from the second field of the skill-start parameter. Bullets use its transform
    /// as a parent, a successful melee hit calls HitEmenyShow on it, and ForceStopParentEffectCtrl
    /// stops it only when it follows the animation.
    /// </summary>
    EffectCtrl ParentEffectCtrl = null;
    // sfx skeleton root
    Transform rootTr;

    /// <summary>
    /// Holds only effects whose followAnimation flag is set; RecordSkillEffect adds them.
    /// RemoveSkillEffect stops these effects when their state ends.
    /// </summary>
    Dictionary<int, List<EffectCtrl>> skillEffectDic = new Dictionary<int, List<EffectCtrl>>();               // key：动作名称的hash值，value：特效对象
    /// <summary>
    /// Holds every effect that PlaySkillEffect spawns, with no filtering. Hit pause, feature pause
    /// and ResumeSFXSpeed change speed or pause state through this map, using the current
    /// HitAnimatorStateHash.
    /// </summary>
    Dictionary<int, List<EffectCtrl>> allEffectDic = new Dictionary<int, List<EffectCtrl>>();               // key：动作名称的hash值，value：特效对象
    /// <summary>
    /// Only one warning is kept per state hash; RecordWarnEffect stops the previous one before it
    /// replaces it.
    /// </summary>
    Dictionary<int, EffectCtrl> warnEffectDic = new Dictionary<int, EffectCtrl>();                               // key：动作名称的hash值，value：攻击预警特效

    /// <summary>
    /// Works in parallel with warnEffectLastTime: index i in both lists describes the same timed
    /// warning, so entries must always be added and removed as a pair.
    /// </summary>
    List<int> warnEffectList = new List<int>();
    /// <summary>
    /// Seconds left for each timed warning. ProcessSkillRange fills it from milliseconds, and
    /// LateUpdate counts it down.
    /// </summary>
    List<float> warnEffectLastTime = new List<float>();

    /// <summary>
    /// True from the start of a hit pause in ProcessSphereSweep until ResumeSFXSpeed runs.
    /// </summary>
    bool hitedPause = false;
    /// <summary>
    /// Absolute deadline in Environment.TickCount milliseconds. Example: TickCount 50000 plus a
    /// hitedPauseMillisecond of 80 gives 50080, and Update resumes on the first frame after that
    /// tick.
    /// </summary>
    int PauseMillisecond = 0;

    /// <summary>
    /// Cache of parameter strings split on ';', keyed by Animator.StringToHash of the whole string.
    /// DoSkillStart, StartRecordingPlay and BackPlay share it and reuse the cached arrays, so
    /// callers must not write into them.
    /// </summary>
    Dictionary<int, string[]> skillevent_param_dic = new Dictionary<int, string[]>();

    /// <summary>
    /// Cache for GetSkillId. Only non-zero results are stored, so an unresolvable skill number is
    /// looked up and logged again on every call.
    /// </summary>
    Dictionary<int, int> skillNo_Id_Map = new Dictionary<int, int>();

    /// <summary>
    /// State hash of the running skill, with -1 meaning no skill. Effect, warning and pause
    /// bookkeeping is keyed by it, and Reset sets it back to -1.
    /// </summary>
    int HitAnimatorStateHash = -1;
    int LastHitAnimatorStateHash = -1;

    /// <summary>
    /// Passed unchanged to BulletObjectManager.Shoot for every projectile fired by this actor.
    /// </summary>
    [System.NonSerialized]
    public uint skillInstId;

    /// <summary>
    /// Length of a feature freeze in seconds; OnFeature overwrites it with the event parameter.
    /// </summary>
    float featureDuration = 0.5f;
    /// <summary>
    /// Time.time at which the freeze began, or -1 when no freeze is running.
    /// </summary>
    float featureTime = -1.0f;

    /// <summary>
    /// Counts the targets hit within a single DoSphereSweep segment; in UGC mode it is checked
    /// against the phase's maxHitCount.
    /// </summary>
    int _hitCount = 0;
    /// <summary>
    /// Counts the events of the current skill that were melee, summon or attack-move events.
    /// OnSkillStart resets it to 0, and OnSkillHit receives it.
    /// </summary>
    byte hitIndex = 0;
    /// <summary>
    /// Emission index handed to each bullet of the current skill. It is reset in OnSkillStart, and
    /// as a byte it wraps after 255.
    /// </summary>
    byte b_emitId = 0;

    /// <summary>
    /// InstIds of targets pinned to one of this actor's bones by controllTarget hits. Either a
    /// releaseTarget event or OnSkillComplete frees them and empties the list.
    /// </summary>
    List<int> m_UnderControlActorList = new List<int>();
    /// <summary>
    /// Scratch list filled by SweepEnemy for one segment and cleared at the end of each
    /// DoSphereSweep.
    /// </summary>
    List<UnderAttackDealwithBase> hitedList = new List<UnderAttackDealwithBase>();
    List<Transform> hitedPowderKegList = new List<Transform>();
    /// <summary>
    /// Actors hit across all segments of one sweep event; the limitControl extra effect picks from
    /// it, and ProcessSphereSweep clears it afterwards.
    /// </summary>
    List<Actor> hitedActorList = new List<Actor>();
    /// <summary>
    /// Target ids already handled during the current sweep event, so a target that several segments
    /// overlap is hit only once. ProcessSphereSweep clears it at the end.
    /// </summary>
    List<int> hitTargetIds = new List<int>();
    /// <summary>
    /// Hit entries handed to OnSkillHit. Both the sweep path and the special-state path fill this
    /// list and clear it afterwards.
    /// </summary>
    List<FSSkillHitTarget> hitTargets = new List<FSSkillHitTarget>();
    /// <summary>
    /// World positions of the current sweep path, rebuilt for each sweep event.
    /// </summary>
    List<Vector3> sweepPointList = new List<Vector3>();
    /// <summary>
    /// Filled from the battle manager just before the sweep segments run, and cleared right after
    /// them.
    /// </summary>
    List<ActorInfo> m_AllActor = new List<ActorInfo>();

    /// <summary>
    /// 攻击判定模型头命名
    /// </summary>
    struct HitInfo
    {
        private Transform tr;
        private ActorAttackedDeal attackedDeal;
        private AttackInfo attackInfo;
    }

    bool HitPauseBackup = false;
    /// <summary>
    /// Public flag that Reset sets back to false at the end of every skill.
    /// </summary>
    public bool HitPause = false;

    /// <summary>
    /// Set by StartRecordingPlay and cleared when BackPlay finishes the loop.
    /// </summary>
    bool isCyclemooe = false;
    Animator anim;
    /// <summary>
    /// Number of rewinds BackPlay has already done in the current loop.
    /// </summary>
    int nowRecordNum = 0;

    /// <summary>
    /// Animator speed saved when a hit pause starts; Reset sets it back to 1.
    /// </summary>
    float oldAnimationSpeed = 1f;

    public bool DrawSweapPoint = false;
    /// <summary>
    /// Effects started by StartRecordingPlay. They are stopped and the list is cleared either when
    /// BackPlay ends the loop or on OnSkillInterupt.
    /// </summary>
    List<EffectCtrl> recordEffectList = new List<EffectCtrl>();

    /// <summary>
    /// Attach points for footstep effects. They are looked up only in dungeon stages and stay null
    /// elsewhere; OnPlayWalkEffect and OnPlayRunEffect pass them on even when null.
    /// </summary>
    GameObject __leftFoot;
    GameObject __rightFoot;

    /// <summary>
    /// Read once in Awake. In UGC mode hit pause, the hit-enemy effect and all camera post-effects
    /// of OnSkillEvent are skipped.
    /// </summary>
    bool isUGC = false;

    /// <summary>
    /// Collects the components before anything else. Without an Actor the method returns before it
    /// subscribes to animation end, finds the root bone or reads the foot bones, so isUGC also
    /// stays false.
    /// </summary>
    void Awake()
    {
		actorCache = GetComponent<Actor>();
        anim = gameObject.GetComponent<Animator>();
		if (actorCache == null)
		{
            return;
		}
        // Paired with the Del in OnDestroy, which must run before actorCache is nulled.
        actorCache.OnAnimationEnd.Add(OnAnimationEnd);

        // If the actor has no child with that name, rootTr is null, and effects that sync root
        // height get a null transform.
        rootTr = transform.FindChild("Bip001");

        // Bone names come from the general config keys; a missing or empty name leaves that foot
        // null.
        if (StageMgr.Instance.Stage is DungeonStage)
        {
            string bonename = RefGeneral.GetStringValue("FootEffectBoneName_0", null);
            if (!string.IsNullOrEmpty(bonename))
            {
                Transform fx_leftfoot = CommonUtility.FindChildTransform(transform, bonename);
                if (fx_leftfoot != null)
                {
                    __leftFoot = fx_leftfoot.gameObject;
                }
            }

            bonename = RefGeneral.GetStringValue("FootEffectBoneName_1", null);
            if (!string.IsNullOrEmpty(bonename))
            {
                Transform fx_rightfoot = CommonUtility.FindChildTransform(transform, bonename);
                if (fx_rightfoot != null)
                {
                    __rightFoot = fx_rightfoot.gameObject;
                }
            }
        }

        isUGC = (DungeonMgr.Instance.EDungeonType == EDungeonType.UGCMode);
	}
	
	/// <summary>
	/// Runs two independent timers: the feature freeze, measured with Time.time, and the hit pause,
	/// measured with TickCount.
	/// </summary>
	void Update()
    {
        if (feature)
        {
			// Example: featureTime 10.0 and featureDuration 0.5 mean EndFeature runs on the first
			// frame where Time.time exceeds 10.5.
			if(Time.time - featureTime > featureDuration)
			{
				EndFeature();
			}
        }

        // UGC mode never starts a hit pause, and this timer is also skipped there. OnAnimationEnd
        // still calls ResumeSFXSpeed in every mode.
        if (hitedPause && !isUGC)
        {
            if (System.Environment.TickCount > PauseMillisecond)
            {
                ResumeSFXSpeed();
            }
        }
    }

    /// <summary>
    /// Ends a hit pause by restoring the animator to SkillSpeed and setting the effects of the
    /// current state back to that speed. OnAnimationEnd also calls it when no pause is running, in
    /// which case it just applies SkillSpeed again.
    /// </summary>
    void ResumeSFXSpeed()
    {
        hitedPause = false;
        // A dead actor keeps whatever speed it has; only living actors are set back to SkillSpeed.
        if (actorCache.ActorData != null && !actorCache.ActorData.IsDead())
        {
            actorCache.AnimatorSpeed = actorCache.SkillSpeed;
        }
        PauseMillisecond = 0;
        // change sfx speed also
		if(allEffectDic.ContainsKey(HitAnimatorStateHash))
		{
			// Only effects filed under the current state hash are changed; destroyed entries
			// compare equal to null and are skipped.
			for (int i = 0; i < allEffectDic[HitAnimatorStateHash].Count; i++)
			{
				if (allEffectDic[HitAnimatorStateHash][i] != null)
				{
                    Singleton<SFXPlay>.Instance.ChangeSpeed(allEffectDic[HitAnimatorStateHash][i], actorCache.SkillSpeed);
				}
			}
		}
    }
	
	/// <summary>
	/// Runs after the Update of every component, so warning timers count down once per frame after
	/// all other per-frame work.
	/// </summary>
	void LateUpdate () 
    {
        if (actorCache != null && !actorCache.IsDead && actorCache.IsAttacking) 
        {
            SyncSkillEffectPostion();
        }

        // The loop walks backwards so that RemoveAt on both parallel lists never skips the entry
        // that follows.
        for (int i = warnEffectList.Count - 1; i >= 0; i--)
        {
            if (warnEffectLastTime[i] > 0)
            {
                warnEffectLastTime[i] -= Time.deltaTime;
                if (warnEffectLastTime[i] <= 0)
                {
                    // The stored key is the state hash that was current when the warning was
                    // created. If several timers share that key, the first one to expire removes
                    // the single warning filed under it.
                    RemoveWarnEffect(warnEffectList[i]);
                    warnEffectList.RemoveAt(i);
                    warnEffectLastTime.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Removes the callback first, because the Del call needs actorCache. Then it drops references
    /// and empties every cache.
    /// </summary>
    void OnDestroy()
	{
        if (actorCache != null) 
        {
			actorCache.OnAnimationEnd.Del(OnAnimationEnd);
        }
		
		actorCache = null;
        hitEventInfo = null;
        ParentEffectCtrl = null;

        rootTr = null;
		lastEffectTS = null;

        skillEffectDic.Clear();
        allEffectDic.Clear();
        warnEffectDic.Clear();
        warnEffectList.Clear();
        warnEffectLastTime.Clear();

        __leftFoot = null;
        __rightFoot = null;

        skillevent_param_dic.Clear();

        recordEffectList.Clear();

        m_AllActor.Clear();

        hitedList.Clear();
        hitedPowderKegList.Clear();
        hitedActorList.Clear();
    }

    public void SyncSkillEffectPostion(bool _force = false)
    {
    }

    /// <summary>
    /// The key is the current HitAnimatorStateHash, not a parameter. A second warning in the same
    /// state stops and replaces the first.
    /// </summary>
    public void RecordWarnEffect(EffectCtrl _effect)
    {
        if (warnEffectDic.ContainsKey(HitAnimatorStateHash))
        {
            Singleton<SFXPlay>.Instance.StopSfx(warnEffectDic[HitAnimatorStateHash]);
            warnEffectDic[HitAnimatorStateHash] = _effect;
        }
        else
        {
            warnEffectDic.Add(HitAnimatorStateHash, _effect);
        }
    }

    /// <summary>
    /// Stops the effect only while its object is active, but removes the map entry in every case.
    /// An unknown key does nothing.
    /// </summary>
    public void RemoveWarnEffect(int _key)
    {
        if (warnEffectDic.ContainsKey(_key))
        {
            EffectCtrl warnEffect = warnEffectDic[_key];
            if (warnEffect != null)
            {
                if (warnEffect.gameObject.activeSelf)
                {
                    Singleton<SFXPlay>.Instance.StopSfx(warnEffect);
                }
            }

            warnEffectDic.Remove(_key);
        }
    }

    /// <summary>
    /// Called from PlaySkillEffect for effects that follow the animation, are parented, or sync
    /// their position. Only the followAnimation ones go into skillEffectDic; the other flags just
    /// bind a follow transform or the root for height sync.
    /// </summary>
    void RecordSkillEffect(int _key, EffectCtrl _effect)
    {
        // effectCtrl如果不随动作播放的话，则不需要记录下来，时间到了特效会自动销毁。
        if (_effect.followAnimation)
        {
            if (skillEffectDic.ContainsKey(_key))
            {
                skillEffectDic[_key].Add(_effect);
            }
            else
            {
                List<EffectCtrl> list = new List<EffectCtrl>();
                list.Add(_effect);
                skillEffectDic.Add(_key, list);
            }
        }

        if (_effect.syncPosition)
        {
            _effect.followTransform = actorCache.transform;
        }

        // sync sfx height with root
        if (_effect.syncRootHeight)
        {
            _effect.SyncYTransform = rootTr;
        }
    }

    /// <summary>
    /// Appends to the list for the key and creates the list on first use. Nothing is ever
    /// deduplicated.
    /// </summary>
    void AllSkillEffect(int _key, EffectCtrl _effect)
    {
        if (allEffectDic.ContainsKey(_key))
        {
            allEffectDic[_key].Add(_effect);
        }
        else
        {
            List<EffectCtrl> list = new List<EffectCtrl>();
            list.Add(_effect);
            allEffectDic.Add(_key, list);
        }
    }

    /// <summary>
    /// Stops the effects first and then drops the key, so a later lookup of the same hash finds
    /// nothing.
    /// </summary>
    void RemoveSkillEffect(int _key, bool _attenuation)
    {
        if (skillEffectDic.ContainsKey(_key))
        {
            StopSkillEffect(skillEffectDic[_key], _attenuation);
            skillEffectDic.Remove(_key);
        }
    }

    /// <summary>
    /// Forgets the list without stopping any effect; the effects keep playing until they end on
    /// their own.
    /// </summary>
    void RemoveAllEffect(int _key, bool _attenuation)
    {
        if (allEffectDic.ContainsKey(_key))
        {
            allEffectDic.Remove(_key);
        }
    }

    /// <summary>
    /// Only non-null entries with followAnimation set are stopped; all other entries are skipped.
    /// </summary>
    void StopSkillEffect(List<EffectCtrl> _effectList, bool _attenuation)
    {

        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i] != null && _effectList[i].followAnimation)
            {
                StopSkillEffectEx(_effectList[i].gameObject, _attenuation);
            }
        }
    }

    /// <summary>
    /// Inactive or destroyed objects are skipped.
    /// </summary>
    void StopSkillEffectEx(GameObject _effect, bool _attenuation)
    {
        if (_effect != null && _effect.activeSelf)
        {
            StopSkillEffect(_effect);
        }
    }

    /// <summary>
    /// Stops through EffectCtrl.StopEffect when the object has an EffectCtrl that follows the
    /// animation.
    /// </summary>
    void StopSkillEffect(GameObject _effect)
    {
        EffectCtrl effectCtrl = _effect.GetComponent<EffectCtrl>();
        if (effectCtrl != null)
        {
            if (effectCtrl.followAnimation)
            {
                effectCtrl.StopEffect();
            }
        }
        else 
        {
            Singleton<SFXPlay>.Instance.StopSfx(effectCtrl);
        }
    }
	
	/// <summary>
	/// Any state end on any layer resumes speed, but the skill is closed only when the finished
	/// state is the one captured as HitAnimatorStateHash. Example: with hash H captured, the end of
	/// a run state only restores speed, while the end of H also runs OnSkillEnd(H).
	/// </summary>
	void OnAnimationEnd(int _layer, AnimatorStateInfo _stateInfo)
    {
        // end hit pause
        ResumeSFXSpeed();
		
		if(HitAnimatorStateHash == _stateInfo.nameHash)
		{
        	OnSkillEnd(_stateInfo.nameHash);
		}
    }

    /// <summary>
    /// Transform of the last effect OnPlayEffect started; Reset and OnDestroy clear it.
    /// </summary>
    private Transform lastEffectTS;
    
    /// <summary>
    /// -1 means there is no skill to close. The effects and the warning are removed before Reset,
    /// because Reset sets HitAnimatorStateHash to -1 and nulls hitEventInfo. The warning removal
    /// and the collision check both still need those values.
    /// </summary>
    void OnSkillEnd(int _animationHash)
    {
        if (_animationHash != -1)
        {
            RemoveAllEffect(_animationHash, !actorCache.IsAttackComplete);
            RemoveSkillEffect(_animationHash, !actorCache.IsAttackComplete);
            RemoveWarnEffect(HitAnimatorStateHash);

            if (hitEventInfo != null && hitEventInfo.IgnoreUnitCollisions)
            {
                actorCache.IgnoreUnitCollisions(false);
            }
            Reset();

            // Restores normal speed if the animator was left near zero, for example by a feature
            // freeze or a hit pause, so the next state does not stay frozen.
            if (actorCache.AnimatorSpeed < 0.001f)
            {
                actorCache.AnimatorSpeed = 1.0f;
            }
            
            if(__skillStarting)
            {
                __skillStarting = false;
            }

            // PartActor instances always get unit collisions switched back on at skill end,
            // whatever the hit data said.
            if (actorCache is PartActor)
            {
                actorCache.IgnoreUnitCollisions(false);
            }
        }
    }

    public void OnSkillInterupt(int _animationHash)
    {
        // 清除战斗相关的所有特效
        RemoveSkillEffect(_animationHash, !actorCache.IsAttackComplete);
        // Unlike OnSkillEnd, this neither calls Reset nor removes allEffectDic or warning entries.
        // It only stops the state's follow effects, the loop effects and the parent effect.
        for (int i = 0; i < recordEffectList.Count; i++)
        {
            Singleton<SFXPlay>.Instance.StopSfx(recordEffectList[i]);
        }
        recordEffectList.Clear();

        ForceStopParentEffectCtrl();
    }

    /// <summary>
    /// A parent effect that does not follow the animation is left running, and the reference to it
    /// is kept.
    /// </summary>
    public void ForceStopParentEffectCtrl()
    {
        if (ParentEffectCtrl != null && ParentEffectCtrl.followAnimation)
        {
            Singleton<SFXPlay>.Instance.StopSfx(ParentEffectCtrl);
            ParentEffectCtrl = null;
        }
    }

    /// <summary>
    /// Expects "material;mode;seconds". Mode 0 sets m_AddOtDel, and the dissolve value then runs
    /// from 1 down to 0; any other mode runs it from 0 up to 1. Fewer than three fields return
    /// silently, and int.Parse or float.Parse throw on non-numeric text.
    /// </summary>
    void OnChangeMaterial(string param)
    {
        if (param == null)
        {
			return;
		}
		
		string[] fields = param.Split(new char[]{';'});

        if (fields.Length < 3)
        {
            return;
        }

        string materialName = fields[0];
        m_AddOtDel = int.Parse(fields[1]) == 0 ? true : false;
        m_ChangeTime = float.Parse(fields[2]);

        // If a previous change is still running, that coroutine is stopped and the saved originals
        // are restored first. Without this, the temporary material would be saved as the
        // "original".
        if (m_OrigionBodyMaterial != null || m_OrigionWeaponMaterial != null)
        {
            // StopCoroutine with a string stops only coroutines started by name, which is why
            // StartCoroutine below also uses the method name.
            StopCoroutine("DoChangeMaterial");
            if (m_OrigionBodyMaterial)
            {
                actorCache.BodyRender.material = m_OrigionBodyMaterial;
                m_OrigionBodyMaterial = null;
            }

            if (m_OrigionWeaponMaterial)
            {
                actorCache.WeaponRender.material = m_OrigionWeaponMaterial;
                m_OrigionWeaponMaterial = null;
            }
        }

        // The current material of each renderer is saved for restoring, and then both renderers
        // get the same loaded material.
        if (actorCache.BodyRender)
        {
            m_OrigionBodyMaterial = actorCache.BodyRender.material;
            actorCache.BodyRender.material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(materialName);
        }
        if (actorCache.WeaponRender)
        {
            m_OrigionWeaponMaterial = actorCache.WeaponRender.material;
            actorCache.WeaponRender.material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(materialName);
        }

        StartCoroutine("DoChangeMaterial");
    }

    Material m_OrigionBodyMaterial = null;
    Material m_OrigionWeaponMaterial = null;
    float m_ChangeTime = 0f;
    bool m_AddOtDel = false;
    /// <summary>
    /// Runs only when an original was saved and m_ChangeTime is positive. With a time of 0 or less,
    /// the temporary material stays until the next OnChangeMaterial restores it.
    /// </summary>
    IEnumerator DoChangeMaterial()
    {
        float time = 0;
        bool start = true;
        float dissolveSpeed = 0f;

        if (m_OrigionBodyMaterial != null || m_OrigionWeaponMaterial != null)
        {
            if (m_ChangeTime > 0)
            {
                if (m_AddOtDel) 
                {
                    // Starting point for the dissolve value: 1 when counting down and 0 when
                    // counting up.
                    time = 1;
                }
                else 
                { 
                    time = 0; 
                }
                start = true;
                // The progress variable moves at 1/m_ChangeTime per second and is used directly,
                // so the shader value runs between 0 and 1 over m_ChangeTime seconds.
                dissolveSpeed = 1 / m_ChangeTime;
                while (start)
                {
                    if (m_AddOtDel)
                    {
                        time -= Time.deltaTime * dissolveSpeed;
                        // The loop ends on the frame the value crosses its bound. That last
                        // frame's value can overshoot slightly, for example -0.01, and is still
                        // written to the renderers.
                        start = time > 0;
                    }
                    else
                    {
                        time += Time.deltaTime * dissolveSpeed;
                        start = time < 1;
                    }

                    float value = time;

                    if (actorCache.BodyRender)
                    {
                        actorCache.BodyRender.material.SetFloat(Actor.__dissolvePropertyId, value);
                    }

                    if (actorCache.WeaponRender)
                    {
                        actorCache.WeaponRender.material.SetFloat(Actor.__dissolvePropertyId, value);
                    }

                    // Waits one frame, so with m_ChangeTime 2 at 30 frames per second the value
                    // changes by about 0.0167 per step over roughly 60 frames.
                    yield return null;
                }

                // Originals are restored and the fields nulled, so the next OnChangeMaterial does
                // not restore them a second time.
                if (m_OrigionBodyMaterial)
                {
                    actorCache.BodyRender.material = m_OrigionBodyMaterial;
                    m_OrigionBodyMaterial = null;
                }

                if (m_OrigionWeaponMaterial)
                {
                    actorCache.WeaponRender.material = m_OrigionWeaponMaterial;
                    m_OrigionWeaponMaterial = null;
                }
            }
        }
    }

    void OnAllowMoveBegin(float _param)
	{

	}

	void OnAllowMoveEnd(float _param)
	{

	}

	void OnStartRecordRotation(float _param)
	{

	}

	void OnStopRecordAndRotate(float _param)
	{

	}

    /// <summary>
    /// The float is truncated: 0 (or 0.9) selects the left foot, and any other value selects the
    /// right foot. The final argument of PlayMoveEffect is true for walking and false for running.
    /// </summary>
    void OnPlayWalkEffect(float _param)
    {
        int foot = (int)_param;
        GameObject fx_foot = (foot == 0) ? __leftFoot : __rightFoot;
        ActorEnvironmentEffect.PlayMoveEffect(actorCache, fx_foot, foot, true);
    }

    void OnPlayRunEffect(float _param)
    {
        int foot = (int)_param;
        GameObject fx_foot = (foot == 0) ? __leftFoot : __rightFoot;
        ActorEnvironmentEffect.PlayMoveEffect(actorCache, fx_foot, foot, false);
    }

    /// <summary>
    /// Without an Actor, plays the referenced effect directly on this object at scale 1. With one,
    /// it respects donotNeedEffect and goes through PlaySkillEffect, so the effect is registered
    /// under the current state hash.
    /// </summary>
    void OnPlayEffect(float _skillEffectId)
    {
        if (actorCache == null)
        {
            RefSkillEffect data = RefSkillEffect.GetRefData((int)_skillEffectId);
            PlayEffect(gameObject, data.EffectName, data.EffectOffset, 1, data.SetParent);
        }
        else
        {
            if (!actorCache.donotNeedEffect)
            {
                EffectCtrl effectCtrl = PlaySkillEffect(gameObject, (int)_skillEffectId);
                if (effectCtrl != null)
                {
                    lastEffectTS = effectCtrl.transform;
                }
            }
        }
    }

    /// <summary>
    /// Maps a slot number to a skill id from the actor's ref data: 1-4 index normalAttack, 61 and
    /// 71 are the offsetting and team skills, and 11-19, 21-29 and 31-39 use their last digit as a
    /// 1-based index. Example: 23 gives entryNo 3, so RageSkill_1_Ids[2].
    /// </summary>
    int GetSkillId(int _skillNo)
    {
        int SkillId = 0;
        if (skillNo_Id_Map.TryGetValue(_skillNo, out SkillId))
        {
            return SkillId;
        }

        if (actorCache.ActorData != null)
        {
            switch (_skillNo)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    // Slot n needs at least n normal attacks; otherwise SkillId stays 0 and the
                    // general error below is logged.
                    if (actorCache.ActorData.Refdata.normalAttack.Count >= _skillNo)
                    {
                        SkillId = actorCache.ActorData.Refdata.normalAttack[_skillNo - 1];
                    }
                    break;
                case 61:
                    SkillId = actorCache.ActorData.Refdata.OffsettingSkillId;
                    break;
                case 71:
                    SkillId = actorCache.ActorData.Refdata.TeamSkillId;
                    break;
            }

            // Last decimal digit of the slot number; it is used only inside the three range
            // branches below.
            int entryNo = _skillNo % 10;
            if (_skillNo > 10 && _skillNo < 20)
            {
                if (entryNo - 1 >= actorCache.ActorData.Refdata.mobaSkillIds.Count)
                {
                    CatDebugger.LogError(string.Format("{0}的插帧中填写的技能id:{1}格式不对, mobaSkillIds并没有那么多的技能数据", actorCache.ActorData.Refdata.Id, _skillNo));
                }
                else
                {
                    SkillId = actorCache.ActorData.Refdata.mobaSkillIds[entryNo - 1];
                }
            }
            else if (_skillNo > 20 && _skillNo < 30)
            {
                if (entryNo - 1 >= actorCache.ActorData.Refdata.RageSkill_1_Ids.Count)
                {
                    CatDebugger.LogError(string.Format("{0}的插帧中填写的技能id:{1}格式不对, RageSkill_1_Ids并没有那么多的技能数据", actorCache.ActorData.Refdata.Id, _skillNo));
                }
                else
                {
                    SkillId = actorCache.ActorData.Refdata.RageSkill_1_Ids[entryNo - 1];
                }
            }
            else if (_skillNo > 30 && _skillNo < 40)
            {
                if (entryNo - 1 >= actorCache.ActorData.Refdata.RageSkill_2_Ids.Count)
                {
                    CatDebugger.LogError(string.Format("{0}的插帧中填写的技能id:{1}格式不对, RageSkill_2_Ids并没有那么多的技能数据", actorCache.ActorData.Refdata.Id, _skillNo));
                }
                else
                {
                    SkillId = actorCache.ActorData.Refdata.RageSkill_2_Ids[entryNo - 1];
                }
            }
        }

        // Only successful lookups are cached, and a zero result logs the list of accepted number
        // ranges.
        if (SkillId != 0)
        {
            skillNo_Id_Map.Add(_skillNo, SkillId);
        }
        else
        {
            CatDebugger.LogError(string.Format("{0}的插帧中填写的技能id:{1}格式不对, 普攻 1,2,3,4, moba技能为 11 ~ 19, 怒气技能一 21 ~ 29, 怒气技能二 31~39", actorCache.ActorData.Refdata.Id, _skillNo));
        }
        return SkillId;
    }

    /// <summary>
    /// True only while DoSkillStart runs; DoSkillStart and OnSkillEnd both clear it.
    /// </summary>
    bool __skillStarting = false;

    /// <summary>
    /// Parses "skillNo;effectId;shake". The skill number is resolved to an id and hit data,
    /// resources and hatred are applied, the range warning is shown, the parent effect is played,
    /// and the shake name from the third field may start a camera shake. Listeners are notified
    /// only when an id was resolved.
    /// </summary>
    void DoSkillStart(string _param)
    {
        __skillStarting = true;
        int hash = Animator.StringToHash(_param);
        string[] fields = null;

        if (skillevent_param_dic.ContainsKey(hash))
        {
            fields = skillevent_param_dic[hash];
        }

        if (fields == null)
        {
            // The split result is cached by string hash, so repeated events with the same
            // parameter are not split again.
            fields = _param.Split(new char[] { ';' });
            skillevent_param_dic[hash] = fields;
        }
        
        // If the first field is not an integer, all id logic is skipped and SkillId stays 0. The
        // effect and shake fields are still processed, but OnAttackAction is not called.
        int SkillId = 0;
        int SkillNo = 0;
        int EffectId = 0;

        // 技能ID
        if (int.TryParse(fields[0], out SkillNo))
        {
            // Values below 100 are slot numbers for GetSkillId; 100 and above are used as the
            // skill id itself. Example: "1203;..." gives 1203, and "2;..." gives normalAttack[1].
            if (SkillNo < 100)
            {
                if (DungeonMgr.Instance.EDungeonType == EDungeonType.UGCMode || DungeonMgr.Instance.GetCurrentDungeonStage() is HaleTestStage)
                {
                    // In UGC or HaleTestStage, slot 81 becomes refId * 100 + 81 (refId 1005 gives
                    // 100581) and aims that skill at the current target. Elsewhere 81 goes through
                    // GetSkillId, which has no case for it.
                    if (SkillNo == 81)
                    {
                        SkillId = actorCache.ActorData.Refdata.Id * 100 + SkillNo;
                        ActorSkillInfo _curskillInfo = actorCache.ActorData.SkillMgr.GetSkillInfo(SkillId);
                        if(_curskillInfo != null)
                        {
                            if(actorCache.TargetActor != null)
                            {
                                _curskillInfo.SetTarget(actorCache.TargetActor.transform);
                                _curskillInfo.SetTargetPos(actorCache.TargetActor.transform.position);
                            }
                        }
                    }
                    else
                    {
                        SkillId = GetSkillId(SkillNo);
                    }
                }
                else
                {
                    SkillId = GetSkillId(SkillNo);
                }
            }
            else
            {
                SkillId = SkillNo;
            }

            // Replaced even when the load returns null. A null result leaves OnSkillEvent
            // rejecting every event of this skill.
            hitEventInfo = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(SkillId);

            if (hitEventInfo == null)
            {
                CatDebugger.LogWarning(string.Format("技能 {0} 没有配置技能数据", SkillId));
            }
            else if (hitEventInfo.IgnoreUnitCollisions)
            {
                actorCache.IgnoreUnitCollisions(hitEventInfo.IgnoreUnitCollisions);
            }

            RefSkill skill = RefSkill.GetRefData(SkillId);

            if (skill != null)
            {
                // 攻击者增加怒气值
                // 联机模式需要走服务器

                if (DungeonMgr.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    // Super armor is raised by the skill's value and capped at the maximum.
                    // Example: 80 + 30 with a maximum of 100 stores 100.
                    actorCache.ActorData.AddRage(skill.castIncrRageValue);
                    int superArmer = actorCache.ActorData.Properties.SuperArmor.Value;
                    superArmer += (int)skill.AddSuperArmor;

                    if (superArmer > actorCache.ActorData.Properties.MaxSuperArmor.Value)
                    {
                        superArmer = actorCache.ActorData.Properties.MaxSuperArmor.Value;
                    }
                    actorCache.ActorData.Properties.SuperArmor.Value = superArmer;
                }

                // The range warning is drawn here only when effectOnShowRange is empty.
                if (string.IsNullOrEmpty(skill.effectOnShowRange))
                {
                    ProcessSkillRange(actorCache.ActorData, skill);
                }

                if (DungeonMgr.Instance.EDungeonType != EDungeonType.UGCMode)
                {
                    if (SkillNo != 81)
                    {
                        if (actorCache.ActorData.ActorType == EActorType.Player)    //玩家
                        {
                            // Hatred needs exactly 2 base values (range, amount) and 3 level
                            // coefficients; other counts skip hatred entirely.
                            if ((skill.BaseHatredVal != null && skill.BaseHatredVal.Count == 2) && (skill.HatredValFix != null && skill.HatredValFix.Count == 3))
                            {
                                float _range = skill.BaseHatredVal[0];
                                float _basevalue = skill.BaseHatredVal[1];
                                float _fixvale1 = skill.HatredValFix[0];
                                float _fixvale2 = skill.HatredValFix[1];
                                float _fixvale3 = skill.HatredValFix[2];

                                // Squared once so it can be compared with sqrMagnitude without a
                                // square root per enemy.
                                _range *= _range;
                                List<ActorInfo> _enemyList = DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr.GetOtherGroupActorList(actorCache.ActorData.GroupID);
                                float sqrDistance; ActorInfo _enemyinfo;
                                int _skilllevel = HeroSkillTrainBiz.QuerySkillLevel(skill.Id, actorCache.ActorData.Refdata.Id);
                                // Enmity = base * (a * L² + b * L + c). Example: base 10,
                                // coefficients 1, 2, 3 and level 2 give 10 * (4 + 4 + 3) = 110.
                                float _enmity = _basevalue * (_fixvale1 * _skilllevel * _skilllevel + _fixvale2 * _skilllevel + _fixvale3);

                                for (int i = 0; i < _enemyList.Count; i++)
                                {
                                    _enemyinfo = _enemyList[i];
                                    sqrDistance = (_enemyinfo.Position - actorCache.Position).sqrMagnitude;

                                    // Only enemies in range that already list this caster in
                                    // EnmityList gain enmity; no new entries are created.
                                    if (sqrDistance < _range && _enemyinfo.EnmityList.ContainsKey(actorCache.ActorData.InstId))
                                    {
                                        //处理仇恨值
                                        ActorInfo.RelativelyEnmity _temped = _enemyinfo.EnmityList[actorCache.ActorData.InstId];
                                        _temped.Enmity = _temped.Enmity + _enmity;
                                        // The entry is read, changed and written back under the
                                        // same key.
                                        _enemyinfo.EnmityList[actorCache.ActorData.InstId] = _temped;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // A missing, non-numeric or zero second field plays no parent effect. When one plays, its
        // object name is stored on the skill info.
        if (fields.Length > 1 && int.TryParse(fields[1], out EffectId) && EffectId != 0)
        {
            if (!actorCache.donotNeedEffect)
            {
                ParentEffectCtrl = PlaySkillEffect(gameObject, EffectId);

                ActorSkillInfo info = actorCache.ActorData.SkillMgr.GetSkillInfo(SkillId);
                if (info != null && ParentEffectCtrl != null)
                {
                    info.skillEffectName = ParentEffectCtrl.gameObject.name;
                }
            }
        }

        // 屏幕震动技能特效
        if (fields.Length > 2 && DungeonMgr.Instance.EDungeonType != EDungeonType.UGCMode)
        {
            // The third field is passed as a shake name, and only for bosses or the main hero
            // outside UGC.
            if (actorCache.ActorType == EActorType.Boss || actorCache.Equals(PlayerMgr.Instance.GetMainHero()))
            {
                if (SingletonMonoBehaviour<PostEffect>.Instance)
                {
                    SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(fields[2]);
                }
            }
        }
		
		// Attack start and the handler callback fire only when a skill id was resolved.
		if(SkillId != 0)
        {
            actorCache.OnAttackAction(SkillId);

            IAnimationEventHandler eventHandler = actorCache.GetAnimationEventHandler();
            if(eventHandler != null)
                eventHandler.OnSkillStart(SkillId);
		}

        __lastSkillId = SkillId;
        __skillStarting = false;
    }

    /// <summary>
    /// Shows a ground warning only for Defencer actors and outside boss show, and returns null when
    /// the skill has no runtime info. Every created effect is turned toward the target, pushed
    /// forward by the configured offset and filed as this state's warning.
    /// </summary>
    public EffectCtrl ProcessSkillRange(ActorInfo actorInfo, RefSkill refSkill)
    {
        if (DungeonMgr.Instance.GetCurrentDungeonStage().IsInBossShow)
        {
            return null;
        }

        ActorSkillInfo skillInfo = actorInfo.SkillMgr.GetSkillInfo(refSkill.Id);
        if (skillInfo == null)
        {
            return null;
        }
        EffectCtrl effectCtrl = null;

        if (refSkill.skillRangeShowType != SkillRangeShowType.None && actorInfo.FighterType == EFighterType.Defencer)
        {
            string resName = "";
            float radius;
            bool ismesh = false;
            switch (refSkill.skillRangeShowType)
            {
                case SkillRangeShowType.Circle:
                    // A wrong value count only logs; the indexing below still runs.
                    if (refSkill.skillRangeShowVals.Count != 2)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    resName = ((actorInfo.FighterType == EFighterType.Attacker) ? "E_Range_Rectangle_1" : "E_Range_Rectangle_1_1");
                    // A failed parse leaves radius at 0 and ismesh false, so the effect appears at
                    // the caster with zero x and z scale.
                    float.TryParse(refSkill.skillRangeShowVals[0], out radius);
                    bool.TryParse(refSkill.skillRangeShowVals[1], out ismesh);
                    // With the mesh flag set, the circle is centred on the target object, or on
                    // the stored target position when there is no target object. Otherwise it is
                    // centred on the caster.
                    if (ismesh)
                    {
                        Vector3 _targetpos;
                        if (skillInfo.GetTargetObj() != null)
                        {
                            _targetpos = skillInfo.GetTargetObj().position;
                        }
                        else
                        {
                            _targetpos = skillInfo.GetTargetPos();    
                        }

                        effectCtrl = Singleton<SFXPlay>.Instance.PlayInPos(_targetpos, resName, 1f);
                        // The x and z scale is a quarter of the radius. Example: radius 8 gives
                        // scale (2, 1, 2).
                        effectCtrl.transform.localScale = new Vector3(0.25f * radius, 1f, 0.25f * radius);
                    }
                    else
                    {
                        effectCtrl = Singleton<SFXPlay>.Instance.PlayInPos(actorInfo.Position, resName, 1f);
                        effectCtrl.transform.localScale = new Vector3(0.25f * radius, 1f, 0.25f * radius);
                    }
                        break;
                case SkillRangeShowType.Effect:
                    // The first value is parsed as a float and truncated into an effect id. It
                    // must be positive here, while the EffectId case below also accepts 0.
                    float.TryParse(refSkill.skillRangeShowVals[0], out radius);
                    if (radius > 0)
                    {
                        RefSkillEffect _skilleffect = RefSkillEffect.GetRefData((int)radius);
                        effectCtrl = Singleton<SFXPlay>.Instance.PlayInPos(actorInfo.Position, _skilleffect.EffectName, 1f);
                        effectCtrl.transform.rotation = Quaternion.LookRotation(skillInfo.GetTargetPos());
                    }
                break;
                case SkillRangeShowType.EffectId:
                    float.TryParse(refSkill.skillRangeShowVals[0], out radius);
                    if (radius >= 0)
                    {
                        RefSkillEffect _skilleffect = RefSkillEffect.GetRefData((int)radius);
                        Vector3 _effectpos;
                        // A parented effect starts at the caster; any other effect starts at the
                        // skill's target position.
                        if(_skilleffect.SetParent)
                        {
                            _effectpos = actorInfo.Position;
                        }
                        else
                        {
                            _effectpos = skillInfo.GetSkillTargetPos();
                        }

                        effectCtrl = Singleton<SFXPlay>.Instance.PlayInPos(_effectpos, _skilleffect.EffectName, 1f);
                        effectCtrl.transform.rotation = Quaternion.LookRotation(skillInfo.GetTargetPos());
                    }
                break;
                case SkillRangeShowType.Rect:
                    float width; float length;
                    resName = ((actorInfo.FighterType == EFighterType.Attacker) ? "E_Range_Rectangle_2" : "E_Range_Rectangle_2_1");
                    if (refSkill.skillRangeShowVals.Count != 2)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    float.TryParse(refSkill.skillRangeShowVals[0], out width);
                    float.TryParse(refSkill.skillRangeShowVals[1], out length);
                    effectCtrl = Singleton<SFXPlay>.Instance.PlayInPos(actorInfo.Position, resName, 1f);
                    // Width is halved and length quartered. Example: width 4 and length 12 give
                    // scale (2, 1, 3).
                    effectCtrl.transform.localScale = new Vector3(0.5f * width, 1f, 0.25f * length);
                    break;
                case SkillRangeShowType.Sector_90:
                    if (refSkill.skillRangeShowVals.Count < 1)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    // The three sector cases differ only in the resource name and all scale by a
                    // quarter of the radius.
                    float.TryParse(refSkill.skillRangeShowVals[0], out radius);
                    resName = ((actorInfo.FighterType == EFighterType.Attacker) ? "E_Range_Rectangle_3" : "E_Range_Rectangle_3_1");
                    effectCtrl = Singleton<SFXPlay>.Instance.PlayInPos(actorInfo.Position, resName, 1f);
                    effectCtrl.transform.localScale = new Vector3(0.25f * radius, 1f, 0.25f * radius);
                    break;
                case SkillRangeShowType.Sector_120:
                    if (refSkill.skillRangeShowVals.Count < 1)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    float.TryParse(refSkill.skillRangeShowVals[0], out radius);
                    resName = ((actorInfo.FighterType == EFighterType.Attacker) ? "E_Range_Rectangle_4" : "E_Range_Rectangle_4_1");
                    effectCtrl = Singleton<SFXPlay>.Instance.PlayInPos(actorInfo.Position, resName, 1f);
                    effectCtrl.transform.localScale = new Vector3(0.25f * radius, 1f, 0.25f * radius);
                    break;
                case SkillRangeShowType.Sector_180:
                    if (refSkill.skillRangeShowVals.Count < 1)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    float.TryParse(refSkill.skillRangeShowVals[0], out radius);
                    resName = ((actorInfo.FighterType == EFighterType.Attacker) ? "E_Range_Rectangle_5" : "E_Range_Rectangle_5_1");
                    effectCtrl = Singleton<SFXPlay>.Instance.PlayInPos(actorInfo.Position, resName, 1f);
                    effectCtrl.transform.localScale = new Vector3(0.25f * radius, 1f, 0.25f * radius);
                    break;
            }
            // This block sets the rotation again for every effect created above, so rotations
            // assigned inside the switch are replaced.
            if (effectCtrl != null)
            {
                // Faces the actor's direction by default, or points from the caster to the skill
                // target position when the actor has a target.
                Vector3 lookat = actorInfo.Actor.Direction;
                if (actorInfo.Actor.TargetActor != null)
                {
                    lookat = skillInfo.GetSkillTargetPos() - actorInfo.Position;
                }
                effectCtrl.transform.rotation = Quaternion.LookRotation(lookat.normalized);
                Vector3 euler = effectCtrl.transform.eulerAngles;
                // Pitch is zeroed so the warning stays flat on the ground.
                euler.x = 0;
                effectCtrl.transform.eulerAngles = euler;
                // The offset is applied in the effect's own space after rotation, so offset 2
                // moves it 2 units along its new forward.
                effectCtrl.transform.position = effectCtrl.transform.TransformPoint(new Vector3(0, 0, refSkill.SkillRangeShowOffset));
                if (refSkill.SkillRangeShowDuration > 0)
                {
                    // Duration is configured in milliseconds, so 1500 becomes 1.5 seconds. The key
                    // is the new skill's state hash, because OnSkillStart sets it before
                    // DoSkillStart runs.
                    warnEffectList.Add(HitAnimatorStateHash);
                    warnEffectLastTime.Add(refSkill.SkillRangeShowDuration * 0.001f);
                }
                // Recorded whether or not it is timed; an untimed warning is removed only at skill
                // end or at the next skill start.
                RecordWarnEffect(effectCtrl);
            }
        }

        return effectCtrl;
    }

    /// <summary>
    /// Order matters here. The old skill is closed under the old hash first, because Reset inside
    /// OnSkillEnd sets the hash to -1. Then the new hash is captured, and only then does
    /// DoSkillStart file effects and warnings under it.
    /// </summary>
    void OnSkillStart(string _param)
    {
        Actor hero = PlayerMgr.Instance.GetMainHero();
        if (hero != null && actorCache.InstId == hero.InstId)
        {
            var stage = StageMgr.Instance.Stage as DungeonStage;
            PlayerInputListener controller = stage != null ? stage.InputCtr : null;
            // Turns the main hero toward the joystick only while the stick is touched, points
            // elsewhere, and no team skill is casting.
            if (stage != null && controller != null && controller.IsTouched)
            {
                {
                    if (!controller.JoystickDir.Equals(actorCache.Direction))
                    {
                        if (TeamSkillManager.Instance == null || !TeamSkillManager.Instance.IsTeamSkillCasting)
                        {
                            //正在释放近战技能时，不受拖技能影响
                            if (actorCache.IsMeleeType())
                            {
                                // A melee hero turns unless it is dashing; any other hero turns
                                // only when it has neither a target actor nor a breakable target.
                                PlayerActionCtrl playerctrl = actorCache.ActionController as PlayerActionCtrl;
                                if (playerctrl && !playerctrl.DashFlag)
                                {
                                    actorCache.FaceDirectionImmediately(controller.JoystickDir);
                                }
                            }
                            else
                            {
                                if (actorCache.TargetActor == null && actorCache.TargetBreakable == null)
                                {
                                    actorCache.FaceDirectionImmediately(controller.JoystickDir);
                                }
                            }
                        }
                    }
                }
            }
        }
        // Per-skill counters restart at 0 before the new skill's first event.
        b_emitId = 0;
        hitIndex = 0;

        RemoveWarnEffect(HitAnimatorStateHash);
        OnSkillEnd(HitAnimatorStateHash);

        // During a transition the current state is still the outgoing one, so the incoming state's
        // hash is used. PlaySkillEffect follows the same rule, which keeps the keys consistent.
        if (actorCache.Animator.IsInTransition(0))
            HitAnimatorStateHash = actorCache.Animator.GetNextAnimatorStateInfo(0).nameHash;
        else
            HitAnimatorStateHash = actorCache.AnimatorStateInfo_BaseLayer.nameHash;
        DoSkillStart(_param);
    }

    /// <summary>
    /// Invoked first, before the actor is told the attack completed.
    /// </summary>
    public Action SkillCompleteEvent;

    /// <summary>
    /// Completes the attack, and for SpecailSkill body states adds a control lasting the duration
    /// from the change-anim table. It then frees every pinned target, turns it to face away from
    /// this actor and steps it 0.1 units further.
    /// </summary>
    void OnSkillComplete(float _param)
    {
        if (SkillCompleteEvent != null)
            SkillCompleteEvent();
		
        actorCache.OnAttackComplete((int)_param);

        IAnimationEventHandler eventHandler = actorCache.GetAnimationEventHandler();
        if (eventHandler != null)
            eventHandler.OnSkillEnd();
        int skillid = actorCache.GetCurrentSkillId();
        if(skillid != 0)
        {
            RefSkill refinfo = RefSkill.GetRefData(skillid);
            if(refinfo.BodyState == EActorBodyState.SpecailSkill)
            {
                RefSkillChangeAnim change = RefSkillChangeAnim.GetRefData(skillid);
                actorCache.UnderControlMgr.AddUnderControl(UnderControl.SpecailSkill, change.duration, null, 0);
            }
        }
		
        if (m_UnderControlActorList.Count > 0) 
        {
            ActorInfo info; BaseBattleManager mgr = DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr;

            for (int i = 0; i < m_UnderControlActorList.Count; i++) 
            {
                info = mgr.GetActor(m_UnderControlActorList[i]);
                if (info != null) 
                {
                    info.Actor.DeadGroundHeight = false;
                    info.Actor.UnderControlMgr.DelUnderControl(UnderControl.Stabbed);
                    info.Actor.bindedTargetBone = null;
                    info.Actor.Animator.speed = 1.0f;
                    info.Actor.Stand();
                    // The direction runs from this actor to the target, so the freed target ends
                    // up facing away from its former holder.
                    info.Actor.Direction = (info.Actor.Position - actorCache.Position).normalized;
                    info.Actor.MoveToDest(info.Actor.Position + info.Actor.Direction * 0.1f);
                }
            }

            m_UnderControlActorList.Clear();
        }
    }

    public void OnNextTeamCombo(float _param)
    {
        actorCache.OnNextTeamComboTrigger();
    }

    /// <summary>
    /// This object is passed as the owner and _go as the attach point, which may be a child bone.
    /// </summary>
    EffectCtrl PlayEffect(GameObject _go, string _effectName, Vector3 _offset, float _scale = 1, bool _modifyParent = true)
    {
        return Singleton<SFXPlay>.Instance.PlayOnActorGameObject(gameObject, _go, _effectName, _offset, _scale, _modifyParent);
    }

    /// <summary>
    /// Applies one speed to particle systems, legacy animations and animators alike; null entries
    /// are skipped.
    /// </summary>
    void ChangeSFXSpeed(EffectCtrl effect, float _speed)
    {
        if (effect != null)
        {
            foreach (ParticleSystem item in effect.particleSystemList)
            {
                if (item != null)
                {
                    item.playbackSpeed = _speed;
                }
            }

            foreach (var item in effect.effectAnimation)
            {
                if (item != null)
                {
                    Unity.ChangeAnimationSpeed(item, _speed);
                }
            }

            foreach (var item in effect.effectAnimator)
            {
                if (item != null)
                {
                    item.speed = _speed;
                }
            }
        }
    }

    /// <summary>
    /// Scale comes from the object itself on the exhibition screen; otherwise from the range-scale
    /// table for this actor and skill, falling back to the actor's x scale. The effect attaches to
    /// a named bone when one is configured, is filed under the current state hash, and follow,
    /// parented or synced effects also run at SkillSpeed.
    /// </summary>
    EffectCtrl PlaySkillEffect(GameObject _go, int _skillEffectId)
    {
        var data = RefSkillEffect.GetRefData(_skillEffectId);
        float scale = 1;
        if (actorCache.exhibition)             // 如果在展示界面
        {
            scale = _go.transform.localScale.x;
        }
        else
        {
            // CurrentSkillId already reflects the new skill here, because DoSkillStart loads the
            // hit data before it plays the parent effect.
            if(!RefSkillRangeScale.TryGetScale(actorCache.ActorData.Refdata.Id, CurrentSkillId, out scale))
            {
                scale = actorCache.transform.localScale.x;
            }
        }

        if (data != null)
        {
            // 播放某个骨骼下的特效
            if (!string.IsNullOrEmpty(data.EffectPostion))
            {
                // A missing bone only logs, and the effect then attaches to the original object.
                Transform tm = CommonUtility.FindChildTransform(_go.transform, data.EffectPostion);
                if (tm == null)
                {
                    CatDebugger.LogError(string.Format("在执行PlaySkillEffect事件播放特效ID为{0}时, 找不到骨骼{1},请查看skilleffect表和人物身上的挂载点是否吻合 ", _skillEffectId, data.EffectPostion));
                }
                else
                {
                    _go = tm.gameObject;
                }
            }
            if (_go == null)
            {
                CatDebugger.LogError("PlaySkillEffect, 找不到骨骼: " + data.EffectPostion);
                return null;
            }
            // A parented effect on the exhibition screen inherits its parent's scale, so its own
            // scale is reset to 1.
            if (actorCache.exhibition && data.SetParent)
            {
                scale = 1;
            }
            EffectCtrl effectCtrl;
            if (!DebugScene.StopEffect)
            {
                effectCtrl = PlayEffect(_go, data.EffectName, data.EffectOffset, scale, data.SetParent);
            }
            else
            {
                // With effects switched off for debugging, an empty object with an EffectCtrl
                // stands in, so the bookkeeping below still runs.
                GameObject placeholder = new GameObject();
                effectCtrl = placeholder.AddComponent<EffectCtrl>();
            }
            if (effectCtrl != null)
            {
                // Visibility follows the actor's showSkillEffect flag at spawn time.
                effectCtrl.gameObject.SetActive(actorCache.showSkillEffect);
                int id = 0;
                // The same choice as in OnSkillStart: during a transition the incoming state's
                // hash becomes the key.
                if (actorCache.Animator.IsInTransition(0))
                {
                    AnimatorStateInfo info = actorCache.Animator.GetNextAnimatorStateInfo(0);
                    id = info.nameHash;
                }
                else
                {
                    id = actorCache.AnimatorStateInfo_BaseLayer.nameHash;
                }

                // The EffectCtrl obtained here is the object that is filed and returned;
                // effectCtrl itself is used only for visibility, speed and naming.
                EffectCtrl parent = UGUITool.AddMissingComponent<EffectCtrl>(effectCtrl);
                if (parent != null)
                {
                    AllSkillEffect(id, parent);
                }

                if (parent != null)
                {
                    if (parent.followAnimation || data.SetParent || parent.syncPosition)
                    {
                        RecordSkillEffect(id, parent);
                        ChangeSFXSpeed(effectCtrl, actorCache.SkillSpeed);
                    }
                }
                // The object is renamed to the effect name, which DoSkillStart then copies into
                // the skill info.
                effectCtrl.name = data.EffectName;
                return parent;
            }
        }
        return null;
    }

    /// <summary>
    /// Clears per-skill state. hitIndex and b_emitId are not touched here; OnSkillStart resets
    /// them.
    /// </summary>
    void Reset()
    {
        HitAnimatorStateHash = -1;
        hitEventOccur = false;
        hitEventInfo = null;
        lastEffectTS = null;
        attackMoving = false;
        oldAnimationSpeed = 1f;
        HitPause = false;
        __lastSkillId = 0;
    }

    /// <summary>
    /// Fires several hit events from one parameter. Example: "0;2;3" runs OnSkillEvent with 0, then
    /// 2, then 3, and non-numeric parts are skipped.
    /// </summary>
    public void OnSkillEventMulHit(string _eventParam) 
    {
        string[] mulitHit = _eventParam.Split(new char[]{';'});

        if(mulitHit.Length > 0)
        {
            for (int i = 0; i < mulitHit.Length; i++)
            {
                float floatParam = -1.0f;
                if(float.TryParse(mulitHit[i], out floatParam))
                {
                    OnSkillEvent(floatParam);
                }
            }
        }
    }

    bool hitEventOccur = false;

    /// <summary>
    /// The float is truncated into an index (1.9 gives 1). A valid index selects one HitData,
    /// optionally frees pinned targets, resolves the hit and then fires camera effects. An invalid
    /// index or missing hit data only logs which check failed.
    /// </summary>
    public void OnSkillEvent(float _eventIndex)
    {
        int eventIndex = (int)_eventIndex;

        if (hitEventInfo != null && eventIndex < hitEventInfo.HitDataList.Count && eventIndex >= 0)
        {
            HitData hitData = hitEventInfo.HitDataList[eventIndex];
			
            // Frees pinned targets before this event's hit is resolved. Unlike OnSkillComplete,
            // the freed targets are not stepped away.
            if (hitData.releaseTarget && m_UnderControlActorList.Count > 0) 
            {
                ActorInfo info; BaseBattleManager mgr = DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr;
                for (int i = 0; i < m_UnderControlActorList.Count; i++) 
                {
                    info = mgr.GetActor(m_UnderControlActorList[i]);
                    if (info != null) 
                    {
                        info.Actor.DeadGroundHeight = false;
                        info.Actor.UnderControlMgr.DelUnderControl(UnderControl.Stabbed);
                        info.Actor.bindedTargetBone = null;
                        info.Actor.Animator.speed = 1.0f;
                        info.Actor.Stand();
                        info.Actor.Direction = (info.Actor.Position - actorCache.Position).normalized;
                    }
                }

                m_UnderControlActorList.Clear();
            }

            IAnimationEventHandler eventHandler = actorCache.GetAnimationEventHandler();
            if (eventHandler != null)
                eventHandler.OnSkillEvent(hitData);

            bool isHited = false;

            //只生机具有判定
            if (hitData.MeleeHit)
            {
                hitEventOccur = false;
                
                // Stores the 1-based event index as text. The sweep and special-state paths parse
                // it back and subtract 1. Example: index 0 is stored as "1" and reported as 0.
                hitData.Tag = ((int)_eventIndex + 1).ToString();
                isHited = ProcessHitEvent(hitData);

                if (!isUGC)
                {
                    if (isHited && ParentEffectCtrl != null)
                    {
                        ParentEffectCtrl.HitEmenyShow();
                    }
                }
				
				actorCache.OnHit(hitData);
            }

            // Incremented after the hit has been resolved, so the first counted event reports
            // hitIndex 0.
            if (hitData.MeleeHit || hitData.isSummon || hitData.AttackMoveTrue)
                hitIndex++;

            // Camera effects run for bosses; in novice dungeons only when the stage allows hero
            // camera effects and the actor is the main hero or a player during boss show; outside
            // novice dungeons for the main hero.
            if (!isUGC)
            {
                // 屏幕震动技能特效
                if (actorCache.ActorType == EActorType.Boss ||
                    DungeonMgr.Instance.EDungeonType == EDungeonType.Novice && DungeonMgr.Instance.GetCurrentDungeonStage().IsCanPlayHeroSkillCameraEffect && (actorCache.Equals(PlayerMgr.Instance.GetMainHero()) || actorCache.ActorType == EActorType.Player && DungeonMgr.Instance.GetCurrentDungeonStage().IsInBossShow) ||
                    actorCache.Equals(PlayerMgr.Instance.GetMainHero()) && DungeonMgr.Instance.EDungeonType != EDungeonType.Novice)
                {
                    if (hitData.TimeSlowTrue)
                    {
                        // When an OnlyOnHit flag is set the effect needs isHited. Only the sweep
                        // and special-state types can make isHited true, so other types with that
                        // flag never trigger it.
                        if ((hitData.TimeSlowOnlyOnHit && isHited != false) || (!hitData.TimeSlowOnlyOnHit))    // 受击才执行效果时检查是否命中
                        {
                            if(SingletonMonoBehaviour<PostEffect>.Instance)
                            {
                                // The extended time slow is used only when both extra durations
                                // are positive.
                                if (hitData.TimeSlowDuration2 > 0 && hitData.TimeSlowDuration3 > 0)
                                {
                                    SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(hitData.TimeSlowDuration, hitData.TimeSlowAmount, hitData.TimeSlowDuration2, hitData.TimeSlowDuration3);
                                }
                                else
                                {
                                    SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(hitData.TimeSlowDuration, hitData.TimeSlowAmount);
                                }
                            }
                        }
                    }

                    if (hitData.RadialBlurTrue)
                    {
                        if ((hitData.RadialBlurOnlyOnHit && isHited != false) || (!hitData.RadialBlurOnlyOnHit))
                        {
                            if(SingletonMonoBehaviour<PostEffect>.Instance)
                                SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(hitData.RadialBlurDuration, hitData.RadialBlurAmount);
                        }
                    }

                    if (hitData.CameraShakeTrue)
                    {
                        if ((hitData.CameraShakeOnlyOnHit && isHited != false) || (!hitData.CameraShakeOnlyOnHit))
                        {
                            if (SingletonMonoBehaviour<PostEffect>.Instance.ShakeAnimation != null)
                            {
                                string strCameraShake = string.Empty;
                                // An explicit shake name wins; otherwise the S, M and L sizes map
                                // to fixed shake names, and any other type plays nothing.
                                if (hitData.CameraShakeName != null && hitData.CameraShakeName != string.Empty)
                                {
                                    strCameraShake = hitData.CameraShakeName;
                                }
                                else
                                {
                                    switch (hitData.cameraShakeType)
                                    {
                                        case CameraShakeType.S:
                                            strCameraShake = "CameraShake_1";
                                            break;
                                        case CameraShakeType.M:
                                            strCameraShake = "CameraShake_2";
                                            break;
                                        case CameraShakeType.L:
                                            strCameraShake = "CameraShake_3";
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                if (strCameraShake != string.Empty)
                                {
                                    if (SingletonMonoBehaviour<PostEffect>.Instance)
                                        SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(strCameraShake);
                                }
                            }
                        }
                    }

                    if (hitData.CameraZoomTrue)
                    {
                        if ((hitData.CameraZoomOnlyOnHit && isHited != false) || (!hitData.CameraZoomOnlyOnHit))
                        {
                            // A running zoom is stopped before the new one starts.
                            if(SingletonMonoBehaviour<PostEffect>.Instance && SingletonMonoBehaviour<PostEffect>.Instance.CameraZooming)
                                SingletonMonoBehaviour<PostEffect>.Instance.StopCameraZoom();
                                
                            if(SingletonMonoBehaviour<PostEffect>.Instance)
                                SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraZoom(hitData.CameraZoomSpeed,
                                    hitData.CameraZoomDistance, hitData.CameraZoomDuration);
                        }
                    }

                    if (hitData.CameraWatchTarget && SingletonMonoBehaviour<PostEffect>.Instance)
                    {
                        SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraWatch(actorCache.transform,
                            hitData.WatchTime, hitData.LookFollow, hitData.KeepDistance);
                    }
                }
            }
        }
        else
        {
            CatDebugger.LogError(string.Format("actor: {0}, action:{1} Event Index:{2} invalidate! ", name, actorCache.GetCurrentActionId(), eventIndex));
            CatDebugger.LogError("(hitEventInfo != null) : " + (hitEventInfo != null));
            if (hitEventInfo != null)
            {
                CatDebugger.LogError("(eventIndex < hitEventInfo.HitDataList.Count) : " + (eventIndex < hitEventInfo.HitDataList.Count));
            }
            CatDebugger.LogError("(eventIndex >= 0) : " + (eventIndex >= 0));
        }
    }

    bool feature = false;
    /// <summary>
    /// Freezes the animator and pauses this state's effects for _param seconds. It returns early
    /// when a stage exists and is not in boss show, so it acts only during boss show or when no
    /// stage is found.
    /// </summary>
    void OnFeature(float _param)
    {
        if (DungeonMgr.Instance.GetCurrentDungeonStage() != null && !DungeonMgr.Instance.GetCurrentDungeonStage().IsInBossShow)
        {
            return;
        }
        actorCache.AnimatorSpeed = 0;
        featureDuration = _param;
        feature = true;
		featureTime = Time.time;


        // change sfx speed also
        if (allEffectDic.ContainsKey(HitAnimatorStateHash))
        {
            for (int i = 0; i < allEffectDic[HitAnimatorStateHash].Count; i++)
            {
                if (allEffectDic[HitAnimatorStateHash][i] != null)
                {
                    Singleton<SFXPlay>.Instance.Pause(allEffectDic[HitAnimatorStateHash][i], true);
                }
            }
        }
    }

    /// <summary>
    /// Sets animator speed to 1 rather than SkillSpeed and unpauses the same state's effects.
    /// </summary>
    void EndFeature()
    {
        actorCache.AnimatorSpeed = 1;
        feature = false;
		featureTime = -1.0f;
        // change sfx speed also
        if (allEffectDic.ContainsKey(HitAnimatorStateHash))
        {
            for (int i = 0; i < allEffectDic[HitAnimatorStateHash].Count; i++)
            {
                if (allEffectDic[HitAnimatorStateHash][i] != null)
                {
                    Singleton<SFXPlay>.Instance.Pause(allEffectDic[HitAnimatorStateHash][i], false);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing without an actor or its trail cache.
    /// </summary>
    void OnGenerateGhost(float _lifeCycle)
    {
        if (actorCache != null && actorCache.ComboTrailCache != null)
        {
            actorCache.ComboTrailCache.GenerateGhost(_lifeCycle);
        }
    }

    bool attackMoving = false;
    float attackMoveVelocity = 0f;
    float attackMoveDistance = 0;
    float attackMoveTotalTime = 0;
    float attackMoveAccTime = 0f;
    /// <summary>
    /// Each frame moves the actor along its forward axis by velocity times delta time, for example
    /// 6 * 0.02 = 0.12 units. When the accumulated time reaches the total, it stops and clears
    /// IsOnSky.
    /// </summary>
    void ProcessSkillMove()
    {
        if (!attackMoving)
        {
            return;
        }

        attackMoveAccTime += Time.deltaTime;
        if (attackMoveAccTime >= attackMoveTotalTime)
        {
            attackMoveAccTime = 0f;
            attackMoving = false;
            actorCache.IsOnSky = false;
        }
        else
        {
            float calculateDist = attackMoveVelocity * Time.deltaTime;
            Vector3 destPos = transform.position + transform.forward * calculateDist;
            if (actorCache != null)
            {
                actorCache.MoveToDest(destPos);
            }
        }
    }

    #region 所有跟攻击有关的逻辑

    /// <summary>
    /// Dispatches one melee HitData by judgement type. Only the sphere sweep and special-state
    /// paths set the return value; every other type returns false.
    /// </summary>
    bool ProcessHitEvent(HitData _data)
    {
        bool ishited = false;

        if (_data.MeleeHit)
        {
            hitEventOccur = true;

            // process sweep action
            if (_data.judgmentType == JudgementType.SphereSweep)
            {
                // Outside online play a hit adds AddAnger * (1 + AngerBounus / 10000) rage.
                // Example: 50 with a bonus of 2000 gives 60. This path checks AddAnger > 0, while
                // the special-state path below does not.
                ishited = ProcessSphereSweep(_data);
				
				// 攻击者增加怒气值
                if ((ishited == true) && (DungeonMgr.Instance.CurrentGameplayType != GameplayType.Online))
				    if (RefSkillPhase.GetRefData(_data.SkillPhaseId).AddAnger > 0)
				        actorCache.ActorData.AddRage((int)(RefSkillPhase.GetRefData(_data.SkillPhaseId).AddAnger * (1 + actorCache.ActorData.Properties.AngerBounus / 10000f)));
				
            }
            else if (_data.judgmentType == JudgementType.HitCollider)
            {
                ProcessHitCollider(_data);
            }
            else if (_data.judgmentType == JudgementType.Projection)
            {
                ProcessBullet(_data);
            }
            else if(_data.judgmentType == JudgementType.InSpecialState)
            {
                ishited = ProcessInSpecialState(_data);
                // 攻击者增加怒气值
                if (ishited == true && DungeonMgr.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    actorCache.ActorData.AddRage((int)(RefSkillPhase.GetRefData(_data.SkillPhaseId).AddAnger * (1 + actorCache.ActorData.Properties.AngerBounus / 10000f)));
                }
            }
            else if (_data.judgmentType == JudgementType.Trap)
            {
                ProcessInTrap(_data);
            }
            else if (_data.judgmentType == JudgementType.WindWall)
            {
                ProcessWindWall(_data);
            }
            else if (_data.judgmentType == JudgementType.Deformation)
            {
                // Online play sends the request through NetBattleMgr with the InstId cast to
                // ushort; other modes transform locally.
                if (DungeonMgr.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    Singleton<NetBattleMgr>.Instance.Deformate((ushort)actorCache.InstId, CurrentSkillId);
                }
                else
                {
                    actorCache.DoDeformation(CurrentSkillId);
                }
            }
        }
        
        return ishited;
    }

    /// <summary>
    /// Resolves one segment of a sweep. It collects overlaps, pre-explodes any powder kegs and
    /// reorders targets. It then either builds AttackInfo for each new target (standalone) or
    /// queues a network hit entry, and optionally pins the target to a bone.
    /// </summary>
    void DoSphereSweep(Vector3 _begin, Vector3 _end, Vector3 _hitDir, HitData _data,
        List<ActorInfo> _actor_list)
    {
        Vector3 begin = _begin;
        Vector3 end = _end;

        SweepEnemy(begin, end, _data, ref hitedList, _actor_list, ref hitedPowderKegList);

        // Reset per segment, so the UGC cap below applies to each segment separately.
        _hitCount = 0;
        // 炸桶加入特殊逻辑
        Transform powderKegTf;
        PowderKeg _powderKeg;
        for (int i = 0; i < hitedPowderKegList.Count; i++)
        {
            powderKegTf = hitedPowderKegList[i];
            if (powderKegTf != null)
            {
                _powderKeg = powderKegTf.GetComponent<PowderKeg>();
                if (_powderKeg != null)
                {
                    _powderKeg.DoPreExplosion();
                }
            }
        }

        //在发动组合技的时候如果打到了组合技的目标，将目标排到命中目标列表的第一个
        if (TeamSkillManager.Instance != null && TeamSkillManager.Instance.IsTeamSkillCasting && TeamSkillManager.Instance.TargetActor.Actor && !hitedList.Contains(TeamSkillManager.Instance.TargetActor.Actor.AttackedDeal))
        {
            // Appends the team-skill target when it is not in the list yet; from there it is
            // processed like any other entry.
            hitedList.Add(TeamSkillManager.Instance.TargetActor.Actor.AttackedDeal);
        }
        if (actorCache.TargetActor != null && actorCache.ActorData != null)
        {
            int _targetIndex = hitedList.IndexOf(actorCache.TargetActor.AttackedDeal);
            // Moves the actor's current target to the front, so it is processed first, plays hit
            // audio and counts first toward the UGC cap. Example: [A, T, B] becomes [T, A, B].
            if (_targetIndex > 0)
            {
                UnderAttackDealwithBase temped = hitedList[_targetIndex];
                hitedList.RemoveAt(_targetIndex);
                hitedList.Insert(0, temped);
            }
        }

        RefSkillPhase phaseRef = null;
        if (_data.SkillPhaseId != 0)
        {
            phaseRef = RefSkillPhase.GetRefData(_data.SkillPhaseId);
        }

        for (int i = 0; i < hitedList.Count; i++)
        {
            Transform targetTransform = hitedList[i].transform;

            if (targetTransform == null) continue;

            var _targetDealWithBase = hitedList[i];

            if (_targetDealWithBase == null)
                continue;

            if (DungeonMgr.Instance.EDungeonType == EDungeonType.UGCMode && phaseRef != null && _hitCount >= phaseRef.maxHitCount)
            {
                break;
            }

            // The Unity instance id, truncated to ushort, serves as the id for breakables; actors
            // use their InstId instead.
            ushort targetId = ((ushort)_targetDealWithBase.GetInstanceID());
            if (_targetDealWithBase is ActorAttackedDeal)
            {
                targetId = (ushort)((_targetDealWithBase as ActorAttackedDeal).actorCache.InstId);
            }

            if (!hitTargetIds.Contains(targetId))
            {
                // Standalone play applies the hit locally. Other modes look up the networked hero
                // and queue its x and z position, unless the target is invincible.
                if (DungeonMgr.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    AttackInfo info = AttackInfo.Spawn();
                    info.casterActorInfo = actorCache.ActorData;
                    info.casterActor = actorCache;
                    info.hitCasterPosition = actorCache.Position;
                    info.hitCasterDirection = actorCache.Direction;

                    if (_targetDealWithBase is BreakableAttackedDeal)
                    {
                        Vector3 selfToTarget = _end - _begin;
                        // For breakables the hit point is the middle of the segment. Example:
                        // begin (0, 0, 0) and end (4, 0, 0) give (2, 0, 0).
                        Vector3 pos = _begin + selfToTarget.normalized * (selfToTarget.magnitude * 0.5f);
                        info.hitPos = pos;
                    }
                    else if (_targetDealWithBase is ActorAttackedDeal)
                    {
                        info.hitPos = (_targetDealWithBase as ActorAttackedDeal).hitPos.position;
                    }

                    // Only the first two entries in the ordered list play the hit sound.
                    if(i >= 2)
                    {
                        info.isPlayHitAudio = false;
                    }

					// compute hit dir 
					Vector3 begin_local = _targetDealWithBase.transform.worldToLocalMatrix * begin;
					// Both points are brought into the target's axes and z is dropped. The x of
					// the normalized difference is the sideways part of the swing, negated when
					// the caster stands behind the target.
					Vector3 end_local = _targetDealWithBase.transform.worldToLocalMatrix * end;
					begin_local.z = 0f;
					end_local.z = 0f;

					Vector3 attack_dir = (end_local - begin_local);

					Vector3 hit_dir = attack_dir.normalized;
					
					if(IsBack(hitedList[i].transform))
					{
						info.hitDir = -hit_dir.x;
					}
					else
					{
						info.hitDir = hit_dir.x;
					}

					// A second direction is taken over the whole path, from the last sweep point
					// to the first.
					Vector3 begin_sp = sweepPointList[sweepPointList.Count - 1];
					Vector3 end_sp = sweepPointList[0];
					info.hitDir_by_sp = (end_sp - begin_sp).normalized;
					
					if (CurrentSkillId != 0)
					{
						info.skillInfo = RefSkill.GetRefData(CurrentSkillId);
					}

					if (_data.SkillPhaseId != 0)
					{
						info.skillPhaseInfo = phaseRef;
					}

					info.hitData = _data;

					info.hitEffectGenerater = actorCache.transform;

                    _targetDealWithBase.PushAttacked(info);

                    _hitCount++;
                }
                else
                {
                    NetHero _hitTarget = Singleton<NetBattleMgr>.Instance.GetNetHero(targetId);
                    if (_hitTarget != null && _hitTarget.ActorInfo != null && _hitTarget.ActorInfo.Actor != null && _hitTarget.ActorInfo.Actor.IsInvincible() == false)
                    {
                        Vector3 hitpos = targetTransform.position;
                        FSSkillHitTarget _targetinfo = new FSSkillHitTarget();
                        _targetinfo._hero_inst_id = targetId;
                        _targetinfo._x = hitpos.x;
                        _targetinfo._z = hitpos.z;
                        hitTargets.Add(_targetinfo);
                    }
                }

                // 添加距离控制
                if (_data.controllTarget && _targetDealWithBase.actorCache != null && !m_UnderControlActorList.Contains(_targetDealWithBase.actorCache.InstId) && !string.IsNullOrEmpty(_data.bindToBoneName))
                {
                    // Pinning needs a bone name and a target not pinned yet. The target is frozen
                    // in KnockJuggle_2 at time 0 and rotated to a fixed angle. It is then held by
                    // a Stabbed control of 999999 until releaseTarget or OnSkillComplete frees it.
                    _targetDealWithBase.actorCache.DeadGroundHeight = true;
                    m_UnderControlActorList.Add(_targetDealWithBase.actorCache.InstId);
                    Transform bone = transform.Find(_data.bindToBoneName);
                    _targetDealWithBase.actorCache.bindedTargetBone = bone;
                    _targetDealWithBase.actorCache.Animator.speed = 0.0f;
                    _targetDealWithBase.actorCache.Animator.Play("KnockJuggle_2", 0, 0f);
                    _targetDealWithBase.actorCache.AttackedRestartJuggleDown();
                    _targetDealWithBase.actorCache.transform.eulerAngles = new Vector3(90, 180, 0);
                    _targetDealWithBase.actorCache.UnderControlMgr.AddUnderControl(UnderControl.Stabbed, 999999, actorCache, 0);
                }

                // Recorded even when a networked target was skipped as invincible, so later
                // segments of this event skip it too.
                hitTargetIds.Add(targetId);
                var _hitedActor = hitedList[i].actorCache;
                if (_hitedActor != null && !hitedActorList.Contains(_hitedActor))
                    hitedActorList.Add(_hitedActor);
            }
        }

        hitedList.Clear();
    }
	
	/// <summary>
	/// Turns the local sweep points into world space and tests each consecutive pair as a segment.
	/// Three points give two segments; a single point gives none. Afterwards it applies limit
	/// control, starts the hit pause and reports hits, then clears the shared accumulators.
	/// </summary>
	bool ProcessSphereSweep(HitData _data)
    {
        bool ishited = false;
		
        if (_data.SweepPos.Count == 0)
        {
            return false;
        }

        int index = 0;
        Vector3 point1, point2, position;
        position = Vector3.zero;

        sweepPointList.Clear();

        float radiusScale = actorCache.transform.localScale.x;
        // The range-scale table overrides the actor's x scale for this skill; SweepEnemy applies
        // the same rule to the radius.
        if (!RefSkillRangeScale.TryGetScale(actorCache.ActorData.Refdata.Id, CurrentSkillId, out radiusScale))
        {
            radiusScale = actorCache.transform.localScale.x;
        }


        for (int i = 0; i < _data.SweepPos.Count; i++)
        {
            // Each local point is multiplied by the scale before being transformed, so a scale of
            // 2 doubles the reach of the path.
            position = transform.TransformPoint(_data.SweepPos[i] * radiusScale);
            sweepPointList.Add(position);
        }
		
		Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(m_AllActor);

        for (; index < sweepPointList.Count; index++)
        {
            point1 = sweepPointList[index];
            if (index + 1 < sweepPointList.Count)
            {
                point2 = sweepPointList[index + 1];
            }
            else
            {
                break;
            }
            Vector3 Dir = point2 - point1;

            DoSphereSweep(point1, point2, Dir, _data, m_AllActor);
        }

		// release caches list
		m_AllActor.Clear();

        RefSkillPhase phaseRef = RefSkillPhase.GetRefData(_data.SkillPhaseId);
        if (phaseRef != null)
        {
            if (phaseRef.extraEffectType == AttackExtraEffectType.limitControl) 
            {
                // Expects "count;ControlName;seconds". count is capped at the number of hit
                // actors, and that many are picked at random without repeats. Example: count 5
                // with 3 actors hit controls all 3.
                string[] fields = phaseRef.extraEffectVals.Split(new char[] { ';' });
                UnderControl control = UnderControl.None;
                int controlCount = 0;
                float controlSeconds = 0.0f;
                int.TryParse(fields[0], out controlCount);
                control = (UnderControl)Enum.Parse(typeof(UnderControl), fields[1]);
                float.TryParse(fields[2], out controlSeconds);
                
                List<Actor> tempCache = new List<Actor>(hitedActorList);

                if (controlCount > tempCache.Count) 
                {
                    controlCount = tempCache.Count;
                }

                if (controlCount > 0) 
                {
                    int randomIdx = 0;
                    Actor _targetActor;
                    do
                    {
                        randomIdx = UnityEngine.Random.Range(0, tempCache.Count);
                        _targetActor = tempCache[randomIdx];
                        if (_targetActor != null)
                        {
                            _targetActor.UnderControlMgr.AddUnderControl(control, controlSeconds, actorCache, phaseRef.CtrlEffectId);
                        }

                        tempCache.RemoveAt(randomIdx);
                        controlCount--;
                        
                    } while (controlCount > 0);
                }

                tempCache.Clear();
                tempCache = null;
            }
        }

        // True when any target id was recorded in any segment of this event.
        ishited = hitTargetIds.Count > 0;

        if (ishited && _data.hitedPauseMillisecond > 0 && !isUGC)
        {
            hitedPause = true;
            // Sets the TickCount deadline that Update checks, and drops the animator and this
            // state's effects to the hit data's animation speed.
            PauseMillisecond = System.Environment.TickCount + _data.hitedPauseMillisecond;
			oldAnimationSpeed = actorCache.AnimatorSpeed;
			actorCache.AnimatorSpeed = _data.animationSpeed;
            // change sfx speed also
            if (allEffectDic.ContainsKey(HitAnimatorStateHash))
            {
                for (int i = 0; i < allEffectDic[HitAnimatorStateHash].Count; i++)
                {
                    if (allEffectDic[HitAnimatorStateHash][i] != null)
                    {
                        EffectCtrl camCtrl = allEffectDic[HitAnimatorStateHash][i];
                        camCtrl.stopTime++;
                        Singleton<SFXPlay>.Instance.ChangeSpeed(allEffectDic[HitAnimatorStateHash][i], _data.animationSpeed);
                    }
                }
            }
        }

		if (ishited && actorCache.OnSkillHit != null)
		{
			// Reports the skill id, the 0-based event index taken from Tag, the running hitIndex
			// and the queued targets.
			actorCache.OnSkillHit(((uint) CurrentSkillId), ((byte) (byte.Parse(_data.Tag) - 1)), hitIndex, hitTargets);
		}
        
        hitTargetIds.Clear();
        hitTargets.Clear();
        hitedActorList.Clear();

        return ishited;
    }

    /// <summary>
    /// Enemy adds the breakable layer to the enemy mask. Allies is just the actor's own layer bit,
    /// for example layer 9 gives 512. All adds this object's layer to the enemy mask. Any other
    /// type gives 0.
    /// </summary>
    int GetEffectTargetLayerMask(HitEffectTargetType _effectTargetType)
    {
        int ret = 0;
        switch (_effectTargetType)
        {
            case HitEffectTargetType.Enemy:
                ret = actorCache.EnemyLayerMask | Layer.BreakableLayerMask;
                break;
            case HitEffectTargetType.Allies:
                ret = 1 << actorCache.ActorLayer;
                break;
            case HitEffectTargetType.All:
                ret = actorCache.EnemyLayerMask | 1 << actorCache.gameObject.layer;
                break;
            default:
                break;
        }

        return ret;
    }

    /// <summary>
    /// Adds every valid target whose shape meets the segment's swept sphere to _hitList. That
    /// covers actors first, then breakables, then powder kegs for player casters, and targets
    /// already in the list are never added twice.
    /// </summary>
    void SweepEnemy(Vector3 _start, Vector3 _end, HitData _hitData,
        ref List<UnderAttackDealwithBase> _hitList, List<ActorInfo> _actor_list, ref List<Transform> _hitPowderKegList)
    {
        // The radius is the sphere radius times the actor's x scale. When a range-scale
        // entry exists, that entry's value is used as the scale instead.
        float radiusScale;
        if(!RefSkillRangeScale.TryGetScale(actorCache.ActorData.Refdata.Id, CurrentSkillId, out radiusScale))
        {
            radiusScale = actorCache.transform.localScale.x;
        }
        // Example: a SphereRadius of 1.5 with a scale of 2 sweeps a sphere of radius 3.
        float Radius = _hitData.SphereRadius * radiusScale;

        //normal actors
        ActorInfo actorInfo = null;
        Actor _actor;
        float Width;
        float height;

        for (int i = _actor_list.Count - 1; i >= 0; i--)
        {
            actorInfo = _actor_list[i];
            // With onlyTarget set, only the current target can be hit (or the nearest ally for
            // ally skills); when there is no such target, everyone passes this filter.
            if (_hitData.onlyTarget)
            {
                if (_hitData.effectTargetType == HitEffectTargetType.Enemy)
                {
                    if ((actorCache.TargetActor != null) && (actorCache.TargetActor != actorInfo.Actor))
                    {
                        continue;
                    }
                }
                else if (_hitData.effectTargetType == HitEffectTargetType.Allies)
                {
                    if ((actorCache.AI.NearestMate != null) && (actorCache.AI.NearestMate != actorInfo))
                    {
                        continue;
                    }
                }
            }

            if (actorInfo == null)
            {
                continue;
            }
            _actor = actorInfo.Actor;

            // Don't collider with my host 、friends
            if (!actorCache.ActorData.CheckCanDamageTarget(actorInfo, _hitData.effectTargetType))
            {
                continue;
            }

            // Part actors are never hit by the sweep.
            if (actorInfo.IsPartActor) continue;

            Width = _actor.GetRadius();
            height = _actor.GetHeight();
            if (!_hitList.Contains(_actor.AttackedDeal) &&
                CollisionHelper.ScanCollide(_start, _end, Radius, _actor.Position, height, Width))
            {
                _hitList.Add(_actor.AttackedDeal);
            }
        }

        //breakables
        List<BreakableAttackedDeal> breakableAttackedDealList = DungeonMgr.Instance.GetCurrentDungeonStage().breakableList;
        BreakableAttackedDeal _breakableAttactedDeal;
        BoxCollider _collider;
        
        //检测铁桶
        {
            // A breakable uses its box height, and the larger of its x and z sizes as width.
            // Example: size (2, 3, 1) gives height 3 and width 2.
            for (int i = breakableAttackedDealList.Count - 1; i >= 0; i--)
            {
                _breakableAttactedDeal = breakableAttackedDealList[i];

                if (_breakableAttactedDeal.collider == null)
                {
                    continue;
                }

                if (!(_breakableAttactedDeal.collider is BoxCollider))
                {
                    CatDebugger.Log("可破坏物体挂载的不是BoxCollider！！！");
                    continue;
                }

                _collider = (_breakableAttactedDeal.collider as BoxCollider);
                height = _collider.size.y;
                Width = (_collider.size.x > _collider.size.z ? _collider.size.x : _collider.size.z);

                if (!_hitList.Contains(_breakableAttactedDeal) && 
                    CollisionHelper.ScanCollide(_start, _end, Radius, _breakableAttactedDeal.transform.position, height, Width))
                {
                    _hitList.Add(_breakableAttactedDeal);
                }
            }
        }

        //检测炸桶

        if(actorCache.ActorType == EActorType.Player)
        {
            // Powder kegs are tested only for player casters and go into their own list instead of
            // _hitList.
            List<PowderKeg> _powderKegList = DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr.powderKegList;
            Transform targetTransform = null;
            for (int i = _powderKegList.Count - 1; i >= 0; i--)
            {
                targetTransform = _powderKegList[i].transform;
                if (targetTransform.collider == null)
                {
                    continue;
                }

                if (!(targetTransform.collider is BoxCollider))
                {
                    CatDebugger.Log("PowderKeg挂载的不是BoxCollider！！！");
                    continue;
                }

                _collider = (targetTransform.collider as BoxCollider);
                height = _collider.size.y;
                Width = (_collider.size.x > _collider.size.z ? _collider.size.x : _collider.size.z);

                if (!_hitPowderKegList.Contains(targetTransform) &&
                    CollisionHelper.ScanCollide(_start, _end, Radius, targetTransform.position, height, Width))
                {
                    _hitPowderKegList.Add(targetTransform);
                }
            }
        }
    }
	
	/// <summary>
	/// Spawns a collider effect at the caster's pose, matched to its scale and layer and parented
	/// to it. CollideController then handles the hits. It returns false in every path, so the
	/// event's isHited stays false.
	/// </summary>
	bool ProcessHitCollider(HitData _data)
    {
        EffectCtrl go = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(_data.hitColliderName);
        if (go == null)
        {
            return false;
        }

        go.transform.localScale = actorCache.transform.localScale;
        Layer.SetMaskLayer(go.gameObject, actorCache.gameObject.layer);

        // it will be reparent on hit success
        go.transform.SetParent(actorCache.transform);
        go.transform.position = actorCache.transform.position;
        go.transform.rotation = actorCache.transform.rotation;

        CollideController controller = UGUITool.AddMissingComponent<CollideController>(go);
        controller.shooter = actorCache;
        controller.Init(CurrentSkillId, _data);
        controller.enabled = true;

        go.gameObject.SetActive(true);

        return false;
    }
	
	/// <summary>
	/// Each shot gets the next emission index, so a skill's projectiles are numbered 0, 1, 2 and so
	/// on. The parent effect's transform is passed when one exists.
	/// </summary>
	bool ProcessBullet(HitData _data)
    {
        Transform parentEffect = (ParentEffectCtrl == null) ? null : ParentEffectCtrl.transform;
        bool ret = BulletObjectManager.Shoot(actorCache.ActorData, hitEventInfo, _data, b_emitId, skillInstId, parentEffect);
        b_emitId++;
        return ret;
    }

    /// <summary>
    /// Places a trap at the caster's x, z and yaw; it always returns false.
    /// </summary>
    bool ProcessInTrap(HitData _data)
    {
        bool ret = false;

        Vector3 pos = actorCache.Position;
        float eulery = actorCache.transform.rotation.eulerAngles.y;

        Singleton<TrapFactory>.Instance.CreateTrap(actorCache.transform, pos.x, pos.z, eulery, actorCache, hitEventInfo, _data); 
        return ret;
    }

    /// <summary>
    /// Hits every actor of other groups whose state name equals StateName. Standalone play applies
    /// the hit locally with hitDir 0. Every matching target is queued for OnSkillHit, which
    /// receives the same event index for both byte arguments.
    /// </summary>
    bool ProcessInSpecialState(HitData _data)
    {
        bool ret = false;

        DungeonStage _stage = StageMgr.Instance.Stage as DungeonStage;
        List<ActorInfo> actorList = _stage.BattleMgr.GetOtherGroupActorList(actorCache.ActorData.GroupID);

        for (int i = 0; i < actorList.Count; i++)
        {
            ActorInfo info = actorList[i];
            if (String.Equals(info.Actor.ActorState.ToString(), _data.StateName))
            {
                if (DungeonMgr.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    ActorAttackedDeal _attackedDeal = info.Actor.GetComponent<ActorAttackedDeal>();
                    if (_attackedDeal == null)
                        continue;

                    AttackInfo attackInfo = AttackInfo.Spawn();
                    attackInfo.casterActorInfo = actorCache != null ? actorCache.ActorData : null;
                    attackInfo.casterActor = actorCache;
                    attackInfo.hitCasterPosition = actorCache.Position;
                    attackInfo.hitCasterDirection = actorCache.Direction;

                    if (_attackedDeal != null)
                        attackInfo.hitPos = _attackedDeal.hitPos.position;
                    attackInfo.hitDir = 0;
                    attackInfo.hitData = _data;
					if (CurrentSkillId != 0)
					{
						attackInfo.skillInfo = RefSkill.GetRefData(CurrentSkillId);
					}

					if (_data.SkillPhaseId != 0)
					{
						attackInfo.skillPhaseInfo = RefSkillPhase.GetRefData(_data.SkillPhaseId);
					}

					attackInfo.hitEffectGenerater = this.transform;

					_attackedDeal.PushAttacked(attackInfo);
                }

                // 统一组织战斗包，发给服务器。(Server校验)
                Vector3 hitpos = info.Actor.Position;
                FSSkillHitTarget _targetinfo = new FSSkillHitTarget();
                _targetinfo._hero_inst_id = ((ushort)info.Actor.InstId);
                _targetinfo._x = hitpos.x;
                _targetinfo._z = hitpos.z;
                hitTargets.Add(_targetinfo);
                ret = true;
            }
		}
        if (ret && actorCache.OnSkillHit != null)
        {
            actorCache.OnSkillHit((uint)CurrentSkillId, (byte)(byte.Parse(_data.Tag) - 1), (byte)(byte.Parse(_data.Tag) - 1), hitTargets);
        }
        hitTargets.Clear();
        return ret;
    }

    /// <summary>
    /// Like ProcessHitCollider, except the wind wall is not parented to the caster and the
    /// controller receives the phase id; it always returns false.
    /// </summary>
    bool ProcessWindWall(HitData _data)
    {
        bool ret = false;

        EffectCtrl go = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(_data.hitColliderName);
        if (go == null)
        {
            return false;
        }

        go.transform.localScale = actorCache.transform.localScale;
        Layer.SetMaskLayer(go.gameObject, actorCache.gameObject.layer);

       go.transform.position = actorCache.transform.position;
       go.transform.rotation = actorCache.transform.rotation;

       WindWallController controller = UGUITool.AddMissingComponent<WindWallController>(go);
       controller.Init(actorCache, _data.SkillPhaseId, _data);
       controller.enabled = true;

       go.gameObject.SetActive(true);

       return ret;
    }

    /// <summary>
    /// Converts the caster's position into the target's space. A z below 0.001 means the caster is
    /// behind, or level with, the target's facing plane. Example: a caster 2 units straight ahead
    /// gives z = 2, so the result is false.
    /// </summary>
    bool IsBack(Transform _trTarget)
    {
        Vector3 localPos = _trTarget.InverseTransformPoint(transform.position.x, transform.position.y, transform.position.z);
        return localPos.z < 0.001f;
    }

    #endregion
	
	/// <summary>
	/// Starts a loop section. It records the current state and its normalized time, then plays
	/// every non-zero effect id from the parameter and keeps those effects so BackPlay or
	/// OnSkillInterupt can stop them.
	/// </summary>
	public void StartRecordingPlay(string _param)
	{
        int hash = Animator.StringToHash(_param);
        string[] fields = null;

        if (skillevent_param_dic.ContainsKey(hash))
        {
            fields = skillevent_param_dic[hash];
        }

        if (fields == null)
        {
            fields = _param.Split(new char[] { ';' });
            skillevent_param_dic[hash] = fields;
        }

        isCyclemooe = true;
        // Read from layer 0 of the Animator cached in Awake; BackPlay jumps back to this exact
        // time.
        starttime = anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
        curAnim = anim.GetCurrentAnimatorStateInfo(0).nameHash;

        EffectCtrl parentEffectCtrl;
        for (int i = 0; i < fields.Length;i++ )
        {
            int parentEffectID;
            if (int.TryParse(fields[i], out parentEffectID))
            {
                if (parentEffectID == 0)
                {
                    continue;
                }

                parentEffectCtrl = PlaySkillEffect(gameObject, int.Parse(fields[i]));
                if (parentEffectCtrl != null)
                {
                    recordEffectList.Add(parentEffectCtrl);
                }
            }
            else
            {
                CatDebugger.Log(string.Format("{0} 释放技能 {1} 开始播放循环动作时，第 {2} 个参数填写有误", name, CurrentSkillId, i));
            }
        }

        IAnimationEventHandler eventHandler = actorCache.GetAnimationEventHandler();
        if (eventHandler != null)
            eventHandler.StartRecordingPlay();
	}

    /// <summary>
    /// State hash that BackPlay replays on layer 0.
    /// </summary>
    private int curAnim;
    private float starttime;

    /// <summary>
    /// The first field is the number of rewinds and the rest are end-effect ids. Example: with 2,
    /// the first two calls rewind and the third ends the loop. The loop's effects are stopped, the
    /// end effects are played (and not recorded), and the handler is notified.
    /// </summary>
    public void BackPlay(string _param)
	{
        int hash = Animator.StringToHash(_param);
        string[] fields = null;

        if (skillevent_param_dic.ContainsKey(hash))
        {
            fields = skillevent_param_dic[hash];
        }

        if (fields == null)
        {
            fields = _param.Split(new char[] { ';' });
            skillevent_param_dic[hash] = fields;
        }

        int playTimes;
        if (int.TryParse(fields[0], out playTimes))
        {
		    // The count is checked before rewinding, so playTimes 0 ends the loop on the first
		    // call.
		    if (nowRecordNum >= playTimes)
		    {
			    isCyclemooe = false;
			    nowRecordNum = 0;
                int parentEffectID;
                for (int j = 0; j < recordEffectList.Count; j++)
                {
                    Singleton<SFXPlay>.Instance.StopSfx(recordEffectList[j]);
                }
                recordEffectList.Clear();

                for (int i = 1; i < fields.Length; i++)
                {
                    if (int.TryParse(fields[i], out parentEffectID))
                    {
                        if (parentEffectID == 0)
                        {
                            continue;
                        }

                        PlaySkillEffect(gameObject, int.Parse(fields[i]));
                    }
                    else
                    {
                        CatDebugger.Log(string.Format("{0} 释放技能 {1} 开始播放循环动作时，第 {2} 个参数填写有误", name, CurrentSkillId, i));
                    }
                }

            IAnimationEventHandler eventHandler = actorCache.GetAnimationEventHandler();
            if (eventHandler != null)
                eventHandler.EndRecordingPlay();
            return;
            }
		    // Jumps back to the recorded normalized time of the recorded state on layer 0.
		    anim.Play(curAnim, 0, starttime);
		    nowRecordNum++;
        }
        else
        {
            CatDebugger.Log(string.Format("{0} 释放技能 {1} 开始播放循环动作时，第 {2} 个参数填写有误", name, CurrentSkillId, 0));
        }
	}

    /// <summary>
    /// Removes only the timed warnings; untimed ones stay in warnEffectDic until the state ends.
    /// </summary>
    public void Clear()
    {
        for (int i = warnEffectList.Count - 1; i >= 0; i--)
        {
            RemoveWarnEffect(warnEffectList[i]);
            warnEffectList.RemoveAt(i);
            warnEffectLastTime.RemoveAt(i);
        }
    }
}
