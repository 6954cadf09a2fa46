/// <summary>
/// The glyph table's ifPer column: Val (0) is a plain value; any other value is a percentage.
/// </summary>
public enum IfPer
{
    Val = 0,
}
