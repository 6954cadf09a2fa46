using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component on every effect instance that skills, bullets and buffs play. It gathers the
/// particle systems, renderers and animations below it once (keeping each particle system's
/// original size, speed and gravity so SFXPlay can rescale from them), runs for stopTime seconds
/// (0 or less: until its owner stops it), can follow a transform,
/// and when it ends raises EffectCompleteEvent and goes back to its pool through SFXPlay and
/// LocalAssetMgr.
/// </summary>
public class EffectCtrl : MonoBehaviour
{
    /// <summary>
    /// Stopped with the skill animation that started it instead of running on its own.
    /// </summary>
    public bool followAnimation = false;
    /// <summary>
    /// Keeps to followTransform's position while it plays.
    /// </summary>
    public bool syncPosition = false;
    /// <summary>
    /// Keeps to SyncYTransform's height while it plays.
    /// </summary>
    public bool syncRootHeight = false;
    /// <summary>
    /// Seconds it plays before it ends by itself (0 or less: until stopped); a hit pause adds to it.
    /// </summary>
    public float stopTime = 0f;

    [NonSerialized]
    public Transform followTransform;
    [NonSerialized]
    public Transform SyncYTransform;

    [NonSerialized]
    public List<ParticleSystem> particleSystemList = new List<ParticleSystem>();
    [NonSerialized]
    public List<float> particleSystemScaleList = new List<float>();
    [NonSerialized]
    public List<float> particleSystemSpeedList = new List<float>();
    [NonSerialized]
    public List<float> particleGravityModifierList = new List<float>();
    [NonSerialized]
    public List<Renderer> rendererList = new List<Renderer>();
    [NonSerialized]
    public List<Animator> effectAnimator = new List<Animator>();
    [NonSerialized]
    public List<Animation> effectAnimation = new List<Animation>();

    /// <summary>
    /// Raised once each time the effect ends, just before it is recycled.
    /// </summary>
    public event Action<EffectCtrl> EffectCompleteEvent;

    private float playTime = 0f;
    private bool stopping = false;

    void Awake()
    {
        GetComponentsInChildren<ParticleSystem>(true, particleSystemList);
        for (int i = 0; i < particleSystemList.Count; i++)
        {
            ParticleSystem particle = particleSystemList[i];
            particleSystemScaleList.Add(particle.startSize);
            particleSystemSpeedList.Add(particle.startSpeed);
            particleGravityModifierList.Add(particle.gravityModifier);
        }
        GetComponentsInChildren<Renderer>(true, rendererList);
        GetComponentsInChildren<Animator>(true, effectAnimator);
        GetComponentsInChildren<Animation>(true, effectAnimation);
    }

    void OnEnable()
    {
        playTime = 0f;
        stopping = false;
        for (int i = 0; i < particleSystemList.Count; i++)
        {
            if (particleSystemList[i] != null)
            {
                particleSystemList[i].Play(false);
            }
        }
    }

    void OnDisable()
    {
        followTransform = null;
        SyncYTransform = null;
    }

    void Update()
    {
        if (stopping)
        {
            return;
        }
        playTime += Time.deltaTime;
        if (stopTime > 0f && playTime >= stopTime)
        {
            StopEffect();
        }
    }

    void LateUpdate()
    {
        if (syncPosition && followTransform != null)
        {
            transform.position = followTransform.position;
        }
        if (syncRootHeight && SyncYTransform != null)
        {
            Vector3 position = transform.position;
            transform.position = new Vector3(position.x, SyncYTransform.position.y, position.z);
        }
    }

    /// <summary>
    /// Ends the effect now: the complete event is raised and the instance goes back to its pool.
    /// </summary>
    public void StopEffect()
    {
        if (stopping)
        {
            return;
        }
        stopping = true;
        if (EffectCompleteEvent != null)
        {
            EffectCompleteEvent(this);
        }
        Singleton<SFXPlay>.Instance.StopSfx(this);
    }

    /// <summary>
    /// Shows the part of the effect kept for a hit on an enemy (the "all/OnHit" child).
    /// </summary>
    public void HitEmenyShow()
    {
        Transform onHit = transform.Find("all/OnHit");
        if (onHit != null)
        {
            onHit.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Code written against the effect's GameObject keeps working with the component.
    /// </summary>
    public static implicit operator GameObject(EffectCtrl _effect)
    {
        return _effect == null ? null : _effect.gameObject;
    }

    public static implicit operator EffectCtrl(GameObject _go)
    {
        return _go == null ? null : _go.GetComponent<EffectCtrl>();
    }
}
