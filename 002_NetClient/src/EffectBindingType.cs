/// <summary>
/// Where a dot effect is bound (self or target), read by name from RefDotType.
/// </summary>
public enum EffectBindingType
{
	None = 0,
}
