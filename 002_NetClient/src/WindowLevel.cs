/// <summary>
/// Fixed sorting orders for UI effects that must not follow their window's layer (SFXPlay's
/// PlayUIEffect takes one in place of 2500 + 1000 * window type). EffectTop is the highest order a
/// renderer can have, so such an effect draws over every window.
/// </summary>
public static class WindowLevel
{
    public const int EffectTop = short.MaxValue;
}
