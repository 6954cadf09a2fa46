/// <summary>
/// Short log calls with a format string, written through CatDebugger (and so under its switches).
/// </summary>
public static class Logger
{
    public static void Warning(string _format, params object[] _args)
    {
        CatDebugger.LogWarning(string.Format(_format, _args));
    }
}
