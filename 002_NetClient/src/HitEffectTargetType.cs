/// <summary>
/// Who a hit effect touches, relative to the caster.
/// </summary>
public enum HitEffectTargetType
{
	Enemy = 0,
	Allies = 1,
	All = 2,
}
