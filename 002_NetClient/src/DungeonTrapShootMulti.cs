using UnityEngine;

/// <summary>
/// Trap of a dungeon that hits several enemies in range at once, once per interval, up to the hit
/// data's maxHitTargetNum (all of them when that is 0).
/// </summary>
public class DungeonTrapShootMulti : DungeonTrapBase
{
    public DungeonTrapShootMulti(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir, EFighterType _fightType, Vector3 _scale = new Vector3())
        : base(_trap_refdata, _pos, _dir, _fightType, _scale)
    {
    }

    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();
        CalculateTargets();
        if (__range_actor.Count == 0)
        {
            return;
        }
        if (Time.time - __began_time < __interval)
        {
            return;
        }

        int count = __range_actor.Count;
        if (__hit_data.maxHitTargetNum > 0 && __hit_data.maxHitTargetNum < count)
        {
            count = __hit_data.maxHitTargetNum;
        }
        for (int i = 0; i < count; i++)
        {
            HitTarget(__range_actor[i]);
        }
        __began_time = Time.time;
    }
}
