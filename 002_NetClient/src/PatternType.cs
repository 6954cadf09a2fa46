/// <summary>
/// Two patterns, implicitly 0 and 1; Pattern1 is the default value.
/// </summary>
public enum PatternType
{
    Pattern1,
    Pattern2,
}
