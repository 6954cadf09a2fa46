/// <summary>
/// 自建宝箱（城门）状态
/// Closed, opening (the chest can be taken), opened.
/// </summary>
public enum UGCChestState
{
    Closs,
    InTheOpen,
    Opened,
}
