/// <summary>
/// Group id of a camp in the battle manager; the player team is the attacker group.
/// </summary>
public enum EBattleCampId
{
	PlayerTeam = 1,
}
