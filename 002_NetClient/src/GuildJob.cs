/// <summary>
/// A member's rank in the guild. The server sends it as a byte (GuildMemberInfo._job) and takes it
/// back the same way (GuildChangeJob._job). A smaller value is a higher rank: the permission
/// checks compare jobs with &lt; and &lt;=. 0 is no job, so a member record that was never filled
/// is not taken for the President.
/// </summary>
public enum GuildJob
{
    /// <summary> 会长 </summary>
    President = 1,

    /// <summary> 副会长 </summary>
    VicePresident = 2,

    /// <summary> 精英 </summary>
    Elite = 3,

    /// <summary> 普通成员 </summary>
    Normal = 4
}
