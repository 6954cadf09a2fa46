/*
 * Drives a turret trap on each update. It refreshes the enemies in range, picks the nearest, turns
 * the turret bone towards it on the horizontal plane, and hits it once the interval since the last
 * hit has passed. The rotation bone is taken once, in the constructor, and only when the cached
 * actor is a Turret; otherwise the trap still targets and hits without turning.
 */
using UnityEngine;

/// <summary>
/// Turret trap of a dungeon: each update it turns towards the nearest enemy in range and hits it
/// once per interval.
/// </summary>
public class DungeonTrapShootNormal : DungeonTrapBase
{
    private Transform __turrent_bone;

    public DungeonTrapShootNormal(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir, EFighterType _fightType, Vector3 _scale = new Vector3())
        : base(_trap_refdata, _pos, _dir, _fightType, _scale)
    {
        if (actorCache is Turret)
        {
            __turrent_bone = (actorCache as Turret).rotationBone;
        }
    }

    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();
        CalculateTargets();
        if (__range_actor.Count == 0)
        {
            return;
        }

        Actor nearest = __range_actor[0];
        // Starting at float.MaxValue lets the first actor always win the comparison. On a tie the
        // earlier actor is kept, since only a strictly smaller distance replaces it.
        float nearestSqr = float.MaxValue;
        for (int i = 0; i < __range_actor.Count; i++)
        {
            // Squared distances order the actors the same way as real distances, without a square
            // root.
            float sqr = Vector3.SqrMagnitude(__range_actor[i].Position - actorCache.Position);
            if (sqr < nearestSqr)
            {
                nearestSqr = sqr;
                nearest = __range_actor[i];
            }
        }
        actorCache.TargetActor = nearest;

        if (__turrent_bone != null)
        {
            Vector3 direction = nearest.Position - actorCache.Position;
            // Zeroing y keeps the turret level. A target straight above or below gives a zero
            // vector, which has no direction and is skipped.
            direction.y = 0;
            if (direction != Vector3.zero)
            {
                __turrent_bone.forward = direction.normalized;
            }
        }

        // Targeting and aiming run every update, and only the hit waits. For example, with an
        // interval of 1.5 and the last hit at 10.0, an update at 11.2 returns here, while one at
        // 11.5 hits and restarts the clock.
        if (Time.time - __began_time < __interval)
        {
            return;
        }
        HitTarget(nearest);
        __began_time = Time.time;
    }
}
