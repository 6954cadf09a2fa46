/// <summary>
/// Constants shared with the platform SDK bridge.
/// </summary>
public static class CONST
{
    /// <summary>
    /// Separator of the fields of a message to or from the platform SDK: "5;_;_;&lt;path&gt;".
    /// </summary>
    public const string SPLIT_INFO = ";_;_;";
}
