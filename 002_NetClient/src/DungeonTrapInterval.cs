/*
 * A trap that waits until at least one actor is in range and the interval since its last strike
 * has passed. It then plays its attack animation and effect, counts down a delay, and hits every
 * actor in range at that moment. It returns to waiting, with the interval timer restarted from the
 * hit.
 */
using UnityEngine;
public class DungeonTrapInterval : DungeonTrapBase
{
    public DungeonTrapInterval(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir, EFighterType _fightType, Vector3 _scale = new Vector3())
        : base(_trap_refdata, _pos, _dir, _fightType, _scale)
    {
        __attack_phase = 0;
    }

    protected override void ProcessUpdate()
    {
        CalculateTargets();
        // Phase 0 waits for targets and the interval, and phase 1 counts down the wind-up delay
        // before damage lands.
        switch (__attack_phase)
        {
            case 0:
                if (__range_actor.Count == 0)
                {
                    return;
                }
                if (Time.time - __began_time < __interval)
                {
                    return;
                }
                // With EffectiveDelay 0.5, hits land about half a second after the Attack
                // animation starts.
                __delay_time = __hit_data.EffectiveDelay;
                __attack_phase = 1;
                if (actorCache.Animator != null)
                {                    
                    actorCache.Animator.Play("Attack");
                }
                if (! string.IsNullOrEmpty(__refdata.attackEffectName))
                {
                    Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, __refdata.attackEffectName, 1f, true, false);
                }
                break;
            case 1:
                __delay_time -= Time.deltaTime;
                if (__delay_time <= 0)
                {
                    // CalculateTargets refreshes the list every frame, so damage goes to actors in
                    // range when the delay runs out, not those present at wind-up.
                    for (int idx = 0; idx < __range_actor.Count; idx++)
                    {
                        HitTarget(__range_actor[idx]);
                    }
                    // The next interval counts from the hit, not from the start of the wind-up.
                    __began_time = Time.time;
                    __attack_phase = 0;
                }
                break;

        }
        
    }

  
}
