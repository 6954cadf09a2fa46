/// <summary>
/// What a chat line carries besides plain text: a voice message, a world boss invitation (with a
/// join button) or a guild gift bag notice.
/// </summary>
public enum ChatSpecialType
{
    /// <summary> 普通文字 </summary>
    Normal,

    /// <summary> 语音 </summary>
    Voice,

    /// <summary> 世界Boss邀请 </summary>
    BossGodx,

    /// <summary> 军团礼包 </summary>
    GuildGiftBag
}
