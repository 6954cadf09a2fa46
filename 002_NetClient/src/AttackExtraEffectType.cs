/// <summary>
/// Extra effect of a skill phase; 0 means none.
/// </summary>
public enum AttackExtraEffectType
{
	reduceCdWhenKill = 1,
	reduceAnger = 2,
	reduceAngerTauntBySelf = 3,
	oddsControl = 4,
	limitControl = 5,
	incShieldHurt = 6,
	hurtByDis = 7,
	addHurtWhenHpHigherThenTarget = 8,
	addHurtWhenHpLowerThenTarget = 9,
	addControlDurationWhenHpLowerThenTarget = 10,
	addControlDurationByDotLayer = 11,
}
