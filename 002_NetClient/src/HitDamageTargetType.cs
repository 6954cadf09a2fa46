/// <summary>
/// Who a hit's damage touches, relative to the caster. Only HitData's obsolete damageTargetType
/// field still carries it (effectTargetType replaced it), so assets that serialized it keep loading;
/// Enemy is 0 like HitEffectTargetType.Enemy.
/// </summary>
public enum HitDamageTargetType
{
	Enemy = 0,
}
