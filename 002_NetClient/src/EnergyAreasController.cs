/*
 * Runs a timed buff area as a state machine that Update advances after Initialize. Phases 0 to 2
 * play the flare, attack and hit effects in turn, each later one waiting its configured seconds.
 * Phase 3 then, every frame for Duration seconds, finds actors on the player layer inside the
 * radius and gives each live one every buff in BuffList. Once Duration passes it sets isCastOver,
 * stops the hit effect, destroys the circle and clears the skill manager's isCasting flag; phase 4
 * has no case, so further Updates do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PF;

public class EnergyAreasController
{
    private const float __min_radius = 8.0f;
    private int __phase;
    private float __time_escape;
    private Vector3 __attack_pos;
    public bool isCastOver;
    private RefUGCGlobalSkill __ref_data;
    private GameObject __last_effect;
    private GameObject __skill_circle;
    /// <summary>
    /// InstIds of actors already buffed in this cast; the overlap runs every frame, so this keeps
    /// each actor from getting the buffs more than once, and Initialize clears it so a reused
    /// controller starts empty.
    /// </summary>
    List<int> __already_effect_list = new List<int>();

    public EnergyAreasController()
    {
        
    }

    public void Initialize(Vector3 _cast_pos, RefUGCGlobalSkill _refData)
    {
        __attack_pos = _cast_pos;
        __ref_data = _refData;
        __phase = 0;
        isCastOver = false;
        __already_effect_list.Clear();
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
                    __last_effect = Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.HitEffectName, 1);
                    __phase = 3;
                    __time_escape = Time.time;
                }
                break;
            case 3:
                // The sphere test is in 3D, so height counts here.
                Collider[] target = Physics.OverlapSphere(__attack_pos, __ref_data.Radius, Layer.PlayerLayerMask);
                for (int i = 0; i < target.Length; ++i)
                {
                    Actor actor = target[i].gameObject.GetComponent<Actor>();
                    if (actor == null)
                    {
                        continue;
                    }
                    // Actors without ActorData or already dead are skipped and not recorded.
                    if (actor.ActorData == null || actor.ActorData.IsDead() == true)
                    {
                        continue;
                    }
                    if(__already_effect_list.Contains(actor.InstId))
                    {
                        continue;
                    }
                    for(int j=0; j<__ref_data.BuffList.Count; ++j)
                    {
                        actor.ActorData.BuffMgr.AddBuff(__ref_data.BuffList[j], -1, null);
                        
                    }
                    __already_effect_list.Add(actor.InstId);
                }
                // Duration counts from the moment the hit effect started, and the check comes
                // after the scan, so the last frame still applies buffs.
                if (Time.time - __time_escape > __ref_data.Duration)
                {
                    isCastOver = true;
                    __phase = 4;
                    Singleton<SFXPlay>.Instance.StopSfx(__last_effect);
                    UnityEngine.Object.Destroy(__skill_circle);
                    Singleton<UGCGlobalSkillMgr>.Instance.isCasting = false;
                }
                break;
        }
    }
}
