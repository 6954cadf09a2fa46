/// <summary>
/// Size of the blood effect a hit shows, as the hit data names it.
/// </summary>
public enum BloodEffectSize
{
}
