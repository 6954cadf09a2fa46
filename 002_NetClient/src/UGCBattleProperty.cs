/// <summary>
/// 自建战力
/// The battle strength UGCWarModel keeps for the player and for each opponent. The
/// server sends no strength data yet, so it carries no values.
/// </summary>
public class UGCBattleProperty
{
}
