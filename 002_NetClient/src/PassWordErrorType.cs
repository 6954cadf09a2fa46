/// <summary>
/// Password error kinds, implicitly numbered 0 to 3 in declaration order.
/// </summary>
public enum PassWordErrorType
{
    Empty,
    OverSize,
    Illegal,
    Inconformity,
}
