/// <summary>
/// How a window appears and leaves (UIWindowInfo.windowAnimaType): at once, moving between its
/// original and display position, scaling, fading, scaling and fading, or by its own Animator
/// ("Open"/"Close" states).
/// </summary>
public enum WindowAnimaType
{
    None,
    Position,
    Scale,
    Alpha,
    ScaleAndAlpha,
    Custom,
}
