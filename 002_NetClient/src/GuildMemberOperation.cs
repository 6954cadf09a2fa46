/// <summary>
/// What the local player may do to another member in the member list; GuildBaseInfoBiz builds the
/// list from both jobs and the member window shows one button per entry.
/// </summary>
public enum GuildMemberOperation
{
    /// <summary> 加好友 </summary>
    AddFriend,

    /// <summary> 踢出军团 </summary>
    KickOut,

    /// <summary> 禅让会长 </summary>
    Demise,

    /// <summary> 任命副会长 </summary>
    AppointVicePresident,

    /// <summary> 任命精英 </summary>
    AppointElite,

    /// <summary> 任命为普通成员 </summary>
    AppointNormal
}
