/// <summary>
/// Whether the current battle is single or multiplayer.
/// </summary>
public enum BattleMode
{
	Single = 0,
	MultiPlayer = 1,
}
