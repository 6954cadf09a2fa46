/*
 * Applies a skill's hit area, made of the sphere and capsule colliders under this object, through
 * repeated overlap scans for the hit data's Duration. shooter must be set before Init, which reads
 * it to build the layer mask. Update then scans at most once per hit interval. In standalone play
 * it hits through OnHit; online it collects targets and reports them through the shooter's
 * OnSkillHit. OnDisable clears hit data and shooter, so a reused object needs Init again.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public class CollideController : MonoBehaviour
{
    /// <summary>
    /// This is the floor for the scan interval, allowing at most about 50 scans per second.
    /// </summary>
    float min_Interval = 0.02f;
    float hit_Interval = 0f;
    public Actor shooter;
    float radius = 1f; 
    HitData hitData;
    protected int skillId = 0;
    bool inited = false;
    bool started = false;
    float startTime;
    Collider[] childrenColliders;
    List<FSSkillHitTarget> hitTargets;
    /// <summary>
    /// This is cleared after the first hit, so rage is granted once per activation; Start sets it
    /// again.
    /// </summary>
    bool addRage = true;
    float lastHitTime = 0f;
    int layerMask = 0;
    int hitCount = 0;
    /// <summary>
    /// This is set when maxHitCount is reached, and Update deactivates the object on its next call.
    /// </summary>
    bool needtoDestroy = false;

    void Start()
    {
        // This includes inactive children. Only the colliders' radii are used, and every scan is
        // centred on this object's position.
        childrenColliders = transform.GetComponentsInChildren<Collider>(true);
        started = true;
        startTime = Time.time;
        needtoDestroy = false;
        hitCount = 0;
        addRage = true;
        hitTargets = new List<FSSkillHitTarget>();
    }
	
    void Update()
    {
        if ( null != hitData)
        {
            // Deactivating ends this frame's check too: OnDisable, run by SetActive, has cleared
            // shooter and hitData.
            if ( ( Time.time - startTime > hitData.Duration) || needtoDestroy)
            {
                gameObject.SetActive(false);
                return;
            }
            // lastHitTime starts at 0, so the first scan runs on the first Update.
            if (Time.time - lastHitTime >= hit_Interval )
            {   
                for (int i = 0; i < childrenColliders.Length; i++)
                {
                    if (childrenColliders[i] is SphereCollider)
                    {
                        SphereCollider sphereCollider = childrenColliders[i] as SphereCollider;
                        var _overlay_actors = Physics.OverlapSphere(gameObject.transform.position, sphereCollider.radius, layerMask);
                        for (int j = 0; j < _overlay_actors.Length; ++j)
                        {
                            Actor target = _overlay_actors[j].GetComponent<Actor>();
                            // The shooter itself and colliders without an Actor are skipped.
                            if (shooter != null && target != null && shooter.InstId != target.InstId)
                            {
                                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                                {
                                    // needtoDestroy is read only at the next Update, so after
                                    // maxHitCount is reached the rest of this scan still calls
                                    // OnHit.
                                    OnHit(_overlay_actors[j], target);
                                }
                                else
                                {
                                    FSSkillHitTarget fsTarget = new FSSkillHitTarget();
                                    // The instance id is narrowed to 16 bits for the message.
                                    fsTarget._hero_inst_id = (ushort)target.InstId;
                                    fsTarget._x = target.Position.x;
                                    fsTarget._z = target.Position.z;
                                    hitTargets.Add(fsTarget);
                                }
                            }
                        }
                    }
                    else if (childrenColliders[i] is CapsuleCollider)
                    {
                        // A capsule is scanned as a sphere of its radius, ignoring its height;
                        // online, invincible targets are left out in this branch.
                        CapsuleCollider capsuleCollider = childrenColliders[i] as CapsuleCollider;
                        var _overlay_actors = Physics.OverlapSphere(gameObject.transform.position, capsuleCollider.radius, layerMask);
                        for (int j = 0; j < _overlay_actors.Length; ++j)
                        {
                            Actor target = _overlay_actors[j].GetComponent<Actor>();
                            if (shooter != null && target != null && shooter.InstId != target.InstId)
                            {
                                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                                {
                                    OnHit(_overlay_actors[j], target);
                                }
                                else
                                {
                                    FSSkillHitTarget fsTarget = new FSSkillHitTarget();
                                    fsTarget._hero_inst_id = (ushort)target.InstId;
                                    fsTarget._x = target.Position.x;
                                    fsTarget._z = target.Position.z;
                                    if (!target.IsInvincible())
                                    {
                                        hitTargets.Add(fsTarget);
                                    }
                                }
                            }
                        }
                    }
                }

                // Each report sends the targets gathered in this interval. The Tag string must
                // parse as a byte of 1 or more; the server index is Tag minus 1.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    if (shooter.OnSkillHit != null)
                    {
                        shooter.OnSkillHit((uint)skillId, (byte)(byte.Parse(hitData.Tag) - 1), (byte)(byte.Parse(hitData.Tag) - 1), hitTargets);
                    }
                    else
                    {
                        CatDebugger.Log("OnSkillHit is null");
                    }
                }
                // This also runs in standalone play, where the list stays empty.
                hitTargets.Clear();
				
                lastHitTime = Time.time;
            }
        }
    }

    void OnEnable()
    {
        // This runs on first enable and on re-enable after OnDisable cleared started, so Start
        // resets the timer, hit count, rage flag and target list.
        if (!started)
        {
            Start();
        }
    }

    void OnDisable()
    {
        hitData = null;
        shooter = null;
        inited = false;
        // With enabled cleared, a reactivated object stays idle until a caller enables the
        // component again, which runs OnEnable.
        enabled = false;
        started = false;
        hitCount = 0;
    }

    /// <summary>
    /// Enemy uses the shooter's enemy mask, Allies its own layer (layer 9 gives 512), and All both.
    /// Any other type yields 0, which matches nothing.
    /// </summary>
    int GetEffectTargetLayerMask(HitEffectTargetType _effectTargetType)
    {
        int layerMask = 0;
        switch (_effectTargetType)
        {
            case HitEffectTargetType.Enemy:
                layerMask = shooter.EnemyLayerMask;
                break;
            case HitEffectTargetType.Allies:
                layerMask = 1 << shooter.gameObject.layer;
                break;
            case HitEffectTargetType.All:
                layerMask = (shooter.EnemyLayerMask |(1 << shooter.gameObject.layer));
                break;
        }
        return layerMask;
    }

    public void Init(int _skillId, HitData _data)
    {
        skillId = _skillId;
        hitData = _data;
        inited = true;
        if (hitData != null)
        {
            layerMask = GetEffectTargetLayerMask(hitData.effectTargetType);
            hit_Interval = hitData.ColliderHit_Interval;
            // A ColliderHit_Interval below 0.02, including 0, becomes 0.02.
            if (hit_Interval < min_Interval)
            {
                hit_Interval = min_Interval;
            }
        }
    }

    protected virtual void OnHit(Collider _colliHitOther, Actor _targetActor)
    {
        if (_targetActor == null || _colliHitOther == null)
            return;
        //依然检测一遍碰撞目标是否是怪物身上的盾
        UnderAttackDealwithBase atked_deal = _colliHitOther.GetComponent<UnderAttackDealwithBase>();
        if (atked_deal == null)
            return;

        hitCount++;
        // A maxHitCount of 0 means unlimited; with 3, the third hit sets needtoDestroy. Colliders
        // without an attack receiver are not counted.
        if (hitData.maxHitCount != 0 && hitCount >= hitData.maxHitCount)
        {
            needtoDestroy = true;
        }

        // 命中目标
        AttackInfo attInfo = AttackInfo.Spawn();
        attInfo.casterActorInfo = shooter.ActorData;
        attInfo.casterActor = shooter;
        attInfo.hitCasterPosition = shooter.Position;
        attInfo.hitCasterDirection = shooter.Direction;
        attInfo.hitData = hitData;

        Vector3 boxrealPos = _colliHitOther.ClosestPointOnBounds(transform.position);
        // Breakables are hit at the point of their bounds nearest this object, and actors at their
        // hitPos transform; other receiver types get no hitPos here.
        if (atked_deal is BreakableAttackedDeal)
        {
            attInfo.hitPos = boxrealPos;
        }
        else if (atked_deal is ActorAttackedDeal)
        {
            attInfo.hitPos = (atked_deal as ActorAttackedDeal).hitPos.position;
        }

        attInfo.hitDir = 0f;
        // Skill and phase rows are looked up only for non-zero ids.
        if (skillId != 0)
        {
            attInfo.skillInfo = RefSkill.GetRefData(skillId);
        }

        if (hitData.SkillPhaseId != 0)
        {
            attInfo.skillPhaseInfo = RefSkillPhase.GetRefData(hitData.SkillPhaseId);
        }
        attInfo.hitEffectGenerater = transform;

        // 攻击被攻击者
        atked_deal.PushAttacked(attInfo);

        // Rage is granted only on the first hit. AngerBounus is in ten-thousandths, so AddAnger 10
        // with a bonus of 5000 gives 15. PushAttacked has returned attInfo to its pool (cleared), so
        // the phase row is read from the hit's own data.
        if (addRage)
        {
            shooter.ActorData.AddRage((int)(RefSkillPhase.GetRefData(hitData.SkillPhaseId).AddAnger * (1f + shooter.ActorData.Properties.AngerBounus / 10000f)));
            addRage = false;
        }
    }
}
