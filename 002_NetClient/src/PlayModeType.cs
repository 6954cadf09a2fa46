/// <summary>
/// Play modes; asyncArena is pinned to 0, the rest count up to 5.
/// </summary>
public enum PlayModeType
{
    asyncArena = 0,
    boss,
    trial,
    rob,
    tower,
    duelist,
}
