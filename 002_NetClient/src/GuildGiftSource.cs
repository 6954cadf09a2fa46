/// <summary>
/// Where a guild gift comes from. RefGuildGiftEvent's type column names the member as text; gifts
/// from opening the guild chest are listed first and drawn with a decoration.
/// </summary>
public enum GuildGiftSource
{
    /// <summary> 开启军团宝箱 </summary>
    GuildChestOpen
}
