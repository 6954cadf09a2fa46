/*
 * Runs a timed area skill as a small state machine that the owner advances by calling Update each
 * frame after Initialize. Phase 0 plays the flare effect, spawns the circle actor and starts a
 * warning effect scaled to the radius. Phase 1 waits WaitForFlareTime seconds and plays the attack
 * effect. Phase 2 waits WaitForAttack seconds, clears both visuals, puts the defending side's live
 * turrets in range under control and stuns the actors that GetRangeActorInfo returns. Completion
 * is reported through isCastOver and by clearing the global skill manager's isCasting flag; phase
 * 3 has no case, so later Update calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PF;

public class ElectromagneticAreasController
{

    /// <summary>
    /// Radius at which the warning effect plays at scale 1; Initialize divides the skill radius by
    /// it.
    /// </summary>
    private const float __min_radius = 8.0f;
    private const string __skill_scale_effect_name = "E_UGC_Lyj_1";
    private int __phase;
    private float __time_escape;
    private Vector3 __attack_pos;
    public bool isCastOver;
    private RefUGCGlobalSkill __ref_data;
    private GameObject __warnning_effect;
    private float __scale;
    private GameObject __skill_circle;

    public ElectromagneticAreasController()
    {

    }

    public void Initialize(Vector3 _cast_pos, RefUGCGlobalSkill _refData)
    {
        __attack_pos = _cast_pos;
        __ref_data = _refData;
        __phase = 0;
        isCastOver = false;
        // Example: a Radius of 12 gives a scale of 1.5.
        __scale = _refData.Radius / __min_radius;
    }

    public void Update()
    {
        switch (__phase)
        {
            case 0:
                {
                    Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.FlareEffect, 1);
                    __skill_circle = UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(9000, false));
                    __skill_circle.SetActive(true);

                    __warnning_effect = Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __skill_scale_effect_name, __scale);
                    // Each wait is measured from the Time.time stored when the previous phase
                    // ended, and only one phase advances per call, so a slow frame delays a step
                    // but never skips one.
                    __time_escape = Time.time;
                    __phase = 1;
                }
                break;
            case 1:
                if (Time.time - __time_escape > __ref_data.WaitForFlareTime)
                {
                    Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.AttackEffect, 1);
                    __time_escape = Time.time;
                    __phase = 2;
                }
                break;
            case 2:
                if (Time.time - __time_escape > __ref_data.WaitForAttack)
                {
                    Singleton<SFXPlay>.Instance.StopSfx(__warnning_effect);
                    UnityEngine.Object.Destroy(__skill_circle);
                    float dis = 0.0f;

                    NewUGCDungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
                    NewUGCBattleManager battleMgr = stage.BattleMgr as NewUGCBattleManager;
                    float rad;
                    List<NewUGCBuilding> turrets;
                    // Turrets come from the barrack returned by Peek when the defending HQ has any
                    // barracks, otherwise from the HQ itself, so only one group of turrets is
                    // tested.
                    if (battleMgr.defendHq.Barracks.Count > 0)
                    {
                        turrets = (battleMgr.defendHq.Barracks.Peek() as NewUGCBarrack).Turrents;
                    }
                    else
                    {
                        turrets = battleMgr.defendHq.Turrents;
                    }
                    for (int i = 0; i < turrets.Count; ++i)
                    {
                        if (turrets[i].IsDead())
                        {
                            continue;
                        }
                        // Distance is compared squared on the XZ plane, ignoring height, against
                        // skill radius plus turret radius: with Radius 8 and turret radius 2 the
                        // limit is 100, so a turret exactly 10 units away is still hit.
                        rad = __ref_data.Radius + turrets[i].Radius;
                        rad *= rad;
                        dis = UnityEngine.Vector2.SqrMagnitude(new Vector2(turrets[i].Position.x, turrets[i].Position.z) - new Vector2(__attack_pos.x, __attack_pos.z));
                        if (dis <= rad)
                        {
                            turrets[i].AddUnderController(__ref_data);
                        }
                    }

                    List<ActorInfo> aliveBarracks = battleMgr.GetRangeActorInfo(2, __attack_pos, __ref_data.Radius);
                    for (int i = aliveBarracks.Count - 1; i >= 0; --i)
                    {
                        // EffectTime is multiplied by 1000 before being passed, so 1.5 becomes
                        // 1500.
                        aliveBarracks[i].Actor.UnderControlMgr.AddUnderControl(UnderControl.Stun, __ref_data.EffectTime * 1000.0f, null, 304);
                    }
                    isCastOver = true;
                    __phase = 3;
                    Singleton<UGCGlobalSkillMgr>.Instance.isCasting = false;
                }
                break;
        }
    }
}
