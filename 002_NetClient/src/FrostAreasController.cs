/*
 * Runs one frost skill cast as a small phase machine, advanced by one Update call per frame. Phase
 * 0 plays the flare effect, spawns the skill circle and a warning effect sized from the skill
 * radius. Phase 1 waits WaitForFlareTime and then plays the attack effect. Phase 2 waits
 * WaitForAttack, removes the visuals and applies the skill to traps and in-range actors. It then
 * sets isCastOver and clears the manager's isCasting so another cast can be accepted.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrostAreasController  {

	public bool isCastOver;

	/// <summary>
	/// Buffer for the four trap corners, overwritten on every distance call so the corners need no
	/// new array.
	/// </summary>
	Vector2[] tempPoint = new Vector2[4];

	/// <summary>
	/// Holds 0, 1 or 2 while casting; 3 has no case, so Update does nothing once the cast is
	/// finished.
	/// </summary>
	int __phase;
	RefUGCGlobalSkill __ref_data;
	float __time_escape;
	Vector3 __attack_pos;
	GameObject __warnning_effect;
	float __scale;
	GameObject __skill_circle;

	public void Initialize(Vector3 _cast_pos, RefUGCGlobalSkill _ref_data)
	{
		__attack_pos = _cast_pos;
		__ref_data = _ref_data;
		__phase = 0;
		isCastOver = false;
		// Scales the warning effect against a radius of 8: a radius of 8 gives scale 1, and a
		// radius of 4 gives 0.5.
		__scale = __ref_data.Radius / 8f;
	}

	public void Update()
	{
		switch(__phase)
		{
		case 0:
			Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, __ref_data.FlareEffect, 1f);
			__skill_circle = UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(9000, false));
			__skill_circle.SetActive(true);
			__warnning_effect = Singleton<SFXPlay>.Instance.PlayInPos(__attack_pos, "E_UGC_Byj_1", __scale);
			// Starts the timer that phase 1 compares against Time.time, in seconds.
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
				Singleton<SFXPlay>.Instance.StopSfx(__warnning_effect);
				UnityEngine.Object.Destroy(__skill_circle);
				NewUGCDungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
				NewUGCBattleManager manager = stage.BattleMgr as NewUGCBattleManager;

				float distance = 0;
				List<NewUGCBuilding> traps;
				// Traps are taken from the barrack returned by Peek when any barrack remains,
				// otherwise from the HQ itself.
				if(manager.defendHq.Barracks.Count>0)
				{
					traps = (manager.defendHq.Barracks.Peek() as NewUGCBarrack).Traps; 
				}else
				{
					traps = manager.defendHq.Traps;
				}

				for (int i = 0; i < traps.Count; i++) {
					distance = CalculatePointToTrapDistance (traps [i], __attack_pos);
					// A trap counts as hit when its nearest corner lies within Radius.
					if (distance <= __ref_data.Radius) {
						traps [i].AddUnderController (__ref_data);
					}
				}
				List<ActorInfo> _target_list = manager.GetRangeActorInfo (2, __attack_pos, __ref_data.Radius);
				for (int i = _target_list.Count - 1; i >= 0; --i) {
					// EffectTime is multiplied by 1000 before it is passed on, so an EffectTime of
					// 3 passes 3000.
					_target_list [i].Actor.UnderControlMgr.AddUnderControl (UnderControl.Frozen, __ref_data.EffectTime * 1000, null, 0);
				}

				isCastOver = true;
				__phase = 3;
				Singleton<UGCGlobalSkillMgr>.Instance.isCasting = false;
			}
			break;
		}
	}

	/// <summary>
	/// Builds the four corners of the trap footprint on the XZ plane and returns the distance from
	/// _point to the nearest one. For unit_x 2, unit_z 1 at position (10, y, 5), x spans 8 to 16
	/// and z spans 3 to 7. The result is a distance to a corner, not to an edge, so a point inside
	/// the footprint still gets a positive value.
	/// </summary>
	float CalculatePointToTrapDistance(NewUGCBuilding _trap, Vector3 _point)
	{
		RefUGCTrap refTrap = RefUGCTrap.GetRefData (_trap.BuildingId);
		if (refTrap.unit_x == 2) {
			tempPoint [0] = new Vector2 (_trap.Position.x - refTrap.unit_x * 1, _trap.Position.z + refTrap.unit_z * 2);
			tempPoint [1] = new Vector2 (_trap.Position.x + refTrap.unit_x * 3, _trap.Position.z + refTrap.unit_z * 2);
			tempPoint [2] = new Vector2 (_trap.Position.x + refTrap.unit_x * 3, _trap.Position.z - refTrap.unit_z * 2);
			tempPoint [3] = new Vector2 (_trap.Position.x - refTrap.unit_x * 1, _trap.Position.z - refTrap.unit_z * 2);
		} else if(refTrap.unit_z == 2)
		{
			tempPoint [0] = new Vector2 (_trap.Position.x - refTrap.unit_x * 2, _trap.Position.z + refTrap.unit_z * 3);
			tempPoint [1] = new Vector2 (_trap.Position.x + refTrap.unit_x * 2, _trap.Position.z + refTrap.unit_z * 3);
			tempPoint [2] = new Vector2 (_trap.Position.x + refTrap.unit_x * 2, _trap.Position.z - refTrap.unit_z * 1);
			tempPoint [3] = new Vector2 (_trap.Position.x - refTrap.unit_x * 2, _trap.Position.z - refTrap.unit_z * 1);
		}else
		{
			tempPoint [0] = new Vector2 (_trap.Position.x - refTrap.unit_x * 2, _trap.Position.z + refTrap.unit_z * 2);
			tempPoint [1] = new Vector2 (_trap.Position.x + refTrap.unit_x * 2, _trap.Position.z + refTrap.unit_z * 2);
			tempPoint [2] = new Vector2 (_trap.Position.x + refTrap.unit_x * 2, _trap.Position.z - refTrap.unit_z * 2);
			tempPoint [3] = new Vector2 (_trap.Position.x - refTrap.unit_x * 2, _trap.Position.z - refTrap.unit_z * 2);
		}

		float distance = Vector2.Distance(tempPoint[0],new Vector2(_point.x, _point.z));
		for (int i = 1; i < tempPoint.Length; i++) {
			float pointDistance = Vector2.Distance(tempPoint[i],new Vector2(_point.x, _point.z));
			if (distance > pointDistance) {
				distance = pointDistance;
			}
		}
		return distance;
	}


}
