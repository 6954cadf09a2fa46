using System.Collections.Generic;

/// <summary>
/// One contact in the private chat list. A value type: the contact list hands out an empty entry
/// (PlayerId 0) past either end, and the rows hide themselves for it.
/// </summary>
public struct ChatFriendData
{
    public int PlayerId;

    public string PlayName;

    // 头像(角色id)
    public int PlayIcon;

    public bool IsOnline;

    /// <summary>
    /// Earlier private messages with this contact; null for entries built from the contact list.
    /// </summary>
    public List<ChatData> FriendChat;

    /// <summary>
    /// The sender of a chat line, to open a private chat with.
    /// </summary>
    public ChatFriendData(ChatData _data)
    {
        PlayerId = _data.PlayerID;
        PlayName = _data.PlayerName;
        PlayIcon = _data.ChatIcon;
        IsOnline = false;
        FriendChat = new List<ChatData>();
    }

    /// <summary>
    /// A friend from the friend list; a last logout time of 0 means online.
    /// </summary>
    public ChatFriendData(Friend _friend)
    {
        PlayerId = _friend.PlayerId;
        PlayName = _friend.Name;
        PlayIcon = _friend.Icon;
        IsOnline = _friend.LastOnlineTime == 0;
        FriendChat = new List<ChatData>();
    }
}
