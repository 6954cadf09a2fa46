/// <summary>
/// Values of a fight hero's _special_state (a uint on the wire, so these are uint constants).
/// 2 is the rage state (NetBattleMgr's FSChangeSpecialStateNotify handler).
/// </summary>
public static class EnumNetHeroChangeState
{
    /// <summary>
    /// The hero is in its main body.
    /// </summary>
    public const uint Noumenon = 3;
    /// <summary>
    /// The hero is in its spirit (assist) form.
    /// </summary>
    public const uint Spirit = 4;
}
