using System;
using NetClient;

/// <summary>
/// One chat line of any channel: who sent it, to whom (private chat), the text and what it
/// carries besides (voice, boss invitation, guild gift). Lines from the server are built from the
/// channel's record; lines the player writes from the text and the channel, with the player as
/// sender. The text of a server record goes through StringUtil.ChatGuildDecode, which takes out
/// what the text encodes (voice message, gift notice) into this line.
/// </summary>
public class ChatData
{
    public ChatType chatType;

    public ChatSpecialType specialType = ChatSpecialType.Normal;

    // 发送者id
    public int PlayerID;

    // 发送者名称
    public string PlayerName;

    // 发送者头像(角色id)
    public int ChatIcon;

    // 发送者等级
    public int PlayerLevel;

    /// <summary>
    /// Receiver of a private message; 0 on the other channels.
    /// </summary>
    public int ReceiveID;

    public string ChatContent;

    public DateTime SendTime;

    /// <summary>
    /// True when the local player sent the line; it is drawn on the right.
    /// </summary>
    public bool IsSelf;

    /// <summary>
    /// The boss of a world boss invitation (specialType BossGodx).
    /// </summary>
    public BossInfo bossInfo = new BossInfo();

    /// <summary>
    /// The recording of a voice message (specialType Voice); empty otherwise.
    /// </summary>
    public VoiceInfo voiceInfo = new VoiceInfo();

    /// <summary>
    /// The GM message type of a system line from GmScrollerMessageNotify (1: marquee only).
    /// </summary>
    public int sysType;

    public ChatData()
    {
    }

    /// <summary>
    /// A line the local player writes on a channel.
    /// </summary>
    public ChatData(string _content, ChatType _type)
    {
        chatType = _type;
        ChatContent = _content;
        SetLocalSender();
    }

    /// <summary>
    /// A private line the local player writes to _receiveId.
    /// </summary>
    public ChatData(string _content, ChatType _type, int _receiveId)
    {
        chatType = _type;
        ChatContent = _content;
        ReceiveID = _receiveId;
        SetLocalSender();
    }

    /// <summary>
    /// A system line (marquee or guild notice) with no sender.
    /// </summary>
    public ChatData(ChatType _type, string _content)
    {
        chatType = _type;
        ChatContent = _content;
        SendTime = TimeUtil.GetCurrentTimeByClient();
    }

    /// <summary>
    /// A GM system line with its GM message type.
    /// </summary>
    public ChatData(ChatType _type, string _content, int _sysType)
    {
        chatType = _type;
        ChatContent = _content;
        sysType = _sysType;
        SendTime = TimeUtil.GetCurrentTimeByClient();
    }

    /// <summary>
    /// A world channel line from the server.
    /// </summary>
    public ChatData(ChatWorldInfo _info)
    {
        chatType = ChatType.WorldChat;
        SetSender((int)_info._sid, _info._sname, _info._sicon, _info._slevel);
        SendTime = TimeUtil.GetDataTime((int)_info._ts);
        ChatContent = StringUtil.ChatGuildDecode(_info._content, this);
    }

    /// <summary>
    /// A private line from the server, sent by or to the local player.
    /// </summary>
    public ChatData(ChatPrivateInfo _info)
    {
        chatType = ChatType.PrivateChat;
        SetSender((int)_info._sid, _info._sname, _info._sicon, _info._slevel);
        ReceiveID = (int)_info._rid;
        SendTime = TimeUtil.GetDataTime((int)_info._ts);
        ChatContent = StringUtil.ChatGuildDecode(_info._content, this);
    }

    /// <summary>
    /// A guild channel line from the server's guild chat list.
    /// </summary>
    public ChatData(GuildChat _info)
    {
        chatType = ChatType.GuildChat;
        SetSender((int)_info._player_id, _info._name, _info._icon, _info._level);
        SendTime = TimeUtil.GetDataTime((int)_info._ts);
        ChatContent = StringUtil.ChatGuildDecode(_info._content, this);
    }

    private void SetSender(int _playerId, string _name, int _icon, int _level)
    {
        PlayerID = _playerId;
        PlayerName = _name;
        ChatIcon = _icon;
        PlayerLevel = _level;
        IsSelf = _playerId == Singleton<CharacterMgr>.Instance.PlayerId.Value;
    }

    private void SetLocalSender()
    {
        CharacterMgr character = Singleton<CharacterMgr>.Instance;
        PlayerID = character.PlayerId.Value;
        PlayerName = character.TeamName.Value;
        ChatIcon = character.TeamHeadIconId.Value;
        PlayerLevel = character.TeamLevel.Value;
        IsSelf = true;
        SendTime = TimeUtil.GetCurrentTimeByClient();
    }
}
