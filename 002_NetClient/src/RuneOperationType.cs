/// <summary>
/// Rune screen modes 0 to 2; Look, being zero, is the default value.
/// </summary>
public enum RuneOperationType
{
    Look=0,
    Preview = 1,
    Operation =2,
}
