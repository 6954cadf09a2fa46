/*
 * A laser trap that locks onto one actor in range and draws its beam from the shot point to that
 * actor's hit position. A hit effect follows the same point. The locked actor takes a hit once per
 * interval. With nothing in range, both effects are hidden and the target is dropped, and when the
 * trap dies both effects are stopped.
 */
using UnityEngine;
public class DungeonTrapShootLazer : DungeonTrapBase
{
   private  Actor __shootTarget;
    public LineRenderer[] lineRenders;
    public Vector3 targetPosition;
    /// <summary>
    /// The last beam end point written, so line renderers and the hit effect are only moved when
    /// the target's hit position changes.
    /// </summary>
    private Vector3 prevTargetPosition;

    
    private Vector3 __shoot_offset;

    EffectCtrl __effect_laser;
    EffectCtrl __effect_hit;

    public DungeonTrapShootLazer(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir, EFighterType _fightType, Vector3 _scale = new Vector3())
        : base(_trap_refdata, _pos, _dir, _fightType, _scale)
    {
        //shoot;
        __shoot_point = actorCache.transform.Find("1000_ShotPoint_1");
        __effect_hit = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl("E_Race863@Guangxianta_Hit");
        __effect_laser = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl ( _trap_refdata.attackEffectName );
        lineRenders = __effect_laser.GetComponentsInChildren<LineRenderer>(true);
        // Only the start point is set here; each update changes just the end point, index 1.
        for (int idx = 0; idx < lineRenders.Length; idx++)
        {
            lineRenders[idx].SetPosition(0, __shoot_point.position);
        }
        __effect_laser.transform.position = __shoot_point.position;

    }

    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();
        CalculateTargets();
        if (__range_actor.Count == 0)
        {
            if (__effect_laser != null && __effect_laser.gameObject.activeSelf)
            {
                __effect_laser.gameObject.SetActive(false);
            }
            if (__effect_hit != null && __effect_hit.gameObject.activeSelf)
            {
                __effect_hit.gameObject.SetActive(false);
            }
            __shootTarget = null;
            return;
        }
        //find attack target;
        if (!__range_actor.Contains(__shootTarget))
        {
            __shootTarget = null;
        }
        if (__shootTarget == null)
        {
            __shootTarget = __range_actor[0];
        }
        if (__effect_laser != null && !__effect_laser.gameObject.activeSelf)
        {
            __effect_laser.gameObject.SetActive(true);
        }
        if (__effect_hit != null && ! __effect_hit.gameObject.activeSelf)
        {
            __effect_hit.gameObject.SetActive(true);
        }

        // Unity's Vector3 inequality compares approximately, so tiny movements do not rewrite the
        // beam.
        if (prevTargetPosition != __shootTarget.AttackedDeal.hitPos.position )
        {
            //update;
            for (int idx = 0; idx < lineRenders.Length; idx++)
            {
                lineRenders[idx].SetPosition(1, __shootTarget.AttackedDeal.hitPos.position);
            }
            if (__effect_hit != null)
            {
                __effect_hit.transform.position = __shootTarget.AttackedDeal.hitPos.position;
            }
            prevTargetPosition = __shootTarget.AttackedDeal.hitPos.position;
        }

        // Unlike the interval trap there is no wind-up delay: once the interval has passed since
        // the last hit, the locked target is hit in this same frame.
        if (Time.time - __began_time < __interval)
        {
            return;
        }
        HitTarget(__shootTarget);
        __began_time = Time.time;
       
    }

    /// <summary>
    /// Both the beam and hit effects are stopped through SFXPlay when the trap dies.
    /// </summary>
    protected override void OnDeadHandler()
    {
        Singleton<SFXPlay>.Instance.StopSfx(__effect_laser);
        Singleton<SFXPlay>.Instance.StopSfx(__effect_hit);
        
    }
}
