/*
 * Names two team skill kinds, TeamSkill and FinalSkill, as enum values.
 */
using UnityEngine;

public enum TeamSkillType
{
	TeamSkill,
	FinalSkill
}
