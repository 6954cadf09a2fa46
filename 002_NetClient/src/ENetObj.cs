/// <summary>
/// Who controls a hero in a networked fight.
/// </summary>
public enum ENetObj
{
    /// <summary>
    /// The hero this client plays.
    /// </summary>
    Master = 0,
    /// <summary>
    /// Client-predicted: moved by this client and corrected by the server.
    /// </summary>
    Cpc = 1,
    /// <summary>
    /// Other player: moved only by the server's commands.
    /// </summary>
    Opc = 2,
    /// <summary>
    /// Not a player: a monster or summon run by the server.
    /// </summary>
    Npc = 3,
}
