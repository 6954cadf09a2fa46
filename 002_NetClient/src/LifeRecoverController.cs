/*
 * Runs one healing cast as a phase machine advanced once per frame. The flare, attack and hit
 * effects follow each other after WaitForFlareTime and WaitForAttack. Phase 3 then runs once: it
 * heals every living actor in the player layer within Radius, stops the hit effect, removes the
 * circle and marks the cast over.
 */
using UnityEngine;
using System.Collections.Generic;

public class LifeRecoverController  {
	int __phase;
	float __time_escape;
	Vector3 __attack_pos;
	public bool isCastOver;
	RefUGCGlobalSkill __ref_data;
	GameObject __last_effect;
	GameObject __skill_circle;
	/// <summary>
	/// Instance ids already healed in this cast, so an actor with several colliders in the sphere
	/// is healed only once.
	/// </summary>
	List<int> __already_effect_list = new List<int>();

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
		switch(__phase)
		{
		case 0:
			Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.FlareEffect, 1f);
			__skill_circle = UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(9000, false));
			__skill_circle.SetActive(true);
			__time_escape = Time.time;
			__phase = 1;
			break;
		case 1:
			if(Time.time - __time_escape > __ref_data.WaitForFlareTime)
			{
				Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.AttackEffect, 1f);
				__time_escape = Time.time;
				__phase = 2;
			}
			break;
		case 2:
			if(Time.time - __time_escape > __ref_data.WaitForAttack)
			{
				__last_effect = Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.HitEffectName, 1f);
				__phase = 3;
				__time_escape = Time.time;
			}
			break;
		case 3:
			// Uses the skill's Damage value as the heal amount.
			Collider[] allCollider =Physics.OverlapSphere(__attack_pos,__ref_data.Radius,Layer.PlayerLayerMask);
			foreach(Collider col in allCollider)
			{
				Actor actor =  col.gameObject.GetComponent<Actor> ();

				if(actor == null)
				{
					continue;
				}

				if(actor.ActorData == null || actor.ActorData.IsDead())
				{
					continue;
				}

				if(__already_effect_list.Contains(actor.InstId)){
					continue;
				}
					actor.ActorData.HealBySelf (__ref_data.Damage);
					__already_effect_list.Add (actor.InstId);
			}

			isCastOver = true;
			__phase = 4;
			Singleton<SFXPlay>.Instance.StopSfx(__last_effect);
			// Guarded with a null check and then cleared.
			if(__skill_circle != null)
			{
				UnityEngine.Object.Destroy(__skill_circle);
				__skill_circle = null;
			}
			Singleton<UGCGlobalSkillMgr>.Instance.isCasting = false;
			break;
		}
	}
}
