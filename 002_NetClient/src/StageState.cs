/// <summary>
/// How a challenge building shows on the world-map chapter: locked, just unlocked, or passed.
/// </summary>
public enum StageState
{
    Lock = 0,
    Unlock = 1,
    Pass = 2,
}
