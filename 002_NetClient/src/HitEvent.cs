/*
 * Unity ScriptableObject asset holding per-skill hit settings: a skill id, three flags, hit
 * entries, jumps and integer ids.
 */
using System.Collections.Generic;
using UnityEngine;
public class HitEvent : ScriptableObject
{
	public int SkillId;

	public bool IgnoreUnitCollisions;

	public bool IsJump;

	public bool IsIgnoreWindWall;

	/// <summary>
	/// Initialized empty, not null, so code can add entries right away.
	/// </summary>
	public List<HitData> HitDataList = new List<HitData>();

	public JumpsEditor Jumps = new JumpsEditor();

	public List<int> AllHitEventList = new List<int>();

	public HitEvent()
	{
	}
}
