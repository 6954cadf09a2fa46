/*
 * Runs one particle cannon cast as a phase machine driven by per-frame Update calls. Phase 0 plays
 * the flare and spawns the skill circle. Once WaitForFlareTime has passed, phase 1 picks targets:
 * the peeked barrack and its turrets, or the HQ and its turrets when no barrack remains. It keeps
 * those within AttackRadius and plays a marker effect on each. Once WaitForAttack has passed,
 * phase 2 stops the markers, removes the circle, hurts every picked target by Damage and marks the
 * cast over.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleCannonController  {

	public bool isCastOver;
	RefUGCGlobalSkill __ref_data;
	/// <summary>
	/// Marker effect handles started in phase 1, kept so phase 2 can stop each one.
	/// </summary>
	List<GameObject> __warnning_effect = new List<GameObject>();
	Vector3 __attack_pos;
	int __phase;
	float __time_escape;
	/// <summary>
	/// Targets chosen in phase 1 and hurt in phase 2.
	/// </summary>
	List<NewUGCBuilding> __attack_building = new List<NewUGCBuilding> ();
	GameObject __skill_circle;

	public void Initialize(Vector3 _cast_pos, RefUGCGlobalSkill _refData)
	{
		__attack_pos = _cast_pos;
		__ref_data = _refData;
		__phase = 0;
		__attack_building.Clear ();
		__warnning_effect.Clear ();
		isCastOver = false;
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
				// Cleared again so only this selection is hurt.
				__attack_building.Clear ();
				NewUGCDungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
				NewUGCBattleManager manager = stage.BattleMgr as NewUGCBattleManager;

				float distance ;

				GameObject clone_sound;
				if(manager.defendHq.Barracks.Count>0){
					NewUGCBarrack building = manager.defendHq.Barracks.Peek() as NewUGCBarrack;
					// The comparison uses squared distances. With AttackRadius 5 the threshold is
					// 25: a target 4 away (16) is hit, and one exactly 5 away (25) is not.
					distance = Vector3.SqrMagnitude(building.Position - __attack_pos);
					if(distance < __ref_data.AttackRadius * __ref_data.AttackRadius)
					{
						CatDebugger.Log("找到了粒子炮攻击的目标 : " + building.ActorCache.name);
						__attack_building.Add(building);

						clone_sound = Singleton<SFXPlay>.Instance.PlayInPos(building.Position,__ref_data.AttackEffect, 1f);
						__warnning_effect.Add(clone_sound);
					}

					// Turrets are tested on their own, whether or not the barrack itself was in
					// range.
					for (int i = 0; i < building.Turrents.Count; i++) {
						distance = Vector3.SqrMagnitude(building.Turrents[i].Position - __attack_pos);
						if(distance < __ref_data.AttackRadius * __ref_data.AttackRadius)
						{
							__attack_building.Add(building.Turrents[i]);

							CatDebugger.Log("找到了粒子炮攻击的目标 : " + building.Turrents[i].ActorCache.name);
							clone_sound = Singleton<SFXPlay>.Instance.PlayInPos(building.Turrents[i].Position,__ref_data.AttackEffect, 1f);
							__warnning_effect.Add(clone_sound);
						}
					}

				}else{
					// With no barrack left, the HQ and its turrets are the candidate targets.
					distance = Vector3.SqrMagnitude(manager.defendHq.Position - __attack_pos);
					if(distance < __ref_data.AttackRadius * __ref_data.AttackRadius)
					{
						__attack_building.Add(manager.defendHq);

						CatDebugger.Log("找到了粒子炮攻击的目标 : " + manager.defendHq.ActorCache.name);
						clone_sound = Singleton<SFXPlay>.Instance.PlayInPos(manager.defendHq.Position,__ref_data.AttackEffect, 1f);
						__warnning_effect.Add(clone_sound);
					}

					for (int i = 0; i < manager.defendHq.Turrents.Count; i++) {
						distance = Vector3.SqrMagnitude(manager.defendHq.Turrents[i].Position - __attack_pos);
						if(distance < __ref_data.AttackRadius * __ref_data.AttackRadius)
						{
							__attack_building.Add(manager.defendHq.Turrents[i]);

							CatDebugger.Log("找到了粒子炮攻击的目标 : " + manager.defendHq.Turrents[i].ActorCache.name);
							clone_sound = Singleton<SFXPlay>.Instance.PlayInPos(manager.defendHq.Turrents[i].Position,__ref_data.AttackEffect, 1f);
							__warnning_effect.Add(clone_sound);
						}
					}
				}

				__time_escape = Time.time;
				__phase = 2;
			}
			break;
		case 2:
			if(Time.time - __time_escape > __ref_data.WaitForAttack)
			{
				CatDebugger.Log ("一共找到了" + __attack_building.Count + "个攻击对象");

				for (int i = 0 ; i< __warnning_effect.Count ; i++) {
					Singleton<SFXPlay>.Instance.StopSfx (__warnning_effect[i]);
				}
				UnityEngine.Object.Destroy(__skill_circle);
				// Each target gets the hit effect at its position and then takes Damage.
				for (int i = 0 ; i< __attack_building.Count ; i++) {
					Singleton<SFXPlay>.Instance.PlayInPos (__attack_building[i].Position,__ref_data.HitEffectName, 1f);
					__attack_building [i].Hurt (__ref_data.Damage);
				}

				isCastOver = true;
				__phase = 3;
				Singleton<UGCGlobalSkillMgr>.Instance.isCasting = false;
			}
			break;
		}
	}



}
