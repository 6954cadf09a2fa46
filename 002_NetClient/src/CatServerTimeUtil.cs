using System;

/// <summary>
/// The local clock the fight server's time is compared with.
/// </summary>
public class CatServerTimeUtil
{
    public static readonly CatServerTimeUtil instance = new CatServerTimeUtil();

    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Milliseconds since 1970-01-01 UTC.
    /// </summary>
    public long GetTime()
    {
        return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
    }
}
