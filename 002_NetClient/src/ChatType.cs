/// <summary>
/// The chat channel a message belongs to. The chat window starts on the world channel (the model's
/// channel before any is chosen).
/// </summary>
public enum ChatType
{
    /// <summary> 世界频道 </summary>
    WorldChat,

    /// <summary> 私聊 </summary>
    PrivateChat,

    /// <summary> 军团频道 </summary>
    GuildChat,

    /// <summary> 房间频道(Boss挑战房间) </summary>
    RoomChat,

    /// <summary> 组队频道(Boss邀请) </summary>
    TeamChat,

    /// <summary> 系统消息(跑马灯) </summary>
    SysChat,

    /// <summary>
    /// 军团系统消息
    /// Shown before the other system messages.
    /// </summary>
    GuildSysChat
}
